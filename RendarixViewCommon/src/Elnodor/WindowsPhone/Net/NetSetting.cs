/*
 * Keeps the web service host and port in the application's isolated storage settings. A getter
 * writes the built-in default into storage the first time it reads a missing key. A setter stores
 * the value and raises the static SettingInfoChanged event only when the new value differs from
 * the current one. Fixed hosts and ports for other services are exposed as constants.
 */
using System;
using System.IO.IsolatedStorage;

namespace Elnodor.WindowsPhone.Net
{
    public static class NetSetting
    {
        /// <summary>
        /// This is the shared application-wide settings store. Values written here persist only
        /// when Save is called on it, which this class never does.
        /// </summary>
        static IsolatedStorageSettings s_IsolatedStorageSettings = IsolatedStorageSettings.ApplicationSettings;

        //Web Service所在的服务器地址
        static string s_DefaultDomainName = "api.service.example";

        static ushort s_DefaultPort = 1099;


        const string DOMAINNAME = "DomainName";
        const string PORT = "Port";

        public static string DomainName
        {
            get
            {
                // After the default is seeded, later reads return the stored value, and nothing in
                // this class removes the key.
                if (!s_IsolatedStorageSettings.Contains(DOMAINNAME))
                {
                    s_IsolatedStorageSettings[DOMAINNAME] = s_DefaultDomainName;
                }

                return s_IsolatedStorageSettings[DOMAINNAME].ToString();
            }
            set
            {
                // The comparison goes through the getter, so it may seed the default first.
                // Assigning the current value stores nothing and raises no event.
                if (DomainName != value)
                {
                    s_IsolatedStorageSettings[DOMAINNAME] = value;

                    InfoChanged();
                }
            }
        }

        public static ushort Port
        {
            get
            {
                if (!s_IsolatedStorageSettings.Contains(PORT))
                {
                    s_IsolatedStorageSettings[PORT] = s_DefaultPort;
                }
                // The unboxing cast needs the stored object to be a ushort. Both the default and
                // the setter store ushort values.
                return (ushort)s_IsolatedStorageSettings[PORT];
            }
            set
            {
                if (Port != value)
                {
                    s_IsolatedStorageSettings[PORT] = value;
                    InfoChanged();
                }
            }
        }
        /// <summary>
        /// 配置文件中的域名或端口发生改变
        /// </summary>
        public static event EventHandler SettingInfoChanged;

        static void InfoChanged()
        {
            // The sender is null because the class is static and has no instance.
            if (SettingInfoChanged != null)
                SettingInfoChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// 用户登录服务的地址
        /// </summary>
        public const string VERSION_DOMAIN = "misc.service.example";
        /// <summary>
        /// 登录服务的端口
        /// </summary>
        public const ushort VERSION_PORT = 18001;

        public const string USER_REGISTER_DOMAIN = "misc.service.example";
        public const ushort USER_RESISTER_PORT = 12099;

        public const string USER_FEEDBACK_DOMAIN = "misc.service.example";
        public const ushort USER_FEEDBACK_PORT = 12099;
    }
}
