/*
 * Update-check request: system_type comes from SystemInfoUtility, the app identifier is a fixed
 * string, and app_version is Unity's Application.version at construction time.
 */
using UnityEngine;

namespace com.sytelor
{
    public class CheckUpdateRequestModel : RequestModel
    {
        public string app_identifier;
        public string app_version;
        public string system_type;

        public CheckUpdateRequestModel() : base()
        {
            system_type = SystemInfoUtility.SystemType;
            app_identifier = "BeltaNix";
            app_version = Application.version;
        }
    }
}
