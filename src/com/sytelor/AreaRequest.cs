/*
 * Area tree nodes, plus the request that picks flat or tree output.
 */
using System.Collections.Generic;

namespace com.sytelor
{
    public class AreaItemModel : ItemModel
    {
        public string area_id;
        public string area_parent_id;
        public string area_name;
        public List<AreaItemModel> children;
    }

    public class AreaRequestModel : RequestModel
    {
        public string structure;

        public AreaRequestModel() : this(StructureType.Tree) { }

        /// <summary>
        /// Maps the enum to the wire string. The parameterless constructor passes Tree, and any
        /// value other than Flat or Tree leaves structure null.
        /// </summary>
        public AreaRequestModel(StructureType type) : base()
        {
            switch (type)
            {
                case StructureType.Flat:
                    structure = "flat";
                    break;
                case StructureType.Tree:
                    structure = "tree";
                    break;
            }
        }
    }
}
