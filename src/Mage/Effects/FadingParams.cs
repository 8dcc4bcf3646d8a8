/*
 * Serializable settings for a screen fade and for a tinted back screen. ShallowCopy yields an
 * independent object, since every field is a value type, and SetDefaultValues puts fields back to
 * their initial values.
 */
using UnityEngine;

namespace Mage.Effects
{
	//===============================

	[System.Serializable]
	public class FadingParams
	{
		public float duration = 0.5f;
		public MageAppFadingMode mode = MageAppFadingMode.OutContinued;
		public Color color = Color.white;
		public bool isAutoSetUIViewMode = true;

		public FadingParams()
		{
		}

		public FadingParams ShallowCopy()
		{
			return (FadingParams)this.MemberwiseClone();
		}

		/// <summary>
		/// Resets duration, mode and the UI view flag; color keeps its current value.
		/// </summary>
		public void SetDefaultValues()
		{
			duration = 0.5f;
			mode = MageAppFadingMode.OutContinued;
			isAutoSetUIViewMode = true;
		}
	}

	[System.Serializable]
	public class BackScreenParams
	{
		public Color color = new Color(0.0f, 0.0f, 0.0f, 0.67f);
		public BackScreenParams()
		{
		}

		public BackScreenParams ShallowCopy()
		{
			return (BackScreenParams)this.MemberwiseClone();
		}

		public void SetDefaultValues()
		{
			color = new Color(0.0f, 0.0f, 0.0f, 0.67f);
		}
	}
}
