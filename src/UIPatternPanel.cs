/*
 * Builds and refreshes a two-column scrolling grid of fabric buttons from DataManager's
 * ListFabricManaged, and routes fabric selection, deletion, image search and category switching.
 * Enabling the component hides the selection cursor and requests the category list. Results come
 * back through MessageReceiver: case 200 destroys the old buttons, creates one per fabric, resizes
 * the grid and starts one thumbnail download per button. Clicking a fabric passes its index to the
 * layer panel and the simulation, then moves the cursor over that button. Choosing a category tag
 * clears the grid, shows a loading overlay and requests that category's picture list. PatternArray
 * shares its indices with ListFabricManaged.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UIExtensions.ScrollToSelect;
using JsonFx.Json;
using System.Collections;
using System.Collections.Generic;

public class UIPatternPanel : MonoBehaviour {
	public GameObject _prefPatternButton;
	public GameObject _prefTagButton;
	public GameObject _parentList;
	public GameObject _objPatternReceiver;
	public UISimulation _uiSimulation;
	public UILayerPanel _uiLayerPanel;
	public GameObject _cursorObj_Fabric;
	public Button[] _buttonLayer;
	public ScrollRect _scrollRect;
	public GameObject _parentTagButton;
	public GameObject prevTagButton;
	public GameObject LoadingPrefab;
	private int deleteIndex;
	public UIPanelCategory Category;
	public ImageSearchModule _imageSearchModule;
	public CategoryButtonManager categoryManager;
	public int _startLayer = 0;
	public int _countPattern = 6;
	/// <summary>
	/// Buttons by fabric index. Case 200 replaces the array with a new one sized to the fabric
	/// count, so PatternArray[i] is the button for ListFabricManaged[i].
	/// </summary>
	private GameObject[] PatternArray = new GameObject[] { };
	private bool folderLoad = false;
	/// <summary>
	/// Set true once the grid has been built; SetDefaultFabric polls it before selecting fabric 0.
	/// </summary>
	private bool isFabricListReadComplete = false;

    private void OnEnable()
    {
        Initialize();
    }

    public void Initialize()
    {
        _cursorObj_Fabric.SetActive(false);
        DataManager.Instance().RequestFabricCategoryList();
    }

	private void CreateFabricButton(int i_index) {
		GameObject fabricButtonObj = Instantiate(_prefPatternButton);
		fabricButtonObj.transform.SetParent(_parentList.transform);
		fabricButtonObj.transform.localScale = Vector3.one;
		PatternArray[i_index] = fabricButtonObj;

		int col = i_index % 2;
		int row = i_index / 2;

		float rectPanelWidth = _parentList.GetComponent<RectTransform>().sizeDelta.x;
		fabricButtonObj.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1);
		fabricButtonObj.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1);
		// The anchor is at the top centre, so x is measured from the panel's horizontal middle.
		// With a 600-wide panel, index 3 has col 1 and row 1: x = -150 + 5 + 290 = 145 and y =
		// -150 - 300 = -450.
		fabricButtonObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-rectPanelWidth / 4 + 5 + (rectPanelWidth / 2 - 10) * col, -150 - 300 * row);

		Button button = fabricButtonObj.GetComponent<Button>();
		// The lambda captures the parameter i_index, so each button keeps its own index.
		button.onClick.AddListener(() => {
			OnClickFabric(i_index);
		});

		GameObject deleteB = fabricButtonObj.transform.Find("Delete").gameObject;
		// Only removable fabrics keep a working Delete child; on the others it is destroyed.
		if (DataManager.Instance().ListFabricManaged[i_index].isRemovable)
		{
			Button deleteButton = deleteB.GetComponent<Button>();
			deleteButton.onClick.AddListener(() => {
				OnClickDeleteFabric(i_index, fabricButtonObj);
			});
		}
		else
		{
			Destroy(deleteB);
		}

		GameObject searchB = fabricButtonObj.transform.Find("Search").gameObject;
		Button searchButton = searchB.GetComponent<Button>();
		searchButton.onClick.AddListener(() => {
			OnClickSearchFabric(i_index);
		});
	}

	public void OnClickDeleteFabric(int i_index, GameObject button)
    {
	    // A fabric used by the current simulation cannot be deleted, so only a message is shown.
	    int fabricID = DataManager.Instance().ListFabricManaged[i_index]._id;

	    if (_uiLayerPanel.IsSimulatedFabric(fabricID))
	    {
        	MessageBox.Instance.Show("이 원단은 현재 시뮬레이션 되있는 원단이므로 삭제할 수 없습니다.");
	    }
	    else
	    {
            Sprite deleteSprite = button.transform.GetChild(0).GetComponent<Image>().sprite;

        	// The prompt numbers fabrics from 1 and shows the button's thumbnail from its first
        	// child. Only confirming sends the delete request; the grid itself is not changed
        	// here.
        	MessageBox.Instance.Show((i_index+1) + "번 원단을 삭제하시겠습니까?", deleteSprite, () => {
        		DataManager.Instance().RequestDeleteFabric(DataManager.Instance().ListFabricManaged[i_index]._id);
        	}, () => { /* on cancel; do nothing */ } );
	    }
	}

	public void OnClickSearchFabric(int f_index)
	{
		_imageSearchModule.RequestImageSearch(f_index);
	}

	//Fabric Click Function
	public void OnClickFabric(int i_index)
    {
	    // 유효 범위 확인
	    if(i_index >= _parentList.transform.childCount)
        {
			// Ignores indices beyond the grid's children, for example after OnClickTag's clearing
			// has taken effect.
			return;
        }

	    // When IsSimulatedFabricAt reports this fabric's id, the click is ignored and nothing is
	    // reloaded.
	    if (_uiLayerPanel.IsSimulatedFabricAt(DataManager.Instance().ListFabricManaged[i_index]._id))
	    {
	        return;
        }
	    else
	    {
	        // The layer panel and the simulation receive the same index before the cursor moves.
	        _uiLayerPanel.OnClickFabric(i_index);
	        _uiSimulation.OnClickFabric(i_index);
	        CursorMove(i_index);
	    }
	}

	public void CursorMove(int i_index)
	{
		// Passing -1 hides the cursor. Any other value shows it at that button's world position.
		if(i_index == -1)
		{
			_cursorObj_Fabric.SetActive(false);
			return;
		}
		else
		{
			_cursorObj_Fabric.SetActive(true);
		}

		// GetChild(i) returns button i because case 200 moves the cursor after the buttons in the
		// child list.
		var child = _parentList.transform.GetChild(i_index);
		_cursorObj_Fabric.transform.position = child.position;
	}

	public void MessageReceiver(int msg)
	{
		switch (msg)
        {
	        case 222 :
		        MessageBox.Instance.Show("패턴 이미지 파일을 \n 삭제하였습니다.");
		        // Re-requests the category list, as OnEnable does.
		        Initialize();
		        break;
	        case 223 :
		        MessageBox.Instance.Show("패턴 이미지 파일을 \n 전송하였습니다.");
		        Initialize();
		        break;

	        case 200 :
		        // Removes the overlay created by OnClickTag.
		        Transform LoadingTransform = transform.Find("Loading");
		        if (LoadingTransform != null)
			        Destroy(LoadingTransform.gameObject);

	            int num_fabrics = DataManager.Instance().ListFabricManaged.Count;
	            // An empty list only clears the loading flag and returns before the grid or cursor
	            // is touched.
	            if (num_fabrics == 0)
	            {
		            _uiSimulation.IsLoadingFabric = false;
		            return;
	            }

	            RectTransform rect = _parentList.GetComponent<RectTransform>();
	            // Rows hold two buttons, rounded up: 5 fabrics give 3 rows and a height of 300 * 3
	            // + 100 = 1000.
	            int num_fabricsInCol = (num_fabrics + 1) / 2;
	            rect.sizeDelta = new Vector2(600, 300 * num_fabricsInCol + 100);

	            if (PatternArray.Length > 0)
	            {
		            // DestroyImmediate takes the old buttons out of the hierarchy at once. With
		            // deferred destruction they would still be children while the new ones are
		            // added, which would shift GetChild indices.
		            for (int i = 0; i < PatternArray.Length; ++i)
			            DestroyImmediate(PatternArray[i]);
	            }

	            PatternArray = new GameObject[num_fabrics];
	            for (int i = 0; i < num_fabrics; ++i)
	            {
		            CreateFabricButton(i);
	            }

	            // Setting the parent away and back puts the cursor last among the children, after
	            // every new button. The list is then scrolled back to the top.
	            _cursorObj_Fabric.transform.SetParent(_parentList.transform.parent);
	            _cursorObj_Fabric.transform.SetParent(_parentList.transform);
	            _parentList.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
	            // Downloads start before the flags are cleared; each one finishes in its own
	            // coroutine.
	            LoadFabric();
	            _uiSimulation.IsLoadingFabric = false;
	            isFabricListReadComplete = true;
		        break;
	        case 400 :
		        categoryManager.MakeCategoryButton();
		        break;
	        // Case 600 falls through to default and does nothing.
	        case 600 : // 원단 업로드 성공 시
		    default :
		        break;

		}
	}
	private IEnumerator SetDefaultFabric()
    {
	    // Waits for the end of the frame, then checks every frame until the grid exists before
	    // selecting the first fabric.
	    yield return new WaitForEndOfFrame();
		
	    while (isFabricListReadComplete == false)
	    {
	    	Debug.Log("페브릭 부터 읽으라");
	        yield return null;
	    }
	    OnClickFabric(0);
	    folderLoad = false;
    }

	//원단 사진 읽어오는 코드
	private void LoadFabric()
    {
        if (_parentList.transform != null && DataManager.Instance().ListFabricManaged != null)
        {
            int count = DataManager.Instance().ListFabricManaged.Count;
            for (int i = 0; i < count; ++i)
				StartCoroutine(LoadFabricLikeAsync(i));
        }
	}
	/// <summary>
	/// Downloads one thumbnail from DataManager.BaseURL plus the fabric's _thumb_url into the
	/// button's first child Image. An index past PatternArray ends the coroutine without a request.
	/// </summary>
	private IEnumerator LoadFabricLikeAsync(int i)
	{
		if(i >= PatternArray.Length)
			yield break;

		Transform item = PatternArray[i].transform;
		if(item != null && item.childCount > 0)
		{
			Image image = item.GetChild(0).GetComponent<Image>();
			FABRIC fabric = DataManager.Instance().ListFabricManaged[i];

			WWW www = new WWW(DataManager.BaseURL + fabric._thumb_url);

			yield return www;

			// A failed request keeps the button's picture rather than showing the error texture.
			if(image != null && string.IsNullOrEmpty(www.error))
			{
				image.color = Color.white;
				Texture2D tex = www.texture;
				// The sprite covers the whole texture with a centred pivot, and aspect is
				// preserved in the button.
				image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				image.type = Image.Type.Simple;
				image.preserveAspect = true;
			}

			// The LoadingWhite placeholder is removed whether the download succeeded or not.
			Transform whiteLoading = null;
			if(item != null)
			{
				whiteLoading = item.transform.Find("LoadingWhite");
			}

			if(whiteLoading != null)
			{
				Destroy(whiteLoading.gameObject);
			}

			DestroyImmediate(www.texture);

			www.Dispose();

			Resources.UnloadUnusedAssets();
		}
	}

	public void OnMoveFinished(bool i_isOpen)
	{
		// Scrolling and the tag buttons are available only while the panel is open.
		_scrollRect.enabled = i_isOpen;
		_parentTagButton.SetActive(i_isOpen);
	}

	private void CreateTagButton(int i_index, string i_name)
	{
        GameObject TagButtonObj = Instantiate(_prefTagButton);
        TagButtonObj.transform.SetParent(_parentTagButton.transform);
        TagButtonObj.transform.localScale = Vector3.one;
		// Tags stack downward 120 units apart, so index 2 sits at y = -240.
		TagButtonObj.transform.localPosition = new Vector3(0, -120 * i_index);
			
		Button button = TagButtonObj.GetComponent<Button>();
		button.onClick.AddListener(() => {
			OnClickTag(i_index);
		});
		Text text = TagButtonObj.GetComponentInChildren<Text>();
		text.text = i_name;
	}

	private void RemoveAllTagButtons()
	{
		// Destroys every Button found under the tag parent, including nested ones.
		Button[] buttons = _parentTagButton.GetComponentsInChildren<Button>();
		foreach (Button b in buttons)
		{
			Destroy(b.gameObject);
		}
	}

	//Tag Button Click
	public void OnClickTag(int i_index)
	{
		//버튼 중복 방지 코드 (버튼을 다시 클릭하면 재로딩, 프리징 여부)
		if (i_index != -1)
		{
			// Clicking the tag that is already selected does nothing. Otherwise the switch goes
			// ahead only when the simulation has a fabric loaded, and the simulation is marked as
			// loading.
			if (prevTagButton == _parentTagButton.transform.GetChild(i_index).gameObject)
			{
				return;
			}

			if(_uiSimulation.isFabricLoaded)
				_uiSimulation.IsLoadingFabric = true;
			else
				return;
		}

		// The cursor is moved out of the grid before its children are destroyed, so it is not
		// destroyed with them.
		_cursorObj_Fabric.transform.SetParent(transform);
		_cursorObj_Fabric.SetActive(false);
		// An existing overlay is reused; case 200 removes it when the new list arrives.
		Transform tr = transform.Find("Loading");
		if (tr == null)
		{
			tr = Instantiate(LoadingPrefab).transform;
			tr.name = "Loading";
			tr.SetParent(transform);
			tr.localScale = Vector3.one;
			tr.localPosition = Vector3.zero;
		}

		foreach (Transform child in _parentList.transform)
		{
			Destroy(child.gameObject);
		}

		folderLoad = true;
		if (i_index != -1)
		{
			// A tag index is turned into that category's _cid. Passing -1 requests
			// DataManager.FabricPictureIndex instead.
			DataManager.Instance().RequestFabricPictureList(DataManager.Instance().ListFabricCategory[i_index]._cid, 3);		
		}
		else
		{
			DataManager.Instance().RequestFabricPictureList(DataManager.Instance().FabricPictureIndex, 3);
		}

		// The label and prevTagButton come from the tag at DataManager.FabricPictureIndex, not
		// from i_index.
		GameObject currentTagButton = _parentTagButton.transform.GetChild(DataManager.Instance().FabricPictureIndex).gameObject;
		Category.Label.text = currentTagButton.GetComponentInChildren<Text>().text;
		prevTagButton=currentTagButton;

		Category.ScrollView.Close();

	}

	public void OnClickAddFabric()
	{
		FileUploader.Instance().OpenImage();
	}

	public void FlipImage()
	{
		_uiLayerPanel.ClearMaskImage();
	}
}
