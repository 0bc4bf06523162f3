using CommonUtilities = Siemens.Welrator.Safety.Interface.Utilities.CommonUtilities;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    /// <summary>
    /// Central class offered by DLC FailsafeCompilerDescriptionExtensions.
    /// Provides functionality to GUI by hooks and relevant services.
    /// </summary>
    internal class FailsafeCompilerDescriptionExtensions : AbstractDlc, IIECPLCreateHook, IIECPLDeleteHook, IIECPLOpenModeHook, IIECPLCopyHook, ILanguageGroupInformation, IFailsafeBlockListener
    {
        /// <summary>
        /// Raised only from OnCreate for safety DB, FB or FC blocks, after their failsafe flags are
        /// set; not raised for cycle blocks.
        /// </summary>
        public event EventHandler<BlockListenerEventArgs> FailsafeBlockCreated;

        #region Strings
        /// <summary>
        /// Title is set on the shared feedback context only while the warning is logged and reset
        /// to null right after, so other messages keep their own title.
        /// </summary>
        private readonly MultiLanguageString m_MlsFobDeleteMessageBoxTitle = new MultiLanguageString("FobDeleteMessageBoxTitle", typeof(FailsafeCompilerDescriptionExtensions));
        private readonly MultiLanguageString m_MlsSafetyLabel = new MultiLanguageString("HeadingAddNewFailsafeBlock", typeof(FailsafeCompilerDescriptionExtensions));
        private readonly MultiLanguageString m_MlsCreateSafetyBlockText = new MultiLanguageString("MsgAddNewFailsafeBlock", typeof(FailsafeCompilerDescriptionExtensions));
        private readonly MultiLanguageString m_MlsCreateSafetyBlockBasicTooltip = new MultiLanguageString("TooltipNewFailsafeBlock", typeof(FailsafeCompilerDescriptionExtensions));
        private readonly MultiLanguageString m_MlsCreateSafetyBlockCascadedTooltip = new MultiLanguageString("TooltipNewFailsafeBlockCascade", typeof(FailsafeCompilerDescriptionExtensions));
        #endregion
        #region private members

        /// <summary>
        /// Dictionary that contains object ids of integrated FOBs. Key contains object id of FOB, value contains the parent of the FOB.
        /// </summary>
        private readonly Dictionary<ObjectId, ICoreObject> m_FobDeleteSet = new Dictionary<ObjectId, ICoreObject>();
        #endregion

        /// <summary>
        /// Private: instances are made by the hosting framework, never by callers.
        /// </summary>
        private FailsafeCompilerDescriptionExtensions()
        {
        }

        #region Properties
        /// <summary>
        /// Provides access to the FBlock logic
        /// </summary>
        private IFailsafeBasicBlockLogic FailsafeBlockLogic
        {
            get { return Resolve<IFailsafeBasicBlockLogic>(); }
        }

        /// <summary>
        /// Provides access to the Classifier service
        /// </summary>
        private IClassifier Classifier
        {
            get
            {
                return Resolve<IClassifier>();
            }
        }
        private ICopyBehaviourFactory CopyBehaviourFactory => Resolve<ICopyBehaviourFactory>();
        #endregion

        /// <summary>
        /// Services are bound here because every Resolve call below depends on these registrations;
        /// resolving before attach would find nothing.
        /// </summary>
        protected override void OnPostAttach()
        {
            this.Register<IClassifier>(Interface.Dlcs.FailsafeClassifierService);
            this.Register<Interface.KnowHowProtection.IFailsafeKnowHowProtection>(Interface.Dlcs.FailsafeKnowHowProtectionService);
            this.Register<IFailsafeLibraryElementFunctionalSignatureService>(Interface.Dlcs.FailsafeLibraryElementFunctionalSignatureService);
            this.Register<IFBlockCreationHandler>(Interface.Dlcs.FailsafeBlockIdentityStorage);
            this.Register<Automation.CommonServices.IFeedbackService>(Interface.Dlcs.FeedbackService);
            this.Register<INameService>("Siemens.Automation.ObjectFrame.NameService");
            this.Register<IFailsafeBasicBlockLogic>(Interface.Dlcs.BasicFBlockHandler);
            this.Register<IFailsafeLicenseService>(Interface.Dlcs.FailsafeLicenseService);
            this.Register<IFailsafeKnowHowFactory>(Interface.Dlcs.FailsafeKnowHowFactory);
            this.Register<ICopyBehaviourFactory, CopyBehaviourFactory>();
        }

        /// <summary>
        /// Explicit interface event forwards to the public event, so listeners added through either
        /// path see the same invocation list.
        /// </summary>
        event EventHandler<BlockListenerEventArgs> IFailsafeBlockListener.FailsafeBlockCreated
        {
            add { FailsafeBlockCreated += value; }
            remove { FailsafeBlockCreated -= value; }
        }

        #region hooks
        /// <summary>
        /// Calls as reaction to event -> OnCreateObject for iecpl objects hook.
        /// Declares the created object as failsafe.
        /// </summary>
        /// <param name="createdObject">Object that was created by user</param>
        /// <param name="hookingContext">The context of the creation.</param>
        void IIECPLCreateHook.OnCreate(IIECPLObject createdObject, HookingContext hookingContext)
        {
            if (createdObject == null)
                throw new ArgumentNullException(nameof(createdObject));
            // Only DB, FB and FC blocks of a safety subtype take this path and return early; other
            // safety subtypes fall through to the cycle-block check below.
            if (CommonUtilities.IsSafetySubtype(createdObject.CoreObject))
            {
                if (createdObject.Blocktype == BlockClass.DB || createdObject.Blocktype == BlockClass.FB || createdObject.Blocktype == BlockClass.FC)
                {
                    // Identity is set before the failsafe flags so identity storage sees the block
                    // at the moment it is first created.
                    TrySetBlockIdentity(createdObject.CoreObject);

                    var failsafeObject = FailsafeObjectFactory.Create<IFObject>(createdObject.CoreObject);
                    failsafeObject.IsFailsafe = true;
                    // A plain safety block is failsafe without failsafe intent; only cycle blocks
                    // further down get intent set to true.
                    failsafeObject.HasFailsafeIntent = false;
                    failsafeObject.IsNotUserCompareRelevant = FailsafeBlockLogic.IsNotUserCompareRelevant(createdObject as IBlock);
                    FireFailsafeBlockCreated(createdObject, hookingContext);

                    // Skipped for cross-reference creation; a failsafe DB is forced to
                    // multi-instance and the attribute is written only when not already set.
                    if (HookingContext.CallCrossref != hookingContext && CommonUtilities.IsSafetySubtype(createdObject.CoreObject) && createdObject.Blocktype == BlockClass.DB)
                    {
                        var dataBlock = createdObject as IDataBlock;
                        if (null != dataBlock)
                        {
                            if (!dataBlock.GetBlockAttribute(BlockAttribute.MultiInst))
                            {
                                dataBlock.SetBlockAttribute(BlockAttribute.MultiInst, true);
                            }
                        }
                    }
                    // System-library creation also stamps the functional signature (code blocks
                    // only), applies know-how protection and hides visible comments.
                    if (HookingContext.CreateSysLib == hookingContext)
                    {
                        if (createdObject is IPlusCodeBlock)
                        {
                            Resolve<IFailsafeLibraryElementFunctionalSignatureService>().SetFunctionalSignature(createdObject);
                        }
                        Resolve<Interface.KnowHowProtection.IFailsafeKnowHowProtection>().SetProtectionDuringCreateSysLib(createdObject);
                        MoveVisibleBlockCommentsToHiddenExpando(createdObject.CoreObject);
                    }
                    return;
                }
            }
            // Cycle blocks (cyclic interrupt, program cycle, synchronous cycle) are failsafe with
            // intent; here the identity is set after the flags.
            if (IsFob(createdObject.CoreObject))
            {
                var failsafeObject = FailsafeObjectFactory.Create<IFObject>(createdObject.CoreObject);
                failsafeObject.IsFailsafe = true;
                failsafeObject.HasFailsafeIntent = true;
                TrySetBlockIdentity(createdObject.CoreObject);
            }
        }

        /// <summary>
        /// To make sure comments are in an evtalinble section, the visible comments are moved to the hidden comment expando. This is
        /// because we do not have any kind of overview or feedback. I.E. the user must not work with the visible comments/
        /// </summary>
        /// <param name="createdObject"></param>
        private void MoveVisibleBlockCommentsToHiddenExpando(ICoreObject createdObject)
        {
            // Blocks that cannot be viewed as an offline block base are left unchanged.
            if (FailsafeObjectFactory.TryCreate<IOfflineBlockBase>(createdObject, out var failsafeBlockBase))
                failsafeBlockBase.MoveCommentToInvisiblePart();
        }

        private void TrySetBlockIdentity(ICoreObject createdCoreObject)
        {
            // Identity is assigned only to offline blocks outside a library environment, and not
            // to dearchived library blocks, which get it separately.
            if (!IecplUtilities.IsInsideLibaryEnvironment(createdCoreObject) &&
                !createdCoreObject.IsOnlineObject() && 
                !IsHandledDearchivedLibraryBlock(createdCoreObject))
            {
                Resolve<IFBlockCreationHandler>().OnCreateBlock(createdCoreObject);
            }
        }

        /// <summary>
        /// Determines wether a lib block is a dearchived one. If so we need to take action.
        /// </summary>
        /// <param name="createdCoreObject"></param>
        /// <returns></returns>
        private bool IsHandledDearchivedLibraryBlock(ICoreObject createdCoreObject)
        {
            var bFactory = Resolve<IFailsafeObjectFactory>();
            // True only for a block whose extension name marks it as a dearchived library block;
            // all other blocks, including those without an extension, give false.
            if (bFactory.TryCreate<IFBlock>(createdCoreObject, out var fBlock)
                && fBlock.HasBlockExtension
                && Interface.FOM.FBlockExtensions.BlockName.DearchivedLibraryBlock == fBlock.FBlockExtension.BlockName)
            {
                //DearchivedLibraryBlock needs the identity if it is not deleted afterwerds due to missing release 
                //We also have to let the service update its dictionaries without locking a signature of the block
                return true;
            }
            return false;
        }

        /// <summary>
        /// Needed for copy operation to prepare the copy process by resolving block types to
        /// copy behaiours.
        /// </summary>
        /// <param name="copyContext"></param>
        void IIECPLCopyHook.OnCopy(Automation.ObjectFrame.Meta.Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
        {
            if (sourceObject == null)
                throw new ArgumentNullException(nameof(sourceObject));
            if (targetObject == null)
                throw new ArgumentNullException(nameof(targetObject));
            if (copyContext == null)
                throw new ArgumentNullException(nameof(copyContext));

            // When no copy behaviour fits the context the hook does nothing, so the target keeps
            // only what the generic copy produced.
            if (CopyBehaviourFactory.IsCopyBehaviourAvailable(copyContext))
            {
                var copyBehaiours = CopyBehaviourFactory.CreateMergeCopyBehaviours(copyContext, FailsafeObjectFactory);
                copyBehaiours.ForEach(t =>
                {
                    t.DoCopyActions(sourceObject, targetObject, Classifier, FailsafeBlockLogic);
                });
            }
        }

        /// <summary>
        /// Giving information to a type tree node whether it shall be shown or not.
        /// </summary>
        /// <param name="controllerTarget"></param>
        /// <param name="blockType"></param>
        /// <returns>ShowGroup</returns>
        bool ILanguageGroupInformation.ShowGroup(ICoreObject controllerTarget, BlockClass blockType)
        {
            // The safety group is shown only when the classifier reports the controller in domain;
            // blockType does not affect the result.
            return (ClassifierResult.InDomain == Classifier.IsInDomain(controllerTarget));
        }

        /// <summary>
        /// Sets the icon which is shown at the type tree and creates the text for the create dialogue.
        /// </summary>
        /// <param name="controllerTarget"></param>
        /// <param name="blockType"></param>
        /// <returns>GroupInfoData</returns>
        GroupInfoData ILanguageGroupInformation.GetGroupInfoData(ICoreObject controllerTarget, BlockClass blockType)
        {
            var rm = new System.Resources.ResourceManager(typeof(FailsafeUserFeedback));
            // Icon resource name is the fixed prefix plus the block class name; a missing resource
            // gives a null icon, not an exception.
            System.Drawing.Icon icon = (rm.GetObject("ICO_PE_ProgramBlock" + blockType.ToString()) as System.Drawing.Icon);
            return new GroupInfoData(
            m_MlsSafetyLabel,
                m_MlsCreateSafetyBlockText,
                m_MlsCreateSafetyBlockBasicTooltip,
                m_MlsCreateSafetyBlockCascadedTooltip,
                icon);
        }

        /// <summary>
        /// Determines the mode in which the block is opened.
        /// </summary>
        /// <param name="iecplObject"></param>
        /// <returns>OpenMode</returns>
        OpenMode IIECPLOpenModeHook.GetOpenMode(IIECPLObject iecplObject)
        {
            if (iecplObject is null)
                throw new ArgumentNullException(nameof(iecplObject));

            var iBlock = iecplObject as IBlock;
            if (iBlock != null)
            {
                // Non-block objects and blocks with no failsafe view open in EditAware mode.
                if (FailsafeObjectFactory.TryCreate(iBlock.CoreObject, out IFBlock failsafeBlock))
                {
                    return DetermineOpenModeForFBlock(iecplObject, failsafeBlock);
                }
            }
            return OpenMode.EditAware;
        }
        #endregion
        #region delete Standard-FOB while contained in runtimegroup

        /// <summary>
        /// Remembers a Fob contained in a runtimegroup before its deletion and warns the user.
        /// </summary>
        /// <param name="coreObject"></param>
        /// <param name="hookingContext"></param>
        public void PrepareObjectForDeletion(ICoreObject coreObject, HookingContext hookingContext)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));
            // Only a cycle block linked to a run-time group is remembered and warned about; others
            // are deleted with no message.
            if (this.IsFob(coreObject) && this.IsFobIntegratedInRuntimegroup(coreObject))
            {
                var runtimegroupToRemoveFob = this.GetRuntimegroupOfFob(coreObject);
                if (runtimegroupToRemoveFob != null)
                {
                    var idOfFob = coreObject.Id;
                    var parentOfFob = coreObject.GetParent();
                    // Add throws if the same block id is still pending from an earlier delete that
                    // never reached ObjectDeleted.
                    m_FobDeleteSet.Add(idOfFob, parentOfFob);

                    string nameOfFob = coreObject.GetCoreAttributes().Name;
                    string nameOfRuntimegroup = runtimegroupToRemoveFob.GetCoreAttributes().Name;

                    var messageParameters = new Automation.CommonServices.MessageCellParameters(null, nameOfFob, nameOfRuntimegroup);
                    var feedBackContext = this.Resolve<Automation.CommonServices.IFeedbackService>().DefaultContext;
                    // With no default feedback context the block is still recorded, but no warning
                    // is shown.
                    if (feedBackContext != null)
                    {
                        feedBackContext.TitleMultiLanguageString = m_MlsFobDeleteMessageBoxTitle;
                        feedBackContext.Log("FeedbackSafetyTia", "S7FGS_WARN_FOB_BEFORE_DELETION",
                            Automation.CommonServices.DisplayStrategy.DisplayMessageBox, 
                            messageParameters);
                        feedBackContext.TitleMultiLanguageString = null;
                    }
                }
            }
        }

        /// <summary>
        /// Only removes the FOB from the FOB -> Runtimegroup environment, because it has been deleted before.
        /// </summary>
        /// <param name="coreObject"></param>
        /// <param name="hookingContext"></param>
        public void ObjectDeleted(ICoreObject coreObject, HookingContext hookingContext)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));
            // By this point the link to the run-time group must already be gone; a cycle block
            // still linked gets no cleanup or message.
            if (this.IsFob(coreObject) && !this.IsFobIntegratedInRuntimegroup(coreObject))
            {
                var attributesOfDeletedObject = coreObject.GetCoreAttributes();
                string deletedFobName = attributesOfDeletedObject.Name;
                // The stored parent is needed because the deleted object can no longer give its
                // parent reliably.
                if (m_FobDeleteSet.ContainsKey(coreObject.Id))
                {
                    //find all FOBs with same name
                    var parentOfFob = m_FobDeleteSet[coreObject.Id];
                    string nameOfFob = attributesOfDeletedObject.Name;
                    var contextOfParent = coreObject.Context;
                    var nameService = this.Resolve<INameService>();
                    var objectType = coreObject.GetObjectType();
                    var failsafeLibraryAttributeSet = contextOfParent.Meta.GetAttributeSet(typeof(ICoreAttributes).FullName);
                    var coreAttributesNameAttributeInfo = failsafeLibraryAttributeSet.Attributes["Name"];
                    // Every object of the same type and name under the former parent loses its
                    // run-time group links.
                    var objectsWithSimilarName = nameService.Lookup(contextOfParent, parentOfFob, coreAttributesNameAttributeInfo, nameOfFob, objectType);
                    if (objectsWithSimilarName != null)
                    {
                        //remove FOBLinks of found FOBs
                        foreach (var foundObjectWithSimilarName in objectsWithSimilarName) {
                            foundObjectWithSimilarName.RemoveLinks(RuntimegroupInfo.InRelations.MainSafetyCallerToRuntimegroupInfos);
                        }
                    }
                    // Entry is removed so a later block reusing the same id starts clean.
                    m_FobDeleteSet.Remove(coreObject.Id);
                }

                // When a default feedback context exists, the information message is logged for
                // every unlinked cycle block deleted, even one not recorded before deletion.
                var messageParameters = new Siemens.Automation.CommonServices.MessageCellParameters(null, deletedFobName);
                Resolve<Siemens.Automation.CommonServices.IFeedbackService>().DefaultContext?.Log(
                    "FeedbackSafetyTia", "S7FGS_INFO_FOB_AFTER_DELETION", 
                    Siemens.Automation.CommonServices.DisplayStrategy.NativeNotification, 
                    messageParameters);
            }
        }
        #endregion

        #region private methods

        private bool IsFob(Automation.ObjectFrame.ICoreObject fobCore)
        {
            return CommonUtilities.IsSafetyCyclicInterrupt(fobCore) ||
                CommonUtilities.IsSafetyProgramCycle(fobCore) ||
                CommonUtilities.IsSafetySynchronousCycle(fobCore);
        }

        private bool IsFobIntegratedInRuntimegroup(ICoreObject fobCore)
        {
            return (null != this.GetRuntimegroupOfFob(fobCore));
        }

        private ICoreObject GetRuntimegroupOfFob(ICoreObject fobCore)
        {
            //        At maximum one runtimegroup per Fob
            var linkedObject = fobCore.GetLinkedObjects(RuntimegroupInfo.InRelations.MainSafetyCallerToRuntimegroupInfos).ToListAndDispose().FirstOrDefault();
            return linkedObject;
        }

        private void FireFailsafeBlockCreated(IIECPLObject createdObject, HookingContext hookingContext)
        {
            if (FailsafeBlockCreated != null)
            {
                var failsafeBlockEventArgs = new BlockListenerEventArgs(createdObject, hookingContext);
                FailsafeBlockCreated(this, failsafeBlockEventArgs);
            }
        }

        /// <summary>
        /// Determines the openmode for the given FBlock.
        /// </summary>
        /// <param name="iecplObject"></param>
        /// <param name="fBlock"></param>
        /// <returns></returns>
        private OpenMode DetermineOpenModeForFBlock(IIECPLObject iecplObject, IFBlock fBlock)
        {
            // Graph-language blocks always open in the graph editor, even online, read-only or
            // unlicensed.
            if (fBlock.Language == ProgrammingLanguage.FLG)
            {
                return OpenMode.OpenGraphEditor;
            }

            // Editing needs all four: offline, an editable block kind, not read-only and a granted
            // license; anything else is view only.
            if (!IEPCLExtensions.IsOnlineObject(iecplObject.CoreObject) && IsEditableFBlock(fBlock) && !iecplObject.IsReadOnly && IsLicenseGranted(iecplObject))
            {
                return OpenMode.EditAware;
            }

            return OpenMode.ViewOnly;
        }
        private bool IsEditableFBlock(IFBlock fBlock)
        {

            // Every failsafe code block counts as editable; data blocks must pass the role or
            // writable-flag test.
            return IsEditableFDataBlock(fBlock) || (fBlock is IFCodeBlock);
        }
        private bool IsLicenseGranted(IIECPLObject iecplObject)
        {
            return LicensingResult.EditingGranted == Resolve<IFailsafeLicenseService>().GrantLicense(iecplObject.ControllerTarget);
        }
        /// <summary>
        /// Function checks if pure failsafe dataBlock can be opened for editing.
        /// Therefore main role must be contained in block.
        /// </summary>
        /// <param name="fBlock"></param>
        /// <returns></returns>
        private bool IsEditableFDataBlock(IFBlock fBlock)
        {
            var fDataBlock = fBlock as IFDataBlock;
            var fInstanceDataBlock = fDataBlock as IFInstanceDataBlock;

            // Editable when a data block has the main role and is not in the F_SFC group, or when
            // an instance DB's function block is flagged writable.
            return fDataBlock != null && fDataBlock.FBlockExtension.Role == Interface.FOM.FBlockExtensions.BlockMainRole.MAIN && fDataBlock.FBlockExtension.Group != Interface.FOM.FBlockExtensions.BlockGroup.Is_F_SFC
                || fInstanceDataBlock != null  && fInstanceDataBlock.HasFunctionBlock && (Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.BlockInterfaceMemberInformations
                                                                                                                        .GetBlockFlags(fInstanceDataBlock.FunctionBlock)).HasFlag(BlockFlags.IsWritable);
        }

        #endregion private methods
    }
}
