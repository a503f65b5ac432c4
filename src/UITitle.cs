/*
 * Runs the title screen: it fills product and fabric buttons from DataManager lists, rotates an ad
 * banner, and routes clicks to the simulation scene. Start requests each list only when it is
 * empty. Otherwise it handles the list at once through MessageReceiver, whose 100 and 200 cases
 * set button titles and start a coroutine that downloads thumbnails one at a time. Product and
 * fabric clicks store a selector in SceneChanger._exString and then ask for confirmation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITitle : MonoBehaviour
{
	public	Button	_buttonAds;
	public	ADInfo[]	_infoAds;
	public	Button[]	_buttonProduct;
	public	Button[]	_buttonFabric;
	/// <summary>
	/// Index of the ad that is shown and that OnClickADS opens. SetAdInfo and the wrap in Update
	/// keep it within _infoAds.
	/// </summary>
	int		_curAds = 0;
	/// <summary>
	/// Seconds accumulated since the last ad change. It is reset once it passes 10.
	/// </summary>
	public float _time = 0;

	// Use this for initialization
	void Start()
	{
		DataManager.Instance().SignupToWWWHelper();

		// A list that is already loaded goes straight to MessageReceiver with its code: 200 for
		// fabrics, 100 for products.
		if(DataManager.Instance().ListFabricManaged.Count <= 0)
		{
			DataManager.Instance().RequestFabricList();
		}
		else
		{
			MessageReceiver(200);
		}

		if(DataManager.Instance().ListProduct.Count <= 0)
		{
			DataManager.Instance().RequestProductCategoryList();
		}
		else
		{
			MessageReceiver(100);
		}
		
		_time = 0.0f;
		// The start index is drawn from 0 to 3 (fewer with fewer ads); rotation in Update wraps at
		// the number of ads.
		_curAds = Random.Range(0, Mathf.Min(4, _infoAds.Length));
		SetAdInfo(_curAds);
	}
	
	IEnumerator LoadProductImage(int count = 0)
	{
		for(int i = 0 ;i < _buttonProduct.Length ;i++)
		{
			Image image = _buttonProduct[i].GetComponentInChildren<Image>();

			// Product buttons past the end of the list have their child Image object destroyed
			// instead of getting a thumbnail.
			if(i >= DataManager.Instance().ListProduct.Count)
			{
				Destroy(image.gameObject);
				continue;
			}
				
			PRODUCT	product = DataManager.Instance().ListProduct[i];
			WWW	www = new WWW(DataManager.BaseURL + product._thumb_url);
			// Each download is awaited before the next one starts, so thumbnails arrive in button
			// order.
			yield return www;
			
			Texture2D tex = www.texture;
			image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

			Transform	trLodingPhoto = image.transform.Find("Loading");
			if(trLodingPhoto != null)
				GameObject.Destroy(trLodingPhoto.gameObject);

			// www.texture makes a new copy at each read: the one destroyed here is not the sprite's.
			// Then unused assets are unloaded.
			GameObject.DestroyImmediate(www.texture);
			www.Dispose();
			Resources.UnloadUnusedAssets();
		}
	}

	IEnumerator LoadFabricImage(int count = 0)
	{
		for(int i = 0 ;i < _buttonFabric.Length ;i++)
		{
			// The fabric Image sits on the button itself, so destroying its GameObject for buttons
			// past the list removes the whole button.
			Image image = _buttonFabric[i].GetComponent<Image>();

			if(i >= DataManager.Instance().ListFabricManaged.Count)
			{
				Destroy(image.gameObject);
				continue;
			}
				
			FABRIC fabric = DataManager.Instance().ListFabricManaged[i];
			WWW	www = new WWW(DataManager.BaseURL + fabric._thumb_url);
			yield return www;

            Texture2D tex = www.texture;
            image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

			Transform	trLodingPhoto = image.transform.Find("Loading");
			if(trLodingPhoto != null)
				GameObject.Destroy(trLodingPhoto.gameObject);

			GameObject.DestroyImmediate(www.texture);
			www.Dispose();
			Resources.UnloadUnusedAssets();
		}
	}

	void MessageReceiver(int msg)
	{
		switch(msg)
		{
			case 300:
			// Asks DataManager for the picture list at its current ProductPictureIndex.
			DataManager.Instance().RequestProductPictureList(DataManager.Instance().ProductPictureIndex);
			break;
			
			case 100:
			int total = DataManager.Instance().ListProduct.Count;
			// Titles go to at most the first three product buttons. For example, 5 products fill 3
			// titles and 2 products fill 2. The image coroutine still walks every product button.
			int max = Mathf.Min(total, 3);
			for(int i = 0 ;i < max ;i++)
			{
				PRODUCT	product = DataManager.Instance().ListProduct[i];
				Text	title = _buttonProduct[i].transform.GetComponentInChildren<Text>();
				
				if(title != null)
					title.text = product._name;
			}
			StartCoroutine(LoadProductImage(max));
			break;
			
			case 200:
			int fabricTotal = DataManager.Instance().ListFabricManaged.Count;
			
			// An empty fabric list returns here, so no coroutine starts and no fabric button is
			// removed.
			if(fabricTotal <= 0) 
				return;
			
			// Caps fabric titles at four, for example 6 fabrics fill 4 and 2 fabrics fill 2.
			int fabricMax = Mathf.Min(fabricTotal, 4);
			
			if(fabricMax > 0)
			{
				for(int i = 0 ;i < fabricMax ;i++)
				{
					FABRIC	fabric = DataManager.Instance().ListFabricManaged[i];
					Text	title = _buttonFabric[i].transform.GetComponentInChildren<Text>();
					
					if(title != null)
						title.text = fabric._name;
				}
			}
			
			StartCoroutine(LoadFabricImage());
			break;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// GetKey is true on every frame the key is held, so holding Escape keeps requesting a
		// quit.
		if(Input.GetKey(KeyCode.Escape))
			Application.Quit();

		_time += Time.deltaTime;
		// After each 10 seconds of frame time the banner advances, wrapping to 0 past the last ad.
		// With 3 ads, a start at 1 runs 1, 2, 0, 1.
		if (_time > 10)
		{
			_time = 0;
			_curAds++;
			if (_curAds >= _infoAds.Length) _curAds = 0;
			SetAdInfo(_curAds);
		}
	}

	public	void	SetAdInfo(int i_idxAdInfo)
	{
		// Indices outside _infoAds are ignored and leave _curAds unchanged.
		if(i_idxAdInfo < 0 || i_idxAdInfo >= _infoAds.Length)
			return ;

		_curAds = i_idxAdInfo;
		_buttonAds.GetComponent<Image>().sprite = _infoAds[i_idxAdInfo]._sprite;
	}

	public	void	OnClickADS()
	{
		Application.OpenURL (_infoAds [_curAds]._url);
		return ;
	}

	public void OnClickProduct(int i_index)
	{
		// The selector is set before the prompt. Yes changes scene with it in place, and No clears
		// it.
		SceneChanger.Instance()._exString = "ProductMore, "+i_index;
		MessageBox.Instance.Show("시뮬레이션 하시겠습니까?", null, OnClickYes, OnClickNo);
	}
	
	public void OnClickFabric(GameObject Button)
	{
		Sprite image = Button.GetComponent<Image>().sprite;
		
		string name = Button.name;
		int i_index = int.Parse(name.Substring(name.IndexOf("(")+1, name.Length - name.IndexOf(")")));
		
		SceneChanger.Instance()._exString = "FabricMore, "+(i_index -1);
		MessageBox.Instance.Show("시뮬레이션 하시겠습니까?", image, OnClickYes, OnClickNo);
	}

	public void OnClickProductMore()
	{
		// The More buttons skip the confirmation prompt and change scene at once.
		SceneChanger.Instance()._exString = "ProductMore";
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.SIMULATION);
	}

	public void OnClickFabricMore()
	{
		SceneChanger.Instance()._exString = "FabricMore";
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.SIMULATION);
	}

	void OnClickYes()
	{
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.SIMULATION);
	}

	void OnClickNo()
	{
		SceneChanger.Instance()._exString = "";
	}
}
