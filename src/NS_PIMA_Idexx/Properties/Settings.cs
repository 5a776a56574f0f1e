using System.Configuration;

namespace NS_PIMA_Idexx.Properties
{
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The last message id handed out, saved when the window closes.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("0")]
        public long message_id
        {
            get { return ((long)(this["message_id"])); }
            set { this["message_id"] = value; }
        }
    }
}
