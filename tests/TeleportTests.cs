/*
 * Checks that the teleport button aims a pointer from a controller to the ground and, on release,
 * moves CameraRig there and resets the avatar IK solver once.
 */
using UnityEngine;
using Xunit;

public class TeleportTests : HostSession
{
	[Fact]
	public void TheRigMovesToTheGroundPointAhead()
	{
		Start();
		// From 1 m up at a 45° downward pitch, the ray drops 1 m over 1 m forward, so the pointer
		// and ring end at (0, 0, 1).
		Send("controller left 0 1 0 45 0", "teleport left down");
		Assert.True(StandIn.Find("Teleport").activeSelf);
		LineRenderer line = Get<LineRenderer>("Pointer");
		Assert.True(line.enabled);
		Near(new Vector3(0, 1, 0), line.positions[0]);
		Near(new Vector3(0, 0, 1), line.positions[1]);
		Near(new Vector3(0, 0, 1), At("TeleportRing").position);
		Assert.True(StandIn.Find("TeleportRing").activeInHierarchy);

		Send("teleport left up");
		Near(new Vector3(0, 0, 1), At("CameraRig").position);
		Assert.Equal(1, LoadAvatar.avatarIk.solver.resets);
		Assert.False(StandIn.Find("Teleport").activeSelf);
	}

	[Fact]
	public void ARayThatMissesTheGroundMovesNothing()
	{
		Start();
		// Above the horizon, then ground 11 m away, beyond the reach of 4 m.
		foreach (string pitch in new[] { "-30", "5" })
		{
			Send($"controller right 0 1 0 {pitch} 0", "teleport right down");
			Assert.False(Get<LineRenderer>("Pointer").enabled);
			Assert.False(StandIn.Find("TeleportRing").activeSelf);
			Send("teleport right up");
		}
		// An external scene has no ground plane.
		LoadAvatar.isExternalScene = true;
		// With no ground plane, even the aim that hit in the first test leaves the rig at the
		// origin and the solver unreset.
		Send("controller right 0 1 0 45 0", "teleport right down", "teleport right up");
		Near(Vector3.zero, At("CameraRig").position);
		Assert.Equal(0, LoadAvatar.avatarIk.solver.resets);
	}
}
