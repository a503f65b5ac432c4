/*
 * Stores the simulation image URLs from a fabric resize JSON reply. It then sends the front (900)
 * or back (901) message to the UISimulation on the Canvas. The reply, tagged with the same number
 * under "URLID", is passed to the layer panel.
 */
using UnityEngine;
using System.Collections.Generic;

class RunFabricResizeHandler : ResponseHandler
{
	bool isFront;
	
	public RunFabricResizeHandler(bool _isFront)
	{
		isFront = _isFront;
	}
	
	public void ResponseParing(WWW i_www, int i_id)
	{		
		DataManager dataManager = DataManager.Instance();
		
		int simulationMessageIndex;
		int layerMessageIndex;
		if ( isFront )
		{
			simulationMessageIndex = 900;
			layerMessageIndex = 900;
		}
		else
		{
			simulationMessageIndex = 901;
			layerMessageIndex = 901;
		}
		
		
		Dictionary<string, object> readJson = MyJson.Read(i_www.text);
		if (readJson.ContainsKey("url"))
		{
			dataManager.SimulURL = readJson["url"].ToString();
			// A reply that has "url" but no "png_url" throws here, before any message is sent.
			dataManager.SimulOnlyColthURL = readJson["png_url"].ToString();
			
			GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
			canvas.GetComponent<UISimulation>().MessageReceiver(simulationMessageIndex);
			
			readJson["URLID"] = layerMessageIndex;
			canvas.GetComponentInChildren<UILayerPanel>().MessageReceiverWithJson(readJson);
		}	
	}
}
