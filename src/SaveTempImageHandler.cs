/*
 * Tags a JSON reply that has a "url" with the request id under "URLID" and passes it to the
 * ImageSearchModule under the Canvas.
 */
using UnityEngine;
using System.Collections.Generic;

class SaveTempImageHandler : ResponseHandler
{
	public void ResponseParing(WWW i_www, int i_id)
	{	
		Dictionary<string, object> readJson = MyJson.Read(i_www.text);
		if (readJson.ContainsKey("url"))
		{
			GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
			readJson["URLID"] = i_id;
			canvas.GetComponentInChildren<ImageSearchModule>().MessageReceiverWithJson(readJson);
		}	
	}
}
