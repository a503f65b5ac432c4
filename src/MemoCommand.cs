/// <summary>
/// One memo action (a stroke drawn, strokes erased, a text box changed) that History can undo and
/// redo. Commands that are not Undoable are not recorded.
/// </summary>
public interface MemoCommand
{
	void Do();
	void Undo();
	bool Undoable();
}
