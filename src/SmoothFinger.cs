/*
 * Eases each rigged finger bone toward a tracked pose. The pose is mapped from the tracked palm
 * frame into the avatar hand's frame, using the hand bone rotation stored in the previous
 * LateUpdate.
 */
using Leap.Unity;
using Leap;
using UnityEngine;

public class SmoothFinger : RiggedFinger
{
	public float smoothing = 10f;
	public Transform lmPalm;
	public Transform handBone;
	public Quaternion handOrientation;

	private Quaternion previousHandRotation = Quaternion.identity;

	public override void UpdateFinger()
	{
		for (int i = 0; i < bones.Length; i++)
		{
			if (bones[i] != null)
			{
				// The interpolation factor is Time.deltaTime × smoothing: at 90 fps, about 0.011 ×
				// 10 ≈ 0.11 of the remaining gap is closed each frame.
				bones[i].rotation = Quaternion.Slerp(bones[i].rotation, previousHandRotation * handOrientation * Quaternion.Inverse(lmPalm.rotation) * GetBoneRotation(i) * Reorientation(), Time.deltaTime * smoothing);
			}
		}
	}

	private void LateUpdate()
	{
		previousHandRotation = handBone.rotation;
	}
}
