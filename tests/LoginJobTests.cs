/*
 * Logs in with a full account and asks for the store info only inside the login callback, so that
 * request starts once a token has come back.
 */
using com.sytelor;
using Xunit;

namespace Tests
{
    // Logging in as WindowLogin does it: a token, then the store's info.
    public class LoginJobTests : ServerTest
    {
        [Fact]
        public void FullAccountLogsInAndGetsTheStore()
        {
            StoreInfoResponseModel store = null;
            ModelManager.OnLogin("demo", "demo1234", true, token =>
            {
                Assert.True(token.Key);
                ModelInfo.GetStoreInfo(kvp => store = kvp.Value, false);
            });
            // The store stays null until both callbacks have run, so the checks below rely on this
            // wait.
            Player.Do("wait");
            Assert.Equal("样板展厅", store.name);
            Assert.Equal("demo", LoginInfo.Read().Account);
        }
    }
}
