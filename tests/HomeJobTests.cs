using System;
using System.IO;
using System.Linq;
using com.sytelor;
using UIFrameWork;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The home browsing job: Window_Home shows the store's title and scenes on SceneItem tiles, searches them by name and
    // opens Window_SceneCategories to switch between rooms and house types. Logged in through the code as WindowLogin
    // does on success, then driven with the player's commands.
    public class HomeJobTests : ServerTest
    {
        static readonly string[] Rooms = { "欧式卧室", "现代客厅" };

        void OpenHome()
        {
            LogIn();
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
            Player.Do("wait");
        }

        // The names on the shown tiles (a room's or a house's Site_Label), in code-point order.
        string[] Tiles()
        {
            return Player.Find("Scenes/Content").GetComponentsInChildren<SceneItem>()
                .Select(tile => tile.GetComponentsInChildren<UILabel>().Single(l => l.name == "Site_Label").text)
                .OrderBy(name => name, StringComparer.Ordinal).ToArray();
        }

        // The labels of a filter group's shown options.
        string[] Options(string group)
        {
            return Player.Find(group + "/Filtrates_Container").GetComponentsInChildren<FiltrateToggle>()
                .Select(option => option.GetComponentInChildren<UILabel>().text).ToArray();
        }

        [Theory]
        [InlineData(1920, 1080)]
        [InlineData(2048, 1536)]
        public void HomeShowsTheStoreTitleAndItsRoomsByName(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
            try
            {
                OpenHome();
                // The sample store's title type 3 is an image with the text.
                Assert.Equal(" 样板展厅", Player.Find("Mix_Title/Mix_Label").GetComponent<UILabel>().text);
                Assert.Equal(Rooms, Tiles());
            }
            finally
            {
                Screen.width = 1920;
                Screen.height = 1080;
            }
        }

        [Theory]
        [InlineData("客厅", new[] { "现代客厅" })]
        [InlineData("书房", new string[0])]  // no match: every tile is hidden
        public void SearchKeepsTheScenesWhoseNameHasTheTextAndCancelShowsAllAgain(string text, string[] found)
        {
            OpenHome();
            Player.Do("type Search_Input " + text);
            Player.Do("wait");
            Assert.Equal(found, Tiles());

            Player.Do("click Cancel_Button");
            Player.Do("wait");
            Assert.Equal("", Player.Find("Search_Input").GetComponent<UIInput>().value);
            Assert.Null(GameObject.Find("Cancel_Button"));
            Assert.Equal(Rooms, Tiles());
        }

        // The title was text when Home opened; Sync brings the store's image+text title, and Home draws it by its type.
        [Fact]
        public void SyncRedrawsTheTitleByItsType()
        {
            LogIn();
            Global.Store.title_type = "1";
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
            Player.Do("wait");
            Assert.NotNull(GameObject.Find("Title_Label"));
            Player.Do("click Sync_Button");
            Player.Do("wait");
            Assert.Null(GameObject.Find("Title_Label"));
            Assert.Equal(" 样板展厅", Player.Find("Mix_Title/Mix_Label").GetComponent<UILabel>().text);
        }

        // Twelve rooms kept from the store's answer, four rows of three: a drag of two rows brings the fourth row into
        // view, and its tiles are filled once the drag ends.
        [Fact]
        public void TilesThatADragBringsIntoViewAreFilledWhenItEnds()
        {
            LogIn();
            string rooms = string.Join(",", Enumerable.Range(10, 12).Select(i => "{\"id\":\"" + i + "\",\"name\":\"房间" + i + "\",\"room_type_id\":\"2\"," +
                "\"style_type_id\":\"2\",\"update_time\":\"0\",\"small_image_name\":\"KT01.jpg\",\"asset_name\":\"KT01.unity3d\",\"version\":\"1\"}"));
            File.WriteAllText(AppConfig.ServerDataDirectory + "RoomSceneResponseModel.json", "{\"list\":[{\"room_list\":[" + rooms + "]}]}");
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
            Player.Do("wait");
            Player.Do("drag Scene_0 0 720");
            Player.Do("wait");
            Assert.Equal(Enumerable.Range(10, 9).Select(i => "房间" + i), Tiles());
        }

        // A room with no thumbnail that a search brings onto a tile which showed another room's picture shows the
        // placeholder.
        [Fact]
        public void ARoomWithoutAThumbnailShowsThePlaceholderOnAReusedTile()
        {
            LogIn();
            string rooms = string.Join(",", new[] { "none.jpg", "KT01.jpg" }.Select((image, i) => "{\"id\":\"" + i + "\",\"name\":\"房间" + i +
                "\",\"room_type_id\":\"2\",\"style_type_id\":\"2\",\"update_time\":\"0\",\"small_image_name\":\"" + image + "\",\"asset_name\":\"KT01.unity3d\",\"version\":\"1\"}"));
            File.WriteAllText(AppConfig.ServerDataDirectory + "RoomSceneResponseModel.json", "{\"list\":[{\"room_list\":[" + rooms + "]}]}");
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
            Player.Do("wait");
            UITexture picture = Player.Find("Scene_0/Scene_Texture").GetComponent<UITexture>();
            Assert.NotEqual(Global.Thumbnail, picture.mainTexture);
            Player.Do("type Search_Input 房间0");
            Player.Do("wait");
            Assert.Equal(new[] { "房间0" }, Tiles());
            Assert.Equal(Global.Thumbnail, picture.mainTexture);
        }

        // Twelve houses in the development's city list: the tiles that a drag brings into view take their houses.
        [Fact]
        public void CityListTilesThatADragBringsIntoViewTakeTheirHouses()
        {
            LogIn();
            string houses = string.Join(",", Enumerable.Range(10, 12).Select(i => "{\"id\":\"" + i + "\",\"name\":\"户型" + i + "\",\"real_estate_id\":\"1\"," +
                "\"house_type_id\":\"2\",\"style_type_id\":\"2\",\"update_time\":\"0\",\"small_image_name\":\"HX01_small.jpg\",\"asset_name\":\"HX01.unity3d\",\"version\":\"1\"}"));
            File.WriteAllText(AppConfig.ServerDataDirectory + "HouseSceneResponseModel.json", "{\"list\":[{\"real_estate_id\":\"1\",\"list\":[" + houses + "]}]}");
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
            Player.Do("wait");
            Player.Do("click Filtrate_Button");
            Player.Do("click Realestate_Toggle");
            Player.Do("wait");
            Player.Do("drag Scene_0 0 720");
            Player.Do("wait");
            Assert.Equal(Enumerable.Range(10, 9).Select(i => "户型" + i), Tiles());
        }

        // After a sync, a house tile tapped to download and dragged at once (which sets the tiles up again while the
        // download runs) follows the house's download: its ring goes and Open shows once the house is in.
        [Fact]
        public void AHouseTileSetUpAgainDuringItsDownloadEndsItsRingWhenTheHouseIsIn()
        {
            OpenHome();
            Player.Do("click Filtrate_Button");
            Player.Do("click HouseType_Toggle");
            Player.Do("wait");
            Player.Do("click Sync_Button");
            Player.Do("wait");
            Player.Do("click Scene_0");
            Player.Do("drag Scene_0 0 10");
            for (int i = 0; i < 50 && WindowHome.Instance.CurHouse.IsDownloading(); i++)
                Player.Do("wait 0.1");
            Player.Do("wait 0.5");
            Assert.Null(GameObject.Find("Loading_Sprite"));
            Assert.NotNull(Player.Find("Scene_0/Open"));
        }

        [Fact]
        public void FiltrateOpensTheCategoriesWhereHouseTypesListTheHouseScenes()
        {
            OpenHome();
            Assert.Null(GameObject.Find("Backgorund"));
            Player.Do("click Filtrate_Button");
            Assert.NotNull(GameObject.Find("Backgorund"));  // the catcher behind the panel that slides in
            Assert.Equal(new[] { "全部", "客厅", "卧室" }, Options("AParent_Toggle"));

            Player.Do("click HouseType_Toggle");
            Player.Do("wait");
            Assert.Equal(new[] { "碧桂园 A户型" }, Tiles());
            Assert.Equal(Configuration.Prompts[PromptID.HouseType], Player.Find("AParent_Toggle/Name_Label").GetComponent<UILabel>().text);
            Assert.Equal(new[] { "全部", "两室一厅" }, Options("AParent_Toggle"));

            Player.Do("click Single_Toggle");
            Player.Do("wait");
            Assert.Equal(Rooms, Tiles());
            Assert.Equal(new[] { "全部", "客厅", "卧室" }, Options("AParent_Toggle"));
        }

        // A download status with no house left after the search gives the empty list.
        [Fact]
        public void NotCachedWithASearchThatLeavesNoHouseEmptiesTheList()
        {
            OpenHome();
            Player.Do("click Filtrate_Button");
            Player.Do("click HouseType_Toggle");
            Player.Do("click NotCached_Button");
            Player.Do("wait");
            Assert.Equal(new[] { "碧桂园 A户型" }, Tiles());
            Player.Do("type Search_Input 别墅");
            Player.Do("wait");
            Assert.Empty(Tiles());
        }

        // Development clears a search first, then lists the cities and the first one's house scenes.
        [Fact]
        public void DevelopmentAfterASearchClearsItAndListsTheCities()
        {
            OpenHome();
            Player.Do("type Search_Input 客厅");
            Player.Do("wait");
            Player.Do("click Filtrate_Button");
            Player.Do("click Realestate_Toggle");
            Player.Do("wait");
            Assert.Equal("", Player.Find("Search_Input").GetComponent<UIInput>().value);
            Assert.Equal(Configuration.Prompts[PromptID.City], Player.Find("AParent_Toggle/Name_Label").GetComponent<UILabel>().text);
            Assert.Equal(new[] { "碧桂园 A户型" }, Tiles());
        }

        // An answer that is not JSON, or is empty, fails only its own request, so the sync still ends. The endpoint
        // list comes from a second backend that sends `key` to itself, where it answers `body`.
        [Theory]
        [InlineData("company_info", "<html>")]
        [InlineData("company_info", "")]
        [InlineData("faq", "<html>")]  // a list that maps itself
        public void SyncEndsWhenAnAnswerIsNotJson(string key, string body)
        {
            OpenHome();
            string server = Environment.GetEnvironmentVariable("APP_SERVER"), list = null;
            ModelInfo.GetInterfaces(kvp => list = LitJson.JsonMapper.ToJson(kvp.Value));
            var relay = Microsoft.AspNetCore.Builder.WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
            relay.Use(next => context =>
            {
                string answer = context.Request.Path.Value.EndsWith("/interfaces") ? list.Replace(server + "/jsonapi/v1/" + key + "\"", relay.Urls.First() + "/jsonapi/v1/" + key + "\"") : body;
                return context.Response.Body.WriteAsync(System.Text.Encoding.UTF8.GetBytes(answer)).AsTask();
            });
            relay.StartAsync().Wait();
            try
            {
                Environment.SetEnvironmentVariable("APP_SERVER", relay.Urls.First());
                Player.Do("click Sync_Button");
                Player.Do("wait 1");
                Player.Do("wait");
                Assert.False(AppConfig.IsSyncing);
                Assert.Null(GameObject.Find("Window_Button"));  // the blocker the sync showed
            }
            finally
            {
                relay.DisposeAsync().AsTask().Wait();
            }
        }

        // With the server out of reach the sync does not start: it says so, and what is cached stays.
        [Fact]
        public void SyncWithTheServerOutOfReachSaysSoAndKeepsTheCache()
        {
            OpenHome();
            Environment.SetEnvironmentVariable("APP_SERVER", "http://127.0.0.1:1");
            Player.Do("click Sync_Button");
            Player.Do("wait 1");
            Player.Do("wait");
            Assert.Equal("无法更新数据，请检查网络连接是否正常...", Player.Find("AlertWithoutTitle/Content").GetComponent<UILabel>().text);
            Assert.True(File.Exists(AppConfig.ServerDataDirectory + "RoomSceneResponseModel.json"));
        }

        [Fact]
        public void SyncWithNoSavedPasswordEndsTheSync()
        {
            OpenHome();
            LoginInfo.Save(new LoginInfo("demo", "", false));
            Player.Do("click Sync_Button");
            Player.Do("wait 1");
            Assert.False(AppConfig.IsSyncing);
        }

        // A room type the store hides is not offered.
        [Fact]
        public void HiddenRoomTypesAreNotOffered()
        {
            LogIn();
            File.WriteAllText(AppConfig.ServerDataDirectory + "RoomTypeResponseModel.json", "{\"list\":[" +
                "{\"id\":\"1\",\"name\":\"全部\",\"code\":\"ALL\",\"order\":\"0\",\"visible\":\"1\"}," +
                "{\"id\":\"4\",\"name\":\"书房\",\"code\":\"SF\",\"order\":\"1\",\"visible\":\"0\"}]}");
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
            Player.Do("wait");
            Player.Do("click Filtrate_Button");
            Assert.Equal(new[] { "全部" }, Options("AParent_Toggle"));
        }
    }
}

