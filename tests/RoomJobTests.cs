using System.IO;
using System.Linq;
using System.Threading;
using com.sytelor;
using UIFrameWork;
using UnityEngine;
using Xunit;

namespace Tests
{
    // A room opened from its Home tile: the first tap downloads the backend's placeholder bundle, the next opens it
    // (RoomSceneItemModel.Open) in Window_Main, and Home hides.
    public abstract class RoomTest : ProductsTest
    {
        // A new engine is not a new process: the session values and the toolbox modes start as a fresh start of the
        // app has them.
        protected RoomTest()
        {
            Global.Reset();
            AppConfig.IsEnableTileOffset = AppConfig.IsEnableTileRotation = AppConfig.IsEnableTileGap = false;
        }

        protected void OpenHome()
        {
            LogIn();
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
            Player.Do("wait");
        }

        // Taps the Home tile of that scene name: a tile not yet downloaded downloads, a downloaded one opens.
        protected void TapTile(string site)
        {
            Player.Do("click " + Tile(site));
            Player.Do("wait");
        }

        // The idle wait does not see a tile's download, so this waits for its ring to go, and a moment more, as the
        // ring fills before the file is written.
        protected void DownloadTile(string site)
        {
            TapTile(site);
            for (int i = 0; i < 100 && Showing(Tile(site) + "/Loading_Sprite"); i++)
                Player.Do("wait 0.1");
            Player.Do("wait 0.5");
        }

        string Tile(string site)
        {
            return Player.Find("Scenes/Content").GetComponentsInChildren<SceneItem>()
                .First(t => t.GetComponentsInChildren<UILabel>().Any(l => l.name == "Site_Label" && l.text == site))
                .name;
        }

        // The house's floor plan, from its Home tile in the floor-plan category.
        protected void OpenHousePlan()
        {
            OpenHome();
            Player.Do("click Filtrate_Button");
            Player.Do("click HouseType_Toggle");
            Player.Do("wait");
            DownloadTile("碧桂园 A户型");
            TapTile("碧桂园 A户型");
        }

        protected void OpenRoom()
        {
            OpenHome();
            DownloadTile("现代客厅");
            TapTile("现代客厅");
        }

        protected static Transform Area(string name)
        {
            return AppConfig.RoomSceneMeshRoot.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
        }

        protected static Material Floor
        {
            get { return Area("DM_01").GetComponent<Renderer>().sharedMaterial; }
        }

        // The products an area is paved with, main first, as its PavingAreaScheme holds them; null while unpaved.
        protected static string[] PavedWith(string area)
        {
            var products = Area(area).GetComponent<PavingAreaScheme>().ProductList;
            return products == null ? null : products.Select(p => p == null ? null : p.goods_commonid).ToArray();
        }

        // Whether the object at that name or path is shown.
        protected bool Showing(string path)
        {
            try { return Player.Find(path) != null; }
            catch (System.ArgumentException) { return false; }
        }

        protected string[] TileNames()
        {
            return Player.Find("Products_Content").GetComponentsInChildren<ProductItem>()
                .Select(t => t.NameLabel.text).ToArray();
        }

        // The undo button's grey (Window_Main's _inactiveColor) and the grey seam swatch.
        protected static readonly Color32 Grey = new Color32(128, 128, 128, 255);

        protected Color32 SpriteColour(string name)
        {
            return Player.Find(name).GetComponent<UISprite>().color;
        }
    }

    public class RoomJobTests : RoomTest
    {
        // The job: the room opens with its first-run guide and the first tile picked, laid straight; with the edit
        // panels out, a tap on the floor paves it with that tile.
        [Fact]
        public void OpenedRoomPavesATappedFloorWithThePickedTile()
        {
            OpenRoom();
            Assert.True(Shown("Window_Main"));
            Assert.False(Shown("Window_Home"));
            Assert.True(Shown("Main_Guide"));
            Player.Do("click Window_Tutorial/Window_Button");
            Assert.False(Shown("Window_Tutorial"));
            Assert.True(Showing("Product0/Border"));
            Assert.Equal("正铺", Text("PaveTitle_Button/Label"));

            Player.Do("click Preview_Toggle");
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Assert.Equal(new[] { "101", null, null, null }, PavedWith("DM_01"));
            Assert.Equal("QD", Area("DM_01").GetComponent<PavingAreaScheme>().PavingType.method_name);
            Assert.NotNull(Floor.mainTexture);
        }

