using com.sytelor;
using UIFrameWork;
using UnityEngine;

/// <summary>
/// 商品预设体.
/// </summary>
public class ProductPrefab : MonoBehaviour
{
    /// <summary>
    /// 商品数据.
    /// </summary>
    GoodsCommonItemModel _product;

    /// <summary>
    /// Setting this property immediately rebinds the thumbnail and name, so assign it only after
    /// the serialized label and texture are wired.
    /// </summary>
    public GoodsCommonItemModel Produt
    {
        get
        {
            return _product;
        }
        set
        {
            _product = value;
            this.SetProduct();
        }
    }

    /// <summary>
    /// 缩略图
    /// </summary>
    [SerializeField]
    private UITexture _texture;

    /// <summary>
    /// 商品名称.
    /// </summary>
    [SerializeField]
    private UILabel _nameLabel;

    /// <summary>
    /// 初始化标记.
    /// </summary>
    private bool _isInit = false;

    /// <summary>
    /// 设置商品.
    /// </summary>
    private void SetProduct()
    {
        // Listener is attached once per instance because wrap content reuses the same prefab for
        // many products; reattaching on every rebind is avoided.
        if (!_isInit)
        {
            //事件监听
            UIEventListener.Get(this.gameObject).onClick = OnButtonClick;
            _isInit = true;
        }
        //设置缩略图
        _texture.mainTexture = Global.Thumbnail;
        // Placeholder is shown first so a recycled item never keeps the previous product's image
        // while the new thumbnail loads.
        _product.GetThumbnail_256((tex) =>
        {
            if (tex == null)
                return;
            // An 8x8 texture is skipped and the placeholder stays in place.
            if (tex.width == 8 && tex.height == 8)//控件上线优化大小
                return;
            //屏幕宽 / 3 - 10规则调整大小
            GameUtility.AdjustImageSize(308, tex, _texture);
        });

        _nameLabel.text = _product.goods_name;
        GameUtility.LabelWarp(_nameLabel, _product.goods_name, null);
    }

    /// <summary>
    /// 商品点击函数.
    /// </summary>
    /// <param name="eventObj">事件物体.</param>
    private void OnButtonClick(GameObject eventObj)
    {
        // A touch ID of -2 is skipped here, so this handler opens no product for it.
        if (UICamera.currentTouchID == -2)
        {
            return;
        }
        Singleton<WindowManager>.Instance.CreatWindow(WindowID.WindowID_Product);
        WindowProduct.Instance.Product = _product;
        // Favourite mode tells the product page it came from favourites; otherwise no return
        // window is sent.
        if (WindowProductCenter.Instance.IsFavorite)
        {
            WindowProduct.Instance.FromWindowID = WindowID.WindowID_Favorite;
        } 
        else
        {
            WindowProduct.Instance.FromWindowID = WindowID.WindowID_Invaild;
        }
    }
}
