/*
 * Product tile in a list that shows the product's name and thumbnail, tracks the selected tile
 * through WindowMain.CurProToggle and CurProduct, opens the product window from its child
 * WindowWidget, and can be dragged out as a paving tile. Dragging follows NGUI's drag-drop order:
 * OnPress records the touch, OnDragStart checks the angle and calls StartDragging, OnDrag moves
 * the tile and notifies PavingManager, and OnDragEnd releases it through StopDragging,
 * OnDragDropRelease and OnDragDropEnd.
 */
using System;
using UnityEngine;
using UIFrameWork;
using com.sytelor;

public class ProductItem : MonoBehaviour {
	/// <summary>
	/// Public and serialized, so a clone made by NGUITools.AddChild inherits it and takes the
	/// destroy-on-release path.
	/// </summary>
	public bool _cloneOnDrage; // 拖拽时创建Clone
	private bool _value;
	public enum Restriction {
		None,
		Horizontal,
		Vertical,
		PressAndHold,
	}

	/// <summary>
	/// Shared by every instance; entries are added in OnDragDropStart and removed in OnDragDropEnd.
	/// </summary>
	public static System.Collections.Generic.List<ProductItem> draggedItems = new System.Collections.Generic.List<ProductItem>();

	/// <summary>
	/// Start sets this to Horizontal, so a value set in the inspector does not survive.
	/// </summary>
	public Restriction restriction = Restriction.Horizontal;

	[System.NonSerialized]
	protected Transform mTrans;
	[System.NonSerialized]
	protected Transform mParent;
	[System.NonSerialized]
	protected Collider mCollider;
	[System.NonSerialized]
	protected Collider2D mCollider2D;
	[System.NonSerialized]
	protected UIButton mButton;
	[System.NonSerialized]
	protected UIRoot mRoot;
	[System.NonSerialized]
	protected UIGrid mGrid;
	[System.NonSerialized]
	protected UITable mTable;
	[System.NonSerialized]
	protected float mDragStartTime;
	[System.NonSerialized]
	protected UIDragScrollView mDragScrollView;
	[System.NonSerialized]
	protected bool mPressed = false;
	[System.NonSerialized]
	protected bool mDragging = false;
	[System.NonSerialized]
	protected UICamera.MouseOrTouch mTouch;

	/// <summary>
	/// 在拖动之前按下状态要持续这么多秒。
	/// </summary>

	[HideInInspector]
	public float _pressAndHoldDelay = 1;

	/// <summary>
	/// 可交互则拖拽，不可交互暂时也不拖拽
	/// </summary>
	public bool _interactable = true;

	#region
	private GoodsCommonItemModel _product;
	private WindowWidget _detailButton; // 详情按钮
	private UILabel _nameLabel;
	private UITexture _productTexture;
	private GameObject _mark;
	#endregion

	[SerializeField]
	private Material _material;


	/// <summary>
	/// Setting false hides the border through TurnOff; setting true only stores the flag and leaves
	/// the border unchanged.
	/// </summary>
	public bool Value {
		get { return _value; }
		set {
			_value = value;
			if(!_value) {
				TurnOff();
			}
		}
	}

	public UILabel NameLabel {
		get { return _nameLabel; }
	}

	UITexture ProductTexture {
		get { return _productTexture; }
	}

	void Awake() {
		mTrans = transform;
		mCollider = gameObject.GetComponent<Collider>();
		mCollider2D = gameObject.GetComponent<Collider2D>();
		_detailButton = GetComponentInChildren<WindowWidget>();
		if(_detailButton != null) {
			_detailButton.OnMouseClick = OnDetailButtonClick;
		}
		_nameLabel = GameUtility.FindChild(transform, "Name_Label").GetComponent<UILabel>();
		_productTexture = GetComponent<UITexture>();
		_mark = GameUtility.FindChild(transform, "Border");
		if(_mark != null) {
			_mark.SetActive(false);
		}
		UIEventListener.Get(gameObject).onClick = OnProductClick;
	}

	void Start() {
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
		restriction = Restriction.Horizontal;
	}

