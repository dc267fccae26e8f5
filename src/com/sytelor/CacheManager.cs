/*
 * Keeps seven bounded, insertion-ordered texture caches keyed by name, sized at startup from the
 * device's system memory. Each Add method ignores a key that is already present. When a list is at
 * capacity, it first removes the three oldest entries and runs an asset unload and garbage
 * collection, then appends. Callers look textures up in the exposed lists directly, and Clear
 * destroys every cached texture and empties all lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace com.sytelor
{
	public class CacheManager : Singleton<CacheManager>
	{
		/// <summary>
		/// Oldest entries sit at the front and new ones are appended, so eviction from index 0 is
		/// first-in, first-out.
		/// </summary>
		private readonly List<KeyValuePair<string, Texture2D>> _roomSceneThumbnailList = new List<KeyValuePair<string, Texture2D>>();
		
		private readonly List<KeyValuePair<string, Texture2D>> _houseSceneThumbnailList = new List<KeyValuePair<string, Texture2D>>();

		private readonly List<KeyValuePair<string, Texture2D>> _pavingThumbnailList = new List<KeyValuePair<string, Texture2D>>();

		private readonly List<KeyValuePair<string, Texture2D>> _pavingMaskList = new List<KeyValuePair<string, Texture2D>>();
		
		private readonly List<KeyValuePair<string, Texture2D>> _pavingGapList = new List<KeyValuePair<string, Texture2D>>();
		
		private readonly List<KeyValuePair<string, Texture2D>> _productThumbnailList = new List<KeyValuePair<string, Texture2D>>();
		
		private readonly List<KeyValuePair<string, Texture2D>> _productImageList = new List<KeyValuePair<string, Texture2D>>();
		
		private int _roomSceneThumbnailCount;
		
		private int _houseSceneThumbnailCount;
		
		private int _pavingThumbnailCount;

		private int _pavingMaskCount;
		
		private int _pavingGapCount;
		
		private int _productThumbnailCount;
		
		private int _productImageCount;
		
		public List<KeyValuePair<string, Texture2D>> RoomSceneThumbnailList
		{
			get
			{
				return _roomSceneThumbnailList;
			}
		}
		
		public List<KeyValuePair<string, Texture2D>> HouseSceneThumbnailList
		{
			get
			{
				return _houseSceneThumbnailList;
			}
		}

		public List<KeyValuePair<string, Texture2D>> PavingThumbnailList
		{
			get
			{
				return _pavingThumbnailList;
			}
		}

		public List<KeyValuePair<string, Texture2D>> PavingMaskList
		{
			get
			{
				return _pavingMaskList;
			}
		}
		
		public List<KeyValuePair<string, Texture2D>> PavingGapList
		{
			get
			{
				return _pavingGapList;
			}
		}
		
		public List<KeyValuePair<string, Texture2D>> ProductThumbnailList
		{
			get
			{
				return _productThumbnailList;
			}
		}
		
		public List<KeyValuePair<string, Texture2D>> ProductImageList
		{
			get
			{
				return _productImageList;
			}
		}
		
		private void Awake()
		{
			// systemMemorySize is in megabytes. Most limits double from one tier to the next up to
			// 2048 MB and grow by half again above that. Every limit except the gap list is a
			// multiple of three and at least three, which keeps RemoveRange(0, 3) in range when a
			// list is full.
			if (SystemInfo.systemMemorySize <= 512)
			{
				_roomSceneThumbnailCount = 6;
				_houseSceneThumbnailCount = 6;
				_pavingThumbnailCount = 18;
				_pavingMaskCount = 3;
				_pavingGapCount = 1;
				_productThumbnailCount = 18;
				_productImageCount = 9;
			}
			else if (SystemInfo.systemMemorySize <= 1024)
			{
				_roomSceneThumbnailCount = 12;
				_houseSceneThumbnailCount = 12;
				_pavingThumbnailCount = 36;
				_pavingMaskCount = 6;
				_pavingGapCount = 3;
				_productThumbnailCount = 36;
				_productImageCount = 18;
			}
			else if (SystemInfo.systemMemorySize <= 2048)
			{
				_roomSceneThumbnailCount = 24;
				_houseSceneThumbnailCount = 24;
				_pavingThumbnailCount = 72;
				_pavingMaskCount = 12;
				_pavingGapCount = 6;
				_productThumbnailCount = 72;
				_productImageCount = 36;
			}
			else
			{
				_roomSceneThumbnailCount = 36;
                _houseSceneThumbnailCount = 36;
                _pavingThumbnailCount = 108;
				_pavingMaskCount = 18;
				_pavingGapCount = 9;
				_productThumbnailCount = 108;
				_productImageCount = 54;
			}
		}
		
		/// <summary>
		/// Destroys each cached texture before clearing, so textures callers took from these lists
		/// become destroyed objects.
		/// </summary>
		public void Clear()
		{
			RoomSceneThumbnailList.ForEach(kvp => GameObject.Destroy(kvp.Value));
			
			RoomSceneThumbnailList.Clear();

            HouseSceneThumbnailList.ForEach(kvp => GameObject.Destroy(kvp.Value));

            HouseSceneThumbnailList.Clear();

			PavingThumbnailList.ForEach(kvp => GameObject.Destroy(kvp.Value));
			
			PavingThumbnailList.Clear();

			PavingMaskList.ForEach(kvp => GameObject.Destroy(kvp.Value));
			
			PavingMaskList.Clear();
			
			PavingGapList.ForEach(kvp => GameObject.Destroy(kvp.Value));
			
			PavingGapList.Clear();
			
			ProductThumbnailList.ForEach(kvp => GameObject.Destroy(kvp.Value));
			
			ProductThumbnailList.Clear();
			
			ProductImageList.ForEach(kvp => GameObject.Destroy(kvp.Value));
			
			ProductImageList.Clear();
		}
		
		/// <summary>
		/// Example: with a limit of 6 and six entries, adding a seventh key drops the first three
		/// and leaves four. A key already cached is ignored, even when a different texture is
		/// passed.
		/// </summary>
		public void AddRoomSceneThumbnailToCache(string keyName, Texture2D tex2D)
		{
			if (RoomSceneThumbnailList.Exists(kvp => (kvp.Key == keyName)))
			{
				return;
			}
			
			if (RoomSceneThumbnailList.Count >= _roomSceneThumbnailCount)
			{
				// Evicted textures are not destroyed here; the unload in _GcCollect releases those
				// that nothing else references.
				RoomSceneThumbnailList.RemoveRange(0, 3);
				
				_GcCollect();
			}
			
			RoomSceneThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}

		public void AddHouseSceneThumbnailToCache(string keyName, Texture2D tex2D)
		{
			if (HouseSceneThumbnailList.Exists(kvp => (kvp.Key == keyName)))
			{
				return;
			}
			
			if (HouseSceneThumbnailList.Count >= _houseSceneThumbnailCount)
			{
				HouseSceneThumbnailList.RemoveRange(0, 3);
				
				_GcCollect();
			}
			
			HouseSceneThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}

        public void AddPavingThumbnailToCache(string keyName, Texture2D tex2D)
		{
			if (PavingThumbnailList.Exists(kvp => (kvp.Key == keyName)))
			{
				return;
			}
			
			if (PavingThumbnailList.Count >= _pavingThumbnailCount)
			{
				PavingThumbnailList.RemoveRange(0, 3);
				
				_GcCollect();
			}
			
			PavingThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}

        public void AddPavingMaskToCache(string keyName, Texture2D tex2D)
		{
			if (PavingMaskList.Exists(kvp => (kvp.Key == keyName)))
			{
				return;
			}
			
			if (PavingMaskList.Count >= _pavingMaskCount)
			{
				PavingMaskList.RemoveRange(0, 3);
				
				_GcCollect();
			}
			
			PavingMaskList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}
		
		public void AddPavingGapToCache(string keyName, Texture2D tex2D)
		{
			if (PavingGapList.Exists(kvp => (kvp.Key == keyName)))
			{
				return;
			}
			
			if (PavingGapList.Count >= _pavingGapCount)
			{
				// The gap limit can be 1, so the list may hold fewer than three entries; Min keeps
				// the removal within its length, and one entry at limit 1 removes just that one.
				PavingGapList.RemoveRange(0, Mathf.Min(3, PavingGapList.Count));
				
				_GcCollect();
			}
			
			PavingGapList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}
			
		public void AddProductThumbnailToCache(string keyName, Texture2D tex2D)
		{
			if (ProductThumbnailList.Exists(kvp => (kvp.Key == keyName)))
			{
				return;
			}
			
			if (ProductThumbnailList.Count >= _productThumbnailCount)
			{
				ProductThumbnailList.RemoveRange(0, 3);
				
				_GcCollect();
			}
			
			ProductThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}
		
		public void AddProductImageToCache(string keyName, Texture2D tex2D)
		{
			if (ProductImageList.Exists(kvp => (kvp.Key == keyName)))
			{
				return;
			}
			
			if (ProductImageList.Count >= _productImageCount)
			{
				ProductImageList.RemoveRange(0, 3);
				
				_GcCollect();
			}
			
			ProductImageList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}
		
		/// <summary>
		/// Unloads unreferenced Unity assets, then forces a full managed garbage collection; it
		/// runs only when an Add call evicts entries.
		/// </summary>
		private void _GcCollect()
		{
			Resources.UnloadUnusedAssets();
			
			GC.Collect();
		}
	}
}
