/*
 * Builds one scheme's detail card. Assigning Scheme shows a placeholder, then the paving thumbnail
 * and name. When the scheme has products, it spawns one SchemeProductItem per product in a
 * vertical stack. It then grows the products backdrop and the container by the stacked height and
 * stores the total in ItemHeight for the caller's layout. Awake must run before Scheme is set,
 * because the setter uses the widgets found there.
 */
using UnityEngine;
using System.Collections.Generic;
using com.sytelor;

public class SchemeDetailItem : MonoBehaviour
{
	private RoomSceneSchemeModel _scheme;

	[SerializeField]
	private int _spacing = 10;
	private int _itemHeight;
	private UIWidget _SchemeDetailContainer;
	private UITexture _paveTexture;
	private UILabel _paveInfoLabel;
	private UISprite _productsBack;
	private GameObject _schemeProductParent;

	public RoomSceneSchemeModel Scheme { 
		get { return _scheme; } 
		set {
			_scheme = value;
			InitSchemeDetail();
		}
	}

	public int ItemHeight {
		get {
			return _itemHeight;
		}
	}

	void Awake()
	{
		InitWidgets();
	}
	
	private void InitWidgets()
	{
		_SchemeDetailContainer = GetComponentInChildren<UIWidget>();
		_paveTexture = GameUtility.FindChild(transform, "Pave_Texture").GetComponent<UITexture>();
		_paveInfoLabel = GameUtility.FindChild(transform, "PaveInfo_Label").GetComponent<UILabel>();
		_productsBack = GameUtility.FindChild(transform, "ProductsBack").GetComponent<UISprite>();
		_schemeProductParent = GameUtility.FindChild(transform, "SchemeProductParent");
	}

	private void InitSchemeDetail()
	{
		_paveTexture.mainTexture = Global.Thumbnail;
		_scheme.PavingType.GetThumbnail((Texture2D tex) => {
			if (tex == null) {
				return;
			}
			GameUtility.AdjustImageSize(104, tex, _paveTexture);
		});

		_paveInfoLabel.text = _scheme.PavingType.name;

		// Without a product list, ItemHeight keeps its previous value, which is 0 on the first
		// assignment.
		if (_scheme.ProductList == null) {
			return;
		}
		
		//实例化产品列表
		InsSchemeProductItems(_scheme.ProductList);
	}

	private void InsSchemeProductItems(List<GoodsCommonItemModel> productList)
	{
        string dir = UIFrameWork.WindowResourceDefine.ItemDir + UIFrameWork.WindowResourceDefine.itemPath[UIFrameWork.ItemID.ItemID_ScemeProduct];
        GameObject prefab = Resources.Load<GameObject>(dir);
		// Row pitch is the prefab height plus _spacing; with a height of 120 and a spacing of 10,
		// the second item sits 130 below the first and the third sits 260 below it.
		int perItemHeight = prefab.GetComponent<UIWidget>().height;
		Vector3 beforeItem = Vector3.zero;
		for (int i = 0, length = productList.Count; i < length; ++i) {
			GameObject obj = GameUtility.CreatItem(_schemeProductParent, prefab);
			SchemeProductItem item = obj.GetComponent<SchemeProductItem>();
			item.Product = productList[i];
			item.Index = i + 1;
			if (i == length - 1) {
				item.IsLast = true;
			}
			
			if (i == 0) {
				// The first item keeps the position CreatItem gave it, and every later item is
				// placed relative to the one before.
				beforeItem = item.transform.localPosition;
			} else {
				item.transform.localPosition = beforeItem + new Vector3(0, -perItemHeight - _spacing, 0);
				beforeItem = item.transform.localPosition;
			}
		}

		// Keeps the backdrop's margin over one prefab height fixed while it is resized; with a
		// backdrop of 150 and a prefab of 120 the margin is 30, so 3 products give 3*130+30=420.
		int spriteHeightOffset = _productsBack.height - prefab.GetComponent<UIWidget>().height;
		int productHeight = productList.Count * (perItemHeight + _spacing);
		_productsBack.height = productHeight + spriteHeightOffset;

		int itemHeight = _SchemeDetailContainer.height + productHeight;
		_SchemeDetailContainer.height = itemHeight;
		_itemHeight = itemHeight;
	}
}
