/*
 * Rescales the quad every frame so that scale is _defWidth and _defHeight divided by the material
 * texture's pixel size. For example, a 450x900 texture with the 900 defaults gives a scale of 2 x
 * 1.
 */
using UnityEngine;

public class UIPatternQuad : MonoBehaviour {

	public	Texture	_rendTex;

	public float _scaleX_Def = 0.55f;
	public float _scaleY_Def = 0.8f;
	public float _defWidth = 900f;
	public float _defHeight = 900f;
	
	// Use this for initialization
	void Start () 
	{
		Renderer rend = GetComponent<Renderer>();
		_rendTex = rend.material.mainTexture;
	}

	void Update()
	{
		if(_rendTex != null)
		{
			float scaleX = _defWidth / _rendTex.width;
			float scaleY = _defHeight / _rendTex.height;

			transform.localScale = new Vector3(scaleX, scaleY, 1f);
		}
	}
}
