// Stand-in for Unity's UnityEngine.UI.InputField: text kept and shown in its Text component, focus follows the EventSystem selection as on a phone (activated next LateUpdate, onEndEdit when editing ends); the host types through TypeText.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] Text m_TextComponent;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		[NonSerialized] bool m_AllowInput;
		[NonSerialized] bool m_ShouldActivateNextUpdate;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } }

		public bool isFocused { get { return m_AllowInput; } }

		/// <summary>Setting it applies the (single) line type, shows it in the label and fires onValueChanged when it changed.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				value = (value ?? "").Replace("\0", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty);
				if (m_Text == value)
					return;
				m_Text = value;
				UpdateLabel();
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		public float preferredHeight { get { return m_TextComponent == null ? 0f : m_TextComponent.PreferredHeightOf(m_Text); } }

		protected override void Awake()
		{
			base.Awake();
			UpdateLabel();
		}

		protected override void OnEnable()
		{
			UpdateLabel();
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}

		void UpdateLabel()
		{
			if (m_TextComponent != null)
				m_TextComponent.text = m_Text;
		}

		/// <summary>Editing starts at the next LateUpdate (selecting the field if it is not selected).</summary>
		public void ActivateInputField()
		{
			if (m_TextComponent == null || !IsActive() || !IsInteractable())
				return;
			m_ShouldActivateNextUpdate = true;
		}

		void ActivateInputFieldInternal()
		{
			EventSystem es = EventSystem.current;
			if (es == null)
				return;
			if (es.currentSelectedGameObject != gameObject)
				es.SetSelectedGameObject(gameObject);
			m_AllowInput = true;
			UpdateLabel();
		}

		/// <summary>Ends editing: the label shows the text and onEndEdit fires (Unity's SendOnSubmit).</summary>
		public void DeactivateInputField()
		{
			m_ShouldActivateNextUpdate = false;
			if (!m_AllowInput)
				return;
			m_AllowInput = false;
			if (m_TextComponent != null && IsInteractable())
			{
				UpdateLabel();
				m_OnEndEdit.Invoke(m_Text);
			}
		}

		void LateUpdate()
		{
			if (m_ShouldActivateNextUpdate)
			{
				m_ShouldActivateNextUpdate = false;
				if (!isFocused)
					ActivateInputFieldInternal();
			}
		}

		/// <summary>
		/// Stand-in only, what a user does with the phone keyboard: focuses the field, enters value
		/// (onValueChanged) and presses Done (onEndEdit). Nothing happens when the field cannot be
		/// edited (inactive or not interactable). Returns whether the text was entered.
		/// </summary>
		public bool TypeText(string value)
		{
			if (!IsActive() || !IsInteractable())
				return false;
			if (!m_AllowInput)
				ActivateInputFieldInternal();
			m_ShouldActivateNextUpdate = false;
			text = value;
			DeactivateInputField();
			return true;
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			base.OnPointerDown(eventData);
			ActivateInputField();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			ActivateInputField();
		}
	}
}
