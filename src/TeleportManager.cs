/*
 * Opens the teleport pointer on whichever controller pressed the teleport button; the left hand
 * wins if both press in the same frame.
 */
using UnityEngine;
using Valve.VR;

public class TeleportManager : MonoBehaviour
{
	public SteamVR_Action_Boolean teleportButton;
	public Transform leftController;
	public Transform rightController;

	public Teleport teleport;

	void Start()
	{

	}

	void Update()
	{
		if (teleportButton.GetStateDown(SteamVR_Input_Sources.LeftHand))
		{
			// These fields must be set before SetActive, because activation runs Teleport.Update
			// through OnEnable, and that reads root, button and source.
			teleport.button = teleportButton;
			teleport.source = SteamVR_Input_Sources.LeftHand;
			teleport.root = leftController;
			teleport.gameObject.SetActive(true);
		}
		else if (teleportButton.GetStateDown(SteamVR_Input_Sources.RightHand))
		{
			teleport.button = teleportButton;
			teleport.source = SteamVR_Input_Sources.RightHand;
			teleport.root = rightController;
			teleport.gameObject.SetActive(true);
		}
	}
}
