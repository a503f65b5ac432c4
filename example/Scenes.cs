// Stand-in for the project's scene files and build settings (engine not available here): the scene table in build order and what each scene holds.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene table. Build indices 0..19 follow SceneChanger.SCENE (Loading 0, Title 1, Simulation
/// 2, ...); the screens without a SceneChanger name of their own come after. Each scene's root is
/// named after it, tagged "Canvas", and carries the screen's scripts; world-space parts (grab
/// views) are roots of their own.
/// </summary>
public static class Scenes
{
	public static readonly List<string> Names = new List<string>();

	public static void Register()
	{
		Names.Clear();
		Add("Loading", Loading);
		Add("Title", Title);
		Add("Simulation", Simulation);
		Add("Camera", () => Screen("Camera", "UICameraNat", "debugImage", "Next", "Back"));
		Add("Viewer", Viewer);
		Add("RepeatViewer", RepeatViewer);
		Add("Stretch", Stretch);
		Add("Editor", Editor);
		Add("Gallery", () => Screen("Gallery", "UIGallery", "_texTestImage"));
		Add("Login", Login);
		Add("Join", () => End(MainBar(Buttons(Begin("Join", "UIJoin"), "UIJoin", "Join", "GotoLogin", "Back"))));
		Add("FindInfo", () => End(MainBar(SceneButtons(Begin("FindInfo", "UIPopupMenu")))));
		Add("UserPage", () => End(MainBar(ServerName(Buttons(Begin("UserPage", "UIUserPage"), "UIUserPage", "Logout", "Back")))));
		Add("ColorEditor", ColorEditor);
		Add("PatternView", PatternView);
		Add("SmartCamera", () => Screen("SmartCamera", "SmartCamera", "debugImage", "Next", "Gallery", "Back"));
		Add("SmartSimulation", SmartSimulation);
		Add("Flat", Flat);
		Add("Clip", Clip);
		Add("ChooseServer", () => End(ServerName(Buttons(Begin("ChooseServer", "UIChooseServer"), "UIChooseServer", "ChooseServer", "ChooseDefaultServer"))));
		Add("CameraEditor", CameraEditor);
		Add("SketchMemo", SketchMemo);
	}

	static void Add(string name, Action build)
	{
		Names.Add(name);
		EngineHost.AddScene(name, build);
	}

	static GameObject Begin(string name, params string[] scripts)
	{
		GameObject root = Kit.Root(name);
		foreach (string s in scripts)
		{
			Kit.Add(root, s);
		}
		return root;
	}

	/// <summary>Fills the scene's serialized fields, then wakes it, as loading the scene file does.</summary>
	static GameObject End(GameObject root, params GameObject[] worldRoots)
	{
		Kit.Fill(root);
		foreach (GameObject w in worldRoots)
		{
			Kit.Fill(w);
		}
		// tutorials show only when their screen asks (the first time)
		foreach (UITutorial tutorial in root.GetComponentsInChildren<UITutorial>(true))
		{
			tutorial.gameObject.SetActive(false);
		}
		root.SetActive(true);
		return root;
	}

	static Component Script(GameObject root, string name)
	{
		return root.GetComponent(Kit.T(name));
	}

	/// <summary>Buttons wired to the named script of the screen's root.</summary>
	static GameObject Buttons(GameObject root, string script, params string[] names)
	{
		return Buttons(root, Script(root, script), names);
	}

	/// <summary>
	/// The screen's own buttons, in a row along the top of parent, each named after its handler
	/// without "OnClick" and wired to it on target, as the scene file would.
	/// </summary>
	static GameObject Buttons(GameObject parent, Component target, params string[] names)
	{
		for (int i = 0; i < names.Length; i++)
		{
			Row(Kit.Button(parent, names[i], target, names[i] == "FindInfo" ? "OnClicKFindInfo" : "OnClick" + names[i]), i);
		}
		return parent;
	}

	/// <summary>Places a button at index i of the row along the top of its parent.</summary>
	static void Row(Button button, int i)
	{
		RectTransform parent = (RectTransform)button.transform.parent;
		Kit.Rect(button.gameObject, -parent.sizeDelta.x / 2 + 80 + i * 150, parent.sizeDelta.y / 2 - 50, 140, 80);
	}

	/// <summary>One button per main-bar scene, calling the popup menu's scene switch with its name.</summary>
	static GameObject SceneButtons(GameObject parent)
	{
		for (int i = 0; i < barScenes.Length; i++)
		{
			Row(Kit.Button(parent, barScenes[i], Script(parent, "UIPopupMenu"), "OnClickSceneButton", barScenes[i]), i);
		}
		return parent;
	}

	/// <summary>A screen whose one script has a test-picture field standing for the device's shot or pick.</summary>
	static void Screen(string name, string script, string pictureField, params string[] buttons)
	{
		GameObject root = Buttons(Begin(name, script), script, buttons);
		Kit.Set(Script(root, script), pictureField, Kit.TestPicture());
		Kit.Fill(root);
		foreach (string hidden in new[] { "shotCover", "iosResult" })
		{
			Transform t = root.transform.Find(hidden);
			if (t != null)
			{
				t.gameObject.SetActive(false);
			}
		}
		End(root);
	}

