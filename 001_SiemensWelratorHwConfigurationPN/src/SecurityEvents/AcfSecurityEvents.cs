/*
 * Registers a consistency check for a device's security event table, whose rows are parallel
 * arrays holding an active flag, a port and an IP address. InitAcf registers
 * ConsistencyCheckMethods as a multicast CheckConsistency method with the value 1000, and
 * PrepareRemove unregisters the same name, value and delegate. Each run first reloads the arrays
 * and the device's IP address and subnet into fields, then builds a navigator and calls four
 * checks that read those fields. Each failing check logs a message under
 * PnFunctionsSecurityEventsFeedback and sets the GlobalCheck return code.
 */
using System.Collections.Generic;

using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SecurityEvents
{
    /// <summary>
    /// This is an ACF implementation for the Security Events configuration upload for the PN Security Profiles
    /// </summary>
    [Acf("AcfSecurityEvents", 15, 1, 0, 0)]
    public sealed class AcfSecurityEvents : AcfBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo"> The AcfInfoData to initialize the AcfMetaInfo from</param>
        public AcfSecurityEvents(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// First method called from HWCN for ACF initialization
        /// </summary>
        /// <param name="mgr"> Interface to ACF manager</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // A null manager throws before any base initialisation takes place.
            if (mgr == null)
            {
                throw new System.ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);

            // register method for check consistency
            IBaseActions baseAction = this.AcfManager.ConfigObject.BaseActions;
            // When BaseActions is null, nothing is registered and the security event checks never
            // run for this object.
            if (baseAction != null)
            {
                baseAction.RegisterMulticastMethod("CheckConsistency", 1000, ConsistencyCheckMethods);
            }
        }

        /// <summary>
        /// Unregister the methods registered in Initialize method in case the ACF is 
        /// exchanged with a GSD-based Profinet device
        /// </summary>
        public override void PrepareRemove()
        {
            // Without a manager, neither the unregistration nor the base PrepareRemove runs.
            if (this.AcfManager != null)
            {
                IBaseActions baseAction = this.AcfManager.ConfigObject.BaseActions;
                if (baseAction != null)
                {
                    // The name, the value 1000 and the delegate must match the InitAcf call for
                    // the registration to be removed.
                    baseAction.UnregisterMulticastMethod("CheckConsistency", 1000, ConsistencyCheckMethods);
                }

                base.PrepareRemove();
            }
        }

        /// <summary>
        /// Registered method for checking the consistency of the SecurityEvents
        /// </summary>
        /// <param name="methodData">A data package that is managed by the framework and can hold data for actions and log entries of consistency checks etc.</param>
        private void ConsistencyCheckMethods(IMethodData methodData)
        {
            //HWC-9382 Make sure that the attributes are set after the ACF was applied.
            SetRelevantAttributes();

            ICheckConsistencyMethodData checkData = methodData as ICheckConsistencyMethodData;
            // MaxIndex of -1 means the active array is empty; the run then stops after refreshing
            // the fields, without building a navigator or logging anything.
            if (m_ActiveSecEvents == null || m_ActiveSecEvents.MaxIndex == -1)
            {
                return;
            }

            //Consistency checks
            m_Navigator = GeneralUtilities.GetLocationNavigator(this.AcfManager.ConfigObject, "LogicalNet", "Security_Events_Menu", string.Empty, null);
            // Unlike the other three checks, the count spans the arrays of every interface
            // submodule found, not only this object's arrays.
            CheckMaximumNumberOfAddresses(checkData, GetInterfaceSubmodules());
            CheckInvalidPort(checkData);
            CheckInvalidIPAddress(checkData);
            // The checks' return values are ignored, so all four run every time and one run can
            // log several different errors.
            CheckDuplicatedIPAndPort(checkData);
        }

        /// <summary>
        /// Set relevant attributes
        /// </summary>
        private void SetRelevantAttributes()
        {
            // The fields are overwritten on each run, so edits made between runs are always seen
            // by the checks.
            m_ActiveSecEvents = this.AcfManager.AttributeAccess.GetArrayAttribute<uint>("SeIpActive_Array", new AttributeAccessCode(), null);
            m_PortsOfSecEvents = this.AcfManager.AttributeAccess.GetArrayAttribute<uint>("SePort_Array", new AttributeAccessCode(), null);
            m_IpAddressesOfSecEvents = this.AcfManager.AttributeAccess.GetArrayAttribute<string>("SeIpAddress_Array", new AttributeAccessCode(), null);
            // The device IP address and mask are read from the node of type s_EthernetNodeType,
            // found from this object's core object.
            ICoreObject nodeCoreObject = NavigationUtilities.GetNode(this.AcfManager.ConfigObject.HwcnBasicsFacade, this.AcfManager.ConfigObject.CoreObject, s_EthernetNodeType);
            m_IPAddress = new IPAddress(nodeCoreObject);
            m_IpSubnetMask = new IPSubnetMask(nodeCoreObject);
            // The device's own net address is kept so CheckInvalidIPAddress can compare each row's
            // net address with it.
            m_SubnetAddress = m_IpSubnetMask.GetNetAddress(m_IPAddress);
        }

        /// <summary>
        /// Prepare data collection to do interface submodule wise consistency checks.
        /// </summary>
        /// <returns>The <see cref="List{IConfigObject}"/>.</returns>
        private List<IConfigObject> GetInterfaceSubmodules()
        {
            var racksOfStation = this.AcfManager.ConfigObject.CoreObject.GetDevice().GetRacksOfStation();
            var interfaceSubmodules = new List<IConfigObject>();
            // With no racks, an empty list is returned, the count check counts zero and it never
            // logs.
            if (racksOfStation == null || racksOfStation.Count == 0)
            {
                return interfaceSubmodules;
            }
            
            foreach (ICoreObject rack in racksOfStation)
            {
                // Only the first entry of each rack's module list is searched for interface
                // submodules.
                var modulesOfRack = rack.GetConfigObject().GetModulesOfRack(AttributeValues.DeviceItemTypes.Module);
                if (modulesOfRack != null && modulesOfRack.Count > 0)
                {
                    foreach (IConfigObject intSub in modulesOfRack[0].GetInterfaceSubmodulesByNodeType(s_EthernetNodeType))
                    {
                        interfaceSubmodules.Add(intSub);
                    }
                }
            }
            
            return interfaceSubmodules;
        }

        /// <summary>
        /// Checks the maximum number of enabled addresses.
        /// </summary>
        /// <returns>True if the maximum number of 4 enabled addresses inside the table was exceeded.</returns>
        private bool CheckMaximumNumberOfAddresses(ICheckConsistencyMethodData checkData, List<IConfigObject> interfaceSubmodules)
        {
            bool isConsistentError = false;
            int activeSecEventCounter = 0;

            //Interface submodules are: X1,X2 and P1R,P2R
            foreach (IConfigObject interfaceSubmodule in interfaceSubmodules)
            {
                // Each interface submodule's array is read separately; a null array is skipped by
                // the loop condition.
                IArrayAccess<uint> seIpActiveArray = interfaceSubmodule.AttributeAccess.GetArrayAttribute<uint>("SeIpActive_Array", new AttributeAccessCode(), null);

                for (int arrayIndex = 0; seIpActiveArray != null && arrayIndex <= seIpActiveArray.MaxIndex; arrayIndex++)
                {
                    uint outValue;
                    if (seIpActiveArray.TryGetValue(arrayIndex, out outValue))
                    {
                        // Only a value of exactly 1 counts here, whereas the other checks treat
                        // any nonzero flag as active.
                        if (outValue == 1)
                        {
                            activeSecEventCounter++;
                        }
                    }
                }
            }

            // Example: three active rows on one submodule and two on another give 5, which exceeds
            // 4 and logs one error; a total of exactly 4 passes.
            if (activeSecEventCounter > m_MaximumNumberOfAddresses)
            {
                // The message is logged once, however far the limit is exceeded.
                checkData.Log(this.AcfManager.ConfigObject, "PnFunctionsSecurityEventsFeedback", "CC_ERROR_SECEVENTS_TO_MANY_ADDRESSES", new MessageCellParameters(m_Navigator, null), string.Empty);
                checkData.SetReturnCode(this.AcfManager.ConfigObject, ActionReturnCode.GlobalCheck); // HWC-1661
                isConsistentError = true;
            }

            return isConsistentError;
        }

        /// <summary>
        /// Ports are only between 1 and 65535.
        /// </summary>
        private bool CheckInvalidPort(ICheckConsistencyMethodData checkData)
        {
            bool isConsistentError = false;
            // The loop runs up to the ports array's MaxIndex; a row whose active flag or port
            // cannot be read is skipped.
            for (int arrayIndex = 0; arrayIndex <= m_PortsOfSecEvents.MaxIndex; arrayIndex++)
            {
                uint outValue;
                uint outValue1;
                if (m_ActiveSecEvents.TryGetValue(arrayIndex, out outValue))
                {
                    if (outValue != 0)
                    {
                        if (m_PortsOfSecEvents.TryGetValue(arrayIndex, out outValue1))
                        {
                            // Example: ports 0 and 70000 each log an error, while 1 and 65535
                            // pass; each bad active row logs its own message.
                            if (outValue1 < 1 || outValue1 > 65535)
                            {
                                checkData.Log(this.AcfManager.ConfigObject, "PnFunctionsSecurityEventsFeedback", "CC_ERROR_SECEVENTS_INVALID_PORT", new MessageCellParameters(m_Navigator, null), string.Empty);
                                checkData.SetReturnCode(this.AcfManager.ConfigObject, ActionReturnCode.GlobalCheck); // HWC-1661
                                isConsistentError = true;
                            }
                        }
                    }
                }
            }

            return isConsistentError;
        }

        /// <summary>
        /// IP addresses have to be in the subnet of the device.
        /// </summary>
        private bool CheckInvalidIPAddress(ICheckConsistencyMethodData checkData)
        {
            bool isConsistentError = false;

            // The loop runs up to the IP address array's MaxIndex, and only active rows with a
            // readable address are checked.
            for (int arrayIndex = 0; arrayIndex <= m_IpAddressesOfSecEvents.MaxIndex; arrayIndex++)
            {
                uint outValue;
                string outValue1;
                if (m_ActiveSecEvents.TryGetValue(arrayIndex, out outValue))
                {
                    if (outValue != 0)
                    {
                        if (m_IpAddressesOfSecEvents.TryGetValue(arrayIndex, out outValue1))
                        {
                            //Validate private IPAddress, source: https://www.petri.com/subnetting-an-ip-address-example
                            if (m_SubnetAddress != m_IpSubnetMask.GetNetAddress(new IPAddress(outValue1)))
                            {
                                checkData.Log(this.AcfManager.ConfigObject, "PnFunctionsSecurityEventsFeedback", "CC_ERROR_SECEVENTS_INVALID_IPADDRESS", new MessageCellParameters(m_Navigator, null), string.Empty);
                                checkData.SetReturnCode(this.AcfManager.ConfigObject, ActionReturnCode.GlobalCheck); // HWC-1661
                                isConsistentError = true;
                            }
                        }
                    }
                }
            }

            return isConsistentError;
        }

        /// <summary>
        /// Check for all the active rows if there are any duplicated address. 
        /// </summary>
        /// <param name="checkData">Consistency check data</param>
        /// <returns>true if a duplicate was found</returns>
        private bool CheckDuplicatedIPAndPort(ICheckConsistencyMethodData checkData)
        {
            bool isConsistentError = false;

            // Value tuples compare both parts, so a row counts as a duplicate only when the IP
            // string and the port both match an earlier active row.
            var foundAddresses = new HashSet<(string, uint)>();
            for (int arrayIndex = 0; arrayIndex <= m_IpAddressesOfSecEvents.MaxIndex; arrayIndex++)
            {
                // The TryGetValue results are not tested here; each row is judged only by the
                // values that come out.
                m_ActiveSecEvents.TryGetValue(arrayIndex, out var activeValue);
                if (activeValue != 0)
                {
                    m_IpAddressesOfSecEvents.TryGetValue(arrayIndex, out var ipAddressStr);
                    m_PortsOfSecEvents.TryGetValue(arrayIndex, out var portValue);

                    // Example: three active rows with the same address and port give one entry and
                    // two failed Adds, so the second and third rows each log an error.
                    if (!foundAddresses.Add((ipAddressStr, portValue)))
                    {
                        // The navigator parameter carries the duplicate as ip:port, so the message
                        // can name it.
                        checkData.Log(this.AcfManager.ConfigObject, "PnFunctionsSecurityEventsFeedback", "CC_ERROR_SECEVENTS_DUPLICATED_ADDRESS", new MessageCellParameters(m_Navigator, $"{ipAddressStr}:{portValue}" ), string.Empty);
                        checkData.SetReturnCode(this.AcfManager.ConfigObject, ActionReturnCode.GlobalCheck);
                        isConsistentError = true;
                    }
                }
            }

            return isConsistentError;
        }

        #region internal data
        /// <summary>
        /// The limit applies to the total across all interface submodules, not to each one.
        /// </summary>
        private const int m_MaximumNumberOfAddresses = 4;
        private const int s_EthernetNodeType = 3;
        /// <summary>
        /// Set by ConsistencyCheckMethods before the checks run and used in every message they log.
        /// </summary>
        private Automation.CommonServices.ILocationNavigator m_Navigator;
        /// <summary>
        /// The active flags drive every check, and the three arrays are paired by index to form
        /// rows.
        /// </summary>
        private IArrayAccess<uint> m_ActiveSecEvents;
        private IArrayAccess<uint> m_PortsOfSecEvents;
        private IArrayAccess<string> m_IpAddressesOfSecEvents;
        private IPAddress m_IPAddress;
        private IPSubnetMask m_IpSubnetMask;
        /// <summary>
        /// Net address of the device IP under its own mask, set by SetRelevantAttributes and
        /// compared with == in CheckInvalidIPAddress.
        /// </summary>
        private long m_SubnetAddress;
        #endregion
    }
}
