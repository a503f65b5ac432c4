// Stand-in for the persistent listeners and EventTrigger entries that Unity scenes store (engine not available here).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A persistent call: when the Button, Toggle or Slider on this object fires, calls
/// method on target. The method gets arg (int, float, string, "self" for this object) or the
/// event's value (a toggle's bool, a slider's float) when it takes one. The target
/// is a serialized reference, so a clone of a prefab calls its own copy.
/// </summary>
public class Wire : MonoBehaviour
{
	public Component target;
	public string method = "";
	public string arg = "";

	void Awake()
	{
		Button button = GetComponent<Button>();
		Toggle toggle = GetComponent<Toggle>();
		Slider slider = GetComponent<Slider>();
		if (button != null)
		{
			button.onClick.AddListener(() => Call(null));
		}
		else if (toggle != null)
		{
			toggle.onValueChanged.AddListener(v => Call(v));
		}
		else if (slider != null)
		{
			slider.onValueChanged.AddListener(v => Call(v));
		}
	}

	void Call(object value)
	{
		Invoke(target, method, arg, value, gameObject);
	}

	internal static void Invoke(Component target, string method, string arg, object value, GameObject self)
	{
		if (target == null || string.IsNullOrEmpty(method))
		{
			return;
		}
		foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (m.Name != method)
			{
				continue;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args;
			if (ps.Length == 0)
			{
				args = new object[0];
			}
			else if (ps.Length == 1 && !string.IsNullOrEmpty(arg))
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { pt == typeof(GameObject) ? self : pt == typeof(string) ? arg : Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture) };
			}
			else if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value))
			{
				args = new object[] { value };
			}
			else
			{
				continue;
			}
			try
			{
				m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
			return;
		}
	}
}

/// <summary>
/// An EventTrigger entry: pointer down and up on this object call the named methods (no
/// arguments) on target, as the scene's EventTrigger would. Like EventTrigger it also takes the
/// drags that start on it, so a press held and moved stays with this object.
/// </summary>
public class PointerWire : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	public Component target;
	public string down = "";
	public string up = "";

	public void OnPointerDown(PointerEventData eventData)
	{
		Wire.Invoke(target, down, null, null, gameObject);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Wire.Invoke(target, up, null, null, gameObject);
	}

	public void OnDrag(PointerEventData eventData)
	{
	}
}
