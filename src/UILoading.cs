/*
 * Startup screen. It caps the frame rate at 30 and reconnects to a saved server code through
 * UIChooseServer, or else logs in with saved credentials through UILogin. It fades the warning
 * image in over appearTime seconds and loads the Title scene once waitTime has passed; Escape
 * quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILoading : MonoBehaviour {

	private bool _isReadProductCategory = false;
	private bool _isReadFabricCategory = false;
	private bool _isReadProduct = false;
	private bool _isReadFabric = false;
	private DataManager _dataMgr;

	public RawImage logoImage;
	public RawImage warningImage;

	public float waitTime = 5;

	private float appearDuration;
	public float appearTime = 3;


	void Start () {
		QualitySettings.vSyncCount = 0;  // VSync must be disabled
		Application.targetFrameRate = 30;


		_isReadProductCategory = false;
		_isReadFabricCategory = false;
		_isReadProduct = false;
		_isReadFabric = false;

		string serverCode = PlayerPrefs.GetString ("serverCode", "");

		if (serverCode != "")
		{
			this.GetComponent<UIChooseServer> ().OnClickChooseServer (serverCode);
			// Returning here skips the lines that add Time.time, so with a saved server code
			// waitTime and appearTime stay measured from zero.
			return;
		}
		else
		{
			string uid = PlayerPrefs.GetString ("userid", "");
			string pwd = PlayerPrefs.GetString ("passwd", "");
			if(uid.CompareTo("") != 0)
			{
				this.GetComponent<UILogin>().OnClickLogin(uid, pwd);
			}
		}

		waitTime += Time.time;
		appearDuration = appearTime;
		appearTime += Time.time;
	}

	void Update () {
		// ratio climbs from 0 to 1 as Time.time reaches appearTime. Example: appearDuration 3 with
		// 1 second left gives 1 - 1/3, about 0.67 alpha.
		float ratio = (appearTime - Time.time) / appearDuration;
		ratio = Mathf.Clamp (ratio, 0f, 1f);
		ratio = 1f - ratio;
		warningImage.color = new Color (warningImage.color.r, warningImage.color.g, warningImage.color.b, ratio);

		if(Time.time > waitTime)
			SceneManager.LoadScene("Title");
		
		if(Input.GetKey(KeyCode.Escape))
		{
			Application.Quit ();
		}
	}

	public void OnClickOk()
	{
		Application.Quit ();
	}
}
