/*
 * Drives the height scale from a grabbed linear slider: the mapping starts at Height/2, each held
 * frame sets Height to value × 2, and release saves it.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class SizeSlider : MonoBehaviour
{
	public SizeManager manager;
	
	private LinearMapping linearMapping;

	void Start()
	{
		linearMapping = GetComponent<LinearMapping>();
		linearMapping.value = manager.Height / 2;
	}

	protected virtual void HandAttachedUpdate(Hand hand)
	{
		manager.SetScale(linearMapping.value * 2f, manager.Length);
	}

	private void OnDetachedFromHand(Hand hand)
	{
		ConfigSaver.instance.configuration.heightScale = manager.Height;
		ConfigSaver.instance.SaveConfig();
	}
}
