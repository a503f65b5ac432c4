/*
 * Once a second, copies all pixels of the renderer's main texture, taken in Start, into _texWrite
 * and uploads them without mipmaps; the two textures need the same pixel count.
 */
using UnityEngine;

public class TexScissor : MonoBehaviour {
    public Renderer _rend;
    public Texture2D _texRead;
    public Texture2D _texWrite;

    private float _time = 0;

    void Start () {
        _texRead = (Texture2D) _rend.material.mainTexture;
    }
    
	
	// Update is called once per frame
	void Update () {
        _time += Time.deltaTime;
        if( _time > 1.0f ){
            _time = 0;
            Debug.Log( "Texture Clip : " );

            Color32[] colors = _texRead.GetPixels32();

            _texWrite.SetPixels32( colors );
            _texWrite.Apply(false);
        }
    }
}
