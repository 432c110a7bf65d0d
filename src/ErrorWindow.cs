using UnityEngine;
using UnityEngine.UI;

public class ErrorWindow : MonoBehaviour
{
	public static ErrorWindow instance;

	/// <summary>
	/// The window, hidden until an error is shown, and the Text in it that shows the message.
	/// </summary>
	public GameObject window;
	public Text message;

	void Awake()
	{
		instance = this;
	}

	public void DisplayErrorWindow(string text)
	{
		message.text = text;
		window.SetActive(true);
	}
}
