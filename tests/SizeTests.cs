/*
 * Checks that the height and length scales survive a restart through config.json: each test calls
 * Start, drives the rig with Send commands, then reads the file back.
 */
using System.IO;
using Valve.VR.InteractionSystem;
using UnityEngine;
using Xunit;

public class SizeTests : HostSession
{
	/// <summary>
	/// Parses the file anew on every read, so each assertion sees what was on disk at that moment.
	/// </summary>
	static SerializedConfig Saved => JsonUtility.FromJson<SerializedConfig>(File.ReadAllText("config.json"));

	[Fact]
	public void TheSlidersHeightComesBackAtTheNextStart()
	{
		Start();
		Assert.False(ConfigSaver.instance.ConfigExists);
		Send("grab 0.75", "frames 2");
		Near(Vector3.one * 1.5f, At("Player").localScale);
		// Nothing is written while the slider is held; the save happens on release.
		Assert.False(File.Exists("config.json"));
		Send("release");
		Assert.Equal(1.5f, Saved.heightScale);

		Start();
		Assert.True(ConfigSaver.instance.ConfigExists);
		Near(Vector3.one * 1.5f, At("Player").localScale);
		Assert.Equal(0.5f, At("HeightSlider").localPosition.y, 1e-4f);
	}

	[Fact]
	public void AResetSavesOneAndAStoredZeroKeepsTheCurrentValue()
	{
		// A stored height of 0 should leave the Player at scale 1, while the stored 0.8 is applied
		// to the Stage.
		File.WriteAllText("config.json", "{\"heightScale\":0,\"lengthScale\":0.8}");
		Start();
		Near(Vector3.one, At("Player").localScale);
		Near(Vector3.one * 0.8f, At("Stage").localScale);

		Send("click ResetLength");
		Near(Vector3.one, At("Stage").localScale);
		Assert.Equal(1f, Saved.lengthScale);

		Send("grab 0.25", "release", "click ResetHeight");
		Near(Vector3.one, At("Player").localScale);
		Assert.Equal(0.5f, Get<LinearMapping>("HeightSlider").value);
		Assert.Equal(0f, At("HeightSlider").localPosition.y);
		Assert.Equal(1f, Saved.heightScale);
	}
}
