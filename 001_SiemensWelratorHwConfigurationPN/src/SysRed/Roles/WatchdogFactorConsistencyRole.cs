/*
 * Collects the inputs a watchdog-factor consistency check needs for one decentral interface
 * submodule. It holds the submodule's config object, redundancy level, controller MRP role, update
 * time and watchdog factor. It also reports whether the device's master supports addressing by
 * runtime identifier, and whether the submodule sits in an MRP ring of the given controller. One
 * constructor derives the submodule as the parent of an IO connector; the other takes the
 * submodule and a facade directly. Derived values are Lazy, so navigation and attribute reads
 * happen on first access. HasRedundantPlusMaster in turn forces the lazy submodule and redundancy
 * level.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using System;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Roles
{
    internal class WatchdogFactorConsistencyRole : IWatchdogFactorConsistencyRoleExtended, IWatchdogFactorConsistencyRole
    {

        #region fields

        private Lazy<ICoreObject> m_DecentralInterfaceSubmodule;
        private Lazy<RedundancyLevel> m_RedundancyLevel;
        private Lazy<bool> m_HasRedundantPlusMaster;
        /// <summary>
        /// Left null when no controller interface is passed to a constructor, so HasMrpMasterInRing
        /// may only be read when one was supplied.
        /// </summary>
        private Lazy<bool> m_HasMrpMasterInRing;

        private ICoreObject m_IOConnector;

        private ICoreObject m_ControllerInterface;

        #endregion fields

        #region interface WatchdogFactorConsistencyRole

        public IConfigBase DecentralInterfaceSubmodule
        {
            get
            {
                // Each read calls GetConfigObject again on the cached submodule.
                return m_DecentralInterfaceSubmodule.Value.GetConfigObject();
            }
        }

        /// <summary>
        /// Redundant or non redundant PNIO device ?
        /// </summary>
        public RedundancyLevel RedundancyLevel
        {
            get
            {
                return m_RedundancyLevel.Value;
            }
        }

        public IConfigBase IOConnector
        {
            get
            {
                // IOConnector is null when the instance was built with the submodule constructor.
                var ioConnector = m_IOConnector;
                if (ioConnector == null)
                {
                    return null;
                }
                return ioConnector.GetConfigObject();
            }
        }

        public PnMrpRole ControllerMrpRole
        {
            get;
        }

        /// <summary>
        /// The only settable member; no constructor assigns it, so it stays 0.0 until a caller sets
        /// it.
        /// </summary>
        public double MinimumWatchdogFactor { get; set; }

        public float UpdateTime
        {
            get;
        }

        public long WatchdogFactor
        {
            get;
        }

        public bool HasRedundantPlusMaster
        {
            get
            {
                return m_HasRedundantPlusMaster.Value;
            }
        }

        public bool HasMrpMasterInRing
        {
            get
            {
                return m_HasMrpMasterInRing.Value;
            }
        }
        #endregion interface

        #region ctor

        /// <summary>
        /// Create WatchdogFactorConsistencyRole if DecentralInterfaceSubmodule is released, due to Hawa-switch
        /// need to resolve the object attributes again after the parent submodule has been released 
        /// </summary>
        /// <param name="ioConnector"></param>
        /// <param name="controllerMrpRole"></param>
        /// <param name="updateTime"></param>
        /// <param name="watchdogFactor"></param>
        /// <param name="controllerInterface"></param>
        public WatchdogFactorConsistencyRole(ICoreObject ioConnector, PnMrpRole controllerMrpRole, float updateTime, long watchdogFactor, ITypedModelObjectPNInterface controllerInterface = null)
        {
            m_IOConnector = ioConnector ?? throw new ArgumentNullException(nameof(ioConnector));
            // The submodule is taken as the IO connector's parent at first use rather than at
            // construction; after that the Lazy keeps the first result.
            m_DecentralInterfaceSubmodule = new Lazy<ICoreObject>(() => m_IOConnector.GetParent());
            // With this constructor the facade is loaded from the resolved submodule itself.
            m_RedundancyLevel = new Lazy<RedundancyLevel>(() =>
                RedundancyLevelHelper.GetRedundancyLevel(m_DecentralInterfaceSubmodule.Value, m_DecentralInterfaceSubmodule.Value.LoadHwcnBasicsFacadeDlc()));
            if (controllerInterface != null)
            {
                // Passes the config-object view of the submodule, whose CoreObject id is matched
                // against the controller's devices.
                m_HasMrpMasterInRing = new Lazy<bool>(() =>
                    HasMrpMasterInRingDecide(controllerInterface, DecentralInterfaceSubmodule));
            }
            ControllerMrpRole = controllerMrpRole;
            UpdateTime = updateTime;
            WatchdogFactor = watchdogFactor;
            // Evaluating this flag resolves both the submodule and its redundancy level.
            m_HasRedundantPlusMaster = new Lazy<bool>(() => IsTheMasterPlusHcpu(m_DecentralInterfaceSubmodule.Value, m_RedundancyLevel.Value));
        }
        public WatchdogFactorConsistencyRole(ICoreObject decentralInterfaceSubmodule, IHwcnBasicsFacade hwcnBasicsFacade, PnMrpRole controllerMrpRole, float updateTime, long watchdogFactor, ITypedModelObjectPNInterface controllerInterface = null)
        {
            if (decentralInterfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(decentralInterfaceSubmodule));
            }
            if (hwcnBasicsFacade == null)
            {
                throw new ArgumentNullException(nameof(hwcnBasicsFacade));
            }

            m_DecentralInterfaceSubmodule = new Lazy<ICoreObject>(() => decentralInterfaceSubmodule);
            m_RedundancyLevel = new Lazy<RedundancyLevel>(() => RedundancyLevelHelper.GetRedundancyLevel(m_DecentralInterfaceSubmodule.Value, hwcnBasicsFacade));
            if (controllerInterface != null)
            {
                m_HasMrpMasterInRing = new Lazy<bool>(() =>
                    HasMrpMasterInRingDecide(controllerInterface, DecentralInterfaceSubmodule));
            }
            ControllerMrpRole = controllerMrpRole;
            UpdateTime = updateTime;
            WatchdogFactor = watchdogFactor;
            // Makes the IOConnector property return null for instances built from a submodule.
            m_IOConnector = null;
            m_HasRedundantPlusMaster = new Lazy<bool>(() => IsTheMasterPlusHcpu(m_DecentralInterfaceSubmodule.Value, m_RedundancyLevel.Value));
        }

        public uint MinAllowedWatchdogTime
        {
            get
            {
                // The controller interface is resolved from the submodule once and then cached for
                // later reads.
                if (m_ControllerInterface == null)
                {
                    m_ControllerInterface = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(m_DecentralInterfaceSubmodule.Value);
                }

                AttributeAccessCode code = new AttributeAccessCode();
                uint minAllowedWatchdogTime = m_ControllerInterface.GetConfigObject().AttributeAccess.GetAnyAttribute<uint>("PnIoMinimumWatchdogTimeInMrpConfiguration", code, 0);
                // Yields 0 both when the attribute is missing and when the access code reports
                // failure.
                return code.IsOkay ? minAllowedWatchdogTime : 0;
            }
        }

        #endregion ctor

        /// <summary>
        /// Returns true if the following conditions are matched:
        /// - specified submodule has multiple ioconnectors (plus-plus, plus-box)
        /// - one ioconnector is connected to a controller with the attribute "SupportsAddressingByRuntimeIdentifier" == true
        /// 
        /// This method does not work for center-toplogy because an ioconnector doesn't refer to the linked PN-IO controller.
        /// </summary>
        /// <param name="decentralIfSubmodule"></param>
        private bool IsTheMasterPlusHcpu(ICoreObject decentralIfSubmodule, RedundancyLevel redundancyLevel)
        {
            // Any level numerically below SwitchedS1 is treated as non-redundant and returns false
            // without navigation.
            if ((uint)redundancyLevel < (uint)RedundancyLevel.SwitchedS1)
            {
                return false;
            }
            var ioDevices = NavigationUtilities.GetIODevices(decentralIfSubmodule);

            bool supportsAddressingRti;

            // Follows each IO device's link to its mastersystem and drops devices without one;
            // only the first link found is used below.
            var headModules = ioDevices?.Select(io => io.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem))
                                     .Where(linkedObject => linkedObject != null);

            var head = headModules?.FirstOrDefault();
            if (head == null)
            {
                return false;
            }

            // From the mastersystem's Master link, goes two parents up and reads
            // SupportsAddressingByRuntimeIdentifier, keyed by the IControllerTarget type name,
            // with false as default.
            CoreAttributeAccess.GetAttribute(
                head.GetLinkedObject(MastersystemData.Master).GetParent().GetParent(),
                "SupportsAddressingByRuntimeIdentifier", typeof(IControllerTarget).FullName, out supportsAddressingRti, false, false);
            return supportsAddressingRti;
        }

        private bool IsSubmoduleInRing(ITypedModelObjectPNInterface ringInterface)
        {
            if (ringInterface == null)
            {
                return false;
            }
            // Any non-zero MRP role counts as taking part in a ring.
            return ringInterface.PnMrpRole != 0;
        }

        private bool HasMrpMasterInRingDecide(ITypedModelObjectPNInterface controllerInterface, IConfigBase decentralInterfaceSubmodule = null)
        {
            if (controllerInterface == null)
            {
                return false;
            }

            if (decentralInterfaceSubmodule == null)
            {
                return false;
            }
            // Returns true on the first device interface of the controller whose CoreID equals the
            // submodule's id and that is in a ring.
            foreach (var ringInterface in controllerInterface.DevicesOfController)
            {
                if (decentralInterfaceSubmodule.CoreObject.Id.Equals(ringInterface.CoreID) && IsSubmoduleInRing(ringInterface))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
