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
        /// Keeps the block for signature reading; no null check is made here.
        /// </summary>
        public ClassicSignatureReader(IOfflineBlockBase block)
        {
            m_Block = block;
        }
    }
}
