/*
 * Checks the More window in both layouts. OpenMore logs in at the given resolution and creates
 * Home, then More; OpenNarrowMore uses 2048x1536 so the narrow layout with its side pane appears.
 * Tests follow windows through Shown, full screen through Screen and Logs lines, and log-out
 * through AppConfig.IsLogined. Switching the platform to Android and reopening More checks the
 * phone layout.
 */
using System.Threading;
using com.sytelor;
using UIFrameWork;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The More window, opened as Home's More_Button opens it: WidthWindowMore on a 16:9 screen, NarrowWindowMore
    // with its pane (calculator, about, language) on a 4:3 one.
    public class MoreJobTests : MoreWindowsTest
    {
        void OpenMore(int width = 1920, int height = 1080)
        {
            StartLoggedIn(width, height);
            // Home is created before More, as when More is opened from Home.
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
            WindowManager.Instance.CreatWindow(WindowID.WindowID_More);
            Player.Do("wait");
        }

        void OpenNarrowMore()
        {
            OpenMore(2048, 1536);
        }

        [Fact]
        public void WideMoreShowsTheAccountAndLeadsToCalculatorAndAbout()
        {
            OpenMore();
            Assert.Equal("demo", Text("Account_Label"));
            Player.Do("click Calculator_Button");
            Assert.True(Shown("Window_Calculator"));
            // Each sub-window replaces More, and its Back brings More back.
            Assert.False(Shown("Window_More"));
            Player.Do("click Window_Calculator/Back_Button");
            Assert.True(Shown("Window_More"));
            Assert.False(Shown("Window_Calculator"));
            Player.Do("click About_Button");
            Assert.True(Shown("Window_About"));
            Assert.False(Shown("Window_More"));
            Player.Do("click Window_About/Back_Button");
            Assert.True(Shown("Window_More"));
            Assert.False(Shown("Window_About"));
            Player.Do("click Window_More/Back_Button");
            Assert.False(Shown("Window_More"));
        }

        [Fact]
        public void WideFullScreenSwitchGoesBothWaysByClickOrEscape()
        {
            OpenMore();
            Player.Do("click Full_Toggle");
            Assert.True(Screen.fullScreen);
            // The toggle's colour tween runs after the switch.
            Assert.True(Player.Find("Full_Toggle").GetComponent<TweenColor>().enabled);
            // Real time passes here before the second click on the same toggle.
            Thread.Sleep(600);
            Player.Do("click Full_Toggle");
            Assert.False(Screen.fullScreen);
            // The windowed size keeps the screen's ratio with the height 120 less: 1080 - 120 =
            // 960, and 960 × 16/9 ≈ 1706.
            Assert.Contains("Screen: 1706x960 windowed", Logs);
            Player.Do("key Escape");
            // Escape switches back to full screen at the full 1920 width.
            Assert.True(Screen.fullScreen);
            Assert.Equal(1920, Screen.width);
        }

        [Fact]
        public void WideLogOutRunsOnlyOnceConfirmed()
        {
            OpenMore();
            Player.Do("click Exit_Button");
            Assert.Equal("退出后将不能使用离线登录功能。", Text("ConfirmWithoutTitle/Content"));
            Player.Do("click No_Button");
            Player.Do("wait");
            // No keeps the account logged in and More open.
            Assert.True(AppConfig.IsLogined);
            Assert.True(Shown("Window_More"));
            Thread.Sleep(600);
            Player.Do("click Exit_Button");
            Player.Do("click Yes_Button");
            Player.Do("wait");
            Assert.False(AppConfig.IsLogined);
            Assert.False(Shown("Window_More"));
        }

        // A toast closed early and an update download's progress bar, refused while the log-out confirm is open,
        // leave the confirm as it is: its text stays, it stays open past the toast's time, and its Yes logs out.
        [Fact]
        public void WideLogOutConfirmOutlivesAnEarlierToastAndADownloadsProgress()
        {
            OpenMore();
            PopupsManager.ShowToastShortTime("已保存");
            // The toast is closed before its time runs out.
            PopupsManager.Close();
            Player.Do("click Exit_Button");
            bool done = false;
            PopupsManager.ShowProgerssBar("正在下载", "请稍候...", 0.5f);
            // done turns true only if this bar's callback runs, and the assertion shows it never
            // did.
            PopupsManager.ShowProgerssBar("正在下载", "请稍候...", 1f, () => done = true);
            PopupsManager.ShowProgerssBarWithoutText(1f);
            Player.Do("wait 2.5");
            Assert.False(done);
            Assert.Equal("退出后将不能使用离线登录功能。", Text("ConfirmWithoutTitle/Content"));
            Player.Do("click Yes_Button");
            Player.Do("wait");
            Assert.False(AppConfig.IsLogined);
        }

        [Fact]
        public void WideQuitQuitsOnADesktopAndAPhoneHasNoQuitOrFullScreen()
        {
            OpenMore();
            Player.Do("click Quit_Button");
            // Quitting shows up as an "Application.Quit" log line.
            Assert.Contains("Application.Quit", Logs);
            Player.Do("click Window_More/Back_Button");

            // More is reopened after the switch to Android, so it is built for a phone.
            Application.platform = RuntimePlatform.Android;
            WindowManager.Instance.CreatWindow(WindowID.WindowID_More);
            Player.Do("wait");
            Assert.False(Shown("Quit_Button"));
            Assert.False(Shown("Full_Row"));
            // Without the Quit and full-screen rows, the button container is 244 high.
            Assert.Equal(244, Player.Find("Buttons_Container").GetComponent<UISprite>().height);
        }

        [Fact]
        public void WideLanguageButtonsSwitchTheLanguageAndResync()
        {
            OpenMore();
            Assert.True(Shown("Chinese_Mark"));
            Assert.False(Shown("English_Mark"));
            Player.Do("click English_Button");
            // The language is switched and also saved in the login record.
            Assert.Equal("English", Lean.LeanLocalization.CurrentLanguage);
            Assert.Equal("English", LoginInfo.Read().Language);
            Assert.True(Shown("English_Mark"));
            Assert.False(Shown("Chinese_Mark"));
            // The loading popup stays until the sync has refreshed Home.
            Assert.NotNull(GameUtility.FindChild(Global.UIRoot, "Loading"));
            Player.Do("wait");
            Assert.Null(GameUtility.FindChild(Global.UIRoot, "Loading"));
        }

        [Fact]
        public void AboutShowsTheVersionAndCallsOrOpensItsLabels()
        {
            OpenMore();
            Player.Do("click About_Button");
            Assert.Equal(Application.version, Text("Version_Label"));
            Player.Do("click Window_About/Consult_Button");
            // The Consult label's text is shown in an Alert, the way a desktop shows a number.
            Assert.Equal(Text("Window_About/Consult_Button/Label"), Text("Alert/Content"));
            Player.Do("click Officia_Button");
            // The Officia label's text is opened as a URL.
            Assert.Contains("OpenURL: " + Text("Officia_Button/Label"), Logs);
        }

        [Fact]
        public void NarrowMoreSwitchesItsPaneWithTheTogglesAndBackClosesBoth()
        {
            OpenNarrowMore();
            Assert.Equal("demo", Text("Account_Label"));
            // The narrow layout opens with the calculator pane already shown.
            Assert.True(Shown("Window_Calculator"));
            Player.Do("click About_Toggle");
            Assert.True(Shown("Window_About"));
            Assert.False(Shown("Window_Calculator"));
            Player.Do("click Language_Toggle");
            Assert.True(Shown("Window_Language"));
            Assert.False(Shown("Window_About"));
            Player.Do("click Calculator_Toggle");
            Assert.True(Shown("Window_Calculator"));
            Assert.False(Shown("Window_Language"));
            // Back closes More and its pane together.
            Player.Do("click Window_More/Back_Button");
            Assert.False(Shown("Window_More"));
            Assert.False(Shown("Window_Calculator"));
        }

        [Fact]
        public void NarrowFullScreenSwitchGoesBothWaysByClickOrEscape()
        {
            OpenNarrowMore();
            Player.Do("key Escape");
            Assert.True(Screen.fullScreen);
            // The narrow layout starts windowed, and Escape makes it full screen at 2048x1536.
            Assert.Contains("Screen: 2048x1536 full screen", Logs);
            Player.Do("click Full_Toggle");
            Assert.False(Screen.fullScreen);
            // The same rule as the wide case applies: 1536 - 120 = 1416, and 1416 × 4/3 = 1888.
            Assert.Contains("Screen: 1888x1416 windowed", Logs);
        }

        [Fact]
        public void NarrowLogOutClosesMoreAndItsPane()
        {
            OpenNarrowMore();
            Player.Do("click Exit_Button");
            Player.Do("click Yes_Button");
            Player.Do("wait");
            Assert.False(AppConfig.IsLogined);
            Assert.False(Shown("Window_More"));
            // Logging out closes the pane together with More.
            Assert.False(Shown("Window_Calculator"));
        }

        [Fact]
        public void NarrowQuitQuitsOnADesktopAndAPhoneHasNoQuitOrFullScreen()
        {
            OpenNarrowMore();
            Player.Do("click Quit_Button");
            Assert.Contains("Application.Quit", Logs);
            Player.Do("click Window_More/Back_Button");

            Application.platform = RuntimePlatform.Android;
            WindowManager.Instance.CreatWindow(WindowID.WindowID_More);
            Player.Do("wait");
            Assert.False(Shown("Quit_Button"));
            Assert.False(Shown("Full_Row"));
        }

        [Fact]
        public void NarrowLanguagePaneSwitchesTheLanguageAndResyncs()
        {
            OpenNarrowMore();
            Player.Do("click Language_Toggle");
            // Chinese is marked before the switch.
            Assert.True(Shown("Chinese_Mark"));
            Player.Do("click English_Button");
            Assert.Equal("English", Lean.LeanLocalization.CurrentLanguage);
            Assert.Equal("English", LoginInfo.Read().Language);
            Assert.True(Shown("English_Mark"));
            Assert.False(Shown("Chinese_Mark"));
            // The loading popup stays until the sync has refreshed Home.
            Assert.NotNull(GameUtility.FindChild(Global.UIRoot, "Loading"));
            Player.Do("wait");
            Assert.Null(GameUtility.FindChild(Global.UIRoot, "Loading"));
        }
    }
}
