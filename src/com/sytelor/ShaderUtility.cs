/*
 * Reads and writes named properties on renderers' shared materials to drive a layered tiling
 * shader: three colour layers, a mask and a gap layer, each with a texture, tiling scale, offset
 * and rotation matrix, plus global rotation, scale, offset, highlight and per-material flags. Most
 * Renderer overloads return a fixed default or do nothing when the renderer is null, and otherwise
 * pass render.sharedMaterial to the Material overload. The Material overloads go through the
 * generic helpers at the end, which touch a property only when the material is non-null and has
 * that property. Because sharedMaterial is used, every renderer sharing the material sees the
 * change. Two static properties hold the global light intensity and reflection, push them to all
 * shaders with Shader.SetGlobalFloat, and retint GUITexture children of the room root when a
 * non-panorama room scene is current.
 */
using UnityEngine;

namespace com.sytelor {
	public sealed class ShaderUtility {
		#region FIELD
		/// <summary>
		/// Texture slot names used by several getter and setter groups. Other property names are
		/// written inline at each call. _cExposure and _cReflection are global shader values, set
		/// only by the two static properties below.
		/// </summary>
		const string _cRedTex = "_RedTex";
		const string _cGreenTex = "_GreenTex";
		const string _cBlueTex = "_BlueTex";
		const string _cMaskTex = "_MaskTex";
		const string _cGapTex = "_GapTex";
		const string _cGapColorTex = "_GapColorTex";
		const string _cExposure = "_Exposure";
		const string _cReflection = "_Reflection";
		#endregion
		#region METHOD
		// SHOT PROPERTY
		public static float GetGlobalRotation(Material mat) {
			// Returns the stored value in degrees, or 0 when the material is null or has no
			// _GlobalRotation.
			return GetFloat(mat, "_GlobalRotation");
		}
		public static float GetGlobalRotation(Renderer render) {
			// A null renderer yields a neutral value here. The same guard repeats in every
			// Renderer overload below.
			if (null == render)
				return 0f;
			return GetGlobalRotation(render.sharedMaterial);
		}
		public static void SetGlobalRotation(Material mat, float degrees) {
			SetFloat(mat, "_GlobalRotation", degrees);
		}
		public static void SetGlobalRotation(Renderer render, float value) {
			if (null == render)
				return;
			SetGlobalRotation(render.sharedMaterial, value);
		}
		public static void AddToGlobalRotation(Material mat, float degrees) {
			// The sum wraps at most once and only at the top: 350 + 20 = 370 becomes 10, 350 + 400
			// = 750 becomes 390, and 10 + -30 is stored as -20.
			var r = GetGlobalRotation(mat);
			var n = r + degrees;
			if (n >= 360f)
				n -= 360f;
			SetGlobalRotation(mat, n);
		}
		public static void AddToGlobalRotation(Renderer render, float value) {
			if (null == render)
				return;
			AddToGlobalRotation(render.sharedMaterial, value);
		}
		public static void SetGlobalScale(Material mat, float scale) {
			// Maps a 0..1 slider inversely onto 10..0.1: 0 gives 10, 0.5 gives 5.05, 1 gives 0.1.
			// Mathf.Lerp clamps t, so inputs below 0 store 10 and inputs above 1 store 0.1.
			scale = Mathf.Lerp(10f, 0.1f, scale);
			SetFloat(mat, "_GlobalScale", scale);
		}
		public static void SetGlobalScale(Renderer render, float value) {
			if (null == render)
				return;
			SetGlobalScale(render.sharedMaterial, value);
		}
		/// <summary>
		/// Stores the raw value with no mapping. GetGlobalScale still applies the inverse mapping
		/// to whatever is stored, so mixing the two pairs gives mismatched readings.
		/// </summary>
		public static void SetGlobalScaleWithoutLerp(Material mat, float value) {
			SetFloat(mat, "_GlobalScale", value);
		}
		public static void SetGlobalScaleWithoutLerp(Renderer render, float value) {
			if (null == render)
				return;
			SetGlobalScaleWithoutLerp(render.sharedMaterial, value);
		}
		public static float GetGlobalScale(Material mat) {
			var r = GetFloat(mat, "_GlobalScale");
			// Inverts SetGlobalScale. A stored 5.05 gives (5.05 - 0.1) / 9.9 = 0.5, and Lerp(1, 0,
			// 0.5) returns 0.5. A missing property reads 0, which makes t negative; t is clamped
			// to 0, so the method returns 1.
			r = (r - 0.1f) / 9.9f;
			return Mathf.Lerp(1f, 0f, r);
		}
		public static float GetGlobalScale(Renderer render) {
			if (null == render)
				return 0f;
			return GetGlobalScale(render.sharedMaterial);
		}
		public static float GetGlobalScaleWithoutLerp(Material mat) {
			return GetFloat(mat, "_GlobalScale");
		}
		public static float GetGlobalScaleWithoutLerp(Renderer render) {
			if (null == render)
				return 0f;
			return GetGlobalScaleWithoutLerp(render.sharedMaterial);
		}
		public static void SetGlobalOffset(Material mat, Vector2 offset) {
			// The Vector2 widens to a Vector4 with z and w set to 0. GetGlobalOffset keeps only x
			// and y of what is read back.
			SetVector(mat, "_GlobalOffset", offset);
		}
		public static void SetGlobalOffset(Renderer render, Vector2 offset) {
			if (null == render)
				return;
			SetGlobalOffset(render.sharedMaterial, offset);
		}
		public static Vector2 GetGlobalOffset(Material mat) {
			return GetVector(mat, "_GlobalOffset");
		}
		public static Vector2 GetGlobalOffset(Renderer render) {
			if (null == render)
				return Vector2.zero;
			return GetGlobalOffset(render.sharedMaterial);
		}
		public static void SetRedRotation(Material mat, float degrees) {
			// Uses the same single wrap at 360 as AddToGlobalRotation. Only the resulting matrix
			// is written to the material, not the angle itself.
			if (degrees >= 360f)
				degrees -= 360f;
			SetRotationMatrix(mat, "_RedRotationMatrix", degrees);
		}
		public static void SetRedRotation(Renderer render, float value) {
			if (null == render)
				return;
			SetRedRotation(render.sharedMaterial, value);
		}
		public static Texture GetRedTexture(Material mat) {
			// The scale and offset getters and setters for a slot act on Unity's per-texture
			// tiling and offset of that property, not on a separate shader value.
			return GetTexture(mat, _cRedTex);
		}
		public static Texture GetRedTexture(Renderer render) {
			if (null == render)		
				return null;
			return GetRedTexture(render.sharedMaterial);
		}
		public static void SetRedTexture(Material mat, Texture texture) {
			SetTexture(mat, _cRedTex, texture);
		}
		public static void SetRedTexture(Renderer render, Texture texture) {
			if (null == render)
				return;
			SetRedTexture(render.sharedMaterial, texture);
		}
		public static Vector2 GetRedScale(Material mat) {
			// A material without _RedTex yields Vector2.one, while a null renderer in the overload
			// below yields Vector2.zero. Callers can therefore see either default. The same split
			// applies to every colour, mask and gap scale getter.
			return GetTextureScale(mat, _cRedTex);
		}
		public static Vector2 GetRedScale(Renderer render) {
			if (null == render)
				return Vector2.zero;
			return GetRedScale(render.sharedMaterial);
		}
		public static void SetRedScale(Material mat, Vector2 scale) {
			SetTextureScale(mat, _cRedTex, scale);
		}
		public static void SetRedScale(Renderer render, Vector2 scale) {
			if (null == render)
				return;
			SetRedScale(render.sharedMaterial, scale);
		}
		public static Vector2 GetRedOffset(Material mat) {
			return GetTextureOffset(mat, _cRedTex);
		}
		public static Vector2 GetRedOffset(Renderer render) {
			if (null == render)
				return Vector2.zero;
			return GetRedOffset(render.sharedMaterial);
		}
		public static void SetRedOffset(Material mat, Vector2 offset) {
			SetTextureOffset(mat, _cRedTex, offset);
		}
		public static void SetRedOffset(Renderer render, Vector2 offset) {
			if (null == render)
				return;
			SetRedOffset(render.sharedMaterial, offset);
		}
		public static void SetGreenRotation(Material mat, float degrees) {
			if (degrees >= 360f)
				degrees -= 360f;
			SetRotationMatrix(mat, "_GreenRotationMatrix", degrees);
		}
		public static void SetGreenRotation(Renderer render, float value) {
			if (null == render)
				return;
			SetGreenRotation(render.sharedMaterial, value);
		}
		public static Texture GetGreenTexture(Material mat) {
			return GetTexture(mat, _cGreenTex);
		}
		public static Texture GetGreenTexture(Renderer render) {
			if (null == render)
				return null;
			return GetGreenTexture(render.sharedMaterial);
		}
		public static void SetGreenTexture(Material mat, Texture texture) {
			SetTexture(mat, _cGreenTex, texture);
		}
		public static void SetGreenTexture(Renderer render, Texture texture) {
			if (null == render)
				return;
			SetGreenTexture(render.sharedMaterial, texture);
		}
		public static Vector2 GetGreenScale(Material mat) {
			return GetTextureScale(mat, _cGreenTex);
		}
		public static Vector2 GetGreenScale(Renderer render) {
			if (null == render)
				return Vector2.zero;
			return GetGreenScale(render.sharedMaterial);
		}
		public static void SetGreenScale(Material mat, Vector2 scale) {
			SetTextureScale(mat, _cGreenTex, scale);
		}
		public static void SetGreenScale(Renderer render, Vector2 scale) {
			if (null == render)
				return;
			SetGreenScale(render.sharedMaterial, scale);
		}
		public static Vector2 GetGreenOffset(Material mat) {
			return GetTextureOffset(mat, _cGreenTex);
		}
		public static Vector2 GetGreenOffset(Renderer render) {
			if (null == render)
				return Vector2.zero;
			return GetGreenOffset(render.sharedMaterial);
		}
		public static void SetGreenOffset(Material mat, Vector2 offset) {
			SetTextureOffset(mat, _cGreenTex, offset);
		}
		public static void SetGreenOffset(Renderer render, Vector2 offset) {
			if (null == render)
				return;
			SetGreenOffset(render.sharedMaterial, offset);
		}
		public static void SetBlueRotation(Material mat, float degrees) {
			if (degrees >= 360f)
				degrees -= 360f;
			SetRotationMatrix(mat, "_BlueRotationMatrix", degrees);
		}
		public static void SetBlueRotation(Renderer render, float value) {
			if (null == render)
				return;
			SetBlueRotation(render.sharedMaterial, value);
		}
		public static Texture GetBlueTexture(Material mat) {
			return GetTexture(mat, _cBlueTex);
		}
		public static Texture GetBlueTexture(Renderer render) {
			if (null == render)
				return null;
			return GetBlueTexture(render.sharedMaterial);
		}
		public static void SetBlueTexture(Material mat, Texture texture) {
			SetTexture(mat, _cBlueTex, texture);
		}
		public static void SetBlueTexture(Renderer render, Texture texture) {
			if (null == render)
				return;
			SetBlueTexture(render.sharedMaterial, texture);
		}
		public static Vector2 GetBlueScale(Material mat) {
			return GetTextureScale(mat, _cBlueTex);
		}
		public static Vector2 GetBlueScale(Renderer render) {
			if (null == render)
				return Vector2.zero;
			return GetBlueScale(render.sharedMaterial);
		}
		public static void SetBlueScale(Material mat, Vector2 scale) {
			SetTextureScale(mat, _cBlueTex, scale);
		}
		public static void SetBlueScale(Renderer render, Vector2 scale) {
			if (null == render)
				return;
			SetBlueScale(render.sharedMaterial, scale);
		}
		public static Vector2 GetBlueOffset(Material mat) {
			return GetTextureOffset(mat, _cBlueTex);
		}
		public static Vector2 GetBlueOffset(Renderer render) {
			if (null == render)
				return Vector2.zero;
			return GetBlueOffset(render.sharedMaterial);
		}
		public static void SetBlueOffset(Material mat, Vector2 offset) {
			SetTextureOffset(mat, _cBlueTex, offset);
		}
		public static void SetBlueOffset(Renderer render, Vector2 offset) {
			if (null == render)
				return;
			SetBlueOffset(render.sharedMaterial, offset);
		}
		// MASK
		public static void SetMaskRotation(Material mat, float degrees) {
			if (degrees >= 360f)
				degrees -= 360f;
			SetRotationMatrix(mat, "_MaskRotationMatrix", degrees);
		}
		public static void SetMaskRotation(Renderer render, float value) {
			if (null == render)
				return;
			SetMaskRotation(render.sharedMaterial, value);
		}
		public static Texture GetMaskTexture(Material mat) {
			return GetTexture(mat, _cMaskTex);
		}
		public static Texture GetMaskTexture(Renderer render) {
			if (null == render)
				return null;
			return GetMaskTexture(render.sharedMaterial);
		}
		public static void SetMaskTexture(Material mat, Texture texture) {
			SetTexture(mat, _cMaskTex, texture);
		}
		public static void SetMaskTexture(Renderer render, Texture texture) {
			if (null == render)
				return;
			SetMaskTexture(render.sharedMaterial, texture);
		}
		public static Vector2 GetMaskScale(Material mat) {
			return GetTextureScale(mat, _cMaskTex);
		}
		public static Vector2 GetMaskScale(Renderer render) {
			if (null == render)
				return Vector2.zero;
			return GetMaskScale(render.sharedMaterial);
		}
		public static void SetMaskScale(Material mat, Vector2 scale) {
			SetTextureScale(mat, _cMaskTex, scale);
		}
		public static void SetMaskScale(Renderer render, Vector2 scale) {
			if (null == render)
				return;
			SetMaskScale(render.sharedMaterial, scale);
		}
		public static Vector2 GetMaskOffset(Material mat) {
			return GetTextureOffset(mat, _cMaskTex);
		}
		public static Vector2 GetMaskOffset(Renderer render) {
			if (null == render)
				return Vector2.zero;
			return GetMaskOffset(render.sharedMaterial);
		}
		public static void SetMaskOffset(Material mat, Vector2 offset) {
			SetTextureOffset(mat, _cMaskTex, offset);
		}
		public static void SetMaskOffset(Renderer render, Vector2 offset) {
			if (null == render)
				return;
			SetMaskOffset(render.sharedMaterial, offset);
		}

