/*
 * Prepares and runs the checks that come before an upload. Init stores the contexts and obtains an
 * MDD service for the online target, or for the card reader slot when there is no live connection;
 * it then hands the RID service to both contexts. CheckBeforeUpload runs the pre-check rules,
 * requests legitimate PLC read access, derives the upload mode from the command objects, adds
 * online documents to the objects-to-load list and prunes equal ones, then runs the main rules.
 * Dispose releases the upload context and unregisters the MDD service instance by the cookie
 * recorded in Init.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Model.Online.Documents;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.DomainModel;
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using UploadActionEnum = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum;
using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;

namespace Siemens.Welrator.Lang.Load.DOL
{
    internal class PlusCheckBeforeUploadRun : IDisposable
    {
        #region Public and Protected Interface

        /// <summary>
        /// CheckBeforeUpload and Dispose use the fields assigned here, so Init has to run first.
        /// </summary>
        internal void Init(IPlusUploadContext plusUploadContext,
                            IPlusLoadContext plusLoadContext,
                            ICoreExtensionFacade coreExtensionFacade,
                            IPlusCheckBeforeUploadObjectFilter uploadObjectFilter,
                            IPlusCheckBeforeUploadRuleFactory ruleFactory,
                            IRidService ridService)
        {
            m_PlusUploadContext = plusUploadContext;
            m_CoreExtensionFacade = coreExtensionFacade;
            m_UploadObjectFilter = uploadObjectFilter;
            m_RuleFactory = ruleFactory;
            m_PlusLoadContext = plusLoadContext;

            int mddServiceCookie;
            // A null connection selects the card reader slot instead of the online target for the
            // MDD service.
            if (m_PlusLoadContext.LoadConnection.Connection != null)
            {
                m_PlusUploadContext.MddService = GetMddService(LoadConnection.OnlineTarget, out mddServiceCookie);
            }
            else
            {
                m_PlusUploadContext.MddService = GetMddService(LoadConnection.CardReaderSlot, out mddServiceCookie);
            }
            // The cookie is kept so DisposeAll can unregister exactly this service instance.
            m_MddServiceCookie = mddServiceCookie;

            // Without an MDD service the error is shown and neither context receives the RID
            // service.
            if (m_PlusUploadContext.MddService == null)
            {
                m_PlusUploadContext.ErrorReporter.ShowError(true);
                return;
            }

            m_PlusUploadContext.RidService = ridService;
            m_PlusLoadContext.RidService = m_PlusUploadContext.RidService;

        }

        internal void CheckBeforeUpload()
        {
            // A failing pre-check ends the method, so no read-access condition, upload mode, list
            // change or main rule follows. The order below matters because AdjustObjectsToLoadList
            // hands the UploadAction set just before it to the filter.
            if (!ExecuteCheckRules(m_RuleFactory.GetPreCheckRules()))
            {
                return;
            }

            SetLegitimatePLCReadAccessLoadCondition();
            m_PlusUploadContext.UploadAction = InitializeUploadMode();
            AdjustObjectsToLoadList();

            ExecuteCheckRules(m_RuleFactory.GetCheckRules());
        }


        public void Dispose()
        {
            DisposeAll();
        }


        #endregion
        #region Private Interface

        /// <summary>
        /// Rules run in list order and stop at the first one returning false, so later rules are
        /// not invoked; an empty list passes.
        /// </summary>
        private bool ExecuteCheckRules(IList<CheckBeforeUploadRuleDelegate> rulesToCheck)
        {
            foreach (var rule in rulesToCheck)
            {
                if (!rule())
                {
                    return false;
                }
            }

            return true;
        }


        private void AdjustObjectsToLoadList()
        {
            // Online documents are added first so the equality filter below also covers them.
            AddOnlineDocumentsToObjectsToLoad();

            // Iterates over a copy because RemoveEqualObject receives the live list and may remove
            // entries, which would break enumeration of the original.
            foreach (var item in new List<ICoreObject>(m_PlusLoadContext.LoadData.ObjectsToLoad))
            {
                m_UploadObjectFilter.RemoveEqualObject(m_PlusUploadContext.UploadAction, item, m_PlusLoadContext.LoadData.ObjectsToLoad);
            }
        }

        private void AddOnlineDocumentsToObjectsToLoad()
        {
            var loadObjects = GetLoadObjectsFromLoadCommand();
            // A single null command object stops any documents from being added, whereas
            // InitializeUploadMode merely skips null entries.
            if (loadObjects == null || loadObjects.Any(x => x == null))
            {
                return;
            }
            AddOnlineDocumentToObjectsToLoad(loadObjects);
        }

        private void AddOnlineDocumentToObjectsToLoad(IList<ICoreObject> loadObjects)
        {
            var onlineService = m_CoreExtensionFacade.GetCommonService<ISplOnlineService>(m_PlusLoadContext.LoadConnection.OfflineTarget);

            foreach (var loadObject in loadObjects)
            {
                // Objects already in the list are skipped, so repeated or nested selections add no
                // duplicates.
                if (m_PlusLoadContext.LoadData.ObjectsToLoad.Contains(loadObject))
                {
                    continue;
                }

                // Online document handles are added as they are. Offline document handles are
                // replaced by their online counterpart, added only if found and not yet present.
                // Folders are walked recursively through their children, so nested folders of any
                // depth contribute their documents. Other types are ignored.
                if (loadObject.IsTypeOf(typeof(OnlineDocumentHandleData)))
                {
                    m_PlusLoadContext.LoadData.ObjectsToLoad.Add(loadObject);
                }
                else if (loadObject.IsTypeOf(typeof(DocumentHandleData)))
                {
                    var onlineObject = onlineService.FindOnlineObject(loadObject);
                    if (onlineObject != null && !m_PlusLoadContext.LoadData.ObjectsToLoad.Contains(onlineObject))
                    {
                        m_PlusLoadContext.LoadData.ObjectsToLoad.Add(onlineObject);
                    }
                }
                else if (IsObjectTypeFolder(loadObject))
                {
                    var children = loadObject.GetLinkedObjects(CoreObject.Children, GetLinkedObjectsFlags.BrowseObjectsDataOnly).Cast<ICoreObject>().ToList();
                    AddOnlineDocumentToObjectsToLoad(children);
                }
            }
        }

        private static bool IsObjectTypeFolder(ICoreObject loadObject)
        {
            return loadObject.IsTypeOf(typeof(FolderData));
        }

        /// <summary>
        /// A device, controller target or card reader slot anywhere in the list returns SwComplete
        /// at once; otherwise a unit or software units folder gives Unit, and anything else gives
        /// None. Example: [unit, device] returns SwComplete at the device, [unit, block] returns
        /// Unit.
        /// </summary>
        private UploadActionEnum InitializeUploadMode()
        {
            var loadObjects = GetLoadObjectsFromLoadCommand();
            if (loadObjects == null)
            {
                return UploadActionEnum.None;
            }

            var uploadAction = UploadActionEnum.None;

            foreach (var loadObject in loadObjects)
            {
                if (loadObject == null)
                {
                    continue;
                }

                if (loadObject.IsTypeOf(typeof(DeviceData))
                    || loadObject.IsTypeOf(typeof(S7ControllerTargetData))
                    || loadObject.IsTypeOf(typeof(CardReaderSlotData)))
                {
                    return UploadActionEnum.SwComplete;
                }
                if (loadObject.IsTypeOf(UnitData.FullName))
                {
                    uploadAction = UploadActionEnum.Unit;
                }
                if (IsSoftwareUnitsFolder(loadObject))
                {
                    uploadAction = UploadActionEnum.Unit;
                }
            }
            return uploadAction;
        }

        private IList<ICoreObject> GetLoadObjectsFromLoadCommand()
        {
            List<ICoreObject> loadObjects = null;
            // The "CommandObjects" argument is used only when it is a List<ICoreObject>; any other
            // type becomes null through the as-cast.
            if (m_PlusLoadContext.Command.Arguments["CommandObjects"] != null)
            {
                loadObjects = m_PlusLoadContext.Command.Arguments["CommandObjects"] as List<ICoreObject>;
            }
            return loadObjects;
        }

        private bool IsSoftwareUnitsFolder(ICoreObject objectToTest)
        {
            // The subtype must equal "ProgramUnitsFolder" exactly, compared ordinally and
            // case-sensitively by string ==.
            return objectToTest.IsTypeOf(FolderData.FullName) &&
                   m_CoreExtensionFacade.GetCoreAttributes(objectToTest).Subtype == "ProgramUnitsFolder";
        }

        private IMDDService GetMddService(ICoreObject swTarget, out int mddServiceCookie)
        {
            var workingContext = m_CoreExtensionFacade.GetWorkingContext(swTarget);
            mddServiceCookie = 0;
            // The factory is kept in a field because DisposeAll needs it to unregister the
            // instance created here.
            m_MddServiceFactory = (IMDDServiceFactoryInternal) workingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.MDDServiceFactory");
            var mddService = m_MddServiceFactory.CreateSpecificMDDServiceInstance(swTarget, out mddServiceCookie);
            return mddService;
        }

        private void SetLegitimatePLCReadAccessLoadCondition()
        {
            var additionalParameters = new NameObjectCollection();
            additionalParameters.Add("FeedbackContext", m_PlusLoadContext.MessagePathFactory.FeedbackContext);
            // showing the password dialog with STRATEGY_ON_UPLOAD to gain the CPU password.
            additionalParameters.Add("DisplayStrategy", Automation.CommonServices.DisplayStrategy.STRATEGY_ON_UPLOAD);
            additionalParameters.Add("ParentMessageCell", m_PlusLoadContext.MessagePathFactory.GetMessageCell((IBrowsable)LoadConnection?.OfflineTarget));
            additionalParameters.Add("NeededProtectionLevel", NeededProtectionLevel.SplLegitimatePlcRead);

            // Registers a "Password" load condition on the domain service load connection, asking
            // for the legitimate PLC read protection level.
            LoadConditionService.SetCondition("Password", LoadConnection.DomainServiceLoadConnection, m_PlusLoadContext.LoadMessageHeadline, additionalParameters);
        }

        private ILoadConditionService m_LoadConditionService;
        /// <summary>
        /// Loaded on first use and cached in the backing field.
        /// </summary>
        private ILoadConditionService LoadConditionService => m_LoadConditionService ?? (m_LoadConditionService = (ILoadConditionService)m_PlusLoadContext.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.LoadConditionService"));
        private ILoadConnectionDecorator LoadConnection => m_PlusLoadContext?.LoadConnection;

        private void DisposeAll()
        {
           m_PlusUploadContext.Dispose();

            // The unregister step runs only when GetMddService set a factory; resetting the
            // factory and cookie afterwards makes a second DisposeAll skip it.
            if (m_MddServiceFactory != null)
            {
                m_MddServiceFactory.UnRegisterSpecificMDDServiceInstance(m_MddServiceCookie);
            }

            m_MddServiceFactory = null;
            m_MddServiceCookie = 0;
        }

        private IPlusLoadContext m_PlusLoadContext;

        private ICoreExtensionFacade m_CoreExtensionFacade;
        private IPlusCheckBeforeUploadObjectFilter m_UploadObjectFilter;
        private IPlusUploadContext m_PlusUploadContext;
        private IPlusCheckBeforeUploadRuleFactory m_RuleFactory;
        private IMDDServiceFactoryInternal m_MddServiceFactory;
        private int m_MddServiceCookie;

        #endregion // Private Interface
    }
}
