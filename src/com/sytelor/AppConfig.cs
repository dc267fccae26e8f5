using System;
using System.IO;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// App-wide settings and state. Each directory lies under Application.persistentDataPath, ends
    /// with '/' and exists once read.
    /// </summary>
    public static class AppConfig
    {
        #region Server
        /// <summary>
        /// The backend's base address, read from the APP_SERVER setting, e.g. http://127.0.0.1:5080.
        /// </summary>
        private static string _Server
        {
            get { return Environment.GetEnvironmentVariable("APP_SERVER"); }
        }

        /// <summary>
        /// The address of the endpoint list.
        /// </summary>
        public static string InterfacesUrl
        {
            get { return _Server + "/jsonapi/v1/interfaces"; }
        }

        /// <summary>
        /// The host that the network check pings.
        /// </summary>
        public static string ServerHost
        {
            get { return new Uri(_Server).Host; }
        }
        #endregion

        #region Directories
        private static string _Directory(string name)
        {
            string path = Application.persistentDataPath + "/" + name + "/";
            Directory.CreateDirectory(path);
            return path;
        }

        public static string ServerDataDirectory { get { return _Directory("ServerData"); } }
        public static string ClientDataDirectory { get { return _Directory("ClientData"); } }
        public static string ClientRoomSceneDataDirectory { get { return _Directory("ClientData/RoomScene"); } }
        public static string DownloadDirectory { get { return _Directory("Download"); } }
        public static string ProductImageDirectory { get { return _Directory("Images/Product"); } }
        public static string ProductCaseImageDirectory { get { return _Directory("Images/ProductCase"); } }
        public static string ProductFittingImageDirectory { get { return _Directory("Images/ProductFitting"); } }
        public static string PavingThumbnailImageDirectory { get { return _Directory("Images/PavingThumbnail"); } }
        public static string PavingMaskImageDirectory { get { return _Directory("Images/PavingMask"); } }
        public static string PavingGapImageDirectory { get { return _Directory("Images/PavingGap"); } }
        public static string RoomSmallImageDirectory { get { return _Directory("Images/RoomSmall"); } }
        public static string HouseTypeSmallImageDirectory { get { return _Directory("Images/HouseTypeSmall"); } }
        public static string HouseTypeLargeImageDirectory { get { return _Directory("Images/HouseTypeLarge"); } }
        public static string CasesImageDirectory { get { return _Directory("Images/Cases"); } }
        public static string CompanyImageDirectory { get { return _Directory("Images/Company"); } }
        public static string SmartHomeImageDirectory { get { return _Directory("Images/SmartHome"); } }
        public static string StoreImageDirectory { get { return _Directory("Images/Store"); } }
        public static string SeamImageDirectory { get { return _Directory("Images/Seam"); } }
        public static string RoomAssetDirectory { get { return _Directory("Assets/Room"); } }
        public static string HouseTypeAssetDirectory { get { return _Directory("Assets/HouseType"); } }
        public static string AudioDirectory { get { return _Directory("Audio"); } }
        public static string PanoramaDirectory { get { return _Directory("Panorama"); } }
        public static string ScreenshotDirectory { get { return _Directory("Screenshot"); } }

        /// <summary>
        /// Resources folder of the popup prefabs, one named after each PopupsType.
        /// </summary>
        public const string PopupsResourcesDirectory = "Popups/";
        #endregion

        #region State
        public static bool IsSyncing { get; set; }
        public static Action OnSyncFinished { get; set; }

        /// <summary>
        /// Kept in PlayerPrefs, so it tells at start whether the last run ended logged in.
        /// </summary>
        public static bool IsLogined
        {
            get { return PlayerPrefs.GetInt("IsLogined") == 1; }
            set { PlayerPrefs.SetInt("IsLogined", value ? 1 : 0); }
        }

        public static bool IsAutoRotateCamera { get; set; }
        public static bool IsEnableTileRotation { get; set; }
        public static bool IsEnableTileOffset { get; set; }
        public static bool IsEnableTileGap { get; set; }

        /// <summary>
        /// Nothing turns tile scaling on.
        /// </summary>
        public static bool IsEnableTileScale { get; }

        /// <summary>
        /// Only desktop players offer a button that quits the app.
        /// </summary>
        public static bool ShowShutdownButton
        {
            get { return !Application.isMobilePlatform; }
        }
        #endregion

        #region Room Scene
        public static RoomSceneItemModel CurrentRoomSceneInstance { get; set; }

        private static Transform _roomRoot;

        /// <summary>
        /// The object named "RoomRoot" in the UI scene, parent of the open room. It is found once
        /// while active and kept, since windows hide it.
        /// </summary>
        public static Transform RoomRoot
        {
            get
            {
                if (_roomRoot == null)
                {
                    _roomRoot = GameObject.Find("RoomRoot").transform;
                }
                return _roomRoot;
            }
        }

        public static Transform RoomSceneMeshRoot { get; set; }

        /// <summary>
        /// Placeholder gap texture (Resources/DefaultGap).
        /// </summary>
        public static Texture DefaultGap
        {
            get { return Resources.Load<Texture2D>("DefaultGap"); }
        }

        /// <summary>
        /// Placeholder gap texture of the skirting lines (Resources/GapYX).
        /// </summary>
        public static Texture GapYX
        {
            get { return Resources.Load<Texture2D>("GapYX"); }
        }
        #endregion
    }
}