		// GAP
		public static void SetGapRotation(Material mat, float degrees) {
			if (degrees >= 360f)
				degrees -= 360f;
			SetRotationMatrix(mat, "_GapRotationMatrix", degrees);
		}
		public static void SetGapRotation(Renderer render, float value) {
			if (null == render)
				return;
			SetGapRotation(render.sharedMaterial, value);
		}
		public static void SetGapWidth(Material mat, float width) {
			// Maps a 0..1 slider onto a shader width of 0..0.8. For example, 0.5 stores 0.4, and
			// inputs outside 0..1 are clamped.
			SetFloat(mat, "_GapWidth", Mathf.Lerp(0f, 0.8f, width));
		}
		public static void SetGapWidth(Renderer render, float width) {
			if (null == render)
				return;
			SetGapWidth(render.sharedMaterial, width);
		}
		public static float GetGapWidth(Material mat) {
			var r = GetFloat(mat, "_GapWidth");
			// Inverts SetGapWidth: a stored 0.4 gives 0.4 / 0.8 = 0.5. Stored values above 0.8
			// clamp to 1.
			return Mathf.Lerp(0f, 1f, r/0.8f);
		}
		public static float GetGapWidth(Renderer render) {
			if (null == render)
				return 0f;
			return GetGapWidth(render.sharedMaterial);
		}
		public static void SetGapColor(Material mat, Color color) {
			SetColor(mat, "_GapColor", color);
		}
		public static void SetGapColor(Renderer render, Color color) {
			if (null == render)
				return;
			SetGapColor(render.sharedMaterial, color);
		}
		public static Color GetGapColor(Material mat) {
			return GetColor(mat, "_GapColor");
		}
		public static Color GetGapColor(Renderer render) {
			// Grey here matches the fallback GetColor returns for a material without _GapColor.
			if (null == render)
				return Color.grey;
			return GetGapColor(render.sharedMaterial);
		}
		public static void SetGapColor(Material mat, Texture texture) {
			// Resets the gap tint to white before assigning the gap colour texture, so an earlier
			// SetGapColor(Color) is overwritten. Unlike SetGapColorModel, this overload leaves the
			// texture's tiling and offset unchanged.
			SetGapColor(mat, Color.white);
			SetTexture(mat, _cGapColorTex, texture);
		}
		public static void SetGapColor(Renderer render, Texture texture) {
			if (null == render)
				return;
			SetGapColor(render.sharedMaterial, texture);
		}
		public static Texture GetGapColorTexture(Material mat) {
			return GetTexture(mat, _cGapColorTex);
		}
		public static Texture GetGapColorTexture(Renderer render) {
			if (null == render)
				return null;
			return GetGapColorTexture(render.sharedMaterial);
		}

