/*
 * Supplies a signature string for a fail-safe block. It is empty while the owning F-CPU's safety
 * program is not compiled; otherwise it is zero formatted as 0x followed by eight hex digits,
 * whatever the block's own data.
 */
namespace Siemens.Welrator.Safety.Editors.CompareService.SignatureReader
{
    using global::Siemens.Welrator.Safety.Interface.FOM;

    internal class OfflineSystemSignatureReader : ISignature
    {
        private readonly IFBlock m_Block;

        /// <summary>
        /// Read the Signature
        /// </summary>
        public string Signature
        {
            get
            {
                if (!m_Block.FCpu.FailsafeProgram.Compiled)
                {
                    return string.Empty;
                }
                return "0x" + $@"{0:X08}";
            }
        }

        public OfflineSystemSignatureReader(IFBlock block)
        {
            m_Block = block;
        }
    }
}
