/*
 * Stores an image picked through NativeToolkit as DataManager's shot texture and opens the viewer,
 * or goes back when the image is null or the path is Cancelled. Start also runs _texTestImage
 * through the same handler right away.
 */
using UnityEngine;

public class UIGallery : MonoBehaviour {

	public Texture2D _texTestImage;

	// Use this for initialization
	void Start () {
		NativeToolkit.OnImagePicked += OnImagePicked;
		OnImagePicked( _texTestImage, "");
	}

	void OnDisable() {
		NativeToolkit.OnImagePicked -= OnImagePicked;
	}

	private void OnImagePicked(Texture2D i_tex, string i_path)
	{
		if (i_tex == null || i_path.CompareTo("Cancelled") == 0) {			
			SceneChanger.Instance ().ChangeSceneToBack ();
			return;
		}

		DataManager.Instance().SetShotTexture(i_tex );

		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.VIEWER, true);
	}
}