	// 设置商品缩略图、名称
	public void SetProtuct(GoodsCommonItemModel product, int index) {

		_product = product;

		_nameLabel.text = product.goods_name;

		GameUtility.LabelWarp(_nameLabel, _nameLabel.text, null);

		_productTexture.mainTexture = Global.Thumbnail;
		product.GetThumbnail(tex => {
			// A null texture or an 8 by 8 one gets _material and returns before resizing, so the
			// placeholder size is kept.
			if(tex == null) {
				_productTexture.material = _material;
				return;
			}
			if(tex.width == 8 && tex.height == 8) {
				_productTexture.material = _material;
				return;
			}
			// Near-square images keep _material: 200 by 195 differs by 5 and keeps it, 300 by 150
			// differs by 150 and gets none.
			if(Mathf.Abs(tex.width - tex.height) < 10) {
				_productTexture.material = _material;
			} else {
				_productTexture.material = null;
			}
			GameUtility.AdjustImageSize(142, tex, _productTexture);
		});
		_productTexture.depth = 2;
        
		// 首次载入时默认选中第一个瓷砖
		if(WindowMain.Instance.IsFirst && index == 0) {
			OnProductClick(gameObject);
			// Cleared after the first tile so later list rebuilds do not reselect index 0.
			WindowMain.Instance.IsFirst = false;
		}

		// 记录未被选中的瓷砖的值(使value和当前瓷砖载入时的prefab一致)
		if(WindowMain.Instance.CurProduct == product && !WindowMain.Instance.CurProToggle.Value) {
			TurnOn();
			_value = true;
		}
	}

	// 点击商品
	void OnProductClick(GameObject go) {
		// NGUI reports the right mouse button as touch ID -2, so right-clicks do not select.
		if(UICamera.currentTouchID == -2) { // 忽略滚轮
			return;
		}
		// With a current tile and a different current product, the old tile is turned off and this
		// one becomes current and highlighted; with the same product only CurProduct is
		// reassigned; with a current tile but no product nothing changes; with no current tile
		// this one becomes current.
		if(WindowMain.Instance.CurProToggle != null) {
			if(WindowMain.Instance.CurProduct != null) {
				if(WindowMain.Instance.CurProduct != _product) {
					WindowMain.Instance.CurProToggle.Value = false;
					WindowMain.Instance.CurProToggle = this;
					WindowMain.Instance.CurProduct = _product;
					TurnOn();
				} else {
					WindowMain.Instance.CurProduct = _product;
				}
			}
		} else {
			WindowMain.Instance.CurProToggle = this;
			WindowMain.Instance.CurProduct = _product;
			TurnOn();
		}
	}

	// 选中瓷砖 
	void TurnOn() {
		_mark.SetActive(true);
		_value = true;
	}

	// 取消选择瓷砖
	void TurnOff() {
		_mark.SetActive(false);
		_value = false;
	}

	// 点击查看商品详情
	void OnDetailButtonClick(WindowWidget eventObj) {
		WindowManager.Instance.CreatWindow(WindowID.WindowID_Product);
		WindowProduct.Instance.Product = _product;
		WindowProduct.Instance.isMain = true;
		// FromWindowID tells the product window where it was opened from: Invaild while the
		// collection toggle is on, otherwise Main.
		if(WindowMain.Instance.ColectToggle.value) { // 收藏瓷砖处于选中状态
			WindowProduct.Instance.FromWindowID = WindowID.WindowID_Invaild;
		} else {
			WindowProduct.Instance.FromWindowID = WindowID.WindowID_Main;
		}
	}

	#region 拖拽
	void OnEnable() { }

	/// <summary>
	/// Ends an active drag if the tile is disabled mid-drag, dropping it on whatever NGUI is
	/// hovering.
	/// </summary>
	void OnDisable() {
		if(mDragging) StopDragging(UICamera.hoveredObject);
	}

	void OnPress(bool isPressed) {

		// Touch IDs -2 and -3 are NGUI's right and middle mouse buttons, so those presses are
		// ignored.
		if(!_interactable || UICamera.currentTouchID == -2 || UICamera.currentTouchID == -3)
			return;

		if(isPressed) {
			if(!mPressed) {
				mTouch = UICamera.currentTouch;
				// Earliest time a press-and-hold drag may begin: with the default delay of 1, a
				// press at time 5 allows dragging after 6.
				mDragStartTime = RealTime.time + _pressAndHoldDelay;
				mPressed = true;
			}
		} else if(mPressed && mTouch == UICamera.currentTouch) {
			mPressed = false;
			mTouch = null;
		}
	}

