/*
 * Builds a horizontal row of layer buttons, one per entry in DataManager's ECTS list, and keeps a
 * fabric and a resize rate for each layer in lists that run in the same order. Message 600
 * rebuilds the row, starts a download of every layer thumbnail through LoadLayerImageURL and
 * requests a simulation. When the downloads are counted complete, it sends
 * "panelLayerLoadComplete" to the simulation panel and clears isLoadingEcts. Pressing a layer
 * moves the cursor, keeps that layer's front and back ECTS and loads its mask. A pressed fabric
 * waits in a coroutine for a layer and the thumbnails, then takes that layer's place. Resizing
 * sends the layer list to DataManager, and messages 900 and 901 store the fabric id returned for a
 * layer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class UILayerPanel : MonoBehaviour
{
	private ResizePanelController resizePanelController;

	public GameObject scrollContent;
	public GameObject _cursorObj;
	public UISimulation _uiSimulation;
	public GameObject _prefLayerButton;
	public Image _imageMask;
	public Image _imageMaskBack;
	/// <summary>
	/// The button, thumbnail image and button lists are filled together in CreateLayerButton and
	/// are indexed by layer; each thumbnail is the button's first child Image.
	/// </summary>
	List<GameObject> layerButtons = new List<GameObject>();
	List<Image> _image = new List<Image>();
	List<Button> _button = new List<Button>();

	/// <summary>
	/// One fabric per layer, in layer order; the whole list is sent with each simulation and resize
	/// request.
	/// </summary>
	public List<FABRIC> layerfabricList = new List<FABRIC>();
	List<ResizeRate> layerResizerates = new List<ResizeRate>();
	/// <summary>
	/// Counts thumbnail downloads finished since message 600 reset it to 0.
	/// </summary>
	private int ectsLoadCount;

	/// <summary>
	/// Set by OnClickLayer; -1 means no layer is chosen, which message 600 sets when auto-select is
	/// off.
	/// </summary>
	public int _curSelectedLayer = 0;
	private ECTS _curSelectedFront;
	private ECTS _curSelectedBack;

	public bool isEmpty = true;
	private bool failToLoadMask = false;

	public bool isLoadingEcts = true;

	/// <summary>
	/// One flag per layer index, so it covers layers 0 through 31; OnClickResize reads the flag for
	/// the chosen layer.
	/// </summary>
	bool[] IsFabricContain = new bool[32];

	void Start()
	{
		resizePanelController = GetComponent<ResizePanelController>();
	}

	public void ClearFabricContain()
	{
		for (int i = 0; i < IsFabricContain.Length; i++)
		{
			IsFabricContain [i] = false;
		}
	}

	public void SetFabricContain()
	{
		IsFabricContain [_curSelectedLayer] = true;
	}

	public void ClearMaskImage()
	{
		_imageMask.gameObject.SetActive(false);
		_imageMaskBack.gameObject.SetActive(false);
	}

	/// <summary>
	/// If the last mask load failed, this retries it with layerOn true so a download actually
	/// starts; otherwise it shows or hides the mask for the side now displayed.
	/// </summary>
	public void OnClickLayerMask()
	{
		if (failToLoadMask)
		{
			failToLoadMask = false;
			LoadLayerMask(true);
		}
		else if (_uiSimulation.nowDisplayFront)
		{
			_imageMask.gameObject.SetActive(!_imageMask.gameObject.activeSelf);
		}
		else 
		{
			_imageMaskBack.gameObject.SetActive(!_imageMaskBack.gameObject.activeSelf);
		}
	}

	public void OnClickLayer(int i_index, ECTS front, ECTS back, bool layerOn = true)
	{
		if (i_index >= layerButtons.Count) return;

		_cursorObj.SetActive(true);
		// The cursor sits 5 units left of the pressed button.
		_cursorObj.transform.localPosition = layerButtons[i_index].transform.localPosition - new Vector3(5, 0);
		_curSelectedLayer = i_index;
		_curSelectedFront = front;
		_curSelectedBack = back;

		
		// With layerOn false, as auto-select passes it, no mask is downloaded and the mask is
		// marked failed, so the first mask press loads it.
		LoadLayerMask(layerOn);
		_uiSimulation.OnClickLayer(i_index);

	}

	public void FailToLoadMask()
	{
		failToLoadMask = true;
	}
	/// <summary>
	/// Only the side now displayed loads its mask, and the other side's mask image is hidden. The
	/// target is set to clear first, so the old sprite stays invisible until LoadLayerImageURL
	/// turns it white.
	/// </summary>
	public void LoadLayerMask(bool layerOn)
	{
		if (layerOn == false)
		{
			FailToLoadMask ();
		}
		else if (_uiSimulation.nowDisplayFront)
		{
			_imageMask.color = Color.clear;
			if (_curSelectedFront._mask != null)
			{
				StartCoroutine(LoadLayerImageURL(_imageMask, _curSelectedFront._mask, layerOn));
			}
			else
			{
				failToLoadMask = true;
			}
			_imageMaskBack.gameObject.SetActive(false);
		}
		else
		{
			_imageMaskBack.color = Color.clear;
			// Only the back is checked for null, since CreateLayerButton gives a null back to
			// layers past the end of the back list.
			if (_curSelectedBack != null && _curSelectedBack._mask != null)
			{
				StartCoroutine(LoadLayerImageURL(_imageMaskBack, _curSelectedBack._mask, layerOn));
			}
			else
			{
				failToLoadMask = true;
			}
			_imageMask.gameObject.SetActive(false);
		}


	}

	public void OnClickFabric(int i_index)
	{
		ClearMaskImage();
		if (DataManager.Instance().ListFID.Count < 1)
			return;
		if (i_index < 0 || DataManager.Instance().ListFabricManaged.Count <= i_index)
			return;

		FABRIC newFabric = DataManager.Instance().ListFabricManaged[i_index];

		// The copy's _original_id is the managed fabric's id, which OnClickResize later sends in
		// place of any resized id.
		FABRIC curSelectedfabric = new FABRIC();
		curSelectedfabric._id = newFabric._id;
		curSelectedfabric._original_id = newFabric._id;
		curSelectedfabric._name = newFabric._name;
		curSelectedfabric._path = newFabric._path;
		curSelectedfabric._thumb_url = newFabric._thumb_url;
		curSelectedfabric.isRemovable = newFabric.isRemovable;
		// The fabric and its thumbnail wait for a chosen layer and the layer thumbnails.
		StartCoroutine(waitForLayerLoad(curSelectedfabric));
	}

	/// <summary>
	/// A toggle group calls this for every change, so only the toggle turning on is handled. Its
	/// GameObject name picks the rate; any name other than Small, Original or Large fails the
	/// assert.
	/// </summary>
	public void OnClickResizeButton(bool newValue)
	{
		if (newValue == false)
			return;

		Toggle toggle = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>();
		if (toggle != null)
		{
			switch (toggle.name)
			{
				case "Small":
					{
						OnClickResize(ResizeRate.small);
					}
					break;
				case "Original":
					{
						OnClickResize(ResizeRate.original);
					}
					break;
				case "Large":
					{
						OnClickResize(ResizeRate.large);
					}
					break;
				default:
					{
						Debug.Assert(false, "토글 이름을 잘못 입력하셨습니다.");
					}
					break;
			}
		}
	}
	public void OnClickResize(ResizeRate rate)
	{
		// Only layers given a fabric through SetFabricContain may be resized; with no layer chosen
		// (-1) none is.
		if (_curSelectedLayer < 0 || !IsFabricContain[_curSelectedLayer])
		{
			MessageBox.Instance.Show("원단 크기 확대 축소 하기전에 원단을 선택해야 합니다.", () => { return; });
			return;
		}

		// The side not displayed is marked unloaded below, so it is loaded again once the resize
		// result arrives.
		_uiSimulation.OnClickResize();
		layerResizerates[_curSelectedLayer] = rate;
		string str_rate = ResizeRateToModeString(rate);

		ClearMaskImage();
		// The chosen layer's id is swapped for its original id only for the request, then
		// restored. For example, a layer now holding resized id 57 with original 12 is sent as 12
		// and set back to 57.
		int oldFID = layerfabricList[_curSelectedLayer]._id;
		layerfabricList[_curSelectedLayer]._id = layerfabricList[_curSelectedLayer]._original_id;
		if (_uiSimulation.nowDisplayFront)
		{
			DataManager.Instance().RequestRunFabricResize(_uiSimulation._curProductID, _curSelectedLayer, str_rate, layerfabricList);
			_uiSimulation.setImageBackLoaded(false);
		}
		else
		{
			DataManager.Instance().RequestRunFabricResizeBack(_uiSimulation._curProductBackID, _curSelectedLayer, str_rate, layerfabricList);
			_uiSimulation.setImageFrontLoaded(false);
		}
		layerfabricList[_curSelectedLayer]._id = oldFID;
	}

	/// <summary>
	/// Maps each rate to the one-letter mode the request expects; any other value gives null.
	/// </summary>
	private string ResizeRateToModeString(ResizeRate rate)
	{
		switch (rate)
		{
			case ResizeRate.small:
				return "s";
			case ResizeRate.original:
				return "o";
			case ResizeRate.large:
				return "l";
			default:
				return null;
		}
	}

	public void SetResizeRadioToggle() // 각 레이어별로 확대 지수 바인딩
	{
		// Reads the rate kept for the chosen layer, so a layer must be chosen (index 0 or more).
		resizePanelController.FocusResizeButtonOn(layerResizerates[_curSelectedLayer]);
	}

	public void InitResizeRadioToggle()
	{
		// Run when a new fabric lands on a layer, so that layer starts again at the original size.
		layerResizerates[_curSelectedLayer] = ResizeRate.original;
		resizePanelController.FocusResizeButtonOn(ResizeRate.original);
	}

	public bool IsSimulatedFabric(int fabricID)
	{
		bool isSimulated = false;

		// Compares the current ids of all layers and stops at the first match.
		foreach (FABRIC fabric in layerfabricList)
		{
			if (fabric._id == fabricID)
			{
				isSimulated = true;
				break;
			}
		}
		return isSimulated;
	}

	public bool IsSimulatedFabricAt(int fabricID)
	{
		// With no layer chosen (index -1), no fabric is simulated there yet.
		return _curSelectedLayer >= 0 && layerfabricList[_curSelectedLayer]._id == fabricID;
	}

	public void MessageReceiver(int msg)
	{
		switch (msg)
		{
			// Rebuilds the layer row from DataManager's lists. SetParent makes the cursor the last
			// child, so moving it out and back after the new buttons keeps it drawn on top of
			// them.
			case 600:
				{
					_cursorObj.transform.SetParent(this.transform);

					if (layerButtons.Count > 0)
					{
						foreach (GameObject button in layerButtons)
						{
							Destroy(button);
						}
					}
					layerButtons.Clear();
					_image.Clear();
					_button.Clear();
					layerfabricList.Clear();
					layerResizerates.Clear();
					// One button per ListFID entry; CreateLayerButton reads ListECTS at the same
					// index, so ListECTS needs at least that many entries.
					for (int i = 0; i < DataManager.Instance().ListFID.Count; i++)
					{
						CreateLayerButton(i);
					}

					_cursorObj.transform.SetParent(scrollContent.transform);
					// The width matches the 260-unit spacing used in CreateLayerButton; for
					// example, 4 layers give 1040.
					scrollContent.GetComponent<RectTransform>().sizeDelta = new Vector2(layerButtons.Count * 260, 300);
					scrollContent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

					if (DataManager.Instance().getSettingValue("AutoSelectLayer"))
					{
						// Auto-select takes layer 0 without a mask download, and ListECTSBack must
						// have a first entry.
						OnClickLayer(0, DataManager.Instance().ListECTS[0], DataManager.Instance().ListECTSBack[0], false);
					}
					else
					{
						_curSelectedLayer = -1;
						_cursorObj.SetActive(false);
						_uiSimulation.OnClickLayer(-1);
					}
					// The count is reset before the thumbnail downloads start, and the simulation
					// is requested with the default ECTS fabrics just added.
					ectsLoadCount = 0;
					LoadLayerImage();
					DataManager.Instance().RequestRunSimulation(DataManager.Instance()._curProductID, layerfabricList);
				}
				break;
		}
	}

	public void MessageReceiverWithJson(Dictionary<string, System.Object> dicJson)
	{
		if (dicJson.ContainsKey("URLID"))
		{
			// Both ids store newFid as the current fabric id of the layer at belongIndex, keeping
			// _original_id for later resizes. The values are unboxed with (int), so they must be
			// boxed ints.
			switch ((int)dicJson["URLID"])
			{
				case 900:
					{
						layerfabricList[(int)dicJson["belongIndex"]]._id = (int)dicJson["newFid"];
					}
					break;
				case 901:
					{
						layerfabricList[(int)dicJson["belongIndex"]]._id = (int)dicJson["newFid"];
					}
					break;
			}
		}
	}

	void CreateLayerButton(int index)
	{
		GameObject layerButton = Instantiate(_prefLayerButton);
		layerButton.transform.SetParent(scrollContent.transform);
		layerButton.GetComponent<RectTransform>().localScale = Vector3.one;
		// Buttons are 260 units apart, starting at 10; for example, index 2 sits at x = 530.
		layerButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(10 + 260 * index, 0);
		layerButtons.Add(layerButton);

		Button button = layerButton.GetComponent<Button>();

		ECTS front = DataManager.Instance().ListECTS[index];
		ECTS back = null;
		// The back list may be shorter; such layers get a null back, which LoadLayerMask treats as
		// a mask that failed to load.
		if (DataManager.Instance().ListECTSBack.Count > index)
			back = DataManager.Instance().ListECTSBack[index];
		// The listener captures this call's index and ECTS, so each button reports its own layer.
		button.onClick.AddListener(() => OnClickLayer(index, front, back));
		_button.Add(button);

		_image.Add(layerButton.transform.GetChild(0).GetComponent<Image>());

		ECTS curSelectedECTS = DataManager.Instance().ListECTS[index];
		// Each layer's default fabric is built from its front ECTS entry.
		FABRIC curSelectedfabric = new FABRIC();
		curSelectedfabric._id = curSelectedECTS._id;
		curSelectedfabric._name = curSelectedECTS._name;
		curSelectedfabric._path = curSelectedECTS._path;
		curSelectedfabric._thumb_url = curSelectedECTS._thumb_url;
		layerfabricList.Add(curSelectedfabric);
		layerResizerates.Add(ResizeRate.original);

		// The index is appended to the prefab-derived name, telling the buttons apart.
		layerButton.name += index;
	}

	void LoadLayerImage()
	{
		// Indexes the button and image lists by ListECTS position, so they need an entry for each
		// ECTS item.
		for (int i = 0; i < DataManager.Instance().ListECTS.Count; i++)
		{
			ECTS ects = DataManager.Instance().ListECTS[i];

			if (_button[i] != null)
			{
				_button[i].interactable = true;
			}
			StartCoroutine(LoadLayerImageURL(_image[i], ects._thumb_url));
		}
	}

	IEnumerator waitForLayerLoad(FABRIC fabric)
	{
		// A fabric pressed before any layer goes to the layer pressed next.
		while (_curSelectedLayer < 0)
			yield return null;
		// The fabric is stored at once, but the thumbnail change and the toggle reset wait below.
		// Waiting for isLoadingEcts keeps a default thumbnail that arrives late from covering the
		// fabric's thumbnail.
		layerfabricList[_curSelectedLayer] = fabric;

		while (_curSelectedLayer >= _image.Count)
			yield return null;

		while (_image[_curSelectedLayer].sprite == null)
			yield return null;

		while (isLoadingEcts)
			yield return null;

		InitResizeRadioToggle();
		StartCoroutine(LoadLayerImageURL(_image[_curSelectedLayer], fabric._thumb_url));
	}

	/// <summary>
	/// A null url does nothing, and it does not count toward ectsLoadCount. layerOn marks a mask
	/// load: a failed request marks the mask failed, and a finished one shows the image.
	/// </summary>
	IEnumerator LoadLayerImageURL(Image i_image, string i_url, bool layerOn = false)
	{
		if (i_url != null)
		{
			// The url is relative to DataManager.BaseURL.
			WWW www = new WWW(DataManager.BaseURL + i_url);
			yield return www;

			// A mask that failed to load stays hidden; the next mask press loads it again.
			if (layerOn && !string.IsNullOrEmpty(www.error))
			{
				FailToLoadMask();
				yield break;
			}

			if (i_image != null)
			{
				i_image.color = Color.white;
				// A thumbnail's texture is made from the download whether or not the request
				// succeeded.
				Texture2D tex = www.texture;
				i_image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			}
			if (layerOn)
			{
				i_image.gameObject.SetActive(true);
			}

			if (i_image != null)
			{
				// A sibling named "LoadingWhite" under the image's parent is removed after the
				// first load.
				Transform loadingTransform = i_image.transform.parent.Find("LoadingWhite");
				if (loadingTransform != null)
				{
					Destroy(loadingTransform.gameObject);
				}
			}

			// www.texture makes a new copy at each read: the one destroyed here is not the sprite's.
			DestroyImmediate(www.texture);
			www.Dispose();
			// Frees textures no longer referenced, such as those of replaced sprites.
			Resources.UnloadUnusedAssets();

			// Every finished thumbnail download while loading counts toward the ListECTS count;
			// mask loads (layerOn) do not.
			if (isLoadingEcts && !layerOn)
			{
				ectsLoadCount++;
				if (ectsLoadCount >= DataManager.Instance().ListECTS.Count)
				{
					_uiSimulation.SendMessage("panelLayerLoadComplete");
                    isLoadingEcts = false;
                }
			}
		}
	}
}
