/*
 * Switches the active memo tool: toggle callbacks set MemoType, and each real change is passed to
 * the main memo as the matching Memoable taken from a key table filled in Start. It also resets
 * every tool and toggle, and opens or closes the memo button panel together with the text memo
 * boxes.
 */
using UnityEngine;

using System.Collections.Generic;

using UnityEngine.UI;

public class MemoToggleControl : MonoBehaviour {

    #pragma warning disable

    public Memo _mainMemo = null;

    public DrawMemo drawMemo = null;

    public EraseMemo eraseMemo = null;

    public TextMemo textMemo = null;

    #pragma warning restore

    /// <summary>
    /// Maps the tool keys "draw", "erase" and "text" to their Memoable; it is empty until Start
    /// runs.
    /// </summary>
    private Dictionary<string, Memoable> _allMemos = new Dictionary<string, Memoable>();

    private string _memoType = ""; // "", "draw", ... , 에라서나 텍스트 메모 추가할 수 있음.

    #region init
    private UIPanelMove memoButtonsPanel;

    void Start () {
        _allMemos["draw"] = drawMemo;
        _allMemos["erase"] = eraseMemo;
        _allMemos["text"] = textMemo;

        memoButtonsPanel = GetComponent<UIPanelMove>();
    }

    // Update is called once per frame
    void Update () {
	
	}

    private void Notify()
    {
        // The current MemoType must be one of the table keys, otherwise the dictionary lookup
        // throws.
        _mainMemo.ChangeMemoType( _allMemos[MemoType] );
    }

    public void OnDrawToggleValueChanged(bool value)
    {
        // Calls with false are ignored, so a toggle turning off leaves the current type unchanged.
        if( value )
        {
            MemoType = "draw";
        }
    }

    public void OnEraseToggleValueChanged(bool value)
    {
        if( value )
        {
            MemoType = "erase";
        }  
    }

    public void OnTextToggleValueChanged(bool value)
    {
        if( value )
        {
            MemoType = "text";
        }
    }

    public Memo GetMainMemo()
    {
        return _mainMemo;
    }

    public void Clear()
    {
        Toggle[] _toggles = GetComponentsInChildren<Toggle>();
        // Child toggles come in hierarchy order; the first is switched on as the default and all
        // the rest off.
        _toggles[0].isOn = true;

        for( int i = 1; i < _toggles.Length; i++)
        {
            _toggles[i].isOn = false;
        }

        foreach (KeyValuePair<string, Memoable> m in _allMemos)
        {
            m.Value.Clear();
        }

        if (_mainMemo.IsMemoOn)
        {
            memoButtonsPanel.Close();
        }
        else
        {
            memoButtonsPanel.Open();
        }
    }

    public void MemoOnOff(bool onoff)
    {
        textMemo.SettingAllTextMemoBoxes( onoff );

        if (onoff)
        {
            memoButtonsPanel.Open();
        }
        else
        {
            memoButtonsPanel.Close();
        }
    }
    #endregion

    #region Property
    public string MemoType
    {
        get
        {
            return _memoType;
        }

        set
        {
            // A same-value set returns early, so re-selecting the current tool does not call
            // ChangeMemoType again.
            if ( _memoType == value )
                return;

            _memoType = value;
            Notify();
        }
    }
    #endregion
}
