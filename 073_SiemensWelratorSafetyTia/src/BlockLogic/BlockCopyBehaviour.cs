/*
 * Adjusts a code block or data block after it has been copied, using only the target object and
 * the classifier. When a block goes from a classic PLC to a plus PLC and the target's object state
 * is missing or unsupported, it is first re-created as a failsafe block. System folders are then
 * repaired according to how the classifier rates the target's PLC and the target block.
 * DoCopyActions is the only entry point; the private helpers ask the IecplUtilitiesWrapper
 * singleton for the PLC kind and the business logic block.
 */
namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common.SystemFolderRepair;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using Siemens.Welrator.Safety.Interfaces;
    using Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage;

    internal class BlockCopyBehaviour : ICopyBehaviour
    {
        private readonly IFolderRepair m_FolderRepair;

        private IFailsafeObjectFactory FailsafeObjectFactory { get; }

        private IFBlockCreationHandler FBlockCreationHandler { get; }

        public BlockCopyBehaviour(IFBlockCreationHandler fBlockCreationHandler,
                                  IFailsafeObjectFactory failsafeObjectFactory,
                                  IFolderRepair folderRepair)
        {
            this.m_FolderRepair = folderRepair;
            this.FailsafeObjectFactory = failsafeObjectFactory;
            this.FBlockCreationHandler = fBlockCreationHandler;
        }

        public void DoCopyActions(ICoreObject sourceObject, ICoreObject targetObject, IClassifier classifier, IFailsafeBasicBlockLogic failsafeBlockLogic)
        {
            // Only code blocks and data blocks are handled; every other source type returns with
            // no change to the target.
            if (sourceObject.IsTypeOf(typeof(global::Siemens.Welrator.Lang.Model.Blocks.CodeBlockData))
                || sourceObject.IsTypeOf(typeof(global::Siemens.Welrator.Lang.Model.Blocks.DataBlockData)))
            {
                // Migration needs all three conditions: the source sits on a classic PLC, the
                // target sits on a plus PLC, and the target block is not reported as supported
                // there.
                if (IsCopyFromClassicToPlus(sourceObject, targetObject) && !IsTargetObjectSupportedOnParentPlc(targetObject))
                {
                    MigrateClassic2PlusBlock(targetObject, failsafeBlockLogic);
                }

                // The first test classifies the target's PLC, while the else branch classifies the
                // block itself; a result other than HasElements or HasNoElements in either test
                // leaves the folders alone.
                if (classifier.IsInDomain(targetObject.GetTarget()) == ClassifierResult.HasElements)
                {
                    var targetFailsafeObject = this.FailsafeObjectFactory.Create<IOfflineBlockBase>(targetObject);

                    this.m_FolderRepair.DeleteAndRepairSystemFoldersForStandardCpu(targetFailsafeObject);
                }
                else if (classifier.IsInDomain(targetObject) == ClassifierResult.HasNoElements)
                {
                    var targetPlainBlock = this.FailsafeObjectFactory.Create<IFBlock>(targetObject);

                    // Failsafe intent is cleared whenever the block is classified as having no
                    // elements, even when the PLC test below then skips the folder correction.
                    targetPlainBlock.HasFailsafeIntent = false;

                    if (classifier.IsInDomain(targetObject.GetTarget()) == ClassifierResult.HasNoElements)
                    {
                        this.m_FolderRepair.CorrectSystemFolderForCodedBlockOnFCpu(targetPlainBlock);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the business logic block is not an IIECPLObject or has no
        /// ObjectState, so an unknown state counts as unsupported and allows migration.
        /// </summary>
        private bool IsTargetObjectSupportedOnParentPlc(ICoreObject targetObject)
        {
            if (!(IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(targetObject) is IIECPLObject blockLogic))
            {
                return false;
            }

            var objectState = blockLogic.ObjectState;

            return objectState?.IsSupported ?? false;
        }

        private bool IsCopyFromClassicToPlus(ICoreObject sourceObject, ICoreObject targetObject)
        {
            return IecplUtilitiesWrapper.GetInstance().IsClassicPLC(sourceObject) && IecplUtilitiesWrapper.GetInstance().IsPlusPLC(targetObject);
        }

        /// <summary>
        /// OnCreateBlock always runs first; if the factory cannot wrap the target as an IFObject,
        /// no flags are set and the block keeps whatever OnCreateBlock did.
        /// </summary>
        private void MigrateClassic2PlusBlock(ICoreObject targetObject, IFailsafeBasicBlockLogic failsafeBlockLogic)
        {
            this.FBlockCreationHandler.OnCreateBlock(targetObject);

            if (this.FailsafeObjectFactory.TryCreate(targetObject, out IFObject targetPlainBlock))
            {
                // The migrated block is marked failsafe, but its failsafe intent is cleared.
                targetPlainBlock.IsFailsafe = true;
                targetPlainBlock.HasFailsafeIntent = false;
                
                // This direct cast throws InvalidCastException if the business logic block is not
                // an IBlock, and the code does not catch it.
                var plainBlock = (IBlock)IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(targetObject);
                targetPlainBlock.IsNotUserCompareRelevant = failsafeBlockLogic.IsNotUserCompareRelevant(plainBlock);
            }
        }
    }
}
