// Stand-in for the SteamVR plug-in and OpenVR (Valve.VR): input sources, boolean actions, the skeleton
// behaviour and the runtime's Init and Shutdown. No headset or controller is driven: the host gives the
// buttons and the skeletal joint rotations.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR
{
	public enum SteamVR_Input_Sources { Any, LeftHand, RightHand }

	public class SteamVR_Action_Boolean
	{
		readonly Dictionary<SteamVR_Input_Sources, (bool state, int frame)> states = new Dictionary<SteamVR_Input_Sources, (bool, int)>();

		/// <summary>Called by the host: the button changes in the next frame.</summary>
		public void SetState(SteamVR_Input_Sources source, bool state) => states[source] = (state, Time.frameCount + 1);

		public bool GetStateDown(SteamVR_Input_Sources source) => Changed(source, true);
		public bool GetStateUp(SteamVR_Input_Sources source) => Changed(source, false);

		bool Changed(SteamVR_Input_Sources source, bool state) => states.TryGetValue(source, out var s) && s.state == state && s.frame == Time.frameCount;
	}

	public class SteamVR_TrackedObject : MonoBehaviour
	{
	}

	public enum EVRInitError { None, Init_HmdNotFound }

	public enum EVRApplicationType { VRApplication_Other, VRApplication_Scene, VRApplication_Overlay, VRApplication_Background }

	public static class OpenVR
	{
		/// <summary>The application type of the running session, or null when shut down.</summary>
		public static EVRApplicationType? applicationType;

		public static void Init(ref EVRInitError error, EVRApplicationType type)
		{
			applicationType = type;
			error = EVRInitError.None;
		}

		public static void Shutdown() => applicationType = null;
	}

	public enum SteamVR_Skeleton_JointIndexEnum
	{
		root, wrist,
		thumbProximal, thumbMiddle, thumbDistal, thumbTip,
		indexMetacarpal, indexProximal, indexMiddle, indexDistal, indexTip,
		middleMetacarpal, middleProximal, middleMiddle, middleDistal, middleTip,
		ringMetacarpal, ringProximal, ringMiddle, ringDistal, ringTip,
		pinkyMetacarpal, pinkyProximal, pinkyMiddle, pinkyDistal, pinkyTip,
		thumbAux, indexAux, middleAux, ringAux, pinkyAux
	}

	public class SteamVR_Behaviour_Skeleton : MonoBehaviour
	{
		/// <summary>The joints' local rotations per hand, set by the host in place of the controllers.</summary>
		public static readonly Dictionary<SteamVR_Input_Sources, Quaternion[]> trackedJoints = new Dictionary<SteamVR_Input_Sources, Quaternion[]>();

		public SteamVR_Input_Sources inputSource;
		public Transform[] bones;

		protected virtual void Awake()
		{
			AssignBonesArray();
		}

		/// <summary>By default, one transform of its own per joint, below this object.</summary>
		protected virtual void AssignBonesArray()
		{
			bones = new Transform[Enum.GetValues(typeof(SteamVR_Skeleton_JointIndexEnum)).Length];
			for (int i = 0; i < bones.Length; i++)
			{
				bones[i] = new GameObject(((SteamVR_Skeleton_JointIndexEnum)i).ToString()).transform;
				bones[i].SetParent(transform, false);
			}
		}

		protected virtual void Update()
		{
			if (!trackedJoints.TryGetValue(inputSource, out Quaternion[] joints))
			{
				return;
			}
			for (int i = 0; i < bones.Length; i++)
			{
				if (bones[i] != null)
				{
					bones[i].localRotation = joints[i];
				}
			}
		}

		Transform Joint(SteamVR_Skeleton_JointIndexEnum joint) => bones[(int)joint];

		public Transform wrist => Joint(SteamVR_Skeleton_JointIndexEnum.wrist);
		public Transform thumbProximal => Joint(SteamVR_Skeleton_JointIndexEnum.thumbProximal);
		public Transform thumbMiddle => Joint(SteamVR_Skeleton_JointIndexEnum.thumbMiddle);
		public Transform thumbDistal => Joint(SteamVR_Skeleton_JointIndexEnum.thumbDistal);
		public Transform indexProximal => Joint(SteamVR_Skeleton_JointIndexEnum.indexProximal);
		public Transform indexMiddle => Joint(SteamVR_Skeleton_JointIndexEnum.indexMiddle);
		public Transform indexDistal => Joint(SteamVR_Skeleton_JointIndexEnum.indexDistal);
		public Transform middleProximal => Joint(SteamVR_Skeleton_JointIndexEnum.middleProximal);
		public Transform middleMiddle => Joint(SteamVR_Skeleton_JointIndexEnum.middleMiddle);
		public Transform middleDistal => Joint(SteamVR_Skeleton_JointIndexEnum.middleDistal);
		public Transform ringProximal => Joint(SteamVR_Skeleton_JointIndexEnum.ringProximal);
		public Transform ringMiddle => Joint(SteamVR_Skeleton_JointIndexEnum.ringMiddle);
		public Transform ringDistal => Joint(SteamVR_Skeleton_JointIndexEnum.ringDistal);
		public Transform pinkyProximal => Joint(SteamVR_Skeleton_JointIndexEnum.pinkyProximal);
		public Transform pinkyMiddle => Joint(SteamVR_Skeleton_JointIndexEnum.pinkyMiddle);
		public Transform pinkyDistal => Joint(SteamVR_Skeleton_JointIndexEnum.pinkyDistal);
	}
}