        // The job: a tile dragged from the product list and released over the floor paves it.
        [Fact]
        public void ATileDraggedOntoTheFloorPavesIt()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            Player.Do("drag Product1 400 0 DM_01");
            Player.Do("wait");
            Assert.Equal(new[] { "102", null, null, null }, PavedWith("DM_01"));
        }

        // On a phone the room reads touches (TouchManager): a tap on the floor paves it.
        [Fact]
        public void OnAPhoneATappedFloorIsPaved()
        {
            Application.platform = RuntimePlatform.Android;
            try
            {
                OpenRoom();
                Player.Do("click Preview_Toggle");
                Player.Do("tap3d DM_01");
                Player.Do("wait");
                Assert.Equal("101", PavedWith("DM_01")[0]);
            }
            finally
            {
                Application.platform = RuntimePlatform.WindowsPlayer;
            }
        }

        // While the room turns by itself (as it opens, and again when the panels are put away) a tap paves nothing;
        // on a first run, putting the panels out shows the preview guide.
        [Fact]
        public void OnlyWithTheEditPanelsOutDoesATapPave()
        {
            OpenRoom();
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Assert.Null(PavedWith("DM_01"));

            Transform products = Player.Find("Left_Container").transform;
            Assert.Equal(new Vector3(-300, 0, 0), products.localPosition);

            Player.Do("click Preview_Toggle");
            Player.Do("wait 1.5");
            Assert.Equal(Configuration.Prompts[PromptID.Hide], Text("Preview_Toggle/Label"));
            Assert.True(Shown("Preview_Guide"));
            Assert.Equal(Vector3.zero, products.localPosition);
            Player.Do("click Preview_Toggle");
            Player.Do("wait 1.5");
            Assert.Equal(Configuration.Prompts[PromptID.More], Text("Preview_Toggle/Label"));
            Assert.Equal(new Vector3(-300, 0, 0), products.localPosition);
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Assert.Null(PavedWith("DM_01"));
        }

        // A floor tile may not pave a wall; a wall tile brings its own, only, pave method, which locks the choice.
        [Fact]
        public void TheProductTypeDecidesWhereAndHowATilePaves()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            Player.Do("tap3d QM_01");
            Player.Do("wait");
            Assert.Null(PavedWith("QM_01"));

