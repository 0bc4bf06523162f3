namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class OpcUaUmResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal OpcUaUmResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.OpcUaUmResources", typeof(OpcUaUmResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string MsgErrorPasswordNotEntered {
            get {
                return ResourceManager.GetString("MsgErrorPasswordNotEntered", resourceCulture);
            }
        }
        
        internal static string UserName_EmptyError {
            get {
                return ResourceManager.GetString("UserName_EmptyError", resourceCulture);
            }
        }
        
        internal static string UserName_Error {
            get {
                return ResourceManager.GetString("UserName_Error", resourceCulture);
            }
        }
        
        internal static string UserName_SpecialCharactersError {
            get {
                return ResourceManager.GetString("UserName_SpecialCharactersError", resourceCulture);
            }
        }
    }
}
