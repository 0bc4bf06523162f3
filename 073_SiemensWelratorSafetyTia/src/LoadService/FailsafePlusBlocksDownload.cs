/*
 * Runs the failsafe side of a block download. Before loading, it adds failsafe compile commands
 * and can widen the download when the safety data format differs. It then sets the PLC to stop if
 * needed and removes the failsafe control object from the online tree and the device. After each
 * block is loaded, CompleteDownloadBlock sends user data types through the compliant UDT transfer;
 * every other block passes through the F-block, global F-I/O status block and F-event steps in
 * turn, each testing the block type itself. Extra attributes for consistent upload are written
 * only when the offline target enables it. BuildNormalLoadMessages assembles the load dialog
 * messages.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.Exceptions;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class FailsafePlusBlocksDownload : FailsafePlusSoftwareDownload
    {
        /// <summary>
        /// Read only when consistent upload is enabled, to build the expando storage data for an
        /// F-block.
        /// </summary>
        private readonly IStorageTransferStorage m_StorageTransferStorage;
        private readonly IFailsafeCompliantUdtAttributesTransfer m_FailsafeCompliantUdtAttributesTransfer;
        private readonly IGlobalFioStatusBlockAttributesTransfer m_GlobalFioStatusBlockAttributesTransfer;

        /// <summary>
        /// True when no feature set is active or the named feature is off; in that case
        /// PreCheckBeforeDownload returns without doing anything.
        /// </summary>
        private bool IsFeatureExtendBackwardCompatibilityDownloadDisabled
        {
            get
            {
                return Automation.Features.FeatureSet.Current == null ||
                       !Automation.Features.FeatureSet.Current.IsEnabled("Simatic-Safety-Tia-ExtendBackwardCompatibilityDownload");
            }
        }

        internal FailsafePlusBlocksDownload(ILoadServiceData loadServiceData,
                                            DtoSwDownloadBase dtoSwDownloadBase,
                                            IDtoLoadServiceBase dtoLoadServiceBase,
                                            IFailsafeBlockIdentityStorage fBlockIdentityStorage,
                                            IFailsafeSignatureService fSignatureService,
                                            IStorageTransferStorage expandoStorageTransferStorage,
                                            IFailsafeCompliantUdtAttributesTransfer failsafeCompliantUdtAttributesTransfer,
                                            IGlobalFioStatusBlockAttributesTransfer globalFioStatusBlockAttributesTransfer,
                                            IFailsafeDevSetting failsafeDevSetting,
                                            ISerialNumberLoadMessageDecision serialNumberLoadMessageDecision)
            : base(loadServiceData,
                dtoSwDownloadBase,
                dtoLoadServiceBase,
                fBlockIdentityStorage,
                fSignatureService,
                failsafeDevSetting,
                serialNumberLoadMessageDecision)
        {
            m_StorageTransferStorage = expandoStorageTransferStorage;
            m_FailsafeCompliantUdtAttributesTransfer = failsafeCompliantUdtAttributesTransfer;
            m_GlobalFioStatusBlockAttributesTransfer = globalFioStatusBlockAttributesTransfer;
        }

        /// <inheritdoc />
        public override bool AddBlocksToCompile(IList<Automation.DomainServices.NeedCompile> objectsToCompileList)
        {
            // Passes the offline target's F-CPU to the compile command adder and returns its
            // result unchanged.
            return FCompileCommandsAdder.AddCompileCommandsToList(objectsToCompileList, LoadServiceData.LoadServiceOfflineTargetData.FCpu);
        }

        /// <inheritdoc />
        public override void PreCheckBeforeDownload()
        {
            if (IsFeatureExtendBackwardCompatibilityDownloadDisabled)
            {
                return;
            }

            var nameObjectCollection = new Automation.Basics.NameObjectCollection()
            {
                {"LoadServiceData", LoadServiceData}
            };
            // The download description is widened through the bulk changer only when the condition
            // setter reports Modified; any other status leaves it as it is.
            if (LoadConditionSetter.SetDifferentFailsafeDataFormat(nameObjectCollection) == Automation.DomainServices.SetConditionStatus.Modified)
            {
                var bulkChanger = new DownloadBulkChanger(m_FObjectFactory, LoadServiceData.FailsafeLoadDescription.PlusDownloadDescription);
                bulkChanger.ExpandFailsafeDownloadForVersionDifference();
            }
        }

        /// <inheritdoc />
        public override bool PreDownloadTarget()
        {
            try
            {
                // The stop request comes before any online deletion, so the control object is
                // removed from a PLC that is stopped if stopping is needed.
                LoadConditionSetter.SetPlcToStopIfNeeded();

                // A failure to write the safety engineering system version only produces a
                // warning; the download goes on to the deletion step.
                try
                {
                    FailsafeOnlineService.SetSafetyEsVersionRemote(LoadServiceData.LoadServiceOfflineTargetData.FCpu);
                }
                catch (FOnlineException)
                {
                    ShowEsVersionWarningMessage();
                }

                try
                {
                    // first from Online Tree overview cleanup
                    FailsafeOnlineService.DeleteFailsafeControlFromOnlineTree();
                    // then from device
                    FailsafeOnlineService.DeleteFailsafeControlFromOnlineDevice();
                    // Deletion is confirmed by checking both the online tree and the device again;
                    // if either still holds the control object, the error is shown and false stops
                    // the download.
                    if (FailsafeOnlineService.ExistsFailsafeControlInOnlineTree()
                        || FailsafeOnlineService.ExistsFailsafeControlOnOnlineDevice())
                    {
                        DeleteFailsafeControlErrorMessage();
                        return false;
                    }
                }
                catch (FOnlineException)
                {
                    // Any online exception during deletion or the checks is handled the same way
                    // as a control object that could not be removed.
                    DeleteFailsafeControlErrorMessage();
                    return false;
                }

                return true;
            }
            finally
            {
                // Temporary connections are closed on every path: success, both early false
                // returns, and exceptions that escape the inner handlers, such as one thrown by
                // the stop request.
                FailsafeOnlineService.CloseTemporaryConnections();
            }
        }

        /// <inheritdoc />
        public override Automation.OMSPlus.Managed.Error CompleteDownloadBlock(
            IClientSession clientSession,
            Rid onlineBlock,
            ICoreObject offlineBlock,
            out IList<HookDownloadAction> additionalEntries,
            IEnumerable<ILoadConnectionDecorator> loadConnections)
        {
            // Picks the first load connection whose client session equals the given one; if none
            // matches, null is passed on to the attribute helpers.
            var expectedLoadConnection = loadConnections.FirstOrDefault(loadConnection => clientSession.Equals(loadConnection.ClientSession));

            // Always an empty list, so this download never requests extra hook actions.
            additionalEntries = new List<HookDownloadAction>();
            // UDTs take the compliant-attribute transfer; every other block, failsafe or not, goes
            // to the general fill path, which sorts it further by type.
            if (offlineBlock.IsTypeOf(typeof(UserTypeData)))
            {
                SetUdtAttributesToOnlineBlock(clientSession, onlineBlock, offlineBlock, expectedLoadConnection);
            }
            else
            {
                FillOfflineAttributesToOnlineBlock(clientSession, onlineBlock, offlineBlock, expectedLoadConnection);
            }

            // A default Error is returned whatever the helpers did; failures surface only as
            // exceptions.
            return new Automation.OMSPlus.Managed.Error();
        }

        /// <inheritdoc />
        protected override void BuildNormalLoadMessages()
        {
            base.BuildNormalLoadMessages();
            // The inactive stop-PLC message is created only when fast commissioning is not
            // possible; the password message below is always created.
            if (!IsFastCommissioningDownloadPossible)
            {
                LoadConditionSetter.CreateInactiveStopPlcMessage();
            }
            LoadConditionSetter.CreateInactivePlcPasswordMessage();
            // The categories creator is rebuilt from the current load data and message generator
            // on each call, before the download, overwrite and delete categories are created.
            MessageCategoriesCreator = m_DownloadServiceBlFactory.CreateMessageCategoriesCreator(LoadServiceData, LoadMessageGenerator);
            CreateDownloadCategoryAndMessage();
            CreateOverwriteCategoryAndMessages();
            CreateDeleteCategoryAndMessages();
            // If none of the categories produced a message, a single no-blocks message is added
            // instead.
            if (!LoadMessagesExists)
            {
                CreateNoBlocksMessage();
            }
        }

        private void FillOfflineAttributesToOnlineBlock(IClientSession clientSession, Rid onlineId, ICoreObject offlineBlock, ILoadConnectionDecorator loadConnection)
        {
            // Read once and shared by the F-block and global F-I/O status steps, so both follow
            // the same setting.
            var consistentUploadEnabled = LoadServiceData.LoadServiceOfflineTargetData.ConsistentUploadEnabled;
            // TryCreate fails for blocks that are not F-blocks; those skip this step, but the
            // global F-I/O status and F-event steps still run.
            if (m_FObjectFactory.TryCreate(offlineBlock, out IFBlock offlineFBlock))
            {
                // Fill data in expando storage data not in online block but send via expando attribute
                var expandoStorageData = consistentUploadEnabled
                    ? ExpandoStorageData.CreateExpandoStorageDataFor(m_StorageTransferStorage, offlineFBlock)
                    : ExpandoStorageData.CreateEmptyExpandoStorageData();

                // Each helper opens its own online handle and disposes it when its attributes are
                // written.
                using (var onlineBlock = GetOnlineBlockViaClientSession(onlineId, clientSession, loadConnection))
                {
                    FillOfflineFBlockAttributesToOnlineBlock(onlineBlock, offlineFBlock, consistentUploadEnabled, expandoStorageData);
                }
            }

            FillOfflineGlobalFioStatusBlockAttributesToOnlineBlock(clientSession, onlineId, offlineBlock, loadConnection, consistentUploadEnabled);
            FillOfflineFEventAttributesToOnlineBlock(clientSession, onlineId, offlineBlock, loadConnection);
        }

        private void FillOfflineGlobalFioStatusBlockAttributesToOnlineBlock(IClientSession clientSession, Rid onlineId, ICoreObject offlineBlock, ILoadConnectionDecorator loadConnection, bool consistentUploadEnabled)
        {
            // Both conditions must hold: consistent upload enabled and the offline block
            // recognised as a global F-I/O status block.
            if (consistentUploadEnabled && m_FObjectFactory.TryCreate(offlineBlock, out IGlobalFIOStatusBlock offlineGlobalFioStatusBlock))
            {
                using (var onlineBlock = GetOnlineBlockViaClientSession(onlineId, clientSession, loadConnection))
                {
                    m_GlobalFioStatusBlockAttributesTransfer.SetOnlineFromOfflineAttributes(onlineBlock, offlineGlobalFioStatusBlock);
                }
            }
        }

        private void FillOfflineFEventAttributesToOnlineBlock(
            IClientSession clientSession,
            Rid onlineId,
            ICoreObject offlineBlock,
            ILoadConnectionDecorator loadConnection)
        {
            // Only cyclic interrupt, program cycle and synchronous cycle events are marked; every
            // other object returns here.
            if (!offlineBlock.IsTypeOf(typeof(CyclicInterruptEventData))
                && !offlineBlock.IsTypeOf(typeof(ProgramCycleEventData))
                && !offlineBlock.IsTypeOf(typeof(SynchronousCycleEventData)))
            {
                return;
            }

            using (var onlineEvent = GetOnlineObjectViaClientSession(onlineId, clientSession, loadConnection))
            {
                // Unlike F-blocks, events carry no flag of their own: they are marked used in the
                // F-program unless the global set-false flag is on.
                onlineEvent.UsedInFProgram = !IsSetFalseToUsedInFProgramForAllBlocks;
            }
        }

        private void FillOfflineFBlockAttributesToOnlineBlock(IFOnlineBlock fOnlineBlock,
                                                              IFBlock fBlock,
                                                              bool consistentUploadEnabled,
                                                              ExpandoStorageData expandoStorageData)
        {
            fOnlineBlock.CheckSum = fBlock.BlockCrc.Crc;
            // With the global flag off, the block's own flag is copied; with it on, the result is
            // false regardless of the block.
            fOnlineBlock.UsedInFProgram = !IsSetFalseToUsedInFProgramForAllBlocks && fBlock.UsedInFProgram;
            // The functional signature value is cast to int here; the 64-bit signature is written
            // only in the consistent-upload step.
            fOnlineBlock.FunctionalSignature = (int) fBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value;
            // The identity is fetched once and reused at the end to build the IFR hash.
            var blockIdentity = BlockIdentityStorage.GetIdentity(fBlock);
            fOnlineBlock.FBlockIdentity = blockIdentity;
            // The list order is fixed: optimisation CRC first, then code CRC.
            fOnlineBlock.FailsafeOptiAndCodeCrc = new List<uint> { fBlock.LoadableBinary.FailsafeOptiCrc, fBlock.LoadableBinary.FailsafeCodeCrc };
            if (fBlock is IFOrganisationBlock ob)
            {
                // Only organisation blocks with an F-runtime group get the Rid of that group's
                // Control1 instance; every other case stores 0.
                fOnlineBlock.RidOfCorrespondingCtrl1IDb = ob.HasFRuntimegroup ? ob.FRuntimegroup.ControlBlocks.Control1Instance.Rid : 0;
            }
            else
            {
                fOnlineBlock.RidOfCorrespondingCtrl1IDb = 0;
            }

            if (consistentUploadEnabled)
            {
                FillConsistentUploadRelevantOfflineAttributesToOnlineBlock(fOnlineBlock, fBlock, expandoStorageData);
            }

            // Written last, after every other attribute. It combines the IFR hash and the identity
            // hash by XOR, for example 0x0F ^ 0x03 = 0x0C, and stores the result as bytes in the
            // machine's byte order.
            fOnlineBlock.BlockFailsafeIfrHash = BitConverter.GetBytes(fBlock.GetIfrHashCode() ^ blockIdentity.GetHashCode());
        }

        private void FillConsistentUploadRelevantOfflineAttributesToOnlineBlock(
            IFOnlineBlock fOnlineBlock,
            IFBlock fBlock,
            ExpandoStorageData expandoStorageData)
        {
            // Fed by the in-work library type check below.
            fOnlineBlock.IsInTestLibraryType = IsInWorkLibraryType(fBlock);
            fOnlineBlock.BufferLenForCrcCalculation = fBlock.BlockCrc.BufferLenForCrcCalculation;
            fOnlineBlock.InterfaceSignature = fBlock.BlockInterface.Signature;
            fOnlineBlock.FunctionalSignature64 = fBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature64.Value;
            fOnlineBlock.HiddenFromUser = fBlock.HiddenFromUser;
            fOnlineBlock.RelevantForCertification = fBlock.RelevantForCertification;
            // Each of the three store helpers writes only when the block or its extension is of
            // the matching kind.
            StoreOriginalBlockName(fBlock, fOnlineBlock);
            StoreFCodeBlockSpecificData(fBlock, fOnlineBlock);
            StoreKhpSpecificData(fBlock, fOnlineBlock);
            // The expando data is filled into the online block after all direct attributes are
            // set.
            expandoStorageData.FillupDataIn(fOnlineBlock);
        }

        private bool IsInWorkLibraryType(IFBlock fBlock)
        {
            // True only when the block has an extension, that extension comes from a library type,
            // and the finder confirms the in-work state; the checks short-circuit in that order.
            if (!fBlock.HasBlockExtension)
            {
                return false;
            }

            if (fBlock.FBlockExtension.Origin != BlockOrigin.LibraryType)
            {
                return false;
            }

            return InWorkLibraryTypeElementsFinder.CheckIsInWorkLibraryType(fBlock.ExtractEncapsulatedCoreObject());
        }

        private void StoreOriginalBlockName(IFBlock fBlock, IFOnlineBlock fOnlineBlock)
        {
            // The flag is always copied, but the name is written only when it was overwritten;
            // otherwise the online original name is left untouched.
            fOnlineBlock.HasOverwrittenOriginalBlockName = fBlock.HasOverwrittenOriginalBlockName;
            if (fBlock.HasOverwrittenOriginalBlockName)
            {
                fOnlineBlock.OriginalBlockName = fBlock.OriginalBlockNameStorage;
            }
        }

        private void StoreKhpSpecificData(IFBlock fBlock, IFOnlineBlock fOnlineBlock)
        {
            // The two type checks are independent, so an extension that implements both interfaces
            // gets both sets of data.
            if (fBlock.FBlockExtension is IFCodedSystemBlock fCodedSystemBlock)
            {
                fOnlineBlock.KhpCompileTimeOfPlain = fCodedSystemBlock.KhpCompileTimeOfPlain;
            }

            if (fBlock.FBlockExtension is IFPlainSourceBlock fPlainSourceBlock)
            {
                fOnlineBlock.KhpStoreConsistent = fPlainSourceBlock.KhpStoreConsistent;
                fOnlineBlock.LocalDataByteSize = fPlainSourceBlock.LocalDataByteSize;
            }
        }

        private static void StoreFCodeBlockSpecificData(IFBlock fBlock, IFOnlineBlock fOnlineBlock)
        {
            // Only code blocks carry compile and propagation signatures; other F-blocks leave
            // these online attributes unset.
            if (fBlock is IFCodeBlock fCodeBlock)
            {
                fOnlineBlock.CompileSignature = fCodeBlock.CompileSignature;
                fOnlineBlock.PropagationSignature = fCodeBlock.PropagationSignature;
                fOnlineBlock.OpensWithoutCreationOfTagsForSimpleAccess = fCodeBlock.OpensWithoutCreationOfTagsForSimpleAccess;
            }
        }

        private void SetUdtAttributesToOnlineBlock(
            IClientSession clientSession,
            Rid onlineBlock,
            ICoreObject offlineBlock,
            ILoadConnectionDecorator loadConnection)
        {
            // The offline UDT is wrapped once; the online UDT handle is disposed after the
            // compliant attributes are copied onto it.
            var udt = m_FObjectFactory.Create<IUdt>(offlineBlock);

            using (var onlineUdt = GetOnlineUdtViaClientSession(onlineBlock, clientSession, loadConnection))
            {
                m_FailsafeCompliantUdtAttributesTransfer.SetOnlineFromOffAttributes(onlineUdt, udt);
            }
        }
    }
}
