/*
 * Gives the trigger condition pictures from the assembly's embedded resources: each property asks
 * one ResourceManager, made on first use, for the object named like the property and casts it to
 * Bitmap, so a new picture needs a resource and a property of the same name.
 */
namespace Siemens.TechTrace.Device.Plc.CultureInvariant
{
    /// <summary>
    /// The culture-invariant resources of the trace device: the pictures the trigger control shows for each trigger
    /// condition, read by name from the assembly's resources (Siemens.TechTrace.Device.Plc.CultureInvariant.Resources).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Null until ResourceManager is first read; afterwards it holds the manager made then.
        /// </summary>
        private static global::System.Resources.ResourceManager s_ResourceManager;

        /// <summary>
        /// The ?? assignment builds the manager only on the first read and returns the stored one
        /// afterwards.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager =>
            s_ResourceManager ?? (s_ResourceManager = new global::System.Resources.ResourceManager("Siemens.TechTrace.Device.Plc.CultureInvariant.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// Every read asks the manager again, so each call returns the object GetObject gives for
        /// that name.
        /// </summary>
        internal static System.Drawing.Bitmap FallingEdge => GetBitmap(nameof(FallingEdge));
        internal static System.Drawing.Bitmap FallingSignal => GetBitmap(nameof(FallingSignal));
        internal static System.Drawing.Bitmap RecordImmediately => GetBitmap(nameof(RecordImmediately));
        internal static System.Drawing.Bitmap RisingEdge => GetBitmap(nameof(RisingEdge));
        internal static System.Drawing.Bitmap RisingSignal => GetBitmap(nameof(RisingSignal));
        internal static System.Drawing.Bitmap TagEqBitPattern => GetBitmap(nameof(TagEqBitPattern));
        internal static System.Drawing.Bitmap TagEqFALSE => GetBitmap(nameof(TagEqFALSE));
        internal static System.Drawing.Bitmap TagEqTRUE => GetBitmap(nameof(TagEqTRUE));
        internal static System.Drawing.Bitmap TagEqValue => GetBitmap(nameof(TagEqValue));
        internal static System.Drawing.Bitmap TagInRange => GetBitmap(nameof(TagInRange));
        internal static System.Drawing.Bitmap TagNeqBitPattern => GetBitmap(nameof(TagNeqBitPattern));
        internal static System.Drawing.Bitmap TagNeqValue => GetBitmap(nameof(TagNeqValue));
        internal static System.Drawing.Bitmap TagOutOfRange => GetBitmap(nameof(TagOutOfRange));

        /// <summary>
        /// GetObject returns null for a name the resources lack, and the cast passes null through;
        /// an object of another type makes the cast throw InvalidCastException.
        /// </summary>
        private static System.Drawing.Bitmap GetBitmap(string name) => (System.Drawing.Bitmap)ResourceManager.GetObject(name);
    }
}
