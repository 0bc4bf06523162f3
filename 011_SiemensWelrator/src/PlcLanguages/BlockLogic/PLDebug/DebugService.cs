/*
 * Keeps one debug device per controller target in a dictionary and gives each new device the
 * shared synchronizer when it is created. GetDevice fills the dictionary on demand. A disposed
 * device takes itself out through RemoveDevice, and Detach disposes every device that is left.
 * Only the synchronizer and the feedback service are held in fields, so Detach can drop them and a
 * later read loads them again. Every other service property calls DlcManager.Load on each read.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Siemens.Automation.Basics.Online;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.SettingsService;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Security.AuditLog;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
    using Siemens.Welrator.Lang.ValueFormatting;
    using Siemens.Welrator.PlcLanguages.IdentManager;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
    using Siemens.Welrator.PlcLanguages.TisServer;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// The debug service of a working context ("PlcLanguages.BlockLogic.DebugService"): one debug device
    /// per controller target, made on first request and forgotten when the device is disposed, and the
    /// services its devices, jobs and values share (TIS servers, feedback, settings, value formatting,
    /// the thread synchronizer). The services are loaded on first use.
    /// </summary>
    public class DebugService : DlcBase, IDebugService, IDebugSynchronizerProvider
    {
        /// <summary>
        /// Keyed by the controller target object, with at most one device per key. An entry leaves
        /// only through RemoveDevice or Detach.
        /// </summary>
        private readonly Dictionary<ICoreObject, DebugDevice> m_Devices = new Dictionary<ICoreObject, DebugDevice>();
        /// <summary>
        /// Made together with the service and never replaced, so Detach leaves it in place.
        /// </summary>
        private readonly ITracer m_Tracer = new Tracer();
        /// <summary>
        /// Built by the Synchronizer getter on its first read and set back to null by Detach.
        /// </summary>
        private IDebugSynchronizeInvoke m_Synchronizer;
        private IFeedbackService m_FeedbackService;

        protected override void Detach()
        {
            // Disposing a device removes it from the list, so a copy is walked.
            foreach (DebugDevice device in m_Devices.Values.ToList())
            {
                device.Dispose();
            }
            // Empties whatever is left after the disposals, so the dictionary ends empty even if a
            // device did not remove its own entry.
            m_Devices.Clear();
            // Nulling the cached services makes their getters load new instances if the service is
            // used again after detaching.
            m_Synchronizer = null;
            m_FeedbackService = null;
            base.Detach();
        }

        #region IDebugService

        /// <summary>
        /// A target whose info is not a VELVOTROInfo gets null and is not cached, so each later
        /// call for it repeats the lookup.
        /// </summary>
        public IDebugDevice GetDevice(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            DebugDevice device;
            if (!m_Devices.TryGetValue(controllerTarget, out device))
            {
                // The as cast gives null both when the target has no info and when the info is of
                // another type.
                var plcInfo = IecplUtilities.GetTargetInfo(controllerTarget) as VELVOTROInfo;
                if (plcInfo == null)
                {
                    // Only controllers of the PLC languages can be debugged.
                    return null;
                }
                // Reading Synchronizer here builds it with the first device, so every later device
                // gets the same instance.
                device = new DebugDevice(this, plcInfo, Synchronizer);
                m_Devices.Add(controllerTarget, device);
            }
            return device;
        }

        /// <summary>
        /// The caller supplies the ident manager and target, and neither is checked for null here.
        /// </summary>
        public IDebugSyntaxCheck GetSyntaxCheck(IIdentManagerExternal identManager, ICoreObject controllerTarget, IFeedbackContext feedback)
        {
            return new DebugSyntaxCheck(this, identManager, controllerTarget, feedback);
        }

        /// <summary>
        /// The syntax check for the operands of a block uses the block's ident manager and the block's
        /// controller.
        /// </summary>
        public IDebugSyntaxCheck GetSyntaxCheck(ICoreObject coreBlock, IFeedbackContext feedback)
        {
            if (coreBlock == null)
            {
                throw new ArgumentNullException(nameof(coreBlock));
            }
            IIdentManagerExternal identManager = IdentManagerCacheContext.GetIdentManager(coreBlock, IdentManagerRegisterMode.EventingEnabled);
            // This is a hard cast, so info of another type throws InvalidCastException. Null info
            // passes a null controller target on to the check.
            var plcInfo = (VELVOTROInfo)IecplUtilities.GetTargetInfo(coreBlock);
            return new DebugSyntaxCheck(this, identManager, plcInfo?.ControllerTarget, feedback);
        }

        /// <summary>
        /// The synchronizer's job ids of the jobs still running.
        /// </summary>
        public int[] SynchronizerJobIds
        {
            // ToArray returns a snapshot, so jobs started or ended later do not change the
            // returned array.
            get { return Synchronizer.JobIds.ToArray(); }
        }

        /// <summary>
        /// Every call throws NotSupportedException with the rid in its message. The target is never
        /// read.
        /// </summary>
        public string GetStringFromRid(ICoreObject target, uint rid)
        {
            throw new NotSupportedException(string.Format("No text of the runtime id {0} is known here.", rid));
        }

        #endregion

        #region services of the devices

        public IDebugSynchronizeInvoke Synchronizer
        {
            get
            {
                if (m_Synchronizer == null)
                {
                    var threadSynchronizer = (ISynchronizeInvoke)DlcManager.Load(StringDefs.DlcServiceId.SynchronizerService);
                    var callbackScope = (ICallbackScope)DlcManager.Load("Siemens.Automation.Basics.Online.CallbackScope");
                    // Wraps the thread synchronizer and the online callback scope in one object
                    // that the devices share.
                    m_Synchronizer = new DebugSynchronizer(threadSynchronizer, callbackScope);
                }
                return m_Synchronizer;
            }
        }

        internal ITracer Tracer
        {
            get { return m_Tracer; }
        }

        internal ITisServer TisServer
        {
            // No caching: each read asks the DLC manager again.
            get { return (ITisServer)DlcManager.Load(StringDefs.DlcServiceId.TisServer); }
        }

        internal ITisServer TisPlusServer
        {
            get { return (ITisServer)DlcManager.Load(StringDefs.DlcServiceId.TisPlusServer); }
        }

        internal IFeedbackService FeedbackService
        {
            get
            {
                // The ??= pattern loads the feedback service once and reuses it until Detach
                // clears the field.
                return m_FeedbackService ?? (m_FeedbackService = (IFeedbackService)DlcManager.Load(StringDefs.DlcServiceId.FeedbackService));
            }
        }

        internal IFeedbackContext FeedbackContext
        {
            // Reading this loads the feedback service first if it is not cached yet.
            get { return FeedbackService.DefaultContext; }
        }

        internal ISettingsService SettingsService
        {
            get { return (ISettingsService)DlcManager.Load(StringDefs.DlcServiceId.SettingsService); }
        }

        internal IValueFormatterFactory ValueFormatterFactory
        {
            get { return (IValueFormatterFactory)DlcManager.Load(StringDefs.DlcServiceId.ValueFormatterFactory); }
        }

        internal ITmpIdentManagerFactory TempIdentManagerFactory
        {
            get { return (ITmpIdentManagerFactory)DlcManager.Load("PlcLanguages.IdentManager.TmpIdentManagerFactory"); }
        }

        internal IBlockCompilerOnlineSupport OnlineSupport
        {
            get { return (IBlockCompilerOnlineSupport)DlcManager.Load(StringDefs.DlcServiceId.BlockLogicExtraction); }
        }

        internal IAuditLogWriter AuditLogWriter
        {
            // The as cast returns null if the loaded object is not an IAuditLogWriter, whereas the
            // hard casts above would throw.
            get { return DlcManager.Load("Siemens.Automation.Security.AuditLog.AuditLogWriter") as IAuditLogWriter; }
        }

        /// <summary>
        /// Null when no fail-safe part is installed.
        /// </summary>
        internal IFailsafeDebugFacade FailsafeDebugFacade
        {
            get { return DlcManager.Load(StringDefs.DlcServiceId.FailsafeDebugFacade) as IFailsafeDebugFacade; }
        }

        /// <summary>
        /// Called by a device when it is disposed.
        /// </summary>
        internal void RemoveDevice(DebugDevice device)
        {
            // Finds the key by reference identity of the value, scanning all entries. For example,
            // with two targets, disposing the second device removes only the second key.
            ICoreObject key = m_Devices.Where(entry => ReferenceEquals(entry.Value, device)).Select(entry => entry.Key).FirstOrDefault();
            // The key is null when the device is no longer in the dictionary, for example on a
            // second dispose, and nothing is removed.
            if (key != null)
            {
                m_Devices.Remove(key);
            }
        }

        #endregion
    }
}
