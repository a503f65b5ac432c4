/*
 * Runs the editing steps for a captured photo as a small state machine over STATUS. FLAT shows the
 * flat pattern. CLIP feeds the flat grab view's TextureFlat output into the clip grab view and
 * DataManager. STRETCH stores the clip view's output and both views' grab points, then opens the
 * stretch scene. Back and Next move _status down or up by one, and ChangeStatus switches the
 * visible pattern objects, tutorials and mode text. Stepping back from FLAT reaches NONE, which
 * returns to the previous scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEditor : MonoBehaviour
{
    public GameObject _objFlatPattern;
    public GameObject _objClipPattern;

    public enum STATUS
    {
        NONE = -1,
        FLAT = 0,
        CLIP = 1,
        STRETCH = 2
    }
    public STATUS _status;

    public GrabView _grabViewFlat;
    public GrabView _grabViewClip;

    public Texture2D _texOrig;
    public Texture2D _texLast;

    public GameObject ClipGuide;

    public UITutorial Tutorial_Flat;
    public UITutorial Tutorial_Clip;

    public Text ModeText;

    public ImageSearchModule imageSearchModule;

    bool clipFirst = true;
    /// <summary>
    /// Holds the clip grab points' starting positions, one slot per point, so later visits to CLIP
    /// can put them back.
    /// </summary>
    Vector3[] firstClipGrab = new Vector3[4];


    // Use this for initialization
    void Start()
    {
        // Warming-up WWWHelper
        DataManager.Instance().SignupToWWWHelper();

        Texture2D tex = DataManager.Instance()._textureShot;
        if (tex != null)
        {
            // The shot is copied into _texOrig by PNG encoding and LoadImage, which also resizes
            // _texOrig to the shot's dimensions.
            byte[] bytes = tex.EncodeToPNG();
            _texOrig.LoadImage(bytes);
            _texOrig.Apply();
        }

        _objFlatPattern.SetActive(false);
        _objClipPattern.SetActive(false);

        for(int i = 0; i < _grabViewClip._grabPoint.Length; i++)
        {
            firstClipGrab[i] = _grabViewClip._grabPoint[i].transform.position;
        }

        // When returning from STRETCH, both grab views are reinitialized and the clip view gets
        // the stored flattened texture before entering CLIP, so editing resumes at the clip step.
        if(SceneChanger.Instance().GetPrevScene() == SceneChanger.SCENE.STRETCH)
        {
            _grabViewFlat.Initialize(true);
            _grabViewClip._texRead = DataManager.Instance().FlatedTexture;
            _grabViewClip.Initialize(true);
            ChangeStatus(STATUS.CLIP, i_isNextStep: false);
        }
        else
        {
            ChangeStatus(STATUS.FLAT);
        }
    }

    public void OnClickBack()
    {
        if (_status != STATUS.NONE)
        {
            // STATUS values are consecutive from -1, so subtracting one from FLAT (0) gives NONE,
            // and adding one to CLIP gives STRETCH.
            ChangeStatus(_status - 1, i_isNextStep: false);
        }
    }

    public void OnClickNext()
    {
        ChangeStatus(_status + 1);
    }

    public void OnClickImageSearch()
    {
        imageSearchModule.RequestTempImageSearch(_texOrig);
    }

    void ChangeStatus(STATUS i_nextStatus, bool i_isNextStep = true)
    {
        _status = i_nextStatus;
        ClipGuide.SetActive(false);
        ClipGuide.GetComponent<MatchTemplateButton>().Initialize();

        switch (i_nextStatus)
        {
            case STATUS.NONE:
                SceneChanger.Instance().ChangeSceneToBack();
                break;
            case STATUS.FLAT:
                Tutorial_Flat.ActiveTutorialOnFirstAttempt();
                _objFlatPattern.SetActive(true);
                _objClipPattern.SetActive(false);
                ModeText.text = "이미지 평탄화";
                break;
            case STATUS.CLIP:
                // Only the first visit keeps the points where Start found them; each later visit
                // resets them to firstClipGrab.
                if(clipFirst)
                {
                    clipFirst = false;
                }
                else
                {
                    for (int i = 0; i < _grabViewClip._grabPoint.Length; i++)
                    {
                        _grabViewClip._grabPoint[i].transform.position = firstClipGrab[i];
                    }
                }
                
                Tutorial_Clip.ActiveTutorialOnFirstAttempt();
                // Trigger Texture Update
                DataManager.Instance().FlatedTexture = _grabViewClip._texRead = _grabViewFlat.TextureFlat();
                ClipGuide.SetActive(true);
                _objClipPattern.SetActive(true);
                _objFlatPattern.SetActive(false);
                ModeText.text = "원리핏 추출";
                break;
            case STATUS.STRETCH:
                DataManager.Instance().SetTempTexture(_texLast);
                DataManager.Instance().ClipedTexture = _grabViewClip.TextureFlat();

                // Flat grab points are recorded only when the flat view did not load a stored
                // state, while clip points are recorded every time.
                if (!_grabViewFlat.loadGrabState)
                {
                    // previous grab points
                    for(int i=0; i < _grabViewFlat._grabPoint.Length; i++)
                    {
                        DataManager.Instance().LastFlatGrabPoints[i] = _grabViewFlat._grabPoint[i].transform.position;
                    }
                }

                for (int i = 0; i < _grabViewClip._grabPoint.Length; i++)
                {
                    DataManager.Instance().LastClipGrabPoints[i] = _grabViewClip._grabPoint[i].transform.position;
                }

                SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.STRETCH);
                break;
        }
    }
}
