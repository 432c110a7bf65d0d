using UnityEngine;
using Xunit;

public class PlayButtonTests : HostSession
{
	int fired;

	void StartCounting()
	{
		Start();
		Get<PlayButton>("PlayMotion").onTrigger.AddListener(() => fired++);
	}

	[Fact]
	public void TheButtonGetsTheDefaultVisualsOnLayerTen()
	{
		Start();
		Transform button = At("PlayMotion");
		Assert.Equal("PlayButtonVisual(Clone)", button.GetChild(0).name);
		Assert.Equal("Icon", button.GetChild(0).GetChild(0).name);
		// The layer reaches the button, its visual copy and the copy's child.
		Assert.All(new[] { button, button.GetChild(0), button.GetChild(0).GetChild(0) }, t => Assert.Equal(10, t.gameObject.layer));
		Assert.NotNull(Get<Valve.VR.InteractionSystem.Interactable>("PlayMotion"));
	}

	[Fact]
	public void APinchFiresTheButtonOnceAndStartsPlayback()
	{
		StartCounting();
		// A motion is recorded first so playback has frames to start.
		Send("click Record", "frames 5", "click StopRecording", "pinch PlayMotion", "frames 3");
		Assert.Equal(1, fired);
		Assert.True(Get<MotionManager>("Recorder").playing);
	}

	[Fact]
	public void ItsKeyFiresItAndOtherKeysDoNot()
	{
		StartCounting();
		// "q" is not its shortcut, so only "p" counts.
		Send("key q", "key p", "frames 3");
		Assert.Equal(1, fired);
	}
}
