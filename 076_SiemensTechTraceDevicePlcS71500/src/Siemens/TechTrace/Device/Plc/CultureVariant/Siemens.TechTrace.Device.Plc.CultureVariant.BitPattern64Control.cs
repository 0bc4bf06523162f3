namespace Siemens.TechTrace.Device.Plc.CultureVariant {
    /// <summary>
    ///   The resources of the BitPattern64Control (its texts, looked up by name in the resources of that name), in the manner
    ///   of the part's other culture-variant resource classes.
    /// </summary>
    internal class BitPattern64Control {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal BitPattern64Control() {
        }
        
        /// <summary>
        ///   The ResourceManager of the texts, made on first use.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Siemens.TechTrace.Device.Plc.CultureVariant.BitPattern64Control", typeof(BitPattern64Control).Assembly);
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
