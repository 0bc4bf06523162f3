/*
 * Hooks a download check into the load pipeline for a CPU's dynamic certificate configuration.
 * Attach supplies the working context. Init then captures the CPU, its configuration object and
 * the load connection, and builds an online/offline comparer. When the feature flag is on and the
 * PLC reports support, Init also fetches the certificate model from the PLC for that comparer.
 * CheckForNeedCompile later asks for the logical container to be compiled unless the change
 * observer reports it clean and the stored container identity matches the model's.
 * CheckBeforeDownload sets a server restart load condition when a store delete cannot be resolved
 * or online data differs from offline data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Download
{
    internal class DynamicContainerCheckBeforeDownload : IDlc, ICheckBeforeDownload
    {
        /// <summary>
        /// Name of the load condition raised by CheckBeforeDownload; it is handed to the load
        /// condition service unchanged.
        /// </summary>
        private const string s_OpcUaServerRestart = "OpcUaServerRestartRequiredLoadCondition";

        private IWorkingContext m_WorkingContext;
        private ICoreObject m_Cpu;
        private IConfigBase m_Plc;
        private IDynamicCertificateAddOns m_DynamicCertificateAsomModel;
        private ILoadMessageHeadline m_LoadMessageHeadLine;
        private ILoadConnection m_LoadConnection;
        private ClientSession m_ClientSession;
        private IDynCertOnlineData m_DynCertOnlineData;
        private ICompareDynCertOnlineOfflineData m_CompareOfflineOnline;

        /// <summary>
        /// Always reports the instance as unloadable; PreDetach and Detach do no cleanup.
        /// </summary>
        PreDetachResults IDlc.CanUnload
        {
            get { return PreDetachResults.CanBeUnloaded; }
        }

        string IDlc.ClassName
        {
            get { return GetType().FullName; }
        }

        IWorkingContext IDlc.WorkingContext
        {
            get { return m_WorkingContext; }
        }

        /// <summary>
        /// Only stores the context, and every later call reaches services through it, so Attach
        /// must run before Init.
        /// </summary>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Returns the same instance instead of a copy, so a clone shares this object's fields and
        /// keeps the first working context.
        /// </summary>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            return this;
        }

        void IDlc.Detach()
        {
        }

        void IDlc.PostAttach()
        {
        }

        void IDlc.PreDetach()
        {
        }

        /// <summary>
        /// Relies on Init having run, since it uses the load connection, headline and comparer set
        /// there.
        /// </summary>
        void ICheckBeforeDownload.CheckBeforeDownload(int id)
        {            
            var loadConditionService = m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.LoadConditionService") as ILoadConditionService;
            // The || short-circuits, so when a module reset is required the online/offline
            // comparison is not run.
            if (ModuleResetRequired(loadConditionService) || !m_CompareOfflineOnline.IsOnlineDataEqualsOffline())
            {
                loadConditionService.SetCondition(s_OpcUaServerRestart, m_LoadConnection, m_LoadMessageHeadLine);
            }
        }

        private bool ModuleResetRequired(ILoadConditionService loadConditionService)
        {
            // A reset counts as required when the DeleteStore condition for this connection is
            // NOT_ALLOWED or NOT_RESOLVABLE; any other status gives false.
            SetConditionStatus status = loadConditionService.GetSetConditionStatus("DeleteStore", m_LoadConnection);
            return (status == SetConditionStatus.NOT_ALLOWED || status == SetConditionStatus.NOT_RESOLVABLE);
        }

        bool ICheckBeforeDownload.CheckForNeedCompile(int id, IList<NeedCompile> objectsToCompileList)
        {
            // This flag check and the support check below match the two that gate fetching the
            // model in Init, so the model is present when IsDyncCertContainerIdentical reads its
            // identity.
            if (!FeatureSet.Current.IsEnabled("Hwcn-DynamicCertificateUsageSupport"))
            {
                return false;
            }

            if (!IsDynamicConfigurationDownloadSupported())
            {
                return false;
            }

            var logicalContainer = m_Cpu.GetLinkedObject(BaseDeviceItemData.LogicalContainer);
            
            if (logicalContainer == null)
            {
                return false;
            }

            var hwcnChangeObserver = m_WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver.HwcnChangeObserver") as IHwcnChangeObserver;

            // Compiling is skipped only when the observer is loaded, reports the container clean
            // after the device check, and the identities match; a missing observer forces a
            // compile.
            if (hwcnChangeObserver != null && 
                hwcnChangeObserver.IsCleanAfterDeviceCheck(logicalContainer) &&
                IsDyncCertContainerIdentical())
            {
                return false;
            }

            // The list is checked only on this path, so a null list is accepted whenever the
            // method returns false earlier.
            if (objectsToCompileList == null) throw new ArgumentNullException("objectsToCompileList");
            // Three compile kinds are queued for the same container, and true tells the caller
            // compilation is needed.
            objectsToCompileList.Add(new NeedCompile(logicalContainer, "CONSISTENCY"));
            objectsToCompileList.Add(new NeedCompile(logicalContainer, "ASO_DYNCERT"));
            objectsToCompileList.Add(new NeedCompile(logicalContainer, "SENTINEL"));

            return true;
        }

        void ICheckBeforeDownload.Dispose()
        {
        }

        bool ICheckBeforeDownload.ExpandDownload(int id, IList<ExpandDownload> additionalObjectsToDownloadList)
        {
            return false;
        }

        void ICheckBeforeDownload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, ILoadData loadData, ILoadCommonData loadCommonData)
        {
            // Every field set below depends on the connection, so it is rejected up front;
            // m_WorkingContext must already be set by Attach.
            if (loadConnection == null) throw new ArgumentNullException("loadConnection");
            m_Cpu = loadConnection.OfflineTarget;
            m_Plc = ((IHwcnBasicsFacade)m_WorkingContext.LoadHwcnBasicsFacadeDlc()).GetConfigObject(m_Cpu);
            if (FeatureSet.Current.IsEnabled("Hwcn-DynamicCertificateUsageSupport") &&
                IsDynamicConfigurationDownloadSupported())
            {
                m_DynamicCertificateAsomModel = GetDynamicConfigurationFromPLC();
            }
            m_LoadMessageHeadLine = loadMessageHeadline;
            m_LoadConnection = loadConnection;
            m_ClientSession = loadConnection.ClientSession;
            m_DynCertOnlineData = new DynCertOnlineData(m_ClientSession);
            // When the model was not fetched, the comparer receives a null model.
            m_CompareOfflineOnline = new CompareDynCertOfflineOnlineData(m_DynamicCertificateAsomModel, m_DynCertOnlineData);
        }

        private bool IsDynamicConfigurationDownloadSupported()
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // The result comes from the access code alone; the bool value read is discarded.
            m_Plc.AttributeAccess.GetAnyAttribute<bool>("EnableCertificateManagementRuntimeService", attributeAccessCode, false);
            return attributeAccessCode.IsOkay;
        }

        private bool IsDyncCertContainerIdentical()
        {
            // Byte-wise comparison of the model's ParamsIdent with the identity stored on the
            // configuration object; both length and content must match.
            return GetCurrentDyncCertESIdent().SequenceEqual(GetExistingDyncertESIdent());
        }

        private byte[] GetExistingDyncertESIdent()
        {
            // Reads with a fresh CoreBlob as the default value, and the access code is not
            // inspected.
            return m_Plc.AttributeAccess.GetAnyAttribute("DynamimcCertificateContainerESIdent", new AttributeAccessCode(), new CoreBlob())
                .ReadToArray();
        }

        private byte[] GetCurrentDyncCertESIdent()
        {
            return m_DynamicCertificateAsomModel.ParamsIdent;
        }

        private IDynamicCertificateAddOns GetDynamicConfigurationFromPLC()
        {
            IMethodData method = m_Plc.HwcnBasicsFacade.CreateMethodData();
            method.Name = "GetDynamicCertificateConfiguration";
            m_Plc.BaseActions.CallMethod(method);
            // If the method returns nothing of the expected type, a newly constructed
            // DynamicCertificateAddOns is used, so callers always get a non-null model.
            return (method.ReturnValue as IDynamicCertificateAddOns) ?? new DynamicCertificateAddOns();
        }
    }
}
