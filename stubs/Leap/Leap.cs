// Stand-in for the Leap Motion Unity modules (Leap, Leap.Unity): a skeletal hand that hands the tracked bone
// rotations, which the host gives in place of the device, to its fingers each frame.
using System.Linq;
using UnityEngine;

namespace Leap
{
	/// <summary>A tracked hand as the device reports it: four bone rotations per finger, in world space.</summary>
	public class Hand
	{
		public Quaternion[] boneRotations = Enumerable.Repeat(Quaternion.identity, 20).ToArray();
	}
}

namespace Leap.Unity
{
	public enum Chirality { Left, Right }

	public class SkeletalHand : MonoBehaviour
	{
		public Chirality Handedness;
		public Transform palm;
		public RiggedFinger[] fingers = new RiggedFinger[5];
		/// <summary>The tracked hand, given by the host; null until tracked.</summary>
		public Hand hand;

		void Update()
		{
			if (hand == null)
			{
				return;
			}
			for (int i = 0; i < fingers.Length; i++)
			{
				if (fingers[i] != null)
				{
					fingers[i].hand = this;
					fingers[i].fingerIndex = i;
					fingers[i].UpdateFinger();
				}
			}
		}
	}

	public class RiggedFinger : MonoBehaviour
	{
		public Transform[] bones = new Transform[4];
		public Vector3 modelFingerPointing = Vector3.forward;
		public Vector3 modelPalmFacing = Vector3.down;
		internal SkeletalHand hand;
		internal int fingerIndex;

		public virtual void UpdateFinger()
		{
			for (int i = 0; i < bones.Length; i++)
			{
				if (bones[i] != null)
				{
					bones[i].rotation = GetBoneRotation(i) * Reorientation();
				}
			}
		}

		/// <summary>The tracked rotation of this finger's bone.</summary>
		public Quaternion GetBoneRotation(int index) => hand.hand.boneRotations[fingerIndex * 4 + index];

		/// <summary>Turns the model's finger axes onto the tracked ones (forward along the finger, up off the palm).</summary>
		public Quaternion Reorientation() => Quaternion.Inverse(Quaternion.LookRotation(modelFingerPointing, -modelPalmFacing));
	}
}
