/*
 * Concrete Vuforia cloud-recognition component that adds nothing to its abstract base.
 */
using UnityEngine;

namespace Vuforia
{
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {
        public CloudRecoBehaviour() {}
    }
}
