// Stand-in for SteamVR's interaction system (Valve.VR.InteractionSystem): the Hand sends Unity messages to
// what the host makes it hover and hold, as the real one does for the controller; LinearMapping holds a value.
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
	public enum GrabTypes { None, Trigger, Pinch, Grip, Scripted }

	public class Interactable : MonoBehaviour
	{
		public GameObject[] hideHighlight;
	}

	public class LinearMapping : MonoBehaviour
	{
		public float value;
	}

	public class Hand : MonoBehaviour
	{
		public GameObject hoveringObject;
		public GameObject attachedObject;
		/// <summary>The grab that starts in this frame, set by the host; it lasts one frame.</summary>
		public GrabTypes grabStarting;

		public GrabTypes GetGrabStarting() => grabStarting;

		void Update()
		{
			hoveringObject?.SendMessage("HandHoverUpdate", this);
			attachedObject?.SendMessage("HandAttachedUpdate", this);
			grabStarting = GrabTypes.None;
		}

		public void DetachObject()
		{
			GameObject detached = attachedObject;
			attachedObject = null;
			detached?.SendMessage("OnDetachedFromHand", this);
		}
	}
}
