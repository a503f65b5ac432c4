using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The app's data and request hub, one for the whole run: the lists and values the screens share,
/// the user's session, the pictures handed from screen to screen, and every request to the server
/// with the handler that reads its reply.
/// </summary>
public class DataManager
{
	public enum MESSAGE
	{
		FABRIC_INSERT_COMPLETE = 223,
	}

	public static string MainURL = "http://localhost:8080";
	public static string BaseURL = MainURL;

	private static DataManager _instance;

	public static DataManager Instance()
	{
		if (_instance == null)
			_instance = new DataManager();
		return _instance;
	}

	// Products, fabrics and categories
	public List<PRODUCT> ListProduct = new List<PRODUCT>();
	public List<PRODUCT> ListProductBack = new List<PRODUCT>();
	public List<FABRIC> ListFabricManaged = new List<FABRIC>();
	public List<CATEGORY> ListProductCategory = new List<CATEGORY>();
	public List<CATEGORY> ListFabricCategory = new List<CATEGORY>();
	public List<CATEGORY_LEVEL> ListProductAllCategories = new List<CATEGORY_LEVEL>();
	public List<CATEGORY_LEVEL> ListFabricAllCategories = new List<CATEGORY_LEVEL>();
	/// <summary>
	/// Indexes into ListProductCategory / ListFabricCategory of the category last asked for, -1 when
	/// it is not one of them (a deeper category of the tree).
	/// </summary>
	public int ProductPictureIndex = 0;
	public int FabricPictureIndex = 0;
	public bool ReadFront = true;
	/// <summary>
	/// Product button to press once the next product list is built; -1 when none.
	/// </summary>
	public int defaultClickButtonIndex = -1;

	// Layers of the product shown: ECTS ids and their details, front and back
	public List<int> ListFID = new List<int>();
	public List<int> ListFIDBack = new List<int>();
	public List<ECTS> ListECTS = new List<ECTS>();
	public List<ECTS> ListECTSBack = new List<ECTS>();
	/// <summary>
	/// The front product whose layers were last asked for (RequestLayerInfo).
	/// </summary>
	public int _curProductID = 0;

	// Layer matching
	public List<LayerMatchModel> layermatchModels = new List<LayerMatchModel>();
	public Dictionary<string, List<LayerMatchModel>> layermatchModelsWithCategory = new Dictionary<string, List<LayerMatchModel>>();
	public bool loadedLayermatchModels = false;

	// Simulation and search results
	public string SimulURL;
	public string SimulOnlyColthURL;
	public string ImageSearchURL;
	public string recentSimulationKey;
	public string recentSimulationKeyBack;
	public int left, right, top, bottom;

	// Server and user
	public Dictionary<string, object> serverInfo = new Dictionary<string, object>();
	public string BaseServerName = "기본서버";
	public string CurrentServerCode = "";
	public string UserID = "";
	public string UserAuth = "";
	/// <summary>
	/// The headers sent with every request: "Cookie: sessionid=..." once logged in, empty before.
	/// </summary>
	public Dictionary<string, string> SessionCookie = new Dictionary<string, string>();

	// Pictures handed between screens
	public Texture2D _textureShot;
	public Texture2D FlatedTexture;
	public Texture2D midSetTexture;
	public int midSetMidPos;
	public bool midSetDirty = false;
	public Texture2D smartCameraBackgroundImage;
	public List<Vector2> RepeatFound = new List<Vector2>();
	public List<float> RepeatSimilarity = new List<float>();
	public bool RepeatFoundIsON = false;
	public Vector3[] LastFlatGrabPoints = new Vector3[4];
	public Vector3[] LastClipGrabPoints = new Vector3[4];

	private Dictionary<int, ResponseHandler> _handlers = new Dictionary<int, ResponseHandler>();
	private WWWHelper _signedHelper;

	public string filePath
	{
		get { return Application.persistentDataPath; }
	}

	public bool SessionCookieIsSet
	{
		get { return SessionCookie.ContainsKey("Cookie"); }
	}

	/// <summary>
	/// i_cookie is the sessionid part of the login reply's Set-Cookie.
	/// </summary>
	public void SetSessionCookie(string i_cookie)
	{
		int start = i_cookie.IndexOf("sessionid");
		SessionCookie["Cookie"] = (start >= 0) ? i_cookie.Substring(start).Trim() : i_cookie.Trim();
	}

	public void ClearUserInformation()
	{
		UserID = "";
		UserAuth = "";
		SessionCookie.Clear();
	}

	public void SetShotTexture(Texture2D i_tex)
	{
		_textureShot = i_tex;
	}

	public Texture2D ClipedTexture;
	/// <summary>
	/// The last GrabView.TextureFlat result.
	/// </summary>
	public Texture2D flatImage;

	/// <summary>
	/// The editor's clip on its way to Stretch.
	/// </summary>
	public void SetTempTexture(Texture2D i_tex)
	{
		ClipedTexture = i_tex;
	}

	public bool getSettingValue(string i_name)
	{
		return PlayerPrefs.GetInt(i_name, 1) == 1;
	}

