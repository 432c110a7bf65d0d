/*
 * Aims a teleport from a controller. Each frame it casts along root.forward and shows a line and
 * ring at the hit. When the button is released it moves the container there and switches itself
 * off.
 */
using UnityEngine;
using Valve.VR;

public class Teleport : MonoBehaviour
{
	public float distance = 4f;
	public Transform root;
	public Transform teleportRing;
	public SteamVR_Input_Sources source;
	public SteamVR_Action_Boolean button;
	public Transform parentContainer;
	public LineRenderer line;

	private Plane ground;

	void Start()
	{
		ground = new Plane(Vector3.up, Vector3.zero);
	}

	void Update()
	{
		line.SetPosition(0, root.position);
		RaycastHit hitInfo;

		Vector3 position = Vector3.zero;
		bool display = false;

		// Layer mask 1 covers only layer 0, the Default layer.
		bool hitSomething = Physics.Raycast(root.position, root.forward, out hitInfo, distance, 1);
		if (hitSomething)
		{
			position = hitInfo.point;
			display = true;
		}
		else
		{
			// Without a physics hit, the y = 0 plane serves as the floor unless an external scene
			// is loaded; dist must be positive and within range.
			if (!LoadAvatar.isExternalScene)
			{
				float dist;
				ground.Raycast(new Ray(root.position, root.forward), out dist);
				if (dist > 0f && dist <= distance)
				{
					position = root.position + root.forward * dist;
					display = true;
				}
			}
		}

		if (display)
		{
			line.SetPosition(1, position);
			teleportRing.position = position;
		}

		line.enabled = display;
		teleportRing.gameObject.SetActive(display);

		if (button.GetStateUp(source))
		{

			if (display)
			{
				DoTeleport(position);
			}
			gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		// Runs once on activation, so the line and ring are placed before the first frame renders.
		Update();
	}

	private void DoTeleport(Vector3 position)
	{
		parentContainer.position = position;
		LoadAvatar.avatarIk.solver.Reset();
	}
}
