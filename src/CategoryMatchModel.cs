/*
 * Plain data holders for a category or layer toggle: Layer keeps product fields and UI references
 * and swaps its button sprite between the two sprites of a SpriteRecode when switched on or off,
 * while LayerMatchModelWrap pairs a button with an optional sprite.
 */
using UnityEngine;

#pragma warning disable
using UnityEngine.UI;
#pragma warning restore


public class Layer
{
    #pragma warning disable
    public Image canvas;
    #pragma warning restore
    
    public string name;

    public SpriteRecode spriteInfo;

    #pragma warning disable
    public Button directButton;
    #pragma warning restore

    public int productID;

    public int productBackID;

    public int productIndex;

    public string productImageUrl;

    public bool isOn = false;

    public TerminalCategoryButton relatedCategoryButton;

    public void On()
    {
        isOn = true;

        // With no sprite record only isOn changes, and directButton is read only inside this
        // check.
        if (spriteInfo != null)
        {
            directButton.image.sprite = spriteInfo.onSprite;
        }
    }

    public void Off()
    {
        isOn = false;
        if (spriteInfo != null)
        {
            directButton.image.sprite = spriteInfo.normalSprite;
        }
    }
}

[System.Serializable]
public class SpriteRecode
{
    public string name;
    public Sprite normalSprite;
    public Sprite onSprite;
}

public class LayerMatchModelWrap
{
    public Button button;

    public Sprite spriteImage = null;
}
