/*
 * Checks LoginInfo's Save and Read against the files under DataDir, and CanAutoLogin against
 * AppConfig.IsLogined. OnDisk scans every file's text, so a value counts as on disk if any file
 * contains it anywhere.
 */
using System.IO;
using System.Linq;
using com.sytelor;
using Xunit;

namespace Tests
{
    // The saved login record: what reaches the disk, and when the app logs in again by itself.
    public class LoginInfoTests : GameTest
    {
        bool OnDisk(string text)
        {
            // Every file under DataDir is read, subfolders included.
            return Directory.GetFiles(DataDir, "*", SearchOption.AllDirectories).Any(f => File.ReadAllText(f).Contains(text));
        }

        [Fact]
        public void NothingSavedReadsNullAndDoesNotAutoLogin()
        {
            AppConfig.IsLogined = true;
            // Even with IsLogined set, no saved record means Read gives null and there is no
            // auto-login.
            Assert.Null(LoginInfo.Read());
            Assert.False(LoginInfo.CanAutoLogin());
        }

        [Fact]
        public void PasswordStaysForTheRunButReachesTheDiskOnlyWhenKept()
        {
            LoginInfo.Save(new LoginInfo("demo", "demo1234", false));
            // With the keep flag false, Read still returns the password during the run. Only the
            // name reaches a file; no file holds the password.
            Assert.Equal("demo1234", LoginInfo.Read().Password);
            Assert.True(OnDisk("demo"));
            Assert.False(OnDisk("demo1234"));

            LoginInfo.Save(new LoginInfo("demo", "demo1234", true));
            // Saving again with the flag true writes the password.
            Assert.True(OnDisk("demo1234"));
        }

        [Theory]
        [InlineData(true, true, true)]
        [InlineData(true, false, false)]  // logged out since
        [InlineData(false, true, false)]  // password not kept
        public void AutoLoginNeedsAKeptPasswordAndNoLogout(bool keepPassword, bool isLogined, bool expected)
        {
            LoginInfo.Save(new LoginInfo("demo", "demo1234", keepPassword));
            AppConfig.IsLogined = isLogined;
            // Only the first case, kept and still logged in, auto-logs in.
            Assert.Equal(expected, LoginInfo.CanAutoLogin());
        }
    }
}
