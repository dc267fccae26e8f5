using System.Linq;
using UIFrameWork;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The category picker, created as Window_Main's ProTitle_Button creates it the first time and replayed as it does
    // later. Picking a category filters Window_Main's list, so it is not played here.
    public class ProductCategoriesTests : ProductsTest
    {
        [Fact]
        public void PickerListsTheTopCategoriesAndCloseOnlySlidesItAway()
        {
            LogIn();
            WindowManager.Instance.CreatWindow(WindowID.WindowID_ProductCategories);
            WindowProductCategories.Instance.IsMain = true;
            Player.Do("wait 1.5");
            Transform panel = Player.Find("ProductCategories_Bg").transform;
            Assert.Equal(Vector3.zero, panel.localPosition);
            Assert.Equal(new[] { "地砖", "墙砖", "挂画" }, panel.GetComponentsInChildren<ProductCategoriesToggle>().Select(t => t.Categories.stc_name));
            Assert.True(panel.GetComponentsInChildren<ProductCategoriesToggle>().All(t => t.Level == 0));
            Assert.True(Shown("Title_Label"));
            Assert.False(Shown("FirstCategories_Button"));

            Player.Do("click Close_Button");
            Player.Do("wait 1.5");
            Assert.Equal(new Vector3(600, 0, 0), panel.localPosition);
            Assert.True(Shown("Window_ProductCategories"));

            WindowProductCategories.Instance.SwitchTweeners(true);
            Player.Do("wait 1.5");
            Assert.Equal(Vector3.zero, panel.localPosition);
        }
    }

    // Window_Main over an open room: what reaches its product list and its undo button.
    public class MainProductListTests : RoomTest
    {
        // Offline with nothing kept yet, the room opens with its guide, and a search empties the list and offers the way back.
        [Fact]
        public void OfflineASearchEmptiesTheListAndOffersTheWayBack()
        {
            OpenHome();
            DownloadTile("现代客厅");
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                TapTile("现代客厅");
                Player.Do("click Window_Tutorial/Window_Button");
                Player.Do("click Search_Button");
                Player.Do("type Search_Input 橡木");
                Player.Do("wait");
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            Assert.Empty(TileNames());
            Assert.True(Shown("SearchBack_Button"));
        }

        // Opened by another window, the picker's first breadcrumb leaves Window_Main's list as it is.
        [Fact]
        public void APickerOfAnotherWindowLeavesTheMainList()
        {
            OpenRoom();
            Player.Do("click Window_Tutorial/Window_Button");
            SetFavourites("201");
            Player.Do("click Collect_Toggle");
            Player.Do("wait");
            WindowManager.Instance.CreatWindow(WindowID.WindowID_ProductCategories);
            Player.Do("wait 1.5");
            Player.Do("click ProductSeriesItem");
            Player.Do("click FirstCategories_Button");
            Player.Do("wait");
            Assert.Equal(new[] { "白色亮光墙砖 300x600" }, TileNames());
        }

        // A closed Window_Main is left alone: paving the room opened again reaches only the new window's undo button.
        [Fact]
        public void PavingAfterReopeningLeavesTheClosedWindowAlone()
        {
            OpenRoom();
            Player.Do("click Window_Tutorial/Window_Button");
            UISprite closed = Player.Find("Undo_Button").GetComponent<UISprite>();
            Player.Do("click Home_Button");
            Player.Do("wait");
            TapTile("现代客厅");
            Player.Do("click Preview_Toggle");
            Player.Do("tap3d DM_01");
            Player.Do("wait");
            Assert.Equal(new Color32(255, 255, 255, 255), SpriteColour("Undo_Button"));
            Assert.Equal(Grey, (Color32)closed.color);
        }
    }
}
