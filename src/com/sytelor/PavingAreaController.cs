/*
 * Lets touch gestures on one paving surface pan, scale or rotate its texture through ShaderUtility
 * calls on the renderer's shared material. Three serialized flags, set by the preset methods,
 * choose which gestures apply. AppConfig selects offset-and-scale mode or rotation mode and blocks
 * both while the camera auto-rotates. Each gesture acts only when a main-camera raycast hits this
 * object, and every change is recorded with RoomSceneInfo.
 */
using UnityEngine;

namespace com.sytelor
{
	public class PavingAreaController : MonoBehaviour
	{
		public bool SupportOffset
		{
			get
			{
				return _enableOffset;
			}
		}
		
		public bool SupportScale
		{
			get
			{
				return _enableScale;
			}
		}
		
		public bool SupportRotation
		{
			get
			{
				return _enableRotation;
			}
		}
		
		[SerializeField]
		private bool _enableOffset;
		
		[SerializeField]
		private bool _enableScale;
		
		[SerializeField]
		private bool _enableRotation;
		
		private Vector2 _lastHitUV;
		
		private Renderer _renderer;
		
		private Transform _transform;
		
		private float _maxScale = 1.0f;
		
		private float _minScale = 0.1f;
		
		
		private void Start()
		{
			_transform = transform;
			_renderer = _transform.GetComponent<Renderer>();
		}
		
		/// <summary>
		/// In offset mode a touch start, a drag and a pinch are tested in that order, and only the
		/// first that applies is handled.
		/// </summary>
		private void LateUpdate()
		{
			if (false == AppConfig.IsAutoRotateCamera)
			{
				if (AppConfig.IsEnableTileOffset)
				{
					if (TouchManager.IsSingleTouchBegan && _enableOffset)
					{
						_OnMoveBegan();
					}
					else if (TouchManager.IsSingleTouchMoved && _enableOffset)
					{
						_OnMoved();
					}
					else if (TouchManager.HasScale && _enableScale)
					{
						_OnScale();
					}
				}
				else if (AppConfig.IsEnableTileRotation)
				{
					if (TouchManager.IsSingleTouchBegan && _enableRotation)
					{
						var hit = _GetMainCameraRaycastHit();
						
						if (hit.HasValue && hit.Value.transform.Equals(_transform))
						{
                            // Each tap adds 45 to the material's global rotation; the material is
                            // shared, so every renderer using it turns too.
                            ShaderUtility.AddToGlobalRotation(_renderer.sharedMaterial, 45.0f);

                            RoomSceneInfo.RecordAreaScheme(_renderer.gameObject);
						}
					}
				}
			}
		}
		
		public void OnlySupportScale()
		{
			_enableScale = true;
			_enableOffset = false;
			_enableRotation = false;
		}
		
		public void OnlySupportOffset()
		{
			_enableScale = false;
			_enableOffset = true;
			_enableRotation = false;
		}
		
		public void OnlySupportRotation()
		{
			_enableScale = false;
			_enableOffset = false;
			_enableRotation = true;
		}

		public void SupportOffsetAndScale()
		{
			_enableScale = true;
			_enableOffset = true;
			_enableRotation = false;
		}

		public void SupportOffsetAndRotation()
		{
			_enableScale = false;
			_enableOffset = true;
			_enableRotation = true;
		}
		
		public void SupportRST()
		{
			_enableScale = true;
			_enableOffset = true;
			_enableRotation = true;
		}
		
		private RaycastHit? _GetMainCameraRaycastHit()
		{
			// No hit is returned without a main camera or while the touch is over UI, which blocks
			// every gesture.
			if (null != Camera.main && false == TouchManager.IsOverUI)
			{
				return TouchManager.GetRaycastHit(Camera.main, "Default");
			}
			
			return null;
		}
		
		private void _OnMoveBegan()
		{
			var hit = _GetMainCameraRaycastHit();
			
			if (hit.HasValue)
			{
				if (hit.Value.transform.Equals(_transform))
				{
					_lastHitUV = hit.Value.textureCoord;
				}
			}
		}
		
		private void _OnMoved()
		{
			var hit = _GetMainCameraRaycastHit();
			
			if (hit.HasValue)
			{
				if (hit.Value.transform.Equals(_transform))
				{
					var currentHitUV = hit.Value.textureCoord;
					
					// The offset moves by the previous UV minus the current one. Example: last
					// (0.4, 0.5) and current (0.5, 0.5) add (-0.1, 0).
					var direction = _lastHitUV - currentHitUV;
					
					var material = _renderer.sharedMaterial;
					
					var originOffset = ShaderUtility.GetGlobalOffset(material);
					
					ShaderUtility.SetGlobalOffset(material, originOffset + direction);

					_lastHitUV = currentHitUV;
					RoomSceneInfo.RecordAreaScheme(_renderer.gameObject);
				}
			}
		}
		
		private void _OnScale()
		{
			var hit = _GetMainCameraRaycastHit();
			
			if (hit.HasValue)
			{
				if (hit.Value.transform.Equals(_transform))
				{
					var material = _renderer.sharedMaterial;
						
					var originScale = ShaderUtility.GetGlobalScaleWithoutLerp(material);
					
					var originOffset = ShaderUtility.GetGlobalOffset(material);

					// Example: PinchScale 1 gives -0.1, so scale 0.5 becomes 0.4 and offset (0.2,
					// 0) becomes (0.18, 0).
					var pinchScale = TouchManager.PinchScale * -0.1f;
					
					var modifyOffsetX = pinchScale * originOffset.x;
					
					var modifyOffsetY = pinchScale * originOffset.y;

					var modifyScale = originScale + pinchScale;
					
					// A change outside 0.1–1.0 is dropped whole, offset included, but the scheme
					// is still recorded below.
					if (modifyScale >= _minScale && modifyScale <= _maxScale)
					{
						ShaderUtility.SetGlobalScaleWithoutLerp(material, modifyScale);

						ShaderUtility.SetGlobalOffset(material, originOffset + new Vector2(modifyOffsetX, modifyOffsetY));
					}

                    RoomSceneInfo.RecordAreaScheme(_renderer.gameObject);
				}
			}
		}
	}
}
