/*
 * Holds a category label and the sliding panel it goes with; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelCategory : MonoBehaviour
{
	public UIPanelMove ScrollView;
	public Text Label;
}
