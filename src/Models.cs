/*
 * Serializable records for products, fabrics, modules, categories and layer matches, plus a
 * CATEGORY_LEVEL tree built from flat CATEGORY entries. Only CATEGORY_LEVEL hides its fields
 * behind properties and keeps a list of child levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[Serializable]
public class PRODUCT
{
	public string _name;
	// product name
	public string _path;
	// local path
	public string _thumb_url;
	// product thumbnail

	public int _id; //product Model_id

	/// <summary>
	/// Joins name, path, thumbnail and id with commas, e.g. "Sofa, a/b, t.png, 7".
	/// </summary>
	override public string ToString ()
	{
		return String.Format ("{0}, {1}, {2}, {3}", _name, _path, _thumb_url, _id);
	}
}

[Serializable]
public class FABRIC
{
	public string _name;
	// fabric Name
	public string _path;
	// local path
	public string _thumb_url;
	// fabric thumbnail
	public int _id; //fabric id
	public int _original_id;
	public bool isRemovable;
}


[Serializable]
public class ECTS
{
	public int _id;
	// Module id
	public int _width;
	// Module width
	public int _height;
	// Module height
	public string _name;
	// Module name
	public string _path;
	public string _thumb_url;
	// Module thumbnail
	public string _mask;
}


[Serializable]
public class CATEGORY
{
	public string _name;
	// category Name
	public int _cid;
	// category id
}


public class CATEGORY_LEVEL
{
	private int _cid;
	private string _name;
	/// <summary>
	/// Starts as an empty list, so children.Count in ToString works when no list is given.
	/// </summary>
	private List<CATEGORY_LEVEL> _children = new List<CATEGORY_LEVEL> ();

	public CATEGORY_LEVEL ()
	{
	}

	/// <summary>
	/// Copies name and id from a flat CATEGORY; the children list stays empty.
	/// </summary>
	public CATEGORY_LEVEL (CATEGORY c)
	{
		categoryName = c._name;
		id = c._cid;
	}

	public CATEGORY_LEVEL (string name, int cid, List<CATEGORY_LEVEL> children)
	{
		categoryName = name;
		id = cid;
		// A null argument keeps the default empty list instead of storing null.
		if (children != null) {
			this.children = children;
		}
	}

	public List<CATEGORY_LEVEL> children {
		get {
			return _children;
		}
		set {
			_children = value;
		}
	}

	public int id {
		get {
			return _cid;
		}
		set {
			_cid = value;
		}
	}

	public string categoryName {
		get {
			return _name;
		}
		set {
			_name = value;
		}
	}

	override public string ToString ()
	{
		return String.Format ("{0}, {1}, the number of children : {2}", categoryName, id, children.Count);
	}
}

[Serializable]
public class LayerMatchModel
{
	public string category;
	public string image;
	public int id;
	public string name;
}

[Serializable]
public class LayerMatchModels
{
	/// <summary>
	/// Wraps the matches in an object with one named list field.
	/// </summary>
	public List<LayerMatchModel> Items;
}
