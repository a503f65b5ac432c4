/*
 * Shows an image on a quad with four corner handles and a border mesh, and warps the image area
 * inside the handles into a new upright texture. Initialize fits the quad to the texture's aspect
 * within maxScaleX by maxScaleY and puts handles 0 to 3 at its top-left, top-right, bottom-left
 * and bottom-right corners. It narrows every handle's _rectOut to the quad, builds the mesh and
 * records _rectOrig. Update reshapes the mesh from the handles each frame and, when isDragEnable
 * is set, drags all four together. TextureFlat maps the handles through an OpenCV perspective
 * transform, relying on the same 0 to 3 order.
 */
using UnityEngine;

public class GrabView : MonoBehaviour {

	/// <summary>
	/// Id of the held GrabPoint, or -1 when none; GrabPoint sets and clears it so only one handle
	/// is captured at a time.
	/// </summary>
	public int _grabId = -1;
	public GameObject[] _grabPoint;
	public Rect _rectOrig;
	
	public Texture2D _texRead;
	public Texture2D _texWrite;
	public GameObject _objQuad;

	Vector3 prevScreenPoint;

    /// <summary>
    /// setGrabPoint restores LastFlatGrabPoints when this is 1, otherwise LastClipGrabPoints.
    /// </summary>
    public int Mode = -1;

    public float maxScaleX = 4.78f;
    public float maxScaleY = 6.5f;
	public bool loadGrabState = false;

	/// <summary>
	/// Set by Initialize so Start skips initializing again after an explicit call.
	/// </summary>
	bool alreadyInitialize = false;

	public bool isDragEnable = false;
	bool isCaptured = false;


	// Use this for initialization
	void Start () {
		
		if( !alreadyInitialize )
			Initialize(loadGrabState);
	}

	void QuadAndPointSetting(){


		// A wide image pins the width. A 2000x1000 texture has aspect 2, and 2 × 6.5 = 13 >= 4.78,
		// so the quad becomes 4.78 by 2.39.
		float aspect = (float)_texRead.width/ (float)_texRead.height;
		
		Transform trans = _objQuad.GetComponent<Transform>();

		// Matching Image
        if (aspect * maxScaleY >= maxScaleX)
        {
            trans.localScale = new Vector3(maxScaleX, maxScaleX / aspect, trans.localScale.z); 
            Rect rectOut = _grabPoint[0].GetComponent<GrabPoint>()._rectOut;
            // The clamp area shrinks by the unused height and stays centred. With a 1600-high rect
            // and quad height 2.39, y rises by (6.5 - 2.39) / 2 × 1600 / 6.5 ≈ 505.8 and height
            // becomes ≈ 588.3.
            rectOut.y += (maxScaleY - trans.localScale.y) / 2 * rectOut.height / maxScaleY;
            rectOut.height = rectOut.height * trans.localScale.y / maxScaleY;
            foreach(GameObject grPoint in _grabPoint)
            {                
                grPoint.GetComponent<GrabPoint>().SetRectOut(rectOut);
            }
            Debug.Log("aspect * maxScaleY >= maxScaleX");
        }
        else
        {
            // A tall image pins the height to maxScaleY instead, and the clamp area narrows about
            // its centre on x in the same way.
            trans.localScale = new Vector3(aspect * maxScaleY, maxScaleY, trans.localScale.z);
            Rect rectOut = _grabPoint[0].GetComponent<GrabPoint>()._rectOut;
            rectOut.x += (maxScaleX - trans.localScale.x) / 2 * rectOut.width / maxScaleX;
            rectOut.width = rectOut.width * trans.localScale.x / maxScaleX;
            foreach (GameObject grPoint in _grabPoint)
            {
                grPoint.GetComponent<GrabPoint>().SetRectOut(rectOut);
            }
            Debug.Log("aspect * maxScaleY < maxScaleX");
        }

        float halfWidth = trans.localScale.x / 2.0f;
        float halfHeight = trans.localScale.y / 2.0f;
        // Handles go to the quad's corners at local z -1, in the 0 to 3 order that GetGrabRect,
        // the mesh and TextureFlat read.
        _grabPoint[0].GetComponent<Transform>().localPosition = new Vector3(-halfWidth, halfHeight, -1.0f);
        _grabPoint[1].GetComponent<Transform>().localPosition = new Vector3( halfWidth, halfHeight, -1.0f);
        _grabPoint[2].GetComponent<Transform>().localPosition = new Vector3(-halfWidth,-halfHeight, -1.0f);
        _grabPoint[3].GetComponent<Transform>().localPosition = new Vector3( halfWidth,-halfHeight, -1.0f);
        
		
	}

