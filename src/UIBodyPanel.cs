/*
 * Shows the products of a chosen category as a two-column grid of buttons. Initialize asks
 * DataManager for categories, and MessageReceiver reacts to numeric codes. 300 and 302 build
 * category buttons, while 100 and 101 each mark one of two product lists read. Once both lists are
 * in, BothProductListReadComplete rebuilds the grid and may auto-select a product. It then starts
 * one thumbnail download per product. OnClickTag clears the grid, shows a loading object and
 * requests a category's pictures, which restarts that cycle; product clicks go to UISimulation
 * with ids from both lists.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
public class UIBodyPanel : MonoBehaviour
{
	public GameObject _prefProductButton;
	public GameObject _prefTagButton;
	public GameObject _parentList;
	public UISimulation _uiSimulation;
	public GameObject _cursorObj;
	public ScrollRect _scrollRect;
	public Image _imageMask;
	public GameObject _parentTagButton;

	/// <summary>
	/// Set by OnClickTag and cleared by the next rebuild; while set, the rebuild may auto-select
	/// the first product.
	/// </summary>
	private bool folderLoad = false;
	public GameObject prevTagButton;
	public bool categoryLoad = false;
	public bool test = false;

	//for product
	private bool productLoaded = false;

	public GameObject LoadingPrefab;

	public UIPanelCategory Category;

	public CategoryButtonManager categoryManager;

	private bool initialize = false;
	/// <summary>
	/// While true, MessageReceiver skips rebuilding; OnClickTag resets it to false.
	/// </summary>
	private bool isalreadyLoad = false;
	List<Button> productButtons = new List<Button>();
	/// <summary>
	/// Static, so every instance shares these flags, and whichever list arrives second triggers the
	/// rebuild.
	/// </summary>
	static bool _productReadComplete = false;
	static bool _productBackReadComplete = false;
	void Start()
	{
		Initialize ();
	}

	/// <summary>
	/// Clearing ProductLoaded lets the next rebuild auto-select the first product; scrolling stays
	/// off until OnMoveFinished opens it.
	/// </summary>
	public void Initialize(bool isLayerMatchingMode = false)
	{
		ProductLoaded = false;
		categoryManager.IsLayerMatchingMode = isLayerMatchingMode;
		_cursorObj.SetActive (false);
		if (isLayerMatchingMode == false)
			DataManager.Instance ().RequestProductAllCategories ();
		else
			DataManager.Instance ().RequestLayerMatchingProductAllCategories ();
		_scrollRect.enabled = false;
	}

	void CreateTagButton (int i_index, string i_name)
	{
		GameObject newButton = Instantiate (_prefTagButton);
		newButton.transform.SetParent (_parentTagButton.transform);
		newButton.transform.localScale = Vector3.one;
		// Tags stack 120 units apart downward: index 2 sits at y -240.
		newButton.transform.localPosition = new Vector3 (0, -120 * i_index);

		Button but = newButton.GetComponent<Button> ();
		// The lambda captures this call's index, so each tag reports its own position.
		but.onClick.AddListener (() => {OnClickTag(i_index);});

		Text text = newButton.GetComponentInChildren<Text> ();
		text.text = i_name;
	}

	void CreateProductButton (int i_index, PRODUCT i_product)
	{
		GameObject newButton = Instantiate (_prefProductButton);
		newButton.transform.SetParent (_parentList.transform);
		newButton.transform.localScale = Vector3.one;
		newButton.transform.localPosition = productPosition (i_index);

		Button but = newButton.GetComponent<Button> ();
		// The URL and both ids are read once here and captured, so ListProductBack must have an
		// entry at every index ListProduct has.
		string productImageUrl = DataManager.Instance().GetProductImageURL(i_index);
		int productId = DataManager.Instance ().ListProduct [i_index]._id;
		int productBackId = DataManager.Instance ().ListProductBack [i_index]._id;
		
		but.onClick.AddListener (() => {OnClickProduct(i_index, productId, productBackId, productImageUrl);});		
		productButtons.Add (but);
	}

	public void ClearAllProductButton(){
		// GetComponentsInChildren also finds nested Buttons, and Destroy only takes effect at the
		// end of the frame.
		Button [] buttons = _parentList.GetComponentsInChildren<Button>();
		foreach (var button in buttons) {
			Destroy(button.gameObject);
		}
	}

	/// <summary>
	/// Even indices go left (x -144), odd ones right (x 145), with 406 units per row: index 5 gives
	/// (145, -1052).
	/// </summary>
	private Vector3 productPosition(int i_index){
		float x = (i_index % 2 == 0) ? -144 : 145;
		return new Vector3 (x, -240 - 406 * (i_index / 2));
	}

	IEnumerator LoadProductImage ()
	{
		int count = DataManager.Instance().ListProduct.Count;
		for(int i=0; i<count; ++i)
		{
			// Downloads run one after another and stop at the first index with no matching child.
			if (i >= _parentList.transform.childCount)
				yield break;

			Transform trans = _parentList.transform.GetChild(i);
			if (trans != null && trans.childCount > 0)
			{
				PRODUCT p = DataManager.Instance().ListProduct[i];
				
				WWW www = new WWW(DataManager.BaseURL + p._thumb_url);
				yield return www;
				
				// A list rebuilt during the download has destroyed this button; its thumbnail is
				// dropped.
				if (trans == null)
					yield break;
				Transform child = trans.GetChild(0);
				Image image = child.GetComponent<Image>();
				
				if (image != null)
				{
					Texture2D texture = www.texture;
					image.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
				}
				
				Transform childTr = null;
				if (trans != null)
				{
					childTr = trans.transform.Find("Loading");
					
				}
				
				if (childTr != null)
				{
					Destroy(childTr.gameObject);
				}
				
				DestroyImmediate(www.texture);
				www.Dispose();
				
				Resources.UnloadUnusedAssets();
			}
		}
	}

	/// <summary>
	/// Loads the thumbnail for one index; LoadProduct starts one per product, so downloads run in
	/// parallel.
	/// </summary>
	IEnumerator LoadProductLikeAsync (int i_index)
	{
		if (i_index < _parentList.transform.childCount) {
			Transform trans = _parentList.transform.GetChild (i_index);
			if (trans != null && trans.childCount > 0) {
				PRODUCT p = DataManager.Instance ().ListProduct [i_index];
				WWW www = new WWW (DataManager.BaseURL + p._thumb_url);
				yield return www;
				
				// A list rebuilt during the download has destroyed this button; its thumbnail is
				// dropped.
				if (trans == null)
					yield break;
				Transform childTr = trans.GetChild (0);
				
				Image image = childTr.GetComponent<Image> ();
				
				if (image != null) {
					Texture2D texture = www.texture;
					image.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
				}
				
				Transform child = null;
				if (trans != null) {
					child = trans.transform.Find ("Loading");
				}
				
				if (child !=null) {
					Destroy (child.gameObject);
				}
				
				DestroyImmediate (www.texture);
				www.Dispose ();
				
				Resources.UnloadUnusedAssets ();
			}
		}
	}

	private void LoadProduct()
	{
		int count = DataManager.Instance().ListProduct.Count;
		for (int i = 0; i < count; ++i) 
		{
			StartCoroutine(LoadProductLikeAsync(i));
		}
	}

	public void OnMoveFinished(bool i_isOpen)
	{
		_scrollRect.enabled = i_isOpen;
	}
	
	public void OnClickTag(int i_index)
	{
		// -1 reloads DataManager's current ProductPictureIndex without checks; another index is
		// ignored when it is the current tag or UISimulation has not finished loading a product.
		if (i_index != -1) {
			GameObject tagButton = _parentTagButton.transform.GetChild (i_index).gameObject;
			if (prevTagButton != tagButton) {
				if (_uiSimulation.isProductLoaded) {
					_uiSimulation.IsLoadingProduct = true;
				}
				else
					return;
			} 
			else
				return;
		}

		// Lets the next pair of list messages rebuild the grid.
		isalreadyLoad = false;

		// 로딩 보여준다.
		_uiSimulation.FlipButton.SetActive(false);
		_cursorObj.transform.SetParent (this.transform);
		_cursorObj.SetActive(false);

		// An existing Loading object is reused, so repeated clicks do not stack spinners.
		Transform child = transform.Find ("Loading");
		if(child == null)
		{
			child = Instantiate (LoadingPrefab).transform;
			child.name = "Loading";
			child.SetParent (transform);
			child.localScale = Vector3.one;
			child.localPosition = Vector3.zero;
		}
		// 모두 삭제
		foreach (Transform button in _parentList.transform)
			Destroy (button.gameObject);
		folderLoad = true;

		if (i_index != -1) {
			DataManager.Instance ().RequestProductPictureList (DataManager.Instance ().ListProductCategory [i_index]._cid);
		} else {
			DataManager.Instance().RequestProductPictureList(DataManager.Instance().ProductPictureIndex);
		}

		// The label and prevTagButton follow DataManager's ProductPictureIndex, not i_index.
		GameObject tag = _parentTagButton.transform.GetChild (DataManager.Instance ().ProductPictureIndex).gameObject;
		Category.Label.text = tag.GetComponentInChildren<Text> ().text;
		prevTagButton = tag;
		Category.ScrollView.Close ();
	}

	public void OnClickProduct(int i_index, int productId, int productBackId, string imageUrl)
	{
		// Indices past the grid's current child count are ignored; otherwise the mask is made
		// fully transparent.
		if (i_index < _parentList.transform.childCount) {
			_uiSimulation.OnClickProduct (i_index, folderLoad, imageUrl, productId, productBackId);
			_imageMask.color = new Color (1f, 1f, 1f, 0f);
		}
	}

	public void SetCursor(int index)
	{
		_cursorObj.SetActive (true);
		_cursorObj.transform.localPosition = productPosition (index);
	}

	public bool ProductLoaded {
		get {
			return productLoaded;
		}
		set {
			productLoaded = value;
		}
	}

	void BothProductListReadComplete(){
		Transform child = transform.Find ("Loading");
		if (child != null) {
			Destroy (child.gameObject);
		}
		int count = DataManager.Instance ().ListProduct.Count;
		if (count <= 0) {
			_uiSimulation.IsLoadingProduct = false;
			return;
		}

		RectTransform _rect = _parentList.GetComponent<RectTransform> ();
		// Two products per row, rounded up: 5 products give 3 rows and a height of 3*480+140 =
		// 1580.
		int row = (count + 1) / 2;
		_rect.sizeDelta = new Vector2(600, row * 480 + 140);

		// The cursor leaves the list before its children are destroyed, so it survives the clear.
		_cursorObj.transform.SetParent(this.transform);
		_cursorObj.SetActive(false);

		// Emptied so productButtons indices match the new grid.
		productButtons.Clear ();
		foreach (Transform button in _parentList.transform)
			Destroy (button.gameObject);

		int index = 0;
		foreach (PRODUCT product in DataManager.Instance().ListProduct)
			/* Product */
		{
			CreateProductButton(index, product);
			index++;
		}
		_parentList.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
		_cursorObj.transform.SetParent (_parentList.transform);
		// Last sibling draws the cursor above the product buttons.
		_cursorObj.transform.SetAsLastSibling ();

		// set default button
		if (DataManager.Instance().defaultClickButtonIndex != -1)
		{
			// The default index is used once, then reset to -1.
			ClickProductButton(DataManager.Instance().defaultClickButtonIndex);
			DataManager.Instance().defaultClickButtonIndex = -1;
		}

		// The first product is auto-selected when the reload came from a tag or _exString lacks
		// "ProductMore, ", and only while ProductLoaded is false.
		if (folderLoad || SceneChanger.Instance()._exString.Contains("ProductMore, ") == false)
		{
			if (!ProductLoaded)
			{
				SetCursor (0);
				OnClickProduct (0, DataManager.Instance ().ListProduct [0]._id, DataManager.Instance ().ListProductBack [0]._id, DataManager.Instance ().GetProductImageURL (0));
				ProductLoaded = true;
			}
			folderLoad = false;
		}

		// Thumbnails start only after every button exists, and the loading flag is cleared even if
		// they are still downloading.
		LoadProduct ();
		_uiSimulation.IsLoadingProduct = false;
	}

	public void ClickProductButton(int index)
	{	
		// Acts as a tap; index must be below productButtons.Count.
		productButtons[index].onClick.Invoke();
	}

	public bool IsMatchedProductButton(int index, int id)
	{
		// An index past the list end yields false rather than throwing.
		if (DataManager.Instance().ListProduct.Count <= index)
			return false;
		else
			return DataManager.Instance().ListProduct[index]._id == id;
	}

	public void MessageReceiver(int msg)
	{
		switch (msg) {
		case 100://DataManager.DATA_LOADED:
			// For example, 101 then 100: the second message finds both flags set, rebuilds, and
			// clears both for the next request.
			_productReadComplete = true;
			if(_productBackReadComplete && !isalreadyLoad)
			{
				initialize = true;
				BothProductListReadComplete ();
				_productReadComplete = false;
				_productBackReadComplete = false;
			}
			break;
		case 101:
			_productBackReadComplete = true;
			if(_productReadComplete && !isalreadyLoad)
			{
				initialize = true;
				BothProductListReadComplete ();
				_productReadComplete = false;
				_productBackReadComplete = false;
			}
			break;
		case 300://DataManager.CATEGORY_LOADED:
			categoryManager.MakeCategoryButton();
			categoryLoad = true;
			break;
		case 302://DataManager.DEFAULT_CATEGORY_LOADED:	//이미 받아온 상태
			categoryManager.MakeCategoryButton();
			categoryLoad = true;
			break;
		}	
	}
	void Update(){
	}
}
