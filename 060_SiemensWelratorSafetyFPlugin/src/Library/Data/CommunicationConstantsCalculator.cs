#region

using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

#endregion

namespace Siemens.Welrator.Safety.FPlugin.Library.Data
{
    /// <summary>
    /// This class calculates the crc values that need to be XORed with the value of S_MODE of F_SENDDP and F_RCVDP.
    /// </summary>
    internal class CommunicationConstantsCalculator
    {
        private readonly IOfflineBlockBase m_Block;
        private const string FSendDp = "F_SENDDP";
        private const string FRcvDp = "F_RCVDP";

        /// <summary>
        /// Fixed data fed to the CRC per block kind: eight bytes for F_SENDDP, two for F_RCVDP.
        /// </summary>
        private readonly IDictionary<string, byte[]> m_DataBytes = new Dictionary<string, byte[]>()
        {
            { FSendDp, new byte[] { 0x7F, 0xFF, 0, 0, 0, 0, 0, 0 } },
            { FRcvDp, new byte[] { 0x7F, 0xFF } }
        };

        public CommunicationConstantsCalculator(IOfflineBlockBase block)
        {
            m_Block = block;
        }

        /// <summary>
        /// Calculates the correction value that needs to be applied to S_MODE of F_SendDP and F_RcvDP, to toggle the most significant bit.
        /// </summary>
        /// <param name="bsignature">The current bsignature value</param>
        /// <returns>The correction value that needs to be XORed with the S_MODE value.</returns>
        public long CalculateCorrectionForToggleMsb(ushort bsignature)
        {
            // Toggles bit 15 of the signature before the CRC; for example 0x1234 becomes
            // 0x9234.
            return CalculateCorrectionValues((ushort)(bsignature ^ 0x8000));
        }

        /// <summary>
        /// Calculates the correction value that needs to be applied to S_MODE of F_SendDP and F_RcvDP, to set the most significant bit to 0.
        /// </summary>
        /// <param name="bsignature">The current bsignature value</param>
        /// <returns>The correction value that needs to be XORed with the S_MODE value.</returns>
        public long CalculateCorrectionForSetMsb(ushort bsignature)
        {
            // Clears bit 15 of the signature before the CRC; for example 0x9234 becomes 0x1234.
            return CalculateCorrectionValues((ushort)(bsignature & 0x7fff));
        }

        private long CalculateCorrectionValues(ushort corrValue)
        {
            // The signature value serves as the CRC start value over the block's data bytes.
            return Crc16.Calc_4EAB(GetDataBytes(), corrValue);
        }

        private byte[] GetDataBytes()
        {
            // Name comparison is exact and case sensitive; any other block fails here instead of
            // with a KeyNotFoundException.
            if (!m_Block.Name.Equals(FSendDp) && !m_Block.Name.Equals(FRcvDp))
                throw new InvalidOperationException(m_Block.Name + " is not F_SENDDP or F_RCVDP.");
            return m_DataBytes[m_Block.Name];
        }
    }
}
