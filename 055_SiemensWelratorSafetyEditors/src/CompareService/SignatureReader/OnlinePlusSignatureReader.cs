/*
 * Reads the functional signature of one failsafe block directly from the CPU. It returns the
 * signature as an eight-digit hex string, or an empty string when the service finds no online
 * block. Every read is followed by closing the temporary online connections, whether the read
 * returns a value, returns empty or throws.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Editors.CompareService.SignatureReader
{
    /// <summary>
    /// Represents the SignatureReader for online Plus program blocks
    /// </summary>
    class OnlinePlusSignatureReader : OnlineSignatureReaderBase
    {
        public override string Signature
        {
            get
            {
                try
                {
                    // Only the signature attributes are requested for the block's Rid. Exceptions
                    // from this call are not caught here; they reach the caller after the finally
                    // block has run.
                    IFOnlineBlock fOnlineBlock= FailsafeOnlineService.GetOnlineBlock(
                        rid: m_Block.Rid,
                        source: OnlineSource.CPU,
                        attributesFilter: AttributesFilter.Signature);

                    if (fOnlineBlock != null)
                    {
                        // For example, a signature of 0x1A2B becomes "0x00001A2B": uppercase hex,
                        // padded with zeros to eight digits.
                        return String.Format(@"0x{0:X08}", fOnlineBlock.FunctionalSignature);
                    }
                }
                finally
                {
                    FailsafeOnlineService.CloseTemporaryConnections();
                }
                return string.Empty;
            }
        }

        public OnlinePlusSignatureReader(IOfflineBlockBase block, IFailsafeOnlineService failsafeOnlineService)
            :base(block, failsafeOnlineService)
        {
        }
    }
}
