/*
 * Each frame scales the object so the sprite's texture size maps to the default size times the
 * default scale; a 1800x900 texture gives a scale of (0.275, 0.8).
 */
using UnityEngine;

public class UIPatternSprite : MonoBehaviour
{
    public SpriteRenderer _rendSprite;

    public float _scaleX_Def = 0.55f;
    public float _scaleY_Def = 0.8f;
    public float _defWidth = 900.0f;
    public float _defHeight = 900.0f;

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(_rendSprite.sprite != null)
        {
            Texture2D tex = _rendSprite.sprite.texture;
            float ratioScaleX = _defWidth / tex.width * _scaleX_Def;
            float ratioScaleY = _defHeight / tex.height * _scaleY_Def;

            transform.localScale = new Vector3(ratioScaleX, ratioScaleY, 1.0f);
        }
	}
}
