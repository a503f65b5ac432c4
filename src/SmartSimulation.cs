/*
 * Shows the camera background image fitted to its aspect. When the base simulation completes, it
 * downloads the cloth-only result image and builds ImageControler's module from it, using
 * DataManager's left, right, top and bottom values. The loading indicator is removed whether the
 * download fails or succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SmartSimulation : UISimulation
{
    public RawImage BackgroundImage;
    public ImageControler imageControl;

    private void Awake()
    {
    }

    private void Start()
    {
        // The fit scales one side of the layout size: a 1000x500 texture in an 800x800 box gives
        // 800x400, and a 500x1000 texture gives 400x800.
        var delta = BackgroundImage.GetComponent<RectTransform>().sizeDelta;

        BackgroundImage.texture = DataManager.Instance().smartCameraBackgroundImage;
        Debug.Log(BackgroundImage.texture.width + "," + BackgroundImage.texture.height);
        float aspect = (float)BackgroundImage.texture.width / (float)BackgroundImage.texture.height;
        if (aspect <= 1.0f)
        {

            delta.x = aspect * delta.y;
        }
        else
        {
            delta.y = delta.x/aspect;

        }

        BackgroundImage.GetComponent<RectTransform>().sizeDelta = delta;
    }

    protected override void RunSimulation(int i_curProduct,List<FABRIC> layerFabricList)
    {
        base.RunSimulation(i_curProduct,layerFabricList);
    }

    protected override string MakeSimulURL(bool isPng = false)
    {
        return DataManager.BaseURL + DataManager.Instance().SimulOnlyColthURL;
    }

    protected override void SimulationComplete(bool isFront)
    {
        // Completion only starts the download of the cloth-only image.
        StartCoroutine(MakeImageModule(MakeSimulURL()));
    }

    IEnumerator MakeImageModule(string Url)
    {
        WWW www = new WWW(Url);
        yield return www;

        // A failed download builds no module: the user is told and the loading goes.
        if (www.error != null)
        {
            MessageBox.Instance.Show("시뮬레이션 이미지를 불러오지 못했습니다.");
            DeleteLoading();
            yield break;
        }

        imageControl.InitImageModule(www.texture, DataManager.Instance().left, DataManager.Instance().right, DataManager.Instance().top, DataManager.Instance().bottom);
        // The downloaded texture is destroyed and the request disposed right after InitImageModule
        // returns; UnloadUnusedAssets then frees whatever is left unreferenced.
        Object.DestroyImmediate(www.texture);
        www.Dispose();

        Resources.UnloadUnusedAssets();

        DeleteLoading();
    }
    
}
