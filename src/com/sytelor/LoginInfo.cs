using System.IO;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 登录信息: the saved login record, in ClientDataDirectory/LoginInfo.json. The record read
    /// or saved in a run is kept for the run with its password, but the file holds the password
    /// only when KeepPassword is set.
    /// </summary>
    public class LoginInfo
    {
        #region Member Fields
        public string Account;
        public string Password;
        public bool KeepPassword;
        public string PanoramaCount;
        public string Language;

        /// <summary>
        /// The app version that last wrote the file.
        /// </summary>
        public string Version;
        #endregion

        #region Static Member Fields
        private static LoginInfo _instance;
        /// <summary>
        /// The file _instance belongs to; a run on another data folder reads its own.
        /// </summary>
        private static string _instancePath;
        private static bool _isFirstRunCurrentVersion;

        private static string _Path
        {
            get { return AppConfig.ClientDataDirectory + typeof(LoginInfo).Name + ".json"; }
        }
        #endregion

        public LoginInfo()
        {
        }

        public LoginInfo(string account, string password, bool keepPassword)
        {
            Account = account;
            Password = password;
            KeepPassword = keepPassword;
        }

        /// <summary>
        /// The record of this run, or null when nothing is saved.
        /// </summary>
        public static LoginInfo Read()
        {
            if (_instancePath != _Path)
            {
                _instancePath = _Path;
                _instance = File.Exists(_instancePath) ? FileUtility.LoadObjectFromJsonFile<LoginInfo>(_instancePath) : null;
                _isFirstRunCurrentVersion = _instance == null || _instance.Version != Application.version;
            }
            return _instance;
        }

        public static void Save(LoginInfo info)
        {
            Read();
            _instance = info;
            _Write();
        }

        /// <summary>
        /// Only a run that ended logged in (no logout since) and kept the password logs in again
        /// by itself.
        /// </summary>
        public static bool CanAutoLogin()
        {
            return AppConfig.IsLogined && Read() != null && Read().KeepPassword;
        }

        /// <summary>
        /// Records the current Lean language in the saved record, if there is one.
        /// </summary>
        public static void RecordLanguage()
        {
            if (Read() == null) return;
            _instance.Language = Lean.LeanLocalization.CurrentLanguage;
            _Write();
        }

        public static void RecordPanoramaCount(string count)
        {
            if (Read() == null) return;
            _instance.PanoramaCount = count;
            _Write();
        }

        /// <summary>
        /// True for the whole of the first run of this app version.
        /// </summary>
        public static bool IsFirstRunCurrentVersion()
        {
            Read();
            return _isFirstRunCurrentVersion;
        }

        private static void _Write()
        {
            LoginInfo record = (LoginInfo)_instance.MemberwiseClone();
            if (!record.KeepPassword)
            {
                record.Password = null;
            }
            record.Version = Application.version;
            FileUtility.SaveObjectToJsonFile(_Path, record);
        }
    }
}
