/*
 * Records a text memo box's settings before and after an edit, so Do reapplies the later snapshot
 * and Undo restores the earlier one through SettingInfo on the same field.
 */
using System;

class TextMemoCommand : MemoCommand
{
    DraggableInputField _textMemo;
    TextMemoBoxCommandInfo _prevOne;
    TextMemoBoxCommandInfo _postOne;
    /// <summary>
    /// False when the two snapshots are equal, meaning the edit changed nothing.
    /// </summary>
    bool _undoable;

    public TextMemoCommand(DraggableInputField tm, TextMemoBoxCommandInfo prev, TextMemoBoxCommandInfo post)
    {
        _textMemo = tm;
        _prevOne = prev;
        _postOne = post;
        // Settled once at construction.
        _undoable = !prev.Equals(post);
    }

    public void Do(){
        _textMemo.SettingInfo (_postOne);
    }

    public void Undo(){
        _textMemo.SettingInfo (_prevOne);
    }

    public override string ToString()
    {
        return string.Format ("Prev : \n{0}\nPost : \n{1}\n", _prevOne, _postOne);
    }

    public bool Undoable(){
        return _undoable;
    }

    public override bool Equals (object obj)
    {
        try {
            TextMemoCommand tm = (TextMemoCommand)obj;
            // A null obj casts without throwing, so it is rejected here; objects of other types
            // fall to the catch.
            if (tm == null) {
                return false;
            }
            return _prevOne.Equals (tm._prevOne) && _postOne.Equals (tm._postOne);
        } catch (System.InvalidCastException e) {
            return false;
        }

    }
    public override int GetHashCode ()
    {
        return base.GetHashCode ();
    }
}