	static readonly string[] barScenes = { "TITLE", "CAMERA", "SIMULATION", "SMARTCAMERA", "LOGIN" };

	/// <summary>
	/// The bottom bar: Title, Camera, Simulation, SmartCamera and Login buttons, each with its icon
	/// and its lit icon; Escape (the phone's back key) asks to quit wherever the bar is.
	/// </summary>
	static GameObject MainBar(GameObject root)
	{
		GameObject bar = Kit.Child(root, "MainBar");
		Kit.Rect(bar, 0, -900, 1080, 120);
		Component main = Kit.Add(bar, "UIPanelMainBar");
		Kit.Add(bar, "ExitScript");
		Button[] buttons = new Button[barScenes.Length];
		Texture[] lit = new Texture[barScenes.Length];
		for (int i = 0; i < barScenes.Length; i++)
		{
			buttons[i] = Kit.Button(bar, barScenes[i], main, "OnClickSceneButton", barScenes[i]);
			Kit.Child(buttons[i].gameObject, "Icon", typeof(RawImage));
			Kit.Child(buttons[i].gameObject, "On", typeof(RawImage)).SetActive(false);
			lit[i] = Kit.Blank();
		}
		Kit.Set(main, "_button", buttons);
		Kit.Set(main, "_sprOn", lit);
		return root;
	}

	static GameObject ServerName(GameObject root)
	{
		Kit.Add(Kit.Child(root, "ServerName"), "ShowServerName");
		return root;
	}

	// ------------------------------------------------------------------ start-up and accounts

	static void Loading()
	{
		GameObject root = Begin("Loading", "UILoading", "UIChooseServer", "UILogin");
		Kit.Set(Script(root, "UIChooseServer"), "isLoadingScene", true);
		Kit.Set(Script(root, "UILogin"), "isLoadingScene", true);
		End(Buttons(root, "UILoading", "Ok"));
	}

	static void Login()
	{
		GameObject root = Begin("Login", "UILogin");
		Component login = Script(root, "UILogin");
		GameObject id = Kit.Child(root, "UserID", typeof(InputField));
		GameObject pw = Kit.Child(root, "Password", typeof(InputField));
		Kit.Set(login, "UserID", id.GetComponent<InputField>());
		Kit.Set(login, "Password", pw.GetComponent<InputField>());
		Kit.Set(login, "navFields", new[] { id, pw });
		End(MainBar(ServerName(Buttons(root, "UILogin", "Login", "Join", "ChooseServer", "FindInfo", "Back"))));
	}

	static void Title()
	{
		GameObject root = Begin("Title", "UITitle");
		Component title = Script(root, "UITitle");
		Button[] products = new Button[3];
		for (int i = 0; i < products.Length; i++)
		{
			products[i] = Kit.Button(root, "Product (" + (i + 1) + ")", title, "OnClickProduct", i.ToString());
			Kit.Child(products[i].gameObject, "Loading", typeof(Image));
		}
		Button[] fabrics = new Button[4];
		for (int i = 0; i < fabrics.Length; i++)
		{
			fabrics[i] = Kit.Button(root, "Fabric (" + (i + 1) + ")", title, "OnClickFabric", "self");
			Kit.Child(fabrics[i].gameObject, "Loading", typeof(Image));
		}
		ADInfo[] ads = new ADInfo[5];
		for (int i = 0; i < ads.Length; i++)
		{
			ads[i] = new ADInfo { _sprite = Kit.BlankSprite(Color.HSVToRGB(i / 5f, 0.5f, 1f)), _url = DataManager.MainURL + "/ad/" + (i + 1) };
			ads[i]._sprite.name = "ad" + (i + 1);
		}
		Kit.Set(title, "_buttonProduct", products);
		Kit.Set(title, "_buttonFabric", fabrics);
		Kit.Set(title, "_infoAds", ads);
		Kit.Set(title, "_buttonAds", Kit.Button(root, "_buttonAds", title, "OnClickADS"));
		GameObject menu = Kit.Child(root, "PopupMenu");
		Kit.Rect(menu, 0, 700, 1080, 100);
		Kit.Add(menu, "UIPopupMenu");
		SceneButtons(menu);
		GameObject effect = Kit.Child(root, "ButtonEffect", typeof(Button));
		Component effectScript = Kit.Add(effect, "TitleButtonEffect");
		Kit.Wire(effect, effectScript, "OnClickButton", null);
		Kit.Set(effectScript, "target", new[] { Kit.Child(effect, "Left", typeof(RawImage)).GetComponent<RawImage>(), Kit.Child(effect, "Right", typeof(RawImage)).GetComponent<RawImage>() });
		End(MainBar(Buttons(root, "UITitle", "ProductMore", "FabricMore")));
	}

	// ------------------------------------------------------------------ simulation

	static void Simulation()
	{
		GameObject root = Kit.Root("Simulation");
		SimulationBody(root, Kit.Add<UISimulation>(root));
		Kit.Add(Kit.Child(root, "LayerMatching"), "UILayerMatching");
		MainBar(root);
		Prefabs.MessageBox(root);
		End(root);
	}

