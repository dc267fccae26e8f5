/*
 * Groups house scene items under one real_estate_id.
 */
using System.Collections.Generic;

namespace com.sytelor
{
    public class HouseSceneDictItemModel : ItemModel
    {
        public string real_estate_id;
        public List<HouseSceneItemModel> list;
    }
}
