/*
 * Adds two-finger pinch zoom to a ScrollRect by scaling its content. Each frame Update re-applies
 * the content's x scale, and while two or more touches are down it disables scrolling and changes
 * zoomScale by the change in finger distance divided by a screen-width damping. setZoomScale
 * clamps the value, applies it, updates the optional label and keeps the scroll positions in
 * range.
 */
using UnityEngine;
using UnityEngine.UI;

public class PinchToZoom : MonoBehaviour
{
    ScrollRect scroll;

    RectTransform content;

    public Text zoomScaleText;
    
    public float maxScale = 10;

    public float minScale = 0.1f;

    static float damping;

    float zoomScale = 1;

    bool isPinch = false;

    void Start()
    {
        scroll = GetComponent<ScrollRect>();
        content = scroll.content;
        // Integer division: a 1080-pixel-wide screen gives 108, so fingers moving 54 pixels
        // farther apart add 0.5 to the scale. The field is static, so every instance shares the
        // value from the last Start.
        damping = Screen.width / 10;
    }

    void Update()
    {
        // Picks up scale changes made elsewhere; the early return in setZoomScale skips the work
        // when nothing changed.
        setZoomScale(content.localScale.x);

        //マルチタッチ
        if (isPinch)
        {
            if (Input.touchCount < 2)
            {
                scroll.enabled = true;
                isPinch = false;
            }
            else
            {
                MultiTouch();
            }
        }
        else
        {
            // Only scrolling is turned off on the frame a pinch starts; zooming begins on the next
            // frame.
            if (Input.touchCount > 1)
            {
                scroll.enabled = false;
                isPinch = true;
            }
        }
    }

    void MultiTouch()
    {
        //touchした位置

        Touch t1 = Input.GetTouch(0);
        Touch t2 = Input.GetTouch(1);


        //前フレームの位置
        Vector2 previousPosition1 = t1.position - t1.deltaPosition;
        // Position minus deltaPosition gives each finger's position in the previous frame.
        Vector2 previousPosition2 = t2.position - t2.deltaPosition;

        //それぞれの距離
        float previousDistance = (previousPosition1 - previousPosition2).magnitude;
        float currentDistance = (t1.position - t2.position).magnitude;

        float distanceChange = currentDistance - previousDistance;

        distanceChange /= damping;


        float newScale = zoomScale;

        newScale += distanceChange;


        setZoomScale(newScale);
    }

    void setZoomScale(float value)
    {
        if (zoomScale == value) return;

        zoomScale = value;

        // 拡縮値をクランプ
        zoomScale = Mathf.Clamp(zoomScale, minScale, maxScale);

        // 最終値をcontentに適用
        content.localScale = new Vector3(zoomScale, zoomScale, 1);

        // 表示倍率(デバッグ用)
        if (zoomScaleText != null)
        {
            // At the minimum scale the label is cleared instead of showing a value.
            if (zoomScale < minScale + 0.001f)
            {
                zoomScaleText.text = null;
            }
            else
            {
                zoomScaleText.text = zoomScale.ToString("F") + "x";
            }
        }

        // 拡縮後に縁とcontentの距離を再計算
        scroll.CalculateLayoutInputHorizontal();
        scroll.CalculateLayoutInputVertical();

        // 余白が生じていれば、修正
        scroll.horizontalNormalizedPosition = Mathf.Clamp(scroll.horizontalNormalizedPosition, 0f, 1f);
        scroll.verticalNormalizedPosition = Mathf.Clamp(scroll.verticalNormalizedPosition, 0f, 1f);
    }
}
