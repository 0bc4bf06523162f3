using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Keeps the CRCs from the last AreEqual call so the caller can report them after a mismatch.
    /// </summary>
    internal class CrcChecker
    {
        private readonly IFailsafeBasicBlockLogic m_FBlockLogic;

        private uint m_OfflineBlockCrc;
        public uint OfflineBlockCrc
        {
            get
            {
                return m_OfflineBlockCrc;
            }
        }

        private uint m_OnlineBlockCrc;
        public uint OnlineBlockCrc
        {
            get
            {
                return m_OnlineBlockCrc;
            }
        }

        public CrcChecker(IFailsafeBasicBlockLogic fBlockLogic)
        {
            m_FBlockLogic = fBlockLogic;
        }

        /// <summary>
        /// Returns true if the online CRC is equal to the offline CRC.
        /// NOTE: We do *not* read any caches from the CPU here. The caller must care for this.
        /// </summary>
        /// <param name="blockObject1">offline block</param>
        /// <param name="blockObject2">online block</param>
        public bool AreEqual(ICoreObject blockObject1, IFOnlineBlock blockObject2)
        {
            // Missing blocks or a missing online block are unequal; the stored CRCs keep the
            // values from the previous call.
            if (blockObject1 == null || blockObject2 == null || !blockObject2.IsSpecificBlockExisting)
            {
                return false;
            }

            // The checksum is cast to uint so it can be compared with the online CheckSum.
            m_OfflineBlockCrc = (uint)m_FBlockLogic.GetBlockChecksum(blockObject1);

            m_OnlineBlockCrc = 0;

            m_OnlineBlockCrc = blockObject2.CheckSum;

            return m_OfflineBlockCrc == m_OnlineBlockCrc;
        }
    }
}
