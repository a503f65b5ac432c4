/*
 * Exercises the media screens through the console: the simulation popup's save, share, image
 * search and viewer actions, the memo prompt around a capture, the camera and gallery scenes, the
 * viewer's size fields, and the colour editor. Pick writes a two-colour PNG into the test's data
 * folder and passes it to the pick command, and later scenes read it as the shot texture. Saved
 * lists the images written under a gallery subfolder, and Load decodes one of them. Near compares
 * colours within 0.02 per channel to absorb PNG and conversion rounding. Scene reads the active
 * scene's name so a test can confirm where a button led.
 */
using System.IO;
using NatCamU.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The simulation popup, camera and gallery screens, viewer, colour editor.</summary>
public class MediaTests : AppTest
{
	/// <summary>Writes a w x h PNG, left half a, right half b, into the test's folder and picks it.</summary>
	string Pick(int w, int h, Color a, Color b)
	{
		// With w = 320, columns 0..159 get a and 160..319 get b, so later checks can tell
		// orientation and scaling apart.
		Texture2D tex = new Texture2D(w, h);
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				tex.SetPixel(x, y, x < w / 2 ? a : b);
		// The constructor only names the data folder, so it is created here before the first
		// write.
		Directory.CreateDirectory(EngineHost.DataPath);
		string file = Path.Combine(EngineHost.DataPath, "pick.png");
		File.WriteAllBytes(file, tex.EncodeToPNG());
		return Run("pick " + file);
	}

	static Texture2D Load(string file)
	{
		// The 2x2 size is temporary; LoadImage resizes the texture to the file's own dimensions.
		Texture2D tex = new Texture2D(2, 2);
		tex.LoadImage(File.ReadAllBytes(file));
		return tex;
	}

	static string[] Saved(string folder)
	{
		string dir = Path.Combine(NativeToolkit.GalleryPath, "DPing", folder);
		// A folder that was never created counts as no saved files instead of throwing.
		return Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
	}

	static string Scene => SceneManager.GetActiveScene().name;

	static void Near(Color expected, Color actual)
	{
		// Alpha is left out of the check, and both colours appear in the failure message.
		Assert.True(Mathf.Abs(expected.r - actual.r) < 0.02f && Mathf.Abs(expected.g - actual.g) < 0.02f && Mathf.Abs(expected.b - actual.b) < 0.02f, expected + " vs " + actual);
	}

	[Fact]
	public void PopupSavesSharesAndSearchesTheSimulation()
	{
		Run("scene Simulation", "click Simulation/Popup/popupButton");
		GameObject popup = host.Resolve("Simulation/Popup/_popup");
		Assert.True(popup.activeSelf);
		// A tap away from the popup at 100,100 closes it.
		Run("pointer down 100 100", "pointer up 100 100");
		Assert.False(popup.activeSelf);

		string shown = Run("click Simulation/Popup/popupButton", "click Simulation/Popup/_popup/Save", "frames 1");
		// Save writes exactly one capture into the simulation folder and reports its path in an
		// alert.
		Assert.Single(Saved("DPingSimulation"));
		Assert.Contains("Alert [이미지가 저장되었습니다.] /DPing/DPingSimulation/DPingSim_", shown);
		Assert.Equal(1509, Load(Saved("DPingSimulation")[0]).height);

		string share = Path.Combine(EngineHost.DataPath, "tempProduct.png");
		// Share writes tempProduct.png into the data folder and hands it on with a fixed text;
		// that image is 1080 wide.
		Assert.Contains("Share text=\"DPing Image\" file=" + share, Run("click Simulation/Popup/popupButton", "click Simulation/Popup/_popup/Share", "frames 1"));
		Assert.Equal(1080, Load(share).width);

		// Image search puts a temporary picture on the local server and opens a search URL whose
		// image_url is that media address, escaped.
		Assert.Contains("OpenURL https://images.google.com/searchbyimage?image_url=" + System.Uri.EscapeDataString(url + "/media/temp-"), Run("click Simulation/Popup/popupButton", "click Simulation/Popup/_popup/ImageSearch", "wait"));

		// Two frames give the scene load time before the active scene is read.
		Run("click Simulation/Popup/_popup/Viewer", "frames 2");
		Assert.Equal("Viewer", Scene);
	}

