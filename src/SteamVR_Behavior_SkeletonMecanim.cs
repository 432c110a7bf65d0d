/*
 * Points a SteamVR skeleton's joint slots at the bones of a humanoid Animator, so the base
 * skeleton drives the avatar's hand instead of its own rig. The Animator comes from the inspector,
 * or from the loaded avatar when none is set. The array holds one slot per value of the joint
 * enum. Slot 1 takes the hand, and each finger fills three consecutive slots followed by two that
 * stay null, thumb first and little finger last.
 */
using System;
using UnityEngine;
using Valve.VR;

public class SteamVR_Behavior_SkeletonMecanim : SteamVR_Behaviour_Skeleton
{
	public Animator animator;

	protected override void AssignBonesArray()
	{
		// The fallback runs only when nothing was assigned, so an inspector reference takes
		// precedence.
		if (animator == null)
		{
			animator = LoadAvatar.avatarIk.GetComponent<Animator>();
		}
		// The size comes from the enum rather than a fixed count, so every index the base class
		// reads exists, even where this method assigns nothing.
		bones = new Transform[Enum.GetValues(typeof (SteamVR_Skeleton_JointIndexEnum)).Length];
		// For a source that is neither hand, every slot stays null.
		if (inputSource == SteamVR_Input_Sources.LeftHand)
		{
			// Slot 0 and the last two slots of each finger group get no Animator bone and remain
			// null.
			bones[0] = null;
			bones[1] = animator.GetBoneTransform(HumanBodyBones.LeftHand);

			// Five slots per finger: thumb spans 2 to 6, index 7 to 11, middle 12 to 16, ring 17
			// to 21 and little 22 to 26.
			bones[2] = animator.GetBoneTransform(HumanBodyBones.LeftThumbProximal);
			bones[3] = animator.GetBoneTransform(HumanBodyBones.LeftThumbIntermediate);
			bones[4] = animator.GetBoneTransform(HumanBodyBones.LeftThumbDistal);
			bones[5] = null;
			bones[6] = null;

			bones[7] = animator.GetBoneTransform(HumanBodyBones.LeftIndexProximal);
			bones[8] = animator.GetBoneTransform(HumanBodyBones.LeftIndexIntermediate);
			bones[9] = animator.GetBoneTransform(HumanBodyBones.LeftIndexDistal);
			bones[10] = null;
			bones[11] = null;

			bones[12] = animator.GetBoneTransform(HumanBodyBones.LeftMiddleProximal);
			bones[13] = animator.GetBoneTransform(HumanBodyBones.LeftMiddleIntermediate);
			bones[14] = animator.GetBoneTransform(HumanBodyBones.LeftMiddleDistal);
			bones[15] = null;
			bones[16] = null;

			bones[17] = animator.GetBoneTransform(HumanBodyBones.LeftRingProximal);
			bones[18] = animator.GetBoneTransform(HumanBodyBones.LeftRingIntermediate);
			bones[19] = animator.GetBoneTransform(HumanBodyBones.LeftRingDistal);
			bones[20] = null;
			bones[21] = null;

			bones[22] = animator.GetBoneTransform(HumanBodyBones.LeftLittleProximal);
			bones[23] = animator.GetBoneTransform(HumanBodyBones.LeftLittleIntermediate);
			bones[24] = animator.GetBoneTransform(HumanBodyBones.LeftLittleDistal);
			bones[25] = null;
			bones[26] = null;
		}
		else if (inputSource == SteamVR_Input_Sources.RightHand)
		{
			bones[0] = null;
			bones[1] = animator.GetBoneTransform(HumanBodyBones.RightHand);

			bones[2] = animator.GetBoneTransform(HumanBodyBones.RightThumbProximal);
			bones[3] = animator.GetBoneTransform(HumanBodyBones.RightThumbIntermediate);
			bones[4] = animator.GetBoneTransform(HumanBodyBones.RightThumbDistal);
			bones[5] = null;
			bones[6] = null;

			bones[7] = animator.GetBoneTransform(HumanBodyBones.RightIndexProximal);
			bones[8] = animator.GetBoneTransform(HumanBodyBones.RightIndexIntermediate);
			bones[9] = animator.GetBoneTransform(HumanBodyBones.RightIndexDistal);
			bones[10] = null;
			bones[11] = null;

			bones[12] = animator.GetBoneTransform(HumanBodyBones.RightMiddleProximal);
			bones[13] = animator.GetBoneTransform(HumanBodyBones.RightMiddleIntermediate);
			bones[14] = animator.GetBoneTransform(HumanBodyBones.RightMiddleDistal);
			bones[15] = null;
			bones[16] = null;

			bones[17] = animator.GetBoneTransform(HumanBodyBones.RightRingProximal);
			bones[18] = animator.GetBoneTransform(HumanBodyBones.RightRingIntermediate);
			bones[19] = animator.GetBoneTransform(HumanBodyBones.RightRingDistal);
			bones[20] = null;
			bones[21] = null;

			bones[22] = animator.GetBoneTransform(HumanBodyBones.RightLittleProximal);
			bones[23] = animator.GetBoneTransform(HumanBodyBones.RightLittleIntermediate);
			bones[24] = animator.GetBoneTransform(HumanBodyBones.RightLittleDistal);
			bones[25] = null;
			bones[26] = null;
		}
	}
}
