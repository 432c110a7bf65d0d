/*
 * Switches between headset rendering and desktop mode by shutting OpenVR down and starting it
 * again with a different application type.
 */
using UnityEngine;
using Valve.VR;

public class VRActivation : MonoBehaviour
{
    public GameObject headset;

    private bool isOff;
	private Camera headsetCamera;
	private SteamVR_TrackedObject headsetTracked;

	void Start()
    {
		headsetCamera = headset.GetComponent<Camera>();
		headsetTracked = headset.GetComponent<SteamVR_TrackedObject>();
    }

    public void TurnOffVR()
    {
        isOff = true;
		EVRInitError error = EVRInitError.None;
		OpenVR.Shutdown();
        // A background application does not render to the headset. On failure the error is only
        // logged, and the desktop setup still continues.
        OpenVR.Init(ref error, EVRApplicationType.VRApplication_Background);
        if (error != EVRInitError.None)
        {
            Debug.LogError(error.ToString());
        }
		// Desktop mode caps the frame rate at the monitor's refresh rate; the -1 in TurnOnVR
		// restores the platform default.
		Application.targetFrameRate = Screen.currentResolution.refreshRate;
		headsetCamera.enabled = false;
		headsetTracked.enabled = true;
	}

	public void TurnOnVR()
	{
		isOff = false;
        EVRInitError error = EVRInitError.None;
        OpenVR.Shutdown();
		OpenVR.Init(ref error, EVRApplicationType.VRApplication_Scene);
        if (error != EVRInitError.None)
        {
            Debug.LogError(error.ToString());
        }
        Application.targetFrameRate = -1;
		headsetCamera.enabled = true;
		headsetTracked.enabled = false;
	}


}
