/*
 * Reads a bracketed, comma-separated list of layer ids from the raw reply bytes into ListFID. It
 * then requests ECTS data for each id with index 0. Only the text between the first '[' and the
 * first ']' is used, so "[12,34]" gives ids 12 and 34.
 */
using System;
using UnityEngine;
using System.Text;

class GridgroupInfoHandler : ResponseHandler
{
	public void ResponseParing(WWW i_www, int i_id)
	{
		Debug.Log("GridGruup in");
		
		DataManager dataManager = DataManager.Instance();
		
		string data = Encoding.Default.GetString(i_www.bytes);
		int startPoint = data.IndexOf('[') + 1;
		int lastPoint = data.IndexOf(']');

		string layerList = data.Substring(startPoint, lastPoint - startPoint);
		
		dataManager.ListFID.Clear();
		dataManager.ListECTS.Clear();
		
		// An empty list "[]" gives no entries.
		string[] datas = layerList.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);

		for (int i=0; i<datas.Length; i++)
		{
			dataManager.ListFID.Add(int.Parse(datas[i]));
			dataManager.RequestEtcs(dataManager.ListFID[i], 0);
		}
	}
}
