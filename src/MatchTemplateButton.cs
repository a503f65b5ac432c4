/*
 * Runs a one-time template search on a Unity button press and turns the matches into candidate
 * rectangles. A square patch is cut from the flattened texture, matched against the whole texture,
 * and each match point is mapped onto the grab view's quad. Points are taken four at a time and
 * scored as boxes. Accepted boxes are stored in the static boxFound list and browsed through a
 * slider that moves the grab points. Later presses only toggle the result display until Initialize
 * clears the first flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchTemplateButton : MonoBehaviour {
	public Image sourceOut;
	public Renderer result;
	public Texture2D input;
	private int SIZE;

	public static List<repeatBox> boxFound;
	public Slider boxGuideSlider;
	public Text BoxCount, BoxIndex;
	public GrabView grabView;
	public GameObject loadingPrefab;
	private Transform loading = null;
	private bool first = true;

	//Image match.
	public void FindTemplate() 
	{

		// The first press runs the search; later presses only toggle the existing result and
		// record its visibility in DataManager.
		if(first){
		first = false;
		}else
		{
			result.gameObject.SetActive(!result.gameObject.activeSelf);
			DataManager.Instance().RepeatFoundIsON = result.gameObject.activeSelf;

			return;
		}

		loading = Instantiate(loadingPrefab).transform;
		loading.name = "Loading";
		loading.SetParent(transform);
		loading.localScale = Vector3.one;

		// Zero offsets stretch the loading overlay to fill its parent; the coroutine destroys it
		// when done.
		RectTransform loadingRect = loading.GetComponent<RectTransform>();
		loadingRect.offsetMin = Vector2.zero;
		loadingRect.offsetMax = Vector2.zero;

		input = DataManager.Instance().FlatedTexture;

		StartCoroutine (FindTemplateCoroutine ());
	}
	IEnumerator FindTemplateCoroutine()
	{

		// Patch side is a tenth of the shorter dimension, read from SIZE/4 pixels in. For example,
		// 800x600 gives SIZE 60, copying pixels 15 to 74 on both axes.
		SIZE = Mathf.Min(input.width, input.height) / 10;
		Color32[]  inputPixels = input.GetPixels32();
		Color32[]  patchPixels = new Color32[SIZE*SIZE];
		for(int y=0; y<SIZE; y++)
		{
			for(int x=0; x<SIZE; x++)
			{
				patchPixels[y*SIZE +x] = inputPixels[(y+SIZE/4)*input.width +(x+SIZE/4)];
			}
		}
		Texture2D tex = new Texture2D(SIZE, SIZE);
		tex.SetPixels32(patchPixels);
		tex.Apply();

		Rect rect = new Rect(0, 0, SIZE, SIZE);
		sourceOut.sprite = Sprite.Create(tex, rect, Vector2.one/2);


		MatchTemplate match = GetComponent<MatchTemplate> ();
		yield return StartCoroutine (match.Find (tex, input));

		yield return null;


		result.material.mainTexture = match.texture;

		// The position and similarity lists are indexed in parallel. Positions are rewritten in
		// place in the list DataManager returned.
		List<Vector2> found = DataManager.Instance().RepeatFound;
		List<float> foundSimilarity = DataManager.Instance().RepeatSimilarity;
		List<repeatBox> repeatBoxs = new List<repeatBox>();

		for(int i = 0 ; i < found.Count ; ++i){
			// Maps 0..1 to -1..1, then scales by half the quad size with y flipped. For example,
			// (0.75, 0.25) on a quad of scale (4, 3) becomes (1, 0.75).
			Vector2 quadPoint = (found[i]-Vector2.one/2)*2.0f;
			quadPoint.x *= grabView._objQuad.transform.localScale.x/2;
			quadPoint.y *= -grabView._objQuad.transform.localScale.y/2;
			Debug.Log(quadPoint);
			found[i] = quadPoint;
		}

		// A value of -1 marks "no boxes", which ChangeRepeatBox checks for.
		boxGuideSlider.minValue = -1;
		boxGuideSlider.maxValue = -1;
		boxGuideSlider.value = -1;

		// 사각 박스 찾기.
		for (int i = 0; i < found.Count - 3; i += 4) {
			List<Vector2>  points = new List<Vector2>();
			List<Vector2>  pointsCopy = new List<Vector2>();
			float boxSimilarity = 0;

			for(int j = 0 ; j < 4 ; ++j){
				boxSimilarity += foundSimilarity[i+j];
				points.Add((found[i+j]));
				pointsCopy.Add((found[i+j]));
			}
			boxSimilarity /= 4;//평균.

			// Sorting by x pairs the left and right points; sorting by y pairs the lower and upper
			// ones.
			points.Sort(new xListComp());
			pointsCopy.Sort (new yListComp ());

			float fraction = 0f;

			Vector2 d1r = points[0]-points[1];
			Vector2 d2r = points[2]-points[3];

			Vector2 d1c = pointsCopy[0] - pointsCopy[1];
			Vector2 d2c = pointsCopy[2] - pointsCopy[3];

			// Get Lines Angles
			float rpointAngles = Vector2.Angle(d1r, d2r);
			float cpointAngles = Vector2.Angle(d1c, d2c);

			float rightAndAngle = 0;
			// Each term is 1 when the two edges are perpendicular and 0 when they are parallel.
			rightAndAngle +=  1-Mathf.Abs(90f - Vector2.Angle(d1r, d2c))/90f;
			rightAndAngle +=  1-Mathf.Abs(90f - Vector2.Angle(d1r, d1c))/90f;
			rightAndAngle +=  1-Mathf.Abs(90f - Vector2.Angle(d2r, d2c))/90f;
			rightAndAngle +=  1-Mathf.Abs(90f - Vector2.Angle(d2r, d1c))/90f;
			rightAndAngle /= 4;

			rpointAngles = Mathf.Abs(90f - rpointAngles);
			cpointAngles = Mathf.Abs(90f - cpointAngles);

			// Check confidence on having a rectangle
			rpointAngles/=90;
			cpointAngles/=90;

			fraction = (rpointAngles + cpointAngles)/2;


			// see if values added make sense for final algo
			if (boxSimilarity + fraction + rightAndAngle > 2) {

				repeatBox box = new repeatBox ();
				box.similarity = boxSimilarity;
				box.boxSimilarity = fraction;
				// Within each x-sorted pair, the point with the larger y fills slots 0 and 1 and
				// the other fills slots 2 and 3; equal y counts as higher.
				bool firstIsHigher = (points [0].y < points [1].y) ? false : true;
				box.point [0] = (firstIsHigher) ? points [0] : points [1];
				box.point [2] = (firstIsHigher) ? points [1] : points [0];
				firstIsHigher = (points [2].y < points [3].y) ? false : true;
				box.point [1] = (firstIsHigher) ? points [2] : points [3];
				box.point [3] = (firstIsHigher) ? points [3] : points [2];
				repeatBoxs.Add (box);
			
			}
		}
		if (repeatBoxs.Count > 0) {
			boxGuideSlider.gameObject.SetActive (true);
			boxFound = repeatBoxs;
			boxGuideSlider.minValue = 0;
			boxGuideSlider.maxValue = repeatBoxs.Count-1;
			boxGuideSlider.value = 0;
			BoxCount.text = repeatBoxs.Count+"개";
			BoxIndex.text = 1+"";
		} else {
			BoxCount.text = repeatBoxs.Count+"개";
		}

		if (loading != null) {
			Destroy (loading.gameObject);

		}
		result.gameObject.SetActive(!result.gameObject.activeSelf);
		DataManager.Instance().RepeatFoundIsON = result.gameObject.activeSelf;
	}
	/// <summary>
	/// Restores the first-press state so the next FindTemplate call runs a new search.
	/// </summary>
	public void Initialize(){
		first = true;
		sourceOut.sprite = null;
		result.gameObject.SetActive(false);

		DataManager.Instance().RepeatFound = null;
	}
	/// <summary>
	/// similarity is the mean of the four match similarities; boxSimilarity holds the fraction
	/// score.
	/// </summary>
	public class repeatBox{
		public float similarity,boxSimilarity;
		public Vector2[] point = new Vector2[4];
	}
	private class xListComp : IComparer<Vector2> {
		public int Compare(Vector2 a, Vector2 b) {
			return a.x.CompareTo(b.x);
		}
	} 
	private class yListComp : IComparer<Vector2> {
		public int Compare(Vector2 a, Vector2 b) {
			return a.y.CompareTo(b.y);
		}
	} 
	public void ChangeRepeatBox()
	{
		// Negative means no boxes were found.
		if (boxGuideSlider.value < 0)
			return;
		// The slider is 0-based, while the label shows the index 1-based.
		BoxIndex.text = boxGuideSlider.value + 1 + "";
		for (int i = 0; i < 4; i++) {
			Vector2 point = boxFound [(int)boxGuideSlider.value].point [i];
			// Each grab point keeps its own z.
			grabView._grabPoint [i].transform.position = new Vector3 (point.x, point.y, grabView._grabPoint [i].transform.position.z);
		}
	}
}
