/*
 * Serializable choice between position-based and UV-based wrapping.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pinwheel.UIEffects
{
	[Serializable]
	public enum WrapMode
	{
		Position = 0,
		UV = 1
	}
}
