/*
 * Captures a still from a webcam, prepares it and hands it to the shared data store before moving
 * to the editor scene. OnClickNext copies the current camera frame into inputTexture. On iPhone it
 * turns a landscape frame to portrait and crops a centered band; elsewhere it shows the frame
 * unchanged. A coroutine then scales the image to fit the screen, turns it to portrait if needed
 * and stores it through DataManager. When saveImage is set, it also writes a PNG through
 * NativeToolkit, whose callback shows an alert and opens the editor. Start itself stores
 * _texOrigin and switches to the editor scene right away.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using OpenCVForUnity;
using System;
using System.Collections;

public class UICamera : MonoBehaviour
{
    WebCamTexture _texCam = null;

    public Texture2D _texOrigin;

    public RawImage camImage;

    public RawImage iosCamera;
    public RawImage iosResult;

    private Texture2D inputTexture;
    
    private bool saveImage = false;

	// Use this for initialization
	void Start ()
    {
        DataManager.Instance().SetShotTexture(_texOrigin);
        SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.EDITOR, true);
    }

    void OnDisable()
    {
        if (_texCam != null)
        {
            _texCam.Stop();
        }
    }

	public void OnClickNext()
    {
        if (_texCam != null)
        {
            // Pixels are read while the camera is still running; Stop is called only after the
            // copy is applied.
            inputTexture = new Texture2D(_texCam.width, _texCam.height);
            inputTexture.SetPixels(_texCam.GetPixels());
            inputTexture.Apply();

            _texCam.Stop();
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // The target height is longSide * 12.5 / 16, e.g. 1920 gives 1500.
                bool is_horizontal = inputTexture.width > inputTexture.height ? true : false;
                int shortSide = is_horizontal ? inputTexture.height : inputTexture.width;
                int longSide = !is_horizontal ? inputTexture.height : inputTexture.width;
                int height = (int)(longSide / 16.0f * 12.5f);

                Color[] pixels = inputTexture.GetPixels(0, 0, inputTexture.width, inputTexture.height);
                Texture2D tempTexture = new Texture2D(shortSide, longSide);
                if(is_horizontal)
                {
                    // Transpose followed by a flip around the y axis turns the image 90 degrees
                    // clockwise, giving a portrait shortSide x longSide texture.
                    Mat tempMat = new Mat(inputTexture.height, inputTexture.width, CvType.CV_8UC3);
                    Utils.texture2DToMat(inputTexture, tempMat);
                    Core.transpose(tempMat, tempMat);
                    Core.flip(tempMat, tempMat, 1);
                    Utils.matToTexture2D(tempMat, tempTexture);
                }
                else
                {
                    tempTexture.SetPixels(pixels);
                    tempTexture.Apply();
                }
                
                // Resize sets the size to shortSide x height, and its pixels are undefined until the
                // cropped band is written.
                inputTexture.Resize(shortSide, height);
                // start centers the crop: for longSide 1920 and height 1500 it is 210, so rows 210
                // to 1709 of the portrait image are kept.
                int start = (longSide - height) / 2;
                Color[] cropPixels = tempTexture.GetPixels(0, start, shortSide, height);
                inputTexture.SetPixels(cropPixels);
                inputTexture.Apply();

                Destroy(tempTexture);

                iosResult.gameObject.SetActive(true);
                iosCamera.gameObject.SetActive(false);
                iosResult.texture = inputTexture;
            }
            else
            {
                camImage.texture = inputTexture;
            }

            SaveImage(inputTexture);
        }
        else
            NativeToolkit.ShowAlert("오류", "현재 사용 가능한 카메라가 없습니다.", null, "Ok");
    }
    
	public void OnClickBack()
    {
        SceneChanger.Instance().ChangeSceneToBack();
    }

    private void SaveImage(Texture2D texture)
    {
        saveImage = true;

        StartCoroutine(SaveImage(texture, 100f));
    }

    IEnumerator SaveImage(Texture2D texture, float i_quality)
    {
        // The long screen side bounds the width and the short side bounds the height, and each
        // pass keeps the aspect ratio. On a 1080x1920 screen, a 2000x1500 image (ratio 0.75)
        // becomes 1920x1440 and then 1440x1080.
        int height = Mathf.Max(Screen.height, Screen.width);
        int width = Mathf.Min(Screen.height, Screen.width);

        float orgImageRatio = (float)texture.height / texture.width;
        if (texture.width > height)
        {
            TextureScale.Bilinear(texture, height, Mathf.CeilToInt(height * orgImageRatio));
        }

        if (texture.height > width)
        {
            TextureScale.Bilinear(texture, Mathf.CeilToInt(width / orgImageRatio), width);
        }

        yield return new WaitForEndOfFrame();

        if (texture.width > texture.height)
        {
            texture = Rotate90Degree(texture);
        }

        SavePNGImage(texture);
        yield return new WaitForEndOfFrame();

        if (!saveImage)
        {
            SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.EDITOR, true);
        }
    }

    /// <summary>
    /// Transposes the image in an OpenCV Mat and flips it around the y axis, a 90 degree clockwise
    /// turn. The result is written into a new texture with width and height swapped, and the input
    /// texture is only read.
    /// </summary>
    Texture2D Rotate90Degree(Texture2D texture)
    {
        Mat tempMat = new Mat(texture.height, texture.width, CvType.CV_8UC3);
        Utils.texture2DToMat(texture, tempMat);
        Core.transpose(tempMat, tempMat);
        Core.flip(tempMat, tempMat, 1);
        Texture2D result = new Texture2D(texture.height, texture.width);
        Utils.matToTexture2D(tempMat, result);

        return result;
    }

    void SavePNGImage(Texture2D image)
    {
        DataManager.Instance().SetShotTexture(image);

        if (saveImage)
        {
            // The binary DateTime value gives the file name a time-based suffix, which differs
            // between saves made at different moments.
            ulong date = (ulong)System.DateTime.Now.ToBinary();

            NativeToolkit.OnImageSaved += OnImageSaved;
            NativeToolkit.SaveImage(image, "DPing/DPingCamera/DPingCamera_" + date, "png");
        }
    }

    void OnClickYes()
    {
        SaveImage(inputTexture);
    }

    void OnClickNo()
    {
        // Declining reloads the current scene from scratch.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    void OnImageSaved(string i_path)
    {
        // Unsubscribing first means each save fires this handler once, since SavePNGImage adds it
        // again for every save.
        NativeToolkit.OnImageSaved -= OnImageSaved;

        string resultText = DataManager.StringTrimmerForFileAndFolder(i_path, @"/DPing");
        NativeToolkit.ShowAlert("이미지가 저장되었습니다.", resultText, null, "Ok");
        SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.EDITOR, true);
    }
}
