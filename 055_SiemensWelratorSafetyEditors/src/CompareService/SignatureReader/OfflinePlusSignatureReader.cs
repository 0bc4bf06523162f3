namespace Siemens.Welrator.Safety.Editors.CompareService.SignatureReader
{
    using global::Siemens.Welrator.Safety.Interface.FOM;
    using global::Siemens.Welrator.Safety.Interface.SignatureService;

    /// <summary>
    /// Class for recognize the correct Signature-reader classes
    /// </summary>
    internal class OfflinePlusSignatureReader : ISignature
    {
        private readonly IOfflineBlockBase m_Block;


        /// <summary>
        /// Read the Signature
        /// </summary>
        public string Signature => "0x" + $@"{ m_Block.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value:X08}";


        public OfflinePlusSignatureReader(IOfflineBlockBase block)
        {
            m_Block = block;
        }
    }
}
