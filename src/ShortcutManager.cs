using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires a scene button's trigger when the key named by its shortcutName is pressed.
/// </summary>
public class ShortcutManager : MonoBehaviour
{
	private readonly List<PlayButton> sceneButtons = new List<PlayButton>();

	public void AddSceneButtonShortcut(PlayButton button)
	{
		sceneButtons.Add(button);
	}

	void Update()
	{
		foreach (PlayButton button in sceneButtons)
		{
			if (Input.GetKeyDown(button.shortcutName))
			{
				button.onTrigger.Invoke();
			}
		}
	}
}
