/*
 * Checks the favourites view reached from the product centre. SetFavourites fixes the account's
 * favourites by product id, Open shows the centre and Tiles reads the ids on screen. Leaving the
 * favourites must bring back the full five-product list and clear the centre's IsFavorite flag.
 */
using com.sytelor;
using Xunit;

namespace Tests
{
    // Window_Favorite, opened from the product centre's Collect_Button; each test sets the account's favourites first.
    public class FavoriteTests : ProductsTest
    {
        [Fact]
        public void CollectButtonListsTheFavouritesAndBackReturnsToTheCentre()
        {
            LogIn();
            SetFavourites("101", "202");
            Open();
            Player.Do("click Collect_Button");
            Player.Do("wait");
            // The centre is hidden while the favourites are shown.
            Assert.False(Shown("Window_ProductCenter"));
            Assert.Equal(new[] { "101", "202" }, Tiles());

            Player.Do("click Window_Favorite/Back_Button");
            Assert.False(Shown("Window_Favorite"));
            Assert.True(Shown("Window_ProductCenter"));
            Assert.False(WindowProductCenter.Instance.IsFavorite);
            Assert.Equal(new[] { "101", "102", "201", "202", "301" }, Tiles());
        }

        [Fact]
        public void NoFavouritesSaySo()
        {
            LogIn();
            SetFavourites();
            Open();
            Player.Do("click Collect_Button");
            Player.Do("wait");
            // An empty set shows no tiles, and the NoneFavorites prompt appears as a toast.
            Assert.Empty(Tiles());
            Assert.Equal(Configuration.Prompts[PromptID.NoneFavorites], Toast());
        }

        [Fact]
        public void RemovingAFavouriteOnItsPageRefreshesTheFavouritesList()
        {
            LogIn();
            SetFavourites("101", "202");
            Open();
            Player.Do("click Collect_Button");
            Player.Do("wait");
            // Product0 is the first tile, so product 101 is the one opened here.
            Player.Do("click Product0");
            Player.Do("wait");
            // Turning Collect_Toggle off removes the favourite. The list is rebuilt on the way
            // back, without reopening the view.
            Player.Do("click Collect_Toggle");
            Player.Do("wait");
            Player.Do("click Window_Product/Back_Button");
            Assert.Equal(new[] { "202" }, Tiles());
        }
    }
}
