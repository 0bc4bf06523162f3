/*
 * Loads a dynamic certificate container to a device during a download and reports failures as
 * error codes. Init must run first, because it stores the connection, message factory and load
 * data that the other methods use. Download checks the feature flag and the client session, then
 * takes one of two paths. For a card reader it only checks that the container can be parsed.
 * Otherwise it loads the container's blob under a root object, creating that root if it is
 * missing, and sends the result to the device inside a transaction that is started and ended
 * around the send. The loaded container is kept in a field between the load and the send and is
 * disposed when Download finishes.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using System;
using System.IO;
using System.Linq;
using Siemens.Automation.ObjectFrame.Models;
using Siemens.Welrator.Lang.Model.Blocks;
using OMSRid = Siemens.Automation.OMSPlus.Managed.Rid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Download
{
    /// <summary>
    /// Service for downloading PKI container
    /// </summary>
    internal class DynamicContainerDownloadService : IDownload, IDlc
    {
        #region Private Fields.

        /// <summary>
        /// Stored by Attach and returned by IDlc.WorkingContext; nothing else in the class reads
        /// it.
        /// </summary>
        private IWorkingContext m_WorkingContext;
        /// <summary>
        /// Set only by Init. The ClientSession property reads through it, so calling Download
        /// before Init throws a NullReferenceException.
        /// </summary>
        private ILoadConnection m_DownloadConnection;
        /// <summary>
        /// Holds the most recent failure code. Each failure path replaces it, and only the
        /// missing-session path also shows it to the user.
        /// </summary>
        private ErrorInfo m_LastError = (ErrorInfo)new ErrorInfo.Arguments(0);
        private IMessagePathFactory m_MessagePathFactory;
        private ILoadData m_LoadData;
        /// <summary>
        /// Filled by GetDynamicConfigurationContainer and sent by
        /// DownloadDynamiConfigurationContainer. The finally block in Download disposes it and sets
        /// it to null, so it never carries over to a later call.
        /// </summary>
        private Siemens.Automation.OMSPlus.Managed.Object m_DynamicConfigurationContainer;

        /// <summary>
        /// Base error codes are offset to mark the failing step. From 16 (configuration root): 17
        /// means a missing attribute set, 18 a failed root creation and 19 a failed blob load. From
        /// 49184: 49185, 49186 and 49187 mark the same kinds of step on the card reader path. 33 is
        /// a failed download.
        /// </summary>
        private const int s_ErrorClientSession = 15;
        private const int s_ErrorConfigurationRoot = 16;
        private const int s_ErrorLoadHwConfiguration = 32;
        private const int s_ErrorReadConfiguration = 49184;
        private const string s_SystemDataServiceFeedback = "SystemDataServiceFeedback";

        /// <summary>
        /// Serves both as the block type used to find the container among the objects to load and
        /// as the RID of the root object the container is loaded under.
        /// </summary>
        private const int c_SlavePkiContainerRid = 44;
        private const int c_MasterConfigRid = 2;
        /// <summary>
        /// Serves as the root object on the card reader path and as the parent under which the
        /// container is downloaded.
        /// </summary>
        private const int c_ProtocolStackRid = 22;
        private const uint c_ProtocolStackSpecificMetaClassRid = 8614;
        private const uint c_TransactionClassRid = 1700;
        private const uint c_HardwareConfigurationTransactionRid = 2318598464;
        /// <summary>
        /// CreateMissingRootObject creates a root only when the lookup error code equals this
        /// value.
        /// </summary>
        private const int c_ErrorObjectNotFound = -12;
        /// <summary>
        /// Compared without regard to case against each loadable object's load type.
        /// </summary>
        private const string c_DynamicCertificateLoadType = "ASO_DYNCERT";
        #endregion

        #region Private Properties.

        /// <summary>
        /// Gets the current client session.
        /// </summary>
        /// <value>
        /// The current client session.
        /// </value>
        private ClientSession ClientSession
        {
            // Read from the connection on every access, so it can become null between calls.
            // Download and GetDynamicConfigurationContainer both check it.
            get { return m_DownloadConnection.ClientSession; }
        }

        #endregion

        #region Implementation of IDlc.

        PreDetachResults IDlc.CanUnload
        {
            get { return PreDetachResults.Ok; }
        }

        string IDlc.ClassName
        {
            get { return this.GetType().FullName; }
        }

        IWorkingContext IDlc.WorkingContext
        {
            get { return m_WorkingContext; }
        }

        bool IDlc.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Returns the same instance, so every clone shares the connection, the load data and the
        /// last error.
        /// </summary>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            return this;
        }

        void IDlc.Detach()
        {
            // nothing to do
        }

        void IDlc.PostAttach()
        {
            // nothing to do
        }

        void IDlc.PreDetach()
        {
            // nothing to do
        }

        #endregion

        #region Implementation of IDownload inteface.

        long IDownload.CalculateTotalDownloadSize(int id)
        {
            // Returns a fixed estimate that does not depend on id or on the container's size.
            return 10000;
        }

        bool IDownload.CanCalculateTotalDownloadSize(int id)
        {
            return true;
        }

        void IDownload.Dispose()
        {
            // nothing to do
        }

        bool IDownload.Download(int id)
        {
            // When the feature is off, Download reports success and loads nothing, so the rest of
            // the download continues.
            if (!FeatureSet.Current.IsEnabled("Hwcn-DynamicCertificateUsageSupport"))
            {
                return true;
            }

            // If there is no client session, we are done here....
            if (ClientSession == null)
            {
                // Error 15 is logged to the user's message list here. Later failures only set
                // m_LastError.
                m_LastError = (ErrorInfo)new ErrorInfo.Arguments(s_ErrorClientSession);
                PrintFeedbackMessage(s_SystemDataServiceFeedback, "MSG_PKI_ASOM_LOAD_ERROR_ERRORID",
                    new string[] { m_LastError.Formatted() });
                return false;
            }

            // Download for card reader
            if (m_DownloadConnection.CardReaderSlot != null)
            {
                return CanDownloadConfigurationForCardReader();
            }

            // The finally block disposes the loaded container even when loading fails or throws.
            try
            {
                // Read the configuration container from the objects to load.
                if (!GetDynamicConfigurationContainer(c_SlavePkiContainerRid))
                {
                    return false;
                }
                // Download the configuration container.
                return DownloadDynamiConfigurationContainer();
            }
            finally
            {
                m_DynamicConfigurationContainer?.Dispose();
                m_DynamicConfigurationContainer = null;
            }
        }

        /// <summary>
        /// Only the connection, the message path factory and the load data are kept. The id and the
        /// other arguments are not used by any method.
        /// </summary>
        void IDownload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory,
            ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState,
            ILoadData loadData, ILoadCommonData loadCommonData)
        {
            m_DownloadConnection = loadConnection;
            m_MessagePathFactory = messagePathFactory;
            m_LoadData = loadData;
        }

        bool IDownload.PostDeviceDownload(int id)
        {
            return true;
        }

        bool IDownload.PostTargetDownload(int id)
        {
            return true;
        }

        bool IDownload.PreDeviceDownload(int id)
        {
            return true;
        }

        bool IDownload.PreTargetDownload(int id)
        {
            return true;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Fills the OMS object for card reader configuration to be loaded.
        /// </summary>
        /// <returns>true if the configuration is found, else false</returns>
        private bool CanDownloadConfigurationForCardReader()
        {
            // Error 49184 means no loadable object with the dynamic certificate load type and
            // block type 44 was found.
            ICoreObject container = GetLoadableConfiguration(c_SlavePkiContainerRid);
            if (container == null)
            {
                m_LastError = (ErrorInfo)new ErrorInfo.Arguments(s_ErrorReadConfiguration);
                return false;
            }

            ILoadableObjectS7 loadableObjectS7 = container.GetAttributeSet(typeof(ILoadableObjectS7), false) as ILoadableObjectS7;
            if (loadableObjectS7 == null)
            {
                m_LastError = (ErrorInfo)new ErrorInfo.Arguments(s_ErrorReadConfiguration + 1);
                return false;
            }

            // Both objects are created before the try block so that the finally block can dispose
            // them on every path.
            Siemens.Automation.OMSPlus.Managed.Object root = new Siemens.Automation.OMSPlus.Managed.Object();
            Siemens.Automation.OMSPlus.Managed.Object createdConfiguration = new Siemens.Automation.OMSPlus.Managed.Object();
            try
            {
                // get the protocol stack object
                Error rootObjectResult = ClientSession.ProxyObjectRoot.GetObjectFromID((uint)c_ProtocolStackRid, ref root);
                if (rootObjectResult.Failed)
                {
                    // The code number from the failed lookup is stored together with a fixed RID
                    // value in the error.
                    m_LastError = (new ErrorInfo.Arguments(s_ErrorReadConfiguration + 2)
                    {
                        Number = rootObjectResult.CodeNumber,
                        Rid = 8520
                    }).Build();
                    return false;
                }

                // load the configuration container
                rootObjectResult = LoadFromBlob(root, loadableObjectS7.BinaryData, ref createdConfiguration);
                if (rootObjectResult.Failed)
                {
                    m_LastError = (new ErrorInfo.Arguments(s_ErrorReadConfiguration + 3)
                    {
                        Number = rootObjectResult.CodeNumber,
                        Rid = 8459
                    }).Build();
                    return false;
                }

                return true;
            }
            finally
            {
                createdConfiguration.Dispose();
                root.Dispose();
            }
        }

        /// <summary>
        /// Prints the feedback message.
        /// </summary>
        /// <param name="serviceId">The service identifier.</param>
        /// <param name="messageId">The message identifier.</param>
        /// <param name="parameters">The parameters.</param>
        private void PrintFeedbackMessage(string serviceId, string messageId, params string[] parameters)
        {
            // The message cell belongs to the offline target under the "HW" category. The entry
            // has no location navigator and no extra texts, and only the given parameters fill in
            // the message.
            IMessageCell messageCell = m_MessagePathFactory.GetMessageCell(m_DownloadConnection.OfflineTarget as IBrowsable, "HW");
            IFeedbackContext feedbackContext = m_MessagePathFactory.FeedbackContext;
            DisplayStrategy displayStrategy = m_MessagePathFactory.DisplayStrategy;
            ILocationNavigator locationNavigator = null;
            string[] additionalTexts = null;
            MessageCellParameters messageCellParameters = new MessageCellParameters(locationNavigator, string.Empty, false, parameters);
            feedbackContext.Log(serviceId, messageId, displayStrategy, messageCellParameters, additionalTexts, messageCell);
        }

        /// <summary>
        /// Gets the dynamic configuration container.
        /// </summary>
        /// <param name="blockType">Type of the block.</param>
        private bool GetDynamicConfigurationContainer(int blockType)
        {
            // The master configuration and PKI block types record an error when no container is
            // found.
            ICoreObject container = GetLoadableConfiguration(blockType);
            // A missing container sets error 16 only for block type 2 or 44. Any other block type
            // returns false and leaves m_LastError unchanged. Download always passes 44.
            if (container == null)
            {
                if (blockType == c_MasterConfigRid || blockType == c_SlavePkiContainerRid)
                {
                    m_LastError = (ErrorInfo)new ErrorInfo.Arguments(s_ErrorConfigurationRoot);
                }
                return false;
            }

            ILoadableObjectS7 loadableObjectS7 = container.GetAttributeSet(typeof(ILoadableObjectS7), false) as ILoadableObjectS7;
            if (loadableObjectS7 == null)
            {
                m_LastError = (ErrorInfo)new ErrorInfo.Arguments(s_ErrorConfigurationRoot + 1);
                return false;
            }

            // Returns false without setting an error; Download has already reported a missing
            // session.
            if (ClientSession == null)
            {
                // We try to read the configuration without a client session.
                // So we have to cancel the download.
                return false;
            }

            Siemens.Automation.OMSPlus.Managed.Object root = new Siemens.Automation.OMSPlus.Managed.Object();
            Siemens.Automation.OMSPlus.Managed.Composition compositionObject = new Siemens.Automation.OMSPlus.Managed.Composition();
            try
            {
                // get the correct connection object
                Error rootObjectResult = ClientSession.ProxyObjectRoot.GetObjectFromID((uint)c_SlavePkiContainerRid, ref root);
                if (rootObjectResult.Failed)
                {
                    // The loading below runs whatever the creation attempt returns, because the
                    // creation result reaches only m_LastError and not rootObjectResult here.
                    CreateMissingRootObject(rootObjectResult, compositionObject, ref root);
                }

                // On success the loaded container lands in m_DynamicConfigurationContainer, which
                // Download later sends and then disposes.
                rootObjectResult = LoadFromBlob(root, loadableObjectS7.BinaryData, ref m_DynamicConfigurationContainer);

                // Failed if the configuration data could not be loaded.
                if (rootObjectResult.Failed)
                {
                    // The root is written to disk before error 19 is recorded, but only when the
                    // dump setting is on.
                    DumpOnlineSession(root);
                    m_LastError = (new ErrorInfo.Arguments(s_ErrorConfigurationRoot + 3)
                    {
                        Number = rootObjectResult.CodeNumber
                    }).Build();
                }

                return rootObjectResult.Succeeded;
            }
            finally
            {
                // Disposes the root and the composition object only. The loaded container stays in
                // the field for the send.
                compositionObject.Dispose();
                root.Dispose();
            }
        }

        /// <summary>
        /// Creates the missing root object.
        /// </summary>
        /// <param name="rootObjectResult">The root object result.</param>
        /// <param name="compositionObject">The composition object.</param>
        /// <param name="rootObject">The root object.</param>
        private void CreateMissingRootObject(Error rootObjectResult, Siemens.Automation.OMSPlus.Managed.Composition compositionObject, ref Siemens.Automation.OMSPlus.Managed.Object rootObject)
        {
            // Only a root object that was not found can be created.
            if ((int)rootObjectResult.Code == c_ErrorObjectNotFound)
            {
                ObjectPlacement objectPlacement = new ObjectPlacement
                {
                    NewPosition = PlacementHint.POSITION_CHILD
                };
                // Creates a child of meta class 8614 under the proxy root with RID 44, so a later
                // lookup by that RID can find it. A failure is stored as error 18 with a fixed
                // RID.
                rootObjectResult = ClientSession.ProxyObjectRoot.CreateChildObject(
                    new OMSRid(c_ProtocolStackSpecificMetaClassRid),
                    ref rootObject, compositionObject, objectPlacement, new OMSRid((uint)c_SlavePkiContainerRid));
                if (rootObjectResult.Failed)
                {
                    m_LastError = (new ErrorInfo.Arguments(s_ErrorConfigurationRoot + 2)
                    {
                        Number = rootObjectResult.CodeNumber,
                        Rid = 2478
                    }).Build();
                }
            }
        }
        /// <summary>
        /// Loads from the blob.
        /// </summary>
        /// <param name="root">The root object.</param>
        /// <param name="blob">The blob.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>The OMSPlus error code</returns>
        private Error LoadFromBlob(Siemens.Automation.OMSPlus.Managed.Object root, CoreBlob blob, ref Siemens.Automation.OMSPlus.Managed.Object configuration)
        {
            // Opens the blob read-only; the using block closes the stream once LoadFromStream
            // returns.
            using (Stream dataStream = blob.GetStream(BlobMode.BlobModeRead, FileAccess.Read))
            {
                return root.LoadFromStream(dataStream, out configuration, (StorageReadFlags)1536, 0u);
            }
        }
        /// <summary>
        /// Dumps the OMS session.
        /// </summary>
        /// <param name="root">The root object.</param>
        private void DumpOnlineSession(Siemens.Automation.OMSPlus.Managed.Object root)
        {
            // Runs only when the DumpResponseExtension setting is on, the same setting that
            // controls the response extension log.
            if (DumpResponseExtension())
            {
                // MISRA CHECK doesn't allow to use "\\"
                string filepath = System.IO.Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "OnlineSession.xml");
                root.SaveToFile(filepath, StorageFormat.StorageXma,
                    StorageWriteFlags.StorageWriteNone, null);
            }
        }
        /// <summary>
        /// Shall the DumpResponseExtension functionality be executed.
        /// </summary>
        /// <returns>True if it shall be dumped else False.</returns>
        private bool DumpResponseExtension()
        {
            // Returns true only when the setting on the offline target compares equal to true. One
            // setting therefore turns on both the session dump and the response extension log.
            return SettingsServiceUtilities.CheckSettingValueForEquality<bool>(m_DownloadConnection.OfflineTarget,
                "Basics/SystemData/DumpResponseExtension", false, true);
        }

        /// <summary>
        /// Gets the loadable configuration.
        /// </summary>
        /// <param name="blockType">Type of the block.</param>
        /// <returns>The loadable configuration object</returns>
        private ICoreObject GetLoadableConfiguration(int blockType)
        {
            var objectsToLoad = m_LoadData.ObjectsToLoad;
            // Only objects of type LoadableHWConfigurationS7Data are checked, in the order
            // ObjectsToLoad gives them.
            foreach (ICoreObject iObject in objectsToLoad.Where(x => x.IsTypeOf(typeof(LoadableHWConfigurationS7Data))))
            {
                if (((ILoadableObject)iObject.GetAttributeSet(typeof(ILoadableObject))).LoadType.Equals(
                        c_DynamicCertificateLoadType,
                        StringComparison.OrdinalIgnoreCase))
                {
                    ILoadableObjectS7 loadableConfigurationData = (ILoadableObjectS7)iObject.GetAttributeSet(typeof(ILoadableObjectS7));
                    // The first object whose load type and block type both match is returned, so
                    // later duplicates are ignored. If nothing matches, the method returns null.
                    if (loadableConfigurationData != null && loadableConfigurationData.BlockType == blockType)
                    {
                        return iObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Downloads the dynamic configuration container.
        /// </summary>
        private bool DownloadDynamiConfigurationContainer()
        {
            // The container is placed under the object with RID 22. A failure becomes error 33,
            // which keeps that RID and the OMS code number.
            Error result = Download(m_DynamicConfigurationContainer, new OMSRid((uint)c_ProtocolStackRid));
            if (result.Failed)
            {
                m_LastError = (new ErrorInfo.Arguments(s_ErrorLoadHwConfiguration + 1)
                {
                    Rid = c_ProtocolStackRid,
                    Number = result.CodeNumber
                }).Build();

                return false;
            }

            return result.Succeeded;
        }

        /// <summary>
        /// Downloads the specified dynamic container into the CPU config lifelist over a transaction.
        /// </summary>
        /// <param name="dynamicContainer">The dynamic container.</param>
        /// <param name="parentRid">The parent rid.</param>
        private Error Download(Siemens.Automation.OMSPlus.Managed.Object dynamicContainer, OMSRid parentRid)
        {
            Siemens.Automation.OMSPlus.Managed.Object loadResult = new Siemens.Automation.OMSPlus.Managed.Object();

            // First start the transaction...
            int requestID = -1;

            Error result = StartTransaction(requestID, c_HardwareConfigurationTransactionRid, ref loadResult);
            if (ClientSession != null && result.Succeeded)
            {
                // Download the dynamic container.
                Siemens.Automation.OMSPlus.Managed.Object responseExtension = new Siemens.Automation.OMSPlus.Managed.Object();
                // The load error is kept rather than returned at once, so the transaction is still
                // ended when the send fails.
                Error loadError = ClientSession.DownloadObject(dynamicContainer, true, 1, false, parentRid, PlacementHint.POSITION_CHILD,
                    default(OMSRid), null, ref requestID, ref responseExtension);

                // Evaluate response extension, if requested...
                EvaluateResponseExtension(responseExtension);

                // Now stop the transaction...
                result = EndTransaction(requestID, ref loadResult);
                loadResult?.Dispose();

                // A failure to end the transaction takes precedence. Otherwise the send's own
                // result is returned.
                if (!result.Succeeded)
                {
                    return result;
                }

                return loadError;
            }
            // Reached when the transaction could not be started or the session is gone; the start
            // result is returned and nothing is sent.
            loadResult?.Dispose();
            return result;
        }

        /// <summary>
        /// Creates a transaction object with the specified rid in OMS and starts the transaction.
        /// </summary>
        /// <param name="requestID">The reference ID of the transaction objet in OMS</param>
        /// <param name="transactionObjectRid">The rid of the transaction object</param>
        /// <param name="transactionResponseAction">The transaction created in the OMS server database</param>
        private Error StartTransaction(int requestID, uint transactionObjectRid, ref Siemens.Automation.OMSPlus.Managed.Object transactionResponseAction)
        {
            Siemens.Automation.OMSPlus.Managed.Object tra = null;
            Error result = CreateTransactionObject(transactionObjectRid, ref tra);
            if (result.Failed)
            {
                tra?.Dispose();
                return result;
            }

            // Start the transaction.
            result = ClientSession.StartTransaction(tra, ref requestID, ref transactionResponseAction);
            // The transaction object is only needed to start the transaction and is disposed right
            // after, whatever the result.
            tra.Dispose();
            return result;
        }

        /// <summary>
        /// Ends the transaction with specified request ID.
        /// </summary>
        /// <param name="requestID">The request ID.</param>
        /// <param name="transactionResponseAction">The transaction response action.</param>
        private Error EndTransaction(int requestID, ref Siemens.Automation.OMSPlus.Managed.Object transactionResponseAction)
        {
            // Nevertheless: we must try to end the transaction.
            return ClientSession.EndTransaction(true, ref requestID, ref transactionResponseAction);
        }

        /// <summary>
        /// Creates a transaction object with the specified RID.
        /// </summary>
        /// <param name="transactionObjectRid">The RID of the transaction object</param>
        /// <returns>The transaction object with specified RID.</returns>
        private Error CreateTransactionObject(uint transactionObjectRid, ref Siemens.Automation.OMSPlus.Managed.Object transactionObject)
        {
            Siemens.Automation.OMSPlus.Managed.Class transactionClass = null;

            // First we have to get the transaction class object from OMS, before we can create the transaction object itself.
            Error result = ClientSession.GetClassFromID(c_TransactionClassRid, ref transactionClass);
            if (result.Failed)
            {
                transactionClass?.Dispose();
                return result;
            }

            // Now create a transaction object within OMS.
            result = transactionClass.CreateObject(ref transactionObject);
            if (result.Failed)
            {
                transactionClass.Dispose();
                return result;
            }

            // The fixed name and RID identify the transaction object. StartTransaction disposes it
            // after use.
            transactionObject.Name = "DynamicContainerTransaction";
            transactionObject.SetRID(new OMSRid(transactionObjectRid));

            transactionClass.Dispose();

            return result;
        }

        /// <summary>
        ///  Write the response extension to a file.
        /// </summary>
        /// <param name="responseExtensions">The response extensions.</param>
        private static void LogToFile(Siemens.Automation.OMSPlus.Managed.ResponseExtension[] responseExtensions)
        {
            // MISRA CHECK doesn't allow to use "\\"
            using (StreamWriter sw = new StreamWriter(Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "ResponseExtensionsPki.txt")))
            {
                sw.WriteLine("ResponseExtensions:");
                for (int index = 0, length = responseExtensions.Length; index < length; index++)
                {
                    // Each extension is headed by its zero-based index, followed by every error
                    // field and the nested ErrorReturn fields indented by a tab.
                    sw.WriteLine("ResponseExtension:{0}", index);
                    sw.WriteLine("ErrorAdditionalValue: {0}", responseExtensions[index].ErrorAdditionalValue);
                    sw.WriteLine("ErrorAttributeID: {0}", responseExtensions[index].ErrorAttributeID.AID);
                    sw.WriteLine("ErrorAttributeName: {0}", responseExtensions[index].ErrorAttributeName);
                    sw.WriteLine("ErrorClassName: {0}", responseExtensions[index].ErrorClassName);
                    sw.WriteLine("ErrorClassName2: {0}", responseExtensions[index].ErrorClassName2);
                    sw.WriteLine("ErrorClassRID: {0}", responseExtensions[index].ErrorClassRID.RID);
                    sw.WriteLine("ErrorClassRID2: {0}", responseExtensions[index].ErrorClassRID2.RID);
                    sw.WriteLine("ErrorFileName: {0}", responseExtensions[index].ErrorFileName);
                    sw.WriteLine("ErrorIsFileSystemError: {0}", responseExtensions[index].ErrorIsFileSystemError);
                    sw.WriteLine("ErrorIsLoadError: {0}", responseExtensions[index].ErrorIsLoadError);
                    sw.WriteLine("ErrorLineNumber: {0}", responseExtensions[index].ErrorLineNumber);
                    sw.WriteLine("ErrorObjectName: {0}", responseExtensions[index].ErrorObjectName);
                    sw.WriteLine("ErrorObjectName2: {0}", responseExtensions[index].ErrorObjectName2);
                    sw.WriteLine("ErrorObjectRID: {0}", responseExtensions[index].ErrorObjectRID.RID);
                    sw.WriteLine("ErrorObjectRID2: {0}", responseExtensions[index].ErrorObjectRID2.RID);
                    sw.WriteLine("ErrorReturn:");
                    sw.WriteLine("\tErrorReturn.Code: {0}", responseExtensions[index].ErrorReturn.Code);
                    sw.WriteLine("\tErrorReturn.CodeNumber: {0}", responseExtensions[index].ErrorReturn.CodeNumber);
                    sw.WriteLine("\tErrorReturn.CompleteCode: {0}", responseExtensions[index].ErrorReturn.CompleteCode);
                    sw.WriteLine("\tErrorReturn.DebugInfo: {0}", responseExtensions[index].ErrorReturn.DebugInfo);
                    sw.WriteLine("\tErrorReturn.ErrorSource: {0}", responseExtensions[index].ErrorReturn.ErrorSource);
                    sw.WriteLine("\tErrorReturn.GenericCode: {0}", responseExtensions[index].ErrorReturn.GenericCode);
                    sw.WriteLine("\tErrorReturn.GenericCodeNumber: {0}", responseExtensions[index].ErrorReturn.GenericCodeNumber);
                    sw.WriteLine("\tErrorReturn.IsResponseExtension: {0}", responseExtensions[index].ErrorReturn.IsResponseExtension);
                    sw.WriteLine("\tErrorReturn.IsServerError: {0}", responseExtensions[index].ErrorReturn.IsServerError);
                    sw.WriteLine("\tErrorReturn.OMSErrorFileName: {0}", responseExtensions[index].ErrorReturn.OMSErrorFileName);
                    sw.WriteLine("\tErrorReturn.OMSErrorFileNumber: {0}", responseExtensions[index].ErrorReturn.OMSErrorFileNumber);
                    sw.WriteLine("\tErrorReturn.OMSErrorLineNumber: {0}", responseExtensions[index].ErrorReturn.OMSErrorLineNumber);
                    sw.WriteLine("ErrorText: {0}", responseExtensions[index].ErrorText);
                }
            }
        }

        /// <summary>
        /// Evaluates the response extension.
        /// </summary>
        /// <param name="responseExtension">The response extension.</param>
        private void EvaluateResponseExtension(Siemens.Automation.OMSPlus.Managed.Object responseExtension)
        {
            try
            {
                // Without the dump setting, or with a null extension, nothing is written, but the
                // finally block still disposes the extension.
                if (responseExtension != null && DumpResponseExtension())
                {
                    using (Siemens.Automation.OMSPlus.Managed.ResponseExtensionContainer container = new Siemens.Automation.OMSPlus.Managed.ResponseExtensionContainer())
                    {
                        Error result = container.SetObject(responseExtension);
                        if (!result.Succeeded)
                        {
                            // A container that does not accept the object ends the method
                            // silently, because this is only a debug aid.
                            return;
                        }

                        Siemens.Automation.OMSPlus.Managed.ResponseExtension[] responseExtensions = null;
                        result = container.GetResponseExtensions(ref responseExtensions);
                        if (result.Succeeded && responseExtensions != null)
                        {
                            LogToFile(responseExtensions);
                        }
                        return;
                    }
                }
            }
            finally
            {
                // MISRA need the nullcheck, too
                responseExtension?.Dispose();
            }
        }
        #endregion
    }
}
