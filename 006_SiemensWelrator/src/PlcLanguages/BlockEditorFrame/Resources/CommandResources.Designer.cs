namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und starten Sie dann ResGen
    // mit der /str-Option erneut, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class CommandResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CommandResources() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources.CommandResources", typeof(CommandResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Adapt idents in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionAdaptIdents {
            get {
                return ResourceManager.GetString("DescriptionAdaptIdents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Capture in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionCapture {
            get {
                return ResourceManager.GetString("DescriptionCapture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Change block header in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionChangeBlockHeader {
            get {
                return ResourceManager.GetString("DescriptionChangeBlockHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Change instruction grids layout in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionChangeInstructionGridsLayout {
            get {
                return ResourceManager.GetString("DescriptionChangeInstructionGridsLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Change network comment in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionChangeNetworkComment {
            get {
                return ResourceManager.GetString("DescriptionChangeNetworkComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Change network title in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionChangeNetworkTitle {
            get {
                return ResourceManager.GetString("DescriptionChangeNetworkTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Copy networks in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionCopyNetworks {
            get {
                return ResourceManager.GetString("DescriptionCopyNetworks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cut networks in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionCutNetworks {
            get {
                return ResourceManager.GetString("DescriptionCutNetworks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Delete capture in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionDeleteCapture {
            get {
                return ResourceManager.GetString("DescriptionDeleteCapture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Delete network in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionDeleteNetwork {
            get {
                return ResourceManager.GetString("DescriptionDeleteNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drag drop multiple networks in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionDragDropMultipleNetworks {
            get {
                return ResourceManager.GetString("DescriptionDragDropMultipleNetworks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drag drop single network in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionDragDropSingleNetwork {
            get {
                return ResourceManager.GetString("DescriptionDragDropSingleNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Edit call type in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionEditCallType {
            get {
                return ResourceManager.GetString("DescriptionEditCallType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Edit tag in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionEditTag {
            get {
                return ResourceManager.GetString("DescriptionEditTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Move networks in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionMoveNetworks {
            get {
                return ResourceManager.GetString("DescriptionMoveNetworks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Paste multiple networks in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionPasteMultipleNetworks {
            get {
                return ResourceManager.GetString("DescriptionPasteMultipleNetworks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Paste one network in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionPasteOneNetwork {
            get {
                return ResourceManager.GetString("DescriptionPasteOneNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Global replace  in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionReplaceAll {
            get {
                return ResourceManager.GetString("DescriptionReplaceAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rollback action  in block &quot;{0}&quot; imitiert.
        /// </summary>
        public static string DescriptionRollback {
            get {
                return ResourceManager.GetString("DescriptionRollback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Set automatic network title in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionSetAutomaticNetworkTitle {
            get {
                return ResourceManager.GetString("DescriptionSetAutomaticNetworkTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Update block call(s) in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionUpdateBlockCall {
            get {
                return ResourceManager.GetString("DescriptionUpdateBlockCall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Update library element version in block "{0}" imitiert.
        /// </summary>
        public static string DescriptionUpdateLibraryElementVersion {
            get {
                return ResourceManager.GetString("DescriptionUpdateLibraryElementVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Libraries in block "{0}" were updated imitiert.
        /// </summary>
        public static string DescriptionUpdateLibraryVersion {
            get {
                return ResourceManager.GetString("DescriptionUpdateLibraryVersion", resourceCulture);
            }
        }
    }
}
