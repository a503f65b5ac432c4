/*
 * Creates a black Arial text label stretched over this object at start and refreshes it every two
 * seconds with the base server name from DataManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShowServerName : MonoBehaviour
{
    Text text;

    void Start()
    {
        text = new GameObject( "serverName" ).AddComponent<Text>();
        text.font = Resources.GetBuiltinResource<Font>( "Arial.ttf" );
        text.fontSize = 50;
        text.alignment = TextAnchor.MiddleLeft;
        text.color = Color.black;
        text.transform.SetParent( transform );
        text.rectTransform.anchorMin = Vector2.zero;
        text.rectTransform.anchorMax = Vector2.one;
        text.rectTransform.anchoredPosition = Vector2.zero;

        StartCoroutine( SyncServerName() );
    }

    IEnumerator SyncServerName()
    {
        // Runs for the object's lifetime and stops only when this object is deactivated or
        // destroyed.
        while( true )
        {
            text.text = "접속중인 서버 : " + DataManager.Instance().BaseServerName;
            yield return new WaitForSeconds( 2.0f );
        }
    }
}
