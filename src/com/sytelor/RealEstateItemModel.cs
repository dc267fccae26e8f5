/*
 * Real-estate entries grouped by city: each group holds a city_id and the estates listed under it.
 */
using System.Collections.Generic;

namespace com.sytelor
{
	public class RealEstateDictItemModel : ItemModel
	{
		public string city_id;
		public List<RealEstateItemModel> list;
		
		public RealEstateDictItemModel () {
		}
	}
	
	public class RealEstateItemModel : ItemModel
	{
		public string id;
		public string city_id;
		public string name;
		/// <summary>
		/// Kept as a string, as parsed.
		/// </summary>
		public string order;
		
		public RealEstateItemModel () {
		}
	}
}
