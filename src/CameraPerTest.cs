/*
 * A MonoBehaviour whose Start and Update hooks are empty, holding a dialog reference.
 */
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.UI;
using JsonFx.Json;



public class CameraPerTest : MonoBehaviour {

	GameObject dialog = null;

	void Start () {
		
	}

	void Update () {

	}
}
