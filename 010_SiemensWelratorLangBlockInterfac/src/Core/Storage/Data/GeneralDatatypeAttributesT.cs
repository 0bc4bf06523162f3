namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data
{
    /// <summary>
    /// T structure for the general Attributes of a datatype
    /// </summary>
    internal sealed class GeneralDatatypeAttributesT
    {
        /// <summary>
        /// The Widest member Bitsize
        /// </summary>
        public uint WidestMemberBitsize { get; set; }
    }

   
}
