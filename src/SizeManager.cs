/*
 * Keeps two uniform scale factors, Height for this object's own transform and Length for
 * scaledArea, and mirrors each onto a slider handle. On start it restores both from the saved
 * configuration, or writes 1 into the configuration when none exists. ChangeScale and SetScale
 * apply the values to the transforms. The reset methods also move the handle, set its mapping to
 * the midpoint and save.
 */
using UnityEngine;

public class SizeManager : MonoBehaviour
{
	public Transform scaledArea;
	public Transform heightSlider;
	public Transform lengthSlider;

	public float Height { get; private set; } = 1f;
	public float Length { get; private set; } = 1f;

	void Start()
	{
		if (ConfigSaver.instance.ConfigExists)
		{
			LoadValue(ConfigSaver.instance.configuration.heightScale, ConfigSaver.instance.configuration.lengthScale);
		}
		else
		{
			ConfigSaver.instance.configuration.heightScale = 1f;
			ConfigSaver.instance.configuration.lengthScale = 1f;
		}
	}

	/// <summary>
	/// Adds the deltas and reapplies both scales; callers pass zeros just to push the current
	/// values onto the transforms.
	/// </summary>
	public void ChangeScale(float deltaHeight, float deltaLength)
	{
		Height += deltaHeight;
		Length += deltaLength;

		transform.localScale = new Vector3(Height, Height, Height);
		scaledArea.localScale = new Vector3(Length, Length, Length);
	}

	public void LoadValue(float _height, float _length)
	{
		// A stored zero counts as absent, so the current value (1 by default) is kept.
		if (_height != 0)
		{
			Height = _height;
		}
		if (_length != 0)
		{
			Length = _length;
		}
		ChangeScale(0f, 0f);

		// Handles sit at the value minus 1 from their rest point, e.g. Height 1.5 puts the height
		// handle at y 0.5.
		heightSlider.localPosition = new Vector3(heightSlider.localPosition.x, Height - 1f, heightSlider.localPosition.z);
		lengthSlider.localPosition = new Vector3(lengthSlider.localPosition.x, lengthSlider.localPosition.y, Length - 1f);
	}

	public void SetScale(float height, float length)
	{
		Height = height;
		Length = length;

		transform.localScale = new Vector3(Height, Height, Height);
		scaledArea.localScale = new Vector3(Length, Length, Length);
	}

	public void ResetHeight()
	{
		Height = 1f;
		ChangeScale(0f, 0f);
		heightSlider.localPosition = new Vector3(heightSlider.localPosition.x, 0f, heightSlider.localPosition.z);
		heightSlider.GetComponent<Valve.VR.InteractionSystem.LinearMapping>().value = 0.5f;
		ConfigSaver.instance.configuration.heightScale = 1f;
		ConfigSaver.instance.SaveConfig();
	}

	public void ResetLength()
	{
		Length = 1f;
		ChangeScale(0f, 0f);
		lengthSlider.localPosition = new Vector3(lengthSlider.localPosition.x, lengthSlider.localPosition.y, 0f);
		lengthSlider.GetComponent<Valve.VR.InteractionSystem.LinearMapping>().value = 0.5f;
		ConfigSaver.instance.configuration.lengthScale = 1f;
		ConfigSaver.instance.SaveConfig();
	}
}
