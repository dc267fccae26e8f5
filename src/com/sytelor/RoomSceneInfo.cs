using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 空间铺贴方案: the paving scheme of the open room, one record per area, kept in
    /// ClientRoomSceneDataDirectory as &lt;room id&gt;.json with the thumbnail &lt;room id&gt;.jpg.
    /// </summary>
    public class RoomSceneInfo
    {
        private static RoomSceneInfo _instance = new RoomSceneInfo();

        /// <summary>
        /// 区域铺贴方案列表, one record per area.
        /// </summary>
        public List<RoomSceneSchemeModel> List = new List<RoomSceneSchemeModel>();

        /// <summary>
        /// The scheme of the room open (RestoreAreaScheme reads it from the room's file), or of the room last
        /// closed.
        /// </summary>
        public static RoomSceneInfo Read()
        {
            return _instance;
        }

        /// <summary>
        /// Forgets the scheme.
        /// </summary>
        public static void Clean()
        {
            _instance = new RoomSceneInfo();
        }

        /// <summary>
        /// Records an area, in place of its earlier record.
        /// </summary>
        public static void RecordAreaScheme(RoomSceneSchemeModel model)
        {
            List<RoomSceneSchemeModel> list = Read().List;
            int index = list.FindIndex(item => item.Area == model.Area);
            if (index < 0)
                list.Add(model);
            else
                list[index] = model;
        }

        /// <summary>
        /// Records an area again as it is now: the paving its PavingAreaScheme holds, its visibility and the
        /// material values. Objects without a PavingAreaScheme (PavingAreaUtility.Show passes every child of a
        /// group) are no paving areas and are left out.
        /// </summary>
        public static void RecordAreaScheme(GameObject area)
        {
            PavingAreaScheme scheme = area.GetComponent<PavingAreaScheme>();
            if (scheme == null)
                return;
            RecordAreaScheme(new RoomSceneSchemeModel(area, scheme.PavingType, scheme.ProductList));
        }

        /// <summary>
        /// 加载铺装方案: reads the file of the room just opened and gives each recorded area back its visibility,
        /// tile offset, scale and rotation, seam width and colour, its paving (through PavingManager, as a tap would,
        /// but without an undo record) and its seam image. Areas the room no longer has are skipped.
        /// </summary>
        public static void RestoreAreaScheme()
        {
            string path = _GetPath() + ".json";
            _instance = File.Exists(path) ? FileUtility.LoadObjectFromJsonFile<RoomSceneInfo>(path) : new RoomSceneInfo();
            // A copy, as each area is recorded again while it is restored.
            foreach (RoomSceneSchemeModel model in Read().List.ToArray())
            {
                Transform area = AppConfig.RoomSceneMeshRoot.Find(model.Area);
                if (area == null)
                    continue;

                if (Enum.IsDefined(typeof(PavingAreaType), area.parent.name))
                    PavingAreaUtility.Show((PavingAreaType)Enum.Parse(typeof(PavingAreaType), area.parent.name), model.IsShow);

                PavingAreaScheme scheme = area.GetComponent<PavingAreaScheme>();
                scheme.PavingType = model.PavingType;
                scheme.ProductList = model.ProductList;
                Renderer render = area.GetComponent<Renderer>();
                ShaderUtility.SetGlobalOffset(render, new Vector2(model.Offset[0], model.Offset[1]));
                ShaderUtility.SetGlobalScaleWithoutLerp(render, model.Scale);
                // PavingManager keeps the global rotation over the new paving.
                ShaderUtility.SetGlobalRotation(render, model.Rotation);
                ShaderUtility.SetGapWidth(render, model.GapWidth);
                ShaderUtility.SetGapColor(render, new Color(model.GapColor[0], model.GapColor[1], model.GapColor[2], model.GapColor[3]));
                RecordAreaScheme(area.gameObject);

                if (model.PavingType != null)
                {
                    List<GoodsCommonItemModel> products = model.ProductList;
                    PavingManager.Instance.OnPavingTile(model.PavingType, area, products[0],
                        products.ElementAtOrDefault(1), products.ElementAtOrDefault(2), products.ElementAtOrDefault(3), false);
                }
                ShaderUtility.SetGapColorModel(render, model.GapModel);
            }
        }

        /// <summary>
        /// 保存铺贴方案: writes the scheme to the room's file and a screenshot of the room as its thumbnail, and
        /// hands the screenshot to callback. With nothing recorded nothing is written and callback gets null.
        /// </summary>
        public static void Save(Action<Texture2D> callback)
        {
            if (Read().List.Count == 0)
            {
                callback(null);
                return;
            }

            string root = _GetPath();
            FileUtility.SaveObjectToJsonFile(root + ".json", Read());
            ScreenshotUtility.CaptureScreenWithoutUI((tex2D) => {
                FileUtility.SaveImageToCache(root + ".jpg", tex2D);
                callback(tex2D);
            });
        }

        /// <summary>
        /// The room's files without extension, as RoomSceneItemModel.Reset names them.
        /// </summary>
        private static string _GetPath()
        {
            return AppConfig.ClientRoomSceneDataDirectory + AppConfig.CurrentRoomSceneInstance.id;
        }
    }

    /// <summary>
    /// 区域铺贴方案: the record of one area in RoomSceneInfo, with what RestoreAreaScheme needs to pave it again.
    /// </summary>
    public class RoomSceneSchemeModel
    {
        /// <summary>
        /// The area's path under AppConfig.RoomSceneMeshRoot: group/area.
        /// </summary>
        public string Area;

        /// <summary>
        /// 铺贴方案项, null while the area shows the room's own material.
        /// </summary>
        public PavingTypeItemModel PavingType;

        /// <summary>
        /// 产品项列表 in main, red, green, blue order, up to the first empty colour slot: PavingManager shows no
        /// product after an empty slot.
        /// </summary>
        public List<GoodsCommonItemModel> ProductList;

        /// <summary>
        /// Whether the area was shown (its group is shown and hidden with PavingAreaUtility.Show).
        /// </summary>
        public bool IsShow;

        /// <summary>
        /// 砖缝: the seam image last put on the area, or null.
        /// </summary>
        public SeamItemModel GapModel;

        /// <summary>
        /// The seam width (0..1, as Window_Joint's slider shows it) and colour (r, g, b, a) set in Window_Joint.
        /// </summary>
        public float GapWidth;
        public float[] GapColor;

        /// <summary>
        /// The tile offset (x, y), scale and rotation that PavingAreaController changes on the material.
        /// </summary>
        public float[] Offset;
        public float Scale;
        public float Rotation;

        public RoomSceneSchemeModel()
        {
        }

        public RoomSceneSchemeModel(GameObject area, PavingTypeItemModel pavingType, List<GoodsCommonItemModel> productList)
        {
            Area = area.transform.parent.name + "/" + area.name;
            PavingType = pavingType;
            if (productList != null)
                ProductList = productList.TakeWhile(item => item != null).ToList();
            IsShow = area.activeInHierarchy;
            GapModel = area.GetComponent<PavingAreaScheme>().LastSeam;

            Material material = area.GetComponent<Renderer>().sharedMaterial;
            Vector2 offset = ShaderUtility.GetGlobalOffset(material);
            Offset = new float[] { offset.x, offset.y };
            Scale = ShaderUtility.GetGlobalScaleWithoutLerp(material);
            Rotation = ShaderUtility.GetGlobalRotation(material);
            GapWidth = ShaderUtility.GetGapWidth(material);
            Color gapColor = ShaderUtility.GetGapColor(material);
            GapColor = new float[] { gapColor.r, gapColor.g, gapColor.b, gapColor.a };
        }
    }
}
