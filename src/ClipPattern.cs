/*
 * Runs the clip step. On start it shows DataManager's flattened texture in a GrabView, and when
 * returning from STRETCH it restores that view's handle positions saved earlier. On Next it
 * initializes the MatchTemplateButton on ClipGuide and warps the area inside the handles into
 * DataManager.ClipedTexture. It then saves the handle positions and changes scene to STRETCH.
 */
using UnityEngine;

public class ClipPattern : MonoBehaviour {

	// GameObject
	public GameObject _objClipPattern;

	public GrabView _grabViewClip;


	public UITutorial _tutorialClip;

  public ImageSearchModule imageSearchModule;

    public GameObject ClipGuide;

    Texture2D _flatedImage;
	Texture2D _clipedImage;

	void Start() {

		DataManager.Instance().SignupToWWWHelper();

		_flatedImage = DataManager.Instance().FlatedTexture;

		if( _flatedImage != null ){
			_grabViewClip._texRead = _flatedImage;
		}
		// Only a return from STRETCH calls Initialize here, with saved points loaded afterwards so
		// they replace the default corners; otherwise GrabView initializes itself in its own
		// Start.
		if(SceneChanger.Instance().GetPrevScene() == SceneChanger.SCENE.STRETCH){
			_grabViewClip.Initialize(true);
			LoadLastPoints();
		}
		_tutorialClip.ActiveTutorialOnFirstAttempt();

	}
	
  public void OnClickImageSearch()
  {
    imageSearchModule.RequestTempImageSearch(_flatedImage);
  }

  public void OnClickBack(){
		SceneChanger.Instance().ChangeSceneToBack();
	}

	public void OnClickNext(){
        ClipGuide.GetComponent<MatchTemplateButton>().Initialize();
        // ClipImage runs before the scene change so ClipedTexture is already set when the next
        // scene loads.
        ClipImage();
		SaveLastPoints();
		SceneChanger.Instance().ChangeScene( SceneChanger.SCENE.STRETCH, true);
		
	}

	private void ClipImage(){
		_clipedImage = _grabViewClip.TextureFlat();
		DataManager.Instance().ClipedTexture = _clipedImage;
	}


	private void SaveLastPoints(){
		for( int i = 0; i < _grabViewClip._grabPoint.Length; i++ ){			
			
			DataManager.Instance().LastClipGrabPoints[i] = _grabViewClip._grabPoint[i].transform.position;

		}
	}	

	private void LoadLastPoints(){
		for( int i = 0; i < _grabViewClip._grabPoint.Length; i++ ){	
			_grabViewClip._grabPoint[i].transform.position = DataManager.Instance().LastClipGrabPoints[i];
		}
	}
}