	public void setSettingValue(string i_name, bool i_value)
	{
		PlayerPrefs.SetInt(i_name, i_value ? 1 : 0);
		PlayerPrefs.Save();
	}

	public string GetProductImageURL(int i_index)
	{
		return BaseURL + ListProduct[i_index]._path;
	}

	public string GetProductImageBackURL(int i_index)
	{
		return BaseURL + ListProductBack[i_index]._path;
	}

	/// <summary>
	/// Tells every MessageReceiver on the scene's canvas.
	/// </summary>
	public void SendBroadcastMessage(MESSAGE i_message)
	{
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		if (canvas != null)
			canvas.BroadcastMessage("MessageReceiver", (int)i_message, SendMessageOptions.DontRequireReceiver);
	}

	public static void CheckFolder(string i_path)
	{
		if (!Directory.Exists(i_path))
			Directory.CreateDirectory(i_path);
	}

	/// <summary>
	/// Keeps i_path from i_folder on: ".../0/DPing/Simulation/a.png" with "/DPing" gives
	/// "/DPing/Simulation/a.png"; a path without the folder is kept whole.
	/// </summary>
	public static string StringTrimmerForFileAndFolder(string i_path, string i_folder)
	{
		int start = i_path.IndexOf(i_folder);
		return (start >= 0) ? i_path.Substring(start) : i_path;
	}

	//------------------------------------------------------------------------------------------
	// Requests. Each registers its reply's handler under id % 10000 (ECTS ids are
	// slot*10000 + 600/601) and goes out to BaseURL with the session cookie.
	// Form fields (as stubs/server reads them): login username, password (UILogin); simulation
	// run pid, fids (fabric id per layer, comma-separated, in layer order), key; resize pid,
	// layer (index), mode (s/o/l), fids; delete fid; search fid or url (query); temp image
	// multipart file field "file".
	//------------------------------------------------------------------------------------------

	/// <summary>
	/// Subscribes once to WWWHelper's replies (again only if that helper was destroyed).
	/// </summary>
	public void SignupToWWWHelper()
	{
		WWWHelper helper = WWWHelper.Instance;
		if (_signedHelper == helper)
			return;
		helper.OnHttpRequest += OnHttpRequest;
		_signedHelper = helper;
	}

	/// <summary>
	/// Replies that arrive after the scene ends are not handled until the next scene signs up.
	/// </summary>
	public void EndScene()
	{
		if (_signedHelper != null)
			_signedHelper.OnHttpRequest -= OnHttpRequest;
		_signedHelper = null;
	}

	void OnHttpRequest(int i_id, WWW i_www)
	{
		// Replies the screens read themselves (login, join) have no handler here.
		ResponseHandler handler;
		if (!_handlers.TryGetValue(i_id % 10000, out handler))
			return;

		if (i_www.error != null)
		{
			Debug.Log("[Error] " + i_id + " " + i_www.error + "\n" + i_www.url);
			return;
		}
		handler.ResponseParing(i_www, i_id);
	}

	void Get(int i_id, ResponseHandler i_handler, string i_path)
	{
		_handlers[i_id % 10000] = i_handler;
		SignupToWWWHelper();
		WWWHelper.Instance.getHeader(i_id, BaseURL + i_path, SessionCookie);
	}

	void Post(int i_id, ResponseHandler i_handler, string i_path, Dictionary<string, string> i_fields, byte[] i_file = null)
	{
		_handlers[i_id % 10000] = i_handler;
		SignupToWWWHelper();
		WWWHelper.Instance.postHeader(i_id, BaseURL + i_path, i_fields, SessionCookie, i_file, "temp.png");
	}

	/// <summary>
	/// Callers pass a category id (tag and tree buttons) or hand the current index back (Title,
	/// reloads). An id of the list wins; the current index names its category; any other id is a
	/// deeper category, index -1.
	/// </summary>
	static int CategoryIndex(List<CATEGORY> i_list, int i_value, int i_curIndex)
	{
		int index = i_list.FindIndex(c => c._cid == i_value);
		if (index < 0 && i_value == i_curIndex && i_list.Count > 0)
			index = Mathf.Clamp(i_curIndex, 0, i_list.Count - 1);
		return index;
	}

	public void RequestProductCategoryList()
	{
		Get(300, new ProductCateGoryListHandler(), "/product/category");
	}

	public void RequestProductAllCategories()
	{
		Get(302, new ProductAllCategoriesHandler(), "/product/category/tree");
	}

	public void RequestLayerMatchingProductAllCategories()
	{
		Get(303, new ProductAllCategoriesHandler(), "/layermatching/category/tree");
	}

	public void RequestProductPictureList(int i_cid)
	{
		ProductPictureIndex = CategoryIndex(ListProductCategory, i_cid, ProductPictureIndex);
		int cid = (ProductPictureIndex >= 0) ? ListProductCategory[ProductPictureIndex]._cid : i_cid;
		Get(301, new ProductPictureListHandler(), "/product/picture?cid=" + cid);
	}

