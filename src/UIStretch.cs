/*
 * Saves the clipped pattern texture as a PNG, then offers to upload it and to open the simulation
 * scene. OnClickSave subscribes OnImageSaved just before saving, and the handler unsubscribes
 * itself first, so each save gets a single callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStretch : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}
	
	public void OnClickSave()
	{
		if(DataManager.Instance().ClipedTexture == null)
		{
			NativeToolkit.ShowAlert("에러", "패턴 이미지가 없음", null, "Ok");
			return ;
		}

		NativeToolkit.OnImageSaved += OnImageSaved;
		
		// The file name suffix is the current local time's binary form cast to ulong, so each save
		// gets its own name.
		ulong dtime = (ulong)System.DateTime.Now.ToBinary();
		
		NativeToolkit.SaveImage(DataManager.Instance().ClipedTexture, "IxteVex/IxteVexPattern/IxteVexPattern_"+dtime, "png");
	}
	
	public void OnClickBack()
	{
		SceneChanger.Instance().ChangeSceneToBack();
	}
	
	public void OnClickReload()
	{
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.CAMERA);
	}

	void OnImageSaved(string i_path)
	{
		NativeToolkit.OnImageSaved -= OnImageSaved;
		
		string relativeFilePath = DataManager.StringTrimmerForFileAndFolder (i_path, "/IxteVex");
		
		NativeToolkit.ShowAlert("이미지가 저장되었습니다.", relativeFilePath, null, "Ok");

		// Upload is offered only while a session cookie is set. Either answer leads on to the
		// simulation prompt.
		if (DataManager.Instance().SessionCookieIsSet)
		{
			MessageBox.Instance.Show("원단을 서버에 업로드 하시겠습니까?", null, ()=> {
				FileUploader.Instance().UploadFabricByTexture(DataManager.Instance().ClipedTexture);
				PopupGoToSimul();
			}, ()=> {
				PopupGoToSimul();
			});
		}
		else
		{
			PopupGoToSimul();
		}
    }

	void PopupGoToSimul()
	{
		MessageBox.Instance.Show("시뮬레이션창으로 바로 이동하시겠습니까?", null, MoveToSimulation, () => { return; });
	}


	void MoveToSimulation()
	{
		// _exString is set before the scene change so that the marker travels with the change to
		// the simulation scene.
		SceneChanger.Instance()._exString = "FabricMore,Update";
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.SIMULATION);
	}

	void OnClickYes()
	{
		SceneChanger.Instance()._exString = "FabricMore,Update";
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.SIMULATION);
	}
}
