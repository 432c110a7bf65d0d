using UnityEngine;

public class HandPoseManager : MonoBehaviour
{
	/// <summary>
	/// That bone of the loaded avatar, or null when its rig has none.
	/// </summary>
	public Transform GetBone(HumanBodyBones bone)
	{
		return LoadAvatar.avatarIk.GetComponent<Animator>().GetBoneTransform(bone);
	}
}
