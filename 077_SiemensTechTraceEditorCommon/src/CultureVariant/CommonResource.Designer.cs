namespace Siemens.TechTrace.Editor.Common.CultureVariant {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    internal class CommonResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CommonResource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Siemens.TechTrace.Editor.Common.CultureVariant.CommonResource", typeof(CommonResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AuthorValidator_TooManyCharacter {
            get {
                return ResourceManager.GetString("AuthorValidator_TooManyCharacter", resourceCulture);
            }
        }
        
        internal static string Command_UndoRedoText_ModifyProperty {
            get {
                return ResourceManager.GetString("Command_UndoRedoText_ModifyProperty", resourceCulture);
            }
        }
        
        internal static string Command_UndoRedoText_ModifyPropertyOnly {
            get {
                return ResourceManager.GetString("Command_UndoRedoText_ModifyPropertyOnly", resourceCulture);
            }
        }
        
        internal static string CommentValidator_TooManyCharacter {
            get {
                return ResourceManager.GetString("CommentValidator_TooManyCharacter", resourceCulture);
            }
        }
        
        internal static string CursorVerticalDifferenceTypeConverter_AbsoluteTimeFormat {
            get {
                return ResourceManager.GetString("CursorVerticalDifferenceTypeConverter_AbsoluteTimeFormat", resourceCulture);
            }
        }
        
        internal static string CursorVerticalTypeConverter_AbsoluteTimeFormat {
            get {
                return ResourceManager.GetString("CursorVerticalTypeConverter_AbsoluteTimeFormat", resourceCulture);
            }
        }
        
        internal static string LongTimeUnitDays {
            get {
                return ResourceManager.GetString("LongTimeUnitDays", resourceCulture);
            }
        }
        
        internal static string LongTimeUnitHours {
            get {
                return ResourceManager.GetString("LongTimeUnitHours", resourceCulture);
            }
        }
        
        internal static string LongTimeUnitMicroSeconds {
            get {
                return ResourceManager.GetString("LongTimeUnitMicroSeconds", resourceCulture);
            }
        }
        
        internal static string LongTimeUnitMilliSeconds {
            get {
                return ResourceManager.GetString("LongTimeUnitMilliSeconds", resourceCulture);
            }
        }
        
        internal static string LongTimeUnitMinutes {
            get {
                return ResourceManager.GetString("LongTimeUnitMinutes", resourceCulture);
            }
        }
        
        internal static string LongTimeUnitNanoSeconds {
            get {
                return ResourceManager.GetString("LongTimeUnitNanoSeconds", resourceCulture);
            }
        }
        
        internal static string LongTimeUnitSeconds {
            get {
                return ResourceManager.GetString("LongTimeUnitSeconds", resourceCulture);
            }
        }
        
        internal static string ProjectAddToHeader {
            get {
                return ResourceManager.GetString("ProjectAddToHeader", resourceCulture);
            }
        }
        
        internal static string TimeUnitAutomatic {
            get {
                return ResourceManager.GetString("TimeUnitAutomatic", resourceCulture);
            }
        }
        
        internal static string TypeConverter_InvalidFormat {
            get {
                return ResourceManager.GetString("TypeConverter_InvalidFormat", resourceCulture);
            }
        }
        
        internal static string UnitLengthValidator_TooManyCharacter {
            get {
                return ResourceManager.GetString("UnitLengthValidator_TooManyCharacter", resourceCulture);
            }
        }
        
        internal static string VersionConflictWarningHeader {
            get {
                return ResourceManager.GetString("VersionConflictWarningHeader", resourceCulture);
            }
        }
    }
}
