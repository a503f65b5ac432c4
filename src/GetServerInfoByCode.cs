/*
 * Stores the parsed JSON reply as DataManager.serverInfo and sends message 1100 to the
 * UIChooseServer under the Canvas.
 */
using UnityEngine;
using JsonFx.Json;

class GetServerInfoByCode : ResponseHandler
{
	public void ResponseParing (WWW i_www, int i_id)
	{
		DataManager.Instance().serverInfo = MyJson.Read(i_www.text);

		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		canvas.GetComponentInChildren<UIChooseServer>().MessageReceiver(1100);
	}
}
