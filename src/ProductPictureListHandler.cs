/*
 * Turns an XML reply for a product category into product list requests. When Count is 0 and a
 * category is selected (ProductPictureIndex is not -1), it requests again with that category's
 * _cid and stops. Otherwise message 301 is broadcast after the requests.
 */
using UnityEngine;
using System.Xml;

class ProductPictureListHandler : ResponseHandler
{
	public void ResponseParing(WWW i_www, int i_id)
	{
		DataManager dataManager = DataManager.Instance();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(i_www.text);
		
		XmlNode record = xmlDoc.SelectSingleNode("Result/Records");
		
		// 부모(대분류) 카테고리를 선택할 경우 자식(중분류) 카테고리로 재요청
		if(int.Parse(record.Attributes.GetNamedItem("Count").Value) == 0 && dataManager.ProductPictureIndex !=-1)
		{
			dataManager.RequestProductList(dataManager.ListProductCategory[dataManager.ProductPictureIndex]._cid);
			return;
		}
		
		XmlNodeList recordList = record.SelectNodes("Record");
		
		// With ReadFront true on entry, the first Record is requested as the front list and the
		// second as the back list, and then the loop stops. A single Record gives only a front
		// request. ReadFront is always set back to true afterwards.
		foreach (XmlNode node in recordList)
		{
			if( dataManager.ReadFront )
			{
				dataManager.RequestProductList(int.Parse(node.Attributes.GetNamedItem("ID").Value));
				dataManager.ReadFront = false;
			}
			else
			{
				dataManager.RequestProductListBack(int.Parse(node.Attributes.GetNamedItem("ID").Value));
				break;
			}
		}
		
		dataManager.ReadFront = true;
		
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		canvas.BroadcastMessage("MessageReceiver", 301, SendMessageOptions.DontRequireReceiver);
	}
}
