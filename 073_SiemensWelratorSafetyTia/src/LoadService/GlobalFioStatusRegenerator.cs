/*
 * Restores the offline global FIO status blocks from their online counterparts, matched by RID.
 * Each online block must find an offline block with the same RID and the same name. For each
 * match, a GlobalFIOStatusBlockInfo is created and linked to the offline block's code block, the
 * block is marked as having failsafe intent, and the online hardware signature values are copied.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class GlobalFioStatusRegenerator : IDataRegenerator
    {
        private readonly IOnlineFioStatusBlockRegenerationData
            m_OnlineFioStatusBlockRegenerationData;

        /// <summary>
        /// Read from the regeneration data on every access, so it always returns that object's
        /// current dictionary.
        /// </summary>
        private IDictionary<uint, IGlobalFIOStatusBlock>
            AllPotentialGlobalFioStatusOfflineBlocksByRid => this
            .m_OnlineFioStatusBlockRegenerationData
            .AllPotentialGlobalFioStatusOfflineBlocksByRid;

        public GlobalFioStatusRegenerator(
            IOnlineFioStatusBlockRegenerationData
                onlineFioStatusBlockRegenerationData)
        {
            this.m_OnlineFioStatusBlockRegenerationData =
                onlineFioStatusBlockRegenerationData;
        }

        #region IDataRegenerator implementation

        public bool Regenerate()
        {
            foreach (IGlobalFioStatusOnlineBlock onlineGlobalFioStatusBlock in this
                         .m_OnlineFioStatusBlockRegenerationData
                         .AllGlobalFioStatusOnlineBlocks)
            {
                // The first online block with no offline match by RID, or with a different name,
                // ends the loop with false. Blocks processed before it stay regenerated, and later
                // ones are not touched.
                if (!this.AllPotentialGlobalFioStatusOfflineBlocksByRid.TryGetValue(
                        onlineGlobalFioStatusBlock.Rid, out IGlobalFIOStatusBlock
                            globalFioStatusOfflineBlock))
                {
                    return false;
                }

                if (globalFioStatusOfflineBlock.Name != onlineGlobalFioStatusBlock.Name)
                {
                    return false;
                }

                this.RegenerateGlobalFioStatusBlock(onlineGlobalFioStatusBlock,
                    globalFioStatusOfflineBlock);
            }

            return true;
        }

        #endregion

        #region Private methods

        private void RegenerateGlobalFioStatusBlock(
            IGlobalFioStatusOnlineBlock
                globalFioStatusOnlineBlock,
            IGlobalFIOStatusBlock
                globalFioStatusOfflineBlock)
        {
            var codeBlock = globalFioStatusOfflineBlock
                .ExtractEncapsulatedCoreObject();
            // The info object is created in the code block's own context and linked back to that
            // same code block under GlobalFIOStatusBlockToCodeBlock.
            GlobalFIOStatusBlockInfo.CreateInstance(codeBlock.Context, codeBlock)
                .AddLink(GlobalFIOStatusBlockInfo
                        .GlobalFIOStatusBlockToCodeBlock,
                    codeBlock);

            globalFioStatusOfflineBlock.HasFailsafeIntent = true;
            globalFioStatusOfflineBlock.HardwareSignatureDuringGeneration = globalFioStatusOnlineBlock.HardwareSignatureDuringGeneration;
            globalFioStatusOfflineBlock.HardwareSignatureType = globalFioStatusOnlineBlock.HardwareSignatureType;
        }

        #endregion
    }
}
