/*
 * Shows one paving channel slot: assigning Product redraws its thumbnail and writes the product
 * into the PavingManager slot matching _index. Clicking the slot stores _index as WindowMain's
 * current channel.
 */
using UnityEngine;
using com.sytelor;

public class ChannelItem : MonoBehaviour {
	private GoodsCommonItemModel _product; // 商品

	private UIToggle _toggle; // 开关

	[SerializeField]
	private int _index; // 通道序号

	private UITexture _texture;

	public GoodsCommonItemModel Product { // 商品
		get { return _product; }
		// Any assignment, including null, refreshes both the thumbnail and the PavingManager slot.
		set {
			_product = value; 
			ChangeChannelInfo();
		}
	}

	public UIToggle Toggle { // 开关
		get { return _toggle; }
	}

	void Awake() {
		_texture = GetComponent<UITexture>();
		_toggle = GetComponent<UIToggle>();
		UIEventListener.Get(gameObject).onClick = OnChannelClick;
	}

	// 点击通道
	void OnChannelClick(GameObject go) {
		if(UICamera.currentTouchID == -2) {
			return;
		}
		WindowMain.Instance._curChannelIndex = _index;
	}

	// 设置通道
	void ChangeChannelInfo() {
		SetTexture();
		ChangeChannel();
	}

	// 设置缩略图
	void SetTexture() {
		// The shared placeholder stays until the callback returns a texture; with no product it is
		// sized to 104 by 104.
		_texture.mainTexture = Global.Thumbnail;
		if(_product == null) {
			_texture.width = 104;
			_texture.height = 104;
			return;
		}
		_product.GetThumbnail(tex => {
			if(tex != null) {
				GameUtility.AdjustImageSize(104, tex, _texture);
			}
		});
	}

	// 设置通道值
	void ChangeChannel() {
		// Only indexes 0 to 3 map to a slot (main, red, green, blue); any other index writes
		// nothing.
		switch(_index) {
			case 0:
				PavingManager.ProductItem_Main = _product;
				break;
			case 1:
				PavingManager.ProductItem_Red = _product;
				break;
			case 2:
				PavingManager.ProductItem_Green = _product;
				break;
			case 3:
				PavingManager.ProductItem_Blue = _product;
				break;
		}
	}
}
