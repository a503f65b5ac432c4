/*
 * Drives the app through the shared console to check layer-matching mode, the per-layer buttons
 * and their cool-down, switching to a leaf category of another set, fabric leaves, and the Flat
 * tutorial. Each test sends console lines through Run and then checks three things: the dumped
 * scene text, components found by hierarchy path, and DataManager's category lists and current
 * product id. Paths are built from the Left and View prefixes, and sibling buttons are picked as
 * name[n]. The wait and frame commands between clicks let server replies and timed locks run out
 * before assertions; 45 frames stand for 1.5 s, so the console steps 30 frames a second.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Layer matching, the leaf click of TerminalCategoryButton, and UITutorial.</summary>
public class LayerMatchingTests : AppTest
{
	/// <summary>
	/// Prefix for the left product-category panel; its button keeper, model list, presentation and
	/// category panel are addressed below it.
	/// </summary>
	const string Left = "Simulation/_panelLeft/ProductCategory/";
	const string View = "Simulation/ImageManager/Content/_mainView";

	/// <summary>
	/// Opens Simulation and lets the first load settle, then presses the layer-matching button. It
	/// waits twice more so the layer images and model buttons exist before the caller looks at
	/// them.
	/// </summary>
	void EnterLayerMatching()
	{
		Run("scene Simulation", "wait", "frames 30", "wait", "click Simulation/layermatchmodeBtn", "wait", "frames 10", "wait", "frames 10", "wait");
	}

	/// <summary>
	/// Resolves a console path to a scene object and returns its component of type T.
	/// </summary>
	T Find<T>(string path) where T : Component
	{
		return host.Resolve(path).GetComponent<T>();
	}

	[Fact]
	public void LayerMatchingModeDrawsOnLayersOverModelsAndReturnsToSimulation()
	{
		// FlipButton is listed only in plain simulation mode, so its presence here and absence
		// later show which mode is active.
		Assert.Contains("FlipButton", Run("scene Simulation", "wait", "frames 30", "wait", "dump Simulation"));
		// Drawing with the memo on makes it dirty; entering layer matching is expected to leave
		// the memo clean.
		Run("click Simulation/MemoButton", "pointer down 300 400", "pointer drag 350 450", "pointer drag 400 500", "pointer up 400 500");
		Assert.True(UISimulation.control.memo.IsDirty);
		// the other mode button is locked for three seconds
		string shown = Run("click Simulation/layermatchmodeBtn", "click Simulation/dpingsimulationBtn", "wait", "frames 10", "wait", "frames 10", "wait", "dump Simulation");
		Assert.DoesNotContain("FlipButton", shown);
		Assert.False(UISimulation.control.memo.IsDirty);
		// The mode switch reloads the category tree, and its first top-level entry is expected to
		// be 여성.
		Assert.Equal("여성", DataManager.Instance().ListProductAllCategories[0].categoryName);
		// The active mode button's label is fully opaque while the other sits at alpha 0.3,
		// compared to three decimals for float colour math.
		Assert.Equal(1f, Find<Text>("Simulation/layermatchmodeBtn/Text").color.a);
		Assert.Equal(0.3f, Find<Text>("Simulation/dpingsimulationBtn/Text").color.a, 3);
		// one image per layer of the first set; the first product's cloth is drawn on its layer
		Assert.Contains("[layer] 바지 [image 4x4]", shown);
		Assert.Contains("[layer] 블라우스 [image", shown);
		// A 4x4 image reads as an empty layer here: 바지 stays empty while 블라우스 gets a larger
		// picture of the first product's cloth.
		Assert.DoesNotContain("[layer] 블라우스 [image 4x4]", shown);

		// The matching background must show whichever model button was last chosen, first the
		// default [0] and then [1].
		Image background = Find<Image>(View + "/_backgroundMatching");
		Run("click " + Left + "modelButtonToggle");
		Assert.Equal(background.sprite, Find<Image>(Left + "modelButtonScroll/modelButtonKeeper/layerMatchingModelButtonPrefab[0]").sprite);
		Run("click " + Left + "modelButtonScroll/modelButtonKeeper/layerMatchingModelButtonPrefab[1]");
		Assert.Equal(background.sprite, Find<Image>(Left + "modelButtonScroll/modelButtonKeeper/layerMatchingModelButtonPrefab[1]").sprite);
		// A second toggle hides the model list, so the scroll no longer appears in the dump.
		Assert.DoesNotContain("modelButtonScroll", Run("click " + Left + "modelButtonToggle", "dump " + Left));

		// frames 90 waits out the three-second lock on the other mode button (90 frames at 30 a
		// second) before leaving the mode.
		shown = Run("frames 90", "click Simulation/dpingsimulationBtn", "wait", "frames 10", "wait", "dump Simulation");
		Assert.DoesNotContain("[layer]", shown);
		Assert.DoesNotContain("modelButtonToggle", shown);
		Assert.Contains("FlipButton", shown);
		// Back in simulation the background returns to the empty 4x4 image and the product buttons
		// are listed again.
		Assert.Contains("_backgroundMatching [image 4x4]", shown);
		Assert.Contains("ProductButton", shown);
		Assert.Equal("블라우스", DataManager.Instance().ListProductAllCategories[0].children[0].categoryName);
		Assert.Equal(0.3f, Find<Text>("Simulation/layermatchmodeBtn/Text").color.a, 3);
	}

	[Fact]
	public void LayerButtonWaitsOutItsCoolDownAndReselectsTheLayersProduct()
	{
		EnterLayerMatching();
		CategoryButtonManager manager = Find<CategoryButtonManager>(Left);
		// Button [2] selects product 1113, which the 블라우스 layer must reselect later.
		Run("click Simulation/_panelLeft/_parentList/ProductButton[2]", "wait", "frames 10", "wait");
		Assert.Equal(1113, DataManager.Instance()._curProductID);

		// The second click lands inside the first one's cool-down and is ignored, so the title
		// still shows 바지.
		string title = Run("click " + Left + "buttonKeeper/layerMatchingButtonPrefab[1]", "click " + Left + "buttonKeeper/layerMatchingButtonPrefab[0]", "dump " + Left + "presentation");
		Assert.Contains("\"바지\"", title);
		Run("wait", "frames 10", "wait");
		// Choosing the 바지 layer selects its product, 2211, and draws it, so the layer is no longer
		// an empty 4x4 image.
		Assert.Equal(2211, DataManager.Instance()._curProductID);
		Assert.DoesNotContain("[layer] 바지 [image 4x4]", Run("dump " + View));
		// Button sprites come from the manager's spriteTable by layer name: onSprite for the
		// chosen layer, normalSprite for the others.
		Assert.Equal(manager.spriteTable.Find(s => s.name == "바지").onSprite, Find<Image>(Left + "buttonKeeper/layerMatchingButtonPrefab[1]").sprite);
		Assert.Equal(manager.spriteTable.Find(s => s.name == "블라우스").normalSprite, Find<Image>(Left + "buttonKeeper/layerMatchingButtonPrefab[0]").sprite);

		// after 1.5 s the blouse layer comes back with the product chosen on it
		Assert.Contains("\"블라우스\"", Run("frames 45", "click " + Left + "buttonKeeper/layerMatchingButtonPrefab[0]", "dump " + Left + "presentation"));
		Run("wait", "frames 10", "wait");
		// The layer remembers the product chosen on it, so 1113 comes back together with the
		// layer.
		Assert.Equal(1113, DataManager.Instance()._curProductID);
		Assert.Equal("블라우스", UISimulation.control.CurrentMatchingLayer.name);
	}

	[Fact]
	public void LeafOfAnotherSetRebuildsLayersAndModels()
	{
		EnterLayerMatching();
		Image background = Find<Image>(View + "/_backgroundMatching");
		// A background pixel is sampled before the switch so a new model picture shows up as a
		// changed colour at the same point.
		Color before = background.sprite.texture.GetPixel(153, 252);
		// Category entries are matched by their text including leading spaces: four for a set,
		// twelve for its leaf.
		string shown = Run("click " + Left + "presentation/categoryOnOff", "click " + Left + "categoryPanel/남성", "click " + Left + "categoryPanel/    셔츠 코디",
			"click " + Left + "categoryPanel/            셔츠", "wait", "frames 10", "wait", "frames 10", "dump Simulation");
		Assert.Contains("currentCategoryName \"셔츠\"", shown);
		Assert.Contains("[layer] 셔츠 [image", shown);
		Assert.DoesNotContain("[layer] 셔츠 [image 4x4]", shown);
		// The new set has a drawn 셔츠 layer, an empty 바지 layer and no 블라우스 layer, so two layer
		// buttons and two model buttons are built.
		Assert.Contains("[layer] 바지 [image 4x4]", shown);
		Assert.DoesNotContain("[layer] 블라우스", shown);
		Assert.Equal(2, host.Resolve(Left + "buttonKeeper").transform.childCount);
		Assert.Equal(2, host.Resolve(Left + "modelButtonScroll/modelButtonKeeper").transform.childCount);
		Assert.NotEqual(before, background.sprite.texture.GetPixel(153, 252));
		Assert.Equal(2111, DataManager.Instance()._curProductID);

		// back to the first set, and out of the mode before its model pictures arrive
		shown = Run("frames 90", "click " + Left + "presentation/categoryOnOff", "click " + Left + "categoryPanel/여성", "click " + Left + "categoryPanel/    블라우스 코디", "click " + Left + "categoryPanel/            블라우스",
			"frames 1", "click Simulation/dpingsimulationBtn", "wait", "frames 10", "wait", "dump Simulation");
		// Model pictures arriving after simulation mode is back must throw nothing and leave the
		// background empty.
		Assert.DoesNotContain("Exception", shown);
		Assert.Contains("_backgroundMatching [image 4x4]", shown);
	}

	[Fact]
	public void FabricLeafListsItsFabrics()
	{
		// The fabric category on the right uses the same panel; there a four-space entry is
		// already a leaf.
		string shown = Run("scene Simulation", "wait", "frames 30", "wait", "click Simulation/_panelRight/FabricCategory/presentation/categoryOnOff",
			"click Simulation/_panelRight/FabricCategory/categoryPanel/    실크", "wait", "frames 10", "wait", "dump Simulation/_panelRight");
		Assert.Contains("currentCategoryName \"실크\"", shown);
		Assert.Equal(5, DataManager.Instance().ListFabricManaged.Count);
		Assert.All(DataManager.Instance().ListFabricManaged, f => Assert.EndsWith("실크", f._name));
		// Five fabrics load, each name ending in the leaf name, and each gets one FabricButton;
		// pieces of the split minus one counts the matches.
		Assert.Equal(5, shown.Split("FabricButton").Length - 1);
	}

	[Fact]
	public void TutorialShowsOnlyTheFirstTimeAcrossRuns()
	{
		// The first Flat visit shows the tutorial and the second in the same run does not.
		Assert.Contains("_tutorialFlat", Run("scene Flat", "frames 3", "dump Flat"));
		Assert.DoesNotContain("_tutorialFlat", Run("scene Flat", "frames 3", "dump Flat"));
		// a new run reads the kept settings again
		EngineHost.Reset();
		HostConsole.Setup();
		Assert.DoesNotContain("_tutorialFlat", Run("scene Flat", "frames 3", "dump Flat"));
	}
}
