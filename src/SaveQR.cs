/*
 * Popup showing the current panorama's QR code with cancel and confirm buttons. Start fetches the
 * code through a callback and keeps it both on the UITexture and in _QRTexture. Confirming hides
 * the popup and hands that stored texture to ShareToAlbum.
 */
using UnityEngine;

public class SaveQR : MonoBehaviour
{
	private GameObject 	_windowButton;
	private UITexture	_qrTexture;
	private GameObject 	_cancelButton;
	private GameObject 	_sureButton;

	/// <summary>
	/// Holds the texture passed to ShareToAlbum; it stays null until a non-null texture arrives.
	/// </summary>
	private Texture2D	_QRTexture;
	// Use this for initialization
	void Start () 
	{
		// The QR_Texture child is required here. The buttons below are optional and are wired only
		// when found.
		_qrTexture			=	GameUtility.FindChild (transform, "QR_Texture").GetComponent<UITexture>();
		_windowButton		=	GameUtility.FindChild (transform, "Window_Button");
		if(_windowButton != null)
		{
			UIEventListener.Get (_windowButton).onClick		=	OnWindowButtonClick;
		}
		
		_cancelButton		=	GameUtility.FindChild (transform, "Cancel_Button");
		if (_cancelButton != null) 
		{
			UIEventListener.Get (_cancelButton).onClick		=	OnCancelButtonClick;
		}
		
		_sureButton			=	GameUtility.FindChild (transform, "Sure_Button");
		if (_sureButton != null) 
		{
			UIEventListener.Get (_sureButton).onClick		=	OnSureButtonClick;
		}
		
		// Fetched once, in Start, so reopening the popup shows the code it already has.
		Global.CurrentPanorama.GetQRCode ((Texture2D tex)=>
		                                {
											if(tex != null)
											{
												_qrTexture.mainTexture		=	tex;
												_QRTexture 					=	tex;
											}
		                                      
		                                });
	}
	
	#region events
	private void OnWindowButtonClick (GameObject go)
	{
		if(UICamera.currentTouchID == -2)
			return;
		gameObject.SetActive (false);
	}
	
	private void OnCancelButtonClick (GameObject go)
	{
		if(UICamera.currentTouchID == -2)
			return;
		gameObject.SetActive (false);
	}
	
	private void OnSureButtonClick (GameObject go)
	{
		if(UICamera.currentTouchID == -2)
			return;
		// The popup closes before the share call.
		gameObject.SetActive (false);
		Global.CurrentPanorama.ShareToAlbum (_QRTexture);
	}
	#endregion
}
