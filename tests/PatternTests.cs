/*
 * Drives the pattern flow end to end through text commands. A synthetic picture is written as a
 * PNG and picked, then the Camera, Flat, Clip and Stretch scenes, or the single Editor scene, are
 * stepped through by clicks and pointer drags. Handle positions are read from GrabPoint objects in
 * world units and turned back into screen pixels for drags, so P and S must agree with the
 * camera's scale. Textures left in DataManager after each Next are checked against sizes derived
 * from the handles, and each Back must restore the handles as they were.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Flattening, clipping, repeat detection, the editor and Stretch.</summary>
public class PatternTests : AppTest
{
	/// <summary>Writes a w x h picture, colour at(x, y), and picks it as the shot.</summary>
	void Pick(int w, int h, Func<int, int, Color32> at)
	{
		// Pixels are stored row-major from y 0, and SetPixels32 treats row 0 as the texture's
		// bottom row, so at(x, 0) colours the bottom edge.
		Color32[] px = new Color32[w * h];
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				px[y * w + x] = at(x, y);
		Texture2D tex = new Texture2D(w, h);
		tex.SetPixels32(px);
		// The data folder may not exist yet in a fresh host, so it is created before the PNG is
		// written into it.
		Directory.CreateDirectory(EngineHost.DataPath);
		string file = Path.Combine(EngineHost.DataPath, "shot.png");
		File.WriteAllBytes(file, tex.EncodeToPNG());
		Run("pick " + file);
	}

	/// <summary>600x800, repeating every 100 pixels: a bar, a block and a disc on a plain ground.</summary>
	void PickTiles()
	{
		Pick(600, 800, (x, y) =>
		{
			// Each pixel is coloured by its place inside its 100-pixel tile, so the picture
			// repeats 6 times across and 8 times down.
			int tx = x % 100, ty = y % 100;
			// The disc (squared distance under 100 around 25, 70) is tested first and wins over
			// the block and bar where they overlap. For example, pixel (125, 170) has tx 25 and ty
			// 70, distance 0, so v is 140 and the colour is (140, 140, 115).
			byte v = (byte)((tx - 25) * (tx - 25) + (ty - 70) * (ty - 70) < 100 ? 140 : tx >= 50 && tx < 70 && ty >= 40 && ty < 90 ? 90 : tx >= 20 && tx < 60 && ty >= 10 && ty < 30 ? 30 : 200);
			return new Color32(v, v, (byte)(255 - v), 255);
		});
	}

	// the handle with this id on the active grab view
	static Vector3 P(int id) => UnityEngine.Object.FindObjectsOfType<GrabPoint>().First(p => p._id == id).transform.position;

	// screen point over a world point (Camera.main: 10 units over 1920 pixels)
	static string S(Vector3 w) => Math.Round(w.x * 192 + 540) + " " + Math.Round(w.y * 192 + 960);

	/// <summary>
	/// from is a world point converted by S, e.g. (2.39, 1.195) becomes screen 999 1189, while to
	/// is already in screen pixels.
	/// </summary>
	void Drag(Vector3 from, string to)
	{
		Run("pointer down " + S(from), "pointer drag " + to, "pointer up " + to);
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		Assert.True(Vector2.Distance(expected, actual) < tolerance, expected + " vs " + actual);
	}

	static string Scene => SceneManager.GetActiveScene().name;

	void OpenClip()
	{
		PickTiles();
		// Camera's Next opens Flat and Flat's Next opens Clip, each given a frame for the scene
		// load.
		Run("scene Camera", "click Camera/Next", "frames 1", "click Flat/Next", "frames 1");
		Assert.Equal("Clip", Scene);
	}

	[Fact]
	public void FlatCapsThePictureFlattensTheQuadUnderTheHandlesAndKeepsThem()
	{
		// A 2400x1200 gradient: red rises with x to 255 at x 2399 and green rises with y, so a
		// pixel's colour tells where in the picture it came from.
		Pick(2400, 1200, (x, y) => new Color32((byte)(x * 255 / 2399), (byte)(y * 255 / 1199), 0, 255));
		Run("scene Camera", "click Camera/Next", "frames 1");
		// The renderer is capped at 2048x1024, while the handles sit at the quad's corners, 4.78
		// by 2.39 units.
		Assert.Contains("Quad @(0, 0, 0) [renderer 2048x1024]", Run("dump _objFlatPattern"));
		Near(new Vector3(-2.39f, 1.195f), P(0));
		Near(new Vector3(2.39f, -1.195f), P(3));

		Drag(P(0), "300 1100");
		Vector3 p0 = P(0);
		// Screen 300 1100 is world (-1.25, 0.729): (300 - 540) / 192 and (1100 - 960) / 192.
		Near(new Vector3(-1.25f, 0.729f), p0);
		// The expected width averages the dragged top edge with the untouched 4.78-unit bottom
		// edge and scales by 2048 pixels per 4.78 units. With no handle moved this gives exactly
		// 2048; the height does the same with the left edge against 2.39 and 1024.
		float width = (Vector3.Distance(p0, P(1)) + 4.78f) / 2 / 4.78f * 2048;
		float height = (Vector3.Distance(p0, P(2)) + 2.39f) / 2 / 2.39f * 1024;
		Run("click Flat/Next", "frames 1");

		Assert.Equal("Clip", Scene);
		Texture2D flat = DataManager.Instance().FlatedTexture;
		Assert.Equal((int)width, flat.width);
		Assert.Equal((int)height, flat.height);
		Assert.Contains("Quad @(0, 0, 0) [renderer " + flat.width + "x" + flat.height + "]", Run("dump _objClipPattern"));
		// the top-left corner comes from under handle 0, the bottom-right from the picture's corner
		Color top = flat.GetPixel(0, flat.height - 1), bottom = flat.GetPixel(flat.width - 1, 0);
		// The flat texture's top-left pixel must carry the colour found under handle 0. For p0.x
		// -1.25, red is (-1.25 + 2.39) / 4.78, about 0.24, and green is (0.729 + 1.195) / 2.39,
		// about 0.80, each within 0.02.
		Assert.InRange(top.r, (p0.x + 2.39f) / 4.78f - 0.02f, (p0.x + 2.39f) / 4.78f + 0.02f);
		Assert.InRange(top.g, (p0.y + 1.195f) / 2.39f - 0.02f, (p0.y + 1.195f) / 2.39f + 0.02f);
		// The bottom-right pixel maps to the picture's own corner at x 2399, y 0: full red and no
		// green.
		Assert.True(bottom.r > 0.97f && bottom.g < 0.03f, bottom.ToString());

		Run("click Clip/Back", "frames 1");
		Assert.Equal("Flat", Scene);
		Near(p0, P(0), 0.001f);
	}

	[Fact]
	public void HandleStaysInsideItsRectAndOnItsSideOfItsNeighbours()
	{
		PickTiles();
		Run("scene Camera", "click Camera/Next", "frames 1");
		// Screen 1200 1900 is world (3.44, 4.90), outside the quad. The handle is held at the
		// corner 2.39 across and 3.187 up, where 3.187 is half of 4.78 × 800 / 600.
		Drag(P(1), "1200 1900");
		Near(new Vector3(2.39f, 3.187f), P(1));
		Drag(P(2), "-50 -50");
		Near(new Vector3(-2.39f, -3.187f), P(2));
		// Screen 1000 400 is world (2.40, -2.92), past both neighbours, yet the handle must stay
		// left of handle 1 and above handle 2.
		Drag(P(0), "1000 400");
		Assert.True(P(0).x < P(1).x && P(0).y > P(2).y, P(0).ToString());
	}

	[Fact]
	public void RepeatsFoundAsCellsTheSliderPlacesTheFrameAndHandlesSnap()
	{
		OpenClip();
		Run("click ClipGuide", "frames 40");
		var boxes = MatchTemplateButton.boxFound;
		// RepeatFound holds four corners per found box.
		Assert.Equal(DataManager.Instance().RepeatFound.Count / 4, boxes.Count);
		// The tiled picture holds 48 whole repeats, so at least 20 must be found.
		Assert.True(boxes.Count >= 20, boxes.Count.ToString());
		string guide = Run("dump ClipGuide");
		Assert.Contains("BoxCount \"" + boxes.Count + "개\"", guide);
		Assert.Contains("sourceOut [image 60x60]", guide);
		// every box is one repeat (100 of 600 pixels across a quad 4.78 wide)
		foreach (var box in boxes)
		{
			// One repeat is 100 of 600 pixels, about 0.797 units, on both axes because the quad
			// keeps the picture's aspect.
			Assert.InRange(box.point[1].x - box.point[0].x, 0.75f, 0.85f);
			Assert.InRange(box.point[0].y - box.point[2].y, 0.75f, 0.85f);
		}
		GameObject found = host.Resolve("_objClipPattern/TemplateFound");
		Assert.True(found.activeSelf && DataManager.Instance().RepeatFoundIsON);
		// The overlay shares the quad's scale so its boxes line up with the picture.
		Assert.Equal(host.Resolve("_objClipPattern/Quad").transform.localScale, found.transform.localScale);

		// The press falls 3 / (count - 1) of the way along a 1000-pixel span from x 40, picking
		// the fourth box, which is shown 1-based as 4. With 48 boxes, integer division puts it at
		// x 103.
		Run("pointer down " + (40 + 1000 * 3 / (boxes.Count - 1)) + " 60 ClipGuide/boxGuideSlider", "pointer up 0 0");
		Assert.Contains("BoxIndex \"4\"", Run("dump ClipGuide"));
		for (int i = 0; i < 4; i++)
			Near(boxes[3].point[i], P(i), 0.001f);

		// dragged near the repeat below it, the corner lands on that repeat
		Vector3 below = P(3) + new Vector3(0, -0.8f, 0);
		// The release point is 0.15 and 0.1 units off the repeat below, yet the corner must land
		// exactly on a found point within 0.1 of it.
		Drag(P(3), S(below + new Vector3(0.15f, 0.1f, 0)));
		Assert.Contains(DataManager.Instance().RepeatFound, r => Vector2.Distance(r, P(3)) < 0.001f);
		Near(below, P(3), 0.1f);

		Run("click ClipGuide");
		Assert.False(found.activeSelf || DataManager.Instance().RepeatFoundIsON);
	}

	[Fact]
	public void DragModeMovesTheWholeFrameInsideItsRectAndNextCrops()
	{
		OpenClip();
		Drag(P(0), "300 1300");
		Drag(P(3), "800 700");
		// In drag mode the frame is an axis-aligned rectangle, so handle 1 takes handle 3's x and
		// handle 0's y.
		Run("click Clip/DragState");
		Vector3[] before = Enumerable.Range(0, 4).Select(P).ToArray();
		Near(new Vector3(P(3).x, P(0).y), P(1), 0.001f);

		// A 20-pixel move right and down shifts every handle by 20 / 192 units, about 0.104, with
		// y falling.
		Run("pointer down 540 960", "pointer drag 560 940", "pointer up 560 940");
		for (int i = 0; i < 4; i++)
			Near(before[i] + new Vector3(20 / 192f, -20 / 192f), P(i), 0.002f);
		// A far drag toward the bottom-right is stopped at the quad's edge without changing the
		// frame's width.
		Run("pointer down 540 960", "pointer drag 1070 10", "pointer up 1070 10");
		Near(new Vector3(2.38f, -3.187f), P(3));
		Assert.Equal(P(3).x - P(0).x, before[3].x - before[0].x, 3);

		Vector3[] clip = Enumerable.Range(0, 4).Select(P).ToArray();
		Run("click Clip/Next", "frames 1");
		Assert.Equal("Stretch", Scene);
		Texture2D cut = DataManager.Instance().ClipedTexture;
		// The cropped width is the frame's share of the quad's 4.78 units times the picture's 600
		// pixels, so a frame 0.797 wide gives 100.
		Assert.Equal((int)((clip[1].x - clip[0].x) / 4.78f * 600), cut.width);
		// The height uses the quad's 6.373-unit height against 800 pixels, allowing 1.5 pixels
		// either way.
		Assert.InRange(cut.height - (clip[0].y - clip[2].y) / 6.373f * 800, -1.5f, 1.5f);

		Run("click Stretch/Back", "frames 1");
		Assert.Equal("Clip", Scene);
		for (int i = 0; i < 4; i++)
			Near(clip[i], P(i), 0.001f);
	}

	[Fact]
	public void StretchSavesUploadsAndOpensSimulationOnTheFabrics()
	{
		// Logging in first makes Save offer the upload question before the simulation question.
		Run("scene Login", "type UserID test", "type Password test1234", "click Login/Login", "wait");
		OpenClip();
		Run("click Clip/Next", "frames 1");
		// With the frame untouched, the size text keeps the picture's 3:4 ratio.
		Assert.Contains("PatternSizeText \"9.52 X 12.70\"", Run("dump"));

		string saved = Run("click Stretch/Save");
		Assert.Contains("Alert [이미지가 저장되었습니다.] /IxteVex/IxteVexPattern/IxteVexPattern_", saved);
		Assert.Single(Directory.GetFiles(Path.Combine(NativeToolkit.GalleryPath, "IxteVex", "IxteVexPattern")));
		Assert.Contains("message: \"원단을 서버에 업로드 하시겠습니까?\"", Run("dump"));
		// Yes to the upload question leads to the question about going straight to simulation.
		Assert.Contains("message: \"시뮬레이션창으로 바로 이동하시겠습니까?\"", Run("click MessageBox/messageBoxObject/yesButton", "wait", "dump"));

		string sim = Run("click MessageBox/messageBoxObject/yesButton", "wait", "frames 5", "dump");
		Assert.Equal("Simulation", Scene);
		// The whole 600x800 picture arrives in Simulation as a fabric image with a Delete button.
		Assert.Contains("Image [image 600x800]\n        Delete [button]", sim.Replace("\r", ""));
		UISimulation simulation = UnityEngine.Object.FindObjectOfType<UISimulation>();
		Assert.True(simulation._panelRight._isOpen && simulation.Tutorial_ImageSearch.activeSelf);
		Assert.Equal("", SceneChanger.Instance()._exString);
	}

	[Fact]
	public void StretchWithoutPatternOrLoginOnlyAlertsOrAsksAndReloadOpensCamera()
	{
		Run("scene Stretch");
		// Opened without a picture, Save only shows an error alert.
		Assert.Contains("Alert [에러] 패턴 이미지가 없음", Run("click Stretch/Save"));

		OpenClip();
		Run("click Clip/Next", "frames 1", "click Stretch/Save");
		// Without a login, Save skips the upload question and asks only about simulation.
		Assert.Contains("message: \"시뮬레이션창으로 바로 이동하시겠습니까?\"", Run("dump"));
		Run("click MessageBox/messageBoxObject/noButton", "frames 1");
		Assert.Equal("Stretch", Scene);
		Run("click Stretch/Reload", "frames 1");
		Assert.Equal("Camera", Scene);
	}

	[Fact]
	public void EditorStepsThroughFlatClipAndStretchAndBack()
	{
		PickTiles();
		// Loading CameraEditor lands in the scene named Editor, which steps through flat, clip and
		// stretch in one place, shown by ModeText.
		Run("scene CameraEditor", "frames 1");
		Assert.Equal("Editor", Scene);
		Assert.Contains("ModeText \"이미지 평탄화\"", Run("dump Editor"));
		Drag(P(0), "200 1400");
		Vector3 flat0 = P(0);

		Assert.Contains("ModeText \"원리핏 추출\"", Run("click Editor/Next", "dump Editor"));
		Texture2D flat = DataManager.Instance().FlatedTexture;
		Assert.Equal(new Vector2(567, 746), new Vector2(flat.width, flat.height));
		Assert.Contains("Quad @(0, 0, 0) [renderer 567x746]", Run("dump _objClipPattern"));

		// Going back and pressing Next again must reproduce the same flat size.
		Run("click Editor/Back", "click Editor/Next");
		flat = DataManager.Instance().FlatedTexture;
		Assert.Equal(new Vector2(567, 746), new Vector2(flat.width, flat.height));

		Drag(P(0), "300 1300");
		Drag(P(3), "800 700");
		Vector3 clip0 = P(0);
		// Both sizes average opposite edges and use one scale, 567 pixels per 4.78 units, for
		// width and height alike.
		float width = (Vector3.Distance(P(0), P(1)) + Vector3.Distance(P(2), P(3))) / 2 / 4.78f * 567;
		float height = (Vector3.Distance(P(0), P(2)) + Vector3.Distance(P(1), P(3))) / 2 / 4.78f * 567;
		Run("click Editor/Next", "frames 1");
		Assert.Equal("Stretch", Scene);
		Assert.Equal((int)width, DataManager.Instance().ClipedTexture.width);
		Assert.InRange(DataManager.Instance().ClipedTexture.height - height, -1.5f, 1.5f);

		// Each Back restores the handles of the step it returns to.
		Run("click Stretch/Back", "frames 1");
		Assert.Equal("Editor", Scene);
		Assert.Contains("Quad @(0, 0, 0) [renderer 567x746]", Run("dump _objClipPattern"));
		Near(clip0, P(0), 0.001f);
		Run("click Editor/Back");
		Near(flat0, P(0), 0.001f);
	}
}
