/*
 * When Escape is pressed, shows a message box with two callbacks: one quits the application and
 * the other does nothing.
 */
using UnityEngine;

public class ExitScript : MonoBehaviour {
	//ESC키 누르면 종료되도록 하는 스크립트
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			Debug.Log("GetKey Escape");
			MessageBox.Instance.Show("어플리케이션을 종료하시겠습니까?",null,()=>{
				Application.Quit();},()=>{});
		}
	}
}