		/// <summary>
		/// Asks the model for its seam image and applies it from inside the callback. The renderer
		/// and model are captured, and render.sharedMaterial is read when the callback runs. A null
		/// texture leaves both the material and LastSeam as they were.
		/// </summary>
		public static void SetGapColorModel(Renderer render, SeamItemModel model) {
			if (null == render)
				return;
			if (null == model)
				return;
			model.GetSeamImage((tex2D) => {
				if (null != tex2D) {
					var mat = render.sharedMaterial;
						ShaderUtility.SetGapColor(mat, Color.white);
						ShaderUtility.SetTexture(mat, _cGapColorTex, tex2D);

						// Tiles the seam texture 8 times on each axis with a half-tile offset on
						// the _GapColorTex slot. This happens after the texture is assigned, in
						// the same callback.
						ShaderUtility.SetTextureScale(mat, _cGapColorTex, Vector2.one * 8f);
						ShaderUtility.SetTextureOffset(mat, _cGapColorTex, Vector2.one * 0.5f);
						// LastSeam is recorded only after a texture is applied, and only on
						// renderers that carry a PavingAreaScheme. RecordAreaScheme then receives
						// the renderer's game object.
						var comp = render.GetComponent<PavingAreaScheme>();
						if (null != comp) {
							comp.LastSeam = model;
							RoomSceneInfo.RecordAreaScheme(render.gameObject);
						}
				}
			});
		}
		/// <summary>
		/// Reads the seam from the PavingAreaScheme component, not from the material. Returns null
		/// when the renderer is null, the component is absent, or no seam has been recorded.
		/// </summary>
		public static SeamItemModel GetGapColorModel(Renderer render) {
			if (null != render) {
				var comp = render.GetComponent<PavingAreaScheme>();
				if (null != comp) {
					return comp.LastSeam;
				}
			}
			return null;
		}

