/*
 * Registers an MRP interconnection consistency check that runs for every config object, but only
 * while the "Hwcn-PnFunctions-EnableMrpInterconnection" feature is enabled. For an interface, the
 * check collects the selected interconnection role of each port that belongs to an MRP-I domain.
 * It stops when none of those roles is active. Otherwise it runs five independent checks:
 * interface support, role support, maximum instance count, multiple MRP instances, and membership
 * in an MRP ring. Each failed check logs its own message and sets an Error return code, so one run
 * can report several errors. Registration in InitAcf and removal in PrepareRemove use the same
 * method name and priority.
 */
using System;
using Siemens.Automation.Features;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PnMrpInterconnection
{
    /// <summary>
    /// acf-class holding the consistency checks of MRP-I.
    /// </summary>
    [HwcnInfo("This is the ACF that has to be loaded by all the profinet interfaces which support MRP-I.It is responsible for implementing the MRP-I related consistency checks",
    "Siemens AG", "Development Team")]
    [Acf("AcfPnMrpIcIF", 19, 0)]
    public class AcfPnMrpIcIF : AcfBase
    {
        #region Constructor

        public AcfPnMrpIcIF(Basics.Meta.IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Virtual, so a derived class can supply a different object; the property just returns the
        /// manager's config object.
        /// </summary>
        public virtual IConfigBase ConfigObject
        {
            get
            {
                return AcfManager.ConfigObject;
            }
        }

        #endregion

        #region Internal methods

        #region Overridden IHWConfigAcf methods

        /// <summary>
        /// Method used to load the ACF
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            // Check if the MRP interconnection feature is enabled
            if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-EnableMrpInterconnection"))
            {
                // Returns before the null check, so a null manager is accepted silently while the
                // feature is disabled.
                return;
            }
            if (mgr == null)
                throw new ArgumentNullException("mgr");
            base.InitAcf(mgr);

            // The priority 5000 and the delegate must match the unregister call in PrepareRemove,
            // or the handler stays registered.
            mgr.ConfigObject.BaseActions.RegisterMulticastMethod("CheckConsistency", 5000, MethodConsistencyCheck);
        }

        /// <summary>
        /// Method used to unload the ACF
        /// </summary>
        public override void PrepareRemove()
        {
            // Check if the MRP interconnection feature is enabled
            if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-EnableMrpInterconnection"))
            {
                return;
            }

            // Unregisters before the base removal runs, while AcfManager is still usable.
            AcfManager.ConfigObject.BaseActions.UnregisterMulticastMethod("CheckConsistency", 5000, this.MethodConsistencyCheck);
            base.PrepareRemove();
        }

        #endregion

        /// <summary>
        /// We check if the used interfaces support MRP Interconnection feature and that the number of interconnection port submodules 
        /// is not higher than the maximum amount supported.
        /// We check also if the ports are configured to a valid role.
        /// We also check that the parameterized interface is in an MRP Ring.
        /// </summary>
        /// <param name="methodData">Structure holding the data, items are read-only!
        /// Contains parameters needed to call the associated business logic method.
        /// It contains the ConfigObject on which the business logic is called.
        /// The ConfigObject should be used instead of the config object of the Method-registration.
        /// We need this, because the method is multicasted, i.e. it is called for ALL config objects.
        /// </param>
        private void MethodConsistencyCheck(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }
            IConfigBase currentObject = methodData.ConfigObject;
            // Objects with bit 128 set in OperationalMode are skipped without any check.
            if (((int)currentObject.OperationalMode & 128) != 0)
            {
                return;
            }
            // A direct cast: the method assumes the multicast always passes consistency-check data
            // and throws InvalidCastException otherwise.
            ICheckConsistencyMethodData checkConsistencyMethodData = (ICheckConsistencyMethodData)methodData;
            var portSubmodulesMrpInterconnectionRoles = new List<PnMrpInterconnectionRole>();
            // Only ports that have an MRP-I domain contribute a role, and a port whose selected
            // role is None is still added to the list.
            foreach (IConfigObject portSubmodule in currentObject.GetPortModules())
            {
                if (IsPortSubmoduleAssignedToAnyMrpInterconnectionDomain(portSubmodule))
                {
                    portSubmodulesMrpInterconnectionRoles.Add(GetSelectedMrpInterconnectionRole(portSubmodule));
                }
            }
            int numberOfActivePortSubmodules = GetNumberOfActiveMrpInterconnectionPortSubmodules(portSubmodulesMrpInterconnectionRoles);
            // When no port has an active role, nothing is logged and the return code is left
            // untouched.
            if (numberOfActivePortSubmodules == 0)
            {
                return;
            }

            if (!IsMrpInterconnectionSupported(currentObject))
            {
                checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_MRP_INTERCONNECTION_INTERFACE_NOTSUPPORTED",
                    new MessageCellParameters(null, "", false, new object[] { Utility.GetNameWithContainer(currentObject) }),
                    "AdvancedOptions");
                checkConsistencyMethodData.SetReturnCode(currentObject, ActionReturnCode.Error);
            }


            // Also runs when the interface reports no MRP-I support; the message lists every
            // collected role, duplicates included, separated by commas.
            if (!IsSelectedMrpInterconnectionRoleSupported(currentObject, portSubmodulesMrpInterconnectionRoles))
            {
                checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_MRP_INTERCONNECTION_INTERFACE_SELECTED_ROLE_NOTSUPPORTED",
                    new MessageCellParameters(null, "", false, new object[] { Utility.GetNameWithContainer(currentObject),
                    string.Join(", ", portSubmodulesMrpInterconnectionRoles) }),
                    "AdvancedOptions");
                checkConsistencyMethodData.SetReturnCode(currentObject, ActionReturnCode.Error);
            }

            // The message includes the interface's maximum, so the user can compare it with the
            // number of configured ports.
            if (IsNumberOfMaxInstancesExceeded(currentObject, numberOfActivePortSubmodules))
            {
                checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_MRP_INTERCONNECTION_INTERFACE_MAX_INSTANCES_EXCEEDED",
                    new MessageCellParameters(null, "", false, new object[] { Utility.GetNameWithContainer(currentObject), GetPnMrpInterconnMaxInstances(currentObject) }),
                    "AdvancedOptions");
                checkConsistencyMethodData.SetReturnCode(currentObject, ActionReturnCode.Error);
            }

            // Multiple active MRP instances are reported as an error here, even though
            // IsInterfaceActiveInAnMrpRing counts them as being in a ring.
            if (global::Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.MultipleMrpUtilities.AreMultipleInstancesActive(currentObject, 0))
            {
                checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_MRP_INTERCONNECTION_INTERFACE_MMRP_IS_ACTIVE",
                    new MessageCellParameters(null, "", false, new object[] { Utility.GetNameWithContainer(currentObject) }),
                    "sec_MediaRedundancyHeader");
                checkConsistencyMethodData.SetReturnCode(currentObject, ActionReturnCode.Error);
            }

            // Checks the same object's ConfigObject inside the helper.
            if (!IsInterfaceActiveInAnMrpRing(currentObject))
            {
                checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_MRP_INTERCONNECTION_INTERFACE_NOT_IN_MRP_DOMAIN",
                    new MessageCellParameters(null, "", false, new object[] { Utility.GetNameWithContainer(currentObject) }),
                    "sec_MediaRedundancyHeader");
                checkConsistencyMethodData.SetReturnCode(currentObject, ActionReturnCode.Error);
            }
        }

        #endregion

        #region Private methods

        private bool IsPortSubmoduleAssignedToAnyMrpInterconnectionDomain(IConfigBase portSubmodule)
        {
            // A port counts as assigned only when a domain object is returned.
            return portSubmodule.GetMRPIDomainOfPort() != null;
        }

        private bool IsMrpInterconnectionSupported(IConfigBase interfaceSubmodule)
        {
            // A missing attribute reads as false, so the interface is then treated as not
            // supporting MRP-I.
            return interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnMrpInterconnSupported", new AttributeAccessCode(), false);
        }

        private bool IsSelectedMrpInterconnectionRoleSupported(IConfigBase interfaceSubmodule, ICollection<PnMrpInterconnectionRole> mrpInterconnectionRoles)
        {
            AttributeAccessCode outCode = new AttributeAccessCode();
            ICompositeAttribute supportedMrpInterconnectionRoles =
                interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnMrpInterconnSupportedRole/Enumerated", outCode, null);
            // Duplicates are removed first, so two ports with the same role need only one matching
            // supported entry.
            IEnumerable<PnMrpInterconnectionRole> remainingMrpInterconnectionRoles = mrpInterconnectionRoles.Distinct();
            // A missing "Xdd:PnMrpInterconnSupportedRole/Enumerated" attribute gives an empty
            // loop, so every selected role stays unsupported.
            foreach (ICompositeAttribute child in supportedMrpInterconnectionRoles?.Children ?? Enumerable.Empty<ICompositeAttribute>())
            {
                // Parsing ignores case; Enum.Parse throws when a child value names no
                // PnMrpInterconnectionRole.
                var supportedMrpInterconnectionRoleByTheInterface = (PnMrpInterconnectionRole)Enum.Parse(typeof(PnMrpInterconnectionRole), child.Value, true);
                if (remainingMrpInterconnectionRoles.Contains(supportedMrpInterconnectionRoleByTheInterface))
                {
                    // The filters chain up lazily and run only at Count() below; each Where
                    // captures the role declared inside its own iteration.
                    remainingMrpInterconnectionRoles = remainingMrpInterconnectionRoles.Where(role => role != supportedMrpInterconnectionRoleByTheInterface);
                }
            }
            // Example: selected roles {A, A, B} and supported {A} leave {B}, so the result is
            // false; an empty selection always gives true.
            return remainingMrpInterconnectionRoles.Count() == 0;
        }

        private bool IsNumberOfMaxInstancesExceeded(IConfigBase interfaceSubmodule, int numberOfActiveMrpInterconnectionPortSubmodules)
        {
            // The int and uint operands are both widened to long. A missing max attribute reads as
            // 0, so any active port exceeds it: 2 active ports with a maximum of 1 also exceed it.
            return numberOfActiveMrpInterconnectionPortSubmodules > GetPnMrpInterconnMaxInstances(interfaceSubmodule);
        }

        private bool IsInterfaceActiveInAnMrpRing(IConfigBase interfaceSubmodule)
        {
            // Active multiple MRP instances count as being in a ring, so no domain lookup is done.
            if (global::Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodule.ConfigObject, 0))
            {
                return true;
            }

            //Check also MRP domain if exists, and if it does, the MRP Domain role is being set.
            if (interfaceSubmodule.GetMediaRedundancyDomainOfInterface() == null)
            {
                return false;
            }
            // The interface needs a domain and a role other than None.
            if (GetMrpRoleOfInterface(interfaceSubmodule) == PnMrpRole.None)
            {
                return false;
            }
            return true;
        }

        private uint GetPnMrpInterconnMaxInstances(IConfigBase interfaceSubmodule)
        {
            // Returns 0 when the attribute is missing.
            return interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnMaxInstances",
                new AttributeAccessCode(), 0);
        }

        private PnMrpRole GetMrpRoleOfInterface(IConfigBase interfaceSubmodule)
        {
            // The stored uint is cast straight to the enum, with no range check.
            return (PnMrpRole)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole",
                new AttributeAccessCode(), 0);
        }

        private PnMrpInterconnectionRole GetSelectedMrpInterconnectionRole(IConfigBase portSubmodule)
        {
            // Returns 0 cast to the enum when the attribute is missing.
            return (PnMrpInterconnectionRole)portSubmodule.AttributeAccess.
                GetAnyAttribute<uint>("PnMrpInterconnSelectedRole", new AttributeAccessCode(), 0);
        }

        private int GetNumberOfActiveMrpInterconnectionPortSubmodules(ICollection<PnMrpInterconnectionRole> mrpInterconnectionRoles)
        {
            // Counts list entries, not distinct roles, so two ports with the same active role
            // count as 2.
            return mrpInterconnectionRoles.Count(role => (uint)role != (uint)PnMrpInterconnectionRole.None);
        }

        #endregion
    }
}
