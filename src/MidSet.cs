/*
 * Shows the texture left in DataManager and lets the user pick a row on it with a guide line. On
 * enable it fits the cloth image to the texture's aspect. On confirm it turns the guide line's
 * fraction into a pixel row, stores it in DataManager as dirty, passes it to SetMidPos and hides
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MidSet : MonoBehaviour
{
    public RawImage clothUI;

    private Texture2D clothTexture;

    public GuideLine guideLine;

    /// <summary>
    /// Taken in Awake, so each OnEnable starts from the layout size, not the size set on a previous
    /// showing.
    /// </summary>
    private Vector2 originSizeDelta;


    public Action<int> SetMidPos;
    private void Awake()
    {
        originSizeDelta = clothUI.GetComponent<RectTransform>().sizeDelta;
    }

    private void OnEnable()
    {
        clothTexture = DataManager.Instance().midSetTexture;
        var aspect = ((float)clothTexture.width / (float)clothTexture.height);
        Vector2 delta = originSizeDelta;

        // Only portrait or square textures narrow the box: with a 400x800 box, a 600x1200 texture
        // (aspect 0.5) gets width 400. Landscape keeps the layout size.
        if (aspect <= 1)
        {
            delta.x = aspect * delta.y;
        }

        clothUI.GetComponent<RectTransform>().sizeDelta = delta;

        clothUI.texture = clothTexture;
    }

    public void ConformClothMid()
    {
        // With a fraction of 0.25 and a height of 1000, the row is 250; the cast truncates.
        int position = (int)(guideLine.AspectPosition() * clothTexture.height);
        Debug.Log(position);

        position = Mathf.Clamp(position, 0, clothTexture.height);

        DataManager.Instance().midSetMidPos = position;
        DataManager.Instance().midSetDirty = true;
        // SetMidPos must be assigned before confirming; ImageControler.GoToMidSet does this.
        this.SetMidPos.Invoke(position);

        gameObject.SetActive(false);
    }

    public void Cancel()
    {
        gameObject.SetActive(false);
    }
}
