namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Types of the PROFINET interface model.</summary>
    internal static class PNTypes
    {
        /// <summary>The traffic classes of a frame, as its frame class gives them: unsynchronized (class 1) and standard (class 2) frames are sent asynchronously.</summary>
        internal enum ItfClassOfTrafficType : long
        {
            Unsynchronized = 1,
            Standard = 2
        }
    }
}
