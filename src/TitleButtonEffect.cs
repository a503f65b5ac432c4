/*
 * On click, tints every RawImage in target white at half alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleButtonEffect : MonoBehaviour {

	public RawImage[] target = new RawImage[2];

	public void OnClickButton()
	{
		foreach (RawImage t in target) {
			t.color = new Color(1f, 1f, 1f, .5f);
		}
	}
}
