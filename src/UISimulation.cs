/*
 * Runs the simulation screen as one persistent component that holds the product, fabric and layer
 * panels and the front and back product images. When the screen is enabled, it first runs a
 * one-off command read from SceneChanger's extra string. After that, user actions change the
 * product, pick layers and fabrics, or flip the view. Each of these asks DataManager for layer
 * info or a simulation run and shows a loading overlay. Numeric messages passed to MessageReceiver
 * mark a simulation complete and start LoadImage, which downloads the result into the front, back
 * or matching-layer image and removes the overlays. Loading flags gate the coroutines that must
 * wait for lists to be built.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
public class UISimulation : MonoBehaviour
{
    public UIPanelMove _panelRight;
    public UIPanelMove _panelLeft;

    public UIBodyPanel _panelProduct;
    public UIPatternPanel _panelFabric;
    public UILayerPanel _panelLayer;

    public GameObject _mainView;
    public Image _imageProduct;
    public Image _imageProductBack;

    /// <summary>
    /// Set through CurrentMatchingLayer. OnClickProduct copies the chosen product into it, and
    /// SimulationComplete loads the matching-mode front result into its canvas.
    /// </summary>
    Layer _currentMatchingLayer;
    public Image _backgroundMatching;

    /// <summary>
    /// Tells whether each side's image is current for the chosen fabrics. FlipImage reloads a side
    /// only when its flag is false, and onClickFabric clears both flags so each side is redone the
    /// next time it is viewed.
    /// </summary>
    bool imageFrontLoaded = false;
    bool imageBackLoaded = false;

    public UIPanelMove memoButtons;
    public UIPanelMove featureButtons;
    public Memo memo;
    public GameObject FlipButton;

    /// <summary>
    /// True while the front image is shown. It decides which side a fabric click simulates and
    /// which image FlipImage reveals.
    /// </summary>
    private bool displayFront = true;

    private float startTime;
    private float endTime;

    public GameObject LoadingPrefab;

    public float _speed = 1.0F;
    public int _curProduct = 0;
    public int _curProductID = 0;
    public int _curProductBackID = 0;
    public int _curPattern = 0;
    public int _curLayer = 0;
    /// <summary>
    /// Holds one entry per item in DataManager's ListFID, each set to -1 by message 500.
    /// OnClickLayer moves the pattern cursor to a layer's entry only when that entry is not -1.
    /// </summary>
    public int[] _idTarget = null;

    private bool imageClicked = false;

    /// <summary>
    /// Starts true and turns false once a LoadImage finishes, whether or not it succeeded. The
    /// FabricMore command waits on this before acting.
    /// </summary>
    private bool isLoadingImage = true;

    /// <summary>
    /// These start true so CheckFirstRunCommand waits until the matching list is ready. They are
    /// cleared by the private LoadComplete methods or the public setters, and ChangeProduct sets
    /// the layer flag again.
    /// </summary>
    private bool isLoadingProduct = true;
    private bool isLoadingFabric = true;
    private bool isLoadingLayer = true;

    public GameObject UploadNotify;
    public GameObject Tutorial, Tutorial_ImageSearch;
    /// <summary>
    /// Set by every completion message and cleared by ChangeProduct. FlipImage uses it to choose
    /// between rerunning the simulation for a side and downloading the plain product picture.
    /// </summary>
    private bool simulationCompleted = false;


    // Layer Matching Mode
    public bool isLayerMatchingMode = false;


    // Run this method when new cache creation, no problem in Editor but in application.
    public static void ClearSimulation()
    {
        if(control != null)
        {
            Destroy(control.gameObject);
            control = null;
        }
    }

    public static UISimulation control;
    public static Sprite clearSprite;

    /// <summary>
    /// Keeps the first instance alive across scene loads as the static control and loads the shared
    /// clear sprite once. Any later copy destroys itself, so only control passes ChangeProduct's
    /// check before fetching the product picture.
    /// </summary>
    void Awake()
    {
        if (control == null)
        {
            clearSprite = Resources.Load<Sprite>("UI/clear");
            DontDestroyOnLoad(gameObject);
            control = this;
        }
        else if (control != this)
        {
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// Each enable registers again with DataManager's WWW helper and reruns the first-run command.
    /// For that reason, the command string is emptied once it has been handled.
    /// </summary>
    protected void OnEnable()
    {
        DataManager.Instance().SignupToWWWHelper();
        StartCoroutine(CheckFirstRunCommand());
    }
    protected IEnumerator CheckFirstRunCommand()
    {
        yield return new WaitForEndOfFrame();

        // Clear Dialog
        _panelRight.Close();
        _panelLeft.Close();

        bool isUpdateFront = false; // 이미지 검색하면서 Front가 바뀌는 경우. 이 경우에는 옆에 튜토리얼이 씌어진다.

        // FabricMore에서 optionID만큼 클릭해준다.
        if (SceneChanger.Instance()._exString.Length > 0)
        {
            // The command is comma-separated: the first field names the source and the second is
            // Update or a number. For example, FabricMore,3 waits for the image and the layers,
            // selects layer 0 with the first ECTS entries, then clicks fabric 3. ProductMore,5
            // waits for the product list and clicks product 5.
            string[] exString = SceneChanger.Instance()._exString.Split(',');

            if (exString[0] == "FabricMore")
            {
                Destroy(Tutorial);

                while (isLoadingImage == true)
                    yield return null;

                if (exString.Length > 1)
                {
                    if (exString[1].CompareTo("Update") == 0)
                    {
                        // 배경이랑 Front 업데이트
                        openPanelRightWithTutorial();
                        isUpdateFront = true;
                    }
                    else
                    {
                        while (isLoadingLayer == true)
                            yield return null;

                        _panelFabric._uiLayerPanel.OnClickLayer(0, DataManager.Instance().ListECTS[0], DataManager.Instance().ListECTSBack[0], false); // 이렇게 하면 시뮬레이션이 들어감
                        _panelFabric.OnClickFabric(int.Parse(exString[1]));
                    }
                }
                else
                {
                    openPanelRightWithTutorial();
                }
            }
            else if (exString[0] == "ProductMore" && exString.Length > 1)
            {
                // The product pressed on Title, once the product list is built.
                while (isLoadingProduct == true)
                    yield return null;
                _panelProduct.ClickProductButton(int.Parse(exString[1]));
                _panelProduct.ProductLoaded = true;
            }

            SceneChanger.Instance()._exString = "";
        }

        // UploadNotify is kept only when the command updated the front image. In every other case,
        // including an empty command, it is destroyed.
        if (isUpdateFront == false)
            Destroy(UploadNotify);
    }

    public void OnClickRefrash()
    {
        _panelFabric.Initialize();
    }

    public void OnClickBack()
    {
        SceneChanger.Instance().ChangeSceneToBack();
    }

    /// <summary>
    /// The matching layer, if there is one, records the product before any prompt, so it changes
    /// even if the user cancels. Outside matching mode, a dirty memo triggers a prompt: confirming
    /// clears the memo and changes the product, while cancelling does nothing more.
    /// </summary>
    public void OnClickProduct(int i_index, bool folderLoad, string imageUrl, int productId, int productBackId)
    {
        if (CurrentMatchingLayer != null)
        {
            CurrentMatchingLayer.productID = productId;
            CurrentMatchingLayer.productBackID = productBackId;
            CurrentMatchingLayer.productIndex = i_index;
            CurrentMatchingLayer.productImageUrl = imageUrl;
        }

        if (!isLayerMatchingMode && GetComponentInChildren<Memo>().IsDirty)
        {
            MessageBox.Instance.Show("메모가 지워집니다. 이동하시겠습니까?", null,
                                              () => {
                                                  GetComponentInChildren<Memo>().ClearMemo();
                                                  ChangeProduct(i_index, folderLoad, imageUrl, productId, productBackId);
                                              },
                                              () => {
                                              });
        }
        else
        {
            this.ChangeProduct(i_index, folderLoad, imageUrl, productId, productBackId);
        }
    }

    /// <summary>
    /// Resets per-product state before requesting layer info for both sides: layer index 0, layer
    /// loading flags on, fabric contents cleared, front shown. The front is marked loaded and the
    /// back is not, so the first flip downloads the back picture. Only the singleton instance
    /// fetches the front picture, and only outside matching mode.
    /// </summary>
    private void ChangeProduct(int i_index, bool folderLoad, string imageUrl, int productId, int productBackId)
    {
		GetComponent<SimulationTouchEventHandler>().Initialize();

        _curLayer = 0;

        isLoadingLayer = true;
        _panelFabric._uiLayerPanel.isLoadingEcts = true;
        _panelLayer.ClearFabricContain();


        DataManager.Instance().RequestLayerInfo(productId);
        DataManager.Instance().RequestLayerBackInfo(productBackId);
        _curProduct = i_index;
        _curProductID = productId;
        _curProductBackID = productBackId;
        displayFront = true;
        imageFrontLoaded = true;
        imageBackLoaded = false;
        simulationCompleted = false;

        // 초기화
        ClearImage(_imageProduct);
        ClearImage(_imageProductBack);
        _imageProduct.gameObject.SetActive(true);
        _imageProductBack.gameObject.SetActive(false);

        CreateLoading(_mainView);

        _panelProduct.SetCursor(i_index);
        _panelFabric.CursorMove(-1);

        // API를 이용한 프로덕트 이미지 요청
        if (control == this && !this.isLayerMatchingMode)
            StartCoroutine(LoadImage(imageUrl, _imageProduct));
    }

    /// <summary>
    /// Toggles the side and shows its image, first reloading it if that side's flag is false. After
    /// a completed simulation it reruns the simulation for that side; otherwise it downloads the
    /// product picture for the current index. The flag is set true straight after the request, so
    /// flipping back and forth does not request again.
    /// </summary>
    public void FlipImage()
    {
        displayFront = !displayFront;
        _panelFabric.FlipImage();

        if (displayFront)
        {
            _panelRight.GetComponent<UIPatternPanel>()._uiLayerPanel.FailToLoadMask();

            if (!imageFrontLoaded)	// 이미지의 배면을 불러온데 실패했을때 로딩이미지가 사라지지 않으며 무한로딩됩니다.
            {
                CreateLoading(_imageProduct.gameObject);
                if (simulationCompleted)
                    RunSimulation(_curProductID, _panelFabric._uiLayerPanel.layerfabricList);
                else
                {
                    string url = DataManager.Instance().GetProductImageURL(_curProduct);
                    StartCoroutine(LoadImage(url, _imageProduct));
                }
                imageFrontLoaded = true;
            }
            _imageProduct.gameObject.SetActive(true);
            _imageProductBack.gameObject.SetActive(false);
        }

        else
        {
            _panelRight.GetComponent<UIPatternPanel>()._uiLayerPanel.FailToLoadMask();

            if (!imageBackLoaded)	// 이미지의 배면을 불러온데 실패했을때 로딩이미지가 사라지지 않으며 무한로딩됩니다.
            {
                CreateLoading(_imageProductBack.gameObject);
                if (simulationCompleted)
                    DataManager.Instance().RequestRunSimulationBack(_curProductBackID, _panelFabric._uiLayerPanel.layerfabricList);
                else
                {
                    string url = DataManager.Instance().GetProductImageBackURL(_curProduct);
                    StartCoroutine(LoadImage(url, _imageProductBack));
                }
                imageBackLoaded = true;
            }
            _imageProductBack.gameObject.SetActive(true);
            _imageProduct.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// A negative index is still stored before the early return, and onClickFabric keeps waiting
    /// while _curLayer stays negative.
    /// </summary>
    public void OnClickLayer(int i_index)
    {
        _curLayer = i_index;

        if (_curLayer < 0)
        {
            return;
        }

        // Example: with _idTarget = {-1, 4}, clicking layer 1 moves the pattern cursor to 4, while
        // clicking layer 0 or layer 2 leaves it where it is.
        if (_idTarget != null && i_index < _idTarget.Length && _idTarget[i_index] != -1)
            _panelRight.GetComponent<UIPatternPanel>().CursorMove(_idTarget[i_index]);

        _panelLayer.SetResizeRadioToggle();
    }

    public void OnClickFabric(int i_index)
    {
        StartCoroutine(onClickFabric(i_index));
    }

    /// <summary>
    /// Waits until a layer is chosen and the product list has at least one entry before simulating.
    /// Clearing both loaded flags makes the hidden side rerun on its next flip. The side currently
    /// shown picks which product ID is sent.
    /// </summary>
    IEnumerator onClickFabric(int i_index)
    {
        while (_curLayer < 0)
            yield return null;

        _panelLayer.SetFabricContain();

        // 원단 변경 후 시뮬레이션 하기전 이미지 초기화시키기
        imageFrontLoaded = false;
        imageBackLoaded = false;

        while (DataManager.Instance().ListProduct.Count < 1)
            yield return null;

        CreateLoading(_mainView);

        if (displayFront)
            RunSimulation(_curProductID, _panelFabric._uiLayerPanel.layerfabricList);
        else
            RunSimulation(_curProductBackID, _panelFabric._uiLayerPanel.layerfabricList);
    }


    /// <summary>
    /// Sends the request for the side currently shown, whatever productID belongs to, and marks
    /// that side loaded at once. The picture itself arrives later, after a completion message
    /// reaches MessageReceiver.
    /// </summary>
    protected virtual void RunSimulation(int productID, List<FABRIC> layerFabricList)
    {
        if (displayFront)
        {
            DataManager.Instance().RequestRunSimulation(productID, layerFabricList);
            imageFrontLoaded = true;
        }
        else
        {
            DataManager.Instance().RequestRunSimulationBack(productID, layerFabricList);
            imageBackLoaded = true;
        }
    }

    /// <summary>
    /// Codes not listed here are ignored. 700 and 900 both finish a front result, and 701 and 901 a
    /// back one. 500 rebuilds _idTarget to the size of ListFID, or leaves it null when that list is
    /// empty. 101 shows the flip button when back products exist outside matching mode.
    /// </summary>
    public void MessageReceiver(int msg)
    {
        switch (msg)
        {
            case 500:
                _idTarget = null;
                int fidCount;
                fidCount = DataManager.Instance().ListFID.Count;
                if (fidCount > 0)
                {
                    _idTarget = new int[fidCount];
                    for (int j = 0; j < fidCount; j++)
                    {
                        _idTarget[j] = -1;
                    }
                }
                break;

            case 101:
                if (DataManager.Instance().ListProductBack.Count > 0 && !isLayerMatchingMode)
                {
                    FlipButton.SetActive(true);
                }
                break;

            case 700:
                simulationCompleted = true;
                SimulationComplete(true);
                break;

            case 701:
                simulationCompleted = true;
                SimulationComplete(false);
                break;

            case 900:
                simulationCompleted = true;
                SimulationComplete(true);
                break;

            case 901:
                simulationCompleted = true;
                SimulationComplete(false);
                break;

            case 1200:
                DataManager.Instance().loadedLayermatchModels = true;
                _backgroundMatching.preserveAspect = true;
                break;
        }
    }
    /// <summary>
    /// Blocks switching modes for three seconds after either mode button is used.
    /// GiveButtonCoolTime sets it and clears it when the wait ends.
    /// </summary>
    bool modeChangeLock = false;
    IEnumerator GiveButtonCoolTime()
    {
        modeChangeLock = true;
        yield return new WaitForSeconds(3.0f);
        modeChangeLock = false;
    }

    public void ChangeUpperCategory()
    {
        _panelProduct.ProductLoaded = false;
    }
    public CategoryButtonManager categoryManager;
    public Button layermatchmodeBtn;
    public Button dpingsimulationBtn;
    /// <summary>
    /// Clears the memo, hides the flip button, requests the matching models and resets the product
    /// panel for matching mode. The text alphas mark the active mode: its button text becomes fully
    /// opaque and the other drops to 0.3, both taking the RGB of the matching button's text.
    /// </summary>
    public void OnClickLayerMatchingMode()
    {
        if (modeChangeLock)
            return;

        DataManager.Instance().loadedLayermatchModels = false;

        GetComponentInChildren<Memo>().ClearMemo();
        StartCoroutine(GiveButtonCoolTime());
        FlipButton.SetActive(false);

        // Background 준비
        categoryManager.StartLayerMatchingMode();
        DataManager.Instance().RequestGetLayerMatchingModels();

        ClearImage(this._imageProduct);
        _panelProduct.Initialize(true);

        isLayerMatchingMode = true;
        Text layermatchText = layermatchmodeBtn.GetComponentInChildren<Text>();
        Text dpingText = dpingsimulationBtn.GetComponentInChildren<Text>();
        Color c = layermatchText.color;
        c.a = 1f;
        layermatchText.color = c;
        c.a = 0.3f;
        dpingText.color = c;
    }

    /// <summary>
    /// Mirrors OnClickLayerMatchingMode. It shows the flip button again, clears the matching
    /// background instead of the product image, and makes the simulation text opaque.
    /// </summary>
    public void OnClickDPingSimulationMode()
    {
        if (modeChangeLock)
            return;

        DataManager.Instance().loadedLayermatchModels = false;

        GetComponentInChildren<Memo>().ClearMemo();

        StartCoroutine(GiveButtonCoolTime());
        FlipButton.SetActive(true);

        categoryManager.EndLayerMatchingMode();
        ClearImage(this._backgroundMatching);
        _panelProduct.Initialize(false);

        isLayerMatchingMode = false;
        Text layermatchText = layermatchmodeBtn.GetComponentInChildren<Text>();
        Text dpingText = dpingsimulationBtn.GetComponentInChildren<Text>();
        Color c = dpingText.color;
        c.a = 1f;
        dpingText.color = c;
        c.a = 0.3f;
        layermatchText.color = c;
    }

    public void SetBackgroundImage(Sprite sprite)
    {
        _backgroundMatching.preserveAspect = true;
        _backgroundMatching.sprite = sprite;
    }

    public void ClearBackgroundImage()
    {
        ClearImage(this._backgroundMatching);
    }

    /// <summary>
    /// In matching mode the clothing-only URL is always used, and a front result goes into the
    /// current matching layer's canvas. A back result always goes to the back product image.
    /// </summary>
    protected virtual void SimulationComplete(bool isFront)
    {
        string url = MakeSimulURL(isLayerMatchingMode);
        if (isFront)
        {
            if (isLayerMatchingMode)
                StartCoroutine(LoadImage(url, this.CurrentMatchingLayer.canvas));
            else
                StartCoroutine(LoadImage(url, this._imageProduct));
        }
        else
            StartCoroutine(LoadImage(url, this._imageProductBack));

    }

    /// <summary>
    /// Example: isPng false gives BaseURL plus SimulURL; true gives BaseURL plus SimulOnlyColthURL.
    /// </summary>
    protected virtual string MakeSimulURL(bool isPng = false)
    {
        return (isPng == false) ? DataManager.BaseURL + DataManager.Instance().SimulURL : DataManager.BaseURL + DataManager.Instance().SimulOnlyColthURL;
    }

    /// <summary>
    /// On success, the texture becomes a sprite pivoted at its centre, the loading overlays are
    /// removed, the WWW is disposed and unused assets are unloaded. In both outcomes isLoadingImage
    /// ends false, which releases the FabricMore wait.
    /// </summary>
    IEnumerator LoadImage(string i_url, Image _image)
    {
        WWW www = new WWW(i_url);
        yield return www;

        // A failed download keeps the picture shown: the user is told and the loading goes.
        if (www.error != null)
        {
            MessageBox.Instance.Show("시뮬레이션 이미지를 불러오지 못했습니다.");
            DeleteLoading();
            isLoadingImage = false;
            yield break;
        }

        Texture2D tex = www.texture;
        _image.sprite = Sprite.Create(
            tex,
            new Rect(0f, 0f, tex.width, tex.height),
            new Vector2(.5f, .5f)

        );

        DeleteLoading();

        DestroyImmediate(www.texture);
        www.Dispose();

        Resources.UnloadUnusedAssets();

        isLoadingImage = false;
    }

    private void ClearImage(Image _image)
    {
        _image.sprite = clearSprite;
    }

    public void OnClickResize()
    {
        CreateLoading(_mainView);
    }

    /// <summary>
    /// Reuses a child named Loading if the parent already has one, so repeated calls add no second
    /// overlay. A new overlay is parented to the target, then set to unit scale and zero local
    /// position.
    /// </summary>
    protected Transform CreateLoading(GameObject parent)
    {
		Transform t = parent.transform.Find("Loading");

		if (t != null)
			return t;

		t = Instantiate(LoadingPrefab).transform;
		t.name = "Loading";

		t.SetParent(parent.transform);

		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;

        return t;
    }

    /// <summary>
    /// Removes every object tagged Loading in the scene, not just those under one parent, so a
    /// single finished download clears the overlays on all images.
    /// </summary>
    protected void DeleteLoading()
    {
        GameObject[] loadings = GameObject.FindGameObjectsWithTag("Loading");

        foreach (GameObject o in loadings)
        {
            Destroy(o);
        }
    }

    public void OnImageClickDown()
    {
        imageClicked = true;
    }

    /// <summary>
    /// Tapping the left edge closes the right panel and toggles the left one. The memo, the feature
    /// buttons and the layer mask are cleared in every case.
    /// </summary>
    public void OnImageSideLeftDown()
    {
        if(_panelRight._isOpen)
            _panelRight.SendMessage("Close", SendMessageOptions.DontRequireReceiver);

        if (_panelLeft._isOpen)
        {
            _panelLeft.SendMessage("Close", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            _panelLeft.SendMessage("Open", SendMessageOptions.DontRequireReceiver);
        }

        memoButtons.Close();
        featureButtons.Close();
        memo.MemoOnOff(false);
        _panelLayer.ClearMaskImage(); // OnImageSideLeftDown
    }

    /// <summary>
    /// Mirrors the left-edge tap, but opens the right panel through openPanelRightWithTutorial so
    /// the image-search tutorial appears with it.
    /// </summary>
    public void OnImageSideRightDown()
    {
		if(_panelLeft._isOpen)
			_panelLeft.SendMessage("Close", SendMessageOptions.DontRequireReceiver);

		if (_panelRight._isOpen)
		{
			_panelRight.SendMessage("Close", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
            openPanelRightWithTutorial();
		}

        memoButtons.Close();
        featureButtons.Close();
        memo.MemoOnOff(false);
        _panelLayer.ClearMaskImage(); // OnImageSideRightDown
    }

    private void openPanelRightWithTutorial()
    {
        // The tutorial is shown only if it still exists, since CheckFirstRunCommand destroys the
        // other tutorial object for FabricMore.
        _panelRight.SendMessage("Open", SendMessageOptions.DontRequireReceiver);

        // 튜토리얼 ON
        if (Tutorial_ImageSearch != null)
        {
            Tutorial_ImageSearch.SetActive(true);
        }
    }

    /// <summary>
    /// Swiping left closes an open left panel; otherwise it opens the right panel with its
    /// tutorial.
    /// </summary>
    public void SwipeLeft()
	{
        if (_panelLeft._isOpen)
		{
            _panelLeft.SendMessage("Close", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
            openPanelRightWithTutorial();
        }

		memoButtons.Close();
		featureButtons.Close();
		memo.MemoOnOff(false);
        _panelLayer.ClearMaskImage(); // SwipeLeft
    }

    /// <summary>
    /// Swiping right closes an open right panel; otherwise it opens the left one.
    /// </summary>
    public void SwipeRight()
	{
		if(_panelRight._isOpen)
			_panelRight.SendMessage("Close", SendMessageOptions.DontRequireReceiver);
		else
			_panelLeft.SendMessage("Open", SendMessageOptions.DontRequireReceiver);
        
		memoButtons.Close();
		featureButtons.Close();
		memo.MemoOnOff(false);
        _panelLayer.ClearMaskImage(); // SwipeRight
    }

    public bool nowDisplayFront
    {
        get
        {
            return displayFront;
        }
    }

    /// <summary>
    /// The setter writes the same flag that panelProductStartLoading and panelProductLoadComplete
    /// change, and the ProductMore command waits on that flag.
    /// </summary>
    public bool IsLoadingProduct
    {
        get { return isLoadingProduct; }
        set { isLoadingProduct = value; }
    }
    private void panelProductStartLoading()
    {
        isLoadingProduct = true;
    }
    private void panelProductLoadComplete()
    {
        isLoadingProduct = false;
    }

    public bool IsLoadingFabric
    {
        get { return isLoadingFabric; }
        set { isLoadingFabric = value; }
    }
    private void panelFabricStartLoading()
    {
        isLoadingFabric = true;
    }
    private void panelFabricLoadComplete()
    {
        isLoadingFabric = false;
    }
    private void panelLayerLoadComplete()
    {
        isLoadingLayer = false;
    }


    /// <summary>
    /// These are just the inverse of the loading flags, so they read false until a load has been
    /// marked complete.
    /// </summary>
    public bool isProductLoaded
    {
        get
        {
            return (!isLoadingProduct);
        }
    }
    public bool isFabricLoaded
    {
        get
        {
            return (!isLoadingFabric);
        }
    }


    //---------------------layerMatching-----------------------------
    public Layer CurrentMatchingLayer { get { return _currentMatchingLayer; } set { _currentMatchingLayer = value; } }
    /// <summary>
    /// These let other code mark a side as stale or current, which controls whether FlipImage
    /// reloads that side on the next flip.
    /// </summary>
    public void setImageBackLoaded(bool loaded) { imageBackLoaded = loaded; }
    public void setImageFrontLoaded(bool loaded) { imageFrontLoaded = loaded; }
    //-----------------------
}
