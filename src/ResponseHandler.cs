using UnityEngine;

/// <summary>
/// Reads one kind of server reply. DataManager keeps one per request id (id % 10000) and hands it
/// each reply that WWWHelper raises for that id.
/// </summary>
public interface ResponseHandler
{
	void ResponseParing(WWW i_www, int i_id);
}
