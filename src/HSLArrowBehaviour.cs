/*
 * Turns presses and drags on a rectangle into saturation (horizontal) and lightness (vertical),
 * then combines them with colorWheel's hue into one color. That color is pushed to the handle, the
 * two axis markers and the object tagged "Canvas". OnPointerDown starts a drag and passes its
 * position to OnDrag. Update ends the drag when the left mouse button is released. UpdateWithSL
 * computes and caches the rectangle's world corners on its first call, and OnDrag reads that
 * cache, so UpdateWithSL must run once before any drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HSLArrowBehaviour : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    public HSLColorWheelBehaviour colorWheel;
    public UIColorEditor Canvas;

    public RectTransform inspectorSaturation;
    public RectTransform inspectorLightness;
    public RectTransform handleBase;
    public Image handle;

    public Color resultColor;
    public float saturation;
    public float lightness;

    private Vector3[] worldCorners;
    private float width;
    private float height;

    private bool nowDraggingHandle = false;

    // Use this for initialization
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        if (nowDraggingHandle)
        {
            if (Input.GetMouseButtonUp(0))
            {
                nowDraggingHandle = false;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        nowDraggingHandle = true;
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (nowDraggingHandle)
        {
            Vector2 pos1 = worldCorners[0]; // this represents the lower left corner of the rectangle.
            Vector2 pos2 = eventData.position; // position of our drag.
            // The offset from the lower-left corner, divided by the rectangle's size, gives values
            // from 0 to 1: with width 200, a point 50 units right of the corner gives saturation
            // 0.25.
            Vector2 distance = pos2 - pos1;

            saturation = ClipZeroToOne(distance.x / width);
            lightness = ClipZeroToOne(distance.y / height);

            UpdateWithSL();
        }
    }

    public void UpdateWithSL()
    {
        float lightValue = lightness;

        // Lightness is held to a band that narrows as saturation rises. Above the middle it may
        // not exceed 1 - 0.5*s, and below it, it may not fall under 0.5*s. With s = 0.6 the band
        // is 0.3 to 0.7, and with s = 1 only 0.5 remains.
        if (lightValue >= 0.5f)
        {
            float maxLightness = -0.5f * saturation + 1f;
            if (lightValue > maxLightness)
                lightValue = maxLightness;
        }
        else
        {
            float minLightness = 0.5f * saturation;
            if (lightValue < minLightness)
                lightValue = minLightness;
        }

        resultColor = UIColorEditor.HSLToRGB(colorWheel.hue, saturation, lightValue);

        // update
        handle.color = resultColor;

        if (worldCorners == null)
        {
            RectTransform rt = GetComponent<RectTransform>();
            worldCorners = new Vector3[4];
            rt.GetWorldCorners(worldCorners);
            width = worldCorners[3].x - worldCorners[0].x; // 3rd corner - 0th corner.
            height = worldCorners[1].y - worldCorners[0].y; // 1st corner - 0th corner.
        }

        // update inspectors
        inspectorSaturation.position = new Vector2(worldCorners[0].x + saturation * width, inspectorSaturation.position.y);
        // The marker and handle use the clamped lightValue rather than the raw lightness, so they
        // stay inside the allowed band.
        inspectorLightness.position = new Vector2(inspectorLightness.position.x, worldCorners[0].y + lightValue * height);

        // update handle position
        handleBase.position = new Vector2(worldCorners[0].x + saturation * width, worldCorners[0].y + lightValue * height);

        // send color back
        GameObject gameObj = GameObject.FindGameObjectWithTag("Canvas");
        gameObj.SendMessage("UpdateTexture", resultColor);
    }

    private float ClipZeroToOne(float value)
    {
        return value > 1 ? 1 : value < 0 ? 0 : value;
    }
}
