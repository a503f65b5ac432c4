/*
 * Fills one ECTS entry from a JSON reply, in the front or back list chosen by the constructor
 * flag. The reply must already have a slot to go into. Front replies also increase a shared static
 * counter. Once that counter reaches the count of ListFID, the pattern and layer panels both
 * receive message 600.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class EtcsInfoHandler : ResponseHandler
{
	public static int LoadCountOfEcts { get; set; }
	
	bool isFront;
	
	public EtcsInfoHandler(bool _isFront)
	{
		isFront = _isFront;
	}
	
	public void ResponseParing(WWW i_www, int i_id)
	{
		DataManager dataManager = DataManager.Instance();
		
		int messageIndex;
		List<ECTS> dataList;
		if( isFront )
		{
			messageIndex = 600;
			dataList = dataManager.ListECTS;
		}
		else
		{
			messageIndex = -1;
			dataList = dataManager.ListECTSBack;
		}
		
		Dictionary<string, object> readJson = MyJson.Read(i_www.text);
		
		// Integer division picks the slot, so an i_id of 20000 or of 29999 both select slot 2.
		ECTS ects = dataList[i_id / 10000]; 
		ects._id = int.Parse(readJson["id"].ToString());
		ects._width = int.Parse(readJson ["width"].ToString());
		ects._height = int.Parse(readJson["height"].ToString());
		ects._name = readJson["name"].ToString();
		ects._mask = readJson["mask"].ToString();
		ects._thumb_url = readJson["thum_url"].ToString();
		ects._path = readJson["path"].ToString();
		
		if ( isFront )
		{
			LoadCountOfEcts++;
			if (LoadCountOfEcts >= dataManager.ListFID.Count)
			{
				GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
				canvas.GetComponentInChildren<UIPatternPanel>().MessageReceiver(messageIndex);
				canvas.GetComponentInChildren<UILayerPanel>().MessageReceiver(messageIndex);
			}
		}
	}
}
