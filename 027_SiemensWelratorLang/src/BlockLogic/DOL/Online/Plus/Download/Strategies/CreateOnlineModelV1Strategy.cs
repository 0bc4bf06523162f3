/*
 * Builds the online model of the PLC program for the V1 path, running the whole upload
 * synchronously on the calling thread. PreCreateOnlineModel disposes any earlier model, binds a
 * new OnlineModelV1 to the client session and sets m_PreCreateCalled. CreateOnlineModel reuses
 * that prepared model or prepares one itself, then clears the flag so the next call builds a fresh
 * model. It then reads the AOM version and runs UploadOnlineModel. UploadOnlineModel fills
 * PLCProgram and ConfiguredTypes from two folder uploads and then populates the RIDs, so
 * CreateOnlineModel returns either a populated model or null.
 */
using System;
using System.Linq;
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
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    class CreateOnlineModelV1Strategy : CreateOnlineModelStrategy
    {
        protected CreateOnlineModelV1Strategy() : base()
        {
        }

        public CreateOnlineModelV1Strategy(IWorkingContext workingContext)
            : base(workingContext)
        {
            // Starting cleared means the first CreateOnlineModel call always prepares a model
            // itself.
            m_PreCreateCalled = false;
        }

        public override IOnlineModel PreCreateOnlineModel(ILoadConnectionDecorator loadConnection, OmspErrorHandling errorHandling)
        {
            // A missing connection or session, an invalid session or a session without a proxy
            // root makes this return null, and the current model stays untouched.
            if (loadConnection == null || loadConnection.ClientSession == null || loadConnection.ClientSession.ObjectState == ObjectStateType.Invalid || loadConnection.ClientSession.ProxyObjectRoot == null)
            {
                Error tmpError = new Error();
                tmpError.CompleteCode = -1;
                return null;
            }
            // The previous model is released before it is replaced, so any caller still holding
            // the old reference holds a disposed object.
            if (m_OnlineModel != null)
            {
                m_OnlineModel.Dispose();
            }
            m_OnlineModel = new OnlineModelV1(loadConnection.ClientSession);
            m_PreCreateCalled = true;
            return m_OnlineModel;
        }

        public override IOnlineModel CreateOnlineModel(ILoadConnectionDecorator loadConnection, OmspErrorHandling errorHandling)
        {
            Error tmpError;
            if (loadConnection == null || loadConnection.ClientSession == null || loadConnection.ClientSession.ObjectState == ObjectStateType.Invalid || loadConnection.ClientSession.ProxyObjectRoot == null)
            {
                tmpError = new Error();
                tmpError.CompleteCode = -1;
                return null;
            }
            // The prepared model is used only once: after a Pre/Create pair the flag is cleared,
            // so a second CreateOnlineModel builds a new model instead of reusing the old one.
            if (m_OnlineModel == null || !m_PreCreateCalled)
            {
                PreCreateOnlineModel(loadConnection, errorHandling);
            }

            m_PreCreateCalled = false;
            Value topAttribute = new Value();

            //Establish the compatibility to AOM version
            string val = "";
            int componentCount = 0;
            int rangeLow = -1;
            // Reads the attribute marked AOM_VERSION from the object with RID 1; if the read
            // fails, AomVersion is not assigned here and keeps whatever value the new model had.
            tmpError = loadConnection.ClientSession.GetVariableRemote(new Rid(1u), new Aid(2461 /*[CA]AOM_VERSION*/), ref topAttribute, ref rangeLow);
            if (tmpError.Succeeded)
            {
                topAttribute.GetValue(ref val);
                // Only the leading component is kept: "3.1" splits into "3" and "1", so AomVersion
                // becomes 3; a non-numeric "x.1" makes TryParse yield 0.
                string[] versionParts = val.Split('.');
                if (versionParts.Length >= 1)
                {
                    int.TryParse(versionParts[0], out componentCount);
                }
                m_OnlineModel.AomVersion = componentCount;
            }

            GuardedObject PLCProgrammFolder = new GuardedObject();
            // The trim list depends on the AOM version read above, so that read must come first.
            PLCProgramTrimmerList primaryFoldersTrims = new PLCProgramTrimmerList(m_OnlineModel.AomVersion, m_WorkingContext, loadConnection.OfflineTarget);

            // Only the program trim list is supplied; the configured-types trim list and the last
            // two slots are null on this path.
            CreateOnlineModelStrategy.UploadParams tmpUploadParams = new CreateOnlineModelStrategy.UploadParams(loadConnection.ClientSession, m_OnlineModel, primaryFoldersTrims, null, null, null);
            tmpError = UploadOnlineModel(tmpUploadParams);
            if (tmpError.Failed)
            {
                errorHandling.ShowError(tmpError, null, true, null);
                // On failure the model is disposed and the field is cleared, and the
                // caller gets null.
                if (m_OnlineModel != null)
                {
                    m_OnlineModel.Dispose();
                    m_OnlineModel = null;
                }
            }
            if (!tmpError.Succeeded)
            {
                return null;
            }
            return m_OnlineModel;
        }

        /// <summary>
        /// Callers must have assigned param.onlineModel, because both folder results and the RID
        /// population go through it.
        /// </summary>
        internal override Error UploadOnlineModel(CreateOnlineModelStrategy.UploadParams param)
        {
            Error tmpError;
            if (param.clientSession == null || param.clientSession.ObjectState == ObjectStateType.Invalid || param.clientSession.ProxyObjectRoot == null)
            {
                tmpError = new Error();
                tmpError.CompleteCode = -1;
                return tmpError;
            }

            GuardedObject PLCProgrammFolder = new GuardedObject();
            // On failure the model keeps no PLCProgram and the error is returned before the
            // configured types are touched.
            tmpError = TrimmedFolderUpload(param.clientSession, ref PLCProgrammFolder, param.PLCProgrammList.ToArray(), 3);
            if (tmpError.Failed)
            {
                return tmpError;
            }

            param.onlineModel.PLCProgram = PLCProgrammFolder;
            // A new holder is needed because the previous one now belongs to the model's
            // PLCProgram and must not be refilled by the second upload.
            PLCProgrammFolder = new GuardedObject();

            //delete from Client if present
            Siemens.Automation.OMSPlus.Managed.Object confTypeFolderPLCS7 = new Siemens.Automation.OMSPlus.Managed.Object();
            // Any copy of object 537 already held by the client is deleted first, so the following
            // upload starts from the device state.
            tmpError = param.clientSession.ProxyObjectRoot.GetObjectFromID(537, ref confTypeFolderPLCS7);
            if (tmpError.Succeeded)
            {
                tmpError = param.clientSession.ProxyObjectRoot.DeleteChildObject(confTypeFolderPLCS7 as IObject);
            }

            // No trim list is passed here. ConfiguredTypes is assigned whatever this upload
            // returns, and only the PopulateRids result reaches the caller.
            tmpError = TrimmedFolderUpload(param.clientSession, ref PLCProgrammFolder, null, 537);
            param.onlineModel.ConfiguredTypes = PLCProgrammFolder;

            tmpError = param.onlineModel.PopulateRids();

            return tmpError;
        }
    }
}
