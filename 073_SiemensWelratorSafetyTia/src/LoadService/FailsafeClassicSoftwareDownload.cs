/*
 * Supplies the failsafe-specific steps of a software download as overrides of
 * FailsafeSoftwareDownloadBase. It adds compile commands when the offline target has an F CPU and
 * puts every offline F block that is not yet loaded into the expansion list. It also reports
 * whether the load description still holds F blocks to load. Before the device download it may
 * deactivate safety mode; if that fails, it sets every F block instruction to Ignore. After the
 * download it emits the deactivation message, writes a changelog entry and checks CRCs. A handler
 * for download-variant changes sets or resets the PLC password and stop conditions.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;
using S7DownloadDescriptionModifiedEventArgs = global::Siemens.Welrator.PlcLanguages.BlockLogic.S7DownloadDescriptionModifiedEventArgs;
using INormalDownloadChecker = global::Siemens.Welrator.Safety.Tia.LoadService.Factories.INormalDownloadChecker;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class FailsafeClassicSoftwareDownload : FailsafeSoftwareDownloadBase
    {
        /// <summary>
        /// Used only to wrap the offline target as an IFCpu when enumerating its software objects.
        /// </summary>
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public FailsafeClassicSoftwareDownload(ILoadServiceData loadServiceData, DtoSwDownloadBase dtoSwDownloadBase, IDtoLoadServiceBase dtoLoadServiceBase, IFailsafeObjectFactory failsafeObjectFactory)
            : base(loadServiceData, dtoSwDownloadBase, dtoLoadServiceBase)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// The &amp;&amp; short-circuits: without an F CPU the method returns false and the list is
        /// not touched. Otherwise it returns whatever the adder reports.
        /// </summary>
        public override bool AddBlocksToCompile(IList<NeedCompile> objectsToCompileList)
        {
            var loadServiceOfflineTargetData = LoadServiceData.LoadServiceOfflineTargetData;
            return loadServiceOfflineTargetData.HasFCpu
                && FCompileCommandsAdder.AddCompileCommandsToList(objectsToCompileList, loadServiceOfflineTargetData.FCpu);

        }

        /// <summary>
        /// Returns true only if at least one entry was added. For example, with three offline F
        /// blocks, one already in ObjectsToLoad and one already in the list, one entry is added and
        /// the result is true. Duplicate suppression relies on how ExpandDownload defines equality
        /// for Contains.
        /// </summary>
        public override bool ExpandBlocksDownloadList(IList<ExpandDownload> additionalObjectsToDownloadList)
        {
            var hasChanged = false;
            var allFailsafeBlocks = GetAllOfflineFailsafeObjects();

            foreach (var coreObjBlock in allFailsafeBlocks)
            {
                if (!LoadServiceData.FLoadData.ObjectsToLoad.Contains(coreObjBlock))
                {
                    var expandDownload = new ExpandDownload(coreObjBlock);
                    if (additionalObjectsToDownloadList.Contains(expandDownload) == false)
                    {
                        additionalObjectsToDownloadList.Add(expandDownload);
                        hasChanged = true;
                    }
                }
            }
            return hasChanged;
        }

        /// <summary>
        /// Returns true at the first definition that is an F block and not set to Ignore. An empty
        /// description gives false. After SetFailsafeLoadInstructionsIgnore has run, F blocks no
        /// longer count.
        /// </summary>
        public override bool HasChangedFailsafeData()
        {
            foreach (var downloadBlockDefinition in LoadServiceData.FailsafeLoadDescription.DownloadBlockDefinitions)
            {
                if (downloadBlockDefinition.LoadBehavior != S7DownloadInstructionLoadBehaviorType.Ignore && m_FBlockLogic.IsFBlock(downloadBlockDefinition.OfflineBlock))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hands out whatever m_LazyChangedOnlineData currently holds; a null there gives false and
        /// a null out value.
        /// </summary>
        public override bool TryGetChangedOnlineData(out Lazy<ChangedOnlineData> changedOnlineData)
        {
            changedOnlineData = m_LazyChangedOnlineData;
            return changedOnlineData != null;
        }

        /// <summary>
        /// Order matters: SetFailsafeLoadInstructionsIgnore reads the SafetyModeDeactivated flag
        /// that DeactivateSafetyMode sets.
        /// </summary>
        public override bool PreDownloadDevice()
        {
            DeactivateSafetyMode();
            SetFailsafeLoadInstructionsIgnore();

            return SafetyModeDeactivated;
        }

        /// <summary>
        /// The message and the changelog entry are produced whatever the outcome; only the CRC
        /// check decides the result.
        /// </summary>
        public override bool PostDownloadCheck()
        {
            DeactivationSafetyModeMessage();
            WriteFChangelogEntry();

            return CheckCrcs();
        }

        protected override void BuildAdditionalLoadMessages()
        {
            LoadConditionSetter.CreateInactiveSafetyModeMessages(LoadMessageChecker, MainCategoryLine);
            LoadConditionSetter.CreateInactiveSelectiveLoadInStopMessage(LoadMessageChecker, MainCategoryLine);
        }

        /// <summary>
        /// Changes to the download description are deliberately ignored by this variant.
        /// </summary>
        protected override void OnDownloadDescriptionModified(object sender, S7DownloadDescriptionModifiedEventArgs e)
        {
            //not supported
        }

        /// <summary>
        /// The password and stop conditions start inactive, and the categories creator is rebuilt
        /// on every call. The no-blocks message appears only when LoadMessagesExists is still false
        /// after the three category steps.
        /// </summary>
        protected override void BuildNormalLoadMessages()
        {
            LoadConditionSetter.CreateInactiveStopPlcMessage();
            LoadConditionSetter.CreateInactivePlcPasswordMessage();
            MessageCategoriesCreator = m_DownloadServiceBlFactory.CreateMessageCategoriesCreator(LoadServiceData, LoadMessageGenerator);
            CreateDownloadCategoryAndMessage();
            CreateOverwriteCategoryAndMessages();
            CreateDeleteCategoryAndMessages();

            if (!LoadMessagesExists)
            {
                CreateNoBlocksMessage();
            }
        }

        /// <summary>
        /// Unsubscribes only when the checker implements INormalDownloadChecker; any other checker
        /// needs no cleanup here.
        /// </summary>
        protected override void OnDispose()
        {
            var downloadChecker = LoadMessageChecker as INormalDownloadChecker;
            if (downloadChecker != null)
            {
                downloadChecker.DownloadVariantChangedHandler -= LoadMessageChecker_DownloadVariantChangedHandler;
            }
        }

        /// <summary>
        /// F consistency before load is the base class's IsFProgramConsistent, reached through
        /// IsConsistentBeforeCompile.
        /// </summary>
        protected override bool IsFConsistentBeforeLoad =>
            IsConsistentBeforeCompile;

        private bool IsConsistentBeforeCompile => IsFProgramConsistent;

        /// <summary>
        /// Senders that are not an ILoadMessageChecker are ignored. Selective with a
        /// password-relevant message sets the password, and it requires a PLC stop only when safety
        /// mode cannot be deactivated. Without that message, only the password is reset and the
        /// stop condition is left as it was. NoAction clears both conditions. Consistent and
        /// AllBlocks mirror the two flags directly. WithoutFailsafe leaves both unchanged, and any
        /// other value throws InvalidEnumArgumentException.
        /// </summary>
        protected override void LoadMessageChecker_DownloadVariantChangedHandler(object sender, EventArgs e)
        {
            var loadMessageChecker = sender as ILoadMessageChecker;
            if (loadMessageChecker == null)
            {
                return;
            }

            CurrentDownloadVariant = loadMessageChecker.CurrentDownloadVariant;
            switch (loadMessageChecker.CurrentDownloadVariant)
            {
                case DownloadVariant.Selective:
                    if (loadMessageChecker.PlcPasswordRelevantMessage)
                    {
                        LoadConditionSetter.SetPlcPassword();
                        if (!SafetyModeService.CanDeactivate())
                        {
                            LoadConditionSetter.SetStopPlc();
                        }
                        else
                        {
                            LoadConditionSetter.ResetStopPlc();
                        }
                    }
                    else
                    {
                        LoadConditionSetter.ResetPlcPassword();
                    }
                    break;

                case DownloadVariant.NoAction:
                    LoadConditionSetter.ResetPlcPassword();
                    LoadConditionSetter.ResetStopPlc();
                    break;

                case DownloadVariant.Consistent:
                case DownloadVariant.AllBlocks:
                    if (loadMessageChecker.PlcPasswordRelevantMessage)
                    {
                        LoadConditionSetter.SetPlcPassword();
                    }
                    else
                    {
                        LoadConditionSetter.ResetPlcPassword();
                    }

                    if (loadMessageChecker.PlcStopRelevantMessage)
                    {
                        LoadConditionSetter.SetStopPlc();
                    }
                    else
                    {
                        LoadConditionSetter.ResetStopPlc();
                    }
                    break;

                case DownloadVariant.WithoutFailsafe:
                    break;

                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException(loadMessageChecker.CurrentDownloadVariant.ToString());
            }

            // Safety load conditions are re-evaluated once per reported change. The flag is then
            // cleared so that later events skip this step until the checker sets it again.
            if (loadMessageChecker.HasSafetyModeRelevantMessageChanged)
            {
                LoadConditionSetter.CheckSafetyLoadConditions();
                loadMessageChecker.HasSafetyModeRelevantMessageChanged = false;
            }
        }

        /// <summary>
        /// Only function DB and function block DB classes are enumerated, and FilterFailsafeBlocks
        /// then keeps just the F blocks.
        /// </summary>
        private IEnumerable<ICoreObject> GetAllOfflineFailsafeObjects()
        {
            var allBlocks = GetAllBlocksByTarget(LoadServiceData.LoadConnection.OfflineTarget);
            return FilterFailsafeBlocks(allBlocks);
        }

        private IEnumerable<IFObject> GetAllBlocksByTarget(ICoreObject target)
        {
            var cpu = m_FailsafeObjectFactory.Create<IFCpu>(target);
            return cpu.SoftwareObjects(new[]
            {
                BlockClass.FunctionDB,
                BlockClass.FunctionBlockDB
            });
        }

        /// <summary>
        /// Unwraps each object to its core object before testing it, and builds the result eagerly
        /// into a new list.
        /// </summary>
        private IEnumerable<ICoreObject> FilterFailsafeBlocks(IEnumerable<IFObject> allBlocks)
        {
            var failsafeBlocks = new List<ICoreObject>();

            foreach (var iFfailsafeObject in allBlocks)
            {
                var coreFailsafeObject = iFfailsafeObject.ExtractEncapsulatedCoreObject();
                if (m_FBlockLogic.IsFBlock(coreFailsafeObject))
                {
                    failsafeBlocks.Add(coreFailsafeObject);
                }
            }
            return failsafeBlocks;
        }

        /// <summary>
        /// SafetyModeDeactivated is false only when deactivation was requested, a service exists,
        /// and the returned state is not Deactivated. For example, if DisableSafetyMode is false,
        /// the flag becomes true without calling the service. A null service also yields true.
        /// </summary>
        private void DeactivateSafetyMode()
        {
            if (LoadMessageChecker.DisableSafetyMode && (SafetyModeService != null))
            {
                var failsafeDeactivationState = SafetyModeService.DeactivateSafetyModeState();
                if (failsafeDeactivationState != SafetyModeState.Deactivated)
                {
                    SafetyModeDeactivated = false;
                    return;
                }
            }
            SafetyModeDeactivated = true;
        }

        /// <summary>
        /// Runs only while safety mode is still active. Each F block definition is set to Ignore
        /// and reported to ChangeLoadInstruction. The modified event then fires once, and only if
        /// at least one definition changed.
        /// </summary>
        private void SetFailsafeLoadInstructionsIgnore()
        {
            if (!SafetyModeDeactivated)
            {
                var loadInstructionChanged = false;

                foreach (var downloadBlockDefinition in LoadServiceData.FailsafeLoadDescription.DownloadBlockDefinitions)
                {
                    if (m_FBlockLogic.IsFBlock(downloadBlockDefinition.OfflineBlock))
                    {
                        downloadBlockDefinition.LoadBehavior = S7DownloadInstructionLoadBehaviorType.Ignore;
                        LoadServiceData.FailsafeLoadDescription.ChangeLoadInstruction(downloadBlockDefinition, LoadServiceData);
                        loadInstructionChanged = true;
                    }
                }
                if (loadInstructionChanged)
                {
                    LoadServiceData.FailsafeLoadDescription.FireS7DownloadDescriptionModifiedEvent?.Invoke();
                }
            }
        }
    }
}
