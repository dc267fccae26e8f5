using System.Collections.Generic;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 铺贴方案调整脚本: the paving of one area (RoomSceneItemModel.InitScene adds it to each). Every new paving
    /// is recorded with UndoCommandManager, so that Undo puts the area's previous paving back.
    /// </summary>
    public class PavingAreaScheme : MonoBehaviour
    {
        /// <summary>
        /// 铺贴方案项, null while the area shows the room's own material. Set before the area is paved (Record, or
        /// RoomSceneInfo.RestoreAreaScheme), so the room's own material is kept first.
        /// </summary>
        public PavingTypeItemModel PavingType { get { return _pavingType; } set { _Keep(); _pavingType = value; } }
        private PavingTypeItemModel _pavingType;

        /// <summary>
        /// 产品项列表 in main, red, green, blue order.
        /// </summary>
        public List<GoodsCommonItemModel> ProductList { get; set; }

        /// <summary>
        /// The seam image last put on the area (ShaderUtility.SetGapColorModel).
        /// </summary>
        public SeamItemModel LastSeam { get; set; }

        /// <summary>
        /// A copy of the room's own material, for Reset; null while the area has been neither shown nor paved
        /// (InitScene adds the script to the hidden DPH, QBJQ and TPH groups, so Awake waits until the group is shown).
        /// </summary>
        private Material _original;

        void Awake()
        {
            _Keep();
        }

        private void _Keep()
        {
            if (_original == null)
                _original = new Material(GetComponent<Renderer>().sharedMaterial);
        }

        /// <summary>
        /// Records a new paving of the area. PavingManager calls it before it writes the paving to the material,
        /// so the undo command keeps the paving shown until now.
        /// </summary>
        public void Record(PavingTypeItemModel pavingType, List<GoodsCommonItemModel> productList)
        {
            Singleton<UndoCommandManager>.Instance.RecordCommand(new UndoCommand(this));
            PavingType = pavingType;
            ProductList = productList;
        }

        /// <summary>
        /// Puts the room's own material back and forgets the paving and the seam. An area neither shown nor paved
        /// keeps its material.
        /// </summary>
        public void Reset()
        {
            if (_original != null)
                GetComponent<Renderer>().sharedMaterial = new Material(_original);
            PavingType = null;
            ProductList = null;
            LastSeam = null;
        }

        /// <summary>
        /// One paving of an area. It holds the area's other paving: the previous one until it is undone, then the
        /// new one. Undo and Excute (redo) each swap it with the paving on the area.
        /// </summary>
        private class UndoCommand : IUndoCommand
        {
            private PavingAreaScheme _scheme;
            private Material _material;
            private PavingTypeItemModel _pavingType;
            private List<GoodsCommonItemModel> _productList;

            public UndoCommand(PavingAreaScheme scheme)
            {
                _scheme = scheme;
                _material = new Material(scheme.GetComponent<Renderer>().sharedMaterial);
                _pavingType = scheme.PavingType;
                _productList = scheme.ProductList;
            }

            public void Excute()
            {
                _Swap();
            }

            public void Undo()
            {
                _Swap();
            }

            private void _Swap()
            {
                Renderer render = _scheme.GetComponent<Renderer>();
                Material material = render.sharedMaterial;
                render.sharedMaterial = _material;
                _material = material;

                PavingTypeItemModel pavingType = _scheme.PavingType;
                _scheme.PavingType = _pavingType;
                _pavingType = pavingType;

                List<GoodsCommonItemModel> productList = _scheme.ProductList;
                _scheme.ProductList = _productList;
                _productList = productList;

                RoomSceneInfo.RecordAreaScheme(_scheme.gameObject);
            }
        }
    }
}
