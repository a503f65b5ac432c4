/*
 * Reports the result of a pattern image delete from a JSON reply. A reply with no "success" key
 * counts as a failure and shows a message box, with any "reason" on its own line. Success sends
 * message 222 to the pattern panel.
 */
using UnityEngine;
using System.Collections.Generic;

class FabricDeleteHandler : ResponseHandler
{
	public void ResponseParing(WWW i_www, int i_id)
	{
		DataManager dataManager = DataManager.Instance();
		
		Dictionary<string, object> readJson = MyJson.Read(i_www.text);
		
		bool success = false;
		if(readJson.ContainsKey("success"))
		{
			success = bool.Parse(readJson["success"].ToString());
		}
		
		string failReason = null;
		if(readJson.ContainsKey("reason"))
		{
			failReason = "\n" + readJson["reason"].ToString();
		}
		
		if(success == false)
		{
			MessageBox.Instance.Show("패턴 이미지 삭제에 실패하였습니다. " + failReason);
		}
		else
		{
			GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
			canvas.GetComponentInChildren<UIPatternPanel>().MessageReceiver(222);
		}
	}
}
