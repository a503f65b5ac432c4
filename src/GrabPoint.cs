/*
 * Makes one corner handle of a GrabView draggable. Update polls the mouse every frame: a press
 * near the handle captures it if no handle holds the GrabView's shared _grabId, holding the button
 * moves it, and release frees the id. Each drag position is clamped to _rectOut in screen space,
 * snapped to a nearby DataManager.RepeatFound point when that is on, and kept beyond its
 * neighbours _objXPos and _objYPos and, in FREE mode, inside the lines toward objOpposite. It is
 * then clamped again. In RECT mode the neighbours are moved so the handles stay axis-aligned.
 */
using UnityEngine;

public class GrabPoint : MonoBehaviour {

    /// <summary>
    /// Written into GrabView._grabId while this handle is captured; -1 there means no handle is
    /// held, so ids must differ from -1.
    /// </summary>
    public int _id;
    /// <summary>
    /// Allowed area for the handle; GrabView narrows it to the quad, and ClipVectorByRect and
    /// GrabView.ClipDeltaByRect shift it by (-540, -960) before use.
    /// </summary>
    public Rect _rectOut;
    private Vector3 _screenPoint;
    public Vector3 curScreenPoint;
    // offset
    public GameObject	_objXPos;
    public GameObject	_objYPos;
    public GameObject objOpposite;
    /// <summary>
    /// Scale for _rectOut's bounds; Update overwrites _xRate and _yRate every frame with
    /// Screen.height / 1920, so values passed to SetRate last only until the next Update.
    /// </summary>
    public float _xRate;
    public float _yRate;
    public float Rate;
    

    public GrabView _grabView;

    public bool _isCaptured = false;
    /// <summary>
    /// _isLeft and _isTop pick the side RestrictArea enforces: a left handle stays at smaller x
    /// than _objXPos, a top handle at larger y than _objYPos.
    /// </summary>
    public bool _isLeft = false;
    public bool _isTop = false;

    public MOVEMODE _moveMode;

    public enum MOVEMODE
    {
        FREE,
        RECT
    }

    public void ChangeMoveMode()
    {
        if(_moveMode == MOVEMODE.FREE)
            _moveMode = MOVEMODE.RECT;
        else if(_moveMode == MOVEMODE.RECT)
            _moveMode = MOVEMODE.FREE;
    }


	// Use this for initialization
	void Start () {
        
	}
	
    void OnMouseDown(){
        if(_grabView._grabId != -1){
            return;
        }

        // The grab radius is 70 pixels on a 1024-pixel-wide screen and scales with width; on a
        // 2048-wide screen a press must land within 140 pixels of the handle's screen position.
        float screenScale = Screen.width / 1024.0f;
        float distance = 70.0f * screenScale;

        Vector3 currentPosition = Input.mousePosition;
        // The z of this screen point is the handle's camera depth; OnMouseDrag reuses it so
        // dragged points convert back to world space at that depth.
        _screenPoint = Camera.main.WorldToScreenPoint(this.gameObject.transform.position);

        // Only one handle may be captured at a time; the shared _grabId holds its id until release.
        if( (_screenPoint - currentPosition).magnitude < distance ){
            _isCaptured = true;
            _grabView._grabId = _id;
        }
    }

    /// <summary>
    /// Takes a position measured from the screen centre, clamps it to _rectOut shifted by (-540,
    /// -960) and scaled by the rates, then adds half the screen size back. Example with rates 1 and
    /// _rectOut (40, 160, 1000, 1600): the x range becomes -500..500, so x = -700 is clamped to
    /// -500 before Screen.width/2 is added.
    /// </summary>
    public Vector3 ClipVectorByRect(Rect i_rect, Vector3 i_pos){

        i_rect.x -= 540;
        i_rect.y -= 960;

        if(i_pos.x < _xRate * i_rect.xMin){
            i_pos.x = _xRate * i_rect.xMin;
        }
        else if(i_pos.x > _xRate * i_rect.xMax){
           i_pos.x = _xRate * i_rect.xMax;
        }

        if(i_pos.y < _yRate * i_rect.yMin){
            i_pos.y = _yRate * i_rect.yMin;
        }
        else if(i_pos.y > _yRate * i_rect.yMax){
           i_pos.y = _yRate * i_rect.yMax;
        }

        i_pos += new Vector3(Screen.width/2, Screen.height/2);

        return i_pos;
    }


