/*
 * Lets the user pave tiles onto room-scene meshes by touch. Static properties hold the selected
 * paving scheme and up to four products. Update routes each frame's touch state through
 * OnClickMesh unless a tile drag is running, which OnDragTile and OnReleaseTile handle instead.
 * Every raycast first narrows the active colliders to the areas the selected scheme allows, as
 * found by _GetPavingArea. OnPavingTile loads the mask, gap and product textures in a nested
 * callback chain and hands them to _Excute, which skips repeats, applies a PavingFactory method to
 * the mesh's shared material and records the scheme. In gap or scale mode a tap instead dims the
 * scene and raises onAreaSettingEvent until OnAdjustEnded restores it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace com.sytelor
{
    /// <summary>
    /// The selection state is static, so every caller shares one selected scheme and one product
    /// set.
    /// </summary>
    public class PavingManager : Singleton<PavingManager>
    {
        #region 外部引用

        /// <summary>
        /// 是否正在拖拽产品
        /// </summary>
        public static bool IsDraging { get; private set; }
        /// <summary>
        ///  砖块类型项
        /// </summary>
        public static PavingTypeItemModel PavingTypeItem { get; set; }
        /// <summary>
        /// 选择的产品项（主色砖）
        /// </summary>
        public static GoodsCommonItemModel ProductItem_Main { get; set; }

        /// <summary>
        /// 选择的产品项（红色砖）
        /// </summary>
        static GoodsCommonItemModel _productItem_Red;
        /// <summary>
        /// Red channel product, kept only when the selected scheme shows at least two channels. The
        /// getter is private, so only _OnPavingTile reads it. The check uses PavingTypeItem at
        /// assignment time, so set the scheme first: with display_channel_number "1" the value is
        /// dropped, and with no scheme selected it is stored unchanged. int.Parse throws if the
        /// channel count is not an integer.
        /// </summary>
        public static GoodsCommonItemModel ProductItem_Red
        {
            private get { return _productItem_Red; }
            set
            {
                //通道数小于2，选择其他的颜色产品应置空
                if (PavingTypeItem != null && int.Parse(PavingTypeItem.display_channel_number) < 2)
                    _productItem_Red = null;
                else
                    _productItem_Red = value;
            }
        }
        /// <summary>
        /// 选择的产品项（绿色砖）
        /// </summary>
        static GoodsCommonItemModel _productItem_Green;
        /// <summary>
        /// Same rule as ProductItem_Red with a threshold of three. A scheme with "2" channels
        /// clears green, and one with "3" or more keeps it.
        /// </summary>
        public static GoodsCommonItemModel ProductItem_Green
        {
            private get { return _productItem_Green; }
            set
            {
                //通道数小于3，选择其他的颜色产品应置空
                if (PavingTypeItem != null && int.Parse(PavingTypeItem.display_channel_number) < 3)
                    _productItem_Green = null;
                else
                    _productItem_Green = value;
            }
        }
        /// <summary>
        /// 选择的产品项（蓝色砖）
        /// </summary>
        static GoodsCommonItemModel _productItem_Blue;
        /// <summary>
        /// Same rule with a threshold of four, so blue survives only on a four-channel scheme.
        /// </summary>
        public static GoodsCommonItemModel ProductItem_Blue
        {
            private get { return _productItem_Blue; }
            set
            {
                //通道数小于4，选择其他的颜色产品应置空
                if (PavingTypeItem != null && int.Parse(PavingTypeItem.display_channel_number) < 4)
                    _productItem_Blue = null;
                else
                    _productItem_Blue = value;
            }
        }

        /// <summary>
        /// 当调节区域时调用的事件
        /// </summary>
        public event Action<Renderer> onAreaSettingEvent;

        #endregion

        #region 私有字段

        /// <summary>
        /// Mesh that last received a highlight. Unhighlighting does not clear this field, so it may
        /// point at a mesh that is already back to normal.
        /// </summary>
        Transform _lastHightlightMesh;
        /// <summary>
        /// Material dimmed for area adjustment, and below it the global light intensity saved
        /// before dimming. OnAdjustEnded uses both to restore the scene.
        /// </summary>
        Material _lastMat;
        float _lastGlobalLightIntensity;

        #endregion
        
        #region Unity钩子函数
        
        /// <summary>
        /// While a drag runs, touch input belongs to OnDragTile and OnReleaseTile, so per-frame
        /// click handling is skipped. It is also skipped while the pointer is over UI.
        /// </summary>
        void Update()
        {
            //如果不在拖拽产品且不在UI上，则点击模型
            if (!IsDraging && !TouchManager.IsOverUI) {
                OnClickMesh();
            }
        }

        #endregion

        #region 外部可引用的方法

        /// <summary>
        /// Called during a tile drag. It sets IsDraging so Update stops routing touches to
        /// OnClickMesh, then reveals the area groups named in the scheme's paving area string.
        /// </summary>
        public void OnDragTile()
        {
            IsDraging = true;

            _GetPavingArea(delegate (string pavingArea) {
                if (pavingArea != null) {
                    // Matching is by substring of the area string, so a string containing both
                    // "TPH" and "DPH" shows both groups.
                    if (pavingArea.Contains(PavingAreaType.QBJQ.ToString()))
                        PavingAreaUtility.Show(PavingAreaType.QBJQ, true);
                    if (pavingArea.Contains(PavingAreaType.TPH.ToString()))
                        PavingAreaUtility.Show(PavingAreaType.TPH, true);
                    if (pavingArea.Contains(PavingAreaType.DPH.ToString()))
                        PavingAreaUtility.Show(PavingAreaType.DPH, true);
                }

                RaycastHit? raycastHit = _GetMainCameraRaycastHit();
                if (raycastHit.HasValue) {
                    Transform mesh = raycastHit.Value.transform;
                    // The old highlight is cleared before the new mesh is lit, which keeps at most
                    // one mesh green. Over a mesh whose parent name is not in the area string, the
                    // old highlight is only cleared. If the raycast misses, the highlight is left
                    // as it was.
                    if (pavingArea != null && pavingArea.Contains(mesh.parent.name)) {
                        _OnHightlight(_lastHightlightMesh, false, Color.green);
                        _OnHightlight(mesh, true, Color.green);
                    } else {
                        _OnHightlight(_lastHightlightMesh, false, Color.green);
                    }
                }
            }, null);
        }

        /// <summary>
        /// Pointer position at touch start. OnClickMesh compares it with the release position to
        /// tell a tap from a drag.
        /// </summary>
        Vector3 _lastMousePos;
        /// <summary>
        /// Ends a drag by clearing the highlight and the drag flag, then paves the mesh under the
        /// pointer with the current selection.
        /// </summary>
        public void OnReleaseTile()
        {
            _OnHightlight(_lastHightlightMesh, false, Color.green);
            IsDraging = false;

            _OnPavingTile();
        }

        /// <summary>
        /// Undoes the dimming from an area adjustment, but only while _lastMat still has its
        /// default-light flag on. It turns that flag off before restoring the saved intensity.
        /// </summary>
        public void OnAdjustEnded()
        {
            if (ShaderUtility.DefaultLightIntensityEnabled(_lastMat)) {
                ShaderUtility.UseDefaultLightIntensity(_lastMat, false);
                ShaderUtility.GlobalLightIntensity = _lastGlobalLightIntensity;
            }
        }

        /// <summary>
        /// Handles one frame of single-touch input by phase. Began stores the start position,
        /// stationary warns about disallowed areas, and moved clears the warning highlight. Ended
        /// treats a short release as a tap that either opens area adjustment or paves a tile.
        /// </summary>
        public void OnClickMesh()
        {
            if (TouchManager.IsSingleTouchBegan) {
                _lastMousePos = Input.mousePosition;

                if (AppConfig.IsEnableTileRotation) {
                    RaycastHit? raycastHit = _GetMainCameraRaycastHit();

                } else if (AppConfig.IsEnableTileOffset) {
                    RaycastHit? raycastHit = _GetMainCameraRaycastHit();

                }
            } else if (TouchManager.IsSingleTouchStationary) {
                // The warning applies only when nothing else is using the touch: no camera
                // rotation, no auto rotation and no tile adjustment mode.
                if (!MouseOrbitZoom.IsRotating && !PanoramaCameraController.IsRotating &&   //摄像机未旋转
                    !AppConfig.IsAutoRotateCamera &&                                        //且未开启自动旋转
                    !AppConfig.IsEnableTileRotation && !AppConfig.IsEnableTileGap &&        //且未开启板材调节
                    !AppConfig.IsEnableTileOffset) {                                        //且未开启板材偏移
                    _GetPavingArea(delegate (string pavingArea) {
                        if (pavingArea == null) return;
                        if (pavingArea.Contains(PavingAreaType.QBJQ.ToString()))
                            PavingAreaUtility.Show(PavingAreaType.QBJQ, true);
                        if (pavingArea.Contains(PavingAreaType.TPH.ToString()))
                            PavingAreaUtility.Show(PavingAreaType.TPH, true);
                        if (pavingArea.Contains(PavingAreaType.DPH.ToString()))
                            PavingAreaUtility.Show(PavingAreaType.DPH, true);

                        RaycastHit? raycastHit = _GetMainCameraRaycastHit();
                        // A hit whose parent name is missing from the allowed area string gets a
                        // red highlight and a toast. The moved or ended phase removes the
                        // highlight.
                        if (raycastHit.HasValue && !pavingArea.Contains(raycastHit.Value.transform.parent.name)) {
                            _OnHightlight(raycastHit.Value.transform, true, Color.red);

                            string tip = "选择的产品（或铺贴方案）不能应用到该区域...";
                            com.sytelor.PopupsManager.ShowToastShortTime(tip);
                        }
                    }, null);
                }
            } else if (TouchManager.IsSingleTouchMoved) {
                _OnHightlight(_lastHightlightMesh, false, Color.red);
            } else if (TouchManager.IsSingleTouchEnded) {
                // Tap threshold: a release less than 2 pixels from the start counts as a tap. For
                // example, a 1.5 px move is a tap, while a 5 px move is treated as a drag and only
                // clears the highlight.
                if (Vector3.Distance(Input.mousePosition, _lastMousePos) < 2) {
                    if (AppConfig.IsEnableTileRotation) {   //开启砖块旋转
                    } else if (AppConfig.IsEnableTileOffset) {   //开启砖块偏移
                    } else if (AppConfig.IsEnableTileGap || AppConfig.IsEnableTileScale) {    //开启砖块调节
                        RaycastHit? raycastHit = _GetMainCameraRaycastHit();
                        PavingAreaController pc = raycastHit.HasValue ? raycastHit.Value.transform.GetComponent<PavingAreaController>() : null;

                        if (raycastHit.HasValue) {
                            // Mesh names containing any of these fragments reject gap adjustment.
                            // Matching is by substring, so a name containing "TPH" matches "PH".
                            // Scale adjustment is checked separately against PavingAreaController.
                            string[] blackList = new[] { "PH", "BJQ", "LDD", "LMZ", "TLM", "FM" };
                            bool isSupported = true;
                            foreach (var str in blackList) {
                                if (raycastHit.Value.transform.name.Contains(str)) {
                                    isSupported = false;
                                    break;
                                }
                            }

                            if (AppConfig.IsEnableTileGap && !isSupported) {
                                com.sytelor.PopupsManager.ShowToastShortTime("该区域不支持砖缝调节");
                            } else if (AppConfig.IsEnableTileScale && (null != pc && !pc.SupportScale)) {
                                com.sytelor.PopupsManager.ShowToastShortTime("该区域不支持缩放调节");
                            } else {
                                // Dim the scene to 0.1 while one area is being adjusted.
                                // OnAdjustEnded restores the saved intensity and clears the
                                // per-material default-light flag; an adjustment still open ends
                                // first, so the saved intensity is never the dimmed one.
                                Renderer render = raycastHit.Value.transform.GetComponent<Renderer>();
                                if (render != null) {
                                    OnAdjustEnded();
                                    _lastGlobalLightIntensity = ShaderUtility.GlobalLightIntensity;
                                    ShaderUtility.GlobalLightIntensity = 0.1f;

                                    _lastMat = render.sharedMaterial;
                                    ShaderUtility.UseDefaultLightIntensity(_lastMat, true);

                                    if (onAreaSettingEvent != null) {
                                        onAreaSettingEvent(render);
                                    }
                                }
                            }
                        }
                    } else {
                        // With no adjustment mode on, a tap paves the tapped mesh.
                        _OnPavingTile();
                    }
                }

                // Runs for every ended touch, tap or not, and clears any red warning highlight.
                _OnHightlight(_lastHightlightMesh, false, Color.red);
            }
        }

        /// <summary>
        /// 铺贴砖块（注意：圆弧面的贴图仅能是整体铺贴，不支持区域铺贴，也不支持拼花）
        /// </summary>
        /// <param name="pavingType">铺贴方案项数据</param>
        /// <param name="mesh">需要铺贴的区域模型</param>
        /// <param name="productMain">主产品项数据</param>
        /// <param name="productRed">红通道</param>
        /// <param name="productGreen">绿通道</param>
        /// <param name="productBlue">蓝通道</param>
        /// <param name="isRecord">是否记录</param>
        public void OnPavingTile(PavingTypeItemModel pavingType, Transform mesh,
            GoodsCommonItemModel productMain, GoodsCommonItemModel productRed,
            GoodsCommonItemModel productGreen, GoodsCommonItemModel productBlue, bool isRecord = true)
        {
            if (pavingType == null) {
                PopupsManager.ShowToastShortTime("请先选择产品再进行换砖！");
                return;
            }
            if (null == mesh) return;

            // Fixed order: index 0 is main, 1 red, 2 green and 3 blue. Null entries are kept, so
            // each product stays at its channel's position.
            List<GoodsCommonItemModel> productList = new List<GoodsCommonItemModel>();
            productList.Insert(0, productMain);
            productList.Insert(1, productRed);
            productList.Insert(2, productGreen);
            productList.Insert(3, productBlue);

            // Textures load in a nested chain: mask, gap, main, red, green, blue. Each level
            // starts only inside the previous callback, so _Excute runs once, from the deepest
            // level reached. The chain stops at the first null product. For example, with main and
            // red set but green null, green and blue are built from the main texture using their
            // own offsets and rotations, and a set blue is ignored.
            pavingType.GetMaskTexture(delegate (Texture2D maskTex) {
                TextureInfo maskTexInfo = new TextureInfo(maskTex);
                maskTexInfo.Scale = _StringToVector2(pavingType.mask_scale_times);
                maskTexInfo.Offset = _StringToVector2(pavingType.mask_offset);
                // float.Parse throws on an empty or non-numeric rotation string, unlike the vector
                // fields, which default to zero.
                maskTexInfo.Rotation = float.Parse(pavingType.mask_rotation);

                pavingType.GetGapTexture(delegate (Texture2D gapTex) {
                    TextureInfo gapTexInfo = new TextureInfo(gapTex);
                    gapTexInfo.Scale = _StringToVector2(pavingType.gap_scale_times);
                    gapTexInfo.Offset = _StringToVector2(pavingType.gap_offset);
                    gapTexInfo.Rotation = float.Parse(pavingType.gap_rotation);

                    // The main product is checked only after mask and gap have loaded, so this
                    // toast appears after those loads.
                    if (productMain == null) {
                        PopupsManager.ShowToastShortTime("请先选择产品再进行换砖！");
                        return;
                    }
                    productMain.GetImage_1024(delegate (Texture2D mainTex) {
                        // Product textures carry the product size from goods_horizontal and
                        // goods_vertical. Fallback channels reuse the main size and scale.
                        TextureInfo mainTexInfo = new TextureInfo(mainTex, float.Parse(productMain.goods_horizontal), float.Parse(productMain.goods_vertical));
                        mainTexInfo.Scale = new Vector2(0, 0);
                        mainTexInfo.Offset = _StringToVector2(pavingType.main_offset);
                        mainTexInfo.Rotation = 0;

                        if (productRed == null) {
                            _Excute(pavingType, mesh, maskTexInfo, gapTexInfo, mainTexInfo,
                                        new TextureInfo(mainTex, mainTexInfo.Size, mainTexInfo.Scale, _StringToVector2(pavingType.red_offset), float.Parse(pavingType.red_rotation)),
                                        new TextureInfo(mainTex, mainTexInfo.Size, mainTexInfo.Scale, _StringToVector2(pavingType.green_offset), float.Parse(pavingType.green_rotation)),
                                        new TextureInfo(mainTex, mainTexInfo.Size, mainTexInfo.Scale, _StringToVector2(pavingType.blue_offset), float.Parse(pavingType.blue_rotation)),
                                        productList, isRecord);
                        } else {
                            productRed.GetImage_1024(delegate (Texture2D redTex) {
                                TextureInfo redTexInfo = new TextureInfo(redTex, float.Parse(productRed.goods_horizontal), float.Parse(productRed.goods_vertical));
                                redTexInfo.Scale = new Vector2(0, 0);
                                redTexInfo.Offset = _StringToVector2(pavingType.red_offset);
                                redTexInfo.Rotation = float.Parse(pavingType.red_rotation);

                                if (productGreen == null) {
                                    _Excute(pavingType, mesh, maskTexInfo, gapTexInfo, mainTexInfo,
                                                redTexInfo,
                                                new TextureInfo(mainTex, mainTexInfo.Size, mainTexInfo.Scale, _StringToVector2(pavingType.green_offset), float.Parse(pavingType.green_rotation)),
                                                new TextureInfo(mainTex, mainTexInfo.Size, mainTexInfo.Scale, _StringToVector2(pavingType.blue_offset), float.Parse(pavingType.blue_rotation)),
                                                productList, isRecord);
                                } else {
                                    productGreen.GetImage_1024(delegate (Texture2D greenTex) {
                                        TextureInfo greenTexInfo = new TextureInfo(greenTex, float.Parse(productGreen.goods_horizontal), float.Parse(productGreen.goods_vertical));
                                        greenTexInfo.Scale = new Vector2(0, 0);
                                        greenTexInfo.Offset = _StringToVector2(pavingType.green_offset);
                                        greenTexInfo.Rotation = float.Parse(pavingType.green_rotation);

                                        if (productBlue == null) {
                                            _Excute(pavingType, mesh, maskTexInfo, gapTexInfo, mainTexInfo,
                                                        redTexInfo, greenTexInfo,
                                                        new TextureInfo(mainTex, mainTexInfo.Size, mainTexInfo.Scale, _StringToVector2(pavingType.blue_offset), float.Parse(pavingType.blue_rotation)),
                                                        productList, isRecord);
                                        } else {
                                            productBlue.GetImage_1024(delegate (Texture2D blueTex) {
                                                TextureInfo blueTexInfo = new TextureInfo(blueTex, float.Parse(productBlue.goods_horizontal), float.Parse(productBlue.goods_vertical));
                                                blueTexInfo.Scale = new Vector2(0, 0);
                                                blueTexInfo.Offset = _StringToVector2(pavingType.blue_offset);
                                                blueTexInfo.Rotation = float.Parse(pavingType.blue_rotation);

                                                _Excute(pavingType, mesh, maskTexInfo, gapTexInfo, mainTexInfo,
                                                            redTexInfo, greenTexInfo, blueTexInfo,
                                                            productList, isRecord);
                                            });
                                        }
                                    });
                                }
                            });
                        }
                    });
                });
            });
        }

        #endregion
        
        #region 内部方法

        /// <summary>
        /// Last scheme and mesh handed to _Excute, used to skip repainting when the same
        /// combination is applied again. They are set before the area check, so a request the area
        /// rejects still counts as the last one.
        /// </summary>
        private PavingTypeItemModel _lastPavingType;
        private Transform _lastPavingMesh;

        /// <summary>
        /// 铺贴砖块
        /// </summary>
        /// <param name="pavingType">铺贴方案项数据</param>
        /// <param name="mesh">需要铺贴的区域模型</param>
        /// <param name="maskTexInfo">遮罩贴图信息</param>
        /// <param name="gapTexInfo">砖缝贴图信息</param>
        /// <param name="mainTexInfo">主产品贴图信息</param>
        /// <param name="redTexInfo">红通道贴图信息</param>
        /// <param name="greenTexInfo">绿通道贴图信息</param>
        /// <param name="blueTexInfo">蓝通道贴图信息</param>
        /// <param name="productList">产品项列表</param>
        /// <param name="isRecord">是否记录</param>
        private void _Excute(PavingTypeItemModel pavingType, Transform mesh,
            TextureInfo maskTexInfo, TextureInfo gapTexInfo,
            TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo,
            List<GoodsCommonItemModel> productList, bool isRecord)
        {
            // Works on sharedMaterial, so every renderer sharing that material changes too.
            Renderer renderer = mesh.GetComponent<Renderer>();
            if (renderer == null) return;
            Material mat = renderer.sharedMaterial;

            // Repeat check: the same scheme object, the same mesh and the main texture already on
            // the material, plus matching channel textures for the channel count. With "3", for
            // example, red and green are compared and blue is ignored. Any count other than 2, 3
            // or 4 returns as soon as the first three conditions match.
            if (_lastPavingType != null && _lastPavingType == pavingType &&
                _lastPavingMesh != null && _lastPavingMesh == mesh &&
                mainTexInfo.Texture == mat.mainTexture) {
                switch (pavingType.display_channel_number) {
                    case "2":
                        if (redTexInfo.Texture == ShaderUtility.GetRedTexture(mat)) {
                            return;
                        }
                        break;
                    case "3":
                        if (redTexInfo.Texture == ShaderUtility.GetRedTexture(mat) &&
                            greenTexInfo.Texture == ShaderUtility.GetGreenTexture(mat)) {
                            return;
                        }
                        break;
                    case "4":
                        if (redTexInfo.Texture == ShaderUtility.GetRedTexture(mat) &&
                            greenTexInfo.Texture == ShaderUtility.GetGreenTexture(mat) &&
                            blueTexInfo.Texture == ShaderUtility.GetBlueTexture(mat)) {
                            return;
                        }
                        break;
                    default:
                        return;
                }
            }

            _lastPavingType = pavingType;
            _lastPavingMesh = mesh;
            _GetPavingArea(delegate (string pavingArea) {
                // Recording, paving and product analysis happen only when the mesh's parent name
                // appears in the scheme's area string. Otherwise the call ends without feedback.
                if (pavingArea != null && pavingArea.Contains(mesh.parent.name)) { //允许铺贴的范围
                if (isRecord) {
                        PavingAreaScheme scheme = mesh.GetComponent<PavingAreaScheme>();
                        if (null != scheme) {
                            scheme.Record(pavingType, productList);
                        }
                    }

                    // BDX/BDJ  --> 整体铺贴
                    if ((mesh.name.Contains("BDX") || mesh.name.Contains("BDJ")) && pavingType.product_type_id == "1") {
                        // Meshes whose names contain BDX or BDJ and whose scheme has product type
                        // "1" are paved whole through YX, with no shader swap and no rotation
                        // reset.
                        PavingFactory.YX(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

                    } else {

                        // An empty shader name falls back to a default, and if the requested
                        // shader cannot be found, a second fallback shader is used.
                        string shaderName = string.IsNullOrEmpty(pavingType.shader_name) ? "SYTELOR/Opaque/M" : pavingType.shader_name;

                        //获取工法类
                        Type facadeType = typeof(PavingFactory);
                        // The scheme's method_name picks a public static PavingFactory method by
                        // reflection. That method must accept the seven arguments passed below,
                        // and QD is used when no method is found.
                        MethodInfo method = facadeType.GetMethod(pavingType.method_name);
                        if (mat.shader.name != shaderName) {
                            mat.shader = Shader.Find(shaderName) ?? Shader.Find("SYTELOR/Opaque/MRGB");
                        }

                        //砖块整体铺贴前，要先讲全局旋转置0
                        float lastRotation = ShaderUtility.GetGlobalRotation(mat);
                        // Global rotation is zeroed for the paving call and restored afterwards,
                        // so the method lays tiles unrotated while the previous rotation is kept.
                        ShaderUtility.SetGlobalRotation(mat, 0);
                        if (method != null) {
                            method.Invoke(null, new object[] { mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo });
                        } else {
                            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
                        }
                        ShaderUtility.SetGlobalRotation(mat, lastRotation);
                    }

                    //【注意：存储方案时不能直接存材质球，因为铺贴方案是可以覆盖的】
                    RoomSceneInfo.RecordAreaScheme(new RoomSceneSchemeModel(mesh.gameObject, pavingType, productList));

                    //解析产品
                    if (productList != null) {
                        // Each product is analysed once even if it is chosen for several channels,
                        // and null entries are skipped.
                        List<GoodsCommonItemModel> tempList = new List<GoodsCommonItemModel>();
                        foreach (var item in productList) {
                            if (item != null && !tempList.Contains(item)) {
                                tempList.Add(item);
                                ModelInfo.OnAnalysisProduct(item.goods_commonid, null);
                            }
                        }
                    }
                }
            }, pavingType);
        }

        /// <summary>
        /// Parses "x,y" into a Vector2. For example, "1.5,2" gives (1.5, 2) and ",2" gives (0, 2),
        /// while "3", "1,2,3" and empty input give (0, 0). A non-numeric part makes float.Parse
        /// throw.
        /// </summary>
        Vector2 _StringToVector2(string str)
        {
            if (string.IsNullOrEmpty(str))
                return default(Vector2);

            string[] strs = str.Split(',');
            if (strs == null)
                return default(Vector2);
            if (strs.Length == 2) {
                float x = string.IsNullOrEmpty(strs[0]) ? 0 : float.Parse(strs[0]);
                float y = string.IsNullOrEmpty(strs[1]) ? 0 : float.Parse(strs[1]);
                return new Vector2(x, y);
            }

            return default(Vector2);
        }

        /// <summary>
        /// 获取产品项铺贴区域
        /// </summary>
        /// <param name="pavingTypeItem">铺贴方案项</param>
        /// <param name="callback">铺贴区域</param>
        private void _GetPavingArea(Action<string> callback, PavingTypeItemModel pavingTypeItem = null)
        {
            if (callback == null)
                return;

            // An explicitly passed scheme wins; otherwise the selected PavingTypeItem is used.
            if (pavingTypeItem == null) {
                if (PavingTypeItem != null) {
                    pavingTypeItem = PavingTypeItem;
                } else {
                    // With no scheme given or selected, the callback gets null.
                    callback(null);
                    return;
                }
            }

            // Looks up the scheme's product type in the product type list and passes its
            // paving_area to the callback. A failed or empty response, or no matching type, gives
            // null.
            ModelInfo.GetProductType(delegate (KeyValuePair<bool, ProductTypeResponseModel> kvp) {
                if (kvp.Key && kvp.Value != null && kvp.Value.list != null) {
                    ProductTypeItemModel match = kvp.Value.list.Find(delegate (ProductTypeItemModel item) {
                        // Schemes whose thumbnail name starts with "PH" always map to product type
                        // "5", whatever their product_type_id.
                        if (pavingTypeItem.thumbnail_name.StartsWith("PH")) {
                            //派花，都有自己的砖缝区域
                            return item.id == "5";
                        } else {
                            return item.id == pavingTypeItem.product_type_id;
                        }
                    });
                    if (match != null) callback(match.paving_area);
                    else callback(null);
                } else {
                    callback(null);
                }
            }, false);
        }

        /// <summary>
        /// Runs before every raycast, so only colliders in areas the selected scheme allows can be
        /// hit. enableAll turns on all seven groups. Groups not listed here are left as they are.
        /// </summary>
        void _FilterCollider(bool enableAll = false)
        {
            _ColliderEnabled(PavingAreaType.DPH, enableAll);
            _ColliderEnabled(PavingAreaType.TPH, enableAll);
            _ColliderEnabled(PavingAreaType.QBJQ, enableAll);
            _ColliderEnabled(PavingAreaType.LDD, enableAll);
            _ColliderEnabled(PavingAreaType.QHP, enableAll);
            _ColliderEnabled(PavingAreaType.QLMZ, enableAll);
            _ColliderEnabled(PavingAreaType.QYX, enableAll);
        }
        void _ColliderEnabled(PavingAreaType type, bool enableAll = false)
        {
            Transform roomSceneMeshRoot = AppConfig.RoomSceneMeshRoot;
            // Groups are children of the room mesh root named after the enum value, and a missing
            // group is skipped.
            Transform category = roomSceneMeshRoot.Find(type.ToString());
            if (category != null) {
                Collider[] colliders = category.GetComponentsInChildren<Collider>();
                _GetPavingArea(delegate (string pavingArea) {
                    foreach (var item in colliders) {
                        // With no scheme selected, every collider is enabled. Otherwise a group is
                        // enabled only if enableAll is set or its name appears in the area string.
                        if (PavingTypeItem == null)
                            item.enabled = true;
                        else
                            item.enabled = enableAll ? true : pavingArea != null && pavingArea.Contains(type.ToString());
                    }
                }, null);
            }
        }

        RaycastHit? _GetMainCameraRaycastHit()
        {
            // With no main camera, or with the pointer over UI, there is no hit and colliders are
            // not filtered.
            if (Camera.main != null && !TouchManager.IsOverUI) {
                _FilterCollider();
                // Only the Default and Light layers are hit. Each layer index sets one bit of the
                // mask; for example, Default is index 0, so it sets bit value 1.
                return TouchManager.GetRaycastHit(Camera.main, (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Light")));
            }
            return null;
        }

        /// <summary>
        /// Highlighting sets the material's highlight colour at intensity 0.2, and clearing sets
        /// black at 0. A null transform, or one without a Renderer, is ignored.
        /// </summary>
        void _OnHightlight(Transform t, bool isHighlight, Color highlightColor)
        {
            if (null == t || null == t.GetComponent<Renderer>()) return;
            Material mat = t.GetComponent<Renderer>().sharedMaterial;
            if (isHighlight) {
                _lastHightlightMesh = t;
                ShaderUtility.SetHighlightColor(mat, highlightColor);
                ShaderUtility.SetHighlightIntensity(mat, 0.2f);
            } else {
                ShaderUtility.SetHighlightColor(mat, Color.black);
                ShaderUtility.SetHighlightIntensity(mat, 0);
            }
        }

        private void _OnPavingTile()
        {
            // Paving is blocked while the camera auto-rotates. Otherwise the hit mesh gets the
            // static selection, with recording on by default.
            if (AppConfig.IsAutoRotateCamera) return;

            RaycastHit? raycastHit = _GetMainCameraRaycastHit();
            if (raycastHit.HasValue) {
                Transform mesh = raycastHit.Value.transform;
                OnPavingTile(PavingTypeItem, mesh, ProductItem_Main, ProductItem_Red, ProductItem_Green, ProductItem_Blue);
            }
        }
        #endregion
    }
}