	static void SmartSimulation()
	{
		GameObject root = Kit.Root("SmartSimulation");
		SmartSimulation sim = Kit.Add<SmartSimulation>(root);
		GameObject mainView = SimulationBody(root, sim);
		// the photo's box is the screen; Start fits it to the photo's aspect
		GameObject background = Kit.Child(mainView, "BackgroundImage", typeof(RawImage));
		Kit.Rect(background, 0, 0, 1080, 1920).SetAsFirstSibling();
		GameObject control = Kit.Child(root, "imageControl", typeof(Image));
		// over the picture, under the panels
		Kit.Rect(control, 0, 0, 1080, 1512).SetSiblingIndex(1);
		ImageControler controler = Kit.Add<ImageControler>(control);
		sim.BackgroundImage = background.GetComponent<RawImage>();
		sim.imageControl = controler;
		controler.background = background.GetComponent<RawImage>();
		// the garment: the cut cloth is fitted into its 640x640 box
		controler.imageUnit = Kit.Add<TwoImageWarpModule>(Kit.Child(control, "imageUnit"));
		controler.imageUnit.cloth = Kit.Add<MakeTwoRawImageWarp>(Kit.Child(controler.imageUnit.gameObject, "cloth"));
		Kit.Rect(controler.imageUnit.cloth.gameObject, 0, 0, 640, 640);
		// the mode buttons in a row below the picture, then reset, mid-set and the control switch
		PanelControl panel = Kit.Add<PanelControl>(Kit.Child(control, "panelControl"));
		Kit.Rect(panel.gameObject, 0, -690, 1080, 120);
		controler.panelControl = panel;
		panel.imageControler = controler;
		string[] names = { "move", "rotate", "resize", "edgeedit", "reset", "midSet", "onOff" };
		string[] methods = { "OnClickMove", "OnClickRotate", "OnClickResize", "OnClickEdgeEdit", "OnClickResetMask", "GoToMidSet", "ToggleImageTransform" };
		for (int i = 0; i < names.Length; i++)
		{
			Button b = Kit.Button(panel.gameObject, names[i], i < 5 ? (Component)panel : controler, methods[i]);
			Kit.Rect(b.gameObject, -450 + i * 150, 0, 120, 120);
			if (i < 4)
			{
				Kit.Set(panel, names[i], b);
			}
		}
		// the mid-set screen: the garment below the guide line, whose drag runs from its top (y 0) to its bottom (y -1073)
		MidSet midset = Kit.Add<MidSet>(Kit.Child(root, "midset"));
		midset.transform.localPosition = new Vector3(0, 536, 0);
		midset.clothUI = Kit.Child(midset.gameObject, "clothUI", typeof(RawImage)).GetComponent<RawImage>();
		Kit.Rect(midset.clothUI.gameObject, 0, -536.5f, 1073, 1073);
		midset.guideLine = Kit.Add<GuideLine>(Kit.Child(midset.gameObject, "guideLine", typeof(Image)));
		Kit.Rect(midset.guideLine.gameObject, 0, 0, 1080, 40);
		Kit.Button(midset.gameObject, "confirm", midset, "ConformClothMid").transform.localPosition = new Vector3(-200, -1150, 0);
		Kit.Button(midset.gameObject, "cancel", midset, "Cancel").transform.localPosition = new Vector3(200, -1150, 0);
		controler.midset = midset;
		Kit.Fill(root);
		midset.gameObject.SetActive(false);
		End(MainBar(root));
	}

