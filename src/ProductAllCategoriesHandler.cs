/*
 * Builds the product category tree from a JSON reply whose "children" array holds the root
 * categories. Each node takes its id and categoryName, and ParsingChildren builds its subtree
 * recursively. ListProductAllCategories is cleared and refilled, then the body panel receives
 * message 302.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

class ProductAllCategoriesHandler : ResponseHandler
{
	public void ResponseParing(WWW i_www, int i_id)
	{
		Dictionary<string, Dictionary<string,object>[]> dataList = MyJson.Read<Dictionary<string, Dictionary<string,object>[]> >(i_www.text);
		
		List<CATEGORY_LEVEL> catList = DataManager.Instance().ListProductAllCategories;
		catList.Clear();
		
		foreach( Dictionary<string, object> cat in dataList["children"])
		{
			CATEGORY_LEVEL node = new CATEGORY_LEVEL();
			node.id = int.Parse(cat["id"].ToString());
			node.categoryName = cat["categoryName"].ToString();
			node.children = ParsingChildren(cat["children"]);
			
			catList.Add(node);
		}
		
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		canvas.GetComponentInChildren<UIBodyPanel>().MessageReceiver(302);
	}
	
	/// <summary>
	/// Logs every descendant depth-first, and only recurses into nodes that have children.
	/// </summary>
	private void printChildren(CATEGORY_LEVEL parent)
	{
		foreach(CATEGORY_LEVEL cat in parent.children)
		{
			Debug.Log(cat);
			if(cat.children.Count != 0)
			{
				printChildren(cat);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds a children value as a CATEGORY_LEVEL list by serializing it with JsonWriter and
	/// reading it back as an array of objects. A value that serializes to "{}" marks a leaf and
	/// gives an empty list. Any other value recurses once for each child.
	/// </summary>
	private List<CATEGORY_LEVEL> ParsingChildren(object children)
	{
		List<CATEGORY_LEVEL> returnList= new List<CATEGORY_LEVEL>();
		
		string strChildren = JsonWriter.Serialize (children);
		
		if(strChildren == "{}")
		{
			return returnList;
		}
		else
		{
			Dictionary<string, object>[] childrenList = MyJson.Read<Dictionary<string,object>[]>(strChildren);
			
			foreach( Dictionary<string, object> child in childrenList)
			{
				CATEGORY_LEVEL node = new CATEGORY_LEVEL();
				node.id = int.Parse(child["id"].ToString());
				node.categoryName = child["categoryName"].ToString();
				node.children = ParsingChildren(child["children"]);
				returnList.Add(node);
			}
			
			return returnList;
		}
	}
}
