/*
 * Checks the Simulation scene against the host's test server. On the left panel it covers the
 * product lists and the category tree; on the right it covers the layer and fabric lists. It also
 * covers how fabric, flip, mask, resize and delete presses change the simulated picture and
 * DataManager's state. A simulation is judged applied when one sampled pixel of the product view
 * equals one sampled pixel of a fabric thumbnail. Several tests race presses against pending
 * downloads, or stop the server mid-flow, to check that late or missing replies leave the view as
 * it was.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Simulation: products, layers, fabrics, and the flip button.</summary>
public class SimulationTests : AppTest
{
	/// <summary>
	/// These are path prefixes for host.Resolve. Fabric names the fabric buttons and is completed
	/// with an index such as [1].
	/// </summary>
	const string Sim = "Simulation/", Tree = Sim + "_panelLeft/ProductCategory/categoryPanel/", Fabric = Sim + "_panelRight/_parentList/FabricButton";

	/// <summary>
	/// Returns the first loaded object of type T found by FindObjectOfType, or null when there is
	/// none.
	/// </summary>
	static T Find<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	/// <summary>A pixel inside the first layer's area (in both row orders) of the picture at path.</summary>
	Color Px(string path)
	{
		return host.Resolve(path).GetComponent<Image>().sprite.texture.GetPixel(160, 252);
	}

	Color FabricColour(int i)
	{
		// Samples pixel (32, 32) of fabric i's thumbnail; Px's result is compared with it to tell
		// which fabric covers the product.
		return host.Resolve(Fabric + "[" + i + "]/Image").GetComponent<Image>().sprite.texture.GetPixel(32, 32);
	}

	FABRIC Layer0
	{
		// The fabric placed on the first layer; its _id and _original_id show what was simulated.
		get { return Find<UILayerPanel>().layerfabricList[0]; }
	}

	[Fact]
	public void OpeningShowsTheFirstProductWithItsLayersAFirstSimulationAndTheFlipButton()
	{
		string shown = Run("scene Simulation", "wait", "dump");
		DataManager dm = DataManager.Instance();
		Assert.Equal(new[] { "라운드 블라우스", "셔링 블라우스", "리본 블라우스" }, dm.ListProduct.ConvertAll(p => p._name));
		Assert.Equal(3, dm.ListProductBack.Count);
		Assert.Equal(new Vector3(145, -240, 0), host.Resolve(Sim + "_panelLeft/_parentList/ProductButton[1]").transform.localPosition);
		Assert.Equal(1111, Find<UISimulation>()._curProductID);
		Assert.Equal(new[] { 11111, 11112 }, dm.ListECTS.ConvertAll(e => e._id));
		Assert.Equal(new[] { 11211, 11212 }, dm.ListECTSBack.ConvertAll(e => e._id));
		Assert.Contains("LayerButton(Clone)1 [button]", shown);
		Assert.NotNull(dm.SimulURL);
		Assert.Contains("_imageProduct [image 306x504]", shown);
		Assert.Contains("FlipButton [button]", shown);
	}

	[Fact]
	public void TreeGroupsOpenAndCloseAndALeafListsItsFrontAndBackProducts()
	{
		Run("scene Simulation", "wait");
		RectTransform panel = (RectTransform)host.Resolve(Tree).transform;
		string toggle = "click " + Sim + "_panelLeft/ProductCategory/presentation/categoryOnOff";
		// Each open row adds 144 to the panel's height: two rows when closed, four once the group
		// opens.
		Assert.Equal(2 * 144, panel.sizeDelta.y);
		Run(toggle, "click " + Tree + "여성");
		Assert.Equal(4 * 144, panel.sizeDelta.y);
		// Leaf button names keep their leading spaces, so the paths must include them.
		Run("click " + Tree + "        원피스", "wait");
		DataManager dm = DataManager.Instance();
		Assert.Equal(new[] { "플레어 원피스", "셔츠 원피스" }, dm.ListProduct.ConvertAll(p => p._name));
		Assert.Equal(new[] { "플레어 원피스 뒤", "셔츠 원피스 뒤" }, dm.ListProductBack.ConvertAll(p => p._name));
		// Only the leaf's two products get buttons; none are left from the earlier list.
		Assert.Equal(2, host.Resolve(Sim + "_panelLeft/_parentList").GetComponentsInChildren<Button>().Length);
		Run(toggle, "click " + Tree + "여성");
		Assert.Equal(2 * 144, panel.sizeDelta.y);

		// a leaf of fewer products pressed before the first leaf's thumbnails arrive
		string shown = Run("click " + Tree + "여성", "click " + Tree + "        블라우스", toggle, "click " + Tree + "        원피스", "wait", "frames 5", "wait");
		Assert.DoesNotContain("Exception", shown);
		Assert.Equal(2, dm.ListProduct.Count);
	}

	[Fact]
	public void SideTapsOpenOnePanelAndCloseTheOther()
	{
		// A tap at x 10 near the left edge opens the left panel, and 30 frames let it slide.
		Run("scene Simulation", "wait", "pointer down 10 960", "pointer up 10 960", "frames 30");
		UISimulation sim = Find<UISimulation>();
		Assert.True(sim._panelLeft._isOpen);
		// A tap near the right edge opens the right panel and closes the left one.
		Run("pointer down 1040 960", "pointer up 1040 960", "frames 30");
		Assert.False(sim._panelLeft._isOpen);
		Assert.True(sim._panelRight._isOpen);
	}

	[Fact]
	public void AFailedSimulationDownloadKeepsThePictureAndSaysSo()
	{
		Run("scene Simulation", "wait");
		Sprite shown = host.Resolve(Sim + "ImageManager/Content/_mainView/_imageProduct").GetComponent<Image>().sprite;
		Run("click " + Fabric + "[1]");
		// the simulation's reply is in, then the server goes before its picture is fetched
		while (WWW.PendingCount > 0)
			System.Threading.Thread.Sleep(1);
		server.StopAsync().Wait();
		Assert.Contains("시뮬레이션 이미지를 불러오지 못했습니다.", Run("frames 5", "dump"));
		// The same sprite object must still be shown, and no Loading-tagged object may remain.
		Assert.Same(shown, host.Resolve(Sim + "ImageManager/Content/_mainView/_imageProduct").GetComponent<Image>().sprite);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Loading"));
	}

	[Fact]
	public void FabricPressSimulatesShownSideOnceAndSearchOpensServerUrl()
	{
		Run("scene Simulation", "wait", "click " + Fabric + "[1]", "wait");
		DataManager dm = DataManager.Instance();
		Assert.Equal(3102, Layer0._id);
		// Equal colours mean fabric 1, id 3102, now covers the first layer.
		Assert.True(Px(Sim + "ImageManager/Content/_mainView/_imageProduct") == FabricColour(1));
		string url = dm.SimulURL;
		// Pressing the fabric already applied must not produce a new simulation, so SimulURL is
		// unchanged.
		Run("click " + Fabric + "[1]", "wait");
		Assert.Equal(url, dm.SimulURL);

		string shown = Run("click " + Fabric + "[0]/Search", "wait");
		// Search on fabric 0 opens an image search for that fabric's media URL, fabric-3101,
		// escaped with Uri.EscapeDataString.
		Assert.Contains("OpenURL https://images.google.com/searchbyimage?image_url=" + System.Uri.EscapeDataString(DataManager.BaseURL + "/media/fabric-3101.png"), shown);
	}

	[Fact]
	public void FlipSimulatesBackWithAppliedFabricAndMaskRetriesThenToggles()
	{
		Run("scene Simulation", "wait", "click " + Fabric + "[2]", "wait", "click " + Sim + "FlipButton", "wait");
		string view = Sim + "ImageManager/Content/_mainView/";
		// After the flip, the front view is hidden and the back view carries fabric 2's colour.
		Assert.False(host.Resolve(view + "_imageProduct").activeSelf);
		Assert.True(Px(view + "_imageProductBack") == FabricColour(2));

		// the flip leaves the back's mask unloaded: the first press loads and shows it
		Run("click " + Sim + "_panelRight/_panelLayer/LayerMask", "wait");
		Assert.True(host.Resolve(view + "_imageMaskBack").activeSelf);
		Assert.NotEqual("clear", host.Resolve(view + "_imageMaskBack").GetComponent<Image>().sprite.name);
		// Once the mask is loaded, further presses toggle it off and on.
		Run("click " + Sim + "_panelRight/_panelLayer/LayerMask");
		Assert.False(host.Resolve(view + "_imageMaskBack").activeSelf);
		Run("click " + Sim + "_panelRight/_panelLayer/LayerMask");
		Assert.True(host.Resolve(view + "_imageMaskBack").activeSelf);
	}

	[Fact]
	public void ResizeIsRefusedBeforeAFabricThenStoresTheNewFabricId()
	{
		string shown = Run("scene Simulation", "wait", "click " + Sim + "_panelRight/_panelLayer/Small", "dump");
		Assert.Contains("원단 크기 확대 축소 하기전에 원단을 선택해야 합니다.", shown);
		Run("click Simulation/MessageBox/messageBoxObject/okButton", "click " + Fabric + "[1]", "wait");
		// Applying a fabric sets the size toggle to Original.
		Assert.True(host.Resolve(Sim + "_panelRight/_panelLayer/Original").GetComponent<Toggle>().isOn);
		string url = DataManager.Instance().SimulURL;
		Run("click " + Sim + "_panelRight/_panelLayer/Large", "wait");
		// A resize keeps 3102 as _original_id while _id moves to another fabric, giving a new
		// simulation URL.
		Assert.Equal(3102, Layer0._original_id);
		Assert.NotEqual(3102, Layer0._id);
		Assert.NotEqual(url, DataManager.Instance().SimulURL);
	}

	[Fact]
	public void DeleteRefusesTheAppliedFabricAndRemovesTheUsersOwn()
	{
		string png = System.IO.Path.Combine(EngineHost.DataPath, "own.png");
		System.IO.Directory.CreateDirectory(EngineHost.DataPath);
		// A 32x32 red PNG is written to be picked as the user's own fabric.
		System.IO.File.WriteAllBytes(png, Kit.Blank(32, 32, Color.red).EncodeToPNG());
		Run("scene Login", "type UserID test", "type Password test1234", "click Login/Login", "wait", "scene Simulation", "wait",
			"pick " + png, "click " + Sim + "_panelRight/AddFabric", "wait", "click Simulation/MessageBox/messageBoxObject/okButton");

		// The added fabric sits at index 0 and is applied first, so deleting it is refused.
		string shown = Run("click " + Fabric + "[0]", "wait", "click " + Fabric + "[0]/Delete", "dump");
		Assert.Contains("이 원단은 현재 시뮬레이션 되있는 원단이므로 삭제할 수 없습니다.", shown);
		// Once fabric 1 is applied, the user's own fabric may be deleted, behind a yes/no/cancel
		// question.
		shown = Run("click Simulation/MessageBox/messageBoxObject/okButton", "click " + Fabric + "[1]", "wait", "click " + Fabric + "[0]/Delete", "dump");
		Assert.Contains("message: \"1번 원단을 삭제하시겠습니까?\" [yes no cancel]", shown);
		shown = Run("click Simulation/MessageBox/messageBoxObject/yesButton", "wait", "dump");
		Assert.Contains("패턴 이미지 파일을 \\n 삭제하였습니다.", shown);
		// After the delete, no removable fabric remains and no Delete button is listed.
		Assert.DoesNotContain(DataManager.Instance().ListFabricManaged, f => f.isRemovable);
		Assert.DoesNotContain("Delete", shown);
	}

	[Fact]
	public void AutoSelectLayerIsKeptAndDecidesWhatLayersArrivalSelects()
	{
		// AutoSelectLayer is switched off, the simulation is cleared and the scene reloaded, to
		// check that the setting survives the reload.
		Run("scene Simulation", "wait", "click " + Sim + "Settings/AutoSelectLayer", "call UISimulation.ClearSimulation", "scene Simulation", "wait");
		Assert.False(host.Resolve(Sim + "Settings/AutoSelectLayer").GetComponent<Toggle>().isOn);
		// With the setting off, arriving layers leave both selection indices at -1 and the cursor
		// hidden.
		Assert.Equal(-1, Find<UILayerPanel>()._curSelectedLayer);
		Assert.Equal(-1, Find<UISimulation>()._curLayer);
		Assert.False(host.Resolve(Sim + "_panelRight/_panelLayer/scrollContent/_cursorObj").activeSelf);
		// with no layer chosen a resize is refused with its message
		Assert.Contains("원단 크기 확대 축소 하기전에 원단을 선택해야 합니다.", Run("click " + Sim + "_panelRight/_panelLayer/Small", "dump"));
	}

	[Fact]
	public void AFabricPressedBeforeAnyLayerGoesToTheLayerPressedNext()
	{
		Run("scene Simulation", "wait", "click " + Sim + "Settings/AutoSelectLayer", "call UISimulation.ClearSimulation", "scene Simulation", "wait");
		// Fabric 1 is pressed with no layer chosen, and pressing layer 0 afterwards must apply it
		// there.
		string shown = Run("click " + Fabric + "[1]", "wait", "click " + Sim + "_panelRight/_panelLayer/scrollContent/LayerButton(Clone)0", "wait");
		Assert.DoesNotContain("Exception", shown);
		Assert.Equal(3102, Layer0._id);
		Assert.True(Px(Sim + "ImageManager/Content/_mainView/_imageProduct") == FabricColour(1));
	}

	[Fact]
	public void ProductPageIsBuiltOnlyOnceBothListsArriveInEitherOrder()
	{
		Run("scene Simulation", "wait");
		foreach (string[] order in new[] { new[] { "RequestProductListBack 212", "RequestProductList 211" }, new[] { "RequestProductList 221", "RequestProductListBack 222" } })
		{
			GameObject first = host.Resolve(Sim + "_panelLeft/_parentList/ProductButton");
			Run("call DataManager." + order[0], "wait");
			// One list alone does not rebuild the page, so the old first button survives; Unity's
			// == reports a destroyed object as null once the second list arrives.
			Assert.True(first != null);
			Run("call DataManager." + order[1], "wait");
			Assert.True(first == null);
			Assert.Equal(2, host.Resolve(Sim + "_panelLeft/_parentList").GetComponentsInChildren<Button>().Length);
		}
	}

	[Fact]
	public void AStaleSimulationReplyIsDropped()
	{
		// Two fabric presses are made with no wait between them: the first reply is ignored as
		// stale, and fabric 2 ends up shown.
		string shown = Run("scene Simulation", "wait", "click " + Fabric + "[1]", "click " + Fabric + "[2]", "wait");
		Assert.Contains("예전 시뮬레이션 요청을 무시합니다.", shown);
		Assert.True(Px(Sim + "ImageManager/Content/_mainView/_imageProduct") == FabricColour(2));
	}
}
