/*
 * Replaces the front or back product list from an XML reply, chosen by the constructor flag. The
 * front side fills ListProduct and broadcasts 100, and the back side fills ListProductBack and
 * broadcasts 101. Each Record supplies Name, path, thumb_url and ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

class ProductListHandler : ResponseHandler
{
	bool isFront;
	
	public ProductListHandler(bool _isFront)
	{
		isFront = _isFront;
	}
	
	public void ResponseParing(WWW i_www, int i_id)
	{
		DataManager dataManager = DataManager.Instance();
		
		int messageIndex;
		List<PRODUCT> dataList;
		if ( isFront )
		{
			messageIndex = 100;
			dataList = dataManager.ListProduct;
		}
		else
		{
			messageIndex = 101;
			dataList = dataManager.ListProductBack;
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(i_www.text);
		
		XmlNode record = xmlDoc.SelectSingleNode("Result/Records");

		// The list is cleared only after LoadXml succeeds, so a reply that is not valid XML leaves
		// it unchanged.
		dataList.Clear();
		
		XmlNodeList recordList = record.SelectNodes("Record");
		foreach (XmlNode node in recordList)
		{
			PRODUCT pro = new PRODUCT();
			pro._name = node.Attributes.GetNamedItem("Name").Value;
			pro._path = node.Attributes.GetNamedItem("path").Value;
			pro._thumb_url = node.Attributes.GetNamedItem("thumb_url").Value;
			pro._id = int.Parse(node.Attributes.GetNamedItem("ID").Value);
			dataList.Add(pro);
		}
		
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		canvas.BroadcastMessage("MessageReceiver", messageIndex, SendMessageOptions.DontRequireReceiver);
	}
}
