namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{


    /// <summary>
    /// Stores the constants for IuM0
    /// </summary>
    internal static class IuM0Constants
    {
        /// <summary>
        /// Dataset index of the IuM0 record; the PnIo reader also uses it to redirect slot 0 to the
        /// head module.
        /// </summary>
        public static int DatasetIndex { get { return 45040; } }
    }
}