namespace Tests
{
    using System.Collections;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;

    // The downloads behind Home's tiles: the queue of DownloadManager and AssetUtility's loads.
    public class HomeDownloadTests : ServerTest
    {
        // Two loads of one picture asked for together, as two tiles of rooms sharing it ask: both get it.
        [Fact]
        public void TwoLoadsOfOnePictureBothGetIt()
        {
            LogIn();
            Texture2D first = null, second = null;
            ModelInfo.GetOfficialResourceDir(kvp =>
            {
                string url = kvp.Value.room_small_image + "/KT01.jpg";
                AssetUtility.LoadImageImmediate(AppConfig.RoomSmallImageDirectory, url, tex => first = tex);
                AssetUtility.LoadImageImmediate(AppConfig.RoomSmallImageDirectory, url, tex => second = tex);
            });
            Player.Do("wait");
            Assert.NotNull(first);
            Assert.NotNull(second);
        }

        // Six downloads run at once: one queued while an earlier one still runs starts without waiting for it.
        [Fact]
        public void AQueuedDownloadStartsWhileAnEarlierOneRuns()
        {
            Player.Start();
            bool done = false, started = false;
            IEnumerator Hold() { while (!done) yield return null; }
            IEnumerator Mark() { started = true; yield break; }
            DownloadManager.Instance.Download(new Task(Hold(), false));
            Player.Do("wait 0.5");
            DownloadManager.Instance.Download(new Task(Mark(), false));
            Player.Do("wait 0.1");
            done = true;
            Assert.True(started);
        }

        // A file the server does not find is asked for once, and the download ends.
        [Fact]
        public void AFileTheServerDoesNotFindIsAskedForOnce()
        {
            WebApplication files = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
            int asked = 0;
            files.MapGet("/{name}", () => { asked++; return Results.NotFound(); });
            files.StartAsync().Wait();
            Player.Start();
            EngineLoop.OnMainThread(() => AssetUtility.DownloadDataAsync(DataDir, files.Urls.First() + "/KT01.jpg", null, () => { }));
            Player.Do("wait");
            files.StopAsync().Wait();
            Assert.Equal(1, asked);
        }
    }
}
