/*
 * Walks the paving-type and product catalogs fetched through ModelInfo and downloads three assets
 * per item, one at a time, while reporting progress. The Download methods reset the counters, fill
 * the item lists from the server callbacks and set the expected download total. Update then takes
 * the last item of a list, issues one download, and waits for its callback before taking the next
 * step. Pavings are worked through before products, and Clear resets all of this state.
 */
using System.Collections.Generic;

namespace com.sytelor
{
	public class AssetManager : Singleton<AssetManager>
	{
        /// <summary>
        /// Expected number of asset downloads, three per item; Update does nothing while it is
        /// zero.
        /// </summary>
        private int _count;

        private int _index;

        /// <summary>
        /// True while a download issued by Update is awaiting its callback, so later frames start
        /// no other download.
        /// </summary>
        private bool _isPause;

        /// <summary>
        /// Step within the current item: 3, 2 and 1 choose the asset to fetch, and 0 means the next
        /// item must be taken from the end of its list.
        /// </summary>
        private int _flat;

        private PavingTypeItemModel _paving;

        private GoodsCommonItemModel _product;

        private List<PavingTypeItemModel> _allPavingTypes = new List<PavingTypeItemModel>();

        private List<GoodsCommonItemModel> _allProducts = new List<GoodsCommonItemModel>();

        public float Progress
        {
            get;
            private set;
        }

        /// <summary>
        /// Example: two paving types and one product give 2*3 + 1*3 = 9 expected downloads. The
        /// lists are appended to, not cleared, so Clear must run first or earlier items are queued
        /// again.
        /// </summary>
        public void DownloadAllProductsAndPavings()
        {
            enabled = true;

            _count = 0;

            _index = 0;

            Progress = 0f;
            // The product list is requested only after the paving response arrives, and the total
            // is set only once both have answered, so Update does not start on the pavings alone.
            int count = 0;
            ModelInfo.GetPavingType((KeyValuePair<bool, PavingTypeResponseModel> kvpPavingType) =>
            {
                if (kvpPavingType.Key && null != kvpPavingType.Value && null != kvpPavingType.Value.list)
                {
                    foreach (var type in kvpPavingType.Value.list)
                    {
                        if (null != type && null != type.type_list)
                        {
                            count += type.type_list.Count * 3;

                            _allPavingTypes.AddRange(type.type_list);
                        }
                    }
                }
                ModelInfo.GetGoodsCommon((KeyValuePair<bool, GoodsCommonResponseModel> kvpProduct) =>
                {
                    if (kvpProduct.Key && null != kvpProduct.Value && null != kvpProduct.Value.list)
                    {
                        foreach (var type in kvpProduct.Value.list)
                        {
                            if (null != type && null != type.goods_list)
                            {
                                count += type.goods_list.Count * 3;

                                _allProducts.AddRange(type.goods_list);
                            }
                        }
                    }
                    _count = count;
                }, false);
            }, false);
		}
		
		/// <summary>
		/// Same as the combined download but for pavings only, adding three expected downloads per
		/// paving type straight into _count inside the callback.
		/// </summary>
		public void DownloadAllPavings()
		{
			enabled = true;
			
			_count = 0;
			
			_index = 0;
			
			Progress = 0f;
			
			ModelInfo.GetPavingType((KeyValuePair<bool, PavingTypeResponseModel> kvpPavingType) => 
			{
				if (kvpPavingType.Key && null != kvpPavingType.Value && null != kvpPavingType.Value.list)
				{
					foreach (var type in kvpPavingType.Value.list)
					{
						if (null != type && null != type.type_list)
						{
							_count += type.type_list.Count * 3;
							
							_allPavingTypes.AddRange(type.type_list);
						}
					}
				}
			}, false);
		}
		
		public void Clear()
		{
			_isPause = false;
			
			_flat = 0;
			
			_paving = null;
			
			_product = null;

			Progress = 0f;
			
			_count = 0;
			
			_index = 0;
			
			_allPavingTypes.Clear();
			
			_allProducts.Clear();
		}
		
		private void Update()
		{
			// Example: with _count 9 and _index 3, Progress is 0.33. On reaching 9 the count is
			// zeroed, so the toast shows once and Update goes idle.
			if (0 != _count)
			{
				Progress = _index / (float)_count;
				
				if (Progress >= 1f)
				{
					_count = 0;
					
					PopupsManager.ShowToastShortTime("产品资源已更新");
					
					Progress = 1f;
				}
					
				if (false == _isPause)
				{
					//pavings
					if (_allPavingTypes.Count > 0)
					{
						// Each download case sets _isPause first, so the sequence moves on only
						// when the callback decrements _flat: 0 picks an item, then 3 fetches the
						// thumbnail, 2 the mask and 1 the gap texture.
						switch (_flat)
						{
							case 3:
								_isPause = true;
								_paving.DownloadThumbnail(() =>
								{
									_index++;
									_flat--;
									_isPause = false;
								});
								break;
							case 2:
								_isPause = true;
								_paving.DownloadMaskTexture(() =>
								{
									_index++;
									_flat--;
									_isPause = false;
								});
								break;
							case 1:
								_isPause = true;
								_paving.DownloadGapTexture(() =>
								{
									_index++;
									_flat--;
									// The item leaves the list only after its last asset
									// completes, so case 0 then picks the next one from the end.
									_allPavingTypes.RemoveAt(_allPavingTypes.Count - 1);
									_isPause = false;
								});
								break;
							case 0:
								_paving = _allPavingTypes[_allPavingTypes.Count - 1];
								_flat = 3;
								break;							
							default:
								break;
						}
					}
					else if (_allProducts.Count > 0)
					{
						// Products follow the same 0-3-2-1 cycle once the paving list is empty:
						// thumbnail, then the 256 image, then the 1024 image before removal.
						switch (_flat)
						{
							case 3:
								_isPause = true;
								_product.DownloadThumbnail(() =>
								{
									_index++;
									_flat--;
									_isPause = false;
								});
								break;
							case 2:
								_isPause = true;
								_product.DownloadImage_256(() =>
								{
									_index++;
									_flat--;
									_isPause = false;
								});
								break;
							case 1:
								_isPause = true;
								_product.DownloadImage_1024(() =>
								{
									_index++;
									_flat--;
									_allProducts.RemoveAt(_allProducts.Count - 1);
									_isPause = false;
								});
								break;
							case 0:
								_product = _allProducts[_allProducts.Count - 1];
								_flat = 3;
								break;							
							default:
								break;
						}
					}
				}
			}
		}
	}
}
