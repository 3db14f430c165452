// Stand-in for Unity's UI (UnityEngine.UI) and its events (UnityEngine.Events): the Text and Button
// members that the game's scripts, the host and the tests call. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			calls.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
		{
		}
	}
}
