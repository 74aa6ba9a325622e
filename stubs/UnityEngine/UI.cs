// Stand-in for the Unity engine's uGUI (UnityEngine.UI), UnityEvent (UnityEngine.Events) and
// EventTrigger (UnityEngine.EventSystems): the widgets keep their state and fire their events
// as Unity's do; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private UnityAction calls;
		public void AddListener(UnityAction call) { calls += call; }
		public void RemoveListener(UnityAction call) { calls -= call; }
		public void RemoveAllListeners() { calls = null; }
		public void Invoke() { if (calls != null) calls(); }
	}

	public class UnityEvent<T0>
	{
		private UnityAction<T0> calls;
		public void AddListener(UnityAction<T0> call) { calls += call; }
		public void RemoveListener(UnityAction<T0> call) { calls -= call; }
		public void RemoveAllListeners() { calls = null; }
		public void Invoke(T0 arg0) { if (calls != null) calls(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

	public class BaseEventData { }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		/// <summary>What the event system does when the pointer acts on this object; a disabled trigger does nothing.</summary>
		public void Fire(EventTriggerType type)
		{
			if (!isActiveAndEnabled) return;
			foreach (Entry e in triggers.ToList())
			{
				if (e.eventID == type) e.callback.Invoke(new BaseEventData());
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Material material = new Material("Default UI Material");
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public bool supportRichText = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color disabledColor;
		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
			}
		}
	}

	public class Selectable : MonoBehaviour
	{
		/// <summary>The selected object, as the event system keeps it.</summary>
		public static GameObject selected { get; private set; }

		public bool interactable = true;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public Animator animator { get { return GetComponent<Animator>(); } }

		public bool IsInteractable() { return interactable; }

		public virtual void Select() { selected = gameObject; }

		/// <summary>A click as the event system delivers it: only to an active, interactable widget.</summary>
		public virtual void OnPointerClick()
		{
			if (!isActiveAndEnabled || !interactable) return;
			Select();
			Press();
		}

		protected virtual void Press() { }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		protected override void Press() { onClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		private bool on = false;

		/// <summary>Setting a new value fires onValueChanged; turning on turns the group's others off.</summary>
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (on && group != null)
				{
					foreach (Toggle t in group.Toggles().Where(x => x != this && x.isOn)) t.isOn = false;
				}
				onValueChanged.Invoke(on);
			}
		}

		protected override void Press()
		{
			// A group keeps one toggle on, so clicking the one that is on does nothing.
			if (isOn && group != null) return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		internal IEnumerable<Toggle> Toggles()
		{
			return Engine.Live().SelectMany(go => go.GetComponents<Toggle>()).Where(t => t.group == this);
		}

		public IEnumerable<Toggle> ActiveToggles() { return Toggles().Where(t => t.isOn).ToList(); }
	}

	public class Scrollbar : Selectable
	{
		public class ScrollEvent : UnityEvent<float> { }
		public ScrollEvent onValueChanged = new ScrollEvent();
		public float size = 0.2f;
		private float current = 0f;

		/// <summary>Kept within 0 to 1; a change fires onValueChanged.</summary>
		public float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp01(value);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(current);
			}
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		public string text = string.Empty;

		/// <summary>What typing a line and pressing Enter does.</summary>
		public void Type(string value)
		{
			text = value;
			onEndEdit.Invoke(text);
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform viewport;
	}

	public class GridLayoutGroup : MonoBehaviour { }
}
