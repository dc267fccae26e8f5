/*
 * Static lookup tables that turn window and item identifiers into Resources-relative prefab paths.
 * A path is the directory property plus the mapped name: ItemDir plus the ItemID_Point entry gives
 * "Item/PointItem", which WindowAd passes to Resources.Load. Window names are paired with one of
 * two folders chosen by ResolutionUtility.IsWideScreen, while all items share one folder. Both
 * dictionaries are filled by the static constructor before any static member is first used.
 */
using com.sytelor;
using System.Collections.Generic;

namespace UIFrameWork
{
    public class WindowResourceDefine
    {
        /// <summary>
        /// Keyed by the WindowID value cast to int, so lookups must cast the same way. The field is
        /// public and not readonly, so other code can add entries or replace the whole map.
        /// </summary>
        public static Dictionary<int, string> windowPath;
        /// <summary>
        /// Reading an ItemID that has no entry through the indexer throws KeyNotFoundException, as
        /// the WindowAd point lookup would.
        /// </summary>
        public static Dictionary<ItemID, string> itemPath;
        public static string WindowDir
        {
            get
            {
                // Evaluated on every read, so the folder follows the current IsWideScreen value:
                // "Windows/16-9/" when wide, otherwise "Windows/4-3/". A window path is this
                // folder plus the name from windowPath.
                return (!ResolutionUtility.IsWideScreen) ? "Windows/4-3/" : "Windows/16-9/";
            }
        }
        public static string ItemDir
        {
            get
            {
                // A single folder serves every item regardless of screen shape.
                return "Item/";
            }
        }
        /// <summary>
        /// Runs once, before the first access to any static member of the class. Collection
        /// initializers call Dictionary.Add, so a repeated key throws during type initialization.
        /// After that, every later use of the class fails with TypeInitializationException.
        /// </summary>
        static WindowResourceDefine()
        {
            // Each entry pairs a window ID with the prefab name joined to WindowDir. A new window
            // needs both a WindowID member and an entry here, or lookups for it throw.
            WindowResourceDefine.windowPath = new Dictionary<int, string>
            {
                {
                    (int)WindowID.WindowID_Login,
                    "Window_Login"
                },
                {
                    (int)WindowID.WindowID_VR,
                    "Window_VR"
                },
                {
                    (int)WindowID.WindowID_Ad,
                    "Window_Ad"
                },
                {
                    (int)WindowID.WindowID_Home,
                    "Window_Home"
                },
                {
                    (int)WindowID.WindowID_HouseType,
                    "Window_HouseType"
                },
                {
                    (int)WindowID.WindowID_Main,
                    "Window_Main"
                },
                {
                    (int)WindowID.WindowID_Options,
                    "Window_Options"
                },
                {
                    (int)WindowID.WindowID_Joint,
                    "Window_Joint"
                },
                {
                    (int)WindowID.WindowID_Merchant,
                    "Window_Merchant"
                },
                {
                    (int)WindowID.WindowID_Client,
                    "Window_Client"
                },
                {
                    (int)WindowID.WindowID_ProductCenter,
                    "Window_ProductCenter"
                },
                {
                    (int)WindowID.WindowID_More,
                    "Window_More"
                },
                {
                    (int)WindowID.WindowID_NewClient,
                    "Window_NewClient"
                },
                {
                    (int)WindowID.WindowID_Calculator,
                    "Window_Calculator"
                },
                {
                    (int)WindowID.WindowID_Help,
                    "Window_Help"
                },
                {
                    (int)WindowID.WindowID_About,
                    "Window_About"
                },
                {
                    (int)WindowID.WindowID_Language,
                    "Window_Language"
                },
                {
                    (int)WindowID.WindowID_Faq,
                    "Window_Faq"
                },
                {
                    (int)WindowID.WindowID_Product,
                    "Window_Product"
                },
                {
                    (int)WindowID.WindowID_Save,
                    "Window_Save"
                },
                {
                    (int)WindowID.WindowID_SchemePreview,
                    "Window_SchemePreview"
                },
                {
                    (int)WindowID.WindowID_Share,
                    "Window_Share"
                },
                {
                    (int)WindowID.WindowID_ShareToMall,
                    "Window_ShareToMall"
                },
                {
                    (int)WindowID.WindowID_Display,
                    "Window_Display"
                },
                {
                    (int)WindowID.WindowID_FullView,
                    "Window_FullView"
                },
                {
                    (int)WindowID.WindowID_Tutorial,
                    "Window_Tutorial"
                },
                {
                    (int)WindowID.WindowID_ProductCategories,
                    "Window_ProductCategories"
                },
                {
                    (int)WindowID.WindowID_PaveCategories,
                    "Window_PaveCategories"
                },
                {
                    (int)WindowID.WindowID_SceneCategories,
                    "Window_SceneCategories"
                },
                {
                    (int)WindowID.WindowID_Panoramas,
                    "Window_Panoramas"
                },
                {
                    (int)WindowID.WindowID_Panorama,
                    "Window_Panorama"
                },
                {
                    (int)WindowID.WindowID_Favorite,
                    "Window_Favorite"
                }
            };
            // Item prefab names, each joined to ItemDir. ItemID keys are used directly, unlike the
            // int-cast window keys above.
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
