namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// This structure holds detailed address infomation about a tag.
    /// </summary>
    public struct AddressDetails
    {
        /// <summary>
        /// The start bit address in the logical range.
        /// </summary>
        internal int StartBitAddress;

        /// <summary>
        /// The end bit address in the logical range.
        /// </summary>
        internal int EndBitAddress;

        /// <summary>
        /// The start byte address in the logical range.
        /// </summary>
        internal int StartByteAddress;

        /// <summary>
        /// The end byte address in the logical range.
        /// </summary>
        internal int EndByteAddress;

        /// <summary>
        /// The block length of the tag.
        /// </summary>
        internal int Length;

        /// <summary>
        /// The module or module part relative start address.
        /// </summary>
        internal float StartAddress;

        /// <summary>
        /// The module or module part relative end address.
        /// </summary>
        internal float EndAddress;

        /// <summary>
        /// The absolute equivalent of an address. This is always an input address
        /// because outputs have no readable values which could be traced.
        /// </summary>
        internal string LogicalAddress;
    }
}
