namespace ResourceLibrary.LocalResources {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class MainWindowRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ResourceLibrary.LocalResources.MainWindowRes", typeof(MainWindowRes).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string KeyboardServiceWarning {
            get {
                return ResourceManager.GetString("KeyboardServiceWarning", resourceCulture);
            }
        }

        public static string YouHave {
            get {
                return ResourceManager.GetString("YouHave", resourceCulture);
            }
        }

        public static string CodeUsbKeyboardReader {
            get {
                return ResourceManager.GetString("CodeUsbKeyboardReader", resourceCulture);
            }
        }

        public static string AttachedKeyboardMode {
            get {
                return ResourceManager.GetString("AttachedKeyboardMode", resourceCulture);
            }
        }

        public static string ReaderConnectConfirmMsg {
            get {
                return ResourceManager.GetString("ReaderConnectConfirmMsg", resourceCulture);
            }
        }
    }
}
