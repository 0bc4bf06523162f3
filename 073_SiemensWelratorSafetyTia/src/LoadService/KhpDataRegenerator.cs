/*
 * Copies KHP data from the online F-blocks into the offline F-blocks that carry a block extension.
 * Each online block is looked up by the offline block's RID.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class KhpDataRegenerator : IDataRegenerator
    {
        private readonly IEnumerable<IFBlock> m_AllFBlocks;
        private readonly IFailsafeOnlineService m_FailsafeOnlineService;

        public KhpDataRegenerator(IOnlineRegenerationData onlineRegenerationData)
        {
            this.m_AllFBlocks = onlineRegenerationData.AllFBlocks;
            this.m_FailsafeOnlineService = onlineRegenerationData.FailsafeOnlineService;
        }

        #region IDataRegenerator implementation

        /// <summary>
        ///     Sets the KHP data of the offline F-blocks from their online counterparts.
        /// </summary>
        public bool Regenerate()
        {
            // Blocks without an extension are never looked up online.
            foreach (IFBlock fBlock in this.m_AllFBlocks)
            {
                if (fBlock.HasBlockExtension)
                {
                    IFOnlineBlock onlineBlock =
                        this.m_FailsafeOnlineService.GetOnlineBlockFromEsOnlineTree(
                            fBlock.Rid);
                    // The two type checks are independent. An extension that implements both
                    // interfaces gets the compile time and also the store-consistency flag and
                    // local data size.
                    if (fBlock.FBlockExtension is IFCodedSystemBlock codedSystemBlock)
                    {
                        codedSystemBlock.KhpCompileTimeOfPlain =
                            onlineBlock.KhpCompileTimeOfPlain;
                    }

                    if (fBlock.FBlockExtension is IFPlainSourceBlock plainSourceBlock)
                    {
                        plainSourceBlock.KhpStoreConsistent = onlineBlock.KhpStoreConsistent;
                        plainSourceBlock.LocalDataByteSize = onlineBlock.LocalDataByteSize;
                    }
                }
            }

            // Every path that completes returns true; no block makes this method report failure.
            return true;
        }

        #endregion
    }
}
