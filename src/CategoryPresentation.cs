/*
 * Shows the current category title and an on/off indicator, and opens or closes the manager's
 * panel. isCategoryOn and the indicator texture are always changed together in SetOnOff.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoryPresentation : MonoBehaviour {
    public CategoryButtonManager categoryManager;
    public Text currentCategoryName;
    public RawImage categoryOnOff;

    public Texture2D onTexture;
    public Texture2D offTexture;

    private bool isCategoryOn = false;
	UIBodyPanel _bodyPanel;
	// Use this for initialization
	void Start () {
		_bodyPanel = GetComponentInParent<UIBodyPanel>();
        categoryOnOff.texture = offTexture;


    }

    public void SetTitle(string title)
    {
        currentCategoryName.text = title;
    }

    /// <summary>
    /// Resets the title to "None" and clears product buttons only when a UIBodyPanel parent was
    /// found in Start.
    /// </summary>
    public void ClearCategory()
    {
        SetTitle("None");
		if (_bodyPanel!= null)
		{
			_bodyPanel.ClearAllProductButton();
		}
    }

    /// <summary>
    /// Toggles from the stored state, so it depends on every open and close going through SetOnOff.
    /// </summary>
    public void OnClickCategoryToggle()
    {
        if(isCategoryOn)
        {
            CloseCategory();
        }
        else
        {
            OpenCategory();
        }
    }

    public void OpenCategory()
    {
        categoryManager.Open();
        SetOnOff( true );
    }

    public void CloseCategory()
    {
        categoryManager.Close();
        SetOnOff( false );
    }

    private void SetOnOff(bool _isOn)
    {
        isCategoryOn = _isOn;
        if(isCategoryOn)
        {
            categoryOnOff.texture = onTexture;
        }
        else
        {
            categoryOnOff.texture = offTexture;
        }
    }
}