	[Fact]
	public void DirtyMemoAsksAndNoHidesTheTouchAreaDuringTheCapture()
	{
		// The stroke starts on the memo's TouchArea so it lands on the memo and makes it dirty.
		Run("scene Simulation", "wait", "click Simulation/MemoButton", "pointer down 500 900 Simulation/ImageManager/Content/Memo/TouchArea", "pointer drag 600 1000", "pointer up 600 1000");
		// With a dirty memo, Save asks whether the memo goes into the picture instead of saving at
		// once.
		Assert.Contains("message: \"메모를 함께 저장하시겠습니까?\"", Run("click Simulation/Popup/popupButton", "click Simulation/Popup/_popup/Save", "dump Simulation/Popup"));
		GameObject touch = host.Resolve("Simulation/ImageManager/Content/Memo/TouchArea");
		GameObject left = host.Resolve("Simulation/_panelLeft");

		// Answering no hides the memo touch area and the left panel for the capture; both return
		// one frame later, with one image saved.
		host.Resolve("Simulation/MessageBox/messageBoxObject/noButton").GetComponent<Button>().onClick.Invoke();
		Assert.False(touch.activeSelf);
		Assert.False(left.activeSelf);
		Run("frames 1");
		Assert.True(touch.activeSelf && left.activeSelf);
		Assert.Single(Saved("DPingSimulation"));

		Run("click Simulation/Popup/popupButton", "click Simulation/Popup/_popup/Save");
		// Answering yes keeps the touch area shown so the memo is captured, while the left panel
		// is still hidden.
		host.Resolve("Simulation/MessageBox/messageBoxObject/yesButton").GetComponent<Button>().onClick.Invoke();
		Assert.True(touch.activeSelf);
		Assert.False(left.activeSelf);
	}

	[Fact]
	public void CameraScreensHandTheirPictureOn()
	{
		// A 320x160 picture, red on the left and blue on the right, feeds each camera screen.
		Pick(320, 160, Color.red, Color.blue);
		// With a picked file, CameraEditor moves on to Editor and takes the picture as the shot.
		Run("scene CameraEditor", "frames 1");
		Assert.Equal("Editor", Scene);
		Assert.Equal(320, DataManager.Instance()._textureShot.width);

		Assert.Contains("preview [raw 1920x1080]", Run("scene Camera", "frames 2", "dump Camera"));
		// The expected focus point 0.25,0.25 equals 270,480 taken as a fraction of a 1080x1920
		// screen.
		Run("touch 540 960 270 480 0 0");
		Assert.Equal(new Vector2(0.25f, 0.25f), NatCam.Camera.FocusPoint);
		// The shot is cleared so Flat must receive its picture through Camera's Next.
		DataManager.Instance()._textureShot = null;
		Run("click Camera/Next", "frames 1");
		Assert.Equal("Flat", Scene);
		Assert.Equal(160, DataManager.Instance()._textureShot.height);

		Run("scene SmartCamera", "frames 2", "click SmartCamera/Gallery", "frames 1");
		Assert.Equal("SmartSimulation", Scene);
		// The gallery pick from the smart camera becomes a 160x320 portrait background, width and
		// height swapped.
		Texture2D portrait = DataManager.Instance().smartCameraBackgroundImage;
		Assert.Equal(new Vector2(160, 320), new Vector2(portrait.width, portrait.height));
		Near(Color.red, portrait.GetPixel(80, 300)); // the left side turned to the top
		NatCam.Release();

		// With a picked file, Gallery opens Viewer with that picture as the shot.
		Run("scene Gallery", "frames 1");
		Assert.Equal("Viewer", Scene);
		Assert.Equal(320, DataManager.Instance()._textureShot.width);
	}

	[Fact]
	public void GalleryWithNothingPickedGoesBack()
	{
		Run("scene Title", "click Title/MainBar/LOGIN", "frames 1");
		Assert.Equal("Login", Scene);
		// A UIGallery started with nothing picked returns from Login to the scene before it,
		// Title.
		new GameObject("Gallery").AddComponent<UIGallery>();
		Run("frames 2");
		Assert.Equal("Title", Scene);
	}

	[Fact]
	public void ViewerShowsSizeResizesAndSearches()
	{
		Pick(320, 160, Color.red, Color.blue);
		string shown = Run("scene Gallery", "frames 1", "dump Viewer");
		// The size texts fit pixels × 2.54 / 160: 320 gives 5.08 and 160 gives 2.54; after the
		// resize, 4 and 2 give 0.06 and 0.03.
		Assert.Contains("PatternSizeText \"5.08 X 2.54\"", shown);
		Assert.Contains("[input \"320\"]", shown);
		RectTransform box = (RectTransform)host.Resolve("Viewer/_imagePictureObj").transform;
		// The picture box keeps the 2:1 ratio at 900 wide, so it is 450 high.
		Assert.Equal(new Vector2(900, 450), box.sizeDelta);

		Run("type Viewer/PatternSizeWidth 4", "type Viewer/PatternSizeHeight 2", "click Viewer/PatternSizeApply");
		Texture2D shot = DataManager.Instance()._textureShot;
		Assert.Equal(new Vector2(4, 2), new Vector2(shot.width, shot.height));
		// Applying 4x2 resamples the shot; the bottom row keeps two red pixels on the left and two
		// blue on the right.
		Assert.Equal(new Color[] { Color.red, Color.red, Color.blue, Color.blue }, shot.GetPixels(0, 0, 4, 1));
		Assert.Contains("PatternSizeText \"0.06 X 0.03\"", Run("dump Viewer"));
		// The viewer's sprite is rebuilt from the resized texture.
		Assert.Equal(4, host.Resolve("Viewer/_imagePictureObj").GetComponent<Image>().sprite.texture.width);

		Assert.Contains("OpenURL https://images.google.com/", Run("click Viewer/ImageSearch", "wait"));
		Run("click Viewer/ColorEdit", "frames 1");
		Assert.Equal("ColorEditor", Scene);
	}

