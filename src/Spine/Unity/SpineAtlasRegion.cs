/*
 * Attribute that stores, for the field it decorates, the name of an atlas asset field.
 */
using System;
using UnityEngine;
namespace Spine.Unity
{
    public class SpineAtlasRegion : PropertyAttribute
    {
        public string atlasAssetField;
        public SpineAtlasRegion(
            String atlasAssetField = ""
        )
        {
            this.atlasAssetField = atlasAssetField;
        }
    }
}
