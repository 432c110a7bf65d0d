using System.IO;
using UnityEngine;
using Xunit;

public class SaveLoadTests : HostSession
{
	void Record()
	{
		Start();
		// The arm holds 30 degrees for ten frames, then 60 with the blend shape at 100.
		Send("click Record", "bone LeftUpperArm 0 0 30", "frames 10", "bone LeftUpperArm 0 0 60", "shape 0 100", "frames 10", "click StopRecording");
	}

	/// <summary>Plays for a few frames and gives the arm's rotation and the blend shape at that time.</summary>
	(Quaternion, float) PlayBriefly()
	{
		// The pose is zeroed first, so what is read comes from playback alone.
		Send("bone LeftUpperArm 0 0 0", "shape 0 0", "click Play", "frames 10");
		(Quaternion, float) pose = (At("LeftUpperArm").localRotation, Get<SkinnedMeshRenderer>("Face").GetBlendShapeWeight(0));
		Send("frames 30");
		return pose;
	}

	[Fact]
	public void ASavedMotionLoadsBackAsRecorded()
	{
		Record();
		(Quaternion arm, float shape) = PlayBriefly();
		Send("click Save", "walk.trmotion");
		using (BinaryReader file = new BinaryReader(File.OpenRead("walk.trmotion")))
		{
			// The file starts with the mesh name, then an int and a "---" marker.
			Assert.Equal("Face", file.ReadString());
			Assert.Equal(0, file.ReadInt32());
			Assert.Equal("---", file.ReadString());
		}

		// A fresh scene, so the loaded motion alone produces the pose.
		Start();
		Send("click Load", "walk.trmotion");
		Assert.Contains("motion loaded", output.ToString());
		(Quaternion loadedArm, float loadedShape) = PlayBriefly();
		Assert.Equal(0f, Quaternion.Angle(arm, loadedArm), 0.01f);
		Assert.Equal(shape, loadedShape, 0.01f);
		// The sampled arm must lie between the two recorded angles.
		Assert.InRange(Quaternion.Angle(Quaternion.identity, loadedArm), 29f, 61f);
	}

	[Fact]
	public void ACancelOrASaveWhileRecordingWritesNothing()
	{
		Record();
		// A cancelled save, a save while recording and a cancelled load must each leave no file.
		Send("click Save", "", "click Record", "click Save", "taken.trmotion", "click StopRecording", "click Load", "");
		Assert.Empty(Directory.GetFiles("."));
		Assert.DoesNotContain("motion loaded", output.ToString());
	}

	[Fact]
	public void AFileThatIsNoMotionShowsTheErrorWindow()
	{
		File.WriteAllText("notes.trmotion", "hello");
		Start();
		Send("click Load", "notes.trmotion", "frames 2");
		Assert.True(StandIn.Find("ErrorWindow").activeInHierarchy);
		Assert.StartsWith("Error: ", Get<UnityEngine.UI.Text>("ErrorWindow").text);
		Assert.DoesNotContain("motion loaded", output.ToString());
	}
}
