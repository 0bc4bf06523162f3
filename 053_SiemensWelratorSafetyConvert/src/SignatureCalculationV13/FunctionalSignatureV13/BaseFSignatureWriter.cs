/*
 * Holds the shared logic for writing calculated functional signatures into each block's signature
 * supplement as uint values. Subclasses decide which blocks to visit in
 * StoreCalculatedFunctionalSignatures and ResetStoredSignatures, and call the protected helpers to
 * do the writing. A block that is know-how protected and locked is never written. Its stored value
 * is only compared with the calculated one, and a mismatch throws unless a developer setting is
 * active.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Storage;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    internal abstract class BaseFSignatureWriter : IFSignatureWriter
    {
        /// <summary>
        /// Value written by the reset helpers, into the block and into each instance data block of
        /// a function block.
        /// </summary>
        protected const uint ResetValue = 0;

        /// <summary>
        /// Queried on every protected-block store to decide whether a signature mismatch throws.
        /// </summary>
        private readonly IFailsafeDevSetting m_DeveloperSetting;

        public abstract void StoreCalculatedFunctionalSignatures(IFProgramFETree fProgramFeTree);

        public abstract void ResetStoredSignatures(IFProgram fProgram);

        protected BaseFSignatureWriter(IFailsafeDevSetting developperSetting)
        {
            if (developperSetting == null)
            {
                throw new ArgumentNullException("developperSetting");
            }

            m_DeveloperSetting = developperSetting;
        }

        /// <summary>
        /// Reads the calculated signature once as a uint, so the check and the store both use the
        /// same number. The check reads the stored value through the block's supplement, reached
        /// through the IFObject view of the block.
        /// </summary>
        protected void StoreBlockFSignature(IBlockFunctionalElement blockFE)
        {
            uint value = blockFE.BlockSignature.GetValue<uint>();
            StoreValueIfNotWriteProtected(
                blockFE.FBlock,
                () => ((IFObject)blockFE.FBlock).GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value == value,
                () => SetBlocksFSignature(blockFE.FBlock, value));
        }

        /// <summary>
        /// Resets the block and, only when it is a function block, each of its instance data
        /// blocks. Other block kinds reset just themselves.
        /// </summary>
        protected void ResetBlockFSignatureWithIDBs(IFBlock block)
        {
            SetBlocksFSignature(block, ResetValue);

            IFFunctionBlock fFunctionBlock = block as IFFunctionBlock;
            if (fFunctionBlock != null)
            {
                foreach (var parentInstanceDataBlock in fFunctionBlock.InstanceDataBlocks)
                {
                    SetBlocksFSignature(parentInstanceDataBlock, ResetValue);
                }
            }
        }

        protected void SetBlocksFSignature(IFBlock block, uint valueToStore)
        {
            block.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value = valueToStore;
        }

        /// <summary>
        /// For locked protected blocks, storeAction is never run. verifyStoredValue is called only
        /// when mismatches are not being skipped. For all other blocks, storeAction always runs and
        /// verifyStoredValue is never called.
        /// </summary>
        protected void StoreValueIfNotWriteProtected(IFBlock fBlock, Func<bool> verifyStoredValue, Action storeAction)
        {
            if (fBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
            {
                // The short-circuit means verifyStoredValue is not even evaluated while the
                // developer setting is active.
                if (!IsSkipSignatureException && (!verifyStoredValue()))
                {
                    throw new FunctionalSignatureException("Stored value of user khp block is different to calculated.");
                }
            }
            else
            {
                storeAction();
            }
        }

        /// <summary>
        /// True while the LogOutputToVsGeneral developer setting is active. In that case a stored
        /// value that differs from the calculated one is tolerated silently.
        /// </summary>
        private bool IsSkipSignatureException
        {
            get
            {
                return m_DeveloperSetting.IsDeveloperSettingActive(DevelopmentSettings.LogOutputToVsGeneral);
            }
        }
    }
}
