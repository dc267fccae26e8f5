/*
 * Checks the store card against the store data in Global.Store, opening the card directly through
 * WindowManager. URL openings are checked through "OpenURL: " lines in Logs. Each test sets
 * Global.Store or the platform before OpenMerchant, so the card opens with those values.
 */
using com.sytelor;
using UIFrameWork;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The store card, opened as Home's Merchant_Button opens it.
    public class MerchantJobTests : MoreWindowsTest
    {
        void OpenMerchant()
        {
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Merchant);
            Player.Do("wait");
        }

        [Fact]
        public void StoreCardShowsTheStoreOpensItsWebsiteAndGoesBack()
        {
            StartLoggedIn();
            OpenMerchant();
            // The name label wraps the store name in bold markup.
            Assert.Equal("[b]样板展厅[/b]", Text("StroeName_Label"));
            Assert.Equal("广州市天河区示例路1号", Text("Address_Label"));
            Assert.Equal("瓷砖与陶瓷产品的线下体验展厅。", Text("Summary_Label"));
            Assert.Equal(16, Player.Find("Logo_Texture").GetComponent<UITexture>().mainTexture.width);
            // The QR code decodes to the store's website address, the same one Mall_Button opens.
            Assert.Equal("http://showroom.example/", Scan((Texture2D)Player.Find("QR_Texture").GetComponent<UITexture>().mainTexture));

            Player.Do("click Window_Merchant/Mall_Button");
            Assert.Contains("OpenURL: http://showroom.example/", Logs);
            // On a desktop the number is shown, not called.
            Player.Do("click Dial_Button");
            Assert.Equal("020-00000000", Text("Alert/Content"));

            Player.Do("click Window_Merchant/Back_Button");
            Assert.False(Shown("Window_Merchant"));
        }

        [Fact]
        public void WithoutACachedStoreTheCardFetchesItAndKeepsIt()
        {
            StartLoggedIn();
            // With the cached store cleared, opening the card fetches the store and saves it back
            // into Global.Store.
            Global.Store = null;
            OpenMerchant();
            Assert.Equal("[b]样板展厅[/b]", Text("StroeName_Label"));
            Assert.Equal("样板展厅", Global.Store.name);
        }

        [Fact]
        public void StoreWithoutWebsiteOrPhoneHidesTheMallLinkAndSaysSoOnDial()
        {
            StartLoggedIn();
            Global.Store.website_url = "";
            Global.Store.contact = "";
            OpenMerchant();
            // Mall_Button's own active flag is off when website_url is empty.
            Assert.False(GameUtility.FindChild(Player.Find("Window_Merchant").transform, "Mall_Button").activeSelf);
            Player.Do("click Dial_Button");
            // An empty contact gives this toast instead of a number, and nothing is opened.
            Assert.Equal("该商家暂未提供联系方式。", Text("ToastWithoutImage/Content"));
            Assert.DoesNotContain(Logs, l => l.StartsWith("OpenURL"));
        }

        [Fact]
        public void OnAPhoneDialAsksInAWideBoxBeforeCalling()
        {
            StartLoggedIn();
            Application.platform = RuntimePlatform.Android;
            OpenMerchant();
            Player.Do("click Dial_Button");
            Assert.Equal("020-00000000", Text("ConfirmWithoutTitle/Content"));
            // The confirm box is 500 wide, as on the client list. The tel: URL opens only after
            // Yes.
            Assert.Equal(500, Player.Find("ConfirmWithoutTitle/Background").GetComponent<UISprite>().width);
            Assert.DoesNotContain("OpenURL: tel:020-00000000", Logs);
            Player.Do("click Yes_Button");
            Assert.Contains("OpenURL: tel:020-00000000", Logs);
        }
    }
}
