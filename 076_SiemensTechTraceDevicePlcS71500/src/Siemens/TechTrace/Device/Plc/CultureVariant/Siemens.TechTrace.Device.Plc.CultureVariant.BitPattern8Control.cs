namespace Siemens.TechTrace.Device.Plc.CultureVariant {
    /// <summary>
    ///   The resources of the BitPattern8Control (its texts, looked up by name in the resources of that name), in the manner
    ///   of the part's other culture-variant resource classes.
    /// </summary>
    internal class BitPattern8Control {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal BitPattern8Control() {
        }
        
        /// <summary>
        ///   The ResourceManager of the texts, made on first use.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Siemens.TechTrace.Device.Plc.CultureVariant.BitPattern8Control", typeof(BitPattern8Control).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   The culture the texts are looked up in; null for the thread's UI culture.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
