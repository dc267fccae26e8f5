using System.Collections.Generic;
using com.sytelor;
using UnityEngine;

namespace Tests
{
    // The app started on a screen of the given size and logged in as WindowLogin does, with every log line kept. The
    // screen, the platform, the language and the store are static: each test gets them back as they were.
    public abstract class MoreWindowsTest : ServerTest
    {
        protected readonly List<string> Logs = new List<string>();
        readonly RuntimePlatform _platform = Application.platform;
        readonly string _language = Lean.LeanLocalization.CurrentLanguage;

        protected MoreWindowsTest()
        {
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string text, string stackTrace, LogType type)
        {
            Logs.Add(text);
        }

        protected void StartLoggedIn(int width = 1920, int height = 1080)
        {
            Screen.width = width;
            Screen.height = height;
            LogIn();
        }

        protected string Text(string name)
        {
            return Player.Find(name).GetComponent<UILabel>().text;
        }

        protected string Value(string input)
        {
            return Player.Find(input).GetComponent<UIInput>().value;
        }

        protected static bool Shown(string window)
        {
            return GameObject.Find(window) != null;
        }

        public override void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Screen.width = 1920;
            Screen.height = 1080;
            Screen.fullScreen = false;
            Application.platform = _platform;
            Lean.LeanLocalization.CurrentLanguage = _language;
            Global.Store = null;
            base.Dispose();
        }
    }
}
