// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, pointer event data, handler interfaces, ExecuteEvents); no input module: the host drives pointers through EventSystem.PointerDown/PointerDrag/PointerUp/Click.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class BaseEventData
	{
		/// <summary>
		/// The event system passed in is not kept. Unity's BaseEventData stores it and reads
		/// currentInputModule and selectedObject through it. Unity's version also has used and
		/// Use(), none of which exist in this stub.
		/// </summary>
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	// Only the left button (or a touch) is ever pressed here.
	public class PointerEventData : BaseEventData
	{
		public GameObject pointerPress;
		public GameObject pointerDrag;
		public RaycastResult pointerCurrentRaycast;
		public bool eligibleForClick;
		public Vector2 position;
		public Vector2 delta;
		public Vector2 pressPosition;
		public bool useDragThreshold = true;
		public bool dragging;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
		public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag((PointerEventData)d);
		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag((PointerEventData)d);
		public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag((PointerEventData)d);
		public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag((PointerEventData)d);
		public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
		public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);

		static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
		{
			List<T> list = new List<T>();
			if (go == null || !go.activeInHierarchy)
				return list;
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
					list.Add(h);
			}
			return list;
		}

		/// <summary>Calls the handler on every active component of target implementing T; exceptions are logged, as Unity does.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T h in handlers)
			{
				try
				{
					functor(h, eventData);
				}
				catch (Exception e)
				{
					// Unity's ExecuteEvents hands the caught exception to Debug.LogException,
					// while this stub logs it as text through Debug.LogError.
					Debug.LogError(e.ToString());
				}
			}
			return handlers.Count > 0;
		}

		/// <summary>Executes on the first object from root up its parents that handles T; returns that object.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			GameObject handler = GetEventHandler<T>(root);
			if (handler != null)
				Execute(handler, eventData, callbackFunction);
			return handler;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return Handlers<T>(go).Count > 0;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			if (root == null)
				return null;
			for (Transform t = root.transform; t != null; t = t.parent)
			{
				if (CanHandleEvent<T>(t.gameObject))
					return t.gameObject;
			}
			return null;
		}
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

		GameObject m_CurrentSelected;
		bool m_SelectionGuard;
		[NonSerialized] PointerEventData m_Pointer;

		public int pixelDragThreshold = 10;

		/// <summary>The last enabled EventSystem; one is created when there is none, as every scene has one.</summary>
		public static EventSystem current
		{
			// Unity returns the first enabled EventSystem, or null when none is enabled, and also
			// offers a setter. This getter returns the last one enabled and, when the list is
			// empty, adds a new EventSystem object first.
			get
			{
				if (Existing == null)
					new GameObject("EventSystem").AddComponent<EventSystem>();
				return Existing;
			}
		}

		/// <summary>The current EventSystem without creating one.</summary>
		internal static EventSystem Existing
		{
			get
			{
				s_Enabled.RemoveAll(e => e == null);
				return s_Enabled.Count > 0 ? s_Enabled[s_Enabled.Count - 1] : null;
			}
		}

		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
		public bool alreadySelecting { get { return m_SelectionGuard; } }

		protected override void OnEnable()
		{
			s_Enabled.Remove(this);
			s_Enabled.Add(this);
		}

		protected override void OnDisable()
		{
			s_Enabled.Remove(this);
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + (selected != null ? selected.name : "null") + " while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			// This stub compares with ReferenceEquals, while Unity compares with ==, which treats
			// a destroyed object as equal to null. So when the selection is a destroyed object,
			// selecting null still runs the deselect and select steps here, but Unity skips them.
			if (!ReferenceEquals(selected, m_CurrentSelected))
			{
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
				m_CurrentSelected = selected;
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			}
			m_SelectionGuard = false;
		}

		/// <summary>Stand-in only: topmost raycast-target object at a screen point, or null.</summary>
		public GameObject ObjectAt(Vector2 screenPosition)
		{
			List<RaycastResult> hits = Graphic.RaycastAt(screenPosition);
			return hits.Count > 0 ? hits[0].gameObject : null;
		}

		// --- Stand-in only: what the input module does for a mouse/touch pointer, driven by the host ---

		/// <summary>
		/// Pointer pressed at a screen point over target (or over the topmost raycast target there):
		/// deselect if another object is pressed, OnPointerDown up the hierarchy (a Selectable
		/// selects itself), potential drag. The host sets Input's mouse state itself.
		/// </summary>
		public PointerEventData PointerDown(Vector2 screenPosition, GameObject target = null)
		{
			if (m_Pointer != null)
				PointerUp(m_Pointer.position);
			if (target == null)
				target = ObjectAt(screenPosition);
			PointerEventData data = new PointerEventData(this);
			data.position = screenPosition;
			data.pressPosition = screenPosition;
			data.eligibleForClick = true;
			data.pointerCurrentRaycast = Hit(target);
			m_Pointer = data;

			if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != m_CurrentSelected)
				SetSelectedGameObject(null, data);
			GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
			if (pressed == null)
				pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			data.pointerPress = pressed;
			data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
			if (data.pointerDrag != null)
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
			return data;
		}

		/// <summary>Pointer moved while held: begin drag past pixelDragThreshold, then OnDrag with delta.</summary>
		public void PointerDrag(Vector2 screenPosition)
		{
			PointerEventData data = m_Pointer;
			if (data == null)
				return;
			data.delta = screenPosition - data.position;
			data.position = screenPosition;
			// Unity's input module skips drag processing while the pointer has not moved. Here,
			// once dragging, a call with a zero delta still sends OnDrag.
			if (data.pointerDrag == null)
				return;
			if (!data.dragging && (!data.useDragThreshold || (screenPosition - data.pressPosition).sqrMagnitude >= pixelDragThreshold * pixelDragThreshold))
			{
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
				data.dragging = true;
			}
			if (data.dragging)
			{
				if (data.pointerPress != data.pointerDrag)
				{
					ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
					data.eligibleForClick = false;
					data.pointerPress = null;
				}
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
			}
		}

		/// <summary>Pointer released: OnPointerUp, OnPointerClick when released over the pressed object, end drag.</summary>
		public void PointerUp(Vector2 screenPosition, GameObject over = null)
		{
			PointerEventData data = m_Pointer;
			if (data == null)
				return;
			m_Pointer = null;
			data.delta = screenPosition - data.position;
			data.position = screenPosition;
			if (over == null)
				over = data.delta == Vector2.zero && data.pointerCurrentRaycast.gameObject != null ? data.pointerCurrentRaycast.gameObject : ObjectAt(screenPosition);
			data.pointerCurrentRaycast = Hit(over);

			ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
			GameObject upHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
			if (data.pointerPress != null && data.pointerPress == upHandler && data.eligibleForClick)
				ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
			data.eligibleForClick = false;
			data.pointerPress = null;
			// No drop event is sent in this stub. On release after a drag with no click, Unity's
			// input module also sends OnDrop up the hierarchy from the object under the pointer
			// before OnEndDrag.
			if (data.pointerDrag != null && data.dragging)
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
			data.dragging = false;
			data.pointerDrag = null;
		}

		/// <summary>Stand-in only: a tap on target at the centre of its rectangle (down then up).</summary>
		public void Click(GameObject target)
		{
			Vector2 at = RectTransformUtility.ScreenCenterOf(target);
			PointerDown(at, target);
			PointerUp(at, target);
		}

		static RaycastResult Hit(GameObject go)
		{
			return new RaycastResult { gameObject = go };
		}
	}
}
