using com.sytelor;
using System.Collections.Generic;

namespace UIFrameWork
{
    /// <summary>
    /// Static lookup from window and item ids to resource names. Each name is combined with
    /// WindowDir or ItemDir to build the full path.
    /// </summary>
    public class WindowResourceDefine
    {
        public static Dictionary<int, string> windowPath;
        public static Dictionary<ItemID, string> itemPath;
        /// <summary>
        /// Wide screens use the 16-9 folder and all others the 4-3 folder. Both folders share the
        /// same names, e.g. key 3 gives "Windows/16-9/Window_Ad" on a wide screen.
        /// </summary>
        public static string WindowDir
        {
            get
            {
                return (!ResolutionUtility.IsWideScreen) ? "Windows/4-3/" : "Windows/16-9/";
            }
        }
        public static string ItemDir
        {
            get
            {
                return "Item/";
            }
        }
        /// <summary>
        /// The static constructor fills both tables once, before the class is first used. The
        /// collection initializer throws on a duplicate key, and the indexer throws
        /// KeyNotFoundException for a missing one. Every new window or item therefore needs exactly
        /// one entry here.
        /// </summary>
        static WindowResourceDefine()
        {
            WindowResourceDefine.windowPath = new Dictionary<int, string>
            {
                {
                    1,
                    "Window_Login"
                },
                {
                    2,
                    "Window_VR"
                },
                {
                    3,
                    "Window_Ad"
                },
                {
                    4,
                    "Window_Home"
                },
                {
                    5,
                    "Window_HouseType"
                },
                {
                    6,
                    "Window_Main"
                },
                {
                    7,
                    "Window_Options"
                },
                {
                    8,
                    "Window_Joint"
                },
                {
                    9,
                    "Window_Merchant"
                },
                {
                    10,
                    "Window_Client"
                },
                {
                    11,
                    "Window_ProductCenter"
                },
                {
                    12,
                    "Window_More"
                },
                {
                    13,
                    "Window_NewClient"
                },
                {
                    14,
                    "Window_Calculator"
                },
                {
                    15,
                    "Window_Help"
                },
                {
                    16,
                    "Window_About"
                },
                {
                    17,
                    "Window_Language"
                },
                {
                    18,
                    "Window_Faq"
                },
                {
                    19,
                    "Window_Product"
                },
                {
                    20,
                    "Window_Save"
                },
                {
                    21,
                    "Window_SchemePreview"
                },
                {
                    22,
                    "Window_Share"
                },
                {
                    23,
                    "Window_ShareToMall"
                },
                {
                    24,
                    "Window_Display"
                },
                {
                    25,
                    "Window_FullView"
                },
                {
                    26,
                    "Window_Tutorial"
                },
                {
                    27,
                    "Window_ProductCategories"
                },
                {
                    28,
                    "Window_PaveCategories"
                },
                {
                    29,
                    "Window_SceneCategories"
                },
                {
                    30,
                    "Window_Panoramas"
                },
                {
                    31,
                    "Window_Panorama"
                },
                {
                    32,
                    "Window_Favorite"
                }
            };
            // Item names are appended to ItemDir, e.g. ItemID_Point gives "Item/PointItem".
            // WindowAd loads this path when no point prefab is assigned.
            WindowResourceDefine.itemPath = new Dictionary<ItemID, string>
            {
                {
                    ItemID.ItemID_Filtrate,
                    "FiltrateButton"
                },
                {
                    ItemID.ItemID_PaveToggle,
                    "PaveToggle"
                },
                {
                    ItemID.ItemID_Area,
                    "AreaItem"
                },
                {
                    ItemID.ItemID_ProductSeries,
                    "ProductSeriesItem"
                },
                {
                    ItemID.ItemID_PaveCategoriesToggle,
                    "PaveCategoriesToggle"
                },
                {
                    ItemID.ItemID_SchemeDetail,
                    "SchemeDetailItem"
                },
                {
                    ItemID.ItemID_ScemeProduct,
                    "SchemeProductItem"
                },
                {
                    ItemID.ItemID_Point,
                    "PointItem"
                },
                {
                    ItemID.ItemID_HideArea,
                    "HideAreaItem"
                },
                {
                    ItemID.ItenID_Sift,
                    "SiftItem"
                },
                {
                    ItemID.ItemID_GoodSeriesItem,
                    "GoodSeriesItem"
                }
            };
        }
    }
}