    /// <summary>
    /// Snaps to any RepeatFound point within 0.3 world units; the loop never breaks and measures
    /// from the already snapped position, so the last match in the list wins. z is kept.
    /// </summary>
    Vector3 MagnetByRepeat(Vector3 pos)
    {
        if(!DataManager.Instance().RepeatFoundIsON)
            return pos;
        if(DataManager.Instance().RepeatFound==null)
            return pos;
        Vector2 posTemp2D = new Vector2(pos.x, pos.y);
        foreach(var item in DataManager.Instance().RepeatFound)
        {
            if(Vector2.Distance(item,posTemp2D) < 0.3f)
            {
                posTemp2D = item;
            }
        }
        
        return new Vector3(posTemp2D.x, posTemp2D.y, pos.z);
    }

    /// <summary>
    /// A vertical pair gives positive or negative infinity depending on whether b is above a, so
    /// the &gt;= comparisons in RestrictArea stay defined; identical points give negative infinity.
    /// </summary>
    private float Slope(Vector3 a, Vector3 b)
    {
        if (b.x == a.x)
        {
            if (b.y > a.y) return float.PositiveInfinity;
            else return float.NegativeInfinity;
        }
        return (b.y - a.y) / (b.x - a.x);
    }

    // aX + bY + c = 0
    private Vector3 Line(Vector3 a, Vector3 b)
    {
        // Vertical line x = a.x stored as (1, 0, -a.x), the general form's terms.
        if (a.x == b.x) return new Vector3(1, 0, -a.x);
        // Coefficients of the line through both points; for (0,0) and (2,2) this yields (-2, 2,
        // 0), that is -2x + 2y = 0.
        return new Vector3(a.y - b.y, b.x - a.x, a.x * b.y - a.y * b.x);
    }

    // p에 대한 직선 line의 수선의발
    private Vector3 FootOfPerpendicula(Vector3 line, Vector3 p)
    {
        // A line with both a and b zero has no direction, and the origin is returned.
        if (line.x == 0 && line.y == 0) return Vector3.zero;
        // t scales the normal (a, b) so that p + t·(a, b) lies on the line; for x = 2, stored as
        // (1, 0, -2), and p = (5, 3): t = -3, giving the foot (2, 3).
        float t = -(line.x * p.x + line.y * p.y + line.z) / (Mathf.Pow(line.x, 2) + Mathf.Pow(line.y, 2));
        return new Vector3(line.x * t + p.x, line.y * t + p.y);
    }

    // Line1과 Line2의 교점
    private Vector3 CrossPoint(Vector3 line1, Vector3 line2)
    {
        // Parallel lines, with equal coefficient ratios, have no crossing and return the origin.
        if (line1.x * line2.y == line2.x * line1.y) return Vector3.zero;
        // x comes from Cramer's rule; y is then solved from line1's equation.
        float x = (line1.y * line2.z - line2.y * line1.z) / (line1.x * line2.y - line2.x * line1.y);
        float y = -(line1.x / line1.y) * x - line1.z / line1.y;
        return new Vector3(x, y);
    }

