/*
 * Stores the "url" of an image search reply in DataManager.ImageSearchURL and sends message 800 to
 * the ImageSearchModule under the Canvas. A reply without "url" changes nothing.
 */
using UnityEngine;
using System.Collections.Generic;

class RunSearchImageHandler : ResponseHandler
{
	public void ResponseParing(WWW i_www, int i_id)
	{		
		DataManager dataManager = DataManager.Instance();
		
		Dictionary<string, object> readJson = MyJson.Read(i_www.text);
		if (readJson.ContainsKey("url"))
		{
			dataManager.ImageSearchURL = readJson["url"].ToString();
			
			GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
			canvas.GetComponentInChildren<ImageSearchModule>().MessageReceiver(800);
		}	
	}
}
