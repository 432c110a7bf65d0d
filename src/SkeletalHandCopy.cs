/*
 * Copies finger poses from a SteamVR hand skeleton onto the matching hand of the loaded avatar
 * each frame. Start picks the left or right bone set from the skeleton's input source, caching the
 * hand bone, fifteen finger bones and the axis the hand points along. Update builds one offset
 * from the skeleton wrist into the avatar hand's frame. Then, for every finger joint, it
 * re-expresses the skeleton joint rotation in that finger's axis convention and writes it as a
 * world rotation. Start must run before Update, because Update reads the cached bones.
 */
using UnityEngine;
using UniHumanoid;
using RootMotion;
using Valve.VR;

public class SkeletalHandCopy : MonoBehaviour
{
	public HumanPoseClip tposeClip = default;
	public SteamVR_Behaviour_Skeleton handSkeleton;
	/// <summary>
	/// Each of these five quaternions sets the forward and up axes used when mapping that finger's
	/// joints, so a finger whose rig bones point another way can be corrected in the inspector.
	/// </summary>
	public Quaternion thumbRotation;
	public Quaternion indexRotation;
	public Quaternion middleRotation;
	public Quaternion ringRotation;
	public Quaternion littleRotation;

	/// <summary>
	/// Slot 0 is the proximal joint, 1 the intermediate and 2 the distal, the same order in which
	/// Update reads the skeleton joints.
	/// </summary>
	private Transform[] index = new Transform[3];
	private Transform[] middle = new Transform[3];
	private Transform[] ring = new Transform[3];
	private Transform[] little = new Transform[3];
	private Transform[] thumb = new Transform[3];
	private Transform hand;
	/// <summary>
	/// Direction the avatar hand points in its own space: left for the left hand, right for the
	/// right.
	/// </summary>
	private Vector3 handOrientation;

	void Awake()
	{
		Animator avatar = LoadAvatar.avatarIk.GetComponent<Animator>();
		var pose = tposeClip.GetPose();
		pose.bodyPosition = Vector3.up;
		pose.bodyRotation = Quaternion.identity;
	}

	void Start()
	{
		Animator avatar = LoadAvatar.avatarIk.GetComponent<Animator>();
		// Any source other than LeftHand, including an unset one, is treated as the right hand.
		if (handSkeleton.inputSource == SteamVR_Input_Sources.LeftHand)
		{
			// A humanoid Animator returns null for bones the avatar does not map, and SetIfNotNull
			// later skips those.
			hand = avatar.GetBoneTransform(HumanBodyBones.LeftHand);
			handOrientation = Vector3.left;
			
			index[0] = avatar.GetBoneTransform(HumanBodyBones.LeftIndexProximal);
			index[1] = avatar.GetBoneTransform(HumanBodyBones.LeftIndexIntermediate);
			index[2] = avatar.GetBoneTransform(HumanBodyBones.LeftIndexDistal);

			middle[0] = avatar.GetBoneTransform(HumanBodyBones.LeftMiddleProximal);
			middle[1] = avatar.GetBoneTransform(HumanBodyBones.LeftMiddleIntermediate);
			middle[2] = avatar.GetBoneTransform(HumanBodyBones.LeftMiddleDistal);

			ring[0] = avatar.GetBoneTransform(HumanBodyBones.LeftRingProximal);
			ring[1] = avatar.GetBoneTransform(HumanBodyBones.LeftRingIntermediate);
			ring[2] = avatar.GetBoneTransform(HumanBodyBones.LeftRingDistal);

			little[0] = avatar.GetBoneTransform(HumanBodyBones.LeftLittleProximal);
			little[1] = avatar.GetBoneTransform(HumanBodyBones.LeftLittleIntermediate);
			little[2] = avatar.GetBoneTransform(HumanBodyBones.LeftLittleDistal);

			thumb[0] = avatar.GetBoneTransform(HumanBodyBones.LeftThumbProximal);
			thumb[1] = avatar.GetBoneTransform(HumanBodyBones.LeftThumbIntermediate);
			thumb[2] = avatar.GetBoneTransform(HumanBodyBones.LeftThumbDistal);
		}
		else
		{
			hand = avatar.GetBoneTransform(HumanBodyBones.RightHand);
			handOrientation = Vector3.right;

			index[0] = avatar.GetBoneTransform(HumanBodyBones.RightIndexProximal);
			index[1] = avatar.GetBoneTransform(HumanBodyBones.RightIndexIntermediate);
			index[2] = avatar.GetBoneTransform(HumanBodyBones.RightIndexDistal);

			middle[0] = avatar.GetBoneTransform(HumanBodyBones.RightMiddleProximal);
			middle[1] = avatar.GetBoneTransform(HumanBodyBones.RightMiddleIntermediate);
			middle[2] = avatar.GetBoneTransform(HumanBodyBones.RightMiddleDistal);

			ring[0] = avatar.GetBoneTransform(HumanBodyBones.RightRingProximal);
			ring[1] = avatar.GetBoneTransform(HumanBodyBones.RightRingIntermediate);
			ring[2] = avatar.GetBoneTransform(HumanBodyBones.RightRingDistal);

			little[0] = avatar.GetBoneTransform(HumanBodyBones.RightLittleProximal);
			little[1] = avatar.GetBoneTransform(HumanBodyBones.RightLittleIntermediate);
			little[2] = avatar.GetBoneTransform(HumanBodyBones.RightLittleDistal);

			thumb[0] = avatar.GetBoneTransform(HumanBodyBones.RightThumbProximal);
			thumb[1] = avatar.GetBoneTransform(HumanBodyBones.RightThumbIntermediate);
			thumb[2] = avatar.GetBoneTransform(HumanBodyBones.RightThumbDistal);
		}
	}

