/*
 * Routes single-pointer drags on its own UI image to move, rotate or scale the imageUnit
 * transform, depending on which mode flag is set; PanelControl writes those flags and clears them
 * all before setting one. Each frame it pushes the edge-edit flag into imageUnit's warp mode.
 * Turning control on or off switches the panel buttons, this object's raycast target and
 * imageUnit's interaction together, and resets the mode through the panel. GoToMidSet hands
 * imageUnit's texture to MidSet through DataManager and gets the chosen position back through a
 * callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ImageControler : MonoBehaviour , IDragHandler
{
    public TwoImageWarpModule imageUnit;

    public PanelControl panelControl;

    public RawImage background;

    private bool isRotate;
    private bool isResize;
    private bool isEdgeEdit;
    private bool isMove;

    public MidSet midset;

    private float rotateSpeed = 0.1f;
    private float resizeRate = 0.01f;

    /// <summary>
    /// Starts false, but Start turns it on, so control is enabled from the first frame.
    /// </summary>
    bool _isImageControlOn = false;

    public bool IsResize
    {
        get
        {
            return isResize;
        }

        set
        {
            isResize = value;
        }
    }

    public bool IsRotate
    {
        get
        {
            return isRotate;
        }

        set
        {
            isRotate = value;
        }
    }

    public bool IsEdgeEdit
    {
        get
        {
            return isEdgeEdit;
        }

        set
        {
            isEdgeEdit = value;
        }
    }

    public bool IsMove
    {
        get
        {
            return isMove;
        }

        set
        {
            isMove = value;
        }
    }

    void Start() 
    {
        ImageTransformOnOff(true);
    }

    public void ChangeClothesMid(int midpos)
    {
        imageUnit.ChangeClothesMid(midpos);
    }

    /// <summary>
    /// Runs every frame, so the warp mode follows isEdgeEdit without any explicit call when the
    /// flag changes.
    /// </summary>
    void Update()
    {
        imageUnit.SetImageWarpMode(isEdgeEdit);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // A drag with two or more active touches is ignored; with a mouse touchCount is 0, so the
        // drag passes.
        if(Input.touchCount > 1)
        {
            return;
        }

        // Checked in the order resize, rotate, move, and only the first flag that is set acts;
        // edge edit has no drag branch here.
        if (isResize)
        {
            UpAndDownResize(eventData);
            return;
        }

        if (isRotate)
        {
            SimpleRotateOneTouch(eventData);
            return;
        }

        if(isMove)
        {
            SimpleMove(eventData);
            return;
        }
    }

    void SimpleMove(PointerEventData eventData)
    {
        // Moves by half the pointer delta, so a 40-pixel drag shifts the image by 20 units.
        imageUnit.transform.position += (Vector3)eventData.delta / 2.0f;
    }

    void SimpleRotateOneTouch(PointerEventData eventData)
    {
        Vector2 center = new Vector2(Screen.width / 2 , Screen.height / 2);

        float yPos = eventData.position.y;
        Vector2 move = eventData.delta;

        // The same horizontal drag turns opposite ways above and below the screen's middle; a
        // delta.x of 10 rotates by -1 degree in the upper half and +1 in the lower.
        if (yPos > center.y)
        {
            imageUnit.transform.Rotate(new Vector3(0, 0, 1), -move.x * rotateSpeed);
        }
        else
        {
            imageUnit.transform.Rotate(new Vector3(0, 0, 1), move.x * rotateSpeed);
        }
    }

    void UpAndDownResize(PointerEventData eventData)
    {        
        // Both axes of the drag add to the scale, divided by 300: a drag of (30, 30) adds 0.1 to
        // the x and y scale, and z is unchanged.
        var newScale = imageUnit.transform.localScale + (Vector3)eventData.delta / 300.0f;
        // The step is refused whenever either axis would end at 0.3 or below, so the scale never
        // drops under that floor.
        if(newScale.x > 0.3 && newScale.y > 0.3)
        {
            imageUnit.transform.localScale = newScale;
        }
    }

    public void ResetMask()
    {
        imageUnit.ResetWarp();
    }

    public void GoToMidSet()
    {
        // MidSet reads this texture in OnEnable, so it must be stored before SetActive(true).
        DataManager.Instance().midSetTexture = imageUnit.GetTexture2D();
        midset.gameObject.SetActive(true);

        // Only ConformClothMid invokes this, so the chosen row comes back through ChangeClothesMid
        // into imageUnit.
        midset.SetMidPos = (int midpos) => { ChangeClothesMid(midpos); };
    }

    public void ToggleImageTransform()
    {
        ImageTransformOnOff(!_isImageControlOn);
    }

    void ImageTransformOnOff(bool onoff)
    {
        _isImageControlOn = onoff;
        // Through the panel, this turns move on if it was off, and clears every mode if move was
        // already on.
        panelControl.OnClickMove();
        panelControl.SetPanelInteract(_isImageControlOn);
        // Turning raycastTarget off stops this image from receiving OnDrag; an Image component
        // must exist on this object.
        gameObject.GetComponent<Image>().raycastTarget = _isImageControlOn;
        imageUnit.SetImageInteract(_isImageControlOn);

    }

    public void InitImageModule(Texture2D original , int left , int right , int top , int bottom)
    {
        imageUnit.InitImageModule(original, left, right, top, bottom);
    }
}
