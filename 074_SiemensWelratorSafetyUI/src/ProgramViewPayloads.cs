using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
    using global::System;

    /// <summary>
    /// Payload class for the <see cref="PasswordView"/>
    /// </summary>
    internal class PasswordViewPayload
    {
        private readonly string m_PlcName;
        private readonly string m_CaptionId;
        private readonly bool m_IsOnlineDialog;

        /// <summary>
        /// A PlcName-only payload is built by the other constructor, leaving CaptionId null and
        /// IsOnlineDialog false.
        /// </summary>
        public PasswordViewPayload(string plcName, string captionId, bool isOnline)
        {
            m_PlcName = plcName;
            m_CaptionId = captionId;
            m_IsOnlineDialog = isOnline;
        }

        /// <summary>
        /// Only the PLC name is set; CaptionId stays null and IsOnlineDialog false, so readers must
        /// treat a null caption as possible.
        /// </summary>
        public PasswordViewPayload(string plcName)
        {
            m_PlcName = plcName;
        }

        public string PlcName => m_PlcName;

        public string CaptionId => m_CaptionId;

        public bool IsOnlineDialog => m_IsOnlineDialog;
    }

    /// <summary>
    /// Payload class for the <see cref="RuntimegroupView"/>
    /// </summary>
    internal class RuntimegroupViewPayload
    {
        /// <summary>
        /// Cached FCpu facet
        /// </summary>
        private IFCpu m_FCpu;

        /// <summary>
        /// FailsafeInfo to which the Runtimegroup view is attached
        /// </summary>
        private ICoreObject FailsafeInfo { get; }

        /// <summary>
        /// FCpu facet to which the Runtimegroup view is attached
        /// </summary>
        public IFCpu FCpu
        {
            get
            {
                // Created lazily and cached once it is not null; while the factory or info is
                // missing this returns null and tries again next time.
                if (m_FCpu == null && FailsafeObjectFactory != null && FailsafeInfo != null)
                {
                    // The facet is built from the info's target, not the info object itself.
                    m_FCpu = FailsafeObjectFactory.Create<IFCpu>(FailsafeInfo.GetTarget());
                }
                return m_FCpu;
            }
        }
        /// <summary>
        /// HwcnInfo
        /// </summary>
        public IHwcnInfo HwcnInfo { get; }
        /// <summary>
        /// Platform GenericBrowser
        /// </summary>
        public IGenericBrowser GenericBrowser { get; }
        /// <summary>
        /// Platform SettingsService
        /// </summary>
        public ISettingsService SettingsService { get; }
        /// <summary>
        /// Failsafe Object factory
        /// </summary>
        public IFailsafeObjectFactory FailsafeObjectFactory { get; }

        /// <summary>
        /// Failsafe Runtimegroup logic
        /// </summary>
        public IRuntimegroupLogic RuntimegroupLogic { get; }

        /// <summary>
        /// Constructor for payload object
        /// </summary>
        /// <param name="failsafeInfo"></param>
        /// <param name="hwcnInfo"></param>
        /// <param name="genericBrowser"></param>
        /// <param name="settingsService"></param>
        /// <param name="failsafeObjectFactory"></param>
        public RuntimegroupViewPayload(ICoreObject failsafeInfo, IHwcnInfo hwcnInfo, IGenericBrowser genericBrowser, ISettingsService settingsService, IFailsafeObjectFactory failsafeObjectFactory, IRuntimegroupLogic runtimegroupLogic)
        {
            // No argument is checked here; nulls are stored as given, and FCpu then returns null.
            FailsafeInfo = failsafeInfo;
            HwcnInfo = hwcnInfo;
            GenericBrowser = genericBrowser;
            SettingsService = settingsService;
            FailsafeObjectFactory = failsafeObjectFactory;
            RuntimegroupLogic = runtimegroupLogic;
        }
    }

    /// <summary>
    /// Payload class for the <see cref="SafetyView"/>
    /// </summary>
    internal class SafetyViewPayload
    {
        /// <summary>
        /// Filter for the EditorView which is shown in the safety view
        /// </summary>
        public IFailsafeBlockTableFilter BlockFilter { get; }

        /// <summary>
        /// GlobalData (failsafe infocore) connected to the safety view
        /// </summary>
        public ICoreObject FailsafeInfo { get; }

        /// <summary>
        /// Target core object of the failsafe info core
        /// This can be a controller or cpu depending on the online/offline state.
        /// </summary>
        public ICoreObject ControllerTarget
        {
            // Computed on every read, so it follows the target as it changes between online and
            // offline; throws if FailsafeInfo is null.
            get { return this.FailsafeInfo.GetTarget(); }
        }

        /// <summary>
        /// Indicator whether the user desires to have the last selected leaf to be selected again on reopening the safety view, or none
        /// </summary>
        public bool RestoreSelectedLeaf { get; }

        /// <summary>
        /// Constructor for a payload to inject multiple information into safety view 
        /// </summary>
        /// <param name="failsafeInfo">Globaldata core object that the failsafe controller view is connected to</param>
        /// <param name="restoreSelectedLeaf">Indicator to restore the last selected leaf or none</param>
        /// <param name="blockFilter">Failsafe context filter that is applied in the safety view</param>
        public SafetyViewPayload(ICoreObject failsafeInfo, bool restoreSelectedLeaf, IFailsafeBlockTableFilter blockFilter)
        {
            FailsafeInfo = failsafeInfo;
            RestoreSelectedLeaf = restoreSelectedLeaf;
            BlockFilter = blockFilter;
        }
    }
}
