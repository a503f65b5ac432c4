/*
 * Loads layer-match models from a JSON array reply into DataManager, both as a flat list and
 * grouped by category. It then sends message 1200 to the UISimulation under the Canvas.
 */
using System.Collections.Generic;
using UnityEngine;

class GetLayerMatchModels : ResponseHandler
{
	public void ResponseParing (WWW i_www, int i_id)
	{
		// JsonUtility cannot read a top-level array, so the reply is wrapped as the Items field of
		// an object.
		string json = "{\"Items\":" + i_www.text + "}";

		Debug.Log(json);

		LayerMatchModels data = JsonUtility.FromJson<LayerMatchModels> (json);

		DataManager.Instance ().layermatchModels.Clear ();
		DataManager.Instance ().layermatchModelsWithCategory.Clear ();
		DataManager.Instance ().layermatchModels = data.Items;

		foreach (LayerMatchModel item in data.Items) {

			Debug.Log (item.id.ToString () + " " + item.image + " " + item.name + " " + item.category);

			// A category gets its list the first time it appears, and later items of that category
			// are appended to it.
			if(!DataManager.Instance().layermatchModelsWithCategory.ContainsKey(item.category))
			{
				DataManager.Instance().layermatchModelsWithCategory [item.category] = new List<LayerMatchModel>();
			}

			DataManager.Instance().layermatchModelsWithCategory [item.category].Add(item);
		}

		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		canvas.GetComponentInChildren<UISimulation>().MessageReceiver(1200);
	}
}
