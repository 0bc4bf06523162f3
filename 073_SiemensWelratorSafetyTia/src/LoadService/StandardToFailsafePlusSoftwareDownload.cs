/*
 * Adds failsafe steps to a software download. Before the target is loaded, PreDownloadTarget
 * removes the failsafe control and runtime groups from the online tree and from the device when
 * failsafe activation is being deleted. If that removal throws, it warns instead of failing. For
 * each downloaded UDT, CompleteDownloadBlock copies the offline compliance flags onto the online
 * UDT through the shared attributes transfer; other blocks pass without change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using FOM = Siemens.Welrator.Safety.Interface.FOM;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class StandardToFailsafePlusSoftwareDownload : StandardToFailsafeSoftwareDownloadBase
    {
        private readonly FailsafeCompliantUdtAttributesTransfer m_FailsafeCompliantUdtAttributesTransfer;

        internal StandardToFailsafePlusSoftwareDownload(ILoadServiceData loadServiceData,
            DtoSwDownloadBase dtoSwDownloadBase, IDtoLoadServiceBase dtoLoadServiceBase,
            FailsafeCompliantUdtAttributesTransfer failsafeCompliantUdtAttributesTransfer)
            : base(loadServiceData, dtoSwDownloadBase, dtoLoadServiceBase)
        {
            m_FailsafeCompliantUdtAttributesTransfer = failsafeCompliantUdtAttributesTransfer;
            CreateLoadMessageGenerator();
        }

        /// <summary>
        /// Openness download is refused while failsafe activation is being deleted.
        /// </summary>
        public override bool IsOpennessDownloadAllowed => !IsDeletetingFailsafeActivation;

        protected override void SetFLoadObjectsToSyncMerge()
        {
            m_DownloadServiceBlFactory.CreateSyncMessagesCreator(LoadServiceData).SetAllFLoadObjectsToSyncMerge();
        }

        public override bool PreDownloadTarget()
        {
            if (IsDeletetingFailsafeActivation)
            {
                try
                {
                    // The steps run in this order; if one throws FOnlineException, the remaining
                    // ones are skipped and only a warning is issued.
                    FailsafeOnlineService.ResetSafetyEsVersionRemote();
                    FailsafeOnlineService.DeleteFailsafeControlFromOnlineTree();
                    FailsafeOnlineService.DeleteFailsafeRuntimeGroupsFromOnlineTree();
                    FailsafeOnlineService.DeleteFailsafeControlFromOnlineDevice();
                    FailsafeOnlineService.DeleteFailsafeRuntimeGroupsFromOnlineDevice();
                }
                catch (FOnlineException)
                {
                    DeleteFailsafeControlWarningMessage();
                }
                finally
                {
                    // Temporary connections are closed whether the removal succeeded, failed with
                    // a warning, or threw another exception that propagates.
                    FailsafeOnlineService.CloseTemporaryConnections();
                }
            }

            // The download goes on in every case, even after a failed removal.
            return true;
        }

        public override Error CompleteDownloadBlock(IClientSession clientSession, Rid onlineBlock, ICoreObject offlineBlock, out IList<HookDownloadAction> additionalEntries, IEnumerable<ILoadConnectionDecorator> loadConnections)
        {
            // The connection whose client session equals the given one is used; when none matches,
            // null is passed on.
            ILoadConnectionDecorator loadConnectionDecorator = loadConnections.FirstOrDefault(loadConnection => clientSession.Equals(loadConnection.ClientSession));

            if (offlineBlock.IsTypeOf(typeof(UserTypeData)))
            {
                SetUdtCompliantAttributeToOnlineBlock(clientSession, onlineBlock, offlineBlock, loadConnectionDecorator);
            }

            // No extra download actions are ever added; the list is always empty.
            additionalEntries = new List<HookDownloadAction>();
            return new Error();
        }

        private void SetUdtCompliantAttributeToOnlineBlock(IClientSession clientSession, Rid onlineBlock, ICoreObject offlineBlock, ILoadConnectionDecorator loadConnectionDecorator)
        {
            // Offline objects the factory cannot turn into an F-UDT are left alone.
            if (m_FObjectFactory.TryCreate(offlineBlock, out global::Siemens.Welrator.Safety.Interface.FOM.IUdt userTypeData))
            {
                // The online UDT is disposed once its flags are set.
                using (IFOnlineUdt onlineUdt = GetOnlineUdtViaClientSession(onlineBlock, clientSession, loadConnectionDecorator))
                {
                    m_FailsafeCompliantUdtAttributesTransfer.SetOnlineFromOffAttributes(onlineUdt, userTypeData);
                }
            }
        }

        private void DeleteFailsafeControlWarningMessage()
        {
            LoadMessageGenerator.GenerateSpecialMessage(LoadServiceData.LoadConnection.OnlineTarget,
                GetLoadMessageCategoryLine(LoadServiceData, LoadMessageChecker,
                    "SubCategoryDeleteFailsafeControlWarning", "DeleteFailsafeControlCategory"),
                "MessageDeleteFailsafeControlWarning",
                new[] { LoadServiceData.LoadConnection.OfflineTarget.GetName() });

            // Besides the on-screen message, the warning is also logged to the feedback context
            // under the load-service category.
            LoadServiceData.MessagePathFactory.FeedbackContext.Log("FeedbackFLoadService", "S7FLS_WARN_DELETE_FAILSAFECONTROL", Siemens.Automation.CommonServices.DisplayStrategy.None, null, null, ParentMessageCell);
        }
    }
}
