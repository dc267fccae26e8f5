using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading;
using com.sytelor;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using UIFrameWork;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The save, scheme, share and VR windows over an open room. The platform and the gyroscope are static: each test
    // gets them back as they were; the panoramas a test makes are deleted again at its end.
    public abstract class SaveTest : RoomTest
    {
        readonly RuntimePlatform _platform = Application.platform;
        protected readonly List<string> Log = new List<string>();
        List<string> _panoramasBefore;

        protected SaveTest()
        {
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string text, string stack, LogType type) { Log.Add(text); }

        public override void Dispose()
        {
            if (_panoramasBefore != null)
                DeletePanoramas(PanoramaIds().Except(_panoramasBefore));
            Application.logMessageReceived -= OnLog;
            Application.platform = _platform;
            SystemInfo.supportsGyroscope = false;
            base.Dispose();
        }

        // Logs in with that account, opens the living room (a panorama room) from Home and puts its panels out.
        protected void OpenRoomAs(string account, string password)
        {
            LogIn(account, password);
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
            Player.Do("wait");
            DownloadTile("现代客厅");
            TapTile("现代客厅");
            _panoramasBefore = PanoramaIds();
            Player.Do("click Window_Tutorial/Window_Button");
            Player.Do("click Preview_Toggle");
            Player.Do("wait 1");
        }

        protected void PaveFloor()
        {
            Player.Do("tap3d DM_01");
            Player.Do("wait");
        }

        // Waits (at most ten seconds) until the object at that path shows: a capture runs over frames without requests.
        protected void WaitFor(string path)
        {
            for (int i = 0; i < 100 && !Showing(path); i++)
                Player.Do("wait 0.1");
        }

        protected Vector3 BottomPanel { get { return Player.Find("Bottom_Container").transform.localPosition; } }

        // The account's panoramas as the backend now has them.
        protected List<string> PanoramaIds()
        {
            List<string> ids = null;
            ModelInfo.GetPanorama(kvp => ids = (kvp.Value.list ?? new List<PanoramaItemModel>()).Select(p => p.id).ToList(), true);
            Player.Do("wait");
            return ids;
        }

        protected PanoramaItemModel NewPanorama()
        {
            PanoramaItemModel made = null;
            ModelInfo.GetPanorama(kvp => made = kvp.Value.list.Single(p => !_panoramasBefore.Contains(p.id)), true);
            Player.Do("wait");
            return made;
        }

        protected void DeletePanoramas(IEnumerable<string> ids)
        {
            foreach (string id in ids.ToList())
            {
                ModelInfo.OnPanoramaDeleted(id, null);
                Player.Do("wait");
            }
        }

        protected int Unused()
        {
            int count = -1;
            ModelInfo.OnPanoramaUnused(kvp => count = int.Parse(kvp.Value.count));
            Player.Do("wait");
            return count;
        }

        // Takes up every panorama the account has left, as panoramas made before would.
        protected void UseUpPanoramas()
        {
            string face = "data:image/jpg;base64," + Convert.ToBase64String(new Texture2D(2, 2).EncodeToJPG());
            for (int left = Unused(); left > 0; left--)
            {
                ModelInfo.OnPanoramaAdded(new string[0], new string[0], "占位", face, face, face, face, face, face, face, null);
                Player.Do("wait");
            }
        }
    }

    public class SavePanoramaTests : SaveTest
    {
        // The job: a full account names its panorama (a title is offered), the room's six faces go to the backend,
        // which counts it, and the share panel shows the new panorama's QR; on a desktop the browser share opens its
        // page, and the room's panels come back.
        [Fact]
        public void APanoramaOfTheRoomIsNamedMadeAndSharedByItsQR()
        {
            OpenRoomAs("demo", "demo1234");
            PaveFloor();
            int left = Unused();
            Player.Do("click Save_Button");
            Player.Do("wait 1");
            Assert.True(Shown("Window_Save"));
            Assert.Equal(new Vector3(0, -200, 0), BottomPanel);

            Player.Do("click 720_Button");
            Player.Do("wait");
            Assert.True(Showing("Creat_Container"));
            Assert.Contains(Player.Find("Name_Input").GetComponent<UIInput>().value, new[] { "我的家", "理想空间" });
            Player.Do("type Name_Input 客厅方案");
            Player.Do("click Creat_Container/Sure_Button");
            Assert.True(Showing("Creating_Container"));
            WaitFor("Share_Container");
            Player.Do("wait");

            Assert.False(Showing("Save_Container"));
            Assert.Equal("全景已保存", Text("ShareTitle_Label"));
            Assert.Equal(512, Player.Find("QR_Texture").GetComponent<UITexture>().mainTexture.width);
            PanoramaItemModel made = NewPanorama();
            Assert.Equal("客厅方案", made.name);
            Assert.Equal(new[] { "101" }, made.product_ids);
            Assert.Equal(left - 1, Unused());
            Assert.False(Showing("WeChatSession_Button"));

            Player.Do("click Browser_Button");
            Player.Do("wait 1");
            Assert.Contains("OpenURL: " + made.url, Log);
            Assert.False(Shown("Window_Save"));
            Assert.Equal(Vector3.zero, BottomPanel);
        }

        // While the name panel asks, the background does not close the window; an empty name is refused, and cancel
        // goes back to the choices, where the background closes again.
        [Fact]
        public void TheNamePanelRefusesAnEmptyNameAndCancelGoesBack()
        {
            OpenRoomAs("demo", "demo1234");
            Player.Do("click Save_Button");
            Player.Do("click 720_Button");
            Player.Do("wait");
            Player.Do("click Window_Save/Background");
            Assert.True(Shown("Window_Save"));

            Player.Do("type Name_Input");
            Player.Do("key Backspace");
            Player.Do("click Creat_Container/Sure_Button");
            Assert.Equal(Configuration.Prompts[PromptID.EmptyPanoramaName], Toast());
            Assert.True(Showing("Creat_Container"));

            Player.Do("click Creat_Container/Cancel_Button");
            Assert.True(Showing("Select_Container"));
            Thread.Sleep(600);
            Player.Do("click Window_Save/Background");
            Assert.False(Shown("Window_Save"));
        }

        // The limit: a full account with no panorama left is told so and makes none; backing out closes the window,
        // going on opens its panorama list in place of the room.
        [Fact]
        public void AFullAccountWithNoPanoramaLeftMakesNoneAndMayGoToItsList()
        {
            OpenRoomAs("demo", "demo1234");
            UseUpPanoramas();
            List<string> before = PanoramaIds();
            Player.Do("click Save_Button");
            Player.Do("click 720_Button");
            Player.Do("wait");
            Assert.False(Showing("Creat_Container"));
            Assert.Equal(Configuration.Prompts[PromptID.ReminderPanoramaPosFull], Text("ConfirmWithoutTitle/Content"));

            Player.Do("click ConfirmWithoutTitle/No_Button");
            Player.Do("wait 1");
            Assert.False(Shown("Window_Save"));
            Assert.Equal(Vector3.zero, BottomPanel);
            Assert.Equal(before, PanoramaIds());

            Thread.Sleep(600);
            Player.Do("click Save_Button");
            Player.Do("click 720_Button");
            Player.Do("wait");
            Player.Do("click ConfirmWithoutTitle/Yes_Button");
            Player.Do("wait");
            Assert.True(Shown("Window_Panoramas"));
            Assert.Equal(WindowID.WindowID_Main, WindowPanoramas.Instance.LastWindowID);
            Assert.False(Shown("Window_Save"));
            Assert.False(Shown("Window_Main"));
            Assert.False(AppConfig.RoomRoot.gameObject.activeSelf);
            Assert.Equal(before, PanoramaIds());
        }
    }

    public class SaveTrialPanoramaTests : SaveTest
    {
        // The job for a trial account, on a phone: no name is asked, the panorama is made at once under the VR title
        // and shared to WeChat as a link to its page.
        [Fact]
        public void ATrialAccountMakesItsPanoramaAtOnceAndSharesItToWeChat()
        {
            OpenRoomAs("100001", "13800138000");
            DeletePanoramas(PanoramaIds());
            PaveFloor();
            Application.platform = RuntimePlatform.Android;
            Player.Do("click Save_Button");
            Player.Do("click 720_Button");
            Player.Do("wait");
            Assert.False(Showing("Creat_Container"));
            WaitFor("Share_Container");
            Player.Do("wait");

            Assert.Equal(Configuration.Prompts[PromptID.PanoramaCompleted], Text("ShareTitle_Label"));
            PanoramaItemModel made = NewPanorama();
            Assert.Equal(Configuration.Prompts[PromptID.VRPanorama], made.name);
            Assert.False(Showing("Browser_Button"));

            Player.Do("click WeChatSession_Button");
            string share = Assert.Single(Log, l => l.StartsWith("ShareSDK: share to WeChat:"));
            Assert.Contains("\"url\":\"" + made.url + "\"", share);
            Assert.False(Shown("Window_Save"));
        }

        // A trial account's check opens its new panorama in the viewer in place of the room, to come back to it.
        [Fact]
        public void ATrialAccountChecksItsNewPanoramaInTheViewer()
        {
            OpenRoomAs("100001", "13800138000");
            DeletePanoramas(PanoramaIds());
            Player.Do("click Save_Button");
            Player.Do("click 720_Button");
            WaitFor("Share_Container");
            Player.Do("wait");
            Player.Do("click Check_Button");
            Player.Do("wait");
            Assert.True(Shown("Window_Panorama"));
            Assert.Equal(NewPanorama().id, Global.CurrentPanorama.id);
            Assert.Equal(WindowID.WindowID_Main, WindowPanorama.Instance.LastWindowID);
            Assert.False(Shown("Window_Save"));
            Assert.False(Shown("Window_Main"));
            Assert.False(AppConfig.RoomRoot.gameObject.activeSelf);
        }

        // The limit for a trial account: with its panorama made, 720 reminds it; going on anyway makes a new one, which
        // the backend keeps in the old one's place.
        [Fact]
        public void ATrialAccountWithNoPanoramaLeftIsRemindedAndItsNewOneTakesTheOldOnesPlace()
        {
            OpenRoomAs("100001", "13800138000");
            UseUpPanoramas();
            List<string> before = PanoramaIds();
            Player.Do("click Save_Button");
            Player.Do("click 720_Button");
            Player.Do("wait");
            Assert.True(Showing("Reminder_Container"));
            Player.Do("click ReminderCancel_Button");
            Assert.True(Showing("Select_Container"));

            Thread.Sleep(600);
            Player.Do("click 720_Button");
            Player.Do("wait");
            Player.Do("click ReminderSure_Button");
            Assert.True(Showing("Creating_Container"));
            WaitFor("Share_Container");
            Player.Do("wait");
            Assert.Equal(Configuration.Prompts[PromptID.PanoramaCompleted], Text("ShareTitle_Label"));
            List<string> after = PanoramaIds();
            Assert.DoesNotContain(Assert.Single(after), before);
            Assert.Equal(0, Unused());
        }
    }

    public class SchemePreviewTests : SaveTest
    {
        string RowText(Transform card, string label)
        {
            return card.GetComponentsInChildren<UILabel>().First(l => l.name == label).text;
        }

        // The job: the scheme of a paved floor and wall, as pictures and text: the room's screenshot, then a card per
        // area with its pave method and a numbered row per product; the sheet grows by the cards, and back brings the
        // room's panels out again.
        [Fact]
        public void TheSchemeShowsEachPavedAreaWithItsProducts()
        {
            OpenRoomAs("demo", "demo1234");
            PaveFloor();
            Player.Do("click Product2");
            Player.Do("wait");
            Player.Do("tap3d QM_01");
            Player.Do("wait");
            Player.Do("click Save_Button");
            Player.Do("click Teletext_Button");
            Player.Do("wait");
            Assert.False(Shown("Window_Save"));
            Assert.Equal(1920, Player.Find("Scheme_Texture").GetComponent<UITexture>().mainTexture.width);

            Transform[] cards = Player.Find("SchemeParent").GetComponentsInChildren<SchemeDetailItem>().Select(c => c.transform).ToArray();
            Assert.Equal(2, cards.Length);
            Assert.Equal(new[] { "正铺", "墙面直铺" }, cards.Select(c => RowText(c, "PaveInfo_Label")));
            Assert.Equal(new[] { "1", "莎安娜米黄 800x800", "地砖", "800x800", "198" + Configuration.Prompts[PromptID.PriceUnit] },
                new[] { "Num_Label", "Name_Label", "Series_Label", "Size_Label", "Price_Label" }.Select(l => RowText(cards[0], l)));
            Assert.Equal("白色亮光墙砖 300x600", RowText(cards[1], "Name_Label"));
            Assert.Equal(-390f, cards[1].localPosition.y - cards[0].localPosition.y);
            Assert.Equal(20 + 2 * (370 + 20) + 25, Player.Find("Grayground").GetComponent<UISprite>().height);
            Assert.Equal(600 + 825 + 25, Player.Find("Window_SchemePreview/Background").GetComponent<UISprite>().height);

            Player.Do("click Window_SchemePreview/Top_Panel/Back_Button");
            Player.Do("wait 1");
            Assert.False(Shown("Window_SchemePreview"));
            Assert.Equal(Vector3.zero, BottomPanel);
        }

        // Only shown and paved areas get a card: a hidden paved wall picture and a wall only turned are left out.
        [Fact]
        public void HiddenAndUnpavedAreasGetNoCard()
        {
            OpenRoomAs("demo", "demo1234");
            PaveFloor();
            Player.Do("click Product4");
            Player.Do("wait");
            Player.Do("tap3d QHP_01");
            Player.Do("wait");
            Assert.Equal("301", PavedWith("QHP_01")[0]);
            PavingAreaUtility.Show(PavingAreaType.QHP, false);
            Player.Do("click ToolBox_Button");
            Player.Do("click Rotate_Toggle");
            Player.Do("tap3d QM_02");
            Player.Do("wait");
            Assert.Contains(RoomSceneInfo.Read().List, r => r.Area == "QM/QM_02" && r.PavingType == null);

            Player.Do("click Save_Button");
            Player.Do("click Teletext_Button");
            Player.Do("wait");
            SchemeDetailItem card = Assert.Single(Player.Find("SchemeParent").GetComponentsInChildren<SchemeDetailItem>());
            Assert.Equal("101", card.Scheme.ProductList[0].goods_commonid);
        }

        // A room without panorama share (the bedroom) has no save choices and no VR: save shows the scheme at once,
        // its picture cut to 4:3.
        [Fact]
        public void ARoomWithoutPanoramaShareGoesStraightToTheScheme()
        {
            SystemInfo.supportsGyroscope = true;
            OpenHousePlan();
            Player.Do("click Hotspot_WS01");
            Player.Do("wait");
            Assert.False(Showing("VR_Button"));

            Player.Do("click Save_Button");
            Player.Do("wait");
            Assert.False(Shown("Window_Save"));
            Assert.True(Shown("Window_SchemePreview"));
            Texture picture = Player.Find("Scheme_Texture").GetComponent<UITexture>().mainTexture;
            Assert.Equal(new[] { 1439, 1080 }, new[] { picture.width, picture.height });
        }
    }

    // Stands between the app and the backend for one endpoint: keeps the JSON of each request and passes it on.
    sealed class Relay : IDisposable
    {
        readonly WebApplication app = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
        public readonly List<JsonObject> Requests = new List<JsonObject>();

        public Relay(string target)
        {
            app.MapPost("/", async (HttpContext context) =>
            {
                string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
                lock (Requests) Requests.Add(JsonNode.Parse(body).AsObject());
                using (var client = new HttpClient())
                using (HttpResponseMessage answer = await client.PostAsync(target, new StringContent(body)))
                    return Results.Text(await answer.Content.ReadAsStringAsync(), "application/json");
            });
            app.StartAsync().Wait();
        }

        public string Url { get { return app.Urls.First() + "/"; } }

        public void Dispose() { app.StopAsync().Wait(); }
    }

    public class SchemeShareTests : SaveTest
    {
        string Screenshot { get { return AppConfig.ScreenshotDirectory + "Screenshot.jpg"; } }

        int[] ScreenshotSize()
        {
            var image = new Texture2D(2, 2);
            image.LoadImage(File.ReadAllBytes(Screenshot));
            return new[] { image.width, image.height };
        }

        // On a phone (it becomes one once the floor is paved: the player's taps are a desktop's mouse).
        void OpenScheme()
        {
            OpenRoomAs("demo", "demo1234");
            PaveFloor();
            Application.platform = RuntimePlatform.Android;
            Player.Do("click Save_Button");
            Player.Do("click Teletext_Button");
            Player.Do("wait");
        }

        // The job, on a phone: shared to a WeChat friend, the scheme's picture is captured without the top bar and
        // handed to ShareSDK, the sheet closes, and the share is recorded with the backend with the room and its
        // products.
        [Fact]
        public void ASchemeSharedToWeChatIsCapturedSentAndRecorded()
        {
            OpenScheme();
            string record = null;
            ModelInfo.GetInterfaces(kvp => record = kvp.Value.record_scheme_share);
            using (var relay = new Relay(record))
            {
                ModelInfo.GetInterfaces(kvp => kvp.Value.record_scheme_share = relay.Url);
                Player.Do("click Share_Button");
                Player.Do("wait 0.5");
                Assert.True(Showing("Album_Button") && Showing("QQ_Button") && Showing("WeChatTimeline_Button"));

                Player.Do("click WeChatSession_Button");
                Player.Do("wait 0.5");
                Player.Do("wait");
                string share = Assert.Single(Log, l => l.StartsWith("ShareSDK: share to WeChat:"));
                Assert.Contains(Screenshot.Replace("\\", "\\\\"), share);
                Assert.Equal(new[] { 960, 540 }, ScreenshotSize());
                Assert.False(Shown("Window_Share"));
                Assert.True(Showing("Top_Panel"));

                JsonObject sent = Assert.Single(relay.Requests);
                Assert.Equal("1", (string)sent["scene_id"]);
                Assert.Equal("wechat_friends", (string)sent["scheme_share"]);
                Assert.Equal("101", (string)sent["product_ids"]);
            }
        }

        // HD doubles the picture, details take the area cards too; the two are one at a time. Saved to the album on a
        // phone the picture goes to the gallery.
        [Fact]
        public void HDAndDetailsAreOneAtATimeAndChooseTheCapture()
        {
            OpenScheme();
            Player.Do("click Share_Button");
            Player.Do("click HighDefinition_Toggle");
            Player.Do("click Album_Button");
            Player.Do("wait 0.5");
            Assert.Equal(new[] { 1920, 1080 }, ScreenshotSize());
            Assert.Contains(Directory.GetFiles(AppConfig.ScreenshotDirectory), f => f != Screenshot);

            Thread.Sleep(600);
            Player.Do("click Share_Button");
            Player.Do("click HighDefinition_Toggle");
            Player.Do("click Detail_Toggle");
            Player.Do("click Album_Button");
            Player.Do("wait 0.5");
            int gray = Player.Find("Grayground").GetComponent<UISprite>().height;
            Assert.Equal(new[] { 960, 540 + 20 + gray }, ScreenshotSize());
        }

        // On a desktop the sheet offers the album only; cancel slides it away and closes it.
        [Fact]
        public void OnADesktopTheSheetOffersTheAlbumOnlyAndCancelCloses()
        {
            OpenRoomAs("demo", "demo1234");
            Player.Do("click Save_Button");
            Player.Do("click Teletext_Button");
            Player.Do("click Share_Button");
            Assert.True(Showing("Album_Button"));
            Assert.False(Showing("WeChatSession_Button") || Showing("WeChatTimeline_Button") || Showing("QQ_Button"));
            Player.Do("click Window_Share/SharePage/Cancel_Button");
            Player.Do("wait 0.5");
            Assert.False(Shown("Window_Share"));
            Assert.True(Shown("Window_SchemePreview"));
        }
    }

    public class VRTests : SaveTest
    {
        // The job: on a phone with a gyroscope, VR hides the room window and splits the view into two eyes; back
        // joins them again and shows the room window.
        [Fact]
        public void VRSplitsTheViewUntilBack()
        {
            SystemInfo.supportsGyroscope = true;
            Application.platform = RuntimePlatform.Android;
            OpenRoomAs("demo", "demo1234");
            Camera eye = Camera.main;
            Rect whole = eye.rect;
            Player.Do("click VR_Button");
            Assert.False(Shown("Window_Main"));
            Assert.True(Shown("Window_VR"));
            Assert.Equal(new Rect(0f, 0f, 0.5f, 1f), eye.rect);
            Assert.NotNull(eye.transform.Find("Main Camera Right"));

            Player.Do("click Window_VR/Back_Button");
            Player.Do("wait");
            Assert.False(Shown("Window_VR"));
            Assert.True(Shown("Window_Main"));
            Assert.Equal(whole, eye.rect);
            Assert.Null(eye.transform.Find("Main Camera Right"));
        }

        // Without a gyroscope there is no VR button.
        [Fact]
        public void WithoutAGyroscopeThereIsNoVR()
        {
            OpenRoomAs("demo", "demo1234");
            Assert.False(GameUtility.FindChild(Player.Find("Window_Main").transform, "VR_Button").activeSelf);
        }
    }

    // The effect pictures of the product page, in a carousel over it.
    public class DisplayTests : ProductsTest
    {
        void OpenProduct()
        {
            OpenCentre();
            Player.Do("click Product0");
            Player.Do("wait");
        }

        // The job: the effect picture opens the carousel with the product's picture; close goes back to the page.
        [Fact]
        public void TheEffectPictureOpensTheCarouselAndCloseGoesBack()
        {
            OpenProduct();
            Player.Do("click Effect_Texture");
            Player.Do("wait");
            UITexture poster = Assert.Single(Player.Find("Poster_Parent").GetComponentsInChildren<UITexture>());
            Assert.Equal(8, poster.mainTexture.width);
            Assert.Empty(Player.Find("Points_Panel").GetComponentsInChildren<UISprite>());

            Player.Do("click Window_Display/Close_Button");
            Assert.False(Shown("Window_Display"));
            Assert.True(Shown("Window_Product"));
        }

        // Several pictures get a dot each, the first lit; swiping to the next picture lights its dot. The sample
        // products have one picture each, so this product is given a second.
        [Fact]
        public void SeveralPicturesGetDotsThatFollowTheSwipe()
        {
            OpenProduct();
            List<string> cases = WindowProduct.Instance.Product.case_list;
            cases.Add(cases[0].Replace("case1", "case2"));
            Player.Do("click Effect_Texture");
            Player.Do("wait");
            Assert.Equal(2, Player.Find("Poster_Parent").GetComponentsInChildren<UITexture>().Length);
            Color lit = new Color32(255, 119, 1, 255), grey = new Color32(209, 209, 209, 255);
            UISprite[] dots = Player.Find("Points_Panel").GetComponentsInChildren<UISprite>();
            Assert.Equal(new[] { lit, grey }, dots.Select(d => d.color));

            Player.Do("drag Poster_Parent/1 -1200 0");
            Assert.Equal(new[] { grey, lit }, dots.Select(d => d.color));
        }
    }
}