	/// <summary>
	/// What Simulation and SmartSimulation share: the picture area (a zoomable scroll view holding
	/// the product pictures and the memo), the product panel on the left, the fabric and layer
	/// panels on the right, the memo buttons, the popup, and the side areas that open the panels.
	/// Returns the picture holder (_mainView).
	/// </summary>
	static GameObject SimulationBody(GameObject root, UISimulation sim)
	{
		Component touch = Kit.Add(root, "SimulationTouchEventHandler");

		GameObject manager = Kit.Child(root, "ImageManager", typeof(ScrollRect));
		Kit.Rect(manager, 0, 0, 1080, 1512);
		Kit.Add(manager, "ScrollViewControl");
		GameObject content = manager.GetComponent<ScrollRect>().content.gameObject;
		Kit.Rect(content, 0, 0, 1080, 1512);
		GameObject mainView = Kit.Child(content, "_mainView");
		Kit.Rect(mainView, 0, 0, 918, 1512);
		Image background = Kit.Child(mainView, "_backgroundMatching", typeof(Image)).GetComponent<Image>();
		Kit.Rect(background.gameObject, 0, 0, 918, 1512);
		GameObject layerImages = Kit.Child(mainView, "LayerImages");
		Image front = Kit.Child(mainView, "_imageProduct", typeof(Image)).GetComponent<Image>();
		Image back = Kit.Child(mainView, "_imageProductBack", typeof(Image)).GetComponent<Image>();
		Image mask = Kit.Child(mainView, "_imageMask", typeof(Image)).GetComponent<Image>();
		Image maskBack = Kit.Child(mainView, "_imageMaskBack", typeof(Image)).GetComponent<Image>();
		foreach (Image image in new[] { front, back, mask, maskBack })
		{
			Kit.Rect(image.gameObject, 0, 0, 918, 1512);
		}
		back.gameObject.SetActive(false);
		mask.gameObject.SetActive(false);
		maskBack.gameObject.SetActive(false);

		// taps on the picture (zoom 1) and on its sides
		GameObject cover = Kit.Child(content, "ImageCover", typeof(Image));
		Kit.Rect(cover, 0, 0, 918, 1512);
		Kit.OnPointer(cover, touch, "OnPointerDown");
		Kit.OnPointer(cover, sim, "OnImageClickDown");
		Kit.OnPointer(Kit.Child(root, "SideLeft"), sim, "OnImageSideLeftDown").transform.localPosition = new Vector3(-500, 0, 0);
		Kit.OnPointer(Kit.Child(root, "SideRight"), sim, "OnImageSideRightDown").transform.localPosition = new Vector3(500, 0, 0);
		Kit.Set(touch, "ImageManager", manager);
		Kit.Set(touch, "_imageContent", content.transform);
		Kit.Set(touch, "ImageCover", cover);

		Memo memo = Memo(content, root);

		// panels: products on the left, fabrics (with the layers) on the right
		GameObject left = Kit.Child(root, "_panelLeft", Kit.T("UIPanelMove"), Kit.T("UIBodyPanel"));
		GameObject right = Kit.Child(root, "_panelRight", Kit.T("UIPanelMove"), Kit.T("UIPatternPanel"));
		Kit.Rect(left, -810, 0, 540, 1512);
		Kit.Rect(right, 810, 0, 540, 1512);
		Panel(left, root, sim, new Vector3(-270, 0, 0), new Vector3(-810, 0, 0), "OnImageSideLeftDown");
		Panel(right, root, sim, new Vector3(270, 0, 0), new Vector3(810, 0, 0), "OnImageSideRightDown");
		Component products = Category(left, sim, CategoryButtonManager.KindOfCategory.PRODUCT, layerImages);
		Component fabrics = Category(right, sim, CategoryButtonManager.KindOfCategory.FABRIC, null);
		Kit.Set(products, "anoterCategoryManager", fabrics);
		Kit.Set(fabrics, "anoterCategoryManager", products);
		Kit.Set(left.GetComponent(Kit.T("UIBodyPanel")), "categoryManager", products);
		Kit.Set(right.GetComponent(Kit.T("UIPatternPanel")), "categoryManager", fabrics);

		GameObject layer = Kit.Child(right, "_panelLayer", Kit.T("UILayerPanel"), Kit.T("ResizePanelController"), typeof(ToggleGroup));
		Kit.Rect(layer, 0, 600, 540, 300);
		Component layerPanel = layer.GetComponent(Kit.T("UILayerPanel"));
		ToggleGroup sizes = layer.GetComponent<ToggleGroup>();
		Kit.Set(layer.GetComponent(Kit.T("ResizePanelController")), "toggles", new[]
		{
			Kit.Toggle(layer, "Small", sizes, false, layerPanel, "OnClickResizeButton"),
			Kit.Toggle(layer, "Original", sizes, true, layerPanel, "OnClickResizeButton"),
			Kit.Toggle(layer, "Large", sizes, false, layerPanel, "OnClickResizeButton")
		});
		Kit.Set(layerPanel, "_imageMask", mask);
		Kit.Set(layerPanel, "_imageMaskBack", maskBack);
		GameObject list = Kit.Child(right, "_parentList");
		Kit.Rect(list, 0, 0, 600, 1200);
		Kit.Set(right.GetComponent(Kit.T("UIPatternPanel")), "_parentList", list);
		Kit.Button(right, "AddFabric", right.GetComponent(Kit.T("UIPatternPanel")), "OnClickAddFabric");
		Buttons(layer, layerPanel, "LayerMask");

		// settings kept across runs, named after their keys
		GameObject settings = Kit.Child(root, "Settings");
		Toggle auto = Kit.Toggle(settings, "AutoSelectLayer", null, false);
		Kit.Wire(auto.gameObject, Kit.Add(auto.gameObject, "UISetting"), "ToggleValue", null);

		GameObject flip = Kit.Button(root, "FlipButton", sim, "FlipImage").gameObject;
		flip.SetActive(false);
		GameObject tutorial = Kit.Child(root, "Tutorial_ImageSearch");
		tutorial.SetActive(false);
		// the upload notice animates away; its state machine behaviour removes it when its state ends
		GameObject notify = Kit.Child(root, "UploadNotify", typeof(Animator));
		notify.GetComponent<Animator>().AddBehaviour<UploadNotifyBehaviour>();
		sim.UploadNotify = notify;

		sim._panelLeft = left.GetComponent<UIPanelMove>();
		sim._panelRight = right.GetComponent<UIPanelMove>();
		sim._panelProduct = left.GetComponent<UIBodyPanel>();
		sim._panelFabric = right.GetComponent<UIPatternPanel>();
		sim._panelLayer = (UILayerPanel)layerPanel;
		sim._mainView = mainView;
		sim._imageProduct = front;
		sim._imageProductBack = back;
		sim._backgroundMatching = background;
		sim.memo = memo;
		sim.memoButtons = memo._memoToggleControl.GetComponent<UIPanelMove>();
		sim.FlipButton = flip;
		sim.Tutorial_ImageSearch = tutorial;
		sim.categoryManager = (CategoryButtonManager)products;
		sim.layermatchmodeBtn = Kit.Button(root, "layermatchmodeBtn", sim, "OnClickLayerMatchingMode");
		sim.dpingsimulationBtn = Kit.Button(root, "dpingsimulationBtn", sim, "OnClickDPingSimulationMode");
		Buttons(root, sim, "Back", "Refrash");

		// save / share / search popup; the panels it hides while capturing
		GameObject popup = Kit.Child(root, "Popup");
		Component popupSimul = Kit.Add(popup, "UIPopupSimul");
		Kit.Set(popupSimul, "_imageProduct", front);
		Kit.Set(popupSimul, "popupButton", Kit.Button(popup, "popupButton", popupSimul, "OnClickTogglePopup").gameObject);
		GameObject panel = Kit.Child(popup, "_popup");
		Kit.Rect(panel, 0, -300, 1080, 100);
		Kit.Set(popupSimul, "_popup", Buttons(panel, popupSimul, "Save", "Share", "ImageSearch", "Viewer"));
		Kit.Set(popupSimul, "disableList", new[] { left, right });
		return mainView;
	}