	void GrabPointRectOutSetting(){
		Rect grabRect =
		new Rect(_grabPoint[0].transform.position.x,_grabPoint[0].transform.position.y,
		_grabPoint[3].transform.position.x - _grabPoint[0].transform.position.x,
		_grabPoint[3].transform.position.y - _grabPoint[0].transform.position.y);

	}

	public void Initialize( bool loadGrabPoint ){
		
		QuadAndPointSetting();
		GrabPointRectOutSetting();
		alreadyInitialize = true;
		

		// Create Instance
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		// The border mesh has four five-vertex sides. Initialize fills each side's first three
		// vertices, and UpdateMesh fills the other two and shifts the midpoint each frame.
		meshFilter.mesh = CreateMesh(0);

		Vector3[] verts = meshFilter.mesh.vertices;
		// Vertices 0/2, 5/7, 10/12 and 15/17 take a side's two corner handles and 1, 6, 11 and 16
		// their midpoint; handle world positions are written as vertex positions.
		verts[0] = GetVertexPoint(_grabPoint[0], null);
		verts[1] = GetVertexPoint(_grabPoint[0], _grabPoint[1]);
		verts[2] = GetVertexPoint(_grabPoint[1], null);
		
		verts[5] = GetVertexPoint(_grabPoint[1], null);
		verts[6] = GetVertexPoint(_grabPoint[1], _grabPoint[3]);
		verts[7] = GetVertexPoint(_grabPoint[3], null);

		verts[10] = GetVertexPoint(_grabPoint[3], null);
		verts[11] = GetVertexPoint(_grabPoint[3], _grabPoint[2]);
		verts[12] = GetVertexPoint(_grabPoint[2], null);
		
		verts[15] = GetVertexPoint(_grabPoint[2], null);
		verts[16] = GetVertexPoint(_grabPoint[2], _grabPoint[0]);
		verts[17] = GetVertexPoint(_grabPoint[0], null);
		meshFilter.mesh.vertices = verts;

		meshFilter.mesh.RecalculateBounds();
		meshFilter.mesh.RecalculateNormals();


		// _rectOrig keeps the handle spread as initialized; TextureFlat divides the current spread
		// by it to size the output.
		_rectOrig = GetGrabRect();

		Renderer rend = _objQuad.GetComponent<Renderer>();
		rend.material.mainTexture = _texRead;

		// Saved points are placed after the mesh is built; the mesh follows them on the next
		// UpdateMesh.
		if( loadGrabPoint ){
			setGrabPoint();
		}
	}

	/// <summary>
	/// x is the top edge's mid x and y the left edge's mid y, not a corner; width and height are
	/// signed, so height is negative while handle 3 lies below handle 1, and TextureFlat takes
	/// absolute values.
	/// </summary>
	public Rect GetGrabRect(){
		return new Rect(
			0.5f*(_grabPoint[0].transform.position.x + _grabPoint[1].transform.position.x),
			0.5f*(_grabPoint[0].transform.position.y + _grabPoint[2].transform.position.y),
			_grabPoint[1].transform.position.x - _grabPoint[0].transform.position.x,
			_grabPoint[3].transform.position.y - _grabPoint[1].transform.position.y
		);
	}


	/// <summary>
	/// One handle gives its position; two give their midpoint. z is -0.5 in both cases, whatever
	/// the handles' depth.
	/// </summary>
	Vector3 GetVertexPoint( GameObject i_grPoint1, GameObject i_grPoint2 ){
		Vector3 ret = new Vector3( i_grPoint1.transform.position.x, i_grPoint1.transform.position.y, -0.5f);

		if( i_grPoint2 != null ){
			ret.x = 0.5f * ( ret.x + i_grPoint2.transform.position.x );
			ret.y = 0.5f * ( ret.y + i_grPoint2.transform.position.y );
		}

		return ret;
	}


