/*
 * Checks the product centre's list, category rows, search, download of every picture and offline
 * opening. ProductsTest logs in and opens the centre window, reads the product ids of active
 * tiles, reads labels and toasts, and sets the account's favourites on the server. Some tests
 * change what the centre reads when it opens: they write a cached category answer before Open, or
 * set Application.internetReachability, which a finally block always puts back to LAN.
 */
using System.IO;
using System.Linq;
using com.sytelor;
using UIFrameWork;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Logged in as the full account, with the product centre opened as Home's ProductCenter_Button opens it.
    public abstract class ProductsTest : ServerTest
    {
        protected void OpenCentre()
        {
            // Logging in must come before Open, which reads the account's products.
            LogIn();
            Open();
        }

        protected void Open()
        {
            WindowManager.Instance.CreatWindow(WindowID.WindowID_ProductCenter);
            // The wait lets the list load before tiles are read.
            Player.Do("wait");
        }

        // The products of the shown tiles of the active grid.
        protected string[] Tiles()
        {
            // Product ids of active tiles, in hierarchy order.
            return Player.Find("Good_WrapContent").GetComponentsInChildren<ProductPrefab>().Select(p => p.Produt.goods_commonid).ToArray();
        }

        protected string Text(string name)
        {
            return Player.Find(name).GetComponent<UILabel>().text;
        }

        protected bool Shown(string name)
        {
            // GameObject.Find returns no inactive objects, so an absent object and a hidden one
            // both give false.
            GameObject go = GameObject.Find(name);
            return go != null && go.activeInHierarchy;
        }

        protected string Toast()
        {
            GameObject toast = GameObject.Find("ToastWithoutImage");
            // Null when no toast is showing, so comparing it with a prompt fails the assertion
            // instead of throwing.
            return toast == null ? null : toast.transform.Find("Content").GetComponent<UILabel>().text;
        }

        // The account's favourites on the server become exactly these products.
        protected void SetFavourites(params string[] ids)
        {
            // Walks the four products 101, 102, 201 and 202, adding those listed and removing the
            // rest, with a wait after each call; 301 is never touched, and with no ids all four
            // are removed.
            foreach (string id in new[] { "101", "102", "201", "202" })
            {
                if (ids.Contains(id)) ModelInfo.OnAddGoodsFavorite(id, null);
                else ModelInfo.OnDelGoodsFavorite(id, null);
                Player.Do("wait");
            }
        }
    }

    public class ProductCentreTests : ProductsTest
    {
        [Fact]
        public void CentreShowsEveryProductAndTheTopCategories()
        {
            OpenCentre();
            // Every product in id order, 301 included, under three top categories.
            Assert.Equal(new[] { "101", "102", "201", "202", "301" }, Tiles());
            Assert.Equal("莎安娜米黄 800x800", Text("Product0/Name"));
            Assert.Equal(new[] { "地砖", "墙砖", "挂画" }, Player.Find("Scroll View").GetComponentsInChildren<GoodClassToggle>().Select(t => t.Categories.stc_name));
            Assert.True(Shown("Download_Button"));
            // The download label shows only while a download runs.
            Assert.False(Shown("Download_Label"));

            Player.Do("click Window_ProductCenter/Back_Button");
            Assert.False(Shown("Window_ProductCenter"));
        }

        // Sub-categories, as the app keeps the store's answer when it has one: 地砖 > 抛光砖 > 米黄; the store's
        // products are all filed under the top categories.
        [Fact]
        public void CategoriesWithChildrenOpenTheNextRowAndItsCloseButtonStepsBack()
        {
            LogIn();
            // Written after LogIn and before Open, so the centre reads this tree: 地砖 with 抛光砖
            // under it and 米黄 under that, plus 墙砖.
            File.WriteAllText(AppConfig.ServerDataDirectory + "GoodsClassResponseModel.json", "{\"list\":[" +
                "{\"stc_id\":\"1\",\"stc_name\":\"地砖\",\"stc_sort\":\"1\",\"stc_children\":[" +
                "{\"stc_id\":\"11\",\"stc_name\":\"抛光砖\",\"stc_sort\":\"1\",\"stc_children\":[{\"stc_id\":\"111\",\"stc_name\":\"米黄\",\"stc_sort\":\"1\"}]}]}," +
                "{\"stc_id\":\"2\",\"stc_name\":\"墙砖\",\"stc_sort\":\"2\"}]}");
            Open();
            UIWidget background = Player.Find("BG_Container").GetComponent<UIWidget>();

            // The first GoodSeriesItem is 地砖. Its children open a second row, and the background
            // grows from 120 to 240, then to 360 with a third row.
            Player.Do("click GoodSeriesItem");
            Player.Do("wait");
            Assert.True(Shown("SecondSeries_Container"));
            Assert.Equal(240, background.height);
            Assert.Equal("抛光砖", Text("SecondSeries_Container/Table/GoodSeriesItem/Label"));
            Assert.Equal(new[] { "101", "102" }, Tiles());
            Assert.True(Player.Find("GoodSeriesItem").GetComponent<GoodClassToggle>().Value);

            Player.Do("click SecondSeries_Container/Table/GoodSeriesItem");
            Player.Do("wait");
            Assert.True(Shown("ThirdSeries_Container"));
            Assert.Equal(360, background.height);
            Assert.Equal("米黄", Text("ThirdSeries_Container/Table/GoodSeriesItem/Label"));
            // No product is filed under 米黄, so the list is empty and the SearchProductNone toast
            // shows.
            Assert.Empty(Tiles());
            Assert.Equal(Configuration.Prompts[PromptID.SearchProductNone], Toast());

            // Closing the third row unchecks its parent in the second row and shows 地砖's products
            // again.
            Player.Do("click ThirdClose_Button");
            Player.Do("wait");
            Assert.False(Shown("ThirdSeries_Container"));
            Assert.Equal(240, background.height);
            Assert.Equal(new[] { "101", "102" }, Tiles());
            Assert.False(Player.Find("SecondSeries_Container/Table/GoodSeriesItem").GetComponent<GoodClassToggle>().Value);

            Player.Do("click SecondClose_Button");
            Player.Do("wait");
            Assert.False(Shown("SecondSeries_Container"));
            // Closing the second row unchecks 地砖, and every filed product returns; 301 stays out.
            Assert.Equal(120, background.height);
            Assert.Equal(new[] { "101", "102", "201", "202" }, Tiles());
            Assert.False(Player.Find("GoodSeriesItem").GetComponent<GoodClassToggle>().Value);
        }

        // Closing the second row forgets the category: a search then looks through every product.
        [Fact]
        public void AfterTheSecondRowIsClosedASearchLooksThroughEveryProduct()
        {
            LogIn();
            // The same tree with only one level of children.
            File.WriteAllText(AppConfig.ServerDataDirectory + "GoodsClassResponseModel.json", "{\"list\":[{\"stc_id\":\"1\",\"stc_name\":\"地砖\"," +
                "\"stc_sort\":\"1\",\"stc_children\":[{\"stc_id\":\"11\",\"stc_name\":\"抛光砖\",\"stc_sort\":\"1\"}]},{\"stc_id\":\"2\",\"stc_name\":\"墙砖\",\"stc_sort\":\"2\"}]}");
            Open();
            Player.Do("click GoodSeriesItem");
            Player.Do("wait");
            Player.Do("click SecondClose_Button");
            Player.Do("wait");
            // With the category forgotten, 墙砖 finds 201 and 202 even though 地砖 was chosen.
            Player.Do("type Search_Input 墙砖");
            Player.Do("wait");
            Assert.Equal(new[] { "201", "202" }, Tiles());
        }

        [Fact]
        public void SearchFiltersByNameWithinTheCategoryAndCancelClearsIt()
        {
            OpenCentre();
            // 砖 matches 102, 201 and 202 across all categories.
            Player.Do("type Search_Input 砖");
            Player.Do("wait");
            Assert.Equal(new[] { "102", "201", "202" }, Tiles());
            Assert.True(Shown("Cancel_Button"));

            // Choosing 地砖 narrows the same search to 102.
            Player.Do("click GoodSeriesItem");
            Player.Do("wait");
            Assert.Equal(new[] { "102" }, Tiles());
            Assert.False(Shown("SecondSeries_Container"));  // a category without children

            Player.Do("type Search_Input 瓷");
            Player.Do("wait");
            Assert.Empty(Tiles());
            Assert.Equal(Configuration.Prompts[PromptID.SearchProductNone], Toast());

            // Cancel clears the text and the search but keeps the category, leaving 101 and 102.
            Player.Do("click Cancel_Button");
            Player.Do("wait");
            Assert.Equal("", Player.Find("Search_Input").GetComponent<UIInput>().value);
            Assert.False(Shown("Cancel_Button"));
            Assert.Equal(new[] { "101", "102" }, Tiles());
        }

        [Fact]
        public void DownloadAllShowsItsProgressUntilEveryProductPictureIsKept()
        {
            OpenCentre();
            Player.Do("click Download_Button");
            // On the LAN the test runs on, the ReminderWifi confirm is asked.
            Assert.Equal(Configuration.Prompts[PromptID.ReminderWifi], Text("ConfirmWithoutTitle/Content"));
            Player.Do("click Yes_Button");
            Assert.False(Shown("Download_Button"));
            Assert.EndsWith("%", Text("Download_Label"));

            // Polls at most 60 times at 0.5 s, about 30 seconds, until the label hides.
            for (int i = 0; i < 60 && Shown("Download_Label"); i++) Player.Do("wait 0.5");
            Assert.True(Shown("Download_Button"));
            Assert.Equal(1f, AssetManager.Instance.Progress);
            foreach (string id in new[] { "101", "102", "201", "202" })
            {
                // Both the 256 and 1024 sizes must be kept for the four products checked.
                Assert.True(File.Exists(AppConfig.ProductImageDirectory + id + "_256.jpg"));
                Assert.True(File.Exists(AppConfig.ProductImageDirectory + id + "_1024.jpg"));
            }
        }

        [Fact]
        public void DownloadAllWarnsOnCarrierDataAndDoesNothingWhenRefused()
        {
            OpenCentre();
            // Carrier data is set only around the tap; finally restores LAN even if the tap
            // throws.
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            try
            {
                Player.Do("click Download_Button");
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            Assert.Equal(Configuration.Prompts[PromptID.ReminderWifiNull], Text("ConfirmWithoutTitle/Content"));
            Player.Do("click No_Button");
            Player.Do("wait 1");
            Assert.True(Shown("Download_Button"));
            Assert.False(Shown("Download_Label"));
            // After a refusal nothing starts and progress stays at 0.
            Assert.Equal(0f, AssetManager.Instance.Progress);
        }

        // Offline with nothing kept yet, the centre opens on an empty list.
        [Fact]
        public void OfflineTheCentreOpensOnAnEmptyList()
        {
            LogIn();
            // Offline only while the window opens, so the list it builds has nothing kept to draw
            // on.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                Open();
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            Assert.Empty(Tiles());
        }
    }
}
