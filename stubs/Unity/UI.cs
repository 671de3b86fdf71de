// Stand-in for UnityEngine.UI: graphics keep their colour, sprite or text; Button, Toggle and
// InputField react to the pointer events and typed text the host delivers. Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get => m_Color; set => m_Color = value; }
		public bool raycastTarget = true;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public void SetNativeSize()
		{
			if (sprite && rectTransform) rectTransform.sizeDelta = new Vector2(sprite.textureRect.width, sprite.textureRect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public Image image => GetComponent<Image>();
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable) isOn = !isOn;
		}
	}

	public class Scrollbar : Selectable
	{
		/// <summary>
		/// A plain field here; Unity's Scrollbar clamps size to the range 0 to 1.
		/// </summary>
		public float size;
	}

	/// <summary>
	/// Empty here, so nothing scrolls; Unity's ScrollRect moves its content on drag.
	/// </summary>
	public class ScrollRect : MonoBehaviour { }

	public class InputField : Selectable
	{
		public string text = "";
	}
}
