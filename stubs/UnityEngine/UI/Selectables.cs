// Stand-in for Unity's UI controls (UnityEngine.UI.Selectable, Button, Toggle, ToggleGroup, Slider): state kept and events fired as Unity does; no colour transitions drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unity's selectable controls with their selection, toggle-group and slider rules, but no
	/// CanvasGroup, navigation, pointer-button or transition handling.
	/// </summary>
	public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;

		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public Image image
		{
			get { return (m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>()) as Image; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
					return;
				m_Interactable = value;
				EventSystem es = EventSystem.Existing;
				if (!value && es != null && es.currentSelectedGameObject == gameObject)
					es.SetSelectedGameObject(null);
			}
		}

		protected override void Awake()
		{
			if (m_TargetGraphic == null)
				m_TargetGraphic = GetComponent<Graphic>();
		}

		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}

		public virtual void Select()
		{
			EventSystem es = EventSystem.current;
			if (es == null || es.alreadySelecting)
				return;
			es.SetSelectedGameObject(gameObject);
		}

		/// <summary>A press selects the object when interactable.</summary>
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			// Any button selects here and a missing EventSystem is not skipped, unlike Unity,
			// which needs the left button.
			if (IsInteractable())
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
		}

		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } }

		void Press()
		{
			if (!IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			Press();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn { get { return m_IsOn; } set { Set(value); } }

		public ToggleGroup group { get { return m_Group; } set { SetToggleGroup(value, true); } }

		protected override void OnEnable()
		{
			SetToggleGroup(m_Group, false);
		}

		protected override void OnDisable()
		{
			SetToggleGroup(null, false);
			base.OnDisable();
		}

		void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null)
				m_Group.UnregisterToggle(this);
			if (setMemberValue)
				m_Group = newGroup;
			if (newGroup != null && IsActive())
			{
				newGroup.RegisterToggle(this);
				if (isOn)
					newGroup.NotifyToggleOn(this);
			}
		}

		void Set(bool value)
		{
			if (m_IsOn == value)
				return;
			m_IsOn = value;
			if (m_Group != null && IsActive())
			{
				// No allowSwitchOff or group-active check here: the last toggle on in an active
				// group is forced back on, as in Unity with allowSwitchOff false.
				if (m_IsOn || !m_Group.AnyTogglesOn())
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this);
				}
			}
			onValueChanged.Invoke(m_IsOn);
		}

		void InternalToggle()
		{
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			InternalToggle();
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[NonSerialized] List<Toggle> m_Toggles;

		// Registered toggles still in this group (a copy made by Instantiate may carry stale entries).
		List<Toggle> Toggles
		{
			get
			{
				m_Toggles ??= new List<Toggle>();
				m_Toggles.RemoveAll(t => t == null || t.group != this);
				return m_Toggles;
			}
		}

		internal void RegisterToggle(Toggle toggle)
		{
			if (!Toggles.Contains(toggle))
				Toggles.Add(toggle);
		}

		internal void UnregisterToggle(Toggle toggle)
		{
			Toggles.Remove(toggle);
		}

		/// <summary>Switches every other toggle of the group off (firing their onValueChanged).</summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in Toggles.ToArray())
			{
				// No check that toggle is in this group, unlike Unity, which throws.
				if (t != toggle)
					t.isOn = false;
			}
		}

		public bool AnyTogglesOn()
		{
			return Toggles.Find(t => t.isOn) != null;
		}
	}

	public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] float m_Value;

		public SliderEvent onValueChanged = new SliderEvent();

		public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
		public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value); } } }

		public virtual float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value); }
		}

		float ClampValue(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			return m_WholeNumbers ? Mathf.Round(v) : v;
		}

		void Set(float input)
		{
			float v = ClampValue(input);
			if (m_Value == v)
				return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}

		/// <summary>Dragging along the slider's own rectangle (left to right) sets the value at the pointer.</summary>
		void UpdateDrag(PointerEventData eventData)
		{
			RectTransform area = transform as RectTransform;
			if (area == null)
				return;
			Vector2 local = RectTransformUtility.ScreenToLocal(area, eventData.position);
			Rect r = area.rect;
			// Always left to right across its own rectangle; Unity follows direction and the fill
			// or handle rectangle.
			value = Mathf.Lerp(m_MinValue, m_MaxValue, (local.x - r.xMin) / r.width);
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			base.OnPointerDown(eventData);
			UpdateDrag(eventData);
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
				UpdateDrag(eventData);
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			eventData.useDragThreshold = false;
		}
	}
}
