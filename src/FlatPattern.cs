/*
 * Runs the flatten step on the captured shot. It resizes DataManager's shot with a 2048 by 2048
 * maximum, shows it in a GrabView and restores saved handle positions when returning from CLIP. On
 * Next it perspective-warps the area inside the handles into DataManager.FlatedTexture, saves the
 * handles and changes scene to CLIP, whose Start reads that texture.
 */
using UnityEngine;

public class FlatPattern : MonoBehaviour {
	
	// GameObject
	public GameObject _objFlatPattern;

	public GrabView _grabViewFlat;
	public UITutorial _tutorialFlat;
	public ImageSearchModule imageSearchModule;

	// Sample Images
	Texture2D _inputImage;

	Texture2D _flatedImage;

	void Start() {

		DataManager.Instance().SignupToWWWHelper();

		_inputImage = DataManager.Instance()._textureShot;
		// OnClickImageSearch sends this resized texture, not the texture as stored in DataManager.
		_inputImage = TextureAndMatUtil.ResizeTextureByMaximum(_inputImage, 2048, 2048);

		if( _inputImage != null ){
			_grabViewFlat._texRead = _inputImage;
		}
		if(SceneChanger.Instance().GetPrevScene() == SceneChanger.SCENE.CLIP){
			_grabViewFlat.Initialize(true);
			LoadLastPoints();
		}
		_tutorialFlat.ActiveTutorialOnFirstAttempt();
  }
	
  public void OnClickImageSearch()
  {
    imageSearchModule.RequestTempImageSearch(_inputImage);
  }

	public void OnClickBack(){
		SceneChanger.Instance().ChangeSceneToBack();
	}


	public void OnClickNext(){
		// FlatedTexture must be stored before ChangeScene, because the clip step reads it in its
		// Start.
		FlatImage();
		SaveLastPoints();
		SceneChanger.Instance().ChangeScene( SceneChanger.SCENE.CLIP, true);
		 
	}

	private void FlatImage(){
		_flatedImage = _grabViewFlat.TextureFlat();
		DataManager.Instance().FlatedTexture = _flatedImage;
	}

	private void SaveLastPoints(){
		for( int i = 0; i < _grabViewFlat._grabPoint.Length; i++ ){			
			DataManager.Instance().LastFlatGrabPoints[i] = _grabViewFlat._grabPoint[i].transform.position;
		}
	}

	private void LoadLastPoints(){
		for( int i = 0; i < _grabViewFlat._grabPoint.Length; i++ ){	
			_grabViewFlat._grabPoint[i].transform.position = DataManager.Instance().LastFlatGrabPoints[i];
		}
	}

}
