namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.RedundantOPC {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class RedundantOpcResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal RedundantOpcResource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.RedundantOPC.RedundantOpcResource", typeof(RedundantOpcResource).Assembly);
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
        
        internal static string Msg_ValidationError_IPAddressUsedbyInterfaceModule {
            get {
                return ResourceManager.GetString("Msg_ValidationError_IPAddressUsedbyInterfaceModule", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_IPAlreadyUsedbyRedundancyGroup {
            get {
                return ResourceManager.GetString("Msg_ValidationError_IPAlreadyUsedbyRedundancyGroup", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_InvalidIPFormat {
            get {
                return ResourceManager.GetString("Msg_ValidationError_InvalidIPFormat", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_PortValueOutofRange {
            get {
                return ResourceManager.GetString("Msg_ValidationError_PortValueOutofRange", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_RedundancyPort {
            get {
                return ResourceManager.GetString("Msg_ValidationError_RedundancyPort", resourceCulture);
            }
        }
        
        internal static string Msg_ValidationError_ServertoServerPort {
            get {
                return ResourceManager.GetString("Msg_ValidationError_ServertoServerPort", resourceCulture);
            }
        }
        
        internal static string RedOpc_EnableRedundancy {
            get {
                return ResourceManager.GetString("RedOpc_EnableRedundancy", resourceCulture);
            }
        }
        
        internal static string RedOpc_IPAddress {
            get {
                return ResourceManager.GetString("RedOpc_IPAddress", resourceCulture);
            }
        }
        
        internal static string RedOpc_PvcSectionName {
            get {
                return ResourceManager.GetString("RedOpc_PvcSectionName", resourceCulture);
            }
        }
        
        internal static string RedOpc_RedundancyGroupGridHeader {
            get {
                return ResourceManager.GetString("RedOpc_RedundancyGroupGridHeader", resourceCulture);
            }
        }
        
        internal static string RedOpc_Redundancyport {
            get {
                return ResourceManager.GetString("RedOpc_Redundancyport", resourceCulture);
            }
        }
        
        internal static string RedOpc_RedundantPartner {
            get {
                return ResourceManager.GetString("RedOpc_RedundantPartner", resourceCulture);
            }
        }
        
        internal static string RedOpc_ServerToServerInterface {
            get {
                return ResourceManager.GetString("RedOpc_ServerToServerInterface", resourceCulture);
            }
        }
        
        internal static string RedOpc_ServerToServerPort {
            get {
                return ResourceManager.GetString("RedOpc_ServerToServerPort", resourceCulture);
            }
        }
        
        internal static string Text_IPAddress {
            get {
                return ResourceManager.GetString("Text_IPAddress", resourceCulture);
            }
        }
        
        internal static string Text_Interface {
            get {
                return ResourceManager.GetString("Text_Interface", resourceCulture);
            }
        }
        
        internal static string Text_Remote {
            get {
                return ResourceManager.GetString("Text_Remote", resourceCulture);
            }
        }
    }
}
