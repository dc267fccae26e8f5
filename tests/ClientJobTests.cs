/*
 * Drives the client window through Player commands and compares what its rows show with what the
 * backend stores. Every test starts from OpenClients; helpers then read rows out of Client_Grid by
 * the names of their children, while ServerClients and ServerTrial ask ModelInfo for fresh data to
 * set beside the screen. Tests that change a client first make one with AddClient, so the seeded
 * clients stay as they are for the other tests. Rows, Names and Label all walk the same active
 * children in the same order, so an index found by name also picks the matching row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.sytelor;
using UIFrameWork;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The client list of the full account, opened as Home's Clients_Button opens it: the list, search, adding,
    // swipe-to-delete, calling and trial codes. The seeded clients 张三 (trial code 100001, the trial account's) and
    // 李四 are only read; clients that a test changes are ones it adds itself.
    public class ClientJobTests : ServerTest
    {
        void OpenClients()
        {
            // LogIn comes first. The login window is closed here by hand before the client window
            // is created.
            LogIn();
            // Past the login the game has closed Window_Login (WindowAd, WindowLogin.UnLoadBackScene).
            WindowManager.Instance.CloseWindow(WindowID.WindowID_Login);
            // The window is created straight away, not through Home. The wait that follows lets it
            // fill its rows before a test reads them.
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Client);
            Player.Do("wait");
        }

        // Fills the new-client form and sends it; the new client's row comes first. Waits out the toast.
        void AddClient(string name, string mobile)
        {
            Player.Do("click AddClient_Button");
            Player.Do("type Name_Input " + name);
            Player.Do("type Mobile_Input " + mobile);
            Player.Do("click Submit_Button");
            Player.Do("wait");
            // The new client must already be row 0 straight after the submit, before the toast is
            // waited out.
            Assert.Equal(name, Label(Rows()[0], "Name_Label"));
            // This waits the success toast out, so a later Popup read sees the next toast rather
            // than this one.
            Player.Do("wait 2");
        }

        List<GameObject> Rows()
        {
            // Only active children of Client_Grid count, so rows that a search filter hides drop
            // out. Order is the grid's child order, which these tests read as newest first.
            return Player.Find("Client_Grid").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.gameObject).ToList();
        }

        /// <summary>
        /// Gives an empty list when no row is active, for example after a search that matches
        /// nothing.
        /// </summary>
        List<string> Names() { return Rows().Select(r => Label(r, "Name_Label")).ToList(); }

        static string Label(GameObject row, string child)
        {
            // The found child must itself carry the UILabel. For Dial_Button, the phone number is
            // therefore read off the button object.
            return GameUtility.FindChild(row.transform, child).GetComponent<UILabel>().text;
        }

        /// <summary>
        /// Uses the sprite's own activeSelf flag, not whether a parent hides it.
        /// </summary>
        static bool Marked(GameObject row) { return GameUtility.FindChild(row.transform, "Mark_Sprite").activeSelf; }

        bool Shown(string name)
        {
            // Player.Find reports a missing object with ArgumentException, which becomes false
            // here. Any other exception still propagates and fails the test.
            try { Player.Find(name); return true; }
            catch (ArgumentException) { return false; }
        }

        /// <summary>
        /// path is a slash-separated name path such as ToastWithoutImage/Content. The text is read
        /// at once, so the call must come while the popup is still open.
        /// </summary>
        string Popup(string path) { return Player.Find(path).GetComponent<UILabel>().text; }

        // The store's clients as the backend now has them.
        List<GuestItemModel> ServerClients()
        {
            List<GuestItemModel> list = null;
            // The callback only assigns list; the wait below lets it run. If no answer arrives by
            // then, list is still null.
            ModelInfo.GetGuest(kvp => list = kvp.Value.list, true);
            Player.Do("wait");
            return list;
        }

        TryoutItemModel ServerTrial(string guestId)
        {
            List<TryoutItemModel> list = null;
            ModelInfo.GetTryout(kvp => list = kvp.Value.list, true);
            Player.Do("wait");
            // Single throws when the guest has no trial record or has more than one, so the test
            // fails here instead of reading a wrong entry.
            return list.Single(t => t.guest_id == guestId);
        }

        [Fact]
        public void TheListShowsEachClientNewestFirstWithTrialCodeAndMark()
        {
            OpenClients();
            List<string> names = Names();
            // Newest first means the seeded client added later sits at the lower index, for
            // example 0 above 1.
            Assert.True(names.IndexOf("李四") < names.IndexOf("张三") && names.IndexOf("张三") >= 0);
            GameObject zhang = Rows()[names.IndexOf("张三")], li = Rows()[names.IndexOf("李四")];
            // The Dial_Button label carries the client's phone number.
            Assert.Equal("13800138000", Label(zhang, "Dial_Button"));
            Assert.Equal("100001", Label(zhang, "ExperienceCode_Label"));
            // The client with a trial shows its code and the mark.
            Assert.True(Marked(zhang));
            // The sprite name's prefix tells the sex: Icon_Men here, Icon_Lady for the other
            // seeded client.
            Assert.StartsWith("Icon_Men", GameUtility.FindChild(zhang.transform, "Client_Sprite").GetComponent<UISprite>().spriteName);
            // A client without a trial shows the dash text where the code would be, and no mark.
            Assert.Equal("——", Label(li, "ExperienceCode_Label"));
            Assert.False(Marked(li));
            Assert.StartsWith("Icon_Lady", GameUtility.FindChild(li.transform, "Client_Sprite").GetComponent<UISprite>().spriteName);
            // The Reminder object is absent while the list has clients.
            Assert.False(Shown("Reminder"));
        }

        [Fact]
        public void SearchMatchesDigitsAgainstPhonesAndTextAgainstNames()
        {
            OpenClients();
            Player.Do("click Search_Button");
            Player.Do("wait 1");
            // After the one-second slide the search container rests at the origin. Closing the
            // search puts it back at (0, 120, 0), as a later test checks.
            Assert.Equal(Vector3.zero, Player.Find("Search_Container").transform.localPosition);
            // Window_Button is shown while searching.
            Assert.True(Shown("Window_Button"));

            // An all-digit query is matched against phones. The first seeded client's 13800138000
            // does not contain 139.
            Player.Do("type Search_Input 139");
            Assert.Equal(new[] { "李四" }, Names());
            // Emptied, the field matches every name.
            for (int i = 0; i < 3; i++) Player.Do("key Backspace");
            Assert.Contains("张三", Names());
            Assert.Contains("李四", Names());
            // Text that is not all digits is matched against names instead.
            Player.Do("type Search_Input 李");
            Assert.Equal(new[] { "李四" }, Names());

            // Nothing found while searching: a toast, not the empty-list reminder.
            Player.Do("type Search_Input zz");
            // No name matches, so no row is active.
            Assert.Empty(Names());
            Assert.Equal("没有找到符合条件的客户", Popup("ToastWithoutImage/Content"));
            Assert.False(Shown("Reminder"));
        }

        // Enter closes the search even before a list has loaded; a load kept with no list finds no one.
        [Fact]
        public void EnterAndSearchWithNoListLoadedRaiseNothingAndFindNoOne()
        {
            // The test passes only if nothing is raised anywhere in the block, from the Return
            // press through the search.
            Assert.Empty(ExceptionsDuring(() =>
            {
                LogIn();
                // The saved guest answer is replaced with an empty JSON object after LogIn and
                // before the window opens, so the window finds no list.
                File.WriteAllText(AppConfig.ServerDataDirectory + "GuestResponseModel.json", "{}");
                WindowManager.Instance.CreatWindow(WindowID.WindowID_Client);
                Player.Do("key Return");
                Player.Do("click Search_Button");
                Player.Do("type Search_Input 李");
                // Even with no list at all, a search ends in the same no-match toast as an empty
                // result.
                Assert.Equal("没有找到符合条件的客户", Popup("ToastWithoutImage/Content"));
            }));
        }

        [Fact]
        public void ClosingTheSearchHidesAddOnlyWhileTheListIsFiltered()
        {
            OpenClients();
            Player.Do("click Search_Button");
            Player.Do("type Search_Input 张");
            // Submitting a non-empty query closes the search and leaves the list filtered. While
            // it is filtered, both Window_Button and AddClient_Button are hidden.
            Player.Do("submit Search_Input");
            Assert.False(Shown("Window_Button"));
            Assert.False(Shown("AddClient_Button"));

            // Real time, not game frames, passes here before Search_Button is clicked again.
            Thread.Sleep(600);
            Player.Do("click Search_Button");
            Player.Do("click Search_Input");
            // One Backspace empties the single-character query, so the list is no longer filtered
            // when Close_Button is clicked and AddClient_Button comes back.
            Player.Do("key Backspace");
            Player.Do("click Close_Button");
            Assert.False(Shown("Window_Button"));
            Assert.True(Shown("AddClient_Button"));
            Player.Do("wait 1");
            // After the slide the container rests 120 above the zero position it has while open.
            Assert.Equal(new Vector3(0, 120, 0), Player.Find("Search_Container").transform.localPosition);
        }

        [Fact]
        public void AddingAClientSendsItsFieldsAndShowsItFirst()
        {
            OpenClients();
            Player.Do("click AddClient_Button");
            Player.Do("type Name_Input 王芳");
            Player.Do("type Mobile_Input 15012340001");
            // The sex chosen here reaches the backend as guest_sex "0", which is checked at the
            // end.
            Player.Do("click Female_Toggle");
            Player.Do("click Submit_Button");
            Player.Do("wait");

            // On success the form closes and the new row comes first.
            Assert.False(Shown("Window_NewClient"));
            Assert.Equal("新建客户成功！", Popup("ToastWithoutImage/Content"));
            GameObject row = Rows()[0];
            Assert.Equal("王芳", Label(row, "Name_Label"));
            Assert.Equal("15012340001", Label(row, "Dial_Button"));
            Assert.StartsWith("Icon_Lady", GameUtility.FindChild(row.transform, "Client_Sprite").GetComponent<UISprite>().spriteName);
            Assert.Equal("——", Label(row, "ExperienceCode_Label"));
            // Single fails on zero or duplicate matches, so a client sent twice would fail here.
            GuestItemModel sent = ServerClients().Single(g => g.guest_name == "王芳");
            Assert.Equal("15012340001", sent.guest_mobile);
            Assert.Equal("0", sent.guest_sex);
        }

        [Fact]
        public void TheFormSendsNothingUntilNameAndA11DigitMobileAreGiven()
        {
            OpenClients();
            Player.Do("click AddClient_Button");
            // Enter sends only when both fields are filled.
            Player.Do("submit Mobile_Input");
            // No toast appears, so Enter with empty fields did not even check them.
            Assert.False(Shown("ToastWithoutImage"));

            // Submit_Button checks the fields and reports the first one missing: the name first,
            // then the mobile.
            Player.Do("click Submit_Button");
            Assert.Equal("客户姓名为空！", Popup("ToastWithoutImage/Content"));
            Player.Do("wait 2");
            Player.Do("type Name_Input 赵六");
            Player.Do("click Submit_Button");
            Assert.Equal("手机号码为空！", Popup("ToastWithoutImage/Content"));
            Player.Do("wait 2");
            // Eleven digits, but the second digit must be 3 to 8.
            Player.Do("type Mobile_Input 12812345678");
            // With both fields now filled, Enter does validate and answers with the format toast.
            Player.Do("submit Mobile_Input");
            Assert.Equal("手机号码格式错误，请重新输入！", Popup("ToastWithoutImage/Content"));
            Player.Do("wait");

            // The form stays open after every refusal, and the backend never got the client.
            Assert.True(Shown("Window_NewClient"));
            Assert.DoesNotContain(ServerClients(), g => g.guest_name == "赵六");
            // The path names the window because the search container has its own Close_Button.
            Player.Do("click Window_NewClient/Close_Button");
            Assert.False(Shown("Window_NewClient"));
            Assert.DoesNotContain("赵六", Names());
        }

        [Fact]
        public void SwipingARowLeftRevealsDeleteWhichRemovesTheClient()
        {
            OpenClients();
            AddClient("孙七", "15012340002");
            // Player's drag takes the first object named ClientItem, which is the row just added.
            // A drag of -250 goes past the 200 needed to open it.
            Player.Do("drag ClientItem -250 0");
            Player.Do("wait 1");
            // The open row settles at -200, however far past that the drag went.
            Assert.Equal(-200f, Rows()[0].transform.localPosition.x);

            // This is the Delete_Button under the first ClientItem, the row that was just opened.
            Player.Do("click ClientItem/Delete_Button");
            Player.Do("wait");
            Assert.DoesNotContain("孙七", Names());
            Assert.Equal("删除客户成功！", Popup("ToastWithoutImage/Content"));
            Assert.DoesNotContain(ServerClients(), g => g.guest_name == "孙七");
        }

        [Fact]
        public void ARowOpensOnlyPast200OneAtATimeAndHorizontalSwipesPauseScrolling()
        {
            OpenClients();
            Transform first = Rows()[0].transform, second = Rows()[1].transform;
            // A drag of -150 stays short of 200, so the row springs back to 0.
            Player.Do("drag ClientItem -150 0");
            Player.Do("wait 1");
            Assert.Equal(0f, first.localPosition.x);

            Player.Do("drag ClientItem -250 0");
            Player.Do("wait 1");
            Assert.Equal(-200f, first.localPosition.x);
            // The player's drag names the first row; the second gets the same UICamera.Drag.
            UICamera.Drag(second.gameObject, new Vector2(-250, 0));
            Player.Do("wait 1");
            // Opening the second row closed the first: only one row is open at a time.
            Assert.Equal(0f, first.localPosition.x);
            Assert.Equal(-200f, second.localPosition.x);

            Player.Do("drag ClientItem -250 0");
            Player.Do("wait 1");
            // A drag to the right closes an open row.
            Player.Do("drag ClientItem 250 0");
            Player.Do("wait 1");
            Assert.Equal(0f, first.localPosition.x);

            Transform list = Player.Find("Client_ScrollView").transform;
            float y = list.localPosition.y;
            // A mostly horizontal drag with 10 of vertical movement leaves the scroll view where
            // it was.
            Player.Do("drag ClientItem -250 10");
            Assert.Equal(y, list.localPosition.y);
            // A purely vertical drag scrolls by its full 80 and opens no row.
            Player.Do("drag ClientItem 0 80");
            Assert.Equal(y + 80, list.localPosition.y);
            Assert.Equal(0f, first.localPosition.x);
        }

        [Fact]
        public void DialingAsksBeforeCallingOnAPhoneAndOnlyShowsTheNumberOnADesktop()
        {
            OpenClients();
            string phone = Label(Rows()[0], "Dial_Button");
            var log = new List<string>();
            // Every log message is kept, so URL openings can be checked through their "OpenURL: "
            // lines.
            Application.LogCallback keep = (text, stack, type) => log.Add(text);
            Application.logMessageReceived += keep;
            // The platform is saved so the finally block can put it back for later tests.
            RuntimePlatform platform = Application.platform;
            try
            {
                Application.platform = RuntimePlatform.Android;
                Player.Do("click ClientItem/Dial_Button");
                Assert.Equal(phone, Popup("ConfirmWithoutTitle/Content"));
                // The phone's confirm box is 500 wide.
                Assert.Equal(500, Player.Find("ConfirmWithoutTitle/Background").GetComponent<UISprite>().width);
                // Nothing is dialled until Yes is clicked, and then the number is opened as a tel:
                // URL.
                Assert.DoesNotContain(log, l => l.StartsWith("OpenURL"));
                Player.Do("click ConfirmWithoutTitle/Yes_Button");
                Assert.Contains("OpenURL: tel:" + phone, log);

                log.Clear();
                // On a desktop an Alert shows the number, and its Yes opens nothing.
                Application.platform = RuntimePlatform.WindowsPlayer;
                Player.Do("click ClientItem/Dial_Button");
                Assert.Equal(phone, Popup("Alert/Content"));
                Player.Do("click Alert/Yes_Button");
                Assert.DoesNotContain(log, l => l.StartsWith("OpenURL"));
            }
            finally
            {
                // Application.platform and logMessageReceived are static, so they are restored
                // even when an assertion throws.
                Application.platform = platform;
                Application.logMessageReceived -= keep;
            }
        }

        [Fact]
        public void InviteSendsATrialCodeAndWithdrawingItIsConfirmedFirst()
        {
            OpenClients();
            AddClient("周八", "15012340003");
            GameObject row = Rows()[0];
            // The guest id is taken from the backend because the trial record is looked up by it.
            string id = ServerClients().Single(g => g.guest_name == "周八").guest_id;

            Player.Do("click ClientItem/Invite_Button");
            Player.Do("wait");
            string code = Label(row, "ExperienceCode_Label");
            // The trial code is exactly six digits.
            Assert.Matches("^[0-9]{6}$", code);
            Assert.True(Marked(row));
            // The alert holds the client's name and the new code. On the backend, tryout_status
            // "1" marks the trial as on.
            Assert.Equal("客户周八体验账号发送成功！\n体验码为：" + code, Popup("AlertWithoutTitle/Content"));
            Assert.Equal("1", ServerTrial(id).tryout_status);
            Player.Do("click AlertWithoutTitle/Yes_Button");

            // On a marked row the button first asks for confirmation. No keeps the mark and status
            // "1".
            Player.Do("click ClientItem/Invite_Button");
            Player.Do("click Confirm/No_Button");
            Player.Do("wait");
            Assert.True(Marked(row));
            Assert.Equal("1", ServerTrial(id).tryout_status);

            Player.Do("click ClientItem/Invite_Button");
            // The title is compared exactly, trailing space included.
            Assert.Equal("关闭体验 ", Popup("Confirm/Title"));
            // Yes withdraws the trial: the mark goes and the status becomes "0".
            Player.Do("click Confirm/Yes_Button");
            Player.Do("wait");
            Assert.False(Marked(row));
            Assert.Equal("0", ServerTrial(id).tryout_status);

            // Inviting again within 24 hours is refused, and the refusal is shown.
            Player.Do("wait 2");
            Player.Do("click ClientItem/Invite_Button");
            Player.Do("wait");
            Assert.Equal("关闭体验权后，24小时之内不得再次向该客户发出体验邀请！", Popup("ToastWithoutImage/Content"));
            Assert.False(Marked(row));
            Assert.Equal("0", ServerTrial(id).tryout_status);
        }

        [Fact]
        public void AFailedInviteSaysSoAndLeavesTheRow()
        {
            OpenClients();
            AddClient("吴九", "15012340004");
            GameObject row = Rows()[0];
            // Removed meanwhile from another device: the row is still shown here.
            ModelInfo.OnDeleteGuest(ServerClients().Single(g => g.guest_name == "吴九").guest_id);
            Player.Do("wait");
            Player.Do("wait 2");

            Player.Do("click ClientItem/Invite_Button");
            Player.Do("wait");
            // The invite fails with a toast, and the row keeps the dash text and stays unmarked.
            Assert.Equal("发送失败！", Popup("ToastWithoutImage/Content"));
            Assert.Equal("——", Label(row, "ExperienceCode_Label"));
            Assert.False(Marked(row));
        }

        // A trial sent while the client list cannot be had leaves the saved list alone, so the list is asked for
        // again rather than read back from the failed answer.
        [Fact]
        public void ATrialSentWhileTheListFailsLeavesTheSavedListAlone()
        {
            OpenClients();
            AddClient("郑十", "15012344404");
            InterfacesResponseModel interfaces = null;
            // The interfaces object is kept, so changing its xguest changes where the following
            // guest requests go until it is put back.
            ModelInfo.GetInterfaces(kvp => interfaces = kvp.Value);
            string xguest = interfaces.xguest;
            interfaces.xguest = xguest.Replace("xguest", "none");  // answered with an error
            // This forced fetch fails; the wait lets the failure come back.
            ModelInfo.GetGuest(null, true);
            Player.Do("wait");
            // The saved guest answer is removed while the address still fails.
            System.IO.File.Delete(AppConfig.ServerDataDirectory + "GuestResponseModel.json");

            Player.Do("click ClientItem/Invite_Button");
            Player.Do("wait");
            // The address is put back before the final fetch.
            interfaces.xguest = xguest;
            List<GuestItemModel> list = null;
            // Unlike ServerClients, this call passes no true. The client added earlier must still
            // be in the list it gets.
            ModelInfo.GetGuest(kvp => list = kvp.Value.list);
            Player.Do("wait");
            Assert.Contains(list, g => g.guest_name == "郑十");
        }
    }
}
