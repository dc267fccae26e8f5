/*
 * Drives the panorama album and viewer through the running app and checks the UI tree, the cache
 * folders, the loaded scenes and the skybox. PanoramasTest holds the shared helpers. It records
 * every log message, adds panoramas through ModelInfo and keeps their ids, and finds tiles afresh
 * on each call so that it sees the list as it stands after every Player command. Its Dispose
 * deletes the panoramas it added and restores the platform, the gyroscope flag and the globals
 * that tests change. PanoramaJobTests covers listing, downloading, opening, deleting and
 * filtering, and PanoramaViewerTests covers what an opened viewer offers on each platform.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.sytelor;
using UIFrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZXing;

namespace Tests
{
    // The panorama album and viewer, logged in as the full account (5 panoramas bought), the album opened as Home's
    // Panoramas_Button opens it. The server's panoramas are shared by the whole run: a test that needs its own adds
    // it as the app sends a new one, and deletes it when done.
    public abstract class PanoramasTest : ServerTest
    {
        // The thumbnail and the six faces of an added panorama, each one plain colour.
        protected static readonly Color32[] Colours =
        {
            new Color32(128, 128, 128, 255), new Color32(255, 0, 0, 255), new Color32(0, 255, 0, 255), new Color32(0, 0, 255, 255),
            new Color32(255, 255, 0, 255), new Color32(0, 255, 255, 255), new Color32(255, 0, 255, 255),
        };

        /// <summary>
        /// Holds every message logged during the test, in order; tests search it for lines the app
        /// writes, such as a share call.
        /// </summary>
        protected readonly List<string> Logs = new List<string>();
        /// <summary>
        /// Holds the ids this instance added, so that Dispose deletes exactly those and leaves the
        /// run's shared panoramas alone.
        /// </summary>
        readonly List<string> _added = new List<string>();
        /// <summary>
        /// Captured at construction because tests overwrite Application.platform; Dispose writes it
        /// back so that later tests run on the real platform.
        /// </summary>
        readonly RuntimePlatform _platform = Application.platform;

        protected PanoramasTest()
        {
            // Subscribed once per instance and removed in Dispose, so a finished test stops
            // collecting messages.
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string text, string stackTrace, LogType type)
        {
            Logs.Add(text);
        }

        // As WindowHome.OnPanoramasButtonClick opens it.
        protected void OpenAlbum()
        {
            // The window is created first, then LastWindowID points its back button at Home as a
            // real tap would; the wait lets the list load before any tile is read.
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Panoramas);
            WindowPanoramas.Instance.LastWindowID = WindowID.WindowID_Home;
            Player.Do("wait");
        }

        // A panorama saved from a room of that type and style, sent as ModelManager.OnGeneratePanorama sends it.
        protected string Add(string name, string roomType, string style, params string[] productIds)
        {
            // The current room is swapped for one carrying the wanted room type and style, which
            // the new panorama takes, and the old room is put back after the wait.
            RoomSceneItemModel room = AppConfig.CurrentRoomSceneInstance;
            AppConfig.CurrentRoomSceneInstance = new RoomSceneItemModel { id = "1", room_type_id = roomType, style_type_id = style };
            // Builds seven images in Colours order, with index 0 as the thumbnail and 1 to 6 as
            // the faces; each is an 8x8 plain-colour JPEG at quality 100, sent as a base64 data
            // URI.
            string[] images = Colours.Select(c =>
            {
                var tex = new Texture2D(8, 8);
                tex.SetPixels32(Enumerable.Repeat(c, 64).ToArray());
                return "data:image/jpg;base64," + Convert.ToBase64String(tex.EncodeToJPG(100));
            }).ToArray();
            // Set only by the callback, so the wait must let the server answer; if it does not,
            // added stays null and reading added.id throws.
            PanoramaItemModel added = null;
            ModelInfo.OnPanoramaAdded(productIds, new string[0], name, images[0], images[1], images[2], images[3], images[4], images[5], images[6],
                kvp => added = kvp.Value.item);
            Player.Do("wait");
            AppConfig.CurrentRoomSceneInstance = room;
            // The id is recorded before returning, so Dispose still deletes it when a later
            // assertion fails.
            _added.Add(added.id);
            return added.id;
        }

        protected PanoramaItem[] Tiles()
        {
            // GetComponentsInChildren skips inactive objects by default, so hidden tiles are
            // neither listed nor counted.
            return Player.Find("Panorama_WrapContent").GetComponentsInChildren<PanoramaItem>();
        }

        protected string[] Ids()
        {
            return Tiles().Select(t => t.Panorama.id).ToArray();
        }

        protected string Tile(string id)
        {
            // Gives a path that a Player command can address; First throws when no shown tile has
            // that id.
            return "Panorama_WrapContent/" + Tiles().First(t => t.Panorama.id == id).name;
        }

        // Lets a tapped tile's download run (on threads of its own) until the tile shows it done.
        protected void WaitForDownload(string id)
        {
            PanoramaItem tile = Tiles().First(t => t.Panorama.id == id);
            // Polls at most 100 times at 0.1 s, about ten seconds, and stops once the slider is
            // gone and the panorama reports its files present. It returns without asserting after
            // the limit, so callers must check the outcome themselves.
            for (int i = 0; i < 100 && (Shown(Tile(id) + "/Loading_Slider") || !tile.Panorama.IsDownloaded()); i++)
            {
                Player.Do("wait 0.1");
            }
        }

        protected void OpenViewer(string id)
        {
            // The first tap starts the download and the second, once that has finished, opens the
            // viewer.
            OpenAlbum();
            Player.Do("click " + Tile(id));
            WaitForDownload(id);
            Player.Do("click " + Tile(id));
            Player.Do("wait");
        }

        protected string Text(string name)
        {
            return Player.Find(name).GetComponent<UILabel>().text;
        }

        protected bool Shown(string name)
        {
            try
            {
                // A lookup that throws ArgumentException counts as not shown, and so does a null
                // result.
                return Player.Find(name) != null;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public override void Dispose()
        {
            // Each added panorama is deleted with a wait after it, so the next test finds the
            // shared server list as it was.
            foreach (string id in _added)
            {
                ModelInfo.OnPanoramaDeleted(id, null);
                Player.Do("wait");
            }
            Application.logMessageReceived -= OnLog;
            // Restores everything tests change on globals before the base class disposes:
            // platform, gyroscope support, the store and the current panorama.
            Application.platform = _platform;
            SystemInfo.supportsGyroscope = false;
            Global.Store = null;
            Global.CurrentPanorama = null;
            base.Dispose();
        }
    }

    public class PanoramaJobTests : PanoramasTest
    {
        [Fact]
        public void AlbumListsTheAccountsPanoramasAndHowManyOfTheBoughtAreUsed()
        {
            LogIn();
            OpenAlbum();
            // Panorama 1 belongs to the account on the server; many tests here rely on it being
            // listed.
            Assert.Contains("1", Ids());
            Assert.Equal("现代客厅全景", Text(Tile("1") + "/Name_Label"));
            Assert.Equal(16, Player.Find(Tile("1") + "/Texture").GetComponent<UITexture>().mainTexture.width);
            Assert.True(Shown(Tile("1") + "/Download_Button"));
            // The label reads used / bought, with 5 bought; since the list is shared, the used
            // part is taken from the tiles shown, not from a fixed number.
            Assert.Equal(Ids().Length + " / 5", Text("Capacity_Label"));
            Assert.Equal(new[] { "全部", "客厅", "卧室" }, Player.Find("Space_Parent").GetComponentsInChildren<UILabel>().Select(l => l.text));
            Assert.Equal(new[] { "全部", "现代", "欧式" }, Player.Find("Style_Parent").GetComponentsInChildren<UILabel>().Select(l => l.text));
            // Both filters start on their first toggle, the one labelled for all.
            Assert.True(Player.Find("Space_Parent/ALL").GetComponent<SiftToggle>().Value);
            Assert.True(Player.Find("Style_Parent/StyleButton0").GetComponent<SiftToggle>().Value);

            Player.Do("click Window_Panoramas/Back_Button");
            Player.Do("wait");
            Assert.False(Shown("Window_Panoramas"));
            Assert.True(Shown("Window_Home"));
        }

        [Fact]
        public void TappingATileDownloadsItsSevenFilesAndTheNextTapShowsItsSixFacesInThePanoScene()
        {
            LogIn();
            string id = Add("下载全景", "2", "2");
            // Cleared so that the later face checks prove the viewer set this skybox, not one left
            // by an earlier test.
            RenderSettings.skybox = null;
            OpenAlbum();
            Player.Do("click " + Tile(id));
            // The first tap starts the download: the slider shows and the download button goes.
            Assert.True(Shown(Tile(id) + "/Loading_Slider"));
            Assert.False(Shown(Tile(id) + "/Download_Button"));
            WaitForDownload(id);
            Assert.False(Shown(Tile(id) + "/Forground"));
            // Sorted ordinally so that the check does not depend on the file system's listing
            // order; exactly seven files, the thumbnail and six faces.
            Assert.Equal(new[] { "Back.jpg", "Down.jpg", "Front.jpg", "Left.jpg", "Right.jpg", "Thumbnail.jpg", "Up.jpg" },
                Directory.GetFiles(AppConfig.PanoramaDirectory + id).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            // Downloading alone does not load the Pano scene; only the next tap does.
            Assert.False(SceneManager.GetSceneByName("Pano").IsValid());

            Player.Do("click " + Tile(id));
            Player.Do("wait");
            Assert.True(SceneManager.GetSceneByName("Pano").IsValid());
            // faces[i] is expected to hold Colours[i + 1], so front is red, back green, left blue,
            // right yellow, up cyan and down magenta.
            string[] faces = { "_FrontTex", "_BackTex", "_LeftTex", "_RightTex", "_UpTex", "_DownTex" };
            for (int i = 0; i < 6; i++)
            {
                // Pixel 27 of an 8x8 face is row 3, column 3. Each channel may differ by up to 8
                // because JPEG encoding shifts plain colours slightly.
                Color32 pixel = ((Texture2D)RenderSettings.skybox.GetTexture(faces[i])).GetPixels32()[27];
                Assert.InRange(pixel.r, Colours[i + 1].r - 8, Colours[i + 1].r + 8);
                Assert.InRange(pixel.g, Colours[i + 1].g - 8, Colours[i + 1].g + 8);
                Assert.InRange(pixel.b, Colours[i + 1].b - 8, Colours[i + 1].b + 8);
            }
            Assert.True(Shown("Window_Panorama"));
            Assert.False(Shown("Window_Panoramas"));
            Assert.Equal(id, Global.CurrentPanorama.id);

            Player.Do("click Window_Panorama/Back_Button");
            Player.Do("wait");
            Assert.False(Shown("Window_Panorama"));
            // Back returns to the album with the viewed tile marked by its border, unloads Pano
            // and clears CurrentPanorama.
            Assert.True(Shown(Tile(id) + "/Border"));
            Assert.False(SceneManager.GetSceneByName("Pano").IsValid());
            Assert.Null(Global.CurrentPanorama);
        }

        // A tap on a tile in delete mode only leaves delete mode (and the next list is still whole); a tile's delete
        // button asks first; the list and the used count then come again without it, and its cached files are gone.
        [Fact]
        public void DeleteModeAsksBeforeDeletingAndTheListAndCountComeAgainWithoutIt()
        {
            LogIn();
            string id = Add("待删全景", "2", "2");
            OpenAlbum();
            // Counted after Add, so used includes the panorama about to be deleted.
            int used = Ids().Length;
            Player.Do("click DeletePanorama_Button");
            Assert.True(Shown("CancelDelete_Button"));
            Assert.False(Shown("DeletePanorama_Button"));
            Assert.True(Tiles().All(t => Shown(Tile(t.Panorama.id) + "/Delete_Button")));

            // In delete mode, a tile tap only leaves delete mode; no download starts on panorama
            // 1.
            Player.Do("click " + Tile("1"));
            Assert.False(Shown("CancelDelete_Button"));
            Assert.True(Shown("DeletePanorama_Button"));
            Assert.False(Shown(Tile(id) + "/Delete_Button"));
            Assert.False(Shown(Tile("1") + "/Loading_Slider"));

            // 600 ms of real time pass between leaving delete mode and entering it again.
            System.Threading.Thread.Sleep(600);
            Player.Do("click DeletePanorama_Button");
            Player.Do("click " + Tile(id) + "/Delete_Button");
            // Delete asks first, and No keeps the panorama in the list.
            Assert.Equal(Configuration.Prompts[PromptID.ReminderPanoramaDelete], Text("ConfirmWithoutTitle/Content"));
            Player.Do("click No_Button");
            Player.Do("wait");
            Assert.Contains(id, Ids());

            Player.Do("click " + Tile(id) + "/Delete_Button");
            Player.Do("click Yes_Button");
            Player.Do("wait");
            Assert.DoesNotContain(id, Ids());
            // Because used was counted with the deleted panorama, both the tile count and the
            // label fall by exactly one.
            Assert.Equal(used - 1, Ids().Length);
            Assert.Equal(used - 1 + " / 5", Text("Capacity_Label"));
            Assert.False(Directory.Exists(AppConfig.PanoramaDirectory + id));
            bool onServer = true;
            // Fetches the server's list again; onServer starts true, so a callback that never runs
            // makes the assertion fail.
            ModelInfo.GetPanorama(kvp => onServer = kvp.Value.list.Exists(p => p.id == id), true);
            Player.Do("wait");
            Assert.False(onServer);

            Player.Do("click CancelDelete_Button");
            Assert.True(Tiles().All(t => !Shown(Tile(t.Panorama.id) + "/Delete_Button")));
        }

        // A search with no match leaves delete mode; cleared, the tiles come back without their delete buttons.
        [Fact]
        public void TilesAfterASearchThatLeftDeleteModeShowNoDeleteButton()
        {
            LogIn();
            OpenAlbum();
            Player.Do("click DeletePanorama_Button");
            // A name that matches nothing empties the list, which also leaves delete mode.
            Player.Do("type Search_Input xyz");
            Assert.False(Shown("CancelDelete_Button"));
            // Cancel clears the search and rebuilds the tiles without their delete buttons.
            Player.Do("click Cancel_Button");
            Assert.True(Shown("DeletePanorama_Button"));
            Assert.True(Tiles().All(t => !Shown(Tile(t.Panorama.id) + "/Delete_Button")));
        }

        // Space, style and name narrow the list together; the used count stays the account's; nothing found says so.
        [Fact]
        public void SpaceStyleAndSearchNarrowTheListButNotTheUsedCount()
        {
            LogIn();
            // Added with room type 3 and style 3; below, WS keeps it and drops panorama 1, and
            // StyleButton1 drops it again.
            string id = Add("欧式卧室全景", "3", "3");
            OpenAlbum();
            string count = Text("Capacity_Label");
            Player.Do("click Sift_Button");
            Assert.True(Shown("Window_Button"));

            Player.Do("click Space_Parent/WS");
            Assert.Contains(id, Ids());
            Assert.DoesNotContain("1", Ids());
            Assert.True(Player.Find("Space_Parent/WS").GetComponent<SiftToggle>().Value);
            // Once another space is chosen, the ALL toggle turns this grey.
            Assert.Equal(new Color32(141, 145, 156, 255), (Color32)Player.Find("Space_Parent/ALL").GetComponent<UISprite>().color);
            Player.Do("click Style_Parent/StyleButton1");
            Assert.DoesNotContain(id, Ids());
            Player.Do("click Space_Parent/ALL");
            Assert.Contains("1", Ids());
            // With all spaces and StyleButton1 chosen, only style 2 is left.
            Assert.All(Tiles(), t => Assert.Equal("2", t.Panorama.style_type_id));
            // Filters narrow the tiles but never the used count, which stays the account's.
            Assert.Equal(count, Text("Capacity_Label"));

            Player.Do("click Style_Parent/StyleButton0");
            Player.Do("click Window_Button");
            Assert.False(Shown("Window_Button"));
            // Any toast of an empty filter goes first.
            Player.Do("wait 2");
            Player.Do("type Search_Input 欧式卧室");
            // With both filters back on all, the search matches by name alone.
            Assert.Equal(new[] { id }, Ids());
            Player.Do("type Search_Input 没有这个名字");
            Assert.Empty(Ids());
            // A search with no match empties the list and raises the SearchPanoramaNone toast.
            Assert.Equal(Configuration.Prompts[PromptID.SearchPanoramaNone], Text("ToastWithoutImage/Content"));
            Player.Do("click Cancel_Button");
            Assert.Contains(id, Ids());
            Assert.Contains("1", Ids());
            Assert.Equal(count, Text("Capacity_Label"));
        }

        // A sift that finds nothing hides the delete button; one that finds panoramas again shows it.
        [Fact]
        public void DeleteComesBackWhenASiftFindsPanoramasAgain()
        {
            LogIn();
            OpenAlbum();
            Player.Do("click Sift_Button");
            Player.Do("click Space_Parent/WS");
            // No panorama of the shared list is filed under WS, so the list is empty and delete
            // hides.
            Assert.Empty(Ids());
            Assert.False(Shown("DeletePanorama_Button"));
            // KT brings panorama 1 back, and with it the delete button.
            Player.Do("click Space_Parent/KT");
            Assert.Contains("1", Ids());
            Player.Do("click Window_Button");
            Player.Do("click DeletePanorama_Button");
            Assert.True(Shown("CancelDelete_Button"));
        }

        [Fact]
        public void AddAsksBeforeGivingTheNumberToBuyMore()
        {
            LogIn();
            OpenAlbum();
            Player.Do("click Add_Button");
            Assert.Equal(Configuration.Prompts[PromptID.ReminderPanoramaPosBuy], Text("ConfirmWithoutTitle/Content"));
            Player.Do("click Yes_Button");
            // After Yes, the number appears as an alert.
            Assert.Equal("10000000000", Text("Alert/Content"));
        }

        // A file missing from the seven (a download cut short) makes the tile download again, not open.
        [Fact]
        public void ATileMissingAFaceDownloadsItAgainBeforeItOpens()
        {
            LogIn();
            string id = Add("缺图全景", "2", "2");
            OpenAlbum();
            Player.Do("click " + Tile(id));
            WaitForDownload(id);
            // Removing one face of the seven makes the tile count as not downloaded; reopening the
            // album rebuilds the tiles from the cache.
            File.Delete(AppConfig.PanoramaDirectory + id + "/Up.jpg");
            WindowManager.Instance.CloseWindow(WindowID.WindowID_Panoramas);
            OpenAlbum();
            Assert.True(Shown(Tile(id) + "/Download_Button"));

            Player.Do("click " + Tile(id));
            Player.Do("wait");
            // This tap downloads again instead of opening the viewer.
            Assert.False(SceneManager.GetSceneByName("Pano").IsValid());
            WaitForDownload(id);
            Assert.True(File.Exists(AppConfig.PanoramaDirectory + id + "/Up.jpg"));
            Player.Do("click " + Tile(id));
            Player.Do("wait");
            Assert.True(SceneManager.GetSceneByName("Pano").IsValid());
        }
    }

    public class PanoramaViewerTests : PanoramasTest
    {
        // On a desktop only the product list and the QR code are offered; the toolbox is as tall as those two.
        [Fact]
        public void ViewerListsTheProductsUsedAndOpensOne()
        {
            LogIn();
            OpenViewer("1");
            // On a desktop the toolbox is 180 high; on a phone, as below, it is 450.
            Assert.Equal(180, Player.Find("UpBorder_Sprite").GetComponent<UISprite>().height);
            Assert.False(Shown("WeChatSession_Button"));
            Player.Do("click More_Toggle");
            // The open More toggle shows the Icon_X sprite.
            Assert.Equal("Icon_X", Player.Find("More_Toggle").GetComponent<UISprite>().spriteName);

            Player.Do("click List_Button");
            Player.Do("wait");
            // Panorama 1 lists two products, and tapping the first opens the product page of 101.
            Assert.Equal(new[] { "莎安娜米黄 800x800", "白色亮光墙砖 300x600" },
                Player.Find("Item_Grid").GetComponentsInChildren<PanoramaProductItem>().Select(p => p.transform.Find("Name_Label").GetComponent<UILabel>().text));
            Player.Do("click Item_Grid/PanoramaProductItem/Texture");
            Assert.Equal("101", WindowProduct.Instance.Product.goods_commonid);
        }

        [Fact]
        public void WithoutProductsTheListButtonIsHidden()
        {
            LogIn();
            string id = Add("无产品全景", "2", "2");
            OpenViewer(id);
            // List_Button still exists but is inactive, so it is reached through FindChild and its
            // activeSelf is checked.
            Assert.False(GameUtility.FindChild(Player.Find("Window_Panorama").transform, "List_Button").activeSelf);
        }

        // On a phone the link goes to WeChat and the QR code of the link is saved to the album.
        [Fact]
        public void OnAPhoneTheViewerSharesTheLinkAndSavesItsQRCode()
        {
            LogIn();
            // Set after LogIn and before the viewer opens, so the viewer lays itself out for a
            // phone.
            Application.platform = RuntimePlatform.Android;
            OpenViewer("1");
            string url = Global.CurrentPanorama.url;
            Assert.Equal(450, Player.Find("UpBorder_Sprite").GetComponent<UISprite>().height);
            Assert.False(Shown("VR_Button"));
            Player.Do("click WeChatSession_Button");
            // The share is checked through the log line it writes, which must contain the
            // panorama's url.
            Assert.Contains(Logs, l => l.StartsWith("ShareSDK: share to WeChat") && l.Contains(url));

            Player.Do("click QR_Button");
            Player.Do("wait");
            Texture2D qr = (Texture2D)Player.Find("QR_Texture").GetComponent<UITexture>().mainTexture;
            Assert.Equal(512, qr.width);
            // The 512-pixel QR texture must read back as the url of the current panorama.
            Assert.Equal(url, Scan(qr));
            Player.Do("click Sure_Button");
            Assert.False(Shown("SaveQR"));
            // Exactly one jpg in the screenshot folder: the saved QR code.
            Assert.Single(Directory.GetFiles(AppConfig.ScreenshotDirectory, "*.jpg"));
        }

        // The job: on a phone with a gyroscope, VR from the viewer splits the panorama camera into two eyes; back
        // joins them again and shows the viewer.
        [Fact]
        public void VRFromTheViewerSplitsThePanoramaCameraUntilBack()
        {
            LogIn();
            Application.platform = RuntimePlatform.Android;
            // Set by the test before the viewer opens; Dispose sets it back to false.
            SystemInfo.supportsGyroscope = true;
            OpenViewer("1");
            // Taken before VR, so that the same camera's rect is compared before and after.
            Camera eye = GameObject.Find("Pano Camera").GetComponent<Camera>();
            Player.Do("click VR_Button");
            Player.Do("wait");
            // In VR this camera becomes the left eye and covers the left half of the screen.
            Assert.Equal(new Rect(0f, 0f, 0.5f, 1f), eye.rect);

            Player.Do("click Window_VR/Back_Button");
            Player.Do("wait");
            Assert.True(Shown("Window_Panorama"));
            // Back restores the full-screen rect.
            Assert.Equal(new Rect(0f, 0f, 1f, 1f), eye.rect);
        }

        // The QR code's white border around the store's logo leaves the engine's shared 4x4 white as it was.
        [Fact]
        public void TheViewersQRCodeLeavesTheSharedWhiteTextureAsItWas()
        {
            LogIn();
            OpenViewer("1");
            Player.Do("click QR_Button");
            Player.Do("wait");
            // Texture2D.whiteTexture is shared across the engine; a width other than 4 would show
            // that the QR code had resized it.
            Assert.Equal(4, Texture2D.whiteTexture.width);
        }
    }
}
