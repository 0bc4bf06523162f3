/*
 * Copies the used-in-F-program flag and the certification-relevance flag from each online
 * regeneration block data onto the offline F-block it refers to. It never fails and returns true,
 * also when there is no block data.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Copies the failsafe attributes of the OnlineFBlocks onto the related offline FBlocks (Like used, certificate relevance)
    /// </summary>
    internal class FailsafeAttributesRegenerator : IDataRegenerator
    {
        #region Fields
        private readonly IEnumerable<IOnlineRegenerationBlockData> m_AllRegenerationBlockDatas;
        #endregion

        #region Constructors

        public FailsafeAttributesRegenerator(IOnlineRegenerationData onlineRegenerationData)
        {
            m_AllRegenerationBlockDatas = onlineRegenerationData.OnlineRegenerationBlockData;
        }
        #endregion
        
        public bool Regenerate()
        {
            foreach (IOnlineRegenerationBlockData regenerationBlockData in m_AllRegenerationBlockDatas)
            {
                // Both values are overwritten without any check, so the online values replace
                // whatever the offline block held.
                regenerationBlockData.FBlock.UsedInFProgram = regenerationBlockData.UsedInFProgram;
                regenerationBlockData.FBlock.RelevantForCertification = regenerationBlockData.RelevantForCertification;
            }

            return true;
        }
    }
}