	Mesh CreateMesh(int num){
		int i;

		Mesh mesh = new Mesh();

		Vector3[] vertices = new Vector3[20];
		Vector2[] uvs = new Vector2[vertices.Length];
		for( i = 0; i < vertices.Length; i ++ ){
			// UVs alternate (0,0) and (1,1) by vertex index, the same on every side.
			if( i % 2 == 0 ){
				uvs[i] = Vector2.zero;
			}else{
				uvs[i] = Vector2.one;
			}
		}
		
		// Each side is a fan of three triangles around its second vertex (1, 6, 11, 16).
		int[] tris = {
			0, 1, 3,	3, 1, 4,	4, 1, 2,
			5, 6, 8,	8, 6, 9,	9, 6, 7,
			10, 11, 13,	13, 11, 14,	14, 11, 12,
			15, 16, 18,	18, 16, 19,	19, 16, 17
		};
		
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = tris;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.name = "MyMesh";
		
		return mesh;

	}

	void UpdateMesh(){

		MeshFilter meshFilter = GetComponent<MeshFilter>();

		Vector3[] verts = meshFilter.mesh.vertices;
		// On horizontal sides (1, 11) only the midpoint's x moves, and on vertical sides (6, 16)
		// only its y; the other coordinate keeps its value from Initialize.
		verts[1].x = 0.5f * ( _grabPoint[0].transform.position.x + _grabPoint[1].transform.position.x );
		
		verts[3] = GetVertexPoint(_grabPoint[0], null);
		verts[4] = GetVertexPoint(_grabPoint[1], null);
		verts[6].y = 0.5f * ( _grabPoint[1].transform.position.y + _grabPoint[3].transform.position.y );
		
		verts[8] = GetVertexPoint(_grabPoint[1], null);
		verts[9] = GetVertexPoint(_grabPoint[3], null);
		verts[11].x = 0.5f * ( _grabPoint[3].transform.position.x + _grabPoint[2].transform.position.x );
		
		verts[13] = GetVertexPoint(_grabPoint[3], null);
		verts[14] = GetVertexPoint(_grabPoint[2], null);
		verts[16].y = 0.5f * ( _grabPoint[2].transform.position.y + _grabPoint[0].transform.position.y );
		
		verts[18] = GetVertexPoint(_grabPoint[2], null);
		verts[19] = GetVertexPoint(_grabPoint[0], null);
		meshFilter.mesh.vertices = verts;

		meshFilter.mesh.RecalculateBounds();
		meshFilter.mesh.RecalculateNormals();

	}


