/*
 * Prepares and finishes a single-block upload from a failsafe CPU. CheckBeforeUpload removes
 * objects that cannot be uploaded individually from the shared ObjectsToLoad list. It then shows
 * preview messages and checks failsafe legitimation for what remains. While F is activated, a
 * block is unsupported when it lacks an online RID or belongs to the safety resources folder. The
 * same holds for an F object block, a know-how-protected or type-instance object of interest, or
 * the global F-I/O status block. While F is deactivated, every in-domain object is removed. After
 * upload, CompleteUploadBlock copies the online failsafe-compliance flag onto offline UDTs.
 */
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class SinglePlusBlocksUpload : FailsafeBlocksUploadBase
    {
        private readonly IBlockFactory m_BlockFactory;
        private readonly IFailsafeAccessControl m_FailsafeAccessControl;

        internal SinglePlusBlocksUpload(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase, IBlockFactory blockFactory, IFailsafeAccessControl failsafeAccessControl)
            : base(loadServiceData, dtoLoadServiceBase)
        {
            m_BlockFactory = blockFactory;
            m_FailsafeAccessControl = failsafeAccessControl;
        }

        /// <summary>
        /// Only UDTs are touched: the online UDT's FailsafeCompliant value is written to the
        /// offline model object. Every call returns a fresh Error, whatever the type.
        /// </summary>
        public override Error CompleteUploadBlock(Rid onlineObjectRid, ICoreObject offlineCoreObject)
        {
            if (offlineCoreObject.IsTypeOf(typeof(UserTypeData)))
            {
                var onlineUdt = FailsafeOnlineService.GetOnlineUdtFromEsOnlineTree(onlineObjectRid.RID);
                var udtOffline = m_FObjectFactory.Create<IUdt>(offlineCoreObject);
                udtOffline.IsFailsafeCompliant = onlineUdt.FailsafeCompliant;
            }

            return new Error();
        }

        /// <summary>
        /// The using scope closes temporary online connections when filtering ends, even if it
        /// throws. Messages are produced after the connections are closed.
        /// </summary>
        public override void CheckBeforeUpload()
        {
            bool hasUnsupportedBlocks;
            using (IecplUtilitiesWrapper.GetInstance().OnDisposeDo(() =>
            {
                FailsafeOnlineService.CloseTemporaryConnections();
            }))
            {
                hasUnsupportedBlocks = RemoveUnsupportedBlocksForUpload();
            }

            GenerateUploadMessagesForCheckBeforeUpload(hasUnsupportedBlocks);
        }

        /// <summary>
        /// Enumerates a ToList snapshot so that objects can be removed from ObjectsToLoad inside
        /// the loop. Returns true if at least one object was removed. IsFailsafeActivated is
        /// evaluated again for each object.
        /// </summary>
        internal bool RemoveUnsupportedBlocksForUpload()
        {
            var hasFilteredOut = false;
            foreach (var objectToLoad in LoadServiceData.FLoadData.ObjectsToLoad.ToList())
            {
                if (IsFailsafeActivated())
                {
                    if (!FailsafeOnlineService.TryGetBlockRid(objectToLoad, out var rid))
                    {
                        LoadServiceData.FLoadData.ObjectsToLoad.Remove(objectToLoad);
                        hasFilteredOut = true;
                    }
                    else if (IsBlockUnSupportedForSingleBlockUpload(objectToLoad, rid))
                    {
                        LoadServiceData.FLoadData.ObjectsToLoad.Remove(objectToLoad);
                        hasFilteredOut = true;
                    }
                }
                else if (IsInDomain(objectToLoad))
                {
                    LoadServiceData.FLoadData.ObjectsToLoad.Remove(objectToLoad);
                    hasFilteredOut = true;
                }
            }
            return hasFilteredOut;
        }

        /// <summary>
        /// The message key depends on F activation. The status is Error when filtering left nothing
        /// to upload and Info otherwise; for example, if two of two objects were removed, it is
        /// Error. Legitimation is checked only when objects remain.
        /// </summary>
        private void GenerateUploadMessagesForCheckBeforeUpload(bool hasUnsupportedBlocks)
        {
            if (hasUnsupportedBlocks)
            {
                string infoMessage = IsFailsafeActivated() ? "NoBlocksUploadAllowed" : "NoSingleBlockUploadAllowedDueToDeactivatedFCapability";
                var messageStatus = HasObjectsToUpload() ? LoadMessageStatus.Info : LoadMessageStatus.Error;
                LoadPreviewMessageDisplay.DisplayMessage(infoMessage, messageStatus, LoadServiceData);
            }

            if (HasObjectsToUpload())
            {
                CheckLegitimationForUpload(LoadServiceData.FLoadData.ObjectsToLoad);
            }
        }

        /// <summary>
        /// Login happens only if some remaining object is in the classifier's domain and the
        /// offline target has an F-CPU. A returned right of OnlineWrite or Unknown leads to a
        /// missing-legitimation error. The user-rights variant is shown when the project is
        /// protected; otherwise the F-password variant is shown.
        /// </summary>
        private void CheckLegitimationForUpload(IEnumerable<ICoreObject> objectsToLoad)
        {           
            if (objectsToLoad.Any(IsObjectOfInterest) && LoadServiceData.LoadServiceOfflineTargetData.HasFCpu)
            {
                var fCpu = LoadServiceData.LoadServiceOfflineTargetData.FCpu;
                var accessRight = m_FailsafeAccessControl.Login(fCpu, fCpu.ExtractEncapsulatedCoreObject().GetWorkingContext());

                if (accessRight == Siemens.Automation.CommonServices.AccessControl.AccessRight.OnlineWrite ||
                    accessRight == Siemens.Automation.CommonServices.AccessControl.AccessRight.Unknown)
                {
                    if (m_UmacAuthorization.IsProjectProtected)
                    {
                        LoadPreviewMessageDisplay.DisplayNoSingleBlockUploadAllowedDueToMissingUserRightsError(LoadServiceData);
                    }
                    else
                    {
                        LoadPreviewMessageDisplay.DisplayNoSingleBlockUploadAllowedDueToMissingFPasswordLegitimationError(LoadServiceData);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the block from the ES online tree first. Only a global-node-not-found OMS error
        /// falls back to requesting the core object from the online source. Any other OMS error
        /// propagates. Returns false if either lookup yields null.
        /// </summary>
        internal bool TryGetFOnlineBlock(uint rid, out IFOnlineBlock fOnlineBlock)
        {
            try
            {
                fOnlineBlock = FailsafeOnlineService.GetOnlineBlockFromEsOnlineTree(rid);
            }
            catch (FOnlineOmsAccessException ex)
            {
                if (ex.OmsResult != (int)ErrorCode.FErrOmsGlobalNodeNotFound)
                {
                    throw;
                }

                fOnlineBlock = FailsafeOnlineService.GetOnlineBlock(rid, OnlineSource.IsInOffline, AttributesFilter.RequestOnlyCoreObject);
            }

            return fOnlineBlock != null;
        }

        /// <summary>
        /// A block that cannot be fetched counts as supported and stays in the list. Otherwise the
        /// checks run in order and stop at the first match.
        /// </summary>
        private bool IsBlockUnSupportedForSingleBlockUpload(ICoreObject onlineCoreObject, uint rid)
        {
            return TryGetFOnlineBlock(rid, out var fOnlineBlock) &&
                   (IsInSystemFolder(fOnlineBlock) || IsFOB(fOnlineBlock) || IsKnowHowProtected(onlineCoreObject) || IsTypeInstanceCoreObject(onlineCoreObject) || IsGlobalFioStatusBlock(fOnlineBlock));
        }

        /// <summary>
        /// The cheap language and type test runs first. The block is fetched again with
        /// service-library membership attributes only when the offline target has an F-CPU.
        /// </summary>
        private bool IsGlobalFioStatusBlock(IFOnlineBlock onlineBlock)
        {
            if (!OnlineFioStatusBlockRegenerationData.IsPotentialGlobalFioStatusBlock(onlineBlock.Language, onlineBlock.BlockType))
            {
                return false;
            }

            if (!LoadServiceData.LoadServiceOfflineTargetData.HasFCpu)
            {
                return false;
            }

            var fOnlineBlock = FailsafeOnlineService.GetOnlineBlock(onlineBlock.Rid, OnlineSource.IsInOffline, AttributesFilter.RequestServiceLibraryMembership);
            return OnlineFioStatusBlockRegenerationData.IsGlobalFioStatusOnlineBlock(m_BlockFactory, fOnlineBlock);
        }

        private bool IsTypeInstanceCoreObject(ICoreObject onlineCoreObject)
        {
            return IecplLibraryTypeHelper.IsTypeInstanceCoreObject(onlineCoreObject) && IsObjectOfInterest(onlineCoreObject);
        }

        /// <summary>
        /// Reads the protection attributes of the online object. Only the readable or changeable
        /// mode-1 variants count, and only for objects in the classifier's domain.
        /// </summary>
        private bool IsKnowHowProtected(ICoreObject onlineCoreObject)
        {
            var protectionMode = onlineCoreObject.GetCoreAttributes(true).Protection;
            return (protectionMode == ProtectionMode.Mode1Readable
                   || protectionMode == ProtectionMode.Mode1Changeable) && IsObjectOfInterest(onlineCoreObject);
        }

        private bool IsObjectOfInterest(ICoreObject objectToLoad)
        {
            return m_Classifier.IsInDomain(objectToLoad) == ClassifierResult.InDomain;
        }

        private bool IsInSystemFolder(IFOnlineBlock onlineBlock)
        {
            return (int)SystemfolderId.SafetyResourcesFolder == GetRelevantParentFolderId(onlineBlock);
        }

        private bool IsFOB(IFOnlineBlock onlineBlock)
        {
            return onlineBlock.BlockType == BlockClass.ObjectBlock && onlineBlock.UsedInFProgram;
        }

        /// <summary>
        /// OBs report -1 instead of their upload-relevant parent folder, so IsInSystemFolder
        /// compares -1 against the safety resources folder id for them.
        /// </summary>
        private int GetRelevantParentFolderId(IFOnlineBlock onlineBlock)
        {
            if (onlineBlock.BlockType == BlockClass.Ob)
            {
                return -1;
            }

            return onlineBlock.GetUploadRelevantParentFolderId;
        }
    }
}
