/*
 * Shared base for signature writers: derived classes implement the three store and reset
 * operations, while this class supplies helpers that write a 32-bit functional signature into a
 * block's signature supplement. Storing a block signature passes through a guard. For plain code
 * blocks that are know-how protected and locked, the stored value is not overwritten but compared
 * with the calculated one, and a mismatch raises FunctionalSignatureException unless a developer
 * setting turns that check off. Resetting writes zero to a block and, for function blocks, to each
 * of its instance data blocks.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    internal abstract class BaseFSignatureWriter : IFSignatureWriter
    {
        /// <summary>
        /// Zero is the value the reset helpers write, both here and in derived writers.
        /// </summary>
        protected const uint ResetValue = 0;

        readonly IFailsafeDevSetting m_DeveloperSetting;

        protected BaseFSignatureWriter(IFailsafeDevSetting developperSetting)
        {
            m_DeveloperSetting = developperSetting ?? throw new System.ArgumentNullException(nameof(developperSetting));
        }

        public abstract void StoreCalculatedFunctionalSignatures(IFProgram fProgram, IFProgramFETree fProgramFeTree);

        public abstract void StoreCalculatedSystemSignature(IFProgram fProgram, IFProgramFETree fProgramFeTree);

        public abstract void ResetStoredSignatures(IFProgram fProgram);

        protected void StoreBlockFSignature(IBlockFunctionalElement blockFE)
        {
            uint functionalSignature = blockFE.BlockSignature.GetValue<uint>();
            // The verify lambda reads the signature currently stored on the block and compares it
            // with the calculated one. The store lambda runs only for blocks that are not locked
            // know-how protected.
            StoreValueIfNotWriteProtected(blockFE.FBlock, () => blockFE.FBlock.GetSupplement<Siemens.Welrator.Safety.Interface.SignatureService.IBlockSignatureSupplement>().FunctionalSignature.Value == functionalSignature, () => SetBlocksFSignature(blockFE.FBlock, functionalSignature));
        }

        protected void ResetBlockFSignatureWithIDBs(IFBlock block)
        {
            SetBlocksFSignature(block, ResetValue);

            if (block is IFFunctionBlock fb)
            {
                foreach (var idb in fb.InstanceDataBlocks)
                {
                    SetBlocksFSignature(idb, ResetValue);
                }
            }
        }

        protected void SetBlocksFSignature(IFBlock block, uint valueToStore)
        {
            var sig = block.GetSupplement<Siemens.Welrator.Safety.Interface.SignatureService.IBlockSignatureSupplement>();
            sig.FunctionalSignature.Value = valueToStore;
        }

        protected void StoreValueIfNotWriteProtected(IFBlock fBlock, System.Func<bool> verifyStoredValue, System.Action storeAction)
        {
            if (fBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
            {
                if (!IsSkipSignatureException)
                {
                    if (!verifyStoredValue())
                    {
                        throw new FunctionalSignatureException("Stored value of user khp block is different to calculated.");
                    }
                }
            }
            else
            {
                storeAction();
            }
        }

        /// <summary>
        /// True when the FailsafeCiphering developer setting is active; a protected block whose
        /// stored signature differs is then accepted without an exception.
        /// </summary>
        private bool IsSkipSignatureException => m_DeveloperSetting.IsDeveloperSettingActive(DevelopmentSettings.FailsafeCiphering);
    }
}
