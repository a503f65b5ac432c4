using UnityEngine;

/// <summary>
/// One ad on the title screen: the picture shown on the ad button and the page its click opens.
/// </summary>
[System.Serializable]
public class ADInfo
{
	public Sprite _sprite;
	public string _url;
}