	public void RequestProductList(int i_cid)
	{
		Get(100, new ProductListHandler(true), "/product/list?cid=" + i_cid);
	}

	public void RequestProductListBack(int i_cid)
	{
		Get(101, new ProductListHandler(false), "/product/list?cid=" + i_cid);
	}

	public void RequestFabricCategoryList()
	{
		Get(400, new FabricCategoryListHandler(), "/fabric/category");
	}

	public void RequestFabricPictureList(int i_cid, int i_count)
	{
		FabricPictureIndex = CategoryIndex(ListFabricCategory, i_cid, FabricPictureIndex);
		int cid = (FabricPictureIndex >= 0) ? ListFabricCategory[FabricPictureIndex]._cid : i_cid;
		Get(401, new FabricPictureList(), "/fabric/picture?cid=" + cid + "&n=" + i_count);
	}

	/// <summary>
	/// Without a category: the list the server gives first (Title).
	/// </summary>
	public void RequestFabricList(int i_cid = -1)
	{
		Get(200, new FabricListHandler(), (i_cid < 0) ? "/fabric/list" : "/fabric/list?cid=" + i_cid);
	}

	public void RequestDeleteFabric(int i_fid)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		fields.Add("fid", i_fid.ToString());
		Post(222, new FabricDeleteHandler(), "/manager/fabric/delete", fields);
	}

	public void RequestLayerInfo(int i_pid)
	{
		_curProductID = i_pid;
		Get(500, new LayerInfoHandler(true), "/product/layer?pid=" + i_pid);
	}

	public void RequestLayerBackInfo(int i_pid)
	{
		Get(501, new LayerInfoHandler(false), "/product/layer?pid=" + i_pid);
	}

	public void RequestEtcs(int i_fid, int i_index)
	{
		Get(i_index * 10000 + 600, new EtcsInfoHandler(true), "/ects?id=" + i_fid);
	}

	public void RequestEtcsBack(int i_fid, int i_index)
	{
		Get(i_index * 10000 + 601, new EtcsInfoHandler(false), "/ects?id=" + i_fid);
	}

	static Dictionary<string, string> FabricFields(int i_pid, List<FABRIC> i_layerFabrics)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		fields.Add("pid", i_pid.ToString());
		fields.Add("fids", string.Join(",", i_layerFabrics.ConvertAll(f => f._id.ToString())));
		return fields;
	}

	public void RequestRunSimulation(int i_pid, List<FABRIC> i_layerFabrics)
	{
		recentSimulationKey = Guid.NewGuid().ToString("N");
		Dictionary<string, string> fields = FabricFields(i_pid, i_layerFabrics);
		fields.Add("key", recentSimulationKey);
		Post(700, new RunSimulationHandler(true), "/simulation/run", fields);
	}

	public void RequestRunSimulationBack(int i_pid, List<FABRIC> i_layerFabrics)
	{
		recentSimulationKeyBack = Guid.NewGuid().ToString("N");
		Dictionary<string, string> fields = FabricFields(i_pid, i_layerFabrics);
		fields.Add("key", recentSimulationKeyBack);
		Post(701, new RunSimulationHandler(false), "/simulation/run", fields);
	}

	public void RequestRunFabricResize(int i_pid, int i_layer, string i_mode, List<FABRIC> i_layerFabrics)
	{
		Dictionary<string, string> fields = FabricFields(i_pid, i_layerFabrics);
		fields.Add("layer", i_layer.ToString());
		fields.Add("mode", i_mode);
		Post(900, new RunFabricResizeHandler(true), "/simulation/resize", fields);
	}

	public void RequestRunFabricResizeBack(int i_pid, int i_layer, string i_mode, List<FABRIC> i_layerFabrics)
	{
		Dictionary<string, string> fields = FabricFields(i_pid, i_layerFabrics);
		fields.Add("layer", i_layer.ToString());
		fields.Add("mode", i_mode);
		Post(901, new RunFabricResizeHandler(false), "/simulation/resize", fields);
	}

	/// <summary>
	/// Searches for the fabric at i_index of ListFabricManaged.
	/// </summary>
	public void RequestRunSearchImage(int i_index)
	{
		Get(800, new RunSearchImageHandler(), "/search?fid=" + ListFabricManaged[i_index]._id);
	}

	public void RequestRunSearchImage(string i_url)
	{
		Get(800, new RunSearchImageHandler(), "/search?url=" + Uri.EscapeDataString(i_url));
	}

	public void RequestSaveTempImage(Texture2D i_tex)
	{
		Post(1000, new SaveTempImageHandler(), "/search/temp", new Dictionary<string, string>(), i_tex.EncodeToPNG());
	}

	public void RequestGetServerInfoByCode(string i_code)
	{
		Get(1100, new GetServerInfoByCode(), "/server?code=" + Uri.EscapeDataString(i_code));
	}

	public void RequestGetLayerMatchingModels()
	{
		Get(1200, new GetLayerMatchModels(), "/layermatching/models");
	}
}
