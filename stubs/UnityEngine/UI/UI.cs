// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events): UI components keep the values set; a button's onClick runs its listeners.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		/// <summary>
		/// This is a plain field, so values outside 0 to 1 are kept; Unity's Image clamps
		/// fillAmount to that range.
		/// </summary>
		public float fillAmount = 1f;
		public bool preserveAspect;
	}

	public class Text : Behaviour
	{
		public string text = "";
		public Font font;
		public TextAnchor alignment;
		public int fontSize;
		public bool resizeTextForBestFit;
	}

	public class Outline : Behaviour
	{
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
