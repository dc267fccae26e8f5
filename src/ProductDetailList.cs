/*
 * Popup listing the products used in the current panorama. Start finds its buttons and grid by
 * child name, takes Global.CurrentPanorama and requests its product list. The callback builds one
 * PanoramaProductItem per product and repositions the grid once. Both buttons simply deactivate
 * the popup.
 */
using System.Collections.Generic;
using com.sytelor;
using UnityEngine;

public class ProductDetailList : MonoBehaviour
{
	private PanoramaItemModel		_panorama;
	private GameObject 	_windowButton;

	private GameObject	_closeButton;
	
	private GameObject	_itemParent;

	[SerializeField]
	private GameObject	_prefab;

	// Use this for initialization
	void Start () 
	{
		_windowButton			=	GameUtility.FindChild (transform, "Window_Button");
		if(_windowButton != null)
		{
			UIEventListener.Get (_windowButton).onClick			=	OnWindowButtonClick;
		}
		
		_closeButton			=	GameUtility.FindChild (transform, "Close_Button");
		if(_closeButton != null)
		{
			UIEventListener.Get (_closeButton).onClick			=	OnCloseButtonClick;
		}
		
		// Read in Start, so Global.CurrentPanorama must be set before the popup first becomes
		// active.
		_panorama				=	Global.CurrentPanorama;
		
		_itemParent				=	GameUtility.FindChild (transform, "Item_Grid");
		
		_panorama.GetProductList ((List<GoodsCommonItemModel> products)=> 
		                      {
									// A null or empty result creates no items and only logs an
									// error.
									if(null != products && products.Count > 0)
									{
										InitItemList (products);
									}
									else
									{
										Debug.LogError ("No product has been used in this scene.");
									}
		                      });
	}
	
	#region  private methods
	
	private void InitItemList (List<GoodsCommonItemModel> list)
	{
		for (int i = 0, max = list.Count; i < max; i++) 
		{
			// Setting Product right after creation binds the card's labels and starts its texture
			// fetches.
			PanoramaProductItem item		=	GameUtility.CreatItem (_itemParent, _prefab).GetComponent <PanoramaProductItem>();
			item.Product					=	list[i];
		}
		// The grid is repositioned once after all items are added, not once per item.
		_itemParent.GetComponent <UIGrid>().repositionNow			=	true;
	}
	#endregion
	
	#region events
	
	private void OnWindowButtonClick (GameObject go)
	{
		if(UICamera.currentTouchID == -2)
			return;
		// Hiding keeps the built items; Start does not run again when the popup is reactivated, so
		// the list is not reloaded.
		gameObject.SetActive (false);
	}
	
	private void OnCloseButtonClick (GameObject go)
	{
		if(UICamera.currentTouchID == -2)
			return;
		gameObject.SetActive (false);
	}
	#endregion
}
