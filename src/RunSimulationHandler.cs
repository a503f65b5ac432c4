/*
 * Applies a simulation result from a JSON reply, for the front (700) or back (701) side chosen by
 * the constructor flag. A reply whose "key" differs from the latest key recorded for that side is
 * logged and dropped, so only the newest request's result is shown. Replies without a key are not
 * filtered.
 */
using UnityEngine;
using System.Collections.Generic;

class RunSimulationHandler : ResponseHandler
{
	bool isFront;
	
	public RunSimulationHandler(bool _isFront)
	{
		isFront = _isFront;
	}
	
	public void ResponseParing(WWW i_www, int i_id)
	{		
		DataManager dataManager = DataManager.Instance();
		
		int messageIndex;
		if ( isFront )
		{
			messageIndex = 700;
		}
		else
		{
			messageIndex = 701;
		}
		
		
		Dictionary<string, object> readJson = MyJson.Read(i_www.text);
		if(readJson.ContainsKey("key"))
		{
			if(isFront)
			{
				if(dataManager.recentSimulationKey != readJson["key"].ToString())
				{
					Debug.Log("예전 시뮬레이션 요청을 무시합니다.");
					return;
				}
			}
			else
			{
				if(dataManager.recentSimulationKeyBack != readJson["key"].ToString())
				{
					Debug.Log("예전 시뮬레이션 요청을 무시합니다.");
					return;
				}
			}
		}
		
		if (readJson.ContainsKey("url"))
		{
			dataManager.SimulURL = readJson["url"].ToString();
			
			// When png_url is present, x_min, x_max, y_min and y_max must also be present. They
			// become left, right, top and bottom.
			if(readJson.ContainsKey("png_url"))
			{
				dataManager.SimulOnlyColthURL = readJson["png_url"].ToString();
				
				dataManager.left = int.Parse(readJson["x_min"].ToString());
				dataManager.right = int.Parse(readJson["x_max"].ToString());
				dataManager.top = int.Parse(readJson["y_min"].ToString());
				dataManager.bottom = int.Parse(readJson["y_max"].ToString());
			}
			
			GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
			canvas.GetComponent<UISimulation>().MessageReceiver(messageIndex);
		}	
	}
}
