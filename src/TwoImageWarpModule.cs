/*
 * Forwards image setup, clothing swaps, warp mode and interaction settings to the
 * MakeTwoRawImageWarp held in cloth. ResetWarp also restores this object's own local transform.
 * Every frame, Update polls the keyboard: R toggles warp mode and S resets the warp.
 */
using UnityEngine;

public class TwoImageWarpModule : MonoBehaviour {

	public MakeTwoRawImageWarp cloth;
	const float touchUnder = 5f;

	void Update(){
		TestUpdate ();
	}

	public void ChangeClothes(Texture2D brandnew, int midpos)
	{
		cloth.SetOriginalImage (brandnew);
		cloth.ClothMiddle = midpos;
	}

	public void InitImageModule (Texture2D original, int left, int right, int top, int bottom)
	{
		cloth.Init(original, left, right, top, bottom);
	}

	public void ChangeClothesMid (int midpos)
	{
		cloth.ClothMiddle = midpos;
	}

	public void SetImageWarpMode (bool setting)
	{
		cloth.IsImageWarpActive = setting;
	}

	public void ResetWarp ()
	{
		transform.localScale = Vector2.one;
		transform.localRotation = Quaternion.identity;
		// localPosition is assigned from a Vector2, so z is set to zero as well.
		transform.localPosition = Vector2.zero;
		cloth.ResetWarp ();
	}

	public Texture2D GetTexture2D ()
	{
		return cloth.GetTexture2D ();
	}

	public void SetImageInteract (bool interact)
	{
		cloth.SetImageInteract (interact);
	}


	void TestUpdate () {
		if (Input.GetKeyDown (KeyCode.R)) {
			SetImageWarpMode (!cloth.IsImageWarpActive);
			return;
		} else if (Input.GetKeyDown (KeyCode.S)) {
			ResetWarp ();
		}
	}
}
