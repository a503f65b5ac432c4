/*
 * Text memo tool: a press on the memo area records its y for keyboard avoidance and, unless some
 * memo box had focus, creates a new box from the prefab at the pointer. Boxes are
 * DraggableInputField children; enabling or disabling the tool switches their input and raycasts,
 * GetRecentCommand asks the first focused box for its command, and Clear destroys all of them.
 */
using UnityEngine;


using UnityEngine.UI;

public class TextMemo : Memoable
{
    public GameObject memoBoxPrefab = null;

    public RectTransform imageContent = null;

    public int fontSize = 40;

    public override MemoCommand GetRecentCommand()
    {
        // Only active children are searched here, while SomeTextMemoBoxWasFocused and Clear also
        // include inactive boxes.
        DraggableInputField[] _draggableInputFields = GetComponentsInChildren<DraggableInputField>();

        foreach ( DraggableInputField d in _draggableInputFields )
        {
            if ( d.isFocused || d.WasFocused )
            {
                return d.GetRecentCommand();
            }
        }

        // With no focused box a NoneMemoCommand is returned rather than null.
        return new NoneMemoCommand();
    }

    public override void OnMemoDisable()
    {
        SettingAllTextMemoBoxes( false );
    }

    public override void OnMemoEnable()
    {
        SettingAllTextMemoBoxes( true );
    }


    public void SettingAllTextMemoBoxes(bool _enable)
    {
        DraggableInputField[] _draggableInputFields = GetComponentsInChildren<DraggableInputField>();

        foreach ( DraggableInputField d in _draggableInputFields )
        {
            d.enabled = _enable;
            d.GetComponent<InputField>().interactable = _enable;
            d.GetComponent<Image>().raycastTarget = _enable;
        }
    }

    public override void OnMemoPointerDown()
    {
        // Passes the pointer's screen y to the parent ScrollViewControl as the text box position
        // that is compared with the keyboard height.
        RequestKeyboardSetting( Input.mousePosition.y );

        // Create Text Memo Box
        if ( !SomeTextMemoBoxWasFocused() )
        {
            GameObject _memoBoxObject = Instantiate( memoBoxPrefab, Input.mousePosition, Quaternion.identity );
            RectTransform _rectTransform = _memoBoxObject.GetComponent<RectTransform>();
            // Multiplies the new box's scale by the image content's x scale so it matches the
            // content's current scale.
            _rectTransform.localScale *= imageContent.localScale.x;
            _memoBoxObject.transform.SetParent( gameObject.transform );
        }
    }

    bool SomeTextMemoBoxWasFocused()
    {
        DraggableInputField[] _draggableInputFields = GetComponentsInChildren<DraggableInputField>( true ); // Scaling 을 위해서 비활성화를 적용해두었기 때문에, active를 읽지 않고 모든 오브젝트를 받아와야 한다.

        foreach ( DraggableInputField d in _draggableInputFields )
        {
            if ( d.WasFocused )
                return true;
        }

        return false;
    }

    public void RequestKeyboardSetting(float value)
    {
        GetComponentInParent<ScrollViewControl>().SetTextBoxPos( value );
    }

    public override void Clear()
    {
        DraggableInputField[] _draggableInputFields = GetComponentsInChildren<DraggableInputField>( true );

        foreach ( DraggableInputField d in _draggableInputFields )
        {
            Destroy( d.gameObject );
        }
    }

    public override Memo.MemoType GetMemoType()
    {
        return Memo.MemoType.Text;
    }
}
