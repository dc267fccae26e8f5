using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.sytelor;
using Microsoft.AspNetCore.Builder;
using Player;
using UnityEngine;
using ZXing;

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

        // The exceptions that the game logs while act runs.
        protected static List<string> ExceptionsDuring(Action act)
        {
            var errors = new List<string>();
            Application.LogCallback keep = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text); };
            Application.logMessageReceived += keep;
            try
            {
                act();
            }
            finally
            {
                Application.logMessageReceived -= keep;
            }
            return errors;
        }

        // The text a QR code the game drew scans back to. Texture rows run from the bottom; the reader wants them from
        // the top.
        protected static string Scan(Texture2D tex)
        {
            Color32[] pixels = tex.GetPixels32();
            var bytes = new byte[pixels.Length * 3];
            for (int y = 0; y < tex.height; y++)
            {
                for (int x = 0; x < tex.width; x++)
                {
                    Color32 c = pixels[(tex.height - 1 - y) * tex.width + x];
                    int i = (y * tex.width + x) * 3;
                    bytes[i] = c.r;
                    bytes[i + 1] = c.g;
                    bytes[i + 2] = c.b;
                }
            }
            var source = new RGBLuminanceSource(bytes, tex.width, tex.height, RGBLuminanceSource.BitmapFormat.RGB24);
            return new BarcodeReaderGeneric().Decode(source)?.Text;
        }

        // Downloads still running finish before the engine is reset, as they would before the app is closed.
        public override void Dispose()
        {
            Player.WaitIdle();
            base.Dispose();
        }
    }
}
