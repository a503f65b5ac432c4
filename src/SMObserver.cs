/// <summary>
/// Told by an SMSubject when a memo element changed; Memo then records the latest command.
/// </summary>
public interface SMObserver
{
	void CheckState();
}
