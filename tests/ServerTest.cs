using System;
using System.IO;
using System.Linq;
using com.sytelor;
using Microsoft.AspNetCore.Builder;
using Player;

namespace Tests
{
    // A test against the backend stand-in: one server for the whole run, on a free loopback port, which APP_SERVER
    // points at; the game is driven with the player's own commands.
    public abstract class ServerTest : GameTest
    {
        static WebApplication server;
        protected readonly Driver Player = new Driver(TextWriter.Null);

        protected ServerTest()
        {
            if (server == null)
            {
                server = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
                server.StartAsync().Wait();
            }
            Environment.SetEnvironmentVariable("APP_SERVER", server.Urls.First());
        }

        // Starts the game and logs in through the code as WindowLogin does, keeping the store in Global.Store.
        protected void LogIn(string account = "demo", string password = "demo1234")
        {
            Player.Start();
            Player.Do("wait");
            ModelManager.OnLogin(account, password, true, token =>
                ModelInfo.GetStoreInfo(store => Global.Store = store.Value, false));
            Player.Do("wait");
        }

        // Downloads still running finish before the engine is reset, as they would before the app is closed.
        public override void Dispose()
        {
            Player.WaitIdle();
            base.Dispose();
        }
    }
}
