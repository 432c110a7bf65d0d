// Stand-in for Unity's humanoid animation types (HumanBodyBones with Unity's numbers, Animator, HumanTrait,
// HumanPose) and the components the scripts touch (SkinnedMeshRenderer, Mesh, LineRenderer, Camera). Nothing
// is rendered or animated.

namespace UnityEngine
{
	public enum HumanBodyBones
	{
		Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
		LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
		LeftToes, RightToes, LeftEye, RightEye, Jaw,
		LeftThumbProximal, LeftThumbIntermediate, LeftThumbDistal, LeftIndexProximal, LeftIndexIntermediate, LeftIndexDistal,
		LeftMiddleProximal, LeftMiddleIntermediate, LeftMiddleDistal, LeftRingProximal, LeftRingIntermediate, LeftRingDistal,
		LeftLittleProximal, LeftLittleIntermediate, LeftLittleDistal,
		RightThumbProximal, RightThumbIntermediate, RightThumbDistal, RightIndexProximal, RightIndexIntermediate, RightIndexDistal,
		RightMiddleProximal, RightMiddleIntermediate, RightMiddleDistal, RightRingProximal, RightRingIntermediate, RightRingDistal,
		RightLittleProximal, RightLittleIntermediate, RightLittleDistal,
		UpperChest, LastBone
	}

	public class Animator : Behaviour
	{
		/// <summary>The descendant named like the bone ("LeftUpperArm"), or null when the rig has none.</summary>
		public Transform GetBoneTransform(HumanBodyBones bone) => Find(transform, bone.ToString());

		static Transform Find(Transform t, string name)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				Transform found = t.GetChild(i).name == name ? t.GetChild(i) : Find(t.GetChild(i), name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}

	public static class HumanTrait
	{
		/// <summary>
		/// Unity's muscle number for a finger bone's degree of freedom: per hand and finger, from 55, the first
		/// joint's stretch (dof 2) and spread (dof 1), then the second and third joints' stretch. -1 elsewhere.
		/// </summary>
		public static int MuscleFromBone(int i, int dofIndex)
		{
			int first = (int)HumanBodyBones.LeftThumbProximal;
			if (i < first || i > (int)HumanBodyBones.RightLittleDistal)
			{
				return -1;
			}
			int finger = (i - first) / 3, joint = (i - first) % 3;
			int muscle = 55 + finger * 4 + (joint == 0 ? 0 : joint + 1);
			if (dofIndex == 2)
			{
				return muscle;
			}
			return dofIndex == 1 && joint == 0 ? muscle + 1 : -1;
		}
	}

	public struct HumanPose
	{
		public Vector3 bodyPosition;
		public Quaternion bodyRotation;
	}

	public class Mesh : Object
	{
		public int blendShapeCount { get; set; }
	}

	public class SkinnedMeshRenderer : Component
	{
		public Mesh sharedMesh;
		float[] weights;

		public float[] blendShapeWeights => weights ??= new float[sharedMesh.blendShapeCount];

		public float GetBlendShapeWeight(int index) => blendShapeWeights[index];
		public void SetBlendShapeWeight(int index, float value) => blendShapeWeights[index] = value;
	}

	public class LineRenderer : Behaviour
	{
		public Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public class Camera : Behaviour
	{
	}
}
