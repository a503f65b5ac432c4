/*
 * Turns an XML reply for a fabric category into a follow-up fabric list request. When Count is 0
 * and a category is selected (FabricPictureIndex is not -1), it requests again with that
 * category's _cid. Message 301 is broadcast only when the reply has no Record nodes.
 */
using UnityEngine;
using System.Xml;

class FabricPictureList : ResponseHandler
{
	public void ResponseParing(WWW i_www, int i_id)
	{
		DataManager dataManager = DataManager.Instance();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(i_www.text);
		
		XmlNode record = xmlDoc.SelectSingleNode("Result/Records");
		
		// 부모(대분류) 카테고리를 선택할 경우 자식(중분류) 카테고리로 재요청
		if(int.Parse(record.Attributes.GetNamedItem("Count").Value) == 0 && dataManager.FabricPictureIndex !=-1)
		{
			dataManager.RequestFabricList(dataManager.ListFabricCategory[dataManager.FabricPictureIndex]._cid);
			return;
		}
		
		XmlNodeList recordList = record.SelectNodes("Record");
		// Returns during the first pass, so only the first Record's ID is requested.
		foreach (XmlNode node in recordList)
		{
			dataManager.RequestFabricList(int.Parse(node.Attributes.GetNamedItem("ID").Value));
			return;
		}
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		canvas.BroadcastMessage("MessageReceiver", 301, SendMessageOptions.DontRequireReceiver);
	}
}
