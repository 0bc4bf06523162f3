/*
 * Downloads the syslog configuration to a connected device as a download-service plug-in. Attach
 * sets the working context, and Init stores the connection, message factory, process state and
 * load data. PreTargetDownload then stops the module if it reports the Ready mode. Download finds
 * the loadable syslog object among the objects to load, loads its binary data under the online
 * root and sends it inside a start/end transaction over the connection's client session. With a
 * card-reader slot it only checks that the data loads. The loaded container stays in a field until
 * IDownload.Dispose releases it.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using System;
using System.IO;
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Models;
using Siemens.Welrator.Lang.Model.Blocks;
using OMSPlus = Siemens.Automation.OMSPlus;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Download
{
    /// <summary>
    /// Downloads the syslog container to the CPU
    /// </summary>
    internal class SysLogContainerDownload : Siemens.Automation.Basics.IDlc, Siemens.Automation.DomainServices.IDownload
    {
        //members
        private Siemens.Automation.DomainServices.IMessagePathFactory m_MessagePathFactory = null;
        /// <summary>
        /// Set by Init; passed to the stop-module action as the process state.
        /// </summary>
        private Siemens.Automation.DomainServices.IDomainServiceProcessState m_DomainServiceProcessState = null;
        /// <summary>
        /// Set by Init. The client session, card-reader slot, operating mode and offline target are
        /// all read through it, so any member that uses them needs Init first.
        /// </summary>
        private Siemens.Automation.DomainServices.ILoadConnection m_DownloadConnection = null;
        /// <summary>
        /// Set by Init; its ObjectsToLoad is searched for the syslog configuration.
        /// </summary>
        private Siemens.Automation.DomainServices.ILoadData m_LoadData = null;
        /// <summary>
        /// Set by Attach; used to load the load-condition service in PreTargetDownload.
        /// </summary>
        private Siemens.Automation.Basics.IWorkingContext m_WorkingContext = null;

        //constants
        #region Constants
        private const int s_ErrorClientSession = 15;
        /// <summary>
        /// Error number recorded when GetSysLogContainer is asked for block type 2 and finds no
        /// configuration.
        /// </summary>
        private const int s_ErrorConfigurationRoot = 16;
        private const int s_ErrorLoadHwConfiguration = 32;
        /// <summary>
        /// Error number recorded when the card-reader path finds no syslog configuration.
        /// </summary>
        private const int s_ErrorReadConfiguration = 49184;
        /// <summary>
        /// Service id under which Download logs its missing-session message.
        /// </summary>
        private const string s_SystemDataServiceFeedback = "SystemDataServiceFeedback";
        /// <summary>
        /// RID given to the transaction object that wraps the container download.
        /// </summary>
        private const uint s_SysLogTransactionRid = 2318598432u;
        /// <summary>
        /// Class id looked up on the session to create the transaction object.
        /// </summary>
        private const uint s_TransactionClassId = 1700u;
        /// <summary>
        /// Id of the root object fetched from the session's proxy root; it is also the RID given to
        /// that root when it has to be created.
        /// </summary>
        private const uint s_OmsRootId = 1u;
        /// <summary>
        /// Class RID used to create the root object when it is missing; it is also reported as the
        /// Rid of that error.
        /// </summary>
        private const uint s_OcafRootClassId = 2478u;
        #endregion

        //variables
        private OMSPlus.Managed.Object m_SysLogContainer = null;
        /// <summary>
        /// Holds the last error raised. Download formats it into the missing-session message, and
        /// every later failure overwrites it.
        /// </summary>
        private ErrorInfo m_LastError = new ErrorInfo.Arguments(0);
        /// <summary>
        /// Starts true and nothing in this class changes it, so PreDeviceDownload,
        /// PostDeviceDownload and PostTargetDownload always return true.
        /// </summary>
        private bool m_DownLoadReturnValue = true;

        //properties
        #region IDlc Added interface implementation methods

        private OMSPlus.Managed.ClientSession ClientSession
        {
            get
            {
                // Dereferences the connection set by Init, so reading this before Init throws
                // NullReferenceException.
                return m_DownloadConnection.ClientSession;
            }
        }

        PreDetachResults Siemens.Automation.Basics.IDlc.CanUnload
        {
            get
            {
                // Always reports Ok, so this component never blocks unloading.
                return Siemens.Automation.Basics.PreDetachResults.Ok;
            }
        }

        string Siemens.Automation.Basics.IDlc.ClassName
        {
            get
            {
                return GetType().FullName;
            }
        }

        IWorkingContext Siemens.Automation.Basics.IDlc.WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        #endregion

        //public methods
        #region IDlc interface Implementation
        bool Siemens.Automation.Basics.IDlc.Attach(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            // Only stores the context; returning true accepts every attach.
            m_WorkingContext = workingContext;
            return true;
        }
        Siemens.Automation.Basics.IDlc Siemens.Automation.Basics.IDlc.Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            // Returns this same instance rather than a copy, so every clone shares the connection,
            // container and error fields.
            return this;
        }
        void Siemens.Automation.Basics.IDlc.Detach()
        {
        }
        void Siemens.Automation.Basics.IDlc.PostAttach()
        {
        }
        void Siemens.Automation.Basics.IDlc.PreDetach()
        {
        }
        #endregion

        #region Siemens.Automation.DomainServices.IDownload interface implementation
        /// <summary>
        /// Calculate the total download size
        /// </summary>
        /// <param name="id">The RID of the "moment object" for the work package</param>
        /// <returns>Size in bytes.</returns>
        long Siemens.Automation.DomainServices.IDownload.CalculateTotalDownloadSize(int id)
        {
            // Returns a fixed size for any id; the id is not used.
            return 10000;
        }
        /// <summary>
        /// Can calculate
        /// </summary>
        /// <param name="id">The RID of the "moment object" for the work package</param>
        /// <returns>True or false.</returns>
        bool Siemens.Automation.DomainServices.IDownload.CanCalculateTotalDownloadSize(int id)
        {
            // Always true, whatever the id.
            return true;
        }

        void Siemens.Automation.DomainServices.IDownload.Dispose()
        {
            // Release SysLogContainer
            if (null != m_SysLogContainer)
            {
                // Releases the container loaded by GetSysLogContainer. Setting the field to null
                // keeps a second Dispose call from disposing it again.
                m_SysLogContainer.Dispose();
                m_SysLogContainer = null;
            }
        }
        bool Siemens.Automation.DomainServices.IDownload.Download(int id)
        {
            // Without a session nothing can be loaded, so the failure is recorded in m_LastError
            // and logged to the user before returning false.
            if (null == ClientSession)
            {
                m_LastError = new ErrorInfo.Arguments(s_ErrorClientSession);
                PrintFeedbackMessage(s_SystemDataServiceFeedback, "MSG_PKI_ASOM_LOAD_ERROR_ERRORID", m_LastError.Formatted());
                return false;
            }
            else if (null != m_DownloadConnection.CardReaderSlot)
            {
                //for DEVICE_CARDREADER, no syslogContainer is downloaded to CPU
                return CanDownloadConfigurationForCardReader();
            }
            else
            {
                // Loading must succeed before sending, because DownloadSyslogContainer sends the
                // m_SysLogContainer that this call fills.
                if (!GetSysLogContainer(147))
                    return false;
                return DownloadSyslogContainer();
            }

        }

        /// <summary>
        /// Initializes the class with some necessary parameters.
        /// Is called befor any invocation of Download.
        /// If a connection is used for a device download, the target data class is "HW_INTERFACE".
        /// </summary>
        /// <param name="id">The RID of the "moment object" for the work package</param>
        /// <param name="command">The command class for processing.</param>
        /// <param name="messagePathFactory">The message cell builder class.</param>
        /// <param name="loadMessageHeadline">The message headline.</param>
        /// <param name="loadConnection">The connection to the CPU.</param>
        /// <param name="domainServiceProcessState">The process state.</param>
        /// <param name="loadData">The load data.</param>
        /// <param name="loadCommonData">The common load data.</param>
        void Siemens.Automation.DomainServices.IDownload.Init(
            int id,
            Siemens.Automation.CommonServices.ICommand command,
            Siemens.Automation.DomainServices.IMessagePathFactory messagePathFactory,
            Siemens.Automation.DomainServices.ILoadMessageHeadline loadMessageHeadline,
            Siemens.Automation.DomainServices.ILoadConnection loadConnection,
            Siemens.Automation.DomainServices.IDomainServiceProcessState domainServiceProcessState,
            Siemens.Automation.DomainServices.ILoadData loadData,
            Siemens.Automation.DomainServices.ILoadCommonData loadCommonData)
        {
            // Each stored argument is checked up front so later calls can dereference the fields;
            // id, command and loadCommonData are not stored.
            if (null == messagePathFactory)
                throw new ArgumentNullException("messagePathFactory");

            if (null == loadConnection)
                throw new ArgumentNullException("loadConnection");

            if (null == domainServiceProcessState)
                throw new ArgumentNullException("domainServiceProcessState");

            if (null == loadData)
                throw new ArgumentNullException("loadData");

            if (null == loadMessageHeadline)
                throw new ArgumentNullException("loadMessageHeadline");

            m_MessagePathFactory = messagePathFactory;
            m_DomainServiceProcessState = domainServiceProcessState;
            m_DownloadConnection = loadConnection;
            m_LoadData = loadData;
        }

        bool Siemens.Automation.DomainServices.IDownload.PostDeviceDownload(int id)
        {
            return m_DownLoadReturnValue;
        }

        bool Siemens.Automation.DomainServices.IDownload.PostTargetDownload(int id)
        {
            return m_DownLoadReturnValue;
        }

        bool Siemens.Automation.DomainServices.IDownload.PreDeviceDownload(int id)
        {
            return m_DownLoadReturnValue;
        }

        bool Siemens.Automation.DomainServices.IDownload.PreTargetDownload(int id)
        {
            // Without a client session the stop request cannot be made, so the target download is
            // refused.
            if (!CheckClientSession())
                return false;

            // Do stop CPU if a download should be performed
            bool canPerformDownload = true;
            // The stop action runs only when the module reports Ready; in any other mode the
            // download goes ahead without it.
            if (m_DownloadConnection.OnlineItemAccess.GetOperatingMode() == Automation.DomainModel.OnlineOperatingMode.Ready)
            {
                // The service is loaded by name through the working context from Attach. If it
                // cannot be resolved, the download is refused.
                ILoadConditionService loadConditionService = m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.LoadConditionService") as ILoadConditionService;
                if (null == loadConditionService)
                    return false;

                IMessageCell parentMessageCell = m_MessagePathFactory.GetMessageCell(m_DownloadConnection.OfflineTarget as Siemens.Automation.Basics.Browsing.IBrowsable, "HW");
                NameObjectCollection parameters = new NameObjectCollection();
                parameters.Add("FeedbackContext", m_MessagePathFactory.FeedbackContext);
                parameters.Add("DisplayStrategy", m_MessagePathFactory.DisplayStrategy);
                parameters.Add("ParentMessageCell", parentMessageCell);
                parameters.Add("DomainServiceProcessState", m_DomainServiceProcessState);
                parameters.Add("PrimaryKey4ProgressValue", this);
                // The download may go ahead when the action's result compares less than or equal
                // to ItemAccessCode.Success.
                canPerformDownload = (ItemAccessCode.Success >= loadConditionService.DoAction("StopModule", m_DownloadConnection, parameters));
            }

            return canPerformDownload;
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Check if the ClientSession instance is set
        /// </summary>
        /// <returns>True if the ClientSession instance is set or false for error information</returns>
        private bool CheckClientSession()
        {
            if (null == ClientSession)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Print feed back message <br/>
        /// This method uses events for displaying messages.
        /// </summary>
        private void PrintFeedbackMessage(string serviceId, string messageId, params string[] parameters)
        {
            // Messages are placed under the "HW" cell of the offline target, the same cell
            // PreTargetDownload passes to the stop action.
            IMessageCell parentMessageCell = m_MessagePathFactory.GetMessageCell(m_DownloadConnection.OfflineTarget as IBrowsable, "HW");
            m_MessagePathFactory.FeedbackContext.Log(serviceId, messageId, m_MessagePathFactory.DisplayStrategy, new MessageCellParameters(null, "", false, parameters), null, parentMessageCell);
        }

        private ICoreObject GetLoadableSysLogConfiguration(int blockType)
        {
            // Returns the first object to load that is a LoadableHWConfigurationS7Data with load
            // type "ASO_SYSLOG" and the requested block type. It returns null when none matches,
            // and callers treat that as failure.
            foreach (ICoreObject load in m_LoadData.ObjectsToLoad)
            {
                if (load.IsTypeOf(typeof(LoadableHWConfigurationS7Data)))
                {
                    ILoadableObject loadableObject = (ILoadableObject)load.GetAttributeSet(typeof(ILoadableObject));
                    if (loadableObject.LoadType.Equals("ASO_SYSLOG"))
                    {
                        // Get Load targer data
                        ILoadableObjectS7 loadableObjectS7 = (ILoadableObjectS7)load.GetAttributeSet(typeof(ILoadableObjectS7));
                        // The S7 attribute set can be absent, so it is null-checked before its
                        // block type is compared.
                        if (loadableObjectS7 != null && loadableObjectS7.BlockType == blockType)
                        {
                            return load;
                        }
                    }
                }
            }
            return null;
        }

        private OMSPlus.Managed.Error Download(OMSPlus.Managed.Object syslogContainer, OMSPlus.Managed.Rid parentRid)
        {
            // transactionResponseAction is disposed on both branches below, whether the
            // transaction finished or failed to start.
            OMSPlus.Managed.Object transactionResponseAction = new OMSPlus.Managed.Object();
            // requestID starts at -1 and is passed by ref to DownloadObject; EndTransaction
            // receives whatever value that call leaves.
            int requestID = -1;
            OMSPlus.Managed.Error error = StartTransaction(requestID, s_SysLogTransactionRid, ref transactionResponseAction);
            // The object is downloaded only when the transaction started. Otherwise the start
            // error is returned and nothing is sent.
            if (null != ClientSession && error.Succeeded)
            {
                OMSPlus.Managed.Object configurationResponseAction = new OMSPlus.Managed.Object();
                // The container is placed last under parentRid. Its error is kept aside so the
                // transaction can still be ended before returning.
                OMSPlus.Managed.Error downloadError = ClientSession.DownloadObject(syslogContainer, true, (byte)1, false, parentRid, OMSPlus.Managed.PlacementHint.PlaceLast, new OMSPlus.Managed.Rid(), null, ref requestID, ref configurationResponseAction);
                // EvaluateResponseExtension disposes configurationResponseAction, so it must not
                // be used after this call.
                EvaluateResponseExtension(configurationResponseAction);
                error = EndTransaction(requestID, ref transactionResponseAction);
                transactionResponseAction?.Dispose();
                // A failure to end the transaction takes priority over the download result. For
                // example, a successful download followed by a failed end returns the end error.
                if (!error.Succeeded)
                {
                    return error;
                }
                return downloadError;
            }
            else
            {
                transactionResponseAction?.Dispose();
                return error;
            }
        }

        private OMSPlus.Managed.Error StartTransaction(int requestID, uint transactionObjectRid, ref OMSPlus.Managed.Object transactionResponseAction)
        {
            OMSPlus.Managed.Object transactionObject = null;
            OMSPlus.Managed.Error error = CreateTransactionObject(transactionObjectRid, ref transactionObject);
            if (error.Failed)
            {
                // On failure the object may already be set, so it is released only if it is not
                // null.
                transactionObject?.Dispose();
                return error;
            }
            error = ClientSession.StartTransaction(transactionObject, ref requestID, ref transactionResponseAction);
            // The transaction object is disposed once the session has been given it, whether or
            // not the start succeeded.
            transactionObject.Dispose();
            return error;
        }

        private OMSPlus.Managed.Error EndTransaction(int requestID, ref OMSPlus.Managed.Object transactionResponseAction)
        {
            return ClientSession.EndTransaction(true, ref requestID, ref transactionResponseAction);
        }

        private OMSPlus.Managed.Error CreateTransactionObject(uint transactionObjectRid, ref OMSPlus.Managed.Object transactionObject)
        {
            OMSPlus.Managed.Class transactionClass = null;
            // The class is disposed on every path below, once the object has been created or
            // creation has failed.
            OMSPlus.Managed.Error error = ClientSession.GetClassFromID(s_TransactionClassId, ref transactionClass);
            if (error.Failed)
            {
                transactionClass?.Dispose();
                return error;
            }
            error = transactionClass.CreateObject(ref transactionObject);
            if (error.Failed)
            {
                transactionClass.Dispose();
                return error;
            }
            // The name and RID mark the object as the syslog transaction; the RID comes from the
            // caller, here s_SysLogTransactionRid.
            transactionObject.Name = "SysLogTransaction";
            transactionObject.SetRID(new OMSPlus.Managed.Rid(transactionObjectRid));
            transactionClass.Dispose();
            return error;
        }

        private static void LogToFile(OMSPlus.Managed.ResponseExtension[] responseExtensions)
        {
            // Creates or overwrites ResponseExtensionsPki.txt in the folder named by the TEMP
            // environment variable, so each dump replaces the previous one.
            using (TextWriter writer = new StreamWriter(System.IO.Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "ResponseExtensionsPki.txt")))
            {
                writer.WriteLine("ResponseExtensions:");
                // Writes one block per extension, numbered from 0, listing every error field and
                // the nested ErrorReturn fields indented by a tab.
                for (int i = 0, resCount = responseExtensions.Length; i < resCount; i++)
                {
                    writer.WriteLine("ResponseExtension:{0}", i);
                    writer.WriteLine("ErrorAdditionalValue: {0}", responseExtensions[i].ErrorAdditionalValue);
                    writer.WriteLine("ErrorAttributeID: {0}", responseExtensions[i].ErrorAttributeID.AID);
                    writer.WriteLine("ErrorAttributeName: {0}", responseExtensions[i].ErrorAttributeName);
                    writer.WriteLine("ErrorClassName: {0}", responseExtensions[i].ErrorClassName);
                    writer.WriteLine("ErrorClassName2: {0}", responseExtensions[i].ErrorClassName2);
                    writer.WriteLine("ErrorClassRID: {0}", responseExtensions[i].ErrorClassRID.RID);
                    writer.WriteLine("ErrorClassRID2: {0}", responseExtensions[i].ErrorClassRID2.RID);
                    writer.WriteLine("ErrorFileName: {0}", responseExtensions[i].ErrorFileName);
                    writer.WriteLine("ErrorIsFileSystemError: {0}", responseExtensions[i].ErrorIsFileSystemError);
                    writer.WriteLine("ErrorIsLoadError: {0}", responseExtensions[i].ErrorIsLoadError);
                    writer.WriteLine("ErrorLineNumber: {0}", responseExtensions[i].ErrorLineNumber);
                    writer.WriteLine("ErrorObjectName: {0}", responseExtensions[i].ErrorObjectName);
                    writer.WriteLine("ErrorObjectName2: {0}", responseExtensions[i].ErrorObjectName2);
                    writer.WriteLine("ErrorObjectRID: {0}", responseExtensions[i].ErrorObjectRID.RID);
                    writer.WriteLine("ErrorObjectRID2: {0}", responseExtensions[i].ErrorObjectRID2.RID);
                    writer.WriteLine("ErrorReturn:");
                    writer.WriteLine("\tErrorReturn.Code: {0}", responseExtensions[i].ErrorReturn.Code);
                    writer.WriteLine("\tErrorReturn.CodeNumber: {0}", responseExtensions[i].ErrorReturn.CodeNumber);
                    writer.WriteLine("\tErrorReturn.CompleteCode: {0}", responseExtensions[i].ErrorReturn.CompleteCode);
                    writer.WriteLine("\tErrorReturn.DebugInfo: {0}", responseExtensions[i].ErrorReturn.DebugInfo);
                    writer.WriteLine("\tErrorReturn.ErrorSource: {0}", responseExtensions[i].ErrorReturn.ErrorSource);
                    writer.WriteLine("\tErrorReturn.GenericCode: {0}", responseExtensions[i].ErrorReturn.GenericCode);
                    writer.WriteLine("\tErrorReturn.GenericCodeNumber: {0}", responseExtensions[i].ErrorReturn.GenericCodeNumber);
                    writer.WriteLine("\tErrorReturn.IsResponseExtension: {0}", responseExtensions[i].ErrorReturn.IsResponseExtension);
                    writer.WriteLine("\tErrorReturn.IsServerError: {0}", responseExtensions[i].ErrorReturn.IsServerError);
                    writer.WriteLine("\tErrorReturn.OMSErrorFileName: {0}", responseExtensions[i].ErrorReturn.OMSErrorFileName);
                    writer.WriteLine("\tErrorReturn.OMSErrorFileNumber: {0}", responseExtensions[i].ErrorReturn.OMSErrorFileNumber);
                    writer.WriteLine("\tErrorReturn.OMSErrorLineNumber: {0}", responseExtensions[i].ErrorReturn.OMSErrorLineNumber);
                    writer.WriteLine("ErrorText: {0}", responseExtensions[i].ErrorText);
                }
            }
        }

        private void EvaluateResponseExtension(OMSPlus.Managed.Object responseExtension)
        {
            try
            {
                // Details are written only when the dump setting is on; in every other case the
                // object is just disposed.
                if (null != responseExtension 
                    && DumpResponseExtension())
                {
                    using (var container = new OMSPlus.Managed.ResponseExtensionContainer())
                    {
                        // Failures while reading the extensions are skipped silently and do not
                        // change the download result.
                        if (container.SetObject(responseExtension).Succeeded)
                        {
                            OMSPlus.Managed.ResponseExtension[] responseExtensions = null;
                            if (container.GetResponseExtensions(ref responseExtensions).Succeeded)
                            {
                                if (null != responseExtensions)
                                {
                                    LogToFile(responseExtensions);
                                }
                            }
                        }
                    }
                }
            }
            finally 
            {
                // The finally block disposes the passed object on every path, including
                // exceptions, so the caller hands over ownership.
                responseExtension?.Dispose();
            }
        }

        /// <summary>
        /// Download SysLog Container to the CPU
        /// </summary>
        /// <returns></returns>
        private bool DownloadSyslogContainer()
        {
            // Sends the container loaded by GetSysLogContainer with a default parent Rid.
            global::Siemens.Automation.OMSPlus.Managed.Error error = this.Download(m_SysLogContainer, default(global::Siemens.Automation.OMSPlus.Managed.Rid));
            if (error.Failed)
            {
                // On failure the session's code number is copied into the error together with the
                // fixed Rid, and false is returned.
                var errorBuilder = new ErrorInfo.Arguments(33) { Rid = 147 };
                errorBuilder.Number = error.CodeNumber;
                m_LastError = errorBuilder.Build();
                return false;
            }
            else
            {
                return error.Succeeded;
            }
        }

        private bool CanDownloadConfigurationForCardReader()
        {
            // Success here means the configuration exists, has an S7 attribute set, and its binary
            // data loads under the root object. Each failing step stores its own error number.
            ICoreObject syslogConfiguration = GetLoadableSysLogConfiguration(147);
            if (syslogConfiguration == null)
            {
                m_LastError = new ErrorInfo.Arguments(s_ErrorReadConfiguration);
                return false;
            }

            ILoadableObjectS7 loadableObjectS7 = (syslogConfiguration.GetAttributeSet(typeof(ILoadableObjectS7), false) as ILoadableObjectS7);
            if (loadableObjectS7 == null)
            {
                m_LastError = new ErrorInfo.Arguments(49185);
                return false;
            }

            OMSPlus.Managed.Object root = new OMSPlus.Managed.Object();
            // objectSyslog is replaced by the object LoadFromBlob loads. The finally block
            // disposes it and root whatever the outcome, because the loaded object is not kept.
            OMSPlus.Managed.Object objectSyslog = new OMSPlus.Managed.Object();
            try
            {
                // Unlike GetSysLogContainer, this path does not create a missing root. Any lookup
                // failure ends the check with the session's code number.
                OMSPlus.Managed.Error error = ClientSession.ProxyObjectRoot.GetObjectFromID(s_OmsRootId, ref root);
                if (error.Failed)
                {
                    var argsError = new ErrorInfo.Arguments(49186);
                    argsError.Number = error.CodeNumber;
                    argsError.Rid = 8520;
                    m_LastError = argsError.Build();
                    return false;
                }

                error = LoadFromBlob(root, loadableObjectS7.BinaryData, out objectSyslog);
                if (error.Failed)
                {
                    var argsError = new ErrorInfo.Arguments(49187);
                    argsError.Number = error.CodeNumber;
                    argsError.Rid = 8520;
                    m_LastError = argsError.Build();
                    return false;
                }
                return true;
            }
            finally
            {
                objectSyslog.Dispose();
                root.Dispose();
            }
        }

        private bool GetSysLogContainer(int blockType)
        {
            // Uses the same lookup as the card-reader path, but here the loaded object is kept in
            // m_SysLogContainer for DownloadSyslogContainer.
            ICoreObject syslogConfiguration = GetLoadableSysLogConfiguration(blockType);
            if (syslogConfiguration == null)
            {
                // For cardreader loadable configuration need not be present 
                // because at time pki is downloaded cpu is offline and
                // configuration is not yet read
                if (blockType == 2)
                {
                    // This error is treat to user as a error
                    m_LastError = new ErrorInfo.Arguments(s_ErrorConfigurationRoot);
                }
                // An error is recorded only for block type 2. For any other block type, such as
                // the 147 passed by Download, m_LastError keeps its previous value.
                return false;
            }

            // Load Target Data 
            ILoadableObjectS7 loadableObjectS7 = (syslogConfiguration.GetAttributeSet(typeof(ILoadableObjectS7), false) as ILoadableObjectS7);
            if (loadableObjectS7 == null)
            {
                m_LastError = new ErrorInfo.Arguments(17);
                return false;
            }

            // A missing session returns false without recording an error.
            if (null == ClientSession)
            {
                return false;
            }

            OMSPlus.Managed.Object root = new OMSPlus.Managed.Object();
            OMSPlus.Managed.Composition rootComposition = new OMSPlus.Managed.Composition();
            try
            {
                // If the root object is not found by name, it is created as a child of the proxy
                // root with the root class and the root id, placed last.
                OMSPlus.Managed.Error error = ClientSession.ProxyObjectRoot.GetObjectFromID(s_OmsRootId, ref root);
                if (error.Failed && (error.Code == OMSPlus.Managed.MessageID.S_OBJECT_NAME_NOT_FOUND))
                {
                    OMSPlus.Managed.ObjectPlacement placement = new global::Siemens.Automation.OMSPlus.Managed.ObjectPlacement();
                    placement.NewPosition = OMSPlus.Managed.PlacementHint.PlaceLast;
                    error = ClientSession.ProxyObjectRoot.CreateChildObject(new OMSPlus.Managed.Rid(s_OcafRootClassId), ref root, rootComposition, placement, new OMSPlus.Managed.Rid(s_OmsRootId));
                    if (error.Failed)
                    {
                        // The failing code number and the root class id go into the error.
                        var argsError = new ErrorInfo.Arguments(18) { Number = error.CodeNumber, Rid = (int)s_OcafRootClassId };
                        m_LastError = argsError.Build();
                        return false;
                    }
                }

                // The loaded object goes into the field rather than a local, so it outlives the
                // finally block that disposes root; IDownload.Dispose releases it.
                error = LoadFromBlob(root, loadableObjectS7.BinaryData, out m_SysLogContainer);
                if (error.Failed)
                {
                    // When the dump setting is on, the root's state is saved as XML before the
                    // error is recorded.
                    DumpOnlineSession(root);
                    var argsError = new ErrorInfo.Arguments(19) { Number = error.CodeNumber };
                    m_LastError = argsError.Build();
                }
                return error.Succeeded;
            }
            finally
            {
                // The root and its composition are released on every path; only m_SysLogContainer
                // is kept.
                rootComposition.Dispose();
                root.Dispose();
            }
        }

        private OMSPlus.Managed.Error LoadFromBlob(OMSPlus.Managed.Object root, CoreBlob blob, out OMSPlus.Managed.Object configuration)
        {
            // The blob stream is closed as soon as LoadFromStream returns, so the load must read
            // everything it needs within this call.
            using (Stream stream = blob.GetStream(BlobMode.Read, FileAccess.Read))
            {
                return root.LoadFromStream(stream, out configuration, (OMSPlus.Managed.StorageReadFlags)1536, 0);
            }
        }

        private void DumpOnlineSession(OMSPlus.Managed.Object root)
        {
            if (DumpResponseExtension())
            {
                // Writes OnlineSession.xml into the folder named by the TEMP environment variable.
                string temporaryFilePath = System.IO.Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "OnlineSession.xml");
                root.SaveToFile(temporaryFilePath, OMSPlus.Managed.StorageFormat.XML, OMSPlus.Managed.StorageWriteFlags.None, null);
            }
        }

        private bool DumpResponseExtension()
        {
            // Both diagnostic dumps depend on this setting of the offline target, read through the
            // settings service.
            return SettingsServiceUtilities.CheckSettingValueForEquality(m_DownloadConnection.OfflineTarget, "Basics/SystemData/DumpResponseExtension", false, true);
        }
        #endregion
    }
}
