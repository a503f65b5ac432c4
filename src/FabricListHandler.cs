/*
 * Rebuilds ListFabricManaged from an XML reply that holds two record sets. Entries from
 * Result/Records are marked removable and added first. Entries from Result/ManagerRecords are
 * added after them and marked not removable. Message 200 is then broadcast to every component
 * under the Canvas. DontRequireReceiver keeps Unity from raising an error when no component
 * handles it.
 */
using UnityEngine;
using System.Xml;

class FabricListHandler : ResponseHandler
{
	public void ResponseParing(WWW i_www, int i_id)
	{
		DataManager dataManager = DataManager.Instance();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(i_www.text);
		
		XmlNode record = xmlDoc.SelectSingleNode("Result/Records");
		XmlNode manager_record = xmlDoc.SelectSingleNode("Result/ManagerRecords");
		
		dataManager.ListFabricManaged.Clear();
		
		XmlNodeList recordList = record.SelectNodes("Record");
		foreach (XmlNode node in recordList)
		{
			FABRIC fab = new FABRIC();
			fab._name = node.Attributes.GetNamedItem("Name").Value;
			fab._path = node.Attributes.GetNamedItem("path").Value;
			fab._thumb_url = node.Attributes.GetNamedItem("thum_url").Value;
			fab._id = int.Parse(node.Attributes.GetNamedItem("id").Value);
			fab.isRemovable = true;
			dataManager.ListFabricManaged.Add(fab);
		}
		
		// Reuses recordList, so manager entries always follow the user entries in the shared list.
		recordList = manager_record.SelectNodes("ManagerRecord");
		foreach (XmlNode node in recordList)
		{
			FABRIC fab = new FABRIC();
			fab._name = node.Attributes.GetNamedItem("Name").Value;
			fab._path = node.Attributes.GetNamedItem("path").Value;
			fab._thumb_url = node.Attributes.GetNamedItem("thum_url").Value;
			fab._id = int.Parse(node.Attributes.GetNamedItem("id").Value);
			fab.isRemovable = false;
			dataManager.ListFabricManaged.Add(fab);		
		}
		
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		canvas.BroadcastMessage("MessageReceiver", 200, SendMessageOptions.DontRequireReceiver);
	}
}
