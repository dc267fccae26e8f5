/*
 * Adds pinch-zoom and panning to a UITexture inside an NGUI scroll view. Start sets the parent
 * panel's clip region to _panelRegion, centred on the origin. While TouchManager reports a pinch,
 * each frame widens the texture, clamps the width to 50–2000, and lets MoveAxle choose the scroll
 * direction and pull the panel back inside its limits. Press and drag events go on to the scroll
 * view, except drags during a pinch.
 */
using UnityEngine;
using com.sytelor;

public class CloneTexture : MonoBehaviour {
	
	private UIScrollView _mScrollView;
	private UIPanel _panel;
	private SpringPanel _springPanel;
	
	[SerializeField]
	private Vector2 _panelRegion;
	
	private UITexture _texture;
	
	[SerializeField]
	private float _constant = 60;
	private int _minWidth = 50;
	private int _maxWidth = 2000;
	
	void Start(){
		InitCloneTexture ();
	}
	
	private void InitCloneTexture ()
	{
		_texture = GetComponent <UITexture> ();
		_mScrollView = GetComponentInParent <UIScrollView> ();
		_panel = _mScrollView.GetComponent <UIPanel> ();
		_panel.baseClipRegion = new Vector4(0, 0, _panelRegion.x, _panelRegion.y);
		_springPanel = _mScrollView.GetComponent <SpringPanel> ();
	}

	void Update(){
		ZoomImage ();
	}
	
	private void ZoomImage ()
	{
		if (!TouchManager.HasScale)
			return;
		float scaleValue = TouchManager.PinchScale;
		// The pinch factor becomes a pixel delta on the width: with _constant 60, a PinchScale of
		// 0.51 gives 30.6, which is truncated to 30.
		SetImageSize ((int)(scaleValue * _constant));
	}
	
	private void SetImageSize (int size)
	{
		_texture.width += size;
		SizeRange ();
		int textureWidth = _texture.width;
		int textureHeight = _texture.height;
		float panelPosX = _panel.transform.localPosition.x;
		float panelPosY =  _panel.transform.localPosition.y;
		MoveAxle(textureWidth, textureHeight, panelPosX, panelPosY
			);
	}
	
	private void SizeRange(){
		int tmpWidth = _texture.width;
		if(tmpWidth <= _minWidth)
		{
			_texture.width = _minWidth;
		}
		else if(tmpWidth >= _maxWidth)
		{
			_texture.width = _maxWidth;
		}
	}
	
	private void MoveAxle (int texWidth, int texHeight, float px, float py)
	{
		// Scrolling is allowed only along an axis where the texture is larger than the clip
		// region. An axis where it fits is recentred to 0 in both position and clip offset.
		if (texWidth > _panelRegion.x) {
			if (texHeight > _panelRegion.y) {
				_mScrollView.movement = UIScrollView.Movement.Unrestricted;
				Adapt (px, texWidth, _panelRegion.x, AdaptX);
				Adapt (py, texHeight, _panelRegion.y, AdaptY);
			} else {
				_panel.transform.localPosition = new Vector3 (_panel.transform.localPosition.x, 0, 0);
				_panel.clipOffset = new Vector2 (_panel.clipOffset.x, 0);
				Adapt (px, texWidth, _panelRegion.x, AdaptX);
				_mScrollView.movement = UIScrollView.Movement.Horizontal;
			}
		} else {
			if (texHeight > _panelRegion.y) {
				_panel.transform.localPosition = new Vector3 (0, _panel.transform.localPosition.y, 0);
				_panel.clipOffset = new Vector2 (0, _panel.clipOffset.y);
				_mScrollView.movement = UIScrollView.Movement.Vertical;
				Adapt (py, texHeight, _panelRegion.y, AdaptY);
			} else {
				_panel.transform.localPosition = Vector3.zero;
				_panel.clipOffset = Vector2.zero;
			}
		}
	}
	
	private void Adapt (float pos, int texSize, float region, System.Action<float> adapt)
	{
		// Stops any running SpringPanel motion before the position is set directly.
		_springPanel.enabled = false;
		// The panel may travel half the overflow. A texture 1000 wide in an 800 region gives a
		// boundary of 100, so pos 150 is pulled to 100 and pos -130 to -100. Positions within ±100
		// are left alone.
		float boundary = (texSize - region) * 0.5f;
		if (pos > 0) {
			float tmpDis = pos - boundary;
			if (tmpDis > 0) {
				adapt (pos - tmpDis);
			}
		} else {
			float tmpDis = -pos - boundary;
			if (tmpDis > 0) {
				adapt (pos + tmpDis);
			}
		}
	}
	
	private void AdaptX (float posX)
	{
		_panel.transform.localPosition = new Vector3 (posX, _panel.transform.localPosition.y, 0);
		// The clip offset moves opposite to the panel, so the clip area stays in place on screen
		// while the content shifts.
		_panel.clipOffset = new Vector2 (-posX, _panel.clipOffset.y);
	}
	
	private void AdaptY (float posY)
	{
		_panel.transform.localPosition = new Vector3 (_panel.transform.localPosition.x, posY, 0);
		_panel.clipOffset = new Vector2 (_panel.clipOffset.x, -posY);
	}
	
	void OnPress (bool pressed)
	{
		if (_mScrollView && enabled && NGUITools.GetActive (gameObject)) {
			_mScrollView.Press (pressed);

			if (!pressed) {
				_mScrollView = NGUITools.FindInParents<UIScrollView> (transform);
			}
		}
	}
	
	void OnDrag (Vector2 delta)
	{
		// Drags are dropped while a pinch is active, so zooming does not also scroll the view.
		if (TouchManager.HasScale) {
			return;
		}
		if (_mScrollView && NGUITools.GetActive (this)) {
			_mScrollView.Drag ();
		}
	}
}