	/// <summary>A sliding panel with the side button that opens it.</summary>
	static void Panel(GameObject panel, GameObject root, UISimulation sim, Vector3 open, Vector3 close, string sideMethod)
	{
		Component move = panel.GetComponent(Kit.T("UIPanelMove"));
		Kit.Set(move, "_posOpen", open);
		Kit.Set(move, "_posClose", close);
		GameObject handle = Kit.Child(root, panel.name + "Button", typeof(Image));
		Kit.Set(Kit.Add(handle, "UIImageClickHandle"), "sim", sim);
		Kit.Set(move, "openButton", handle.GetComponent(Kit.T("UIImageClickHandle")));
		Component category = Kit.Add(Kit.Child(panel, "Category"), "UIPanelCategory");
		Kit.Set(category, "ScrollView", Kit.Add(Kit.Child(category.gameObject, "ScrollView"), "UIPanelMove"));
		Kit.Set(move, "ChildPanels", new[] { (UIPanelMove)Kit.Get(category, "ScrollView") });
		Kit.Set(category, "Label", Kit.Child(category.gameObject, "Label", typeof(Text)).GetComponent<Text>());
		Kit.Set(panel.GetComponent(Kit.T(panel.name == "_panelLeft" ? "UIBodyPanel" : "UIPatternPanel")), "Category", category);
	}

	/// <summary>A category tree: its manager, its title and on/off switch, and (for products) the layer-matching parts.</summary>
	static Component Category(GameObject panel, UISimulation sim, CategoryButtonManager.KindOfCategory kind, GameObject layerImages)
	{
		GameObject go = Kit.Child(panel, kind == CategoryButtonManager.KindOfCategory.PRODUCT ? "ProductCategory" : "FabricCategory");
		CategoryButtonManager manager = Kit.Add<CategoryButtonManager>(go);
		manager.kindOfCategory = kind;
		manager.uiSimulation = sim;
		manager.categoryPanel = Kit.Child(go, "categoryPanel");
		Kit.Rect(manager.categoryPanel, 0, 0, 547, 0);
		manager.contentImage = manager.categoryPanel;
		CategoryPresentation presentation = Kit.Add<CategoryPresentation>(Kit.Child(go, "presentation"));
		presentation.categoryManager = manager;
		manager.presentation = presentation;
		// the title's on/off icon opens and shuts the tree
		presentation.categoryOnOff = Kit.Child(presentation.gameObject, "categoryOnOff", typeof(RawImage), typeof(Button)).GetComponent<RawImage>();
		Kit.Wire(presentation.categoryOnOff.gameObject, presentation, "OnClickCategoryToggle", null);
		if (layerImages != null)
		{
			manager.layerImageContent = (RectTransform)layerImages.transform;
			// the layer buttons' art, by layer name (the stand-in server's layer-matching layers)
			foreach (string layer in new[] { "블라우스", "셔츠", "바지" })
			{
				manager.spriteTable.Add(new SpriteRecode { name = layer, normalSprite = Kit.BlankSprite(Color.gray), onSprite = Kit.BlankSprite(Color.white) });
			}
		}
		manager.modelButtonScroll = (RectTransform)Kit.Child(go, "modelButtonScroll").transform;
		manager.modelButtonKeeper = (RectTransform)Kit.Child(manager.modelButtonScroll.gameObject, "modelButtonKeeper").transform;
		manager.modelButtonKeeper.gameObject.AddComponent<GridLayoutGroup>().cellSize = new Vector2(200, 300);
		manager.modelButtonToggle = Kit.Button(go, "modelButtonToggle", manager, "OnClickModelButtonToggle");
		manager.modelButtonScroll.gameObject.SetActive(false);
		manager.modelButtonToggle.gameObject.SetActive(false);
		return manager;
	}

