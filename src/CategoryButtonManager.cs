/*
 * Builds a collapsible list of category buttons from the product or fabric category tree held by
 * DataManager. In layer matching mode it also builds per-layer canvases, direct buttons and
 * downloaded model picture buttons for the group the user opens. MakeCategoryButton picks the
 * tree, destroys the previous buttons and recurses through the tree: nodes with children become
 * upper buttons and leaves become terminal buttons. It then clicks the first leaf.
 * ChangeUpperCategory rebuilds the layers from the terminal children of the chosen upper button,
 * then starts a coroutine that waits for DataManager's models before creating the model buttons.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CategoryButtonManager : MonoBehaviour
{
    public enum KindOfCategory
    {
        PRODUCT,
        FABRIC
    }

    public GameObject categoryPanel;
    public Button buttonPrefab;

    public CategoryPresentation presentation;

    public KindOfCategory kindOfCategory;

    public CategoryButtonManager anoterCategoryManager;

    public Sprite terminal;
    public Sprite upper;
    public Sprite plus;
    public Sprite minus;

    /// <summary>
    /// Replaced wholesale by the DataManager list in MakeCategoryButton; only the sample-tree
    /// builder adds to it directly.
    /// </summary>
    private List<CATEGORY_LEVEL> listAllCategories = new List<CATEGORY_LEVEL>();
    /// <summary>
    /// Used both for each button's size and for the panel height, which is top-level count times
    /// this value, e.g. 3 top-level categories give 432.
    /// </summary>
    private int buttonHeight = 144;
    private int buttonWidth = 547;
    /// <summary>
    /// Never reset in DeleteOldCategories, so terminal ids keep rising across rebuilds;
    /// FindTerminalCategoryButtonByIdOrNull searches by these ids.
    /// </summary>
    private int IdGenerator = 0;
    private RectTransform panelTransform;
    /// <summary>
    /// The first leaf created in depth-first order; MakeCategoryButton clicks it after a rebuild.
    /// </summary>
    private TerminalCategoryButton firstCategoryButton;

    /// <summary>
    /// Every created button, upper and terminal alike, so DeleteOldCategories can destroy them all;
    /// isEmpty reads its count.
    /// </summary>
    private List<GameObject> categoryButtons = new List<GameObject>();
    private List<TerminalCategoryButton> terminalCategoryButtons = new List<TerminalCategoryButton>();
    private UpperCategoryButton recentUpperCategory = null;

    private bool isLayerMatchingMode = false;

    /// <summary>
    /// Names are compared exactly; a matching node is skipped together with its whole subtree.
    /// </summary>
    public List<string> notAllowedCategory = new List<string>();

    public RectTransform layerImageContent;
    public RectTransform buttonKeeper;

    public RectTransform modelButtonKeeper;
    public RectTransform modelButtonScroll;

    public Button layerMatchingButtonPrefab;
    public Button layerMatchingModelButtonPrefab;
    public Button modelButtonToggle;

    private List<Layer> layers = new List<Layer>();
    private Layer curLayer;
    private List<LayerMatchModelWrap> modelButtons = new List<LayerMatchModelWrap>();

    public UISimulation uiSimulation;

    public Sprite clearSprite;

    /// <summary>
    /// Set for layerDirectButtonCoolTime seconds after a direct button click; while set, further
    /// direct button clicks are ignored.
    /// </summary>
    private bool layerDirectButtonClicked = false;
    private float layerDirectButtonCoolTime = 1.5f;

    /// <summary>
    /// Matched to layers by name in CreateLayerMatchButton; a layer whose name is missing here
    /// keeps the prefab sprite and no spriteInfo.
    /// </summary>
    public List<SpriteRecode> spriteTable = new List<SpriteRecode>(2);

    public SpriteRecode modelButtonToggleSpriteInfo;

    public GameObject contentImage;
    #region 레이어(마네킹)버튼관련
    /// <summary>
    /// Order matters: the group is recorded first because the model coroutine reads
    /// RecentUpperCategory, and old layers are destroyed before new ones are added to the same
    /// list.
    /// </summary>
    public void ChangeUpperCategory(UpperCategoryButton upperCategory)
    {
        RecentUpperCategory = upperCategory;
        uiSimulation.ChangeUpperCategory();
        ClearLayers();

        foreach (Button button in upperCategory.ChildrenButton)
        {
            TerminalCategoryButton terminal = button.GetComponent<TerminalCategoryButton>();

            // Children can be nested upper buttons; only terminal children get a layer.
            if(terminal == null)
            {
                continue;
            }

            Layer layer = new Layer();
            layer.name = terminal.CategoryInfo.categoryName;
            InitLayerCanvas(layer);
            CreateLayerMatchButton(layer, terminal);

            layers.Add(layer);
        }

        CreateLayerMatchingModelButtons();
    }

    /// <summary>
    /// Creates one full-size image per layer under layerImageContent; raycasts are off so the
    /// stacked layers do not swallow clicks.
    /// </summary>
    private void InitLayerCanvas(Layer layer)
    {
        layer.canvas = new GameObject("[layer] " + layer.name).AddComponent<Image>();
        layer.canvas.transform.SetParent(layerImageContent.transform);
        // Each new canvas goes to the front of the sibling list, so layers created later are drawn
        // beneath earlier ones.
        layer.canvas.transform.SetAsFirstSibling();
        layer.canvas.rectTransform.localScale = Vector3.one;
        layer.canvas.rectTransform.anchoredPosition = new Vector2(0.5f, 0.5f);
        layer.canvas.rectTransform.localPosition = Vector2.zero;
        layer.canvas.raycastTarget = false;

        ClearImage(layer.canvas);
        layer.canvas.rectTransform.sizeDelta = new Vector2(918, 1512);
    }

    /// <summary>
    /// Runs as a coroutine; the flag is cleared only after the wait, so clicks during that time
    /// fall into the empty branch of the direct button listener.
    /// </summary>
    IEnumerator GiveLayerDirectButtonCoolTime(float time)
    {
        layerDirectButtonClicked = true;
        yield return new WaitForSeconds(time);
        layerDirectButtonClicked = false;
    }

    private void CreateLayerMatchButton(Layer layer, TerminalCategoryButton category)
    {
        layer.directButton = Instantiate(layerMatchingButtonPrefab);
        layer.directButton.transform.SetParent(buttonKeeper);
        layer.directButton.transform.localScale = Vector3.one;

        // A click on an already active layer or during the cool time does nothing; otherwise it
        // starts the cool time, clicks the matching terminal category with true, stores the
        // layer's productIndex as DataManager's default click index and switches layers.
        layer.directButton.onClick.AddListener(() =>
        {
            if(layer.isOn || layerDirectButtonClicked)
            {

            }
            else
            {
                StartCoroutine(GiveLayerDirectButtonCoolTime(layerDirectButtonCoolTime));
                category.OnClick(true);
                DataManager.Instance().defaultClickButtonIndex = layer.productIndex;
                OnClickChangeLayerOnly(layer);
            }
        });
        foreach (SpriteRecode spriteInfo in spriteTable)
        {
            if(layer.name == spriteInfo.name)
            {
                layer.spriteInfo = spriteInfo;
                layer.directButton.image.sprite = spriteInfo.normalSprite;
                break;
            }
        }
    }

    /// <summary>
    /// Destroys each layer's canvas and direct button before emptying the list, so no layer objects
    /// outlive a group change.
    /// </summary>
    private void ClearLayers()
    {
        foreach (Layer layer in layers)
        {
            Destroy(layer.canvas.gameObject);
            Destroy(layer.directButton.gameObject);
        }

        layers.Clear();
    }

    /// <summary>
    /// Destroys the button, the downloaded texture and the sprite for each model. Emptying the list
    /// is what makes LoadImage discard downloads that finish after a group change.
    /// </summary>
    private void ClearModels()
    {
        foreach (LayerMatchModelWrap model in modelButtons)
        {
            Destroy(model.button.gameObject);
            if (model.spriteImage != null)
                Destroy(model.spriteImage.texture);
            Destroy(model.spriteImage);
        }

        modelButtons.Clear();
    }

    /// <summary>
    /// Layers are matched by category name. The matching layer becomes the simulation's current
    /// layer and all others turn off. If nothing matches, every layer turns off and the current
    /// layer is left as it was.
    /// </summary>
    public void ChangeLayer(CATEGORY_LEVEL categoryInfo)
    {
        foreach (Layer layer in layers)
        {
            if(layer.name == categoryInfo.categoryName)
            {
                uiSimulation.CurrentMatchingLayer = layer;
                layer.On();
            }
            else
            {
                layer.Off();
            }
        }

    }

    /// <summary>
    /// Same switching as ChangeLayer but matches by reference, so it works even if two layers share
    /// a name.
    /// </summary>
    public void OnClickChangeLayerOnly(Layer layer)
    {
        foreach (Layer dlayer in layers)
        {
            if(dlayer == layer)
            {
                uiSimulation.CurrentMatchingLayer = dlayer;
                dlayer.On();
            }
            else
            {
                dlayer.Off();
            }
        }
    }

    private void ClearImage(Image _image)
    {
        _image.sprite = clearSprite;
    }

    /// <summary>
    /// The toggle appears but the model strip stays hidden until OnClickModelButtonToggle shows it.
    /// </summary>
    public void StartLayerMatchingMode()
    {
        modelButtonToggle.gameObject.SetActive(true);
        modelButtonScroll.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides both model controls and destroys all layers and model buttons.
    /// </summary>
    public void EndLayerMatchingMode()
    {
        modelButtonToggle.gameObject.SetActive(false);
        modelButtonScroll.gameObject.SetActive(false);
        ClearLayers();
        ClearModels();
    }

    public void CreateLayerMatchingModelButtons()
    {
        StartCoroutine(CreateLayerMatchingModelButtonsHelper());
    }

    /// <summary>
    /// Waits for DataManager to finish loading models, then removes the old buttons and background
    /// before building new ones.
    /// </summary>
    IEnumerator CreateLayerMatchingModelButtonsHelper()
    {
        yield return new WaitUntil(() => DataManager.Instance().loadedLayermatchModels);

        ClearModels();
        uiSimulation.ClearBackgroundImage();

        int index = 0;

        // Models are looked up by the name of the group above the selected set, so a group with no
        // entry gets no model buttons and the strip shrinks to zero width.
        if (DataManager.Instance().layermatchModelsWithCategory.ContainsKey(RecentUpperCategory.UpperCategory.CategoryInfo.categoryName))
        {
            foreach (LayerMatchModel model in DataManager.Instance().layermatchModelsWithCategory[RecentUpperCategory.UpperCategory.CategoryInfo.categoryName])
            {
                LayerMatchModelWrap modelButton = new LayerMatchModelWrap();
                modelButton.button = Instantiate(layerMatchingModelButtonPrefab);
                modelButton.button.transform.SetParent(modelButtonKeeper);
                modelButton.button.transform.localScale = Vector3.one;

                // The download coroutine first yields on the request, so modelButton is added to
                // modelButtons below before LoadImage looks for it there.
                StartCoroutine(LoadImage(DataManager.BaseURL + model.image, index, modelButton));

                // index counts created buttons; it is both the position of modelButton in modelButtons
                // and the cell count for the strip width.
                index = index + 1;

                modelButtons.Add(modelButton);
            }
        }

        // Sizes the strip to hold exactly the created cells, e.g. 4 models with a cell width of
        // 200 give a width of 800.
        GridLayoutGroup gridLayout = modelButtonKeeper.GetComponent<GridLayoutGroup>();
        RectTransform rectTransform = modelButtonKeeper.GetComponent<RectTransform>();

        rectTransform.sizeDelta = new Vector2(gridLayout.cellSize.x * index, rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// Downloads one model picture, applies it to the model's button and makes that button set the
    /// simulation background when clicked; a model cleared meanwhile by a group change is skipped.
    /// </summary>
    IEnumerator LoadImage(string i_url, int index, LayerMatchModelWrap model)
    {
        WWW wform = new WWW(i_url);

        yield return wform;
        print("레이어 매칭용 모델 Load 완료 : " + i_url);

        Texture2D texture = wform.texture;
        wform.Dispose();
        // The model was removed by ClearModels while downloading, so its texture is freed here
        // instead of being attached.
        if (!modelButtons.Contains(model))
        {
            Destroy(texture);
            yield break;
        }

        // The sprite covers the whole texture with a centred pivot and is kept on the wrapper so
        // ClearModels can destroy it.
        Sprite _sprite = model.spriteImage = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        model.button.GetComponent<Image>().preserveAspect = true;
        model.button.GetComponent<Image>().sprite = _sprite;


        model.button.onClick.AddListener(() => 
        {
            if(_sprite != null)
            {
                uiSimulation.SetBackgroundImage(_sprite);    
            }
        } );

        // The first model's picture becomes the background as soon as its download completes,
        // without a click.
        if((index == 0) && (_sprite != null))
        {
            uiSimulation.SetBackgroundImage(_sprite);
            yield break;
        }
    }

    /// <summary>
    /// Flips the strip's visibility and sets the toggle sprite to match the new state.
    /// </summary>
    public void OnClickModelButtonToggle()
    {
        modelButtonScroll.gameObject.SetActive(!modelButtonScroll.gameObject.activeSelf);

        if(modelButtonScroll.gameObject.activeSelf)
        {
            modelButtonToggle.image.sprite = modelButtonToggleSpriteInfo.onSprite;
        }
        else
        {
            modelButtonToggle.image.sprite = modelButtonToggleSpriteInfo.normalSprite;
        }
    }

    #endregion

    #region 카테고리 기본

    /// <summary>
    /// Loads the sprite ClearImage puts on new layer canvases; canvases created before Start would
    /// get a null sprite.
    /// </summary>
    void Start()
    {
        clearSprite = Resources.Load<Sprite>("UI/clear");
        Debug.Log(clearSprite);
    }

    public bool isEmpty()
    {
        return categoryButtons.Count == 0;
    }

    /// <summary>
    /// Adds delta to the panel height; a negative delta shrinks it.
    /// </summary>
    public void ChangePanelHeight( int delta)
    {
        PanelTransform.sizeDelta = new Vector2(PanelTransform.sizeDelta.x, PanelTransform.sizeDelta.y + delta);
    }

    /// <summary>
    /// Sets the title and closes the panel, so the list starts hidden.
    /// </summary>
    public void LoadCategory(string title)
    {
        presentation.SetTitle(title);
        presentation.CloseCategory();
    }

    public void Open()
    {
        contentImage.SetActive(true);
    }

    public void Close()
    {
        contentImage.SetActive(false);
    }

    /// <summary>
    /// Builds a fixed sample tree. "a" has three leaves, and "b" has three children where child i
    /// has i+1 leaves. Names concatenate left to right, so i=1, j=0 gives "bc10" then "bc100", with
    /// id 130.
    /// </summary>
    private void MakeTestProductCategoryLevel()
    {
        CATEGORY_LEVEL cat1 = new CATEGORY_LEVEL();
        cat1.id = 1;
        cat1.categoryName = "a";
        cat1.children = new List<CATEGORY_LEVEL>();
        listAllCategories.Add(cat1);

        List<CATEGORY_LEVEL> catt = new List<CATEGORY_LEVEL>();
        for (int i = 0; i < 3; i++)
        {
            catt.Add(new CATEGORY_LEVEL());
            catt[i].id = 46 + i;
            catt[i].categoryName = "a" + i;
            catt[i].children = new List<CATEGORY_LEVEL>();
            cat1.children.Add(catt[i]);
        }


        CATEGORY_LEVEL cat2 = new CATEGORY_LEVEL();
        cat2.id = 2;
        cat2.categoryName = "b";
        cat2.children = new List<CATEGORY_LEVEL>();
        listAllCategories.Add(cat2);

        List<CATEGORY_LEVEL> catb = new List<CATEGORY_LEVEL>();
        for (int i = 0; i < 3; i++)
        {
            catb.Add(new CATEGORY_LEVEL());
            catb[i].id = 80 + i;

            catb[i].categoryName = "b" + i;
            catb[i].children = new List<CATEGORY_LEVEL>();
            cat2.children.Add(catb[i]);
            List<CATEGORY_LEVEL> catbb = new List<CATEGORY_LEVEL>();
            for (int j = 0; j < i + 1; j++)
            {
                catbb.Add(new CATEGORY_LEVEL());

                catbb[j].id = 120 + 10 * i + j;
                catbb[j].categoryName = "bc" + 10 * i + j;
                catbb[j].children = new List<CATEGORY_LEVEL>();
                catb[i].children.Add(catbb[j]);
            }
        }
    }

    /// <summary>
    /// Rebuild order: choose the tree, destroy the old buttons, build the new ones, size the panel
    /// to the top-level rows only because nested buttons start hidden, then click the first leaf
    /// with false.
    /// </summary>
    public void MakeCategoryButton()
    {
        if ( kindOfCategory == KindOfCategory.PRODUCT )
        {
            listAllCategories = DataManager.Instance().ListProductAllCategories;
        }
        else if ( kindOfCategory == KindOfCategory.FABRIC )
        {
            listAllCategories = DataManager.Instance().ListFabricAllCategories;
        }
        else
        {
            // Reached only if the field holds a value outside the two enum members; existing
            // buttons are left untouched.
            Debug.Assert(false, "kindOfCategory를 설정해주세요.");
            return;
        }

        DeleteOldCategories();
        MakeCategoryButton(null, listAllCategories, 0 );

        PanelTransform.sizeDelta = new Vector2(PanelTransform.sizeDelta.x,
            listAllCategories.Count * ButtonHeight);
        if (firstCategoryButton != null)
        {
            firstCategoryButton.OnClick(false);
        }
    }

    private void DeleteOldCategories()
    {
        foreach (GameObject button in categoryButtons)
        {
            Destroy(button.gameObject);
        }

        presentation.ClearCategory();

        categoryButtons.Clear();
        terminalCategoryButtons.Clear();
        firstCategoryButton = null;
    }

    /// <summary>
    /// Builds each sibling in order, so buttons are created depth-first in tree order.
    /// </summary>
    private void MakeCategoryButton(UpperCategoryButton upperButton, List<CATEGORY_LEVEL> categories, int depth)
    {
        for (int i = 0; i < categories.Count; i++)
        {
            MakeCategoryButton(upperButton, categories[i], depth);
        }
    }

    public int ButtonHeight
    {
        get
        {
            return buttonHeight;
        }
        set
        {
            buttonHeight = value;
        }
    }

    public int ButtonWidth
    {
        get
        {
            return buttonWidth;
        }
        set
        {
            buttonWidth = value;
        }
    }

    /**
     * button을 만들어주면서, 하위 archive로 재귀한다. 
     */
    private void MakeCategoryButton(UpperCategoryButton upperButton,
        CATEGORY_LEVEL category, int depth)
    {
        // An excluded name returns before any button is made, so its children are never visited.
        foreach (string notAllowed in notAllowedCategory)
        {
            if (category.categoryName == notAllowed)
            {
                return;
            }
        }
        // 말단 노드일 경우의 Button 생성 (실제 클릭시 서버 이미지를 불러옴)
        if (category.children.Count == 0)
        {
            StringBuilder buttonNameBuilder = new StringBuilder("");

            // indentation
            for (int i = 0; i < depth + 1; ++i)
            {
                buttonNameBuilder.Append("    ");
            }
            buttonNameBuilder.Append(category.categoryName);

            Button buttonPrefab = CreateButtonBase(buttonNameBuilder.ToString());

            MakeToTerminalCategoryButton(buttonPrefab, upperButton, category);
        }
        // 중간 노드일 경우의 button 생성 (실제 클릭시 하위 노드 정보 보여줌)
        else
        {
            StringBuilder buttonNameBuilder = new StringBuilder("");

            // indentation
            for (int i = 0; i < depth; ++i)
            {
                buttonNameBuilder.Append("    ");
            }
            buttonNameBuilder.Append(category.categoryName);

            Button button = CreateButtonBase(buttonNameBuilder.ToString());

            UpperCategoryButton upperCategoryButton = MakeToUpperCategoryButton(button, upperButton, category);

            //재귀 실행
            MakeCategoryButton(upperCategoryButton, category.children, depth + 1);
        }
    }


    /// <summary>
    /// The indented text serves as both the object name and the label; registering the button here
    /// lets DeleteOldCategories destroy it.
    /// </summary>
    private Button CreateButtonBase( string buttonName )
    {
        Button button = Instantiate( buttonPrefab );
        button.name = buttonName;
        Image image = button.GetComponent<Image>();

        image.rectTransform.sizeDelta = new Vector2(ButtonWidth, ButtonHeight);
        button.GetComponentInChildren<Text>().text = buttonName;

        button.transform.SetParent(categoryPanel.transform);
        button.transform.localScale = Vector3.one;

        categoryButtons.Add(button.gameObject);

        return button;
    }

    /// <summary>
    /// Nested upper buttons start hidden and are added to their parent's ChildrenButton, which
    /// ChangeUpperCategory walks. Top-level ones stay visible and are marked IsSuperUpper.
    /// </summary>
    private UpperCategoryButton MakeToUpperCategoryButton(Button button, UpperCategoryButton upperButton, CATEGORY_LEVEL categoryInfo)
    {
        UpperCategoryButton categoryButton = button.gameObject.AddComponent<UpperCategoryButton>();
        categoryButton.CategoryInfo = categoryInfo;
        categoryButton.ProductCategoryManager = this;

        button.onClick.AddListener(() =>
        {
            categoryButton.OnClick();
        });

        if (upperButton != null)
        {
            categoryButton.UpperCategory = upperButton;
            upperButton.ChildrenButton.Add(button);
            categoryButton.gameObject.SetActive(false);
        }
        else
        {
            categoryButton.IsSuperUpper = true;
        }

        button.GetComponent<Image>().sprite = upper ;
        categoryButton.plus = plus;
        categoryButton.minus = minus;

        return categoryButton;
    }

    /// <summary>
    /// Leaves get the same parent registration and hiding as upper buttons. The first leaf created
    /// becomes firstCategoryButton, and each leaf gets the next IdGenerator value.
    /// </summary>
    private TerminalCategoryButton MakeToTerminalCategoryButton(Button button, UpperCategoryButton upperButton, CATEGORY_LEVEL categoryInfo)
    {
        TerminalCategoryButton categoryButton = button.gameObject.AddComponent<TerminalCategoryButton>();
        categoryButton.CategoryInfo = categoryInfo;
        categoryButton.CategoryManager = this;       // for presentation
        categoryButton.AnotherCategoryManager = anoterCategoryManager;  // for equip manager

        button.onClick.AddListener(() =>
        {
            // 클릭시 원단을 불러옴
            categoryButton.OnClick(false);
        });

        if (upperButton != null)
        {
            categoryButton.UpperCategory = upperButton;
            upperButton.ChildrenButton.Add(button);
            categoryButton.gameObject.SetActive(false);
        }

        if (firstCategoryButton == null)
        {
            firstCategoryButton = categoryButton;
        }

        button.GetComponent<Image>().sprite = terminal;
        categoryButton.Id = IdGenerator++;
        terminalCategoryButtons.Add(categoryButton);

        return categoryButton;
    }

    /// <summary>
    /// Linear search returning the first registered terminal button whose Name equals the argument,
    /// or null when none does.
    /// </summary>
    public TerminalCategoryButton FindTerminalCategoryButtonByNameOrNull(string Name)
    {
        foreach (TerminalCategoryButton button in terminalCategoryButtons)
        {
            if (button.Name == Name)
            {
                return button;
            }
        }

        return null;
    }

    public TerminalCategoryButton FindTerminalCategoryButtonByIdOrNull(int Id)
    {
        foreach (TerminalCategoryButton button in terminalCategoryButtons)
        {
            if (button.Id == Id)
            {
                return button;
            }
        }

        return null;
    }

    #endregion

    #region 프로퍼티
    /// <summary>
    /// Looks up the panel's RectTransform on first use and caches it.
    /// </summary>
    public RectTransform PanelTransform
    {
        get
        {
            if (panelTransform == null)
            {
                panelTransform = categoryPanel.GetComponent<RectTransform>();
            }

            return panelTransform;
        }
    }

    public bool IsLayerMatchingMode
    {
        get
        {
            return isLayerMatchingMode;
        }
        set
        {
            isLayerMatchingMode = value;
        }
    }

    public List<Layer> Layers
    {
        get
        {
            return layers;
        }
        set
        {
            layers = value;
        }
    }

    public Layer CurLayer
    {
        get
        {
            return curLayer;
        }
        set
        {
            curLayer = value;
        }
    }

    public UpperCategoryButton RecentUpperCategory
    {
        get
        {
            return recentUpperCategory;
        }
        set
        {
            recentUpperCategory = value;
        }
    }
    #endregion
}
