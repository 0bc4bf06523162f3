/*
 * Builds the online model for the V3 path, with the heavy upload running on a background thread.
 * PreCreateOnlineModel sets up an OnlineModelV3 with a content factory and unit access. It
 * attaches the connection observer, reads the AOM version, fills the shared m_UploadParams and
 * starts BackgroundUpload. It then returns at once. The thread first reads the PLC content info
 * and sets m_PlcContentReadEvent, so WaitUntilPlcContentIsAvailable can return before the folder
 * uploads finish. CreateOnlineModel joins the thread, detaches the observer and turns the
 * returnValue left in m_UploadParams into the model or null. Dispose joins the thread before
 * releasing the event and the observer.
 */
using System;
using System.Linq;
using System.Threading;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Persistence;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Persistence;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Converter;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    class CreateOnlineModelV3Strategy : CreateOnlineModelStrategy
    {
        /// <summary>
        /// Set by PreCreateOnlineModel. Joined before a new model is prepared, in CreateOnlineModel
        /// and in Dispose.
        /// </summary>
        Thread m_UploadThread;
        /// <summary>
        /// Shared between the caller and the upload thread. The thread writes returnValue, and the
        /// caller reads it only after joining the thread.
        /// </summary>
        CreateOnlineModelStrategy.UploadParams m_UploadParams;
        private PlusCheckBeforeDownloadConnectionObserver m_ConnectionObserver = new PlusCheckBeforeDownloadConnectionObserver();
        /// <summary>
        /// A manual-reset event that stays signalled once set, so every waiter is released until
        /// PreCreateOnlineModel creates a new, unsignalled one.
        /// </summary>
        ManualResetEvent m_PlcContentReadEvent;
        private readonly ICoreExtensionFacade m_CoreExtensionFacade;

        protected CreateOnlineModelV3Strategy() : base()
        {
        }

        public CreateOnlineModelV3Strategy(IWorkingContext workingContext, ICoreExtensionFacade coreExtensionFacade)
            : base(workingContext)
        {
            m_CoreExtensionFacade = coreExtensionFacade;
            m_PreCreateCalled = false;
        }

        /// <summary>
        /// Joining first lets the upload thread finish its Set on the event before the event is
        /// disposed.
        /// </summary>
        public override void Dispose()
        {
            if (m_UploadThread != null)
            {
                m_UploadThread.Join();
            }
            if (m_PlcContentReadEvent != null)
            {
                m_PlcContentReadEvent.Dispose();
                m_PlcContentReadEvent = null;
            }
            m_ConnectionObserver.Detach();
            base.Dispose();
        }

        public override IOnlineModel PreCreateOnlineModel(ILoadConnectionDecorator loadConnection, OmspErrorHandling errorHandling)
        {
            Error tmpError;
            if (loadConnection == null || loadConnection.ClientSession == null || loadConnection.ClientSession.ObjectState == ObjectStateType.Invalid || loadConnection.ClientSession.ProxyObjectRoot == null)
            {
                tmpError = new Error();
                tmpError.CompleteCode = -1;
                return null;
            }

            // An earlier background upload still uses the old model and the old event, so it is
            // waited for before they are replaced.
            if (m_UploadThread != null)
            {
                m_UploadThread.Join();
            }

            if (m_OnlineModel != null)
            {
                m_OnlineModel.Dispose();
            }

            OnlineModelV3 onlineModelV3 = new OnlineModelV3(loadConnection.ClientSession);
            // The factory is loaded by type name through the DLC manager and cast directly. A
            // loaded object of another type makes this throw.
            onlineModelV3.ContentFactory = (VelvoTroContentFactory)m_WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.PlcContentInfo.PlcContentFactory");
            onlineModelV3.UnitPlcEntityAccess = m_CoreExtensionFacade.GetUnitService<ProgUnit.DOLInternal.ISplSwUnitPlcEntityAccess>(loadConnection.OfflineTarget);
            m_OnlineModel = onlineModelV3;

            // The observer is tied to the new model and stays attached until CreateOnlineModel or
            // Dispose detaches it. A connection that is not an IOMSConnection is passed as null.
            m_ConnectionObserver.Attach(loadConnection.Connection as IOMSConnection, onlineModelV3);

            //Establish the compatibility to AOM version
            Value topAttribute = new Value();
            string val = "";
            int componentCount = 0;
            int rangeLow = -1;
            // Same version read as on the V1 path: "3.1" gives AomVersion 3, a non-numeric first
            // component gives 0, and a failed read leaves AomVersion unassigned.
            tmpError = loadConnection.ClientSession.GetVariableRemote(new Rid(1u), new Aid(2461 /*[CA]AOM_VERSION*/), ref topAttribute, ref rangeLow);
            if (tmpError.Succeeded)
            {
                topAttribute.GetValue(ref val);
                string[] versionParts = val.Split('.');
                if (versionParts.Length >= 1)
                {
                    int.TryParse(versionParts[0], out componentCount);
                }
                m_OnlineModel.AomVersion = componentCount;
            }

            PLCProgramTrimmerList primaryFoldersTrims = new PLCProgramTrimmerList(m_OnlineModel.AomVersion, m_WorkingContext, loadConnection.OfflineTarget);
            // Unlike the V1 path, the configured-types folder also gets a trim list here.
            ConfiguredTypesPrefetchTrimmerList configFoldersTrims = new ConfiguredTypesPrefetchTrimmerList();

            // The old event is disposed only after the earlier thread has been joined above, so no
            // earlier upload still sets it.
            if (m_PlcContentReadEvent != null)
            {
                m_PlcContentReadEvent.Dispose();
            }
            // Starts unsignalled, so WaitUntilPlcContentIsAvailable blocks until the new thread
            // passes the content read.
            m_PlcContentReadEvent = new ManualResetEvent(false);
            m_UploadParams = new CreateOnlineModelStrategy.UploadParams(loadConnection.ClientSession, m_OnlineModel, primaryFoldersTrims, configFoldersTrims, null, null);
            var plcFeatures = loadConnection.OfflineTarget.GetTargetInfo().GetFeatureSet<IExternalFeatureSet>();
            // The feature flags are copied into the params, and the background thread reads only
            // these copies.
            m_UploadParams.PlcFeatures = new UploadPlcFeatures(plcFeatures.IsOnlineTagTableSupported, plcFeatures.IsProgUnitSupported());
            m_UploadParams.RidService = new RidServiceFactory().GetRidService(loadConnection.OnlineTarget);
            // From here the upload runs concurrently, and PreCreateOnlineModel returns the model
            // before it is populated.
            m_UploadThread = new Thread(BackgroundUpload);
            m_UploadThread.Start(m_UploadParams);
            m_PreCreateCalled = true;
            return m_OnlineModel;
        }

        /// <summary>
        /// Requires PreCreateOnlineModel to have run, since the event is created there. It returns
        /// as soon as the content-read part of the upload has ended, whether or not that part
        /// succeeded.
        /// </summary>
        public override void WaitUntilPlcContentIsAvailable()
        {
            m_PlcContentReadEvent.WaitOne();
        }

        public override IOnlineModel CreateOnlineModel(ILoadConnectionDecorator loadConnection, OmspErrorHandling errorHandling)
        {
            Error errorReturn;
            if (loadConnection == null || loadConnection.ClientSession == null || loadConnection.ClientSession.ObjectState == ObjectStateType.Invalid || loadConnection.ClientSession.ProxyObjectRoot == null)
            {
                errorReturn = new Error();
                errorReturn.CompleteCode = -1;
                return null;
            }
            if (m_OnlineModel == null || !m_PreCreateCalled)
            {
                PreCreateOnlineModel(loadConnection, errorHandling);
            }
            // After the join, m_UploadParams.returnValue holds the final result of the background
            // upload.
            WaitForBackgroundExploreFinished();
            m_PreCreateCalled = false;
            errorReturn = m_UploadParams.returnValue;

            if (errorReturn.Failed)
            {
                errorHandling.ShowError(errorReturn, null, true, null);
                if (m_OnlineModel != null)
                {
                    m_OnlineModel.Dispose();
                    m_OnlineModel = null;
                }
            }

            if (!errorReturn.Succeeded)
            {
                return null;
            }

            return m_OnlineModel;
        }

        private void WaitForBackgroundExploreFinished()
        {
            m_UploadThread.Join();
            m_ConnectionObserver.Detach();
        }

        /// <summary>
        /// Runs on the upload thread. It reads the PLC content first and signals the event, then
        /// uploads the program folder and the configured-types folder, then the program change, and
        /// then populates RIDs. Each stage's failure ends the method early.
        /// </summary>
        internal override Error UploadOnlineModel(CreateOnlineModelStrategy.UploadParams param)
        {
            Error tmpError = new Error();
            try
            {
                if (param.clientSession == null || param.clientSession.ObjectState == ObjectStateType.Invalid || param.clientSession.ProxyObjectRoot == null)
                {
                    tmpError.CompleteCode = -1;
                    return tmpError;
                }
                // Earlier than v21.2 the aom won't support online tag table 
                if (param.PlcFeatures.IsOnlineTagTableSupported || param.PlcFeatures.IsProgUnitSupported)
                {
                    // The PLC content object's RID comes from the global RID service rather than a
                    // fixed value.
                    Rid ridPlcContent = new Rid((uint)new RidServiceFactory().GetGlobalRidService().GetGlobalConstantsRid(OnlineRid.OB_PLC_CONTENT, 65535u));
                    Value topAttribute = new Value();
                    int rangeLow = -1;
                    tmpError = param.clientSession.GetVariableRemote(ridPlcContent, new Aid((uint)4275), ref topAttribute, ref rangeLow);
                    // The value is disposed when this block ends, after the content has been
                    // created from it.
                    using (topAttribute)
                    {
                        // A missing-rights result is tolerated: content is still created from the
                        // returned value, and the check after the finally block also lets the
                        // upload go on.
                        if (tmpError.Failed && tmpError.Code != AomeError.NORIGHTS)
                        {
                            param.returnValue = tmpError;
                            return tmpError;
                        }
                        OnlineModelV3 onlineModelV3 = (OnlineModelV3)param.onlineModel;
                        try
                        {
                            onlineModelV3.PlcContent = onlineModelV3.ContentFactory.CreatePlcContent(new PlcContentInfo.PlcContentStore(topAttribute));
                        }
                        catch (PlcLanguages.Consistency.DataCorruptedException)
                        {
                            // Corrupted content data is turned into this error, which the check
                            // after the finally block then treats as a failure that ends the
                            // upload.
                            tmpError = new Error(AomeError.OA_TIC_INTER_OVERFLOW);
                        }
                    }
                }
            }
            finally
            {
                // The finally block sets the event on each path out of the content read: the early
                // return, the case where neither feature is supported, and an exception.
                if (m_PlcContentReadEvent != null)
                {
                    m_PlcContentReadEvent.Set();
                }
            }

            // Example: NORIGHTS from the content read passes this check and the upload goes on,
            // while OA_TIC_INTER_OVERFLOW from corrupted data stops it here.
            if (tmpError.Failed && tmpError.Code != AomeError.NORIGHTS)
            {
                param.returnValue = tmpError;
                return tmpError;
            }
            GuardedObject PLPrgoramFolder = new GuardedObject();
            tmpError = TrimmedFolderUpload(param.clientSession, ref PLPrgoramFolder, param.PLCProgrammList.ToArray(), 3);
            // returnValue is updated after each stage. BackgroundUpload finally overwrites it with
            // this method's return value, so CreateOnlineModel sees the returned error.
            param.returnValue = tmpError;

            if (tmpError.Failed)
            {
                return tmpError;
            }

            // The IQM arrays are uploaded only when program units are supported, and nothing from
            // this call feeds into the returned error.
            if (param.PlcFeatures.IsProgUnitSupported)
            {
                TagTableUploadHelper tagTableUploadHelper = new TagTableUploadHelper();
                tagTableUploadHelper.UploadIqmArrays(param.clientSession, param.RidService, 0);
            }

            param.onlineModel.PLCProgram = PLPrgoramFolder;
            // A fresh holder is needed because the previous one now belongs to PLCProgram.
            PLPrgoramFolder = new GuardedObject();

            //delete from Client if present
            Siemens.Automation.OMSPlus.Managed.Object confTypeFolderPLCS7 = new Siemens.Automation.OMSPlus.Managed.Object();
            // Any client copy of object 537 is deleted first, so the following upload starts from
            // the device state.
            tmpError = param.clientSession.ProxyObjectRoot.GetObjectFromID(537, ref confTypeFolderPLCS7);
            if (tmpError.Succeeded)
            {
                tmpError = param.clientSession.ProxyObjectRoot.DeleteChildObject(confTypeFolderPLCS7 as IObject);
            }

            tmpError = TrimmedFolderUpload(param.clientSession, ref PLPrgoramFolder, param.configTypesTrimList.ToArray(), 537);
            param.returnValue = tmpError;

            // If the program-change upload fails, the method returns before ConfiguredTypes is
            // assigned.
            tmpError = UploadOnlinePlcProgramChange(param);

            if (tmpError.Failed)
            {
                return tmpError;
            }

            param.onlineModel.ConfiguredTypes = PLPrgoramFolder;

            // PopulateRids runs only after both folders are set on the model.
            tmpError = param.onlineModel.PopulateRids();

            return tmpError;
        }

        /// <summary>
        /// This is the thread entry point. With a wrong or null argument it still sets the event,
        /// so waiters are released, but it leaves returnValue unwritten.
        /// </summary>
        internal void BackgroundUpload(object param)
        {
            if (param == null || !(param is CreateOnlineModelStrategy.UploadParams))
            {
                if (m_PlcContentReadEvent != null)
                {
                    m_PlcContentReadEvent.Set();
                }
                return;
            }
            CreateOnlineModelStrategy.UploadParams theParam = (CreateOnlineModelStrategy.UploadParams)param;
            theParam.returnValue = UploadOnlineModel(theParam);
        }
    }
}
