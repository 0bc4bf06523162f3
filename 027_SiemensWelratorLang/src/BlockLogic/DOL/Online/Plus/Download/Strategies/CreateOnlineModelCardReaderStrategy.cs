/*
 * Creates the online model for a card-reader download in two steps. PreCreateOnlineModel builds an
 * empty OnlineModelCardReader. CreateOnlineModel fills it by fetching the PLC program folder, the
 * PLC content and the configured types from the client session, then populating its RIDs. The
 * inherited m_PreCreateCalled flag tells CreateOnlineModel whether a pre-created model can be
 * reused. The flag is reset after every create, so a later create builds a new model unless
 * PreCreateOnlineModel is called again.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    internal class CreateOnlineModelCardReaderStrategy : CreateOnlineModelStrategy
    {
        /// <summary>
        /// Supplies the unit PLC entity access for the offline target of each new model.
        /// </summary>
        private readonly ICoreExtensionFacade m_CoreExtensionFacade;

        protected CreateOnlineModelCardReaderStrategy() { }

        public CreateOnlineModelCardReaderStrategy(IWorkingContext workingContext, ICoreExtensionFacade coreExtensionFacade)
            : base(workingContext)
        {
            m_CoreExtensionFacade = coreExtensionFacade;
            m_PreCreateCalled = false;
        }

        /// <summary>
        /// Disposes any previous model before replacing it, and sets the flag so the next
        /// CreateOnlineModel uploads into this model instead of building another.
        /// </summary>
        public override IOnlineModel PreCreateOnlineModel(ILoadConnectionDecorator loadConnection, OmspErrorHandling errorHandling)
        {
            if (m_OnlineModel != null)
            {
                m_OnlineModel.Dispose();
            }

            // The content factory is loaded by name with a hard cast, so a different registered
            // type throws InvalidCastException.
            var onlineModel = new OnlineModelCardReader(loadConnection.ClientSession)
            {
                ContentFactory = (VelvoTroContentFactory)m_WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.PlcContentInfo.PlcContentFactory"),
                UnitPlcEntityAccess = m_CoreExtensionFacade.GetUnitService<ISplSwUnitPlcEntityAccess>(loadConnection.OfflineTarget)
            };

            m_OnlineModel = onlineModel;
            m_PreCreateCalled = true;

            return m_OnlineModel;
        }

        public override IOnlineModel CreateOnlineModel(ILoadConnectionDecorator loadConnection, OmspErrorHandling errorHandling)
        {
            // A model left from an earlier create is not reused, because the flag is false by
            // then; PreCreateOnlineModel disposes it and builds a new one.
            if (m_OnlineModel == null || m_PreCreateCalled == false)
            {
                // Create the online model if PreCreateOnlineModel has not been called before
                PreCreateOnlineModel(loadConnection, errorHandling);
            }

            // Reset the variable after every call to this method, to allow calling CreateOnlineModel more than once
            m_PreCreateCalled = false;

            // With the flag now false, the base Dispose of this strategy no longer disposes the
            // model returned here.
            Error err = UploadOnlineModel(new UploadParams(loadConnection.ClientSession, m_OnlineModel));

            if (err.Failed)
            {
                errorHandling.ShowError(err, null, true, null);
                // The model is disposed and the field is cleared, and the method returns null to
                // the caller.
                if (m_OnlineModel != null)
                {
                    m_OnlineModel.Dispose();
                    m_OnlineModel = null;
                }
            }

            // Returns null on failure, after the error has been shown and the model disposed.
            return err.Succeeded ? m_OnlineModel : null;
        }

        /// <summary>
        /// Returns an error with CompleteCode -1 when the session is missing, closed or has no
        /// proxy root. Otherwise it fills the model step by step and returns the first failing
        /// error or the result of PopulateRids. A failure after the program folder step leaves the
        /// earlier assignments on the model.
        /// </summary>
        internal Error UploadOnlineModel(UploadParams param)
        {
            if (param.clientSession == null || param.clientSession.ObjectState == ObjectStateType.Closed ||
                param.clientSession.ProxyObjectRoot == null)
            {
                return new Error { CompleteCode = -1 };
            }

            GuardedObject plcProgramFolder = new GuardedObject();
            // The new guard is released before GetObjectFromID fills the reference.
            plcProgramFolder.ReleaseGuard();
            Error err = param.clientSession.ProxyObjectRoot.GetObjectFromID(OmsDefines.PlcProgramId, ref plcProgramFolder);
            if (err.Failed)
            {
                plcProgramFolder.ReleaseGuard();
                return err;
            }

            param.onlineModel.PLCProgram = plcProgramFolder;

            // The cast requires the model to be an OnlineModelCardReader; any other IOnlineModel
            // throws InvalidCastException here.
            var onlineModelCardReader = (OnlineModelCardReader)param.onlineModel;


            Value plcContentOms = new PlcContentLocator().FindPlcContentOmsValue(param.clientSession);
            // PlcContent is null when no content value is found; the OMS value is disposed once
            // the content has been built from it.
            onlineModelCardReader.PlcContent = plcContentOms != null ? onlineModelCardReader.ContentFactory.CreatePlcContent(new PlcContentStore(plcContentOms)) : null;
            plcContentOms?.Dispose();

            GuardedObject configuredTypes = new GuardedObject();
            err = param.clientSession.ProxyObjectRoot.GetObjectFromID(537, ref configuredTypes);
            if (err.Failed)
            {
                configuredTypes.ReleaseGuard();
                return err;
            }

            param.onlineModel.ConfiguredTypes = configuredTypes;

            // Populate all online RIDs required by the Online model
            err = param.onlineModel.PopulateRids();

            return err;
        }
    }
}
