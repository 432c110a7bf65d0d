// Stand-in for UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI: events with listeners added
// from code, the pointer-down interface that the host's mouse calls, and the UI components as plain holders.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public enum InputButton { Left, Right, Middle }

		public InputButton button;
		public Vector2 position;
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}

namespace UnityEngine.UI
{
	public class Slider : MonoBehaviour
	{
	}

	public class Text : MonoBehaviour
	{
		public string text { get; set; }
	}
}
