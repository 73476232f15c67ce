/*
 * Serializable choice between overlay and multiply blending for UI effects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pinwheel.UIEffects
{
	[Serializable]
	public enum BlendMode
	{
		Overlay = 0, Multiply = 1
	}
}
