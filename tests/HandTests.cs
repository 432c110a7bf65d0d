using Leap.Unity;
using UnityEngine;
using Xunit;

public class HandTests : HostSession
{
	[Fact]
	public void ATrackedJointsTurnReachesTheAvatarsFingerByTheSameAngle()
	{
		Start();
		Send("skeleton left indexProximal 0 0 30", "frames 1");
		// Only the change from 30 to 70 degrees is compared, so any fixed offset the copy adds
		// cancels out.
		Quaternion before = At("LeftIndexProximal").rotation, middle = At("LeftMiddleProximal").rotation;
		Send("skeleton left indexProximal 0 0 70", "skeleton left middleProximal 10 0 0", "frames 1");
		Assert.Equal(40f, Quaternion.Angle(before, At("LeftIndexProximal").rotation), 0.1f);
		Assert.Equal(10f, Quaternion.Angle(middle, At("LeftMiddleProximal").rotation), 0.1f);
	}

	[Fact]
	public void TheMecanimSkeletonPutsEachJointOnItsHumanoidBone()
	{
		Start();
		Send("skeleton right indexProximal 0 0 30", "skeleton right pinkyDistal 0 20 0", "frames 1");
		Assert.Equal(30f, Quaternion.Angle(Quaternion.identity, At("RightIndexProximal").localRotation), 0.1f);
		Assert.Equal(20f, Quaternion.Angle(Quaternion.identity, At("RightLittleDistal").localRotation), 0.1f);
		// A joint never sent stays at identity on its bone.
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, At("RightIndexIntermediate").localRotation), 0.1f);
	}

	[Fact]
	public void ALeapFingerEasesTowardItsTrackedPoseAndSettles()
	{
		Start(leap: true);
		Assert.NotNull(Get<SmoothFinger>("LeftIndexProximal"));
		Quaternion rest = At("LeftIndexProximal").rotation;
		Send("leap left 1 1 0 0 30", "frames 300");
		Quaternion target = At("LeftIndexProximal").rotation;
		float distance = Quaternion.Angle(rest, target);
		Assert.True(distance > 10f);

		// Starts over so the next line's single frame begins from rest.
		Start(leap: true);
		Send("leap left 1 1 0 0 30");
		// One frame moves smoothing * deltaTime, a sixth, of the way.
		Assert.Equal(distance * 5f / 6f, Quaternion.Angle(At("LeftIndexProximal").rotation, target), 0.5f);
		Send("frames 300");
		Assert.Equal(0f, Quaternion.Angle(At("LeftIndexProximal").rotation, target), 0.1f);
	}

	[Fact]
	public void AnAvatarWithoutThumbBonesStillGetsItsOtherLeapFingers()
	{
		Start(leap: true);
		foreach (string bone in new[] { "LeftThumbProximal", "LeftThumbIntermediate", "LeftThumbDistal" })
		{
			// The new hand must skip the renamed thumb and still map the other fingers.
			StandIn.Find(bone).name = "Unmapped";
		}
		GameObject leapHand = new GameObject("NewLeapHand");
		SkeletalHand skeletal = leapHand.AddComponent<SkeletalHand>();
		skeletal.palm = leapHand.transform;
		leapHand.AddComponent<RigHandManager>();
		Send("frames 1");
		Assert.Null(skeletal.fingers[0]);
		Assert.Same(At("LeftLittleProximal"), skeletal.fingers[4].bones[1]);
	}
}