	/// <summary>
	/// Output size is the source size scaled by the averaged edge lengths over _rectOrig. On a
	/// 1000x800 texture, half the original width and full height give a 500x800 output.
	/// </summary>
	public Texture2D TextureFlat() {
		
		// Returns null until a texture has been assigned.
		if( _texRead == null )
			return null; 
		
		float FirstWidth = Vector3.Distance( _grabPoint[0].transform.position, _grabPoint[1].transform.position) ; 
		float SecondWidth = Vector3.Distance( _grabPoint[2].transform.position, _grabPoint[3].transform.position) ; 
		float FirstHeigth = Vector3.Distance( _grabPoint[0].transform.position, _grabPoint[2].transform.position) ; 
		float SecondHeigth = Vector3.Distance( _grabPoint[1].transform.position, _grabPoint[3].transform.position) ; 
		
		// AverageWidth, AverageHeigth
		float AverageWidth = (FirstWidth+SecondWidth)/2.0f ;
		float AverageHeigth = (FirstHeigth+SecondHeigth)/2.0f ;
		
		// Abspect Value
		float aspect = AverageWidth /  AverageHeigth ;
		
		float RateWidth = Mathf.Abs( AverageWidth / _rectOrig.width );
		float RateHeigth =  Mathf.Abs(AverageHeigth / _rectOrig.height );
		_texWrite = new Texture2D( (int)(RateWidth * _texRead.width) , (int)(RateHeigth * _texRead.height), TextureFormat.ARGB32, false, false);
		
		int width = _texWrite.width;
		int height = _texWrite.height;
		
		Debug.LogFormat("{0}, {1}", width, height);
	
		// The source is resized to the output size, so the handle pixel coordinates below and the
		// warp use the same grid.
		Texture2D texRead = TextureAndMatUtil.ResizeTextureByPixel(_texRead,width,height);
		
		int type = OpenCVForUnity.CvType.CV_8UC4;
		OpenCVForUnity.Mat src_mat = new OpenCVForUnity.Mat (height, width, type);  
		OpenCVForUnity.Mat out_mat = new OpenCVForUnity.Mat (height, width, type); 
		
		OpenCVForUnity.Point[] grPointsRect = new OpenCVForUnity.Point[4];

		double w = _objQuad.transform.localScale.x;
		double h = _objQuad.transform.localScale.y;

		for (int i = 0; i < 4; ++i) {
			
			// Maps a handle to pixels: x from [-w/2, w/2] to [0, width], and y flipped so the
			// quad's top edge is row 0. The formula treats the quad as centred at world x = 0, y =
			// 0 with world size equal to its localScale; with w = 4.78 and width 500, x = 0 maps
			// to 250.
			grPointsRect[i] = new OpenCVForUnity.Point( ( _grabPoint[i].transform.position.x + w / 2 ) * width / w , - ( _grabPoint[i].transform.position.y - h / 2 ) * height / h );
            Debug.Log(grPointsRect[i]);
		}
	
		// Destination corners are listed in handle order 0 to 3, so the warp stretches the handle
		// quadrilateral over the whole output.
		OpenCVForUnity.MatOfPoint2f dstPts = new OpenCVForUnity.MatOfPoint2f(            
			new OpenCVForUnity.Point( 0, 0),
			new OpenCVForUnity.Point( width, 0),
			new OpenCVForUnity.Point( 0, height),
			new OpenCVForUnity.Point( width , height)		);
		
		OpenCVForUnity.MatOfPoint2f srcPts = new OpenCVForUnity.MatOfPoint2f(grPointsRect);
		
		OpenCVForUnity.Mat perspectiveTransform = OpenCVForUnity.Imgproc.getPerspectiveTransform (srcPts, dstPts);
		
		OpenCVForUnity.Utils.texture2DToMat(texRead, src_mat);
		OpenCVForUnity.Imgproc.warpPerspective (src_mat, out_mat, perspectiveTransform, new OpenCVForUnity.Size (width, height));

		OpenCVForUnity.Utils.matToTexture2D (out_mat, _texWrite );
        
        // Besides being returned, the result is stored in DataManager.flatImage.
        DataManager.Instance().flatImage = _texWrite;
		return _texWrite;
	}


	/// <summary>
	/// A press counts only if its world point lies in the rectangle spanned by handles 0 and 3;
	/// Contains with true accepts its negative height. The start point is stored centred and
	/// clamped, like later drag points.
	/// </summary>
	void OnMouseDown(){
		
		Vector3 currentPosition = Input.mousePosition;
		
		Rect rect = 
			new Rect(_grabPoint[0].transform.position.x,_grabPoint[0].transform.position.y,
			_grabPoint[3].transform.position.x - _grabPoint[0].transform.position.x,
			_grabPoint[3].transform.position.y - _grabPoint[0].transform.position.y);

		Vector3 cur3D = Camera.main.ScreenToWorldPoint(currentPosition);

		if( rect.Contains(cur3D, true) ){ 

			currentPosition -=  new Vector3(Screen.width/2, Screen.height/2);
			prevScreenPoint = 
			_grabPoint[0].GetComponent<GrabPoint>().ClipVectorByRect(_grabPoint[0].GetComponent<GrabPoint>()._rectOut,currentPosition);
			isCaptured = true;
		}
	}
	
