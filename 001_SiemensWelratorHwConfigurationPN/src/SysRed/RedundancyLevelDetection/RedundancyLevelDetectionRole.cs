using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.PrmSupportedCheck;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection
{
    /// <summary>
    /// Decide about 
    /// 
    /// - the possible redundancy level
    /// </summary>
    internal class RedundancyLevelDetectionRole : IRedundancyLevelDetectionRole
    {
        /// <summary>
        /// The submodule of the decentral interface
        /// </summary>
        private readonly ICoreObject m_InterfaceSubmodule;

        /// <summary>
        /// Each lazy value reads its attribute once. Later attribute changes are not seen by this
        /// instance.
        /// </summary>
        private readonly Lazy<bool> m_IsNormConform;
        private readonly Lazy<bool> m_IsS2Capable;
        private readonly Lazy<ICollection<IController>> m_Controllers;

        private readonly INavigationHelper m_NavigationHelper;

        /// <summary>
        /// Submodule of interface of redundant partner of the current interface (or null if there is no redundant partner)
        /// </summary>
        public IRedundancyLevelDetectionRole RedundantPartner => GetRedundantPartner();

        /// <summary>
        /// Are controllers of the decentral interface?
        /// </summary>
        public ICollection<IController> Controllers => m_Controllers.Value;

        /// <summary>
        /// The manual redundancy level forced by user or uninitialized, if manual redundancy level is deactivated.
        /// </summary>
        public RedundancyLevel ManualRedundancyLevel => GetManualRedundancyLevel();

        /// <summary>
        /// Is interface style S2 capable?
        /// </summary>
        public bool S2Capable => m_IsS2Capable.Value;

        /// <summary>
        /// Is interface norm conform (PRM Begin End Sequence supported)?
        /// </summary>
        public bool IsNormConform => m_IsNormConform.Value;

        /// <summary>
        /// <inheritdoc cref="IRedundancyLevelDetectionRole.IsS2Configurable" />
        /// There are specific sub-topologies, for example, plus, where a decentral device can be S2 configured
        /// but the Central controller can be only S1 configured
        /// </summary>
        public bool IsS2Configurable => IsS2ConfigurableInCurrentConfiguration();

        public RedundancyLevelDetectionRole(ICoreObject interfaceSubmodule, INavigationHelper navigationHelper)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
            m_NavigationHelper = navigationHelper ?? throw new ArgumentNullException(nameof(navigationHelper));
            m_IsNormConform = new Lazy<bool>(IsInterfaceNormConform);
            m_IsS2Capable = new Lazy<bool>(IsS2Capable);
            m_Controllers = new Lazy<ICollection<IController>>(GetControllers);
        }

        private bool IsInterfaceNormConform()
        {
            AttributeAccessCode code = new AttributeAccessCode();
            return m_InterfaceSubmodule.GetConfigObject().
                                        AttributeAccess.GetAnyAttribute("PnIoPrmBeginPrmEndSequenceSupported", code, false);
        }

        private bool IsS2Capable()
        {
            AttributeAccessCode code = new AttributeAccessCode();
            return m_InterfaceSubmodule.
                    GetConfigObject().AttributeAccess.
                                      GetAnyAttribute("PnIoRedundantARSupported", code, false);
        }

        /// <summary>
        /// The stored attribute values differ from the enum: 1 is SwitchedS1 and 0 is SwitchedS2.
        /// uint.MaxValue, a read failure, or any other value gives Undefined.
        /// </summary>
        private RedundancyLevel GetManualRedundancyLevel()
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            uint manualRedundancyLevel = m_InterfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute<uint>("PnIoForcedRedundancyLevel", accessCode, uint.MaxValue);
            const uint disabledManualRedundancyLevel = uint.MaxValue;
            const uint s1 = 1;
            const uint s2 = 0;

            if (!accessCode.IsOkay)
            {
                return RedundancyLevel.Undefined;
            }

            switch (manualRedundancyLevel)
            {
                case disabledManualRedundancyLevel:
                    return RedundancyLevel.Undefined;
                case s1:
                    return RedundancyLevel.SwitchedS1;
                case s2:
                    return RedundancyLevel.SwitchedS2;
                default:
                    return RedundancyLevel.Undefined;
            }
        }

        /// <summary>
        /// Returns a fresh role for each call, or null when the interface has no partner.
        /// </summary>
        private IRedundancyLevelDetectionRole GetRedundantPartner()
        {

            var redundantPartnerInterface = m_NavigationHelper.GetRedundantPartnerInterface(m_InterfaceSubmodule);
            if (redundantPartnerInterface == null)
            {
                return null;
            }
            return new RedundancyLevelDetectionRole(redundantPartnerInterface, m_NavigationHelper);
        }

        /// <summary>
        /// Builds one ControllerRole per controller interface. The list is empty when no controller
        /// is connected.
        /// </summary>
        private ICollection<IController> GetControllers()
        {
            ICollection<IController> redundancyControllers = new List<IController>();
            ICollection<ICoreObject> controllerInterfaces = NavigationUtilities.GetControllerInterfacesOfDeviceInterface(m_InterfaceSubmodule);
            foreach (ICoreObject controllerInterface in controllerInterfaces)
            {
                redundancyControllers.Add(new ControllerRole(controllerInterface, m_NavigationHelper));
            }
            return redundancyControllers;
        }

        /// <summary>
        /// Returns true if this FeatureRoleProvider.RedundancyLevelDetectionRole (Interface) is S2 configurable
        /// With specific sub-topologies, for example, plus, a decentral device can be S2 configured
        /// but the Central controller can be only S1 configured
        /// In that case it returns false
        /// </summary>
        private bool IsS2ConfigurableInCurrentConfiguration()
        {
            if (!S2Capable)
            {
                return false;
            }
            // Only the first controller decides. No controller means the interface is not S2
            // configurable.
            IController decentralController = Controllers.FirstOrDefault();

            // The controller must support the S2 variant that matches the interface's PRM
            // begin/end support, either norm conform or not norm conform.
            return decentralController != null && (IsNormConform && decentralController.SupportsNormConformS2 || !IsNormConform && decentralController.SupportsNotNormConformS2);
        }
    }
}
