namespace HIDSP15.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoSetting
        {
            get { return ((bool)(this["AutoSetting"])); }
            set { this["AutoSetting"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("hid#vid_1c4d&pid_0501&mi_01")]
        public string SP15BostonDevicePID
        {
            get { return ((string)(this["SP15BostonDevicePID"])); }
            set { this["SP15BostonDevicePID"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("vid_1c4d&pid_0501&mi_03")]
        public string SP15BostonDeviceUVCPID
        {
            get { return ((string)(this["SP15BostonDeviceUVCPID"])); }
            set { this["SP15BostonDeviceUVCPID"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ActiveLanguage
        {
            get { return ((int)(this["ActiveLanguage"])); }
            set { this["ActiveLanguage"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int PenOrTouch
        {
            get { return ((int)(this["PenOrTouch"])); }
            set { this["PenOrTouch"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int Sensitivity
        {
            get { return ((int)(this["Sensitivity"])); }
            set { this["Sensitivity"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ResetDefault
        {
            get { return ((bool)(this["ResetDefault"])); }
            set { this["ResetDefault"] = value; }
        }
    }
}