	/// <summary>
	/// The simulation memo over the picture: its touch area, the line, eraser and text layers (the
	/// lines drawn in screen pixels from the screen's corner), and the memo button bar with its
	/// draw/erase/text toggles and undo/redo.
	/// </summary>
	static Memo Memo(GameObject content, GameObject root)
	{
		GameObject go = Kit.Child(content, "Memo");
		Kit.Rect(go, 0, 0, 1080, 1512);
		Memo memo = Kit.Add<Memo>(go);
		GameObject touchArea = Kit.Child(go, "TouchArea", typeof(Image));
		Kit.Rect(touchArea, 0, 0, 1080, 1512);
		touchArea.GetComponent<Image>().raycastTarget = false;
		Kit.OnPointer(touchArea, memo, "OnPointerDown", "OnPointerUp");
		memo.TouchArea = touchArea;
		memo.Memopanel = Kit.Child(go, "Memopanel");

		DrawManager draw = Kit.Add<DrawManager>(Kit.Child(go, "DrawManager"));
		draw.transform.localPosition = new Vector3(-540, -960, 0);
		draw.imageContent = (RectTransform)content.transform;
		DrawMemo drawMemo = Kit.Add<DrawMemo>(Kit.Child(go, "DrawMemo"));
		drawMemo.drawManager = draw;
		EraseMemo eraseMemo = Kit.Add<EraseMemo>(Kit.Child(go, "EraseMemo"));
		eraseMemo.drawManager = draw;
		GameObject eraser = Kit.Child(eraseMemo.gameObject, "Eraser", typeof(CircleCollider2D));
		eraser.GetComponent<CircleCollider2D>().radius = 40;
		eraser.GetComponent<CircleCollider2D>().isTrigger = true;
		Kit.Add(eraser, "EraserColliderControl");
		eraseMemo.eraser = eraser;
		TextMemo textMemo = Kit.Add<TextMemo>(Kit.Child(go, "TextMemo"));
		Kit.Rect(textMemo.gameObject, 0, 0, 1080, 1512);
		textMemo.imageContent = (RectTransform)content.transform;
		memo._startMemoType = drawMemo;

		GameObject buttons = Kit.Child(root, "memoButtons", Kit.T("UIPanelMove"), typeof(MemoToggleControl), typeof(DoButtonControl), typeof(ToggleGroup));
		Kit.Rect(buttons, 0, 820, 1080, 120);
		MemoToggleControl toggles = buttons.GetComponent<MemoToggleControl>();
		ToggleGroup group = buttons.GetComponent<ToggleGroup>();
		Kit.Toggle(buttons, "Draw", group, true, toggles, "OnDrawToggleValueChanged");
		Kit.Toggle(buttons, "Erase", group, false, toggles, "OnEraseToggleValueChanged");
		Kit.Toggle(buttons, "Text", group, false, toggles, "OnTextToggleValueChanged");
		toggles._mainMemo = memo;
		toggles.drawMemo = drawMemo;
		toggles.eraseMemo = eraseMemo;
		toggles.textMemo = textMemo;
		memo._memoToggleControl = toggles;
		DoButtonControl undoRedo = buttons.GetComponent<DoButtonControl>();
		undoRedo.undo = Kit.Button(buttons, "undo", memo, "OnClickUndo");
		undoRedo.redo = Kit.Button(buttons, "redo", memo, "OnClickRedo");
		// the feature bar's memo button switches the memo on and off
		Kit.Rect(Kit.Button(root, "MemoButton", memo, "ToggleMemo").gameObject, 480, 700, 100, 100);
		return memo;
	}

	// ------------------------------------------------------------------ pictures

	static void Viewer()
	{
		GameObject root = Begin("Viewer", "UIViewer");
		Component viewer = Script(root, "UIViewer");
		GameObject picture = Kit.Child(root, "_imagePictureObj", typeof(Image));
		Kit.Rect(picture, 0, 150, 900, 1200);
		Kit.Set(viewer, "_imagePictureObj", picture);
		Kit.Set(viewer, "_texOrigin", Kit.TestPicture());
		End(Buttons(root, viewer, "Back", "Edit", "ColorEdit", "View", "ImageSearch", "PatternSizeApply"));
	}

	static void Stretch()
	{
		GameObject root = Begin("Stretch", "UIStretch", "UIPatternStretch");
		Kit.Set(Script(root, "UIPatternStretch"), "isStretchScene", true);
		End(Buttons(root, "UIStretch", "Save", "Back", "Reload"));
	}

	static void PatternView()
	{
		GameObject root = Begin("PatternView", "UIPatternView", "UIPatternStretch");
		GameObject scroll = Kit.Child(root, "ScrollView", typeof(ScrollRect));
		Kit.Rect(scroll, 0, 0, 1080, 1500);
		Kit.Add(scroll, "PinchToZoom");
		GameObject pattern = Kit.Child(scroll.GetComponent<ScrollRect>().content.gameObject, "_imagePatternObj", typeof(Image));
		Kit.Set(Script(root, "UIPatternView"), "_imagePatternObj", pattern);
		Kit.Set(Script(root, "UIPatternStretch"), "_imagePattern", pattern.GetComponent<Image>());
		End(Buttons(root, "UIPatternView", "Back"));
	}

