/*
 * Runs the rear-camera screen: it starts the NatCam preview and refocuses on touches each frame. A
 * photo or a picked gallery image becomes DataManager's background before the simulation scene
 * opens. A photo is transposed and shown; on confirm it is saved as PNG through NativeToolkit, and
 * the save callback changes scene. Gallery images wider than tall are transposed and flipped into
 * portrait. Whether the camera is released on disable depends on isCapturedImage, which the
 * gallery path clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using NatCamU.Core;
using NatCamU.Core.UI;
using UnityEngine.UI;
using OpenCVForUnity;

public class SmartCamera : MonoBehaviour
{
    public Texture2D debugImage;

    private bool isCapturedImage = true;

    public RawImage preview;

    private Texture2D photo;

    public NatCamPreview cameraPreview;

    public RawImage shotCover;

    public GameObject galleryCover;

    void Start()
    {
        // Camera, resolutions and frame rate are set before Play; the start and frame callbacks
        // are subscribed after it.
        NatCam.Camera = DeviceCamera.RearCamera; 
        NatCam.Camera.SetPreviewResolution(ResolutionPreset.FullHD); 
        NatCam.Camera.SetPhotoResolution(ResolutionPreset.HD); 
        NatCam.Camera.SetFramerate(60);
        NatCam.Play();
        NatCam.OnStart += OnStart;
        NatCam.OnFrame += OnFrame;
    }

    public void OnStart() 
    {
        // Assigned in the start callback, so the RawImage shows NatCam's preview texture once the
        // camera runs.
        preview.texture = NatCam.Preview;
    }

    void OnFrame()
    {
        foreach (Touch touch in Input.touches)
        {
            // The touch is normalised by screen size: (540, 960) on a 1080x1920 screen gives (0.5,
            // 0.5). With several touches, the last one sets the focus.
            NatCam.Camera.SetFocus(new Vector2(touch.position.x / Screen.width, touch.position.y / Screen.height));
        }
    }

    void OnDisable()
    {
        if (photo != null)
        {
            Destroy(photo);
            photo = null;
        }
        
        // Starts true and only OnImagePicked clears it, so the camera is released unless a gallery
        // image was chosen.
        if(isCapturedImage)
        {
            Debug.Log("Release Camera");
            NatCam.Release();
        }
    }

    public void OnClickNext()
    {
        DataManager.Instance().smartCameraBackgroundImage = debugImage;
        SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.SMARTSIMULATION,true);
    }

    void OnPhoto(Texture2D photo, Orientation orientation) 
    {
        // The untransposed original is kept so OnDisable can destroy it; the shown and saved image
        // is the transposed copy.
        this.photo = photo;
        var transposedPhoto = TransposeImage(photo);
        preview.texture = transposedPhoto;

        // Confirming saves the image; the other choice reloads the camera scene.
        MessageBox.Instance.Show("사진을 저장하시겠습니까?", null, () => {
            this.SaveImage(transposedPhoto);
        } , () =>
        {
            
            SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.SMARTCAMERA, false);
        } );

    }

    IEnumerator ShotCoverOnOff()
    {
        shotCover.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        shotCover.gameObject.SetActive(false);
    }

    public void OnClickBack()
    {
        SceneChanger.Instance().ChangeSceneToBack();
    }

    void SaveImage(Texture2D texture)
    {
        SavePNGImage(texture);
    }

    Texture2D TransposeImage(Texture2D texture)
    {
        // The Mat has rows = height and cols = width; after the in-place transpose the result is
        // created with the sizes swapped, so 1920x1080 becomes 1080x1920.
        Mat mat = new Mat(texture.height, texture.width, CvType.CV_8UC3);
        Utils.texture2DToMat(texture, mat);
        Core.transpose(mat, mat);

        Texture2D resultTexture = new Texture2D(texture.height, texture.width);
        Utils.matToTexture2D(mat, resultTexture);

        return resultTexture;
    }

    Texture2D FlipImage(Texture2D texture)
    {
        Mat mat = new Mat(texture.height, texture.width, CvType.CV_8UC3);
        Utils.texture2DToMat(texture, mat);
        // flipCode 1 mirrors left to right, and the size stays the same.
        Core.flip(mat, mat, 1);

        Texture2D resultTexture = new Texture2D(texture.width, texture.height);
        Utils.matToTexture2D(mat, resultTexture);

        return resultTexture;
    }

    void SavePNGImage(Texture2D image)
    {
        DataManager.Instance().smartCameraBackgroundImage = image;
        // A time-based number forms the file name suffix.
        var now = (ulong)System.DateTime.Now.ToBinary();
        // Subscribed just before the save, and OnImageSaved unsubscribes itself, so repeated saves
        // do not stack handlers.
        NativeToolkit.OnImageSaved += OnImageSaved;
        NativeToolkit.SaveImage(image, "IxteVex/IxteVexCamera/IxteVexCamera_" + now.ToString(), "png");
    }

    void OnImageSaved(string i_path)
    {
        NativeToolkit.OnImageSaved -= OnImageSaved;
        NativeToolkit.ShowAlert("이미지가 저장되었습니다.",i_path, null, "Ok");
       SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.SMARTSIMULATION, true);
    }

    public void OnClickGallery()
    {
        NativeToolkit.OnImagePicked += OnImagePicked;
        OnImagePicked(debugImage,"");
    }

    void OnImagePicked(Texture2D image, string path)
    {
        // Unsubscribes before any check, so even a cancelled pick leaves no handler attached.
        NativeToolkit.OnImagePicked -= OnImagePicked;
        
        if (image == null || path.CompareTo("Cancelled") == 0)
        {
            return;
        }

        // 세로로 된 이미지만 사용하자
        if (image.height < image.width)
        {
            // Transposing and then mirroring turns a landscape image upright, so 1600x900 becomes
            // 900x1600.
            image = TransposeImage(image);
            image = FlipImage(image);
        }

        isCapturedImage = false;
        DataManager.Instance().smartCameraBackgroundImage = image;
        SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.SMARTSIMULATION, true);
    }

}
