/*
 * Rebuilds the fabric category lists from an XML reply. Each Record under Result/Records gives its
 * Name and ID to a CATEGORY in ListFabricCategory and to a CATEGORY_LEVEL wrapper in
 * ListFabricAllCategories, in the same order. Both lists are cleared first, then the pattern panel
 * receives message 400.
 */
using UnityEngine;
using System.Xml;

class FabricCategoryListHandler : ResponseHandler
{
	public void ResponseParing(WWW i_www, int i_id)
	{
		DataManager dataManager = DataManager.Instance();
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(i_www.text);
		
		XmlNode record = xmlDoc.SelectSingleNode("Result/Records");
		dataManager.ListFabricCategory.Clear();

		XmlNodeList recordList = record.SelectNodes("Record");
		
		dataManager.ListFabricAllCategories.Clear();
		
		foreach (XmlNode node in recordList)
		{
			CATEGORY cat = new CATEGORY();
			cat._name = node.Attributes.GetNamedItem("Name").Value;
			cat._cid = int.Parse(node.Attributes.GetNamedItem("ID").Value);
			dataManager.ListFabricCategory.Add(cat);
			dataManager.ListFabricAllCategories.Add(new CATEGORY_LEVEL(cat));
		}
		
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		canvas.GetComponentInChildren<UIPatternPanel>().MessageReceiver(400);
	}
}
