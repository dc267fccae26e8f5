/*
 * Fills one product row in a scheme's detail list. Setting Product shows a placeholder, loads the
 * thumbnail and series text through callbacks, and fills the name, size and price. Index writes
 * the 1-based number label, and setting IsLast to true hides the point marker. All setters rely on
 * the child widgets found in Awake.
 */
using UnityEngine;
using com.sytelor;

public class SchemeProductItem : MonoBehaviour
{
	private GoodsCommonItemModel _product;
	private int _index;
	private UILabel _numLabel;
	private UITexture _productTexture;
	private UILabel _nameLabel;
	private UILabel _seriesLabel;
	private UILabel _sizeLabel;
	private UILabel _priceLabel;
	private GameObject _pointLabel;

	public GoodsCommonItemModel Product { 
		set {
			_product = value;
			InitSchemeProduct();
		} 
	}

	public int Index {
		get {
			return _index;
		}
		set {
			_index = value;
			_numLabel.text = _index.ToString();
		}
	}

	public bool IsLast { 
		set {
			// Only true has an effect; false leaves the marker as it is.
			if (value) {
				_pointLabel.SetActive(false);
			}
		}
	}

	void Awake()
	{
		InitWidgets();
	}

	private void InitWidgets()
	{
		_numLabel = GameUtility.FindChild(transform, "Num_Label").GetComponent<UILabel>();
		_productTexture = GameUtility.FindChild(transform, "Product_Texture").GetComponent<UITexture>();
		_nameLabel = GameUtility.FindChild(transform, "Name_Label").GetComponent<UILabel>();
		_seriesLabel = GameUtility.FindChild(transform, "Series_Label").GetComponent<UILabel>();
		_sizeLabel = GameUtility.FindChild(transform, "Size_Label").GetComponent<UILabel>();
		_priceLabel = GameUtility.FindChild(transform, "Price_Label").GetComponent<UILabel>();
		_pointLabel = GameUtility.FindChild(transform, "Point_Label");
	}

	private void InitSchemeProduct()
	{
		_productTexture.mainTexture = Global.Thumbnail;
		_product.GetThumbnail((Texture2D tex) => {
			if (tex == null) {
				return;
			}
			// Resizes only when the thumbnail arrives; a null texture keeps the placeholder.
			GameUtility.AdjustImageSize(196, tex, _productTexture);
		});

		_nameLabel.text = _product.goods_name;

		_product.GetProductType((string str) => {
			_seriesLabel.text = str;
		});

		_sizeLabel.text = _product.goods_size;
		// For any language other than Chinese, the unit goes on a new line under the price.
		if (Global.CurrentLanguage.Equals("Chinese")) {
			_priceLabel.text = _product.goods_price + Configuration.Prompts[PromptID.PriceUnit];
		} else {
			_priceLabel.text = _product.goods_price + "\n" + Configuration.Prompts[PromptID.PriceUnit];
		}
	}
}
