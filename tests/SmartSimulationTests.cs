/*
 * Runs the smart-simulation flow. A photo is picked from the smart camera's gallery and becomes
 * the background, and the first product's simulated garment is laid over it as a cloth of an upper
 * and a lower image. Open must run first in each test, since it fills the controler and cloth
 * fields that the helpers and assertions read. Panel mode buttons decide whether pointer drags
 * move, rotate, resize or bend the garment, and reset undoes them.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Smart simulation: SmartSimulation, ImageControler, PanelControl, TwoImageWarpModule, MakeTwoRawImageWarp, MidSet, GuideLine, PointController.</summary>
public class SmartSimulationTests : AppTest
{
	const string Control = "SmartSimulation/imageControl/";
	const string Panel = Control + "panelControl/";

	/// <summary>
	/// Set by Open: the image controller and the warped cloth on its unit.
	/// </summary>
	ImageControler controler;
	MakeTwoRawImageWarp cloth;

	/// <summary>A landscape photo picked in the smart camera's gallery, handed on to smart simulation, which simulates the first product.</summary>
	void Open()
	{
		// A fresh 400x300 texture, wider than it is high, so the upright turn can be seen.
		Texture2D photo = new Texture2D(400, 300);
		string file = Path.Combine(EngineHost.DataPath, "photo.png");
		Directory.CreateDirectory(EngineHost.DataPath);
		File.WriteAllBytes(file, photo.EncodeToPNG());
		// The waits and frames let the picked photo load, the scene change happen and the first
		// simulation arrive.
		Run("pick " + file, "scene SmartCamera", "click SmartCamera/Gallery", "wait", "frames 5", "wait");
		controler = Object.FindObjectOfType<ImageControler>();
		cloth = controler.imageUnit.cloth;
	}

	Transform Unit
	{
		get { return controler.imageUnit.transform; }
	}

	void Drag(float x, float y, float dx, float dy)
	{
		Run($"pointer down {x} {y}", $"pointer drag {x + dx} {y + dy}", $"pointer up {x + dx} {y + dy}");
	}

	[Fact]
	public void PhotoBecomesTheBackgroundAndTheSimulatedClothIsCutToItsBounds()
	{
		Open();
		RawImage background = host.Resolve("SmartSimulation/ImageManager/Content/_mainView/BackgroundImage").GetComponent<RawImage>();
		// turned upright, fitted to its 1080x1920 box by height
		Assert.Equal(new Vector2(300, 400), new Vector2(background.texture.width, background.texture.height));
		Assert.Equal(new Vector2(1440, 1920), background.rectTransform.sizeDelta);
		Assert.True(UISimulation.control == null);
		Sprite product = host.Resolve("SmartSimulation/ImageManager/Content/_mainView/_imageProduct").GetComponent<Image>().sprite;
		Assert.True(product == null || product.name == "clear");
		Assert.Contains("ProductButton", Run("dump SmartSimulation/_panelLeft"));
		Assert.Contains("LayerButton", Run("dump SmartSimulation/_panelRight"));

		// the garment is the cloth-only picture between its bounds, fitted to the 640x640 box
		DataManager dm = DataManager.Instance();
		Texture2D full = new Texture2D(2, 2);
		// The cloth-only picture is fetched directly from the test server to compare against.
		full.LoadImage(new System.Net.Http.HttpClient().GetByteArrayAsync(url + dm.SimulOnlyColthURL).Result);
		Texture2D garment = cloth.GetTexture2D();
		// The bounds are inclusive, hence the +1 on each axis.
		Assert.Equal(new Vector2(dm.right - dm.left + 1, dm.bottom - dm.top + 1), new Vector2(garment.width, garment.height));
		Assert.Equal(640, ((RectTransform)cloth.transform).sizeDelta.x);
		for (int y = 0; y < garment.height; y += 37)
			for (int x = 0; x < garment.width; x += 29)
				Assert.Equal(full.GetPixel(dm.left + x, full.height - 1 - dm.bottom + y), garment.GetPixel(x, y));
		Assert.NotNull(cloth.upperImage.texture);
		Assert.NotNull(cloth.lowerImage.texture);
	}

	[Fact]
	public void ModeButtonsSelectOneModeAndASecondPressClearsAll()
	{
		Open();
		PanelControl panel = controler.panelControl;
		// move is on from the start
		Assert.True(controler.IsMove);
		// An active mode's button shows the off sprite.
		Assert.Same(panel.off, panel.move.image.sprite);
		Run("click " + Panel + "rotate");
		Assert.True(controler.IsRotate && !controler.IsMove && !controler.IsResize && !controler.IsEdgeEdit);
		Assert.Same(panel.off, panel.rotate.image.sprite);
		Assert.Same(panel.on, panel.move.image.sprite);
		// Pressing the active mode again clears all modes rather than returning to move.
		Run("click " + Panel + "rotate");
		Assert.False(controler.IsRotate || controler.IsMove);
		Assert.Same(panel.on, panel.rotate.image.sprite);
		// the switch turns the controls off
		Run("click " + Panel + "onOff");
		Assert.False(panel.move.interactable);
		Assert.False(controler.GetComponent<Image>().raycastTarget);
	}

	[Fact]
	public void DragsMoveAtHalfSpeedRotateBySideAndResizePerAxis()
	{
		Open();
		Drag(700, 1300, 40, -20);
		// Moves go at half speed: a 40, -20 drag moves the unit 20, -10.
		Assert.Equal(new Vector3(20, -10, 0), Unit.localPosition);

		Run("click " + Panel + "rotate");
		Drag(700, 1300, 50, 0);
		// The unit turns one degree per 10 pixels, with the sign set by the side of the press. 50
		// pixels right above the centre gives -5 (355), and 100 pixels right below it adds 10,
		// giving 5.
		Assert.Equal(355f, Unit.localEulerAngles.z, 2);
		Drag(700, 600, 100, 0);
		Assert.Equal(5f, Unit.localEulerAngles.z, 2);

		Run("click " + Panel + "resize");
		Drag(700, 600, 60, 30);
		// Each axis grows by its drag over 300: 60 gives 0.2 and 30 gives 0.1.
		Assert.Equal(new Vector3(1.2f, 1.1f, 1f), Unit.localScale);
		// a step that takes an axis to 0.3 or below is dropped whole
		Drag(700, 600, -300, 60);
		Assert.Equal(new Vector3(1.2f, 1.1f, 1f), Unit.localScale);

		Run("click " + Panel + "reset");
		Assert.Equal(Vector3.zero, Unit.localPosition);
		Assert.Equal(Vector2.one, (Vector2)Unit.localScale);
	}

	[Fact]
	public void EdgeEditBendsTheGarmentAtItsPointsAndResetPutsThemBack()
	{
		Open();
		Transform leftTop = cloth.edgePoints[0];
		Assert.False(leftTop.gameObject.activeInHierarchy);
		Run("click " + Panel + "edgeedit", "frames 1");
		Assert.True(leftTop.gameObject.activeInHierarchy);
		Vector3 start = leftTop.position;
		int upperWidth = cloth.upperImage.texture.width;
		// Kept to show that a top-corner drag leaves the lower half's width alone.
		Texture2D lower = (Texture2D)cloth.lowerImage.texture;

		Drag(start.x, start.y, -60, 30);
		Run("frames 1");
		// The top-left edge point follows the drag pixel for pixel.
		Assert.Equal(start + new Vector3(-60, 30, 0), leftTop.position);
		Assert.True(cloth.upperImage.texture.width > upperWidth);
		Assert.Equal(lower.width, cloth.lowerImage.texture.width);
		Assert.True(cloth.GetTexture2D().width > lower.width);

		Run("click " + Panel + "reset");
		Assert.Equal(start, leftTop.position);
		Assert.Equal(upperWidth, cloth.upperImage.texture.width);
	}

	[Fact]
	public void MidSetShowsTheGarmentAndTheGuideLineSetsItsMiddle()
	{
		Open();
		Run("click " + Panel + "midSet");
		RawImage shown = host.Resolve("SmartSimulation/midset/clothUI").GetComponent<RawImage>();
		Assert.Equal(cloth.GetTexture2D().width, shown.texture.width);
		int height = shown.texture.height;
		// the guide line runs from the garment's top (y 0) to its bottom (y -1073)
		Drag(540, 1496, 0, -536);
		Run("click SmartSimulation/midset/confirm");
		// For example, a garment 500 high gives (int)(536 / 1073 × 500) = 249.
		int mid = (int)(536f / 1073 * height);
		Assert.Equal(mid, DataManager.Instance().midSetMidPos);
		Assert.Equal(mid, cloth.ClothMiddle);
		Assert.False(shown.gameObject.activeInHierarchy);
		// The middle edge point sits between edge points 0 and 4, at the same share of the height
		// as mid.
		Assert.Equal(cloth.edgePoints[0].localPosition.y - (float)mid / height * (cloth.edgePoints[0].localPosition.y - cloth.edgePoints[4].localPosition.y), cloth.edgePoints[2].localPosition.y, 2);
	}

	[Fact]
	public void AFailedGarmentDownloadKeepsTheGarmentAndSaysSo()
	{
		Open();
		Texture2D garment = cloth.GetTexture2D();
		Run("click SmartSimulation/_panelRight/_parentList/FabricButton[1]");
		// the simulation's reply is in, then the server goes before the garment picture is fetched
		while (WWW.PendingCount > 0)
			System.Threading.Thread.Sleep(1);
		server.StopAsync().Wait();
		Assert.Contains("시뮬레이션 이미지를 불러오지 못했습니다.", Run("frames 5", "dump"));
		// The garment keeps its old width.
		Assert.Equal(garment.width, cloth.GetTexture2D().width);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Loading"));
	}

	[Fact]
	public void LeavingAsksFirst()
	{
		Open();
		Assert.Contains("스마트 시뮬레이션을 종료하시겠습니까?", Run("click SmartSimulation/MainBar/TITLE", "dump"));
		Run("click MessageBox/messageBoxObject/noButton");
		// No keeps the SmartSimulation canvas, and yes returns to Title after two frames.
		Assert.Equal("SmartSimulation", GameObject.FindGameObjectWithTag("Canvas").name);
		Run("click SmartSimulation/MainBar/TITLE", "click MessageBox/messageBoxObject/yesButton", "frames 2");
		Assert.Equal("Title", GameObject.FindGameObjectWithTag("Canvas").name);
	}
}