		public static Texture GetGapTexture(Material mat) {
			return GetTexture(mat, _cGapTex);
		}
		public static Texture GetGapTexture(Renderer render) {
			if (null == render)
				return null;
			return GetGapTexture(render.sharedMaterial);
		}
		public static void SetGapTexture(Material mat, Texture texture) {
			SetTexture(mat, _cGapTex, texture);
		}
		public static void SetGapTexture(Renderer render, Texture texture) {
			if (null == render)
				return;
			SetGapTexture(render.sharedMaterial, texture);
		}
		public static Vector2 GetGapScale(Material mat) {
			return GetTextureScale(mat, _cGapTex);
		}
		public static Vector2 GetGapScale(Renderer render) {
			if (null == render)
				return Vector2.zero;
			return GetGapScale(render.sharedMaterial);
		}
		public static void SetGapScale(Material mat, Vector2 scale) {
			SetTextureScale(mat, _cGapTex, scale);
		}
		public static void SetGapScale(Renderer render, Vector2 scale) {
			if (null == render)
				return;
			SetGapScale(render.sharedMaterial, scale);
		}
		public static Vector2 GetGapOffset(Material mat) {
			return GetTextureOffset(mat, _cGapTex);
		}
		public static Vector2 GetGapOffset(Renderer render) {
			if (null == render)
				return Vector2.zero;
			return GetGapOffset(render.sharedMaterial);
		}
		public static void SetGapOffset(Material mat, Vector2 offset) {
			SetTextureOffset(mat, _cGapTex, offset);
		}
		public static void SetGapOffset(Renderer render, Vector2 offset) {
			if (null == render)
				return;
			SetGapOffset(render.sharedMaterial, offset);
		}
		
