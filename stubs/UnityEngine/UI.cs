// Stand-in for UnityEngine.UI, UnityEngine.EventSystems and UnityEngine.Events: UI state only, nothing drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		[SerializeField] private RenderMode m_RenderMode;
		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_Alpha = 1f;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private bool m_BlocksRaycasts = true;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
	}

	public class Font : Object
	{
		/// <summary>Host only: a named placeholder font.</summary>
		public Font(string name) { this.name = name; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>
	/// Only listeners added through AddListener are called here. Unity's UnityEvent also calls
	/// persistent listeners set up in the inspector.
	/// </summary>
	public class UnityEvent
	{
		private List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : Behaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private Font m_Font;

		public string text { get { return m_Text; } set { m_Text = value; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private bool m_Interactable = true;
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// In this stub, PointerEventData carries no data. Unity's class holds the pointer position,
	/// the button and the raycast results.
	/// </summary>
	public class PointerEventData { }

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}
