/*
 * Moves this object up so a text box stays above the on-screen keyboard. Each frame it reads the
 * keyboard height, and while the keyboard is visible and at least as tall as the stored text box
 * position it sets the local y to their difference; once the keyboard is hidden, y goes back to 0.
 */
using UnityEngine;

public class ScrollViewControl : MonoBehaviour {

    public float _keyboardHeight = 0;

    public float _textBoxPos = 0;

    Vector3 changedPosition = Vector3.zero;

    private void Start()
    {
        _keyboardHeight = GetKeyboardSize();
        // Hides the separate input line shown above the mobile keyboard.
        TouchScreenKeyboard.hideInput = true;
    }

    private void Update()
    {
        _keyboardHeight = GetKeyboardSize();

        if (TouchScreenKeyboard.visible)
        {
            Debug.Log( string.Format( "Keyboard Hieght : {0}\nTextBoxPos : {1}", _keyboardHeight, _textBoxPos ) );

            if ( _keyboardHeight >= _textBoxPos )
            {
                changedPosition.x = transform.localPosition.x;
                // Example: a keyboard height of 600 with the text box at 250 gives y = 350.
                changedPosition.y = _keyboardHeight - _textBoxPos;
                transform.localPosition = changedPosition;
            }
        }
        else
        {
            changedPosition.x = transform.localPosition.x;
            changedPosition.y = 0;
            transform.localPosition = changedPosition;
            
        }
    }

    public void SetTextBoxPos(float pos)
    {
        _textBoxPos = pos;
    }

    public float GetKeyboardSize()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using( AndroidJavaClass Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject Activity = Player.GetStatic<AndroidJavaObject>("currentActivity"))
                using (AndroidJavaObject UnityPlayer = Activity.Get<AndroidJavaObject>("mUnityPlayer"))
                using (AndroidJavaObject View = UnityPlayer.Call<AndroidJavaObject>("getView"))
                using (AndroidJavaObject Rct = new AndroidJavaObject("android.graphics.Rect"))
                {
                    View.Call("getWindowVisibleDisplayFrame", Rct);
                    // The height is the screen height minus the visible window frame height; for
                    // example, 1920 minus 1200 gives 720.
                    return Screen.height - Rct.Call<int>("height");
                }
            }
        }
        else
        {
            // Other platforms use the keyboard area that Unity reports.
            return TouchScreenKeyboard.area.height;
        }
    }

}