	void OnMouseDrag(){
		if( isCaptured == false )
			return;

		// Is Grab point already Captured
		foreach (var item in _grabPoint) 
			if (item.GetComponent<GrabPoint>()._isCaptured)
			{
				// A captured handle ends the whole-set drag, so moving a single corner takes
				// priority.
				isCaptured = false;
				return;
			}

		Vector3 currentPosition = Input.mousePosition;

		currentPosition -=  new Vector3(Screen.width/2, Screen.height/2);
		currentPosition = _grabPoint[0].GetComponent<GrabPoint>().ClipVectorByRect(_grabPoint[0].GetComponent<GrabPoint>()._rectOut,currentPosition);
		
		Rect rect = 
			new Rect(_grabPoint[0].transform.position.x,_grabPoint[0].transform.position.y,
			_grabPoint[3].transform.position.x - _grabPoint[0].transform.position.x,
			_grabPoint[3].transform.position.y - _grabPoint[0].transform.position.y);

		// Delta is the world distance between the previous and current clamped mouse points, with
		// z zeroed so handles keep their depth.
		Vector3 delta = Camera.main.ScreenToWorldPoint(currentPosition) - Camera.main.ScreenToWorldPoint( prevScreenPoint );
		delta.z = 0.0f;
		delta = ClipDeltaByRect( rect, delta );
		
		// All handles move by the same clamped delta, so their shape is unchanged.
		for( int i = 0; i < _grabPoint.Length; i ++ ){
			_grabPoint[i].transform.position += delta;
		}
		
		prevScreenPoint = currentPosition;
	}

	/// <summary>
	/// ClipDeltaByRect moves handle 0's _rectOut into world units with the shift and factors below,
	/// then cuts delta so the handle rectangle stops at an edge. Example: with clamp xMin -2, rect
	/// xMin -1.5 and delta.x -1, delta.x becomes -0.5. The handle rectangle's height is negative,
	/// so its yMax is the bottom edge and its yMin the top, which is why the y checks are crossed.
	/// </summary>
	Vector3 ClipDeltaByRect( Rect rect, Vector3 delta ){

        Rect clampRect = _grabPoint[0].GetComponent<GrabPoint>()._rectOut;
        clampRect.x -= 540; clampRect.y -= 960;

        clampRect.x *= 0.005185185f;
        clampRect.width *= 0.005185185f;
        clampRect.y *= 0.0052083335f;
        clampRect.height *= 0.0052083335f;

        if (rect.xMin + delta.x <= clampRect.xMin)
            delta.x = clampRect.xMin - rect.xMin;
        else if (rect.xMax + delta.x >= clampRect.xMax)
            delta.x = clampRect.xMax - rect.xMax;
        if (rect.yMax + delta.y <= clampRect.yMin)
            delta.y = clampRect.yMin - rect.yMax;
        else if (rect.yMin + delta.y >= clampRect.yMax)
            delta.y = clampRect.yMax - rect.yMin;
		
		return delta;
	}
	
	
	// Update is called once per frame
	void Update () {

		// The mesh follows the handles every frame, whether or not dragging is enabled.
		UpdateMesh();

		if (isDragEnable)
        {
			
            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDown();
            }
            else if (Input.GetMouseButton(0))
            {
                OnMouseDrag();
            }
            else
            {
                if (isCaptured)
                {
                    isCaptured = false;
                }
            }
        }
	}


	/// <summary>
	/// Every handle is placed from the saved list that Mode selects; clearing loadGrabState
	/// afterwards records that the state was restored.
	/// </summary>
	public void setGrabPoint(){
        for(int i = 0 ; i < _grabPoint.Length ; i++){
		    _grabPoint[i].transform.position = Mode == 1? DataManager.Instance().LastFlatGrabPoints[i] : DataManager.Instance().LastClipGrabPoints[i] ;
        }
		loadGrabState = false;
	}

    public void ChangeDragState()
    {
        isDragEnable = !isDragEnable;
        // Enabling the drag squares the handles. Handle 1 takes 3's x and 0's y, and handle 2
        // takes 0's x and 3's y, so 0 and 3 span the axis-aligned rectangle that OnMouseDown
        // tests.
        if(isDragEnable == true)
        {
            _grabPoint[1].transform.position = new Vector3(_grabPoint[3].transform.position.x, _grabPoint[0].transform.position.y, _grabPoint[1].transform.position.z);
            _grabPoint[2].transform.position = new Vector3(_grabPoint[0].transform.position.x, _grabPoint[3].transform.position.y, _grabPoint[2].transform.position.z);
        }
    }
	
}
