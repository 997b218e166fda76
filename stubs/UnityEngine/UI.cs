// Stand-in for UnityEngine.UI: buttons, text and raw images hold values; the host clicks with button.Press().
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		public bool interactable = true;
		// The host's press, as the event system delivers it: a button that isn't shown or interactable ignores it.
		public void Press() { if (interactable && enabled && gameObject.activeInHierarchy) onClick.Invoke(); }
	}

	public class Text : MonoBehaviour { public string text; }

	public class RawImage : MonoBehaviour
	{
		public Texture texture;
		public void SetNativeSize() { }
	}
}
