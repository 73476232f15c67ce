/*
 * Serializable choice of UI deformation, either wave or warp.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pinwheel.UIEffects
{
	[Serializable]
	public enum DeformOperation
	{
		Wave = 0, Warp = 1
	}
}
