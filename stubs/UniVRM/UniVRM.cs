// Stand-in for UniVRM (VRM, UniHumanoid): the spring bone and the pose clip that the scripts touch. Spring
// physics is not rebuilt, so Setup has nothing to reset.
using UnityEngine;

namespace VRM
{
	public class VRMSpringBone : MonoBehaviour
	{
		public void Setup(bool force)
		{
		}
	}
}

namespace UniHumanoid
{
	public class HumanPoseClip : ScriptableObject
	{
		public HumanPose pose;

		public HumanPose GetPose() => pose;
	}
}