            Player.Do("click Product2");
            Player.Do("wait");
            Assert.Equal("墙面直铺", Text("PaveTitle_Button/Label"));
            Assert.False(Showing("PaveTitle_Button/Icon_Sprite"));
            Player.Do("click PaveTitle_Button");
            Player.Do("wait 1.5");
            Assert.Equal(new Vector3(600, 0, 0), Player.Find("PaveCategories_Bg").transform.localPosition);
            Player.Do("tap3d QM_01");
            Player.Do("wait");
            Assert.Equal("201", PavedWith("QM_01")[0]);
        }

        // The job: in the pave picker a four-colour pattern opens four channels, all with the tile; each tile picked
        // of the same use fills the selected channel and selects the next, and a tap paves with all four.
        [Fact]
        public void AFourColourPatternPavesWithTheTileOfEachChannel()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            Player.Do("click PaveTitle_Button");
            Player.Do("click Category1");
            Player.Do("wait");
            Assert.Equal("四色拼", Text("Pave1/PaveMethod_Name"));
            Player.Do("click Pave1");
            Player.Do("wait 1.5");
            Assert.Equal("四色拼", Text("PaveTitle_Button/Label"));
            Assert.Equal(Vector3.one, Player.Find("Channel_Container").transform.localScale);

            Player.Do("click Product1");
            Assert.True(Player.Find("Channel1").GetComponent<UIToggle>().value);
            Player.Do("click Channel3");
            Player.Do("click Product1");
            Assert.True(Player.Find("Channel0").GetComponent<UIToggle>().value);
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Assert.Equal(new[] { "102", "101", "101", "102" }, PavedWith("DM_01"));
            Assert.Equal("SYTELOR/Opaque/MRGB", Floor.shader.name);
        }

        // Fewer channels: a two-colour pattern after the four-colour one hides and empties channels 2 and 3, and a
        // tap paves with the first two only.
        [Fact]
        public void ATwoColourPatternDropsTheLastTwoChannels()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            Player.Do("click PaveTitle_Button");
            Player.Do("click Category1");
            Player.Do("wait");
            Player.Do("click Pave1");
            Player.Do("wait");
            Player.Do("click Product1");
            Player.Do("click Pave0");
            Player.Do("wait");
            Assert.False(Shown("Channel2"));
            Assert.False(Shown("Channel3"));
            Assert.Equal(2 * 120 + 25, Player.Find("ChannelBg_Sprite").GetComponent<UISprite>().height);
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Assert.Equal(new[] { "102", "101", null, null }, PavedWith("DM_01"));
        }

        // The job: undo in the toolbox puts each earlier paving back, down to the room's own material, and the undo
        // button greys out when there is nothing left to undo.
        [Fact]
        public void UndoTakesThePavingsBackOneByOne()
        {
            OpenRoom();
            Texture roomTexture = Floor.mainTexture;
            Player.Do("click Preview_Toggle");
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Texture firstTile = Floor.mainTexture;
            Player.Do("click Product1");
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Assert.Equal("102", PavedWith("DM_01")[0]);

            Player.Do("click ToolBox_Button");
            Player.Do("click Undo_Button");
            Assert.Equal("101", PavedWith("DM_01")[0]);
            Assert.Same(firstTile, Floor.mainTexture);
            Assert.Equal("101", Assert.Single(RoomSceneInfo.Read().List).ProductList[0].goods_commonid);
            Assert.Equal(new Color32(255, 255, 255, 255), SpriteColour("Undo_Button"));
            Thread.Sleep(600);
            Player.Do("click Undo_Button");
            Assert.Null(PavedWith("DM_01"));
            Assert.Same(roomTexture, Floor.mainTexture);
            Assert.Equal(Grey, SpriteColour("Undo_Button"));
        }

        // Move, rotate and seam modes are on one at a time; in rotate mode a tap turns the area by 45° instead of
        // paving it; undo and exit turn the mode off.
        [Fact]
        public void ToolboxModesAreExclusiveAndRotateModeTurnsATappedArea()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            Player.Do("click ToolBox_Button");
            Player.Do("click Move_Toggle");
            Assert.True(AppConfig.IsEnableTileOffset);
            Player.Do("click Rotate_Toggle");
            Assert.False(AppConfig.IsEnableTileOffset);
            Assert.True(AppConfig.IsEnableTileRotation);
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Assert.Equal(45f, ShaderUtility.GetGlobalRotation(Floor));
            Assert.Null(PavedWith("DM_01"));

            Player.Do("click Undo_Button");
            Assert.False(AppConfig.IsEnableTileRotation);
            Player.Do("click Joint_Toggle");
            Assert.True(AppConfig.IsEnableTileGap);
            Player.Do("click Exit_Button");
            Assert.False(AppConfig.IsEnableTileGap);
        }

        // The job: in move mode a drag over a paved area moves its tiles with the pointer; the drag and the wheel are
        // the tiles', and the camera keeps its angles and field of view.
        [Fact]
        public void MoveModeShiftsAPavedAreaByADrag()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Player.Do("click ToolBox_Button");
            Player.Do("click Move_Toggle");
            Camera camera = Player.Find("Main Camera").GetComponent<Camera>();
            Vector3 angles = camera.transform.localEulerAngles;
            float fov = camera.fieldOfView;
            Player.Do("drag DM_01 192 0");
            Assert.Equal(-0.1f, ShaderUtility.GetGlobalOffset(Floor).x, 3);
            Player.Do("scroll 0.1 DM_01");
            Assert.Equal(angles, camera.transform.localEulerAngles);
            Assert.Equal(fov, camera.fieldOfView);
        }

        // The store's mosaic paving (拼花) picked, the first tile dragged onto the floor mosaic, which the drag shows.
        void PaveMosaic()
        {
            Player.Do("click PaveTitle_Button");
            Player.Do("click Category1");
            Player.Do("wait");
            Player.Do("click Pave2");
            Player.Do("wait");
            Player.Do("drag Product0 400 0 DPH_01");
            Player.Do("wait");
        }

        // In move mode the wheel over the paved mosaic scales its tiles, and their offset by the same factor.
        [Fact]
        public void MoveModeScalesThePavedMosaicByTheWheel()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            PaveMosaic();
            Player.Do("click ToolBox_Button");
            Player.Do("click Move_Toggle");
            Player.Do("drag DPH_01 192 0");
            Player.Do("scroll 1 DPH_01");
            Material mosaic = Area("DPH_01").GetComponent<Renderer>().sharedMaterial;
            Assert.Equal(0.9f, ShaderUtility.GetGlobalScaleWithoutLerp(mosaic), 3);
            Assert.Equal(-0.09f, ShaderUtility.GetGlobalOffset(mosaic).x, 3);
        }

        // Reset gives the paved mosaic its own material back, though the reopened room paves it again while it is
        // hidden. (With the mosaic never shown, ResetPutsTheRoomBackAfterConfirming puts the floor back.)
        [Fact]
        public void ResetGivesThePavedMosaicItsOwnMaterial()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            PaveMosaic();
            Material mosaic = Area("DPH_01").GetComponent<Renderer>().sharedMaterial;
            Assert.Equal("101", PavedWith("DPH_01")[0]);
            Assert.NotNull(mosaic.mainTexture);
            Player.Do("click Options_Button");
            Player.Do("click HideAreaItem#2");
            Player.Do("click Window_Options/Top_Container/Close_Button");
            Player.Do("click Home_Button");
            Player.Do("wait");
            TapTile("现代客厅");
            Assert.Equal("101", PavedWith("DPH_01")[0]);
            Assert.False(Area("DPH_01").gameObject.activeInHierarchy);
            Thread.Sleep(600);
            Player.Do("click Options_Button");
            Player.Do("click Reset_Button");
            Player.Do("click Yes_Button");
            Assert.Null(PavedWith("DPH_01"));
            Assert.Null(Area("DPH_01").GetComponent<Renderer>().sharedMaterial.mainTexture);
        }

        // The job: in seam mode a tap on a paved area dims the room and opens the seam window for it; the slider sets
        // the seam width, a swatch its colour, and closing brings the light back; reopening the room brings them back.
        [Fact]
        public void SeamModeSetsTheWidthAndColourOfTheTappedArea()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Player.Do("click ToolBox_Button");
            Player.Do("click Joint_Toggle");
            Player.Do("tap3d DM_01");
            Assert.True(Shown("Window_Joint"));
            Assert.Equal(0.1f, ShaderUtility.GlobalLightIntensity);

            Player.Do("drag Joint_Slider 200 0");
            Assert.Equal(0.4f, Floor.GetFloat("_GapWidth"), 3);
            Assert.Equal("5", Text("Thumb_Label"));
            Player.Do("click Grey_Color");
            Assert.Equal(Grey, (Color32)ShaderUtility.GetGapColor(Floor));
            Assert.Equal(Grey, SpriteColour("CurColor_Sprite"));

            Player.Do("click Window_Joint/Close_Button");
            Player.Do("wait 0.2");
            Assert.False(Shown("Window_Joint"));
            Assert.False(Shown("Transparent_Button"));
            Assert.Equal(0.5f, ShaderUtility.GlobalLightIntensity);

            // They are kept with the scheme and come back when the room is opened again.
            Player.Do("click Home_Button");
            Player.Do("wait");
            TapTile("现代客厅");
            Assert.Equal(0.4f, Floor.GetFloat("_GapWidth"), 3);
            Assert.Equal(Grey, (Color32)ShaderUtility.GetGapColor(Floor));
        }

        // The job: a drag over the room turns its camera with the pointer, and the wheel zooms it.
        [Fact]
        public void ADragOverTheRoomTurnsTheCameraAndTheWheelZoomsIt()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            Camera camera = Player.Find("Main Camera").GetComponent<Camera>();
            float yaw = camera.transform.localEulerAngles.y, fov = camera.fieldOfView;
            Player.Do("drag DM_01 300 0");
            Assert.Equal(yaw + 30, camera.transform.localEulerAngles.y, 3);
            Player.Do("scroll 0.1");
            Assert.Equal(fov - 3, camera.fieldOfView, 3);
        }

        // The room's camera turns by itself as the room opens, and stops when the edit panels come out.
        [Fact]
        public void TheCameraTurnsByItselfUntilTheEditPanelsComeOut()
        {
            OpenRoom();
            Transform camera = Player.Find("Main Camera").transform;
            float yaw = camera.localEulerAngles.y;
            Player.Do("wait 1");
            Assert.True(camera.localEulerAngles.y > yaw + 5);

            Player.Do("click Preview_Toggle");
            yaw = camera.localEulerAngles.y;
            Player.Do("wait 1");
            Assert.Equal(yaw, camera.localEulerAngles.y);
        }

        // The job: the options list the areas that can be hidden (the sample's wall picture type, HP); a row hides its
        // area and shows it again.
        [Fact]
        public void OptionsHideAndShowAnArea()
        {
            OpenRoom();
            Player.Do("click Options_Button");
            Player.Do("wait");
            Assert.Equal("挂画", Text("HideAreaItem/Label"));
            Assert.True(Player.Find("HideAreaItem").GetComponent<UIToggle>().value);

            Player.Do("click HideAreaItem");
            Assert.False(Area("QHP_01").gameObject.activeInHierarchy);
            Assert.False(RoomSceneInfo.Read().List.Find(r => r.Area == "QHP/QHP_01").IsShow);
            Thread.Sleep(600);
            Player.Do("click HideAreaItem");
            Assert.True(Area("QHP_01").gameObject.activeInHierarchy);

            Player.Do("drag Bright_Slider -100 0");
            Assert.Equal(0.25f, ShaderUtility.GlobalLightIntensity, 3);
            Player.Do("click Window_Options/Top_Container/Close_Button");
            Assert.False(Shown("Window_Options"));
        }

        // Reset asks first, then gives every area its own material back and forgets the scheme and the undo steps.
        [Fact]
        public void ResetPutsTheRoomBackAfterConfirming()
        {
            OpenRoom();
            Texture roomTexture = Floor.mainTexture;
            Player.Do("click Preview_Toggle");
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Player.Do("click Options_Button");
            Player.Do("click Reset_Button");
            Assert.False(Shown("Window_Options"));
            Assert.Equal("101", PavedWith("DM_01")[0]);

            Player.Do("click Yes_Button");
            Assert.Null(PavedWith("DM_01"));
            Assert.Same(roomTexture, Floor.mainTexture);
            Assert.Empty(RoomSceneInfo.Read().List);
            Assert.Equal(Grey, SpriteColour("Undo_Button"));
        }

        // The job: the home button saves the room's scheme and goes back to Home; the room opened again from its tile
        // is paved, turned and hidden as it was left.
        [Fact]
        public void HomeButtonSavesTheSchemeAndGoesBackHome()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Player.Do("click ToolBox_Button");
            Player.Do("click Rotate_Toggle");
            Player.Do("tap3d DM_01");
            Player.Do("click Options_Button");
            Player.Do("click HideAreaItem");
            Player.Do("click Window_Options/Top_Container/Close_Button");

            Player.Do("click Home_Button");
            Player.Do("wait");
            Assert.True(Shown("Window_Home"));
            Assert.False(Shown("Window_Main"));
            Assert.Equal(0, AppConfig.RoomRoot.childCount);
            Assert.True(File.Exists(AppConfig.ClientRoomSceneDataDirectory + "1.json"));

            TapTile("现代客厅");
            Assert.True(Shown("Window_Main"));
            Assert.Equal("101", PavedWith("DM_01")[0]);
            Assert.Equal(45f, ShaderUtility.GetGlobalRotation(Floor));
            Assert.False(Area("QHP_01").gameObject.activeInHierarchy);
        }
    }

    // The product list of Window_Main: search, favourites and the category picker each refill it.
    public class RoomProductListTests : RoomTest
    {
        [Fact]
        public void SearchFiltersTheTilesAndSaysWhenNothingMatches()
        {
            OpenRoom();
            Player.Do("click Search_Button");
            Player.Do("type Search_Input 橡木");
            Player.Do("wait");
            Assert.Equal(new[] { "橡木纹砖 200x1000" }, TileNames());
            Assert.False(Shown("ProTitle_Button"));

            Player.Do("type Search_Input 大理石");
            Player.Do("wait");
            Assert.Empty(TileNames());
            Assert.Equal(Configuration.Prompts[PromptID.SearchProductNone], Toast());

            Player.Do("click SearchBack_Button");
            Player.Do("wait");
            Assert.Equal(5, TileNames().Length);
            Assert.Equal("", Player.Find("Search_Input").GetComponent<UIInput>().value);
        }

        [Fact]
        public void FavouritesToggleShowsTheFavouriteTilesUntilBack()
        {
            OpenRoom();
            SetFavourites("201");
            Player.Do("click Collect_Toggle");
            Player.Do("wait");
            Assert.Equal(new[] { "白色亮光墙砖 300x600" }, TileNames());
            Assert.False(Shown("ProTitle_Button"));

            Player.Do("click CollectBack_Button");
            Player.Do("wait");
            Assert.Equal(5, TileNames().Length);
            Assert.False(Player.Find("Collect_Toggle").GetComponent<UIToggle>().value);
        }

        [Fact]
        public void ACategoryFromThePickerFiltersTheTilesAndTitlesTheList()
        {
            OpenRoom();
            Player.Do("click ProTitle_Button");
            Player.Do("click ProductSeriesItem");
            Player.Do("wait");
            Assert.Equal(new[] { "莎安娜米黄 800x800", "橡木纹砖 200x1000" }, TileNames());
            Assert.Equal("地砖", Text("ProTitle_Button/Label"));
        }
    }

    // A house opened from its Home tile in the floor-plan category: its plan, where a hotspot opens a room, and where
    // the room's home button comes back to.
    public class HouseTypeJobTests : RoomTest
    {
        // The job: a hotspot opens its room in Window_Main, and the plan and Home hide.
        [Fact]
        public void AHotspotOfTheHousePlanOpensItsRoom()
        {
            OpenHousePlan();
            Assert.Equal("碧桂园 A户型", Text("HouseName_Label"));
            Player.Do("click Hotspot_WS01");
            Player.Do("wait");
            Assert.Equal("WS01", AppConfig.CurrentRoomSceneInstance.code);
            Assert.True(Shown("Window_Main"));
            Assert.False(Shown("Window_HouseType"));
            Assert.False(Shown("Window_Home"));
            Assert.Equal("WS01", AppConfig.RoomSceneMeshRoot.name);
        }

        // From a room opened on the plan, the home button goes back to the plan, not to Home.
        [Fact]
        public void HomeButtonGoesBackToThePlan()
        {
            OpenHousePlan();
            Player.Do("click Hotspot_WS01");
            Player.Do("wait");
            Player.Do("click Home_Button");
            Player.Do("wait");
            Assert.True(Shown("Window_HouseType"));
            Assert.False(Shown("Window_Main"));
            Assert.False(Shown("Window_Home"));
        }

        // A hotspot whose room fails to open (its cached bundle is broken): the loading closes and the plan stays.
        [Fact]
        public void AHotspotWhoseRoomFailsToOpenClosesTheLoading()
        {
            OpenHousePlan();
            File.WriteAllText(AppConfig.RoomAssetDirectory + "ws01_v1.unity3d", "Broken\n");
            Player.Do("click Hotspot_WS01");
            Player.Do("wait");
            Assert.Null(GameUtility.FindChild(Global.UIRoot, "Loading"));
            Assert.True(Shown("Window_HouseType"));
            Assert.False(Shown("Window_Main"));
        }
    }
}