	/// <summary>The repeat viewer's build slot: the pattern viewing helpers (quad and its size sync, sprite, scissor, cursor) on the picked picture.</summary>
	static void RepeatViewer()
	{
		GameObject root = Kit.Root("RepeatViewer");
		Texture2D picture = Kit.TestPicture();
		GameObject quad = Kit.Child(root, "PatternQuad", typeof(MeshRenderer));
		quad.GetComponent<Renderer>().material.mainTexture = picture;
		Kit.Add(quad, "UIPatternQuad");
		TemplateFoundSizeSync sync = Kit.Add<TemplateFoundSizeSync>(quad);
		sync.quad = quad.transform;
		sync.templateFound = Kit.Child(root, "TemplateFound").transform;
		GameObject sprite = Kit.Child(root, "PatternSprite", typeof(SpriteRenderer));
		sprite.GetComponent<SpriteRenderer>().sprite = Sprite.Create(picture, new UnityEngine.Rect(0, 0, picture.width, picture.height), new Vector2(0.5f, 0.5f));
		Kit.Set(Kit.Add(sprite, "UIPatternSprite"), "_rendSprite", sprite.GetComponent<SpriteRenderer>());
		// the scissor's copy is shown, so it can be saved
		GameObject copy = Kit.Child(root, "Scissor", typeof(RawImage));
		copy.GetComponent<RawImage>().texture = Kit.Blank(picture.width, picture.height);
		Component scissor = Kit.Add(copy, "TexScissor");
		Kit.Set(scissor, "_rend", quad.GetComponent<Renderer>());
		Kit.Set(scissor, "_texWrite", copy.GetComponent<RawImage>().texture);
		Kit.Set(Kit.Add(Kit.Child(root, "Cursor", typeof(Image)), "UICursor"), "_targetTrans", quad.transform);
		End(root);
	}

	static void ColorEditor()
	{
		GameObject root = Begin("ColorEditor", "UIColorEditor");
		Kit.Set(Script(root, "UIColorEditor"), "testTexture", Kit.TestPicture());
		Kit.Rect(Kit.Child(root, "resultImage", typeof(RawImage)), 0, 450, 900, 900);
		Kit.Set(Script(root, "UIColorEditor"), "resultImage", root.transform.Find("resultImage").GetComponent<RawImage>());
		GameObject wheel = Kit.Child(root, "ColorWheel", typeof(Image));
		Kit.Rect(wheel, 0, -450, 700, 700);
		Kit.Add(wheel, "HSLColorWheelBehaviour");
		GameObject square = Kit.Child(wheel, "SLSquare", typeof(Image));
		Kit.Rect(square, 0, 0, 300, 300);
		Kit.Add(square, "HSLArrowBehaviour");
		End(Buttons(root, "UIColorEditor", "Save", "Back"));
	}

	static void CameraEditor()
	{
		GameObject root = Begin("CameraEditor", "UICamera", "CameraTest", "CameraPerTest");
		Kit.Set(Script(root, "UICamera"), "_texOrigin", Kit.TestPicture());
		Kit.Fill(root);
		((Component)Kit.Get(Script(root, "UICamera"), "iosResult")).gameObject.SetActive(false);
		End(Buttons(root, "UICamera", "Next", "Back"));
	}

	static void SketchMemo()
	{
		GameObject root = Kit.Root("SketchMemo");
		GameObject area = Kit.Child(root, "SketchArea", typeof(Image));
		Kit.Rect(area, 0, 0, 1080, 1780);
		Component memo = Kit.Add(area, "UIMemo");
		GameObject menu = Kit.Child(root, "ButtonMenu", typeof(Animator));
		Kit.Set(memo, "ButtonMenu", menu);
		// the menu's pen/eraser switch and text-box buttons
		Kit.Toggle(menu, "Draw", null, true, memo, "OnChangeClearMemoAndDrawing");
		foreach (string m in new[] { "CreateMemoBox", "SetMemoBoxMove", "SetMemoBoxEdit", "ClearMemoBox", "CloseMemo" })
		{
			Kit.Button(menu, m, memo, m);
		}
		Kit.Set(memo, "openButton", Kit.Button(root, "openButton", memo, "OpenMemo").gameObject);
		Kit.Set(Kit.Add(Kit.Child(root, "MemoPanel"), "UIPanelMove"), "memo", memo);
		End(root);
	}

	// ------------------------------------------------------------------ pattern editing

	static readonly UnityEngine.Rect grabArea = new UnityEngine.Rect(81, 336, 918, 1248);