    // 자유수렴 구역 한정
    private Vector3 RestrictArea(Vector3 curPosition)
    {
        // RestrictArea first keeps the handle 0.001 beyond each neighbour on its axis. In FREE
        // mode it then tests, by comparing slopes, whether the point lies past the line from each
        // neighbour to the opposite handle. Past one line it is projected onto that line. Past
        // both it goes to their crossing, which is the opposite handle's position, since both
        // lines pass through it.
        Vector3 pointX = _objXPos.transform.position;
        Vector3 pointY = _objYPos.transform.position;
        Vector3 pointOpp = objOpposite.transform.position;
        if (_objXPos != null)
        {
            if (_isLeft)
            {
                if (curPosition.x >= pointX.x)
                    curPosition.x = pointX.x - 0.001f;
            }
            else
            {
                if (curPosition.x <= pointX.x)
                    curPosition.x = pointX.x + 0.001f;
            }
        }
        if (_objYPos != null)
        {
            if (_isTop)
            {
                if (curPosition.y <= pointY.y)
                    curPosition.y = pointY.y + 0.001f;
            }
            else
            {
                if (curPosition.y >= pointY.y)
                    curPosition.y = pointY.y - 0.001f;
            }
        }

        if (_moveMode == MOVEMODE.FREE)
        {
            bool leftRestrict = false;
            bool topRestrict = false;

            float slopeLeft, slopeTop, slopeOpp;

            
            if (_isLeft)
            {
                slopeLeft = Slope(curPosition, pointX);
                slopeOpp = Slope(pointOpp, pointX);
            }
            else
            {
                slopeLeft = Slope(pointX, curPosition);
                slopeOpp = Slope(pointX, pointOpp);
            }

            // Chained == compares the bools left to right, so the group is true when an even
            // number of its four conditions hold; it also needs the point's x to differ from
            // _objYPos's x.
            if ((_isLeft == (curPosition.x <= pointX.x) == (slopeOpp >= 0) == (slopeLeft >= slopeOpp)) && curPosition.x != pointY.x)            
                leftRestrict = true;            

            
            if (_isTop)
            {
                slopeTop = Slope(pointY, curPosition);
                slopeOpp = Slope(pointY, pointOpp);
            }
            else
            {
                slopeTop = Slope(curPosition, pointY);
                slopeOpp = Slope(pointOpp, pointY);
            }

            // With three chained conditions the group is true when an odd number of them hold.
            if ((_isTop == (curPosition.x < pointY.x) == (slopeTop >= slopeOpp)) && curPosition.x != pointY.x)            
                topRestrict = true;            

            if (leftRestrict && topRestrict)
                curPosition = CrossPoint(Line(pointOpp, pointY), Line(pointOpp, pointX));
            else if (leftRestrict)
                curPosition = FootOfPerpendicula(Line(pointOpp, pointX), curPosition);
            else if (topRestrict)
                curPosition = FootOfPerpendicula(Line(pointOpp, pointY), curPosition);
        }

        return curPosition;
    }

    /// <summary>
    /// The mouse is clamped in screen space, moved to world space for snapping and neighbour
    /// limits, and clamped again in screen space, because the snap or projection can push it out of
    /// _rectOut.
    /// </summary>
    void OnMouseDrag()
    {
        if(_isCaptured == false)
            return;

        curScreenPoint = Input.mousePosition;
        curScreenPoint.z = _screenPoint.z;

        curScreenPoint -= new Vector3(Screen.width/2, Screen.height/2);

        curScreenPoint = ClipVectorByRect(_rectOut,curScreenPoint);

        Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint);
        curPosition = MagnetByRepeat(curPosition);
        
        curPosition = RestrictArea(curPosition);


        curScreenPoint = Camera.main.WorldToScreenPoint(curPosition);

        curScreenPoint -= new Vector3(Screen.width/2, Screen.height/2);

        curScreenPoint = ClipVectorByRect(_rectOut,curScreenPoint);

        curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint);

        // Only x and y follow the mouse; the handle keeps its own z.
        curPosition.z = this.transform.position.z;

        this.transform.position = curPosition;

        // RECT mode gives _objXPos this handle's y and _objYPos its x, so the four corners keep
        // forming a rectangle.
        if(_moveMode == MOVEMODE.RECT && _objXPos && _objYPos){
            Vector3 newPosition = _objXPos.transform.position;
            newPosition.y = this.transform.position.y;
            _objXPos.transform.position = newPosition;

            
                newPosition = _objYPos.transform.position;
                newPosition.x = this.transform.position.x;
                _objYPos.transform.position = newPosition;
            
        }
    }

    void Update()
    {
        // Rates are scaled against a height of 1920 pixels; a 960-pixel-high screen gives 0.5,
        // halving the clamp bounds.
        Rate = Screen.height / 1920.0f;
        _xRate = Rate;
        _yRate = Rate;
        // Each handle polls the mouse itself; because OnMouseDown checks _grabId, only the first
        // handle in range captures on a press.
        if(Input.GetMouseButtonDown(0)){
            OnMouseDown();
        }else if(Input.GetMouseButton(0)){
            OnMouseDrag();
        }else{
            // Release frees the shared id only if this handle held it.
            if(_isCaptured){
            _grabView._grabId = -1;
            _isCaptured = false;
            }
        }
    }

    public void SetRectOut(Rect rect)
    {
        _rectOut = rect;
    }
    public void SetRate(float x, float y)
    {
        _xRate = x;
        _yRate = y;
    }
}
