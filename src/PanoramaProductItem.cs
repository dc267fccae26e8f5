/*
 * Fills one product card from a goods model and opens the product window when its picture is
 * tapped. Setting Product binds everything at once: a default thumbnail goes in first, then
 * callbacks replace the picture and type text as they arrive.
 */
using System;
using com.sytelor;
using UnityEngine;
using UIFrameWork;

public class PanoramaProductItem : MonoBehaviour
{
	private GoodsCommonItemModel		_product;
	
	[SerializeField]
	private UITexture _texture;
	[SerializeField]
	private UILabel _nameLabel;
	[SerializeField]
	private UILabel _typeLabel;
	[SerializeField]
	private UILabel _sizeLabel;
	[SerializeField]
	private UILabel _priceLabel;
		
	public GoodsCommonItemModel Product
	{
		set
		{
			_product 			= 	value;
			SetItem ();
		}
	}
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get (_texture.gameObject).onClick			=	OnTextureClick;
	}
	
	#region  private methods
	
	private void SetItem ()
	{
		// The default thumbnail stays if the fetched texture is null or 8×8 pixels. Otherwise the
		// texture is passed to AdjustImageSize with 196.
		_texture.mainTexture 									=	Global.Thumbnail;
		_product.GetThumbnail_256 ((Texture2D tex)=> 
		                       {
									if(null == tex)
										return;
									if(tex.width == 8 && tex.height == 8)
										return;
									GameUtility.AdjustImageSize (196, tex, _texture);
		                       });
		_nameLabel.text 										= 	_product.goods_name;
		_product.GetProductType ((string str)=> 
		                     {
								_typeLabel.text					=	str;
		                     });
		_sizeLabel.text 										= 	_product.goods_size + "mm";
		// Chinese keeps price and unit on one line; other languages put the unit on a second line.
		// For example, price 1200 gives "1200" followed directly by the unit, versus "1200\n"
		// followed by the unit.
		if (Global.CurrentLanguage.Equals ("Chinese")) 
		{
			_priceLabel.text									=	_product.goods_price + Configuration.Prompts[PromptID.PriceUnit];
		}
		else
		{
			_priceLabel.text									=	_product.goods_price + "\n" + Configuration.Prompts[PromptID.PriceUnit];
		}
	}									
	#endregion
	
	#region  events
	
	private void OnTextureClick (GameObject go)
	{
		// The window is created before Product is assigned because WindowProduct.Instance is read
		// right after CreatWindow. This handler does no touch-ID check.
		WindowManager.Instance.CreatWindow (WindowID.WindowID_Product);
		WindowProduct.Instance.Product									=	_product;
	}
	#endregion

}
