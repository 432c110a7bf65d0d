/*
 * Makes an object pressable by hand: an Interactable is added on wake, and a pinch grab starting
 * while the hand hovers fires onTrigger.
 */
using UnityEngine;
using UnityEngine.Events;
using Valve.VR.InteractionSystem;

public class VirtualButton : MonoBehaviour
{
	public const int gizmoLayer = 10;
	public UnityEvent onTrigger;

	private void Awake()
	{
		Interactable interactable = gameObject.AddComponent<Interactable>();
		interactable.hideHighlight = new GameObject[0];
	}

	protected virtual void HandHoverUpdate(Hand hand)
	{
		// Fires once per pinch, on the frame the grab starts, not while it is held.
		if (hand.GetGrabStarting() == GrabTypes.Pinch)
		{
			onTrigger.Invoke();
		}
	}
}
