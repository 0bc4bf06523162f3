/*
 * Base card-reader download strategy. DoDownload sends the compatibility version to the load
 * condition service, writes the ES version into the object with RID 1, then sets two variables on
 * the PLC program folder, the first to the current time converted to PLC time. DoPostDownload
 * refreshes the target info cache and MDD service for the card-reader slot and asks the load
 * condition service for the WriteStore condition. It then reports deleted and loaded blocks and
 * updates dependent online objects. The load condition service is cached on first use, and the
 * guarded program folder field lives only for one DoDownload call.
 */
using System;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Deployment.PlcLanguages.Share.Intrausage;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies.FeatureSet;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    public class CardReaderDownloadStrategy : PlusDownloadStrategy
    {
        /// <summary>
        /// Cache behind LoadConditionService; null until first access.
        /// </summary>
        private	ILoadConditionService						                    m_LoadConditionService;
        /// <summary>
        /// Loads the service by name through the DLC manager on first use. If Load returns null,
        /// nothing is cached and the next access loads again; a result of another type makes the
        /// cast throw InvalidCastException.
        /// </summary>
        protected ILoadConditionService LoadConditionService
        {
            get
            {
                if (m_LoadConditionService == null)
                {
                    m_LoadConditionService = (ILoadConditionService)LoadContext.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.LoadConditionService");
                }

                return m_LoadConditionService;
            }
        }

        /// <summary>
        /// The base call is null-guarded so that a null argument reaches the ArgumentNullException
        /// below instead of failing while reading WorkingContext.
        /// </summary>
        internal CardReaderDownloadStrategy(IPlusLoadContext plusLoadContext)
            : base((plusLoadContext == null) ? null : (plusLoadContext.WorkingContext))
        {
            if (plusLoadContext == null)
                throw new ArgumentNullException("plusLoadContext");
            if (plusLoadContext.LoadData == null || plusLoadContext.LoadData.BusinessLogicLoadInfo == null)
                throw new BlockLogicException("plusLoadContext.LoadData.BusinessLogicLoadInfo is null");

            // The as cast leaves m_loadContextData null when the load info is not
            // PlusLoadContextData.
            m_loadContextData = plusLoadContext.LoadData.BusinessLogicLoadInfo as PlusLoadContextData;
            m_loadContext = plusLoadContext;
        }

        /// <summary>
        /// Order matters: the compatibility and ES versions are written before the program folder
        /// is touched, and a failed ES write returns false before any folder variable is set.
        /// </summary>
        public override bool DoDownload(int id)
        {
            try
            {
                SetCompatibilityVersionToLoadConditionService();
                if (!SetESVersion())
                    return false;

                // Get the GuardedObjects which allows modification to the interface: IGuardedObject.
                Error err = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(OmsDefines.PlcProgramId, ref m_guardedPlcProgramFolder);
                if (err.Failed)
                    return false;

                Value value = new Value(Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.ConvertESToPLCTime(Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.EnhancedUtcNow));  // ticks in UTC
                err = m_guardedPlcProgramFolder.ObjectGuarded.SetVariable(new Aid(3746), value);
                // Each Value is disposed right after SetVariable and before the error check, so an
                // early return leaves no Value undisposed.
                value.Dispose();
                if (err.Failed)
                    return false;

                value = new Value(true); // value doesn't matter
                err = m_guardedPlcProgramFolder.ObjectGuarded.SetVariable(new Aid(3635), value);
                value.Dispose();

                if (err.Failed)
					return false;
            }
            finally
            {
                // Releasing, disposing and clearing the field on every exit means the next
                // DoDownload fetches a fresh guarded object.
                if (m_guardedPlcProgramFolder != null)
                {
                    m_guardedPlcProgramFolder.ReleaseGuard();
                    m_guardedPlcProgramFolder.Dispose();
                    m_guardedPlcProgramFolder = null;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when there is no card-reader slot. Otherwise it returns whether the
        /// WriteStore condition started an online copy, and dependent online objects are updated in
        /// either case.
        /// </summary>
        public override bool DoPostDownload(int id)
        {
            ICoreObject cardReaderTarget = LoadContext.LoadConnection.CardReaderSlot;
            if(cardReaderTarget == null)
            {
                return true;
            }
            // Target info is refreshed before the condition is set, and again below after a
            // started copy.
            UpdateTargetInfoAndMddService(cardReaderTarget, LoadContext.LoadConnection.ClientSession);
            NameObjectCollection conditionParameters = new NameObjectCollection
            {
                { "FeedbackContext", LoadContext.MessagePathFactory.FeedbackContext},
                { "DisplayStrategy", LoadContext.MessagePathFactory.DisplayStrategy},
                { "ParentMessageCell", LoadContext.ParentMessageCell}
            };
            SetConditionStatus status = LoadConditionService.SetCondition("WriteStore", LoadContext.LoadConnection.DomainServiceLoadConnection,
                LoadContext.LoadMessageHeadline, conditionParameters);
            // Only the two StartOnlineCopy statuses count as started; any other status skips the
            // feedback and makes the method return false.
            bool start = status == SetConditionStatus.StartOnlineCopyOverAndOffline || status == SetConditionStatus.StartOnlineCopyOver;

            if (start)
            {
                var optionDeleteElement = LoadContext.LoadMessageHeadline["DownloadBlocksConsistently"];

                int deleteIndex = 0;

                // Feedback messages are sent only when the DownloadBlocksConsistently option
                // exists and its selected combo box index is 0.
                if (optionDeleteElement != null && optionDeleteElement.SelectedComboBoxItem == deleteIndex)
                {
                    // Deleted blocks are items that pass IsFeedbackRelevantItem with action
                    // Delete; the loaded set below takes Load, Reload and LoadForce.
                    var deletedBlocks = LoadContextData.DownloadItems.Values.Where(obj => IsFeedbackRelevantItem(obj) && obj.Action == PlusDownloadAction.Delete);

                    FeedBackMessage(deletedBlocks, "S7BlockSuccessfulDeleted");

                    var loadedBlocks = LoadContextData.DownloadItems.Values.Where(obj => IsFeedbackRelevantItem(obj) &&
                        (obj.Action == PlusDownloadAction.Load || obj.Action == PlusDownloadAction.Reload || obj.Action == PlusDownloadAction.LoadForce));

                    FeedBackMessage(loadedBlocks, "S7BlockSuccessfulLoaded");
                }
                UpdateTargetInfoAndMddService(cardReaderTarget, LoadContext.LoadConnection.ClientSession);
            }

            IOnlineObjectProvider onlineObjectProvider = GetOnlineObjectProvider(cardReaderTarget);
            onlineObjectProvider.UpdateDependantOnlineObjects(cardReaderTarget);

            return start;
        }
        /// <summary>
        /// Creates a target info data provider for the target and session and pushes it into the
        /// target info cache. The MDD service is updated only for targets that
        /// IsControllerTargetSupported accepts.
        /// </summary>
        private void UpdateTargetInfoAndMddService(ICoreObject cardReaderTarget, Siemens.Automation.OMSPlus.Managed.ClientSession session)
        {
            IDlcManager dlcManager = LoadContext.Command.WorkingContext.DlcManager;
            var onlineTargetInfoDataProviderFactory = dlcManager.LoadByDlcId<IOnlineTargetInfoDataProviderFactory>(DlcIds.Iecpl.BlockLogic.OnlineTargetInfoDataProviderFactory);
            var targetInfoDataProvider = onlineTargetInfoDataProviderFactory.CreateTargetInfoDataProvider(cardReaderTarget, session);

            // Get target information cache
            var targetInfoCache = dlcManager.LoadByDlcId<ITargetInfoCacheInternal>(DlcIds.Iecpl.BlockLogic.TargetInfoCache);
            targetInfoCache.UpdateData(cardReaderTarget, targetInfoDataProvider);

            if (ReleaseManagementUtils.IsControllerTargetSupported(cardReaderTarget))
            {
                var mddServiceFactory = dlcManager.LoadByDlcId<IMDDServiceFactoryInternal>(DlcIds.Iecpl.BlockLogic.MddServiceFactory);

                // Update MDDService
                mddServiceFactory.UpdateMddService(cardReaderTarget);
            }
        }

        /// <summary>
        /// Loads the service separately from the cached property, with an as cast, so a missing or
        /// mismatched service makes this method a silent no-op.
        /// </summary>
        internal void SetCompatibilityVersionToLoadConditionService()
        {
            var loadConditionService =
                LoadContext.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.LoadConditionService") as ILoadConditionService;
            if (loadConditionService == null)
            {
                return;
            }
            var ostVersion = GetCompatibilityVersionForDownload(LoadContext.FeatureSetProvider);
            var conditionParameters = new NameObjectCollection
            {
                {"ReleaseManagementInformationCompatibilityVersion", ostVersion}
            };
            // The compatibility version travels under the parameter name
            // ReleaseManagementInformationCompatibilityVersion to the
            // DownloadReleaseManagementInformation action.
            loadConditionService.DoActionExplicit("DownloadReleaseManagementInformation", LoadContext.LoadConnection.DomainServiceLoadConnection, conditionParameters);
        }

        internal virtual bool SetESVersion()
        {
            Aid esVersionAid = new Aid(2459);
            var ostVersion = GetCompatibilityVersionForDownload(LoadContext.FeatureSetProvider);
            GuardedObject guardedEsObject = null;
            Rid esObject = new Rid(1);

            // Connection to the device is closed.
            if (LoadContext.LoadConnection.ClientSession == null || LoadContext.LoadConnection.ClientSession.ObjectState == ObjectStateType.Closed ||
                LoadContext.LoadConnection.ClientSession.ProxyObjectRoot == null)
            {
                // Returns false here without showing an error, unlike the failed fetch and the
                // failed final write.
                return false;
            }

            Error err = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(esObject.RID, ref guardedEsObject);
            if (err.Failed)
            {
                // The error is shown with the flag false; a failure of the final write below is
                // shown with true.
                LoadContext.OmsErrorHandling.ShowError(err, null, false, null);
                return false;
            }

            // Disposes the guarded object when the block ends, on every return path inside it.
            using (guardedEsObject)
            {
                using (Value structValue = new Value(), comp = new Value())
                {
                    // The current value is read first and modified in place, so only elements 0 to
                    // 3 change before it is written back.
                    err = guardedEsObject.ObjectGuarded.GetVariable(esVersionAid, comp);
                    if (err.Failed)
                    {
                        return false;
                    }

                    // Convert.ToByte throws OverflowException for a version part below 0 or above
                    // 255.
                    err = structValue.SetValue(Convert.ToByte(ostVersion.Major));
                    err = comp.SetValue(0, structValue);
                    if (err.Failed)
                    {
                        return false;
                    }

                    err = structValue.SetValue(Convert.ToByte(ostVersion.Minor));
                    err = comp.SetValue(1, structValue);
                    if (err.Failed)
                    {
                        return false;
                    }

                    err = structValue.SetValue(Convert.ToByte(ostVersion.Build));
                    err = comp.SetValue(2, structValue);
                    if (err.Failed)
                    {
                        return false;
                    }

                    err = structValue.SetValue(Convert.ToByte(ostVersion.Revision));
                    err = comp.SetValue(3, structValue);
                    if (err.Failed)
                    {
                        return false;
                    }

                    err = guardedEsObject.ObjectGuarded.SetSyncVariable(esVersionAid, comp);
                }
            }

            // Checked after the using blocks, so both values and the guarded object are disposed
            // before the error is shown.
            if (err.Failed)
            {
                LoadContext.OmsErrorHandling.ShowError(err, null, true, null);
                return false;
            }

            return true;
        }
    }
}
