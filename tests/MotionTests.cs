using System.IO;
using System.Text.RegularExpressions;
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;

public class MotionTests : HostSession
{
	/// <summary>
	/// Records the arm at 0 degrees, then 60, with frames 0.1 s apart, and puts the avatar back at rest.
	/// </summary>
	void Record()
	{
		Start();
		// At 1/60 s a frame, 0.1 s is one sample every six frames.
		Get<MotionManager>("Recorder").frameDelay = 0.1f;
		Send("click Record");
		// Root position, an extra bone and the hair are moved outside the bone commands, so their
		// replay is checked too.
		At("Avatar").localPosition = new Vector3(0, 0, 1);
		At("ForearmTwist").localRotation = Quaternion.Euler(40, 0, 0);
		At("Hair").position = new Vector3(0, 2, 0);
		Send("bone LeftUpperArm 0 0 60", "bone RightIndexProximal 0 0 45", "bone LeftEye 20 0 0", "shape 0 100", "frames 12",
			"click StopRecording", "bone LeftUpperArm 0 0 0", "bone RightIndexProximal 0 0 0", "bone LeftEye 0 0 0", "shape 0 0");
		// Put back after stopping, so only playback can restore them.
		At("Avatar").localPosition = At("Hair").localPosition = Vector3.zero;
		At("ForearmTwist").localRotation = Quaternion.identity;
	}

	static float Angle(string bone) => Quaternion.Angle(Quaternion.identity, At(bone).localRotation);

	static float Shape => Get<SkinnedMeshRenderer>("Face").GetBlendShapeWeight(0);

	[Fact]
	public void PlaybackInterpolatesTheRecordedFramesThenStopsOnce()
	{
		Record();
		// Click Play runs one frame and "frames 2" two more: 3/60 = 0.05 s, half of frameDelay.
		Send("click Play", "frames 2");
		// Halfway between the frame at 0 s and the one at 0.1 s.
		Assert.InRange(Angle("LeftUpperArm"), 27f, 33f);
		Assert.InRange(Shape, 45f, 55f);
		// IK is off while playing and must come back on at the end.
		Assert.False(LoadAvatar.avatarIk.enabled);
		Send("frames 40");
		Assert.Equal(60f, Angle("LeftUpperArm"), 0.5f);
		Assert.Equal(45f, Angle("RightIndexProximal"), 0.5f);
		Assert.Equal(40f, Angle("ForearmTwist"), 0.5f);
		Near(new Vector3(0, 0, 1), At("Avatar").localPosition);
		Near(new Vector3(0, 2, 0), At("Hair").position);
		Assert.True(LoadAvatar.avatarIk.enabled);
		// The stop event must fire exactly once.
		Assert.Single(Regex.Matches(output.ToString(), "playback stopped"));
	}

	[Fact]
	public void PartsSwitchedOffKeepTheirPose()
	{
		Record();
		// Hands and expressions off: the finger and blend shape stay at rest while body and eyes
		// replay.
		Send("toggle ReplayHands off", "toggle ReplayExpressions off", "click Play", "frames 40");
		Assert.Equal(60f, Angle("LeftUpperArm"), 0.5f);
		Assert.Equal(20f, Angle("LeftEye"), 0.5f);
		Assert.Equal(0f, Angle("RightIndexProximal"), 0.5f);
		Assert.Equal(0f, Shape);

		Send("bone LeftUpperArm 0 0 0", "bone LeftEye 0 0 0", "toggle ReplayHands on", "toggle ReplayMotion off", "toggle ReplayEyes off", "click Play", "frames 40");
		Assert.Equal(0f, Angle("LeftUpperArm"), 0.5f);
		Assert.Equal(0f, Angle("LeftEye"), 0.5f);
		Assert.Equal(45f, Angle("RightIndexProximal"), 0.5f);
	}

	[Fact]
	public void NothingRecordedPlaysAndSavesNothing()
	{
		Start();
		Send("click Play", "frames 5", "click Save", "nothing.trmotion");
		// With nothing recorded, playback never starts, so IK stays on and no stop is reported.
		Assert.True(LoadAvatar.avatarIk.enabled);
		Assert.DoesNotContain("playback stopped", output.ToString());
		Assert.False(File.Exists("nothing.trmotion"));
	}
}
