namespace Siemens.Welrator.HwConfiguration.PNFunctions.Globals.Interfaces
{
    /// <summary>
    /// Values of the PROFINET syntax the GSDML export and the address mapping share.
    /// </summary>
    public interface IPNSyntax
    {
        /// <summary>The communication type (AMCommunicationType) of an address mapping's virtual submodule.</summary>
        public enum AM_TYPE
        {
            SAFETY = 21
        }

        /// <summary>The direction of the data items of a GSDML submodule.</summary>
        public enum GSDML_IO_TYPE
        {
            IN = 1,
            OUT = 2
        }
    }
}