	[Fact]
	public void ColorEditorRecoloursThePreviewAndSaves()
	{
		Color left = new Color(0.2f, 0.6f, 0.2f), right = new Color(0.2f, 0.2f, 0.6f);
		Pick(320, 160, left, right);
		Run("scene ColorEditor", "frames 1");
		UIColorEditor editor = Object.FindObjectOfType<UIColorEditor>();
		Texture2D preview = (Texture2D)editor.resultImage.texture;
		// The preview is a 512-wide copy, while the box shows it at 900x450.
		Assert.Equal(512, preview.width);
		Assert.Equal(new Vector2(900, 450), editor.resultImage.rectTransform.sizeDelta);
		// The two halves average to (0.2, 0.4, 0.4); green equals blue above red, which gives hue
		// 180.
		Near(new Color(0.2f, 0.4f, 0.4f), editor.averageColor);
		Assert.Equal(180f, editor.colorWheel.hue, 0);
		Near(left, preview.GetPixel(0, 0)); // the average picked back leaves the preview as it was

		Run("pointer down 540 710 ColorEditor/ColorWheel", "pointer up 540 710"); // above the centre: hue 90
		Assert.Equal(90f, editor.colorWheel.hue, 1);
		Color picked = editor.arrow.resultColor;
		Near(UIColorEditor.HSLToRGB(90, editor.arrow.saturation, editor.arrow.lightness), picked);
		// Recolouring shifts each pixel by picked minus average, so pixel 0,0 becomes left +
		// picked − average.
		Near(left + picked - editor.averageColor, preview.GetPixel(0, 0));

		string shown = Run("click ColorEditor/Save");
		Assert.Contains("Alert [이미지가 저장되었습니다.] /DPing/DPingPattern/DPingPattern_", shown);
		// Save writes the full 320-wide picture, not the 512 preview, with the same shift applied
		// to the right half.
		Texture2D saved = Load(Saved("DPingPattern")[0]);
		Assert.Equal(320, saved.width);
		Near(right + picked - editor.averageColor, saved.GetPixel(319, 0));
	}

	[Fact]
	public void ColorEditorAveragesAFullSizePhoto()
	{
		Color light = new Color(0.9f, 0.9f, 0.8f);
		// A 4000x2400 picture of one colour must still average to that colour.
		Pick(4000, 2400, light, light);
		Run("scene ColorEditor", "frames 1");
		Near(light, Object.FindObjectOfType<UIColorEditor>().averageColor);
	}

	[Fact]
	public void HslRoundTripsOnEachHueSector()
	{
		// One hue from each 60-degree sector covers each branch of the conversion, each checked to
		// two decimals.
		foreach (float hue in new[] { 30f, 90f, 150f, 210f, 270f, 330f })
		{
			UIColorEditor.HSL hsl = UIColorEditor.RGBToHSL(UIColorEditor.HSLToRGB(hue, 0.8f, 0.4f));
			Assert.Equal(hue, hsl.Hue, 2);
			Assert.Equal(0.8f, hsl.Saturation, 2);
			Assert.Equal(0.4f, hsl.Lightness, 2);
		}
		// For a grey the lightness is the shared channel value, 0.7.
		Assert.Equal(0.7f, UIColorEditor.RGBToHSL(new Color(0.7f, 0.7f, 0.7f)).Lightness, 3);
	}

	[Fact]
	public void WheelWrapsAnglesAndSquareKeepsLightnessInsideItsTriangle()
	{
		Run("scene ColorEditor", "frames 1");
		HSLColorWheelBehaviour wheel = Object.FindObjectOfType<HSLColorWheelBehaviour>();
		HSLArrowBehaviour arrow = Object.FindObjectOfType<HSLArrowBehaviour>();
		Run("pointer down 540 310 ColorEditor/ColorWheel", "pointer up 540 310"); // below the centre: -90
		// An angle of -90 is wrapped into 0..360 as 270, and 450 given directly wraps to 90.
		Assert.Equal(270f, wheel.hue, 1);
		wheel.UpdateWithHue(450);
		Assert.Equal(90f, wheel.hue, 1);

		// the square spans 390..690 x 360..660: the top-right corner is full saturation and lightness
		Run("pointer down 690 660 ColorEditor/ColorWheel/SLSquare", "pointer up 690 660");
		Assert.Equal(1f, arrow.saturation, 3);
		Assert.Equal(1f, arrow.lightness, 3);
		Near(UIColorEditor.HSLToRGB(90, 1, 0.5f), arrow.resultColor);
		// At x 510 the point is 120 of the square's 300 px from its left edge, so saturation is
		// 0.4; the colour then comes out with lightness 0.2.
		Run("pointer down 510 360 ColorEditor/ColorWheel/SLSquare", "pointer up 510 360");
		Assert.Equal(0.4f, arrow.saturation, 3);
		Near(UIColorEditor.HSLToRGB(90, 0.4f, 0.2f), arrow.resultColor);
	}
}
