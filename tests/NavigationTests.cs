/*
 * Covers fabric uploads from a picked file, moving between scenes with the main bar, popup menu,
 * back button and Escape, sliding side panels, and viewing helpers such as pinch zoom, the repeat
 * viewer and upload notices. Picture writes a PNG with a green ramp across its width into the data
 * folder, and Pixel reads one pixel back from a saved file. LogInToSimulation signs in against the
 * local server before opening Simulation. Uploads and logins need the wait command so server
 * replies are handled before the dump or assertions.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Fabric upload from a file, navigation, the viewing helpers.</summary>
public class NavigationTests : AppTest
{
	/// <summary>
	/// Presses the add-fabric button on the right panel; each upload test reuses it.
	/// </summary>
	const string Upload = "click _panelRight/AddFabric";

	/// <summary>A w x h PNG whose green rises left to right.</summary>
	string Picture(string name, int w, int h)
	{
		Texture2D tex = new Texture2D(w, h);
		Color[] pixels = new Color[w * h];
		for (int i = 0; i < pixels.Length; i++)
			pixels[i] = new Color(0.8f, (i % w) / (float)w, 0.2f);
		tex.SetPixels(pixels);
		Directory.CreateDirectory(EngineHost.DataPath);
		string path = Path.Combine(EngineHost.DataPath, name + ".png");
		File.WriteAllBytes(path, tex.EncodeToPNG());
		return path;
	}

	Transform At(string path)
	{
		return host.Resolve(path).transform;
	}

	void LogInToSimulation()
	{
		Run("scene Login", "type UserID test", "type Password test1234", "click Login/Login", "wait", "scene Simulation", "wait");
	}

	static Color32 Pixel(string file, int x, int y)
	{
		Texture2D tex = new Texture2D(2, 2);
		tex.LoadImage(File.ReadAllBytes(file));
		// GetPixels32 rows start at the bottom, so y counts up from the bottom edge.
		return tex.GetPixels32()[y * tex.width + x];
	}

	// ------------------------------------------------------------------ upload

	[Fact]
	public void AddFabricUploadsPickedFileScaledAndRefreshesList()
	{
		LogInToSimulation();
		// A 1500x300 picture is scaled to 1024 wide keeping its ratio: 300 × 1024 / 1500 = 204.8,
		// shown as 205.
		string shown = Run("pick " + Picture("wide", 1500, 300), Upload, "wait", "dump _panelRight/_parentList", "dump MessageBox");
		Assert.Contains("패턴 이미지 파일을 \\n 전송하였습니다.", shown);
		Assert.Contains("[image 1024x205]", shown);
		// The upload joins the fabric list under the file's name and is marked removable.
		Assert.Contains(DataManager.Instance().ListFabricManaged, f => f._name == "wide" && f.isRemovable);
	}

	[Fact]
	public void AddFabricLoggedOutAsksToLogInAndYesOpensLogin()
	{
		// Without a login the upload asks to log in; the picked file is kept and yes opens Login.
		string shown = Run("scene Simulation", "wait", "pick " + Picture("p", 8, 8), Upload, "dump MessageBox",
			"click MessageBox/messageBoxObject/yesButton", "frames 2");
		Assert.Contains("먼저 로그인 후 사용해주세요.", shown);
		Assert.NotNull(EngineHost.PickedFile);
		Assert.Equal("Login", GameObject.FindGameObjectWithTag("Canvas").name);
	}

	[Fact]
	public void FourthOwnUploadIsRefusedWithThreePatternMessage()
	{
		LogInToSimulation();
		string file = Picture("p", 8, 8);
		// Three uploads fill the limit, so the fourth is refused and the removable count stays at
		// 3.
		for (int i = 0; i < 3; i++)
			Run("pick " + file, Upload, "wait");
		string shown = Run("pick " + file, Upload, "wait", "dump MessageBox");
		Assert.Contains("파일 전송 실패. \\n패턴 이미지는 최대 3개까지 업로드할 수 있습니다.", shown);
		Assert.Equal(3, DataManager.Instance().ListFabricManaged.Count(f => f.isRemovable));
	}

	// ------------------------------------------------------------------ navigation

	[Fact]
	public void MainBarChangesSceneAndLightsItAndBackSkipsCamera()
	{
		// Back from Flat skips Camera and returns to Simulation, so only that main-bar light is
		// on.
		Run("scene Title", "click MainBar/SIMULATION", "wait", "click MainBar/CAMERA", "click Camera/Next",
			"click Flat/Back", "wait");
		Assert.Equal(SceneChanger.SCENE.SIMULATION, SceneChanger._curScene);
		Assert.True(At("Simulation/MainBar/SIMULATION/On").gameObject.activeSelf);
		Assert.False(At("Simulation/MainBar/CAMERA/On").gameObject.activeSelf);
	}

	[Fact]
	public void CurrentSceneButtonStaysAndPopupMenuGoesByNameAndBack()
	{
		// Pressing the current scene's button adds no history, so only Title is on the stack after
		// moving on.
		Run("scene Title", "click MainBar/TITLE", "click Title/PopupMenu/TITLE", "click Title/PopupMenu/SIMULATION", "wait");
		Assert.Equal(SceneChanger.SCENE.SIMULATION, SceneChanger._curScene);
		Assert.Equal(new[] { SceneChanger.SCENE.TITLE }, SceneChanger.Instance()._stackPrevScene.ToArray());
		Run("click Simulation/Back");
		Assert.Equal("Title", GameObject.FindGameObjectWithTag("Canvas").name);
	}

	[Fact]
	public void BackIsOffUnderWebViewAndKeepsCameraWithNothingBelow()
	{
		// Back does nothing while the web view is shown; once it is closed, Back returns to Camera
		// because nothing lies below it.
		Run("scene Camera", "click Camera/Next", "call ImageSearchModule.ShowWebView http://127.0.0.1/x", "click Flat/Back");
		Assert.Equal(SceneChanger.SCENE.FLAT, SceneChanger._curScene);
		Run("call ImageSearchModule.OnClickClose", "click Flat/Back");
		Assert.Equal(SceneChanger.SCENE.CAMERA, SceneChanger._curScene);
	}

	[Fact]
	public void EscapeAsksToQuitAndQuitsOnlyOnYes()
	{
		// Answering no keeps the app running, so no Quit is printed.
		string no = Run("scene Login", "key Escape", "dump MessageBox", "click MessageBox/messageBoxObject/noButton");
		Assert.Contains("어플리케이션을 종료하시겠습니까?", no);
		Assert.DoesNotContain("Quit", no);
		Assert.Contains("Quit", Run("key Escape", "click MessageBox/messageBoxObject/yesButton"));
	}

	[Fact]
	public void SideTapSlidesPanelOpenAndShutClosingItsChild()
	{
		Run("scene Simulation", "wait");
		UIPanelMove child = At("Simulation/_panelRight/Category/ScrollView").GetComponent<UIPanelMove>();
		UIImageClickHandle handle = At("Simulation/_panelRightButton").GetComponent<UIImageClickHandle>();
		// A tap on the right side strip slides the panel to x 270 within 20 frames, shows its tag
		// buttons and lights the handle.
		string open = Run("pointer down 1000 960 Simulation/SideRight", "frames 20", "dump Simulation/_panelRight");
		Assert.Equal(270, At("Simulation/_panelRight").localPosition.x);
		Assert.Contains("_parentTagButton", open);
		Assert.Same(handle.onImage, handle.GetComponent<Image>().sprite);
		// The child list is opened so the closing slide to 810 must also close it and swap the
		// handle to offImage.
		child.Open();
		string shut = Run("pointer down 1000 960 Simulation/SideRight", "frames 20", "dump Simulation/_panelRight");
		Assert.Equal(810, At("Simulation/_panelRight").localPosition.x);
		Assert.DoesNotContain("_parentTagButton", shut);
		Assert.False(child._isOpen);
		Assert.Same(handle.offImage, handle.GetComponent<Image>().sprite);
	}

	// ------------------------------------------------------------------ viewing helpers

	[Fact]
	public void PinchZoomsPatternBetweenItsBounds()
	{
		// Two equal pinches reach 2.00x. A huge spread is capped at 10.00x, and a huge squeeze
		// stops at scale 0.1, where the text is blank.
		string shown = Run("scene PatternView", "touch 300 900 700 900 108 0", "touch 300 900 700 900 108 0", "dump PatternView/ScrollView");
		Assert.Contains("zoomScaleText \"2.00x\"", shown);
		Assert.Contains("zoomScaleText \"10.00x\"", Run("touch 300 900 5000 900 4690 0", "dump PatternView/ScrollView"));
		Assert.Contains("zoomScaleText \"\"", Run("touch 300 900 700 900 -5000 0", "dump PatternView/ScrollView"));
		Assert.Equal(0.1f, At("PatternView/ScrollView/Content").localScale.x, 3);
	}

	[Fact]
	public void SimulationZoomsBetweenOneAndFourAndSwipesOpenPanels()
	{
		Run("scene Simulation", "wait");
		// a pinch: the first finger goes down, the second spreads, then they lift
		string zoomed = Run("pointer down 300 900", "touch 300 900 5000 900 4690 0", "dump Simulation").Split("touch")[1];
		Assert.Contains("zoomScaleText \"4.00x\"", zoomed);
		Assert.DoesNotContain("ImageCover", zoomed);
		// Squeezing back restores the cover, which then takes the swipes.
		Assert.Contains("ImageCover", Run("touch 300 900 700 900 -5000 0", "pointer up 300 900", "dump Simulation"));
		UISimulation sim = UISimulation.control;
		string cover = " Simulation/ImageManager/Content/ImageCover";
		// A right-to-left swipe on the cover opens the right panel; two left-to-right swipes close
		// it and then open the left.
		Run("pointer down 800 960" + cover, "pointer up 200 960");
		Assert.True(sim._panelRight._isOpen);
		Run("pointer down 200 960" + cover, "pointer up 800 960", "pointer down 200 960" + cover, "pointer up 800 960");
		Assert.False(sim._panelRight._isOpen);
		Assert.True(sim._panelLeft._isOpen);
		// a pinch begun on the picture is no swipe when the fingers lift
		Run("pointer down 800 960" + cover, "touch 300 900 700 900 100 0", "pointer up 200 960");
		Assert.True(sim._panelLeft._isOpen);
	}

	[Fact]
	public void RepeatViewerFitsQuadAndSpriteFollowsAndCopiesEachSecond()
	{
		string file = Picture("tile", 450, 300);
		Run("pick " + file, "scene RepeatViewer", "frames 20");
		// A 450x300 tile gives a quad and template scaled 2 by 3 and a sprite scaled 1.1 by 2.4.
		Assert.Equal(new Vector3(2, 3, 1), At("RepeatViewer/PatternQuad").localScale);
		Assert.Equal(new Vector3(2, 3, 1), At("RepeatViewer/TemplateFound").localScale);
		Assert.Equal(1.1f, At("RepeatViewer/PatternSprite").localScale.x, 3);
		Assert.Equal(2.4f, At("RepeatViewer/PatternSprite").localScale.y, 3);
		string copy = Path.Combine(EngineHost.DataPath, "copy.png");
		Run("save RepeatViewer/Scissor " + copy);
		// Before the quad moves, the scissor copy is white at 400,10.
		Assert.Equal(new Color32(255, 255, 255, 255), Pixel(copy, 400, 10));
		At("RepeatViewer/PatternQuad").localPosition = new Vector3(100, 50, 0);
		Run("frames 15", "save RepeatViewer/Scissor " + copy);
		// After the move and 15 more frames, the copy matches the source pixel and the cursor
		// follows the quad.
		Assert.Equal(Pixel(file, 400, 10), Pixel(copy, 400, 10));
		Assert.Equal(At("RepeatViewer/PatternQuad").position, At("RepeatViewer/Cursor").position);
	}

	[Fact]
	public void TitleButtonEffectDimsItsImages()
	{
		Run("scene Title", "click Title/ButtonEffect");
		// Clicking dims both of the effect's images to half alpha.
		Assert.Equal(0.5f, At("Title/ButtonEffect/Left").GetComponent<RawImage>().color.a);
		Assert.Equal(0.5f, At("Title/ButtonEffect/Right").GetComponent<RawImage>().color.a);
	}

	[Fact]
	public void UploadNoticeGoesWhenItsStateEndsAndReshownBoxComesToFront()
	{
		// This _exString, set before Simulation loads, makes it show the upload notice, which
		// leaves once the animator exits its state.
		SceneChanger.Instance()._exString = "FabricMore,Update";
		Assert.Contains("UploadNotify", Run("scene Simulation", "wait", "dump Simulation"));
		Assert.DoesNotContain("UploadNotify", Run("call Animator.ExitState", "dump Simulation"));
		Transform box = At("Simulation/MessageBox");
		// A message box pushed to the back comes to the front again when Simulation is shown
		// again.
		box.SetAsFirstSibling();
		Run("click MainBar/TITLE", "click MainBar/SIMULATION", "wait");
		Assert.Equal(box.parent.childCount - 1, box.GetSiblingIndex());
	}
}
