/*
 * Keeps ImageControler's four edit modes exclusive and mirrors them on the button sprites. Each
 * click handler first clears every mode and resets all sprites to on. If the clicked mode was
 * already active, that is all, so a second click leaves no mode. Otherwise it sets that mode and
 * gives its button the off sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelControl : MonoBehaviour
{
    public ImageControler imageControler;

    public Button move;
    public Button rotate;
    public Button resize;
    public Button edgeedit;

    /// <summary>
    /// The off sprite marks the button of the active mode, and the on sprite marks the idle ones.
    /// </summary>
    public Sprite on;
    public Sprite off;

    public void OnClickMove()
    {
        if(imageControler.IsMove)
        {
            AllButtonInteractSet();
            return;
        }

        AllButtonInteractSet();
        imageControler.IsMove = true;
        move.image.sprite = off;
    }

    public void OnClickRotate()
    {
        if (imageControler.IsRotate)
        {
            AllButtonInteractSet();
            return;
        }
        AllButtonInteractSet();
        imageControler.IsRotate = true;
        rotate.image.sprite = off;
    }

    public void OnClickResize()
    {
        if (imageControler.IsResize)
        {
            AllButtonInteractSet();
            return;
        }
        AllButtonInteractSet();
        imageControler.IsResize = true;
        resize.image.sprite = off;
    }

    public void OnClickEdgeEdit()
    {
        if (imageControler.IsEdgeEdit)
        {
            AllButtonInteractSet();
            return;
        }
        AllButtonInteractSet();
        imageControler.IsEdgeEdit = true;
        edgeedit.image.sprite = off;
    }

    public void OnClickResetMask()
    {
        imageControler.ResetMask();
    }

    /// <summary>
    /// Every handler calls this before setting a mode, so at most one mode flag is true afterwards.
    /// </summary>
    void AllButtonInteractSet()
    {
        imageControler.IsRotate = false;
        imageControler.IsResize = false;
        imageControler.IsEdgeEdit = false;
        imageControler.IsMove = false;

        rotate.image.sprite = on;
        resize.image.sprite = on;
        edgeedit.image.sprite = on;
        move.image.sprite = on;
    }

    /// <summary>
    /// Changes only whether the buttons can be clicked; the mode flags and sprites are left as they
    /// are.
    /// </summary>
    public void SetPanelInteract(bool interact)
    {
        move.interactable = interact;
        rotate.interactable = interact;
        resize.interactable = interact;
        edgeedit.interactable = interact;
    }

}
