using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using com.sytelor;
using UIFrameWork;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The start-up and login job played through the UI (Window_Login, Window_Ad), and the rules it rests on.
    public class StartLoginTests : ServerTest
    {
        static bool Shown(string name)
        {
            return GameObject.Find(name) != null;
        }

        string AlertText()
        {
            return Player.Find("AlertWithoutTitle/Content").GetComponent<UILabel>().text;
        }

        void LogIn(string account, string password, bool keepPassword = false)
        {
            if (account != "") Player.Do("type Account_Input " + account);
            if (password != "") Player.Do("type Password_Input " + password);
            if (keepPassword) Player.Do("click Remember_Toggle");
            Player.Do("click Login_Button");
            Player.Do("wait");
        }

        // A new start of the app on the same APP_DATA.
        void Restart()
        {
            EngineLoop.Reset();
            ModelInfo.Clear();
            Player.Start();
            Player.Do("wait");
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FreshStartShowsLoginAndLoggingInShowsTheStorePosterThenHome(bool skip)
        {
            Player.Start();
            Player.Do("wait");
            Assert.True(Shown("Window_Login"));
            Assert.True(Shown("LoginBackground"));
            Assert.False(Shown("Loading"));

            LogIn("demo", "demo1234");
            Assert.False(Shown("Window_Login"));
            Assert.False(Shown("LoginBackground"));
            Assert.False(Shown("Loading"));
            Assert.Equal(1f, Player.Find("Window_Ad").GetComponent<UIPanel>().alpha);
            Texture poster = Player.Find("Poster_Grid/0").GetComponent<UITexture>().mainTexture;
            Assert.Equal(new[] { 16, 9 }, new[] { poster.width, poster.height });  // the store's wide-screen poster
            string prompt = Configuration.Prompts[PromptID.Skip];
            Assert.Equal(prompt + "5", Player.Find("Timer_Label").GetComponent<UILabel>().text);
            Player.Do("wait 1");
            Assert.Equal(prompt + "4", Player.Find("Timer_Label").GetComponent<UILabel>().text);

            Player.Do(skip ? "click Timer_Button" : "wait 5");
            Assert.True(Shown("Window_Home"));
            Assert.False(Shown("Window_Ad"));
        }

        [Fact]
        public void EmptyAccountOrPasswordShowsTheMissingAlertAndSendsNothing()
        {
            Player.Start();
            Player.Do("wait");
            LogIn("", "demo1234");
            Assert.Equal(Configuration.Prompts[PromptID.LoginInfoMissing], AlertText());
            Assert.Equal(0, EngineLoop.Pending);
            Assert.False(AppConfig.IsLogined);
            Assert.True(Shown("Window_Login"));
        }

        [Fact]
        public void WrongPasswordShowsTheServerMessageAndLeavesTheFormForAnotherTry()
        {
            Player.Start();
            Player.Do("wait");
            LogIn("demo", "wrong");
            Assert.Equal("账号或密码不正确", AlertText());
            Assert.True(Shown("Window_Login"));
            Assert.False(Shown("Window_Ad"));
            Assert.Null(LoginInfo.Read());

            Player.Do("click Yes_Button");
            Thread.Sleep(600);
            LogIn("", "demo1234");
            Assert.True(Shown("Window_Ad"));
        }

        // The next start fills the form from the saved record: the account always, the password and the
        // toggle only when it was kept (a kept password logs in by itself unless the user logged out).
        [Theory]
        [InlineData(false, "", false)]
        [InlineData(true, "demo1234", true)]
        public void NextStartAfterLogoutPrefillsTheAccountAndAKeptPassword(bool keepPassword, string password, bool toggle)
        {
            Player.Start();
            Player.Do("wait");
            LogIn("demo", "demo1234", keepPassword);
            ModelManager.OnLogout(false);  // as More's Exit_Button does
            Player.Do("wait");
            Restart();
            Assert.Equal("demo", Player.Find("Account_Input").GetComponent<UIInput>().value);
            Assert.Equal(password, Player.Find("Password_Input").GetComponent<UIInput>().value);
            Assert.Equal(toggle, Player.Find("Remember_Toggle").GetComponent<UIToggle>().value);
        }

        [Fact]
        public void KeptPasswordWithoutLogoutLogsInByItselfOnTheNextStart()
        {
            Player.Start();
            Player.Do("wait");
            LogIn("demo", "demo1234", true);
            Restart();
            Assert.False(Shown("Window_Login"));
            Assert.Equal(1f, Player.Find("Window_Ad").GetComponent<UIPanel>().alpha);
        }

        // The mall link opens its page; the consult phone asks in a wide box on a phone and calls once confirmed.
        [Fact]
        public void MallButtonOpensTheMallAndConsultButtonAsksBeforeCallingOnAPhone()
        {
            var log = new List<string>();
            Application.LogCallback keep = (text, stack, type) => log.Add(text);
            Application.logMessageReceived += keep;
            RuntimePlatform platform = Application.platform;
            try
            {
                Player.Start();
                Player.Do("wait");
                Player.Do("click Mall_Button");
                Assert.Contains("OpenURL: http://mall.example/", log);

                Application.platform = RuntimePlatform.Android;
                Player.Do("click Consult_Button");
                Assert.Equal("0000-00000000", Player.Find("ConfirmWithoutTitle/Content").GetComponent<UILabel>().text);
                Assert.Equal(500, Player.Find("ConfirmWithoutTitle/Background").GetComponent<UISprite>().width);
                Player.Do("click ConfirmWithoutTitle/Yes_Button");
                Assert.Contains("OpenURL: tel:0000-00000000", log);
            }
            finally
            {
                Application.platform = platform;
                Application.logMessageReceived -= keep;
            }
        }

        // Logging out with a saved session the server does not know (its token changed here) is answered 40303: the
        // app says the login has expired and its button ends at the login screen.
        [Fact]
        public void LogoutWithAnUnknownTokenSaysTheLoginExpiredAndEndsAtLogin()
        {
            Player.Start();
            Player.Do("wait");
            LogIn("demo", "demo1234", true);
            string saved = AppConfig.ServerDataDirectory + "TokenResponseModel.json";
            File.WriteAllText(saved, Regex.Replace(File.ReadAllText(saved), "\"access_token\"\\s*:\\s*\"\\w+\"", "\"access_token\": \"unknown\""));
            Restart();
            Player.Do("click Timer_Button");
            Player.Do("click ShowMore_Button");
            Player.Do("click More_Button");
            Player.Do("wait");
            Player.Do("click Exit_Button");
            Player.Do("click Yes_Button");
            Player.Do("wait");
            Assert.Equal("您的登录信息已失效，请重新登录！", AlertText());
            Player.Do("click Yes_Button");
            Player.Do("wait");
            Assert.True(Shown("Window_Login"));
            Assert.False(Shown("Window_Home"));
        }

        // A kept password that the server no longer takes, with no cached answers left (as a sync clears them): the
        // next start says so and shows the login screen in place of the splash, and logging in there goes on as usual.
        [Fact]
        public void RejectedAutoLoginShowsTheLoginScreenWhereLoggingInGoesOn()
        {
            Player.Start();
            Player.Do("wait");
            LogIn("demo", "demo1234", true);
            LoginInfo.Save(new LoginInfo("demo", "changed", true));
            Directory.Delete(AppConfig.ServerDataDirectory, true);
            Restart();
            Assert.Equal("账号或密码不正确", AlertText());
            Assert.True(Shown("Window_Login"));
            Assert.False(Shown("Loading"));

            Player.Do("click Yes_Button");
            LogIn("", "demo1234");
            Assert.False(Shown("Window_Login"));
            Assert.Equal(1f, Player.Find("Window_Ad").GetComponent<UIPanel>().alpha);
        }

        // The sample store has one poster, so this store is made by hand: one slot and one dot per poster, the
        // first dot lit; a poster that fails to load shows the thumbnail; swiping to the next poster lights its dot.
        [Fact]
        public void SeveralPostersGetDotsThatFollowTheSwipe()
        {
            Player.Start();
            Player.Do("wait");
            string files = System.Environment.GetEnvironmentVariable("APP_SERVER") + "/files/store/";
            Global.Store = new StoreInfoResponseModel { posters = new List<string> { files + "logo.png", files + "title.png", files + "missing.png" } };
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Ad);
            Player.Do("wait");
            // Slots fill in the order the posters arrive, so the failed one may be in any slot.
            Assert.Single(Player.Find("Poster_Grid").GetComponentsInChildren<UITexture>(), t => t.mainTexture == Global.Thumbnail);
            Color lit = new Color32(255, 119, 1, 255), grey = new Color32(209, 209, 209, 255);
            var dots = Player.Find("Points").GetComponentsInChildren<UISprite>();
            Assert.Equal(new[] { lit, grey, grey }, System.Array.ConvertAll(dots, d => d.color));

            Player.Do("drag Poster_Grid/1 -150 0");
            Assert.Equal(new[] { grey, lit, grey }, System.Array.ConvertAll(dots, d => d.color));
        }

        // More posters than the window's five slots: five fill the slots, with a dot each, and the window shows.
        [Fact]
        public void MorePostersThanSlotsFillTheSlotsAndTheWindowShows()
        {
            Player.Start();
            Player.Do("wait");
            string files = System.Environment.GetEnvironmentVariable("APP_SERVER") + "/files/store/";
            Global.Store = new StoreInfoResponseModel { posters = new List<string> { "logo.png", "title.png", "a.png", "b.png", "c.png", "d.png" }.ConvertAll(f => files + f) };
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Ad);
            Player.Do("wait");
            Assert.Equal(1f, Player.Find("Window_Ad").GetComponent<UIPanel>().alpha);
            Assert.Equal(5, Player.Find("Points").GetComponentsInChildren<UISprite>().Length);
        }
    }
}
