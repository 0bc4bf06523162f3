namespace Siemens.Welrator.Safety.Editors.CompareService.SignatureReader
{
    using global::Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Class for recognize the correct Signature-reader class
    /// </summary>
    internal class ClassicSignatureReader : ISignature
    {
        private readonly IOfflineBlockBase m_Block;

        /// <summary>
        /// Read the Signature of the block's interface
        /// </summary>
        public string Signature => "0x" + $@"{m_Block.BlockInterface.Signature:X08}";

        /// <summary>
        /// Keeps the block for signature reading; no null check is made here.
        /// </summary>
        public ClassicSignatureReader(IOfflineBlockBase block)
        {
            m_Block = block;
        }
    }
}
