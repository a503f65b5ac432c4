/*
 * Switches on the toggle whose array index equals the resize rate; index 1 is the default.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResizePanelController : MonoBehaviour
{

	public Toggle[] toggles;
	
	public void SetResizeButtonToDefault ()
	{
		toggles[1].isOn = true;
	}

	public void FocusResizeButtonOn (ResizeRate rate)
	{
		toggles[(int)rate].isOn = true;
	}

}
