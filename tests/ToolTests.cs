/*
 * Checks editor tools driven by Send commands: a gizmo drag editing a hand-pose muscle, the VR off
 * and on buttons, the mouse target and the menu attached to a controller.
 */
using UnityEngine;
using Valve.VR;
using Xunit;

public class ToolTests : HostSession
{
	[Fact]
	public void ADragAlongTheGizmoChangesTheGestureMuscleUntilReleased()
	{
		Start();
		GestureEdit gesture = Get<GestureEdit>("HandPose");
		// A 60-pixel drag down from the gizmo should set muscle 4 to 2; moves after the button
		// goes up change nothing.
		Send("mouse 500 300 down Gizmo", "mouse 500 360");
		// LeftIndexProximal's stretch is Unity's muscle 59.
		Assert.Equal(2f, gesture.GetGestureMuscle(4), 1e-4f);
		Send("mouse 500 360 up", "mouse 500 500");
		Assert.Equal(2f, gesture.GetGestureMuscle(4), 1e-4f);
		Get<RotateGizmo>("Gizmo").SetValueHor(0.5f);
		Assert.Equal(0.5f, gesture.GetGestureMuscle(4));
	}

	[Fact]
	public void VROffAndOnSwitchTheHeadsetAndTheRuntime()
	{
		Start();
		Send("click VROff");
		// VROff should make OpenVR a background application, disable the headset camera, enable
		// its tracked object and cap the frame rate at the display's refresh rate.
		Assert.Equal(EVRApplicationType.VRApplication_Background, OpenVR.applicationType);
		Assert.False(Get<Camera>("Headset").enabled);
		Assert.True(Get<SteamVR_TrackedObject>("Headset").enabled);
		Assert.Equal(Screen.currentResolution.refreshRate, Application.targetFrameRate);

		Send("click VROn");
		Assert.Equal(EVRApplicationType.VRApplication_Scene, OpenVR.applicationType);
		Assert.True(Get<Camera>("Headset").enabled);
		Assert.False(Get<SteamVR_TrackedObject>("Headset").enabled);
		Assert.Equal(-1, Application.targetFrameRate);
	}

	[Fact]
	public void TheTargetFollowsTheMouseAcrossTheScreen()
	{
		Start();
		Send("mouse 0 0");
		// Pixel (0, 0) should map to (-1.5, -1.5) and pixel (960, 1080) to (0, 1.5) in local
		// space.
		Near(new Vector3(-1.5f, -1.5f, 0), At("MouseTarget").localPosition);
		Send("mouse 960 1080");
		Near(new Vector3(0, 1.5f, 0), At("MouseTarget").localPosition);
	}

	[Fact]
	public void TheMenuFollowsTheControllerInTheSameFrame()
	{
		Start();
		Send("controller left 1 1 1 0 90");
		Transform controller = At("LeftController"), menu = At("Menu");
		TransferTransform follow = Get<TransferTransform>("Menu");
		// No frames are sent, so the menu must already sit at the TransferTransform offset and
		// rotation from the controller.
		Near(controller.TransformPoint(follow.position), menu.position);
		Assert.Equal(0f, Quaternion.Angle(controller.rotation * follow.rotation, menu.rotation), 0.1f);
		Near(new Vector3(1.1f, 1.1f, 1f), menu.position);
	}
}
