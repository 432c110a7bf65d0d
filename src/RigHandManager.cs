/*
 * Builds finger models for the SkeletalHand on the same object from the loaded avatar's humanoid
 * finger bones. Start picks the left or right bone set from the hand's handedness and fills
 * fingers 0 to 4, thumb to little finger, each through GenerateFinger, so a finger the avatar
 * lacks becomes a null entry.
 */
using UnityEngine;
using Leap.Unity;

public class RigHandManager : MonoBehaviour
{
    public Animator animator;
    SkeletalHand hand;
    // Use this for initialization
    void Start()
    {
        animator = LoadAvatar.avatarIk.GetComponent<Animator>();

        hand = GetComponent<SkeletalHand>();

        if(hand.Handedness == Chirality.Left)
        {
            hand.fingers[0] = GenerateFinger(HumanBodyBones.LeftThumbProximal, HumanBodyBones.LeftThumbIntermediate, HumanBodyBones.LeftThumbDistal);
            hand.fingers[1] = GenerateFinger(HumanBodyBones.LeftIndexProximal, HumanBodyBones.LeftIndexIntermediate, HumanBodyBones.LeftIndexDistal);
            hand.fingers[2] = GenerateFinger(HumanBodyBones.LeftMiddleProximal, HumanBodyBones.LeftMiddleIntermediate, HumanBodyBones.LeftMiddleDistal);
            hand.fingers[3] = GenerateFinger(HumanBodyBones.LeftRingProximal, HumanBodyBones.LeftRingIntermediate, HumanBodyBones.LeftRingDistal);
            hand.fingers[4] = GenerateFinger(HumanBodyBones.LeftLittleProximal, HumanBodyBones.LeftLittleIntermediate, HumanBodyBones.LeftLittleDistal);
        }
        else
        {
            hand.fingers[0] = GenerateFinger(HumanBodyBones.RightThumbProximal, HumanBodyBones.RightThumbIntermediate, HumanBodyBones.RightThumbDistal);
            hand.fingers[1] = GenerateFinger(HumanBodyBones.RightIndexProximal, HumanBodyBones.RightIndexIntermediate, HumanBodyBones.RightIndexDistal);
            hand.fingers[2] = GenerateFinger(HumanBodyBones.RightMiddleProximal, HumanBodyBones.RightMiddleIntermediate, HumanBodyBones.RightMiddleDistal);
            hand.fingers[3] = GenerateFinger(HumanBodyBones.RightRingProximal, HumanBodyBones.RightRingIntermediate, HumanBodyBones.RightRingDistal);
            hand.fingers[4] = GenerateFinger(HumanBodyBones.RightLittleProximal, HumanBodyBones.RightLittleIntermediate, HumanBodyBones.RightLittleDistal);
        }

    }

    /// <summary>
    /// Adds a SmoothFinger to the proximal bone and fills bones 1 to 3 with the proximal,
    /// intermediate and distal transforms; bones[0] is not set, and the distal entry is null if
    /// that bone is unmapped.
    /// </summary>
    RiggedFinger GenerateFinger(HumanBodyBones fingerProximal, HumanBodyBones fingerIntermediate, HumanBodyBones fingerDistal)
    {
        Transform proximal = animator.GetBoneTransform(fingerProximal);
        Transform intermediate = animator.GetBoneTransform(fingerIntermediate);
        // Finger bones are optional in a humanoid rig: an unmapped finger gets no model.
        if(proximal == null || intermediate == null)
        {
            return null;
        }
        SmoothFinger rigFinger = proximal.gameObject.AddComponent<SmoothFinger>();

        rigFinger.bones[1] = proximal;
        rigFinger.bones[2] = intermediate;
        rigFinger.bones[3] = animator.GetBoneTransform(fingerDistal);
        // The pointing direction is taken in world space from the avatar's pose at the moment of
        // the call, pointing from the proximal toward the intermediate joint.
        rigFinger.modelFingerPointing = (intermediate.position - proximal.position).normalized;
        rigFinger.modelPalmFacing = Vector3.down;
        rigFinger.lmPalm = hand.palm;
        
        // The hand orientation looks along +x for the left hand and along -x for the right, both
        // with y up.
        if(hand.Handedness == Chirality.Left)
        {
            rigFinger.handBone = animator.GetBoneTransform(HumanBodyBones.LeftHand);
            rigFinger.handOrientation = Quaternion.LookRotation(Vector3.right, Vector3.up);
        }
        else
        {
            rigFinger.handBone = animator.GetBoneTransform(HumanBodyBones.RightHand);
            rigFinger.handOrientation = Quaternion.LookRotation(Vector3.left, Vector3.up);
        }
        
        return rigFinger;
    }
}