	void Update() {
		// Press-and-hold mode starts dragging from here rather than from OnDragStart, once the
		// hold delay has passed.
		if(restriction == Restriction.PressAndHold && mPressed && 
			!mDragging && mDragStartTime < RealTime.time) StartDragging();
	}

	void OnDragStart() {
		if(!_interactable) {
			return;
		}

		if(!enabled ||
			mTouch != UICamera.currentTouch)
			return;

		if(restriction != Restriction.None) {
			if(restriction == Restriction.Horizontal) {
				Vector2 totalDelta = mTouch.totalDelta;
				// sin 60° is about 0.866, so a drag starts only when |dy/dx| is at most 0.866,
				// about 41° from horizontal: a total delta of (10, 5) gives 0.5 and drags, while
				// (10, 10) gives 1 and returns.
				float slope = totalDelta.y / totalDelta.x;
				if(slope > Mathf.Sin(Mathf.Deg2Rad * 60) || slope < Mathf.Sin(Mathf.Deg2Rad * (-60))) {
					return;
				}
			} else if(restriction == Restriction.Vertical) {
				Vector2 totalDelta = mTouch.totalDelta;
				if(Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y)) return;
			} else if(restriction == Restriction.PressAndHold) {
				// Press-and-hold drags are started by Update instead.
				return;
			}
		}
		OnProductClick(gameObject);
		// 配铺分支
		StartDragging();
	}

	// 开始拖拽
	void StartDragging() {
		if(!_interactable) {
			return;
		}

		if(!mDragging) {
			if(_cloneOnDrage) {
				mPressed = false;

				// 克隆
				GameObject go = NGUITools.AddChild(transform.parent.gameObject, gameObject);
				go.transform.localPosition = transform.localPosition;
				go.transform.localRotation = transform.localRotation;
				go.transform.localScale = transform.localScale;

				// 克隆中的元素不需要显示
				ProductItem proItem = go.GetComponent<ProductItem>();
				proItem.NameLabel.gameObject.SetActive(false);
				proItem.ProductTexture.material = null;

				// 克隆颜色
				var curButtonColor = GetComponent<UIButtonColor>();
				var cloneButtonColor = go.GetComponent<UIButtonColor>();

				if(cloneButtonColor != null)
					cloneButtonColor.defaultColor = curButtonColor.defaultColor;


				// When this tile owns the press, NGUI's touch record is pointed at the clone, so
				// the following drag events reach the clone instead of the original.
				if(mTouch != null && mTouch.pressed == gameObject) {
					mTouch.current = go;
					mTouch.pressed = go;
					mTouch.dragged = go;
					mTouch.last = go;
				}

				ProductItem drag = go.GetComponent<ProductItem>();
				drag.mTouch = mTouch;
				drag.mPressed = true;
				drag.mDragging = true;
				// The clone's own Start has not run yet, so it is called here to fetch mButton and
				// mDragScrollView before drag-drop starts; this also resets its restriction to
				// Horizontal.
				drag.Start();

				drag.OnClone(gameObject);

				// Kinda a hack, but this lets DragDropRoot know that this is a drag operation
				drag.OnDragDropStart();

				if(UICamera.currentTouch == null) {
					UICamera.currentTouch = mTouch;
				}

				// The original drops its touch and is told the press and hover have ended, so it
				// stops acting on this gesture.
				mTouch = null;
				UICamera.Notify(gameObject, "OnPress", false);
				UICamera.Notify(gameObject, "OnHover", false);
			} else {
				mDragging = true;
				OnDragDropStart();
			}
		}
	}

	void OnClone(GameObject original) {

	}

	void OnDrag(Vector2 delta) {
		if(!_interactable) {
			// Each early exit here turns the tile-rotation flag back on; OnDragEnd and
			// OnDragDropEnd turn it off.
			AppConfig.IsEnableTileRotation = true;
			return;
		}

		if(!mDragging || !enabled ||
			mTouch != UICamera.currentTouch) {
			AppConfig.IsEnableTileRotation = true;
			return;
		}

		if(mRoot != null) {
			PavingManager.Instance.OnDragTile();
			OnDragDropMove(delta * mRoot.pixelSizeAdjustment);
		} else {
			PavingManager.Instance.OnDragTile();
			OnDragDropMove(delta);
		}
	}

	protected virtual void OnDragEnd() {
		if(!_interactable) {
			return;
		}
		if(!enabled ||
			mTouch != UICamera.currentTouch) {
			return;
		}

		if(AppConfig.IsEnableTileRotation) {
			AppConfig.IsEnableTileRotation = false;
		}

		StopDragging(UICamera.hoveredObject);
	}

	public void StopDragging(GameObject go) {
		if(mDragging) {
			mDragging = false;
			OnDragDropRelease(go);
		}
	}

	protected virtual void OnDragDropStart() {
		if(!draggedItems.Contains(this))
			draggedItems.Add(this);

		if(mDragScrollView != null)
			mDragScrollView.enabled = false;

		// Only the first of button, 3D collider and 2D collider found is disabled while dragging;
		// OnDragDropRelease re-enables the same one.
		if(mButton != null) mButton.isEnabled = false;
		else if(mCollider != null) mCollider.enabled = false;
		else if(mCollider2D != null) mCollider2D.enabled = false;

		// The original parent, grid and table are recorded before the tile moves under
		// UIDragDropRoot, so the list can reposition and the tile can be returned.
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);

		if(UIDragDropRoot.root != null)
			mTrans.parent = UIDragDropRoot.root;

		Vector3 pos = mTrans.localPosition;
		pos.z = 0f;
		mTrans.localPosition = pos;

		TweenPosition tp = GetComponent<TweenPosition>();
		if(tp != null) {
			tp.enabled = false;
		}

		SpringPosition sp = GetComponent<SpringPosition>();
		if(sp != null) {
			sp.enabled = false;
		}

		NGUITools.MarkParentAsChanged(gameObject);

		// Re-position the table and the grid
		if(mTable != null) mTable.repositionNow = true;
		if(mGrid != null) mGrid.repositionNow = true;
	}

	void OnDragDropMove(Vector2 delta) {
		mTrans.localPosition += mTrans.InverseTransformDirection(delta);
	}

	void OnDragDropRelease(GameObject surface) {
		if(!_cloneOnDrage) {
			UIDragScrollView[] dragScrolls = GetComponentsInChildren<UIDragScrollView>();
			foreach(var uiDragScrollView in dragScrolls) {
				uiDragScrollView.scrollView = null;
			}

			if(mButton != null) mButton.isEnabled = true;
			else if(mCollider != null) mCollider.enabled = true;
			else if(mCollider2D != null) mCollider2D.enabled = true;

            // The nearest UIDragDropContainer above the drop surface takes the tile, under its
            // reparentTarget if set; with no container the tile returns to its original parent.
            UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

            if (container != null) {
				mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
                Vector3 pos = mTrans.localPosition;
                pos.z = 0f;
                mTrans.localPosition = pos;
            } else {
                mTrans.parent = mParent;
            }
            mParent = mTrans.parent;
            mGrid = NGUITools.FindInParents<UIGrid>(mParent);
            mTable = NGUITools.FindInParents<UITable>(mParent);

            if (mDragScrollView != null) Invoke("EnableDragScrollView", 0.001f);

			NGUITools.MarkParentAsChanged(gameObject);

			if(mTable != null) mTable.repositionNow = true;
			if(mGrid != null) mGrid.repositionNow = true;
		} else {
			// A clone is destroyed on release, while the original tile never left the list.
			NGUITools.Destroy(gameObject);
		}

		OnDragDropEnd();
	}

	// Called after the dragging has ended and the object has been released
	protected virtual void OnDragDropEnd() {
		// Every drag ends here, clones and originals alike, so PavingManager is told of each
		// release.
		draggedItems.Remove(this);

        PavingManager.Instance.OnReleaseTile();
        if (AppConfig.IsEnableTileRotation) {
            AppConfig.IsEnableTileRotation = false;
        }
	}

	protected void EnableDragScrollView() {
		if(mDragScrollView != null)
			mDragScrollView.enabled = true;
	}
	#endregion
}
