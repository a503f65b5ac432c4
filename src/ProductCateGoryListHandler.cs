/*
 * Rebuilds the product category lists from an XML reply. Each Record's Name and ID become a
 * CATEGORY in ListProductCategory and a CATEGORY_LEVEL wrapper in ListProductAllCategories, in the
 * same order. Message 300 is then broadcast to every component under the Canvas, with no error
 * when none handles it.
 */
using UnityEngine;
using System.Xml;

class ProductCateGoryListHandler : ResponseHandler
{
	public void ResponseParing(WWW i_www, int i_id)
	{
		DataManager dataManager = DataManager.Instance();
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(i_www.text);
		
		XmlNode record = xmlDoc.SelectSingleNode("Result/Records");
		// Both lists are cleared, so a repeated reply does not add its roots twice.
		dataManager.ListProductCategory.Clear();
		dataManager.ListProductAllCategories.Clear();
		XmlNodeList recordList = record.SelectNodes("Record");
		foreach (XmlNode node in recordList)
		{
			CATEGORY cat = new CATEGORY();
			cat._name = node.Attributes.GetNamedItem("Name").Value;
			cat._cid = int.Parse(node.Attributes.GetNamedItem("ID").Value);
			dataManager.ListProductCategory.Add(cat);
			dataManager.ListProductAllCategories.Add(new CATEGORY_LEVEL(cat));
		}
		
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		canvas.BroadcastMessage("MessageReceiver", 300, SendMessageOptions.DontRequireReceiver);
	}
}