	/// <summary>
	/// A grab view in world space: the outline mesh, the picture quad, and the four corner handles
	/// (0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right), each bounded by its neighbours and
	/// by the picture's area on screen.
	/// </summary>
	static GrabView GrabRig(string name, int mode, Texture2D picture)
	{
		GameObject rig = Kit.Node(null, name);
		GrabView view = Kit.Add<GrabView>(Kit.Node(rig, "GrabView", typeof(MeshFilter), typeof(MeshRenderer)));
		GameObject quad = Kit.Node(rig, "Quad", typeof(MeshRenderer));
		GameObject[] points = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			points[i] = Kit.Node(rig, "GrabPoint" + i, typeof(SpriteRenderer));
			// placed at the corners of the picture's area, as in the scene file
			points[i].transform.position = new Vector3(i % 2 == 0 ? -2.39f : 2.39f, i < 2 ? 3.25f : -3.25f, -1f);
		}
		for (int i = 0; i < 4; i++)
		{
			GrabPoint p = Kit.Add<GrabPoint>(points[i]);
			p._id = i;
			p._rectOut = grabArea;
			p._grabView = view;
			p._isLeft = i % 2 == 0;
			p._isTop = i < 2;
			p._objXPos = points[i ^ 1];
			p._objYPos = points[i ^ 2];
			p.objOpposite = points[3 - i];
		}
		view._objQuad = quad;
		view._grabPoint = points;
		view._texRead = picture ?? Kit.Blank();
		view.Mode = mode;
		return view;
	}

	/// <summary>The repeat finder on the clip step: its button object, the found-repeat overlay on the quad, the box slider.</summary>
	static GameObject ClipGuide(GameObject root, GrabView clip)
	{
		GameObject guide = Kit.Child(root, "ClipGuide", typeof(Image), typeof(Button));
		Kit.Rect(guide, 0, -800, 1080, 300);
		MatchTemplateButton button = Kit.Add<MatchTemplateButton>(guide);
		Kit.Wire(guide, button, "FindTemplate", null);
		Kit.Add<MatchTemplate>(guide);
		GameObject rig = clip.transform.parent.gameObject;
		GameObject found = Kit.Node(rig, "TemplateFound", typeof(MeshRenderer));
		found.SetActive(false);
		TemplateFoundSizeSync sync = Kit.Add<TemplateFoundSizeSync>(rig);
		sync.quad = clip._objQuad.transform;
		sync.templateFound = found.transform;
		button.result = found.GetComponent<Renderer>();
		button.grabView = clip;
		GameObject slider = Kit.Child(guide, "boxGuideSlider", typeof(Slider));
		Kit.Rect(slider, 0, -100, 1000, 60);
		slider.GetComponent<Slider>().wholeNumbers = true;
		Kit.Wire(slider, button, "ChangeRepeatBox", null);
		slider.SetActive(false);
		button.boxGuideSlider = slider.GetComponent<Slider>();
		return guide;
	}

	/// <summary>A pattern step's Next, Back and ImageSearch, then its grab view's drag-mode switch (the whole frame moves).</summary>
	static void StepButtons(GameObject root, Component step, GrabView view)
	{
		Buttons(root, step, "Next", "Back", "ImageSearch");
		Row(Kit.Button(root, "DragState", view, "ChangeDragState"), 3);
	}

	static void Flat()
	{
		GameObject root = Begin("Flat", "FlatPattern");
		FlatPattern flat = root.GetComponent<FlatPattern>();
		GrabView view = GrabRig("_objFlatPattern", 1, null);
		flat._objFlatPattern = view.transform.parent.gameObject;
		flat._grabViewFlat = view;
		StepButtons(root, flat, view);
		for (int i = 0; i < 4; i++)
		{
			Kit.Add<UIGrabPoint>(view._grabPoint[i]);
		}
		for (int i = 0; i < 4; i++)
		{
			view._grabPoint[i].GetComponent<UIGrabPoint>()._grabNext = view._grabPoint[new[] { 1, 3, 0, 2 }[i]].GetComponent<UIGrabPoint>();
		}
		End(root, flat._objFlatPattern);
	}

	static void Clip()
	{
		GameObject root = Begin("Clip", "ClipPattern");
		ClipPattern clip = root.GetComponent<ClipPattern>();
		GrabView view = GrabRig("_objClipPattern", 2, null);
		clip._objClipPattern = view.transform.parent.gameObject;
		clip._grabViewClip = view;
		StepButtons(root, clip, view);
		clip.ClipGuide = ClipGuide(root, view);
		End(root, clip._objClipPattern);
	}

	/// <summary>The editor: flat, clip and stretch steps in one scene; the flat view reads _texOrig, which Start fills with the shot.</summary>
	static void Editor()
	{
		GameObject root = Begin("Editor", "UIEditor");
		UIEditor editor = root.GetComponent<UIEditor>();
		editor._texOrig = Kit.Blank();
		editor._texLast = Kit.Blank();
		editor._grabViewFlat = GrabRig("_objFlatPattern", 1, editor._texOrig);
		editor._grabViewClip = GrabRig("_objClipPattern", 2, null);
		editor._objFlatPattern = editor._grabViewFlat.transform.parent.gameObject;
		editor._objClipPattern = editor._grabViewClip.transform.parent.gameObject;
		editor.ClipGuide = ClipGuide(root, editor._grabViewClip);
		End(Buttons(root, editor, "Next", "Back", "ImageSearch"), editor._objFlatPattern, editor._objClipPattern);
	}
}
