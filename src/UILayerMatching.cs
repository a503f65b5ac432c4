/*
 * Holds a model RawImage, a list of layers that each pair a RawImage with a PRODUCT value, and
 * private lists of model strings and product layer data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UILayerMatching : MonoBehaviour {
	public class Layer
	{
		private RawImage layerImage;
		private PRODUCT selectedProduct;
	}

	public RawImage modelImage;

	public List<Layer> belongedLayer;

	private List<string> modelDatas;
	private List<PRODUCT> productLayerDatas;

	public void RequestGetModelData() { }
	public void RequestGetProductLayerData() { }
	public void OnClickModel(){}
	public void OnClickProduct() { }



}
