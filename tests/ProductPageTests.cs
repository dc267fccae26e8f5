/*
 * Opens the product page from tiles of the centre and checks its labels, its picture, the full
 * view and the favourite toggle. Before a tile is tapped, KeepPicture writes a picture of a chosen
 * size under a cache name, so the page loads that file; an 8x8 picture is what the app rejects.
 * ServerFavourites reads back the account's favourite ids, so tests compare the server itself, not
 * only the toggle.
 */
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
    // The product page opened from a tile of the product centre, its full view and its favourite toggle. A picture of
    // a given size is put in the app's picture cache; an 8x8 one is what the app takes for a failed load.
    public class ProductPageTests : ProductsTest
    {
        static void KeepPicture(string file, int width, int height)
        {
            // Only the size matters: the bytes are PNG whatever the file name says, and the pixels
            // are whatever a new texture starts with.
            File.WriteAllBytes(AppConfig.ProductImageDirectory + file, new Texture2D(width, height).EncodeToPNG());
        }

        [Fact]
        public void TileOpensTheProductPageWithItsDetails()
        {
            OpenCentre();
            // Written after the centre opens and before the tap, so the page reads this 64x32
            // picture.
            KeepPicture("101_1024.jpg", 64, 32);
            Player.Do("click Product0");
            Player.Do("wait");
            Assert.Equal("莎安娜米黄 800x800", Text("ProductModel_Label"));
            Assert.Equal("地砖", Text("Series_Label"));
            Assert.Equal("800x800", Text("Size_Label"));
            Assert.Equal("地砖", Text("Use_Label"));
            Assert.Equal("198" + Configuration.Prompts[PromptID.PriceUnit], Text("Price_Label"));
            UITexture picture = Player.Find("Product_Texture").GetComponent<UITexture>();
            Assert.Equal(64, picture.mainTexture.width);
            // The 64x32 picture is shown at 848 by 424, keeping its 2:1 ratio.
            Assert.Equal(new[] { 848, 424 }, new[] { picture.width, picture.height });
            Assert.Equal(Configuration.Prompts[PromptID.RenderingLeft] + 1 + Configuration.Prompts[PromptID.RenderingRight], Text("Effect_Label"));
            Assert.Equal(4, Player.Find("Effect_Texture").GetComponent<UITexture>().mainTexture.width);

            Player.Do("click Window_Product/Back_Button");
            Assert.False(Shown("Window_Product"));
            Assert.True(Shown("Window_ProductCenter"));
        }

        [Fact]
        public void AnUnreadablePictureKeepsThePlaceholderAndSaysSo()
        {
            OpenCentre();
            KeepPicture("102_1024.jpg", 8, 8);
            Player.Do("click Product1");
            Player.Do("wait");
            Assert.Equal("图片格式错误！", Toast());
            // On failure the texture stays Global.Thumbnail and Image stays null.
            Assert.Same(Global.Thumbnail, Player.Find("Product_Texture").GetComponent<UITexture>().mainTexture);
            Assert.Null(WindowProduct.Instance.Image);
        }

        [Fact]
        public void PictureOpensAFullViewThatGrowsToTheOriginalWithin1080AndATapCloses()
        {
            OpenCentre();
            KeepPicture("101_1024.jpg", 64, 32);
            // The original is 2000x1000; the full view caps its width at 1080, so 2:1 gives 540.
            KeepPicture("101.jpg", 2000, 1000);
            Player.Do("click Product0");
            Player.Do("wait");
            Player.Do("click Product_Texture");
            Player.Do("wait");
            // The extra 1.5 s lets the full view finish growing to its final size.
            Player.Do("wait 1.5");
            UITexture full = Player.Find("Full_Texture").GetComponent<UITexture>();
            Assert.Equal(2000, full.mainTexture.width);
            Assert.Equal(new[] { 1080, 540 }, new[] { full.width, full.height });

            Player.Do("click Full_Texture");
            Assert.False(Shown("Window_FullView"));
            Assert.True(Shown("Window_Product"));
        }

        [Fact]
        public void AnUnreadableOriginalShowsTheThumbnailAndSaysSo()
        {
            OpenCentre();
            KeepPicture("102.jpg", 8, 8);
            Player.Do("click Product1");
            Player.Do("wait");
            Player.Do("click Product_Texture");
            Player.Do("wait");
            Assert.Equal(Configuration.Prompts[PromptID.FailureGetResources], Toast());
            Assert.Same(Resources.Load<Texture2D>("Thumbnail"), Player.Find("Full_Texture").GetComponent<UITexture>().mainTexture);
        }

        [Fact]
        public void CollectToggleAddsAndRemovesTheFavouriteOnTheServer()
        {
            LogIn();
            // Clears all favourites first, so that the toggle starts off.
            SetFavourites();
            Open();
            Player.Do("click Product2");
            Player.Do("wait");
            UIToggle toggle = Player.Find("Collect_Toggle").GetComponent<UIToggle>();
            Assert.False(toggle.value);
            Assert.Equal(Configuration.Prompts[PromptID.ToCollect], Text("Collect_Toggle/Label"));

            Player.Do("click Collect_Toggle");
            Player.Do("wait");
            Assert.True(toggle.value);
            Assert.Equal(Configuration.Prompts[PromptID.Collected], Text("Collect_Toggle/Label"));
            // Product2 is 201, now the account's only favourite.
            Assert.Equal(new[] { "201" }, ServerFavourites());

            // 600 ms of real time pass before the second tap.
            Thread.Sleep(600);
            Player.Do("click Collect_Toggle");
            Player.Do("wait");
            Assert.False(toggle.value);
            Assert.Equal(Configuration.Prompts[PromptID.ToCollect], Text("Collect_Toggle/Label"));
            Assert.Empty(ServerFavourites());
            // Opened from the centre's own list, which stays as it was.
            Assert.Equal(new[] { "101", "102", "201", "202", "301" }, Tiles());
        }

        // Opened as a panorama's product list opens it (PanoramaProductItem.OnTextureClick), with no favourites list behind.
        [Fact]
        public void APageWithNoListBehindItTogglesTheFavouriteWithoutError()
        {
            // The whole flow runs inside ExceptionsDuring, and the collected list must be empty.
            Assert.Empty(ExceptionsDuring(() =>
            {
                LogIn();
                SetFavourites();
                Open();
                WindowManager.Instance.CreatWindow(WindowID.WindowID_Product);
                // The product is taken from the centre's Product2 tile and set after the window is
                // created, as a panorama's product list sets it.
                WindowProduct.Instance.Product = Player.Find("Product2").GetComponent<ProductPrefab>().Produt;
                Player.Do("wait");
                Player.Do("click Collect_Toggle");
                Player.Do("wait");
                Assert.Equal(Configuration.Prompts[PromptID.Collected], Text("Collect_Toggle/Label"));
            }));
        }

        List<string> ServerFavourites()
        {
            // Stays null if the callback has not run by the end of the wait.
            List<string> ids = null;
            ModelInfo.GetGoodsFavorite(kvp => ids = kvp.Value.list.Select(f => f.goods_commonid).ToList(), true);
            Player.Do("wait");
            return ids;
        }
    }
}
