/*
 * Fills the front or back layer id and ECTS lists from a reply that has a "layerList" key, then
 * requests ECTS data for each id. The id text is cut from the raw bytes. It starts 9 characters
 * past the first "slist" and ends one character before the last '}'.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

class LayerInfoHandler : ResponseHandler
{
	bool isFront;
	
	public LayerInfoHandler(bool _isFront)
	{
		isFront = _isFront;
	}
	
	public void ResponseParing(WWW i_www, int i_id)
	{
		DataManager dataManager = DataManager.Instance();
		int messageIndex;
		List<int> dataList;
		List<ECTS> dataListECTS;
		if(isFront)
		{
			messageIndex = 500;
			dataList = dataManager.ListFID;
			dataListECTS = dataManager.ListECTS;
		}
		else
		{
			messageIndex = -1;
			dataList = dataManager.ListFIDBack;
			dataListECTS = dataManager.ListECTSBack;
		}
		Dictionary<string, object> readJson = MyJson.Read(i_www.text);
		if (readJson.ContainsKey("layerList"))
		{
			string data = Encoding.Default.GetString(i_www.bytes);
			int startPoint = data.IndexOf("slist")+9;
			int lastPoint = data.LastIndexOf('}') - 1;

			string layerList = data.Substring(startPoint, lastPoint - startPoint);
			
			// A reply containing "[]" returns here, before the lists are cleared, so their earlier
			// contents stay.
			if(layerList.Contains("[]"))
				return;
			
			dataList.Clear();
			dataListECTS.Clear();

			string[] datas = layerList.Split(new char[] {','});

			// Resets the counter that EtcsInfoHandler checks, before any front ECTS request goes
			// out.
			if (isFront)
				EtcsInfoHandler.LoadCountOfEcts = 0;
			for (int i=0; i<datas.Length; i++)
			{
				dataList.Add(int.Parse(datas[i]));
				dataListECTS.Add(new ECTS());
			}
			
			// Every slot exists before the first request, since each reply writes into an existing
			// slot by index.
			for (int i=0; i<datas.Length; i++)
			{
				if ( isFront )
				{
					dataManager.RequestEtcs(dataList[i], i);
				}
				else
				{
					dataManager.RequestEtcsBack(dataList[i], i);
				}
			}

			if ( isFront )
			{
				// Only the front side notifies, sending 500 to the UISimulation on the Canvas
				// object itself.
				GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
				canvas.GetComponent<UISimulation>().MessageReceiver(messageIndex);
			}
		}
	}
}
