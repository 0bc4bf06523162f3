namespace Siemens.Welrator.PlcLanguages.TechnologicalService {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Siemens.Welrator.PlcLanguages.TechnologicalService.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Additionalinformation {
            get {
                return ResourceManager.GetString("Additionalinformation", resourceCulture);
            }
        }
        
        internal static string AxisFullName {
            get {
                return ResourceManager.GetString("AxisFullName", resourceCulture);
            }
        }
        
        internal static string FeedbacksServicePackProjectCompatibilityTitle {
            get {
                return ResourceManager.GetString("FeedbacksServicePackProjectCompatibilityTitle", resourceCulture);
            }
        }
        
        internal static string Header_PidCntrl {
            get {
                return ResourceManager.GetString("Header_PidCntrl", resourceCulture);
            }
        }
        
        internal static string Header_PidCntrl_ToFolder {
            get {
                return ResourceManager.GetString("Header_PidCntrl_ToFolder", resourceCulture);
            }
        }
        
        internal static string HeaderMotion {
            get {
                return ResourceManager.GetString("HeaderMotion", resourceCulture);
            }
        }
        
        internal static string HeaderMotion_ToFolder {
            get {
                return ResourceManager.GetString("HeaderMotion_ToFolder", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon ICO_PE_PresOBNormal {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_PresOBNormal", resourceCulture);
                return new System.Drawing.Icon((System.Drawing.Icon)(obj), Siemens.Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16), 0));
            }
        }
        
        internal static System.Drawing.Icon ICO_PE_PresTOPidActive {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_PresTOPidActive", resourceCulture);
                return new System.Drawing.Icon((System.Drawing.Icon)(obj), Siemens.Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16), 0));
            }
        }
        
        internal static System.Drawing.Icon ICO_PE_PresTOPidHover {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_PresTOPidHover", resourceCulture);
                return new System.Drawing.Icon((System.Drawing.Icon)(obj), Siemens.Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16), 0));
            }
        }
        
        internal static System.Drawing.Icon ICO_PE_PresTOPidInactive {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_PresTOPidInactive", resourceCulture);
                return new System.Drawing.Icon((System.Drawing.Icon)(obj), Siemens.Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16), 0));
            }
        }
        
        internal static System.Drawing.Icon ICO_PE_PresTOPidNormal {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_PresTOPidNormal", resourceCulture);
                return new System.Drawing.Icon((System.Drawing.Icon)(obj), Siemens.Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16), 0));
            }
        }
        
        internal static System.Drawing.Icon ICO_PE_PresTOPosAxisActive {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_PresTOPosAxisActive", resourceCulture);
                return new System.Drawing.Icon((System.Drawing.Icon)(obj), Siemens.Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16), 0));
            }
        }
        
        internal static System.Drawing.Icon ICO_PE_PresTOPosAxisHover {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_PresTOPosAxisHover", resourceCulture);
                return new System.Drawing.Icon((System.Drawing.Icon)(obj), Siemens.Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16), 0));
            }
        }
        
        internal static System.Drawing.Icon ICO_PE_PresTOPosAxisInactive {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_PresTOPosAxisInactive", resourceCulture);
                return new System.Drawing.Icon((System.Drawing.Icon)(obj), Siemens.Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16), 0));
            }
        }
        
        internal static System.Drawing.Icon ICO_PE_PresTOPosAxisNormal {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_PresTOPosAxisNormal", resourceCulture);
                return new System.Drawing.Icon((System.Drawing.Icon)(obj), Siemens.Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16), 0));
            }
        }
        
        internal static string Motion {
            get {
                return ResourceManager.GetString("Motion", resourceCulture);
            }
        }
        
        internal static string MotionToolTip {
            get {
                return ResourceManager.GetString("MotionToolTip", resourceCulture);
            }
        }
        
        internal static string MsgBlockNameExist {
            get {
                return ResourceManager.GetString("MsgBlockNameExist", resourceCulture);
            }
        }
        
        internal static string MsgBlockNameInvalid {
            get {
                return ResourceManager.GetString("MsgBlockNameInvalid", resourceCulture);
            }
        }
        
        internal static string MsgBlockNameReserved {
            get {
                return ResourceManager.GetString("MsgBlockNameReserved", resourceCulture);
            }
        }
        
        internal static string MsgBlockNumberExist {
            get {
                return ResourceManager.GetString("MsgBlockNumberExist", resourceCulture);
            }
        }
        
        internal static string MsgCharNotAllowed {
            get {
                return ResourceManager.GetString("MsgCharNotAllowed", resourceCulture);
            }
        }
        
        internal static string MsgCompileFolderTechObject {
            get {
                return ResourceManager.GetString("MsgCompileFolderTechObject", resourceCulture);
            }
        }
        
        internal static string MsgCompileFolderTechObjects {
            get {
                return ResourceManager.GetString("MsgCompileFolderTechObjects", resourceCulture);
            }
        }
        
        internal static string MsgDecisionUpgrade {
            get {
                return ResourceManager.GetString("MsgDecisionUpgrade", resourceCulture);
            }
        }
        
        internal static string MsgInvalidBlockNumber {
            get {
                return ResourceManager.GetString("MsgInvalidBlockNumber", resourceCulture);
            }
        }
        
        internal static string MsgNoCopyTOType {
            get {
                return ResourceManager.GetString("MsgNoCopyTOType", resourceCulture);
            }
        }
        
        internal static string MsgNoRightTargetFamily {
            get {
                return ResourceManager.GetString("MsgNoRightTargetFamily", resourceCulture);
            }
        }
        
        internal static string MsgNoToInstall {
            get {
                return ResourceManager.GetString("MsgNoToInstall", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorCreateFromMasterCopyArgumentNull {
            get {
                return ResourceManager.GetString("MsgOpnErrorCreateFromMasterCopyArgumentNull", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorCreateFromMasterCopyWrongType {
            get {
                return ResourceManager.GetString("MsgOpnErrorCreateFromMasterCopyWrongType", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorCreateInvalidInstanceOfName {
            get {
                return ResourceManager.GetString("MsgOpnErrorCreateInvalidInstanceOfName", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorCreateInvalidProgrammingLanguage {
            get {
                return ResourceManager.GetString("MsgOpnErrorCreateInvalidProgrammingLanguage", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorCreateMemoryLayoutNotReadonly {
            get {
                return ResourceManager.GetString("MsgOpnErrorCreateMemoryLayoutNotReadonly", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorCreateNotSupported {
            get {
                return ResourceManager.GetString("MsgOpnErrorCreateNotSupported", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorCreateNoValidTO {
            get {
                return ResourceManager.GetString("MsgOpnErrorCreateNoValidTO", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorCreateTO {
            get {
                return ResourceManager.GetString("MsgOpnErrorCreateTO", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorCreateTOInvalidChar {
            get {
                return ResourceManager.GetString("MsgOpnErrorCreateTOInvalidChar", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorCreateTONameReserved {
            get {
                return ResourceManager.GetString("MsgOpnErrorCreateTONameReserved", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorCreateTONameTooLong {
            get {
                return ResourceManager.GetString("MsgOpnErrorCreateTONameTooLong", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorExportNotSupported {
            get {
                return ResourceManager.GetString("MsgOpnErrorExportNotSupported", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorMlImExportNotSupported {
            get {
                return ResourceManager.GetString("MsgOpnErrorMlImExportNotSupported", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorUnsupportedValueFormat {
            get {
                return ResourceManager.GetString("MsgOpnErrorUnsupportedValueFormat", resourceCulture);
            }
        }
        
        internal static string MsgOpnErrorValueNotSet {
            get {
                return ResourceManager.GetString("MsgOpnErrorValueNotSet", resourceCulture);
            }
        }
        
        internal static string MsgOpnUnknownParameter {
            get {
                return ResourceManager.GetString("MsgOpnUnknownParameter", resourceCulture);
            }
        }
        
        internal static string MsgToDesabled {
            get {
                return ResourceManager.GetString("MsgToDesabled", resourceCulture);
            }
        }
        
        internal static string MsgVersNummerUnAllowed {
            get {
                return ResourceManager.GetString("MsgVersNummerUnAllowed", resourceCulture);
            }
        }
        
        internal static string ReglerFullName {
            get {
                return ResourceManager.GetString("ReglerFullName", resourceCulture);
            }
        }
        
        internal static string SPL_MODIFY_PLC_PROGRAM {
            get {
                return ResourceManager.GetString("SPL_MODIFY_PLC_PROGRAM", resourceCulture);
            }
        }
        
        internal static string TooltipMotion {
            get {
                return ResourceManager.GetString("TooltipMotion", resourceCulture);
            }
        }
    }
}
