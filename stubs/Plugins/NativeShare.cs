// Stand-in for the NativeShare plug-in (the phone's share sheet; no device here): prints what it would share.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
	public void Share(string shareText, string imagePath, string url, string subject = "")
	{
		EngineHost.Log("Share text=\"" + shareText + "\" file=" + imagePath + " url=" + url + " subject=\"" + subject + "\"");
	}
}