		public static void RepaintGap(Material mat, bool isRepaint) {
			// The flag is stored as 1 or 0.
			ShaderUtility.SetFloat(mat, "_RepaintGap", isRepaint ? 1.0f : 0.0f);
		}
		public static void RepaintGap(Renderer render, bool isPepaint) {
			if (null == render)
				return;
			RepaintGap(render.sharedMaterial, isPepaint);
		}

		// GLOBAL
		private static float _globalLightIntensity = 0.5f;
		public static float GlobalLightIntensity
		{
			get { return _globalLightIntensity; }
			set {
				// GUITextures are retinted only when a room scene is current and is not a
				// panorama. The field and the global exposure are updated in every case.
				if (AppConfig.CurrentRoomSceneInstance != null && !AppConfig.CurrentRoomSceneInstance.is_pano) {
					var gts = AppConfig.RoomRoot.GetComponentsInChildren<GUITexture>();
					if (gts != null) {
						foreach (var gt in gts) {
							// The name check ignores case through ToUpper. "BG" textures get an
							// opaque grey level: value 0 gives black, 0.5 gives mid grey, 1 gives
							// white.
							if (gt.gameObject.name.ToUpper() == "BG") {
								gt.color = Color.Lerp(Color.black, Color.white, value);
							} else {
								// All other GUITextures get the same grey ramp with alpha reset to
								// 0.25. This overwrites any alpha that the GlobalReflection setter
								// wrote earlier.
								gt.color = Color.Lerp(new Color(0, 0, 0, 0.25f), new Color(1, 1, 1, 0.25f), value);
							}
						}
					}
				}
				
				_globalLightIntensity = value;
				// Exposure spans 0..2, so 0.5 gives 1 and 1 gives 2. Lerp clamps the exposure, but
				// the field keeps the unclamped value.
				Shader.SetGlobalFloat(_cExposure, Mathf.Lerp(0, 2, value));
			}
		}
		public static void UseDefaultLightIntensity(Material mat, bool useDefault) {
			// Stored as 1 for true and 0 for false.
			SetFloat(mat, "_UseDefaultLightIntensity", useDefault ? 1 : 0);
		}
		public static void UseDefaultLightIntensity(Renderer render, bool useDefault) {
			if (null == render)
				return;
			UseDefaultLightIntensity(render.sharedMaterial, useDefault);
		}
		public static bool DefaultLightIntensityEnabled(Material mat) {
			// Only an exact 1 counts as enabled. A missing property reads 0, so it reports false.
			return GetFloat(mat, "_UseDefaultLightIntensity") == 1 ? true : false;
		}
		public static bool DefaultLightIntensityEnabled(Renderer render) {
			if (null == render)
				return false;
			return DefaultLightIntensityEnabled(render.sharedMaterial);
		}
		/// <summary>
		/// Raw value with no mapping. Returns 0 when the material is null or lacks
		/// _HighlightIntensity.
		/// </summary>
		public static float GetHighlightIntensity(Material mat) {
			return GetFloat(mat, "_HighlightIntensity");
		}
		public static float GetHighlightIntensity(Renderer render) {
			if (null == render)
				return 0;
			return GetHighlightIntensity(render.sharedMaterial);
		}
		public static void SetHighlightIntensity(Material mat, float value) {
			SetFloat(mat, "_HighlightIntensity", value);
		}
		public static void SetHighlightIntensity(Renderer render, float value) {
			if (null == render)
				return;
			SetHighlightIntensity(render.sharedMaterial, value);
		}
		public static Color GetHighlightColor(Material mat) {
			return GetColor(mat, "_HighlightColor");
		}
		public static Color GetHighlightColor(Renderer render) {
			// Black for a null renderer, but GetColor returns gray when the material lacks
			// _HighlightColor.
			if (null == render)
				return Color.black;
			return GetHighlightColor(render.sharedMaterial);
		}
		public static void SetHighlightColor(Material mat, Color color) {
			SetColor(mat, "_HighlightColor", color);
		}
		public static void SetHighlightColor(Renderer render, Color color) {
			if (null == render)
				return;
			SetHighlightColor(render.sharedMaterial, color);

		}