namespace Tests
{
    // A room, or a room of a house, that cannot open; and seam mode, which dims the room while an area's seams are set.
    public class RoomOpenAndSeamTests : RoomTest
    {
        // A hotspot's code that names no room of the house answers with no room.
        [Fact]
        public void AHouseRoomCodeThatNamesNoRoomAnswersNoRoom()
        {
            OpenHome();
            HouseSceneItemModel house = null;
            ModelManager.GetAllHouseScenes(list => house = list[0]);
            Player.Do("wait");
            bool answered = false;
            house.OpenRoomScene("KT99", room => answered = room == null);
            Player.Do("wait");
            Assert.True(answered);
        }

        // A room whose bundle has no part named as its code does not open, and leaves nothing under the room root.
        [Fact]
        public void ARoomWhoseBundleLacksItsCodeLeavesTheRoomRootEmpty()
        {
            OpenHome();
            RoomSceneItemModel room = null;
            ModelManager.GetAllRoomScenes(list => room = list.First(r => r.code == "KT01"));
            Player.Do("wait");
            room.code = "KT99";
            bool answered = false;
            room.Open(go => answered = go == null);
            Player.Do("wait");
            Assert.True(answered);
            Assert.Equal(0, AppConfig.RoomRoot.childCount);
        }

        // A second area tapped before the first one's seam window is closed: closing it brings the light back.
        [Fact]
        public void ClosingTheSeamsOfASecondTappedAreaBringsTheLightBack()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            Player.Do("click ToolBox_Button");
            Player.Do("click Joint_Toggle");
            Player.Do("tap3d DM_01");
            Player.Do("tap3d QM_01");
            Player.Do("click Window_Joint/Close_Button");
            Assert.Equal(0.5f, ShaderUtility.GlobalLightIntensity);
        }

        // With a pave whose product type is not in the store's list, a tap paves nothing, and a tap in seam mode still
        // opens the seam window.
        [Fact]
        public void SeamModeOpensWithAPaveOfAnUnlistedProductType()
        {
            OpenRoom();
            Player.Do("click Preview_Toggle");
            PavingManager.PavingTypeItem.product_type_id = "99";
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Assert.Null(PavedWith("DM_01"));
            Player.Do("click ToolBox_Button");
            Player.Do("click Joint_Toggle");
            Player.Do("tap3d DM_01");
            Assert.True(Shown("Window_Joint"));
        }
    }
}
