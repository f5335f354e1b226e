namespace CommonLibTools {
    
    
    public sealed class AppSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static AppSettings defaultInstance = ((AppSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AppSettings())));
        
        public static AppSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>Set when the program is started with "AUTestRun" (automated test run).</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AUTest {
            get {
                return ((bool)(this["AUTest"]));
            }
            set {
                this["AUTest"] = value;
            }
        }
    }
}
