/*
 * Runs a capture screen on the NatCam plugin. Start selects the rear camera, sets preview and
 * photo resolution and frame rate, starts the preview and subscribes to the start and frame
 * events. OnStart shows the preview texture, and OnFrame refocuses at each touch. OnPhoto rotates
 * a received photo to portrait, previews it and asks whether to keep it. Keeping it stores the
 * image in DataManager, saves a PNG through NativeToolkit and opens the FLAT scene, while
 * declining reopens the CAMERA scene. OnDestroy frees the last photo and releases the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NatCamU.Core;
using NatCamU.Core.UI;
using OpenCVForUnity;

public class UICameraNat : MonoBehaviour
{
    bool saveImage = false;

    public Texture2D debugImage;

    public RawImage preview;

    public NatCamPreview cameraPreview;

    public RawImage shotCover;

    Texture2D photo;

    void Start()
    {
        NatCam.Camera = DeviceCamera.RearCamera;
        NatCam.Camera.SetPreviewResolution(ResolutionPreset.FullHD);
        NatCam.Camera.SetPhotoResolution(ResolutionPreset.HD);
        NatCam.Camera.SetFramerate(60);
        NatCam.Play();

        NatCam.OnStart += OnStart;
        NatCam.OnFrame += OnFrame;
    }

    void OnStart()
    {
        preview.texture = NatCam.Preview;
        saveImage = false;
    }

    void OnFrame()
    {
        foreach (Touch touch in Input.touches)
        {
            // Focus takes normalized screen coordinates: a touch at (540, 960) on a 1080x1920
            // screen focuses at (0.5, 0.5).
            NatCam.Camera.SetFocus(new Vector2(touch.position.x / Screen.width, touch.position.y / Screen.height));
        }
    }

    void OnDestroy()
    {
        if (photo != null)
        {
            Destroy(photo);
            photo = null;
        }

        NatCam.Release();
    }

    public void OnClickNext()
    {
        // This step skips capture and passes debugImage on as the shot.
        DataManager.Instance().SetShotTexture(debugImage);
        SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.FLAT, true);
    }

    void OnPhoto(Texture2D photo, Orientation orientation)
    {
        this.photo = photo;
        // A transpose and a horizontal flip, as in UICamera.Rotate90Degree: a 90 degree clockwise
        // turn, with width and height swapped.
        Texture2D roatePhoto = Rotate90Degree(photo);
        preview.texture = roatePhoto;
        // Setting saveImage makes SavePNGImage write the file; without it, only DataManager
        // receives the image.
        saveImage = true;

        // Show Dialog
        MessageBox.Instance.Show("사진을 저장하시겠습니까?", null, () =>
        {
            StartCoroutine(SaveImageHelper(roatePhoto));
        },
        () =>
        {
            SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.CAMERA, false);
        });
    }

    IEnumerator ShotCoverOnOff()
    {
        // Keeps shotCover visible for 0.1 seconds, then hides it again.
        shotCover.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        shotCover.gameObject.SetActive(false);
    }

    public void OnClickBack()
    {
        SceneChanger.Instance().ChangeSceneToBack();
    }

    IEnumerator SaveImageHelper(Texture2D texture)
    {
        SavePNGImage(texture);

        yield return new WaitForEndOfFrame();
        
        if(!saveImage)
        {
            SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.FLAT, true);
        }
    }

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
            ulong date = (ulong)System.DateTime.Now.ToBinary();
            NativeToolkit.OnImageSaved += OnImageSaved;
            NativeToolkit.SaveImage(image, "DPing/DPingCamera/DPingCamera_" + date, "png");
        }
    }

    void OnImageSaved(string i_path)
    {
        // Removing the handler first keeps it from stacking up, since SavePNGImage subscribes
        // again on each save.
        NativeToolkit.OnImageSaved -= OnImageSaved;

        string resultText = DataManager.StringTrimmerForFileAndFolder(i_path, @"/DPing");
        NativeToolkit.ShowAlert("이미지가 저장되었습니다.", resultText, null, "Ok");
        SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.FLAT, true);
    }
}