	void Update()
	{
		// Carries a rotation from the skeleton wrist's world frame into the avatar hand's frame:
		// undo the wrist rotation, turn by a look rotation along handOrientation with forward as
		// up, then apply the avatar hand's world rotation. With the right hand and both the wrist
		// and the hand at identity, the offset is just LookRotation(right, forward).
		Quaternion rotationOffset = hand.rotation * Quaternion.LookRotation(handOrientation, Vector3.forward) * Quaternion.Inverse(handSkeleton.wrist.rotation);
		// MatchRotation maps the skeleton joint's handOrientation and up axes onto the finger's
		// configured forward and up axes, so rig bones with other axis conventions line up.
		// Putting the offset in front turns this into a world rotation for the avatar bone.
		SetIfNotNull(index[0], rotationOffset * QuaTools.MatchRotation(handSkeleton.indexProximal.rotation, handOrientation, Vector3.up, indexRotation * Vector3.forward, indexRotation * Vector3.up));
		SetIfNotNull(index[1], rotationOffset * QuaTools.MatchRotation(handSkeleton.indexMiddle.rotation, handOrientation, Vector3.up, indexRotation * Vector3.forward, indexRotation * Vector3.up));
		SetIfNotNull(index[2], rotationOffset * QuaTools.MatchRotation(handSkeleton.indexDistal.rotation, handOrientation, Vector3.up, indexRotation * Vector3.forward, indexRotation * Vector3.up));
		SetIfNotNull(middle[0], rotationOffset * QuaTools.MatchRotation(handSkeleton.middleProximal.rotation, handOrientation, Vector3.up, middleRotation * Vector3.forward, middleRotation * Vector3.up));
		SetIfNotNull(middle[1], rotationOffset * QuaTools.MatchRotation(handSkeleton.middleMiddle.rotation, handOrientation, Vector3.up, middleRotation * Vector3.forward, middleRotation * Vector3.up));
		SetIfNotNull(middle[2], rotationOffset * QuaTools.MatchRotation(handSkeleton.middleDistal.rotation, handOrientation, Vector3.up, middleRotation * Vector3.forward, middleRotation * Vector3.up));
		SetIfNotNull(ring[0], rotationOffset * QuaTools.MatchRotation(handSkeleton.ringProximal.rotation, handOrientation, Vector3.up, ringRotation * Vector3.forward, ringRotation * Vector3.up));
		SetIfNotNull(ring[1], rotationOffset * QuaTools.MatchRotation(handSkeleton.ringMiddle.rotation, handOrientation, Vector3.up, ringRotation * Vector3.forward, ringRotation * Vector3.up));
		SetIfNotNull(ring[2], rotationOffset * QuaTools.MatchRotation(handSkeleton.ringDistal.rotation, handOrientation, Vector3.up, ringRotation * Vector3.forward, ringRotation * Vector3.up));
		SetIfNotNull(little[0], rotationOffset * QuaTools.MatchRotation(handSkeleton.pinkyProximal.rotation, handOrientation, Vector3.up, littleRotation * Vector3.forward, littleRotation * Vector3.up));
		SetIfNotNull(little[1], rotationOffset * QuaTools.MatchRotation(handSkeleton.pinkyMiddle.rotation, handOrientation, Vector3.up, littleRotation * Vector3.forward, littleRotation * Vector3.up));
		SetIfNotNull(little[2], rotationOffset * QuaTools.MatchRotation(handSkeleton.pinkyDistal.rotation, handOrientation, Vector3.up, littleRotation * Vector3.forward, littleRotation * Vector3.up));
		// Thumb joints use the same mapping, but with their own thumbRotation axes.
		SetIfNotNull(thumb[0], rotationOffset * QuaTools.MatchRotation(handSkeleton.thumbProximal.rotation, handOrientation, Vector3.up, thumbRotation * Vector3.forward, thumbRotation * Vector3.up));
		SetIfNotNull(thumb[1], rotationOffset * QuaTools.MatchRotation(handSkeleton.thumbMiddle.rotation, handOrientation, Vector3.up, thumbRotation * Vector3.forward, thumbRotation * Vector3.up));
		SetIfNotNull(thumb[2], rotationOffset * QuaTools.MatchRotation(handSkeleton.thumbDistal.rotation, handOrientation, Vector3.up, thumbRotation * Vector3.forward, thumbRotation * Vector3.up));
	}

	/// <summary>
	/// Writes a world rotation and skips joints the avatar lacks, so hands rigged without some
	/// finger bones still get the others posed.
	/// </summary>
	private void SetIfNotNull(Transform finger, Quaternion rotation)
	{
		if (finger != null)
		{
			finger.rotation = rotation;
		}
	}
}
