using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Upload.ForcedRedundancyLevelUpload
{
    internal class ArCommunicationDataDto : IArCommunicationDataDto
    {
        public int ArType => GetArtype();

        private readonly byte[] m_ArCommunicationData;

        /// <summary>
        /// Byte array index of the ARType (ivr-function)
        /// </summary>
        private const int s_ArTypeStartingByteIndex = 10;
        private const int s_ErrorCode = -1;

        public ArCommunicationDataDto(byte[] arCommunicationData)
        {
            m_ArCommunicationData = arCommunicationData ?? throw new ArgumentNullException(nameof(arCommunicationData));
        }
        /// <summary>
        /// Returns the AR type of the current IO Controller AR
        /// </summary>
        /// <returns>ar type</returns>
        private int GetArtype()
        {
            const int startBit = 0;
            const int endBit = 16;
            // The 16 bit field begins at byte 10 and needs bytes 10 and 11. A shorter array
            // returns -1.
            if (m_ArCommunicationData.Length >= 12)
            {
                return Transformator.ReadBitfieldBased16(m_ArCommunicationData, s_ArTypeStartingByteIndex, startBit, endBit);
            }
            return s_ErrorCode;
        }
    }
}
