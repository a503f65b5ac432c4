/// <summary>
/// The memo's undo/redo record (StackHistory). Memo adds each finished command and undoes or redoes
/// it on the buttons.
/// </summary>
public interface History
{
	void Add(MemoCommand did);
	void Undo();
	void Redo();
	void Clear();
	bool Undoable();
	bool Redoable();
}
