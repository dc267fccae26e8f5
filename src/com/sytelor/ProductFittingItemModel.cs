/*
 * Fitting images grouped by product: each group pairs a goods_commonid with its fittings, and each
 * fitting loads its image or thumbnail from ProductFittingImageDirectory as a Clamp texture.
 */
using System.Collections.Generic;

namespace com.sytelor
{
	public class ProductFittingDictItemModel : ItemModel
	{
		public string goods_commonid;
		public List<ProductFittingItemModel> list;
		
		public ProductFittingDictItemModel () {
		}
	}
	
	public class ProductFittingItemModel : ItemModel
	{
		public string goods_commonid;
		public string name;
		public string image;
		public string thumbnail;
		
		public ProductFittingItemModel () {
		}
		
		public void GetCasesImage (System.Action<UnityEngine.Texture2D> callback) {
			if (callback == null) {
				return;
			}
			
			// Loads by the image field as stored, with no URL lookup first, unlike the product
			// image getters.
			AssetUtility.LoadImageImmediate(AppConfig.ProductFittingImageDirectory, image, tex2d => {
				callback(tex2d.Setting(false, UnityEngine.TextureWrapMode.Clamp));
			}, null);
		}
		
		/// <summary>
		/// Same as GetCasesImage, using the thumbnail file name.
		/// </summary>
		public void GetCasesThumbnail (System.Action<UnityEngine.Texture2D> callback) {
			if (callback == null) {
				return;
			}
			
			AssetUtility.LoadImageImmediate(AppConfig.ProductFittingImageDirectory, thumbnail, tex2d => {
				callback(tex2d.Setting(false, UnityEngine.TextureWrapMode.Clamp));
			}, null);
		}
	}
}