		/// <summary>
		/// Reported by the getter until the setter first runs. Only the setter pushes _Reflection
		/// to shaders.
		/// </summary>
		private static float _globalReflection = 1f;
		public static float GlobalReflection
		{
			get { return _globalReflection; }
			set {
				if ((AppConfig.CurrentRoomSceneInstance != null)
					&& (!AppConfig.CurrentRoomSceneInstance.is_pano)) {
					var gts = AppConfig.RoomRoot.GetComponentsInChildren<GUITexture>();
					if (gts != null) {
						foreach (var gt in gts) {
							// Only non-"BG" GUITextures change, and only their alpha: value 1
							// gives 0.25, 0.5 gives 0.125. RGB stays as the light intensity setter
							// left it.
							if (gt.gameObject.name.ToUpper() != "BG") {
								var clr = gt.color;
								clr.a = Mathf.Lerp(0.0f, 0.25f, value);
								gt.color = clr;
							}
						}
					}
				}
				_globalReflection = value;
				// Sent to shaders unclamped, while the GUITexture alpha above is clamped by Lerp.
				Shader.SetGlobalFloat(_cReflection, value);
			}
		}
		// SHADER-BASED
		public static void SetRotationMatrix(Material mat, string propertyName, float rotation) {
			if (null != mat) {
				var quaternion = Quaternion.Euler(0f, 0f, rotation);
				var m = Matrix4x4.TRS(Vector3.one, quaternion, Vector3.one);
				mat.SetMatrix(propertyName, m);
			}
		}
		public static float GetFloat(Material mat, string propertyName) {
			// Every getter below returns a fixed fallback when the material is null or lacks the
			// property. The fallback is 0 for floats, gray for colours, null for textures, one for
			// tiling scale and zero for offsets and vectors.
			if (null != mat && mat.HasProperty(propertyName))
				return mat.GetFloat(propertyName);
			return 0f;
		}
		public static void SetFloat(Material mat, string propertyName, float value) {
			// Every setter below silently does nothing when the material is null or lacks the
			// property, so a misspelled name produces no error.
			if (null != mat && mat.HasProperty(propertyName))
				mat.SetFloat(propertyName, value);
		}
		public static Color GetColor(Material mat, string propertyName) {
			if (null != mat && mat.HasProperty(propertyName))
				return mat.GetColor(propertyName);
			return Color.gray;
		}
		public static void SetColor(Material mat, string propertyName, Color color) {
			if (null != mat && mat.HasProperty(propertyName))
				mat.SetColor(propertyName, color);
		}
		public static Texture GetTexture(Material mat, string propertyName) {
			if (null != mat && mat.HasProperty(propertyName))
				return mat.GetTexture(propertyName);
			return null;
		}
		public static void SetTexture(Material mat, string propertyName, Texture texture) {
			if (null != mat && mat.HasProperty(propertyName))
				mat.SetTexture(propertyName, texture);
		}
		/// <summary>
		/// Vector2.one is the neutral tiling value. It differs from the Vector2.zero that the
		/// Renderer overloads return for a null renderer.
		/// </summary>
		public static Vector2 GetTextureScale(Material mat, string propertyName) {
			if (null != mat && mat.HasProperty(propertyName))
				return mat.GetTextureScale(propertyName);
			return Vector2.one;
		}
		public static void SetTextureScale(Material mat, string propertyName, Vector2 scale) {
			if (null != mat && mat.HasProperty(propertyName))
				mat.SetTextureScale(propertyName, scale);
		}
		public static Vector2 GetTextureOffset(Material mat, string propertyName) {
			if (null != mat && mat.HasProperty(propertyName))
				return mat.GetTextureOffset(propertyName);
			return Vector2.zero;
		}
		public static void SetTextureOffset(Material mat, string propertyName, Vector2 offset) {
			if (null != mat && mat.HasProperty(propertyName))
				mat.SetTextureOffset(propertyName, offset);
		}
		/// <summary>
		/// Callers pass Vector2 values here, which arrive with z and w set to 0.
		/// </summary>
		public static void SetVector(Material mat, string propertyName, Vector4 vector) {
			if (null != mat && mat.HasProperty(propertyName))
				mat.SetVector(propertyName, vector);
		}
		public static Vector4 GetVector(Material mat, string propertyName) {
			if (null != mat && mat.HasProperty(propertyName))
				return mat.GetVector(propertyName);
			return Vector4.zero;
		}
		#endregion
	}
}
