namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PrintingResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal PrintingResource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources.PrintingResource", typeof(PrintingResource).Assembly);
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
        
        internal static string CELL_LABEL_FilePath_Ldb {
            get {
                return ResourceManager.GetString("CELL_LABEL_FilePath_Ldb", resourceCulture);
            }
        }
        
        internal static string CELL_LABEL_FilePath_Xdb {
            get {
                return ResourceManager.GetString("CELL_LABEL_FilePath_Xdb", resourceCulture);
            }
        }
        
        internal static string CELL_LABEL_GenerateLdb_Ldb {
            get {
                return ResourceManager.GetString("CELL_LABEL_GenerateLdb_Ldb", resourceCulture);
            }
        }
        
        internal static string CELL_LABEL_GenerateXdb_Xdb {
            get {
                return ResourceManager.GetString("CELL_LABEL_GenerateXdb_Xdb", resourceCulture);
            }
        }
        
        internal static string CELL_LABEL_S7Rtm_Xdb {
            get {
                return ResourceManager.GetString("CELL_LABEL_S7Rtm_Xdb", resourceCulture);
            }
        }
        
        internal static string CELL_VALUE_LSAP_Lsaps {
            get {
                return ResourceManager.GetString("CELL_VALUE_LSAP_Lsaps", resourceCulture);
            }
        }
        
        internal static string CELL_VALUE_NO_Ldb {
            get {
                return ResourceManager.GetString("CELL_VALUE_NO_Ldb", resourceCulture);
            }
        }
        
        internal static string CELL_VALUE_NO_Xdb {
            get {
                return ResourceManager.GetString("CELL_VALUE_NO_Xdb", resourceCulture);
            }
        }
        
        internal static string CELL_VALUE_NotReserved_Lsaps {
            get {
                return ResourceManager.GetString("CELL_VALUE_NotReserved_Lsaps", resourceCulture);
            }
        }
        
        internal static string CELL_VALUE_Reserved_Lsaps {
            get {
                return ResourceManager.GetString("CELL_VALUE_Reserved_Lsaps", resourceCulture);
            }
        }
        
        internal static string CELL_VALUE_UsedBy_Lsaps {
            get {
                return ResourceManager.GetString("CELL_VALUE_UsedBy_Lsaps", resourceCulture);
            }
        }
        
        internal static string CELL_VALUE_YES_Ldb {
            get {
                return ResourceManager.GetString("CELL_VALUE_YES_Ldb", resourceCulture);
            }
        }
        
        internal static string CELL_VALUE_YES_Xdb {
            get {
                return ResourceManager.GetString("CELL_VALUE_YES_Xdb", resourceCulture);
            }
        }
        
        internal static string HEADING_Ldb {
            get {
                return ResourceManager.GetString("HEADING_Ldb", resourceCulture);
            }
        }
        
        internal static string HEADING_ReservedLsaps {
            get {
                return ResourceManager.GetString("HEADING_ReservedLsaps", resourceCulture);
            }
        }
        
        internal static string HEADING_Xdb {
            get {
                return ResourceManager.GetString("HEADING_Xdb", resourceCulture);
            }
        }
    }
}
