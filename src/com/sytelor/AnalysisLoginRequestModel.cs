/*
 * Builds the analytics login request body from a login token and the running device. The
 * constructor copies four identity fields from the token, then fills device_model through
 * _GetDeviceModel and device_system from SystemInfo.operatingSystem, so the token must be
 * non-null.
 */
using UnityEngine; 

namespace com.sytelor
{
    public class AnalysisLoginRequestModel : RequestModel
    {
        //用户类型（1 渠道人员或导购，2 体验人）
        public string user_type;
        //用户名称（或体验人姓名）
        public string user_name;
        //用户id
        public string user_id;
        //门店渠道id（关联门店表）
        public string store_id;
        //设备型号
        public string device_model;
        //操作系统类型
        public string device_system;
        public AnalysisLoginRequestModel(TokenResponseModel token) : base()
        {
            user_type = token.user_type;
            user_name = token.user_name;
            user_id = token.user_id;
            store_id = token.store_id;
            device_model = _GetDeviceModel();
            device_system = SystemInfo.operatingSystem;
        }
        /// <summary>
        /// The label depends on the platform. iOS always yields "Unknown", Android yields a fixed
        /// label chosen by substring, and every other platform yields its OperatingSystemFamily
        /// name.
        /// </summary>
        private string _GetDeviceModel()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return "Unknown";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                // Uppercasing makes the checks case-insensitive. They run in order and the first
                // hit wins, so "ABCMI-9" gets the first label even if a later substring also
                // appears.
                string deviceModel = SystemInfo.deviceModel.ToUpper();

                if (deviceModel.Contains("MI"))
                {
                    return "小米";
                }
                else if (deviceModel.Contains("MEIZU"))
                {
                    return "魅族";
                }
                else if (deviceModel.Contains("HUAWEI"))
                {
                    return "华为";
                }
                else if (deviceModel.Contains("OPPO"))
                {
                    return "OPPO";
                }
                else if (deviceModel.Contains("VIVO"))
                {
                    return "VIVO";
                }
                else if (deviceModel.Contains("HTC"))
                {
                    return "HTC";
                }
                else if (deviceModel.Contains("SAMSUNG"))
                {
                    return "三星";
                }
                else
                {
                    // Any Android model that matches none of the substrings falls through to this
                    // catch-all label.
                    return "其他";
                }
            }
            return SystemInfo.operatingSystemFamily.ToString();
        }
    }

}
