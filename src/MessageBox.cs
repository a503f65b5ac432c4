using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// Moving to the last sibling on each enable draws this object above its siblings every time it is
/// shown.
/// </summary>
class BringToFront : MonoBehaviour
{
    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
}


/// <summary>
///  2015-08-04 ManagerPC 와 AdministratorPC 가 사용하는 MessageBox class
/// 
/// </summary>
class MessageBox : MonoBehaviour
{
    static readonly string prefabsPath = "Prefabs/MessageBox";

    public Text textContent;

    public Image imageContent;

    public Button yesButton;

    public Button noButton;

    public Button okButton;

    public Button cancelButton;

    public GameObject messageBoxObject;

    static MessageBox messageBox = null;

    void Awake()
    {
        // These are runtime listeners. Show's RemoveAllListeners on okButton drops this one and
        // re-adds Close itself, while cancelButton is never cleared and keeps it.
        cancelButton.onClick.AddListener( Close );
        okButton.onClick.AddListener( Close );
    }

    public static MessageBox Instance
    {
        get
        {
            // Each access looks up the Canvas-tagged object again and re-parents the box under it,
            // resetting its scale and position.
            GameObject _canvas = GameObject.FindGameObjectWithTag( "Canvas" );
            messageBox = _canvas.GetComponentInChildren<MessageBox>( true );

            // On the "Simulation" canvas, the box found in its children is returned as is,
            // possibly null. No prefab is loaded and nothing is re-parented.
            if( _canvas.name == "Simulation" )
            {
                return messageBox;
            }

            if (!messageBox)
            {
                // A box is loaded from Resources only when none exists under the canvas.
                messageBox = ( Instantiate( Resources.Load( prefabsPath ) ) as GameObject ).GetComponent<MessageBox>();
                
                if( !messageBox )
                    Debug.LogError("There isn't prefabs in : " + prefabsPath);
            }         
            // "Canvas" Tag 가 달려있는 오브젝트를 찾아서 그 오브젝트 안에, 하이라키에 MessageBox를 출력해줄 수 있도록 해줌.
            messageBox.transform.SetParent( _canvas.transform );
            messageBox.transform.localScale = Vector2.one;
            messageBox.transform.localPosition = Vector2.zero;

            return messageBox;
        }
    }

    /// <summary>
    /// Show a messagebox
    /// <list type="number">
    /// <listheader>
    /// 	<term>Parameters</term>
    /// 	<description>Type and additional disclaimer</description>
    /// </listheader>
    /// <item>
    /// 	<term>text (string)</term>
    /// 	<description>Content of the dialog</description>
    /// </item>
    /// <item>
    /// 	<term>image (Sprite)</term>
    /// 	<description>Image to show in the dialog</description>
    /// </item>
    /// <item>
    /// 	<term>yesEvent (UnityAction)</term>
    /// 	<description>Call back delegate for yes Button</description>
    /// </item>
    /// <item>
    /// 	<term>noEvent (UnityAction)</term>
    /// 	<description>Call back delegate for no Button</description>
    /// </item>
    /// </list>
    /// </summary>
    /// <returns>void</returns>
    public void Show(string text, Sprite image, UnityAction yesEvent, UnityAction noEvent)
    {
        messageBoxObject.SetActive( true );

        yesButton.gameObject.SetActive( true );
        noButton.gameObject.SetActive( true );
        okButton.gameObject.SetActive( false );
        cancelButton.gameObject.SetActive( true );

        // Listeners are cleared first so callbacks from an earlier call never fire. Close is added
        // before the callback, so a callback that calls Show again leaves the new box open.
        yesButton.onClick.RemoveAllListeners();
        yesButton.onClick.AddListener( Close );
        yesButton.onClick.AddListener( yesEvent );

        noButton.onClick.RemoveAllListeners();
        noButton.onClick.AddListener( Close );
        noButton.onClick.AddListener( noEvent );

        textContent.text = text;
        // With no sprite the image is hidden, so an earlier image is not left showing.
        if ( image )
        {
            imageContent.gameObject.SetActive( true );
            imageContent.sprite = image;
        }
        else
        {
            imageContent.gameObject.SetActive( false );
        }
    }

    public void Show(string text)
    {
        messageBoxObject.SetActive( true );

        yesButton.gameObject.SetActive( false );
        noButton.gameObject.SetActive( false );
        okButton.gameObject.SetActive( true );
        cancelButton.gameObject.SetActive( false );
        imageContent.gameObject.SetActive( false );

        okButton.onClick.RemoveAllListeners();
        okButton.onClick.AddListener( Close );

        textContent.text = text;
        
    }

    public void Show(string text, UnityAction okEvent)
    {
        messageBoxObject.SetActive( true );

        yesButton.gameObject.SetActive( false );
        noButton.gameObject.SetActive( false );
        okButton.gameObject.SetActive( true );
        cancelButton.gameObject.SetActive( false );
        imageContent.gameObject.SetActive( false );

        okButton.onClick.RemoveAllListeners();
        okButton.onClick.AddListener( Close );
        okButton.onClick.AddListener( okEvent );

        textContent.text = text;
    }

    void Close()
    {
        // 이제 Close 하지 않고 Hierachy 상에서 계속 등장 시킬 것이기 때문에, 비활성화만 한다.
        messageBoxObject.SetActive( false );
    }


}
