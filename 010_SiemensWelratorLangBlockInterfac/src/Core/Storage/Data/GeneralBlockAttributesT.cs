namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data
{
    /// <summary>
    /// T structure for the general Attributes of a block
    /// </summary>
    internal sealed class GeneralBlockAttributesT
    {
        /// <summary>
        /// The classic bit size
        /// </summary>
        public uint ClassicBitsize { get; set; }

        /// <summary>
        /// The retain bit size
        /// </summary>
        public uint RetainBitsize { get; set; }

        /// <summary>
        /// The volatile bit size
        /// </summary>
        public uint VolatileBitsize { get; set; }

        /// <summary>
        /// The TComBitsize
        /// </summary>
        public int TComBitsize { get; set; }

        /// <summary>
        /// The LStackSize
        /// </summary>
        public int LStackSize { get; set; }

    }

   
}
