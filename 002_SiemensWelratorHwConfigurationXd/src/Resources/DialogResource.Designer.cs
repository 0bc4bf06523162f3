namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DialogResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal DialogResource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources.DialogResource", typeof(DialogResource).Assembly);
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
        
        internal static string Column_OrderNumber {
            get {
                return ResourceManager.GetString("Column_OrderNumber", resourceCulture);
            }
        }
        
        internal static string Column_Password {
            get {
                return ResourceManager.GetString("Column_Password", resourceCulture);
            }
        }
        
        internal static string Column_PowerConsumption {
            get {
                return ResourceManager.GetString("Column_PowerConsumption", resourceCulture);
            }
        }
        
        internal static string Column_Protection {
            get {
                return ResourceManager.GetString("Column_Protection", resourceCulture);
            }
        }
        
        internal static string Column_Protection_Second {
            get {
                return ResourceManager.GetString("Column_Protection_Second", resourceCulture);
            }
        }
        
        internal static string Column_Protection_fifth {
            get {
                return ResourceManager.GetString("Column_Protection_fifth", resourceCulture);
            }
        }
        
        internal static string Column_Protection_first {
            get {
                return ResourceManager.GetString("Column_Protection_first", resourceCulture);
            }
        }
        
        internal static string Column_Protection_fourth {
            get {
                return ResourceManager.GetString("Column_Protection_fourth", resourceCulture);
            }
        }
        
        internal static string Column_Protection_third {
            get {
                return ResourceManager.GetString("Column_Protection_third", resourceCulture);
            }
        }
        
        internal static string Column_ReadBlocks {
            get {
                return ResourceManager.GetString("Column_ReadBlocks", resourceCulture);
            }
        }
        
        internal static string Column_Slot {
            get {
                return ResourceManager.GetString("Column_Slot", resourceCulture);
            }
        }
        
        internal static string Column_TypeName {
            get {
                return ResourceManager.GetString("Column_TypeName", resourceCulture);
            }
        }
        
        internal static string Column_WriteBlocks {
            get {
                return ResourceManager.GetString("Column_WriteBlocks", resourceCulture);
            }
        }
        
        internal static string ConfirmPassword {
            get {
                return ResourceManager.GetString("ConfirmPassword", resourceCulture);
            }
        }
        
        internal static string EnterPassword {
            get {
                return ResourceManager.GetString("EnterPassword", resourceCulture);
            }
        }
        
        internal static string Heading_LdbConfiguration {
            get {
                return ResourceManager.GetString("Heading_LdbConfiguration", resourceCulture);
            }
        }
        
        internal static string Heading_ReserveLSAP {
            get {
                return ResourceManager.GetString("Heading_ReserveLSAP", resourceCulture);
            }
        }
        
        internal static string Heading_XdbConfiguration {
            get {
                return ResourceManager.GetString("Heading_XdbConfiguration", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Icon ICO_HWCN_ProtectionLevelCheck {
            get {
                object obj = ResourceManager.GetObject("ICO_HWCN_ProtectionLevelCheck", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon ICO_HWCN_StatusFailsafe {
            get {
                object obj = ResourceManager.GetObject("ICO_HWCN_StatusFailsafe", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon ICO_PE_ButtonCancel {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_ButtonCancel", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon ICO_PE_ButtonOK {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_ButtonOK", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon ICO_PE_CompareEmpty {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_CompareEmpty", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon ICO_PE_Goto {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_Goto", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static string LabelXdbFilePassword {
            get {
                return ResourceManager.GetString("LabelXdbFilePassword", resourceCulture);
            }
        }
        
        internal static string LegacyAccessControlStatus_FailSafeFullPassword {
            get {
                return ResourceManager.GetString("LegacyAccessControlStatus_FailSafeFullPassword", resourceCulture);
            }
        }
        
        internal static string LegacyAccessControlStatus_FullPassword {
            get {
                return ResourceManager.GetString("LegacyAccessControlStatus_FullPassword", resourceCulture);
            }
        }
        
        internal static string LegacyAccessControlStatus_HMIPassword {
            get {
                return ResourceManager.GetString("LegacyAccessControlStatus_HMIPassword", resourceCulture);
            }
        }
        
        internal static string LegacyAccessControlStatus_ReadPassword {
            get {
                return ResourceManager.GetString("LegacyAccessControlStatus_ReadPassword", resourceCulture);
            }
        }
        
        internal static string MsgPasswordEmpty {
            get {
                return ResourceManager.GetString("MsgPasswordEmpty", resourceCulture);
            }
        }
        
        internal static string MsgPasswordIsEmpty {
            get {
                return ResourceManager.GetString("MsgPasswordIsEmpty", resourceCulture);
            }
        }
        
        internal static string MsgPasswordMatch {
            get {
                return ResourceManager.GetString("MsgPasswordMatch", resourceCulture);
            }
        }
        
        internal static string Msg_ValueOutOfRange {
            get {
                return ResourceManager.GetString("Msg_ValueOutOfRange", resourceCulture);
            }
        }
        
        internal static string Title_LdbConfiguration_Dialog {
            get {
                return ResourceManager.GetString("Title_LdbConfiguration_Dialog", resourceCulture);
            }
        }
        
        internal static string Title_XdbConfiguration_Dialog {
            get {
                return ResourceManager.GetString("Title_XdbConfiguration_Dialog", resourceCulture);
            }
        }
        
        internal static string Tooltip_LSAP_ConnectionName {
            get {
                return ResourceManager.GetString("Tooltip_LSAP_ConnectionName", resourceCulture);
            }
        }
        
        internal static string UndoText_FilePasswordChanged {
            get {
                return ResourceManager.GetString("UndoText_FilePasswordChanged", resourceCulture);
            }
        }
        
        internal static string UndoText_HwInterruptsEventDeregisterted {
            get {
                return ResourceManager.GetString("UndoText_HwInterruptsEventDeregisterted", resourceCulture);
            }
        }
        
        internal static string UndoText_HwInterruptsEventRegisterted {
            get {
                return ResourceManager.GetString("UndoText_HwInterruptsEventRegisterted", resourceCulture);
            }
        }
        
        internal static string UndoText_LdbDontGenerateFile {
            get {
                return ResourceManager.GetString("UndoText_LdbDontGenerateFile", resourceCulture);
            }
        }
        
        internal static string UndoText_LdbGenerateFile {
            get {
                return ResourceManager.GetString("UndoText_LdbGenerateFile", resourceCulture);
            }
        }
        
        internal static string UndoText_LdbPathChanged {
            get {
                return ResourceManager.GetString("UndoText_LdbPathChanged", resourceCulture);
            }
        }
        
        internal static string UndoText_Lsap {
            get {
                return ResourceManager.GetString("UndoText_Lsap", resourceCulture);
            }
        }
        
        internal static string UndoText_LsapReleased {
            get {
                return ResourceManager.GetString("UndoText_LsapReleased", resourceCulture);
            }
        }
        
        internal static string UndoText_LsapReserved {
            get {
                return ResourceManager.GetString("UndoText_LsapReserved", resourceCulture);
            }
        }
        
        internal static string UndoText_XdbDontGenerateFile {
            get {
                return ResourceManager.GetString("UndoText_XdbDontGenerateFile", resourceCulture);
            }
        }
        
        internal static string UndoText_XdbGenerateFile {
            get {
                return ResourceManager.GetString("UndoText_XdbGenerateFile", resourceCulture);
            }
        }
        
        internal static string UndoText_XdbPathChanged {
            get {
                return ResourceManager.GetString("UndoText_XdbPathChanged", resourceCulture);
            }
        }
    }
}
