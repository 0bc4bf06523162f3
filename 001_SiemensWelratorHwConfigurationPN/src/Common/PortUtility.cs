using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Abstraction;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.TargetData;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Implementations;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Implementations.PNFunctions.CableDataChange;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Implementations.SizeImport;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.IntItf;
using Siemens.Welrator.HwConfiguration.IntItf.Interfaces;
using Siemens.Welrator.HwConfiguration.IntItf.IntItf;
using Siemens.Welrator.HwConfiguration.Itf;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Area;
using Siemens.Welrator.HwConfiguration.PNFunctions.Area.Topology;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Provides support for base functions of port properties PortInterconnectionMedia, ACCName and MonitorPartnerPort
    /// </summary>
    internal static class PortUtility 
    {
        private const string Xdd = "Xdd:";
        private const string Enumerated = "/Enumerated";

        /// <summary>
        /// Method to find the interface submodule of a given port. This supports finding the interface subm of an expanded port
        /// </summary>
        /// <param name="port"></param>
        /// <param name="interfaceSubmodule"></param>
        /// <returns></returns>
        internal static bool TryFetchInterfaceSubmodule(ICoreObject port, out ICoreObject interfaceSubmodule)
        {
            return PnNavigationUtility.TryFetchInterfaceSubmodule(port, out interfaceSubmodule);
        }

        /// <summary>
        /// GetAllPartnerPorts
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static List<IConfigBase> GetAllPartnerPorts(this IConfigBase port)
        {
            List<IConfigBase> partnerPorts = new List<IConfigBase>();

            IConfigObjectCollection partners = port.LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts);
            if (partners.Count != 0)
            {
                foreach (IConfigBase partner in partners)
                {
                    partnerPorts.Add(partner);
                    // Partners that allow multiple connections also bring in their own partners,
                    // so the list can contain duplicates.
                    if (partner.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled") == true)
                    {
                        partnerPorts.AddRange(Utility.GetPartnerPorts(partner));
                    }
                }
            }

            return partnerPorts;
        }

        /// <summary>
        /// Gets the line length for a port
        /// </summary>
        /// <param name="partnerPort">The partner port</param>
        /// <returns>The port line length</returns>
        internal static string GetLineLength(IConfigBase partnerPort)
        {
            return GetCableData(partnerPort);
        }

        /// <summary>
        /// Gets the cable data for a port
        /// </summary>
        /// <param name="partnerPort">The partner port</param>
        /// <returns>The port line length</returns>
        internal static string GetCableData(IConfigBase partnerPort)
        {
            AttributeAccessCode error = new AttributeAccessCode();
            uint currLineLength = partnerPort.AttributeAccess.GetAnyAttribute<uint>("PnIrtLineLength", error);
            return PnAttributeUtility.GetCompositeAttributeStringFromMDD(partnerPort, "PnIrtLineLength", currLineLength);
        }

        /// <summary>
        /// Check if cable Data is Valid
        /// </summary>
        /// <param name="partnerPort"></param>
        /// <param name="currLineLength"></param>
        /// <returns></returns>
        internal static bool IsCableDataValid(IConfigBase partnerPort, uint currLineLength)
        {
            return !string.IsNullOrEmpty(PnAttributeUtility.GetCompositeAttributeStringFromMDD(partnerPort, "PnIrtLineLength", currLineLength));
        }

        /// <summary>
        /// Check if the line length is manually specified in the cable
        /// </summary>
        /// <param name="partnerPort"></param>
        /// <returns></returns>
        internal static bool IsLineLengthSpecified(IConfigBase partnerPort)
        {
            ILeanConfigObject leanPartnerPort = partnerPort as ILeanConfigObject;
            AttributeAccessCode error = new AttributeAccessCode();
            object lineLength = (leanPartnerPort != null)
                                       ? leanPartnerPort.GetAttributeLean<uint>("PnIrtLineLength", error)
                                       : partnerPort.AttributeAccess.GetAnyAttribute<uint>("PnIrtLineLength", error);
            // The lean and regular reads both yield a uint. Zero means no length was entered.
            return (uint)lineLength != 0;
        }


        /// <summary>
        /// check ig sign;al delay time is set manually
        /// </summary>
        /// <param name="partnerPort"></param>
        /// <returns></returns>
        internal static bool IsSignalTimeManuallySet(IConfigBase partnerPort)
        {
            // A null port, or a missing selection attribute (defaulting to 1), is compared with
            // ManuallyAssignedValue.
            uint signalDelaySelection = 0;
            if (partnerPort != null)
            {
                ILeanConfigObject leanParterPort = partnerPort as ILeanConfigObject;
                AttributeAccessCode error = new AttributeAccessCode();
                signalDelaySelection =  (leanParterPort != null)
                                            ? leanParterPort.GetAttributeLean<uint>("PnIrtLineDelaySelection", error, (uint)1)
                                            : partnerPort.AttributeAccess.GetAnyAttribute<uint>("PnIrtLineDelaySelection", error, (uint)1);
            }

            return (signalDelaySelection == (uint)PnIrtLineDelaySelection.UserDefined);
        }

        /// <summary>
        /// Method to retrieve the ACC name of a port
        /// </summary>
        /// <param name="port">The port for which to get the ACC name</param>
        /// <returns></returns>
        internal static string GetACCName(this IConfigBase port)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }

            IConfigBase interfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(port);
            if (interfaceSubmodule != null)
            {
                AttributeAccessCode error = new AttributeAccessCode();
                // The display number is preferred. If it is unreadable, the plain interface number
                // is used, with 1 as the default.
                uint interfaceNumber = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnInterfaceNumberDisplay", error, 1);
                if (!error.IsOkay)
                {
                    interfaceNumber = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnInterfaceNumber", new AttributeAccessCode(), 1);
                }

                return string.Format("X{0}_Port_{1}", interfaceNumber, port.AttributeAccess.GetAnyAttribute<int>("PnPortNumber"));
            }

            // A port with no interface gets the fixed name X0_Port_1.
            return string.Format("X{0}_Port_{1}", 0, 1);
        }

        /// <summary>
        /// Method to retrieve the ACC name of a port
        /// </summary>
        /// <param name="port">The port for which to get the ACC name</param>
        /// <returns></returns>
        internal static string GetACCName(Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port.ITypedModelObjectPNPort port)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }

            if (port.PNInterface != null)
            {
                return string.Format("X{0}_Port_{1}", port.PNInterface.PnInterfaceNumber, port.PnPortNumber);
            }

            return string.Format("X{0}_Port_{1}", 0, 1);
        }

        /// <summary>
        /// Method to convert cable length to the string format to be displayed in the UI
        /// </summary>
        /// <param name="cableLength">The cable length that needs to be converted</param>
        /// <returns>String format of the cable length</returns>
        internal static string GetCableData(int cableLength)
        {
            string cableData = string.Empty;
            if (cableLength < 0)
            {
                cableData = "- - -";
            }
            else
            {
                // The stored length is divided by 6 for display, using integer division. Example:
                // 600 shows as 100. A negative length shows dashes instead.
                cableData = new MultiLanguageString("LineLength",
                                                    typeof(Welrator.HwConfiguration.PNFunctions.PNFunctions), cableLength/6).ToString();
            }

            return cableData;
        }

        /// <summary>
        /// Method to retrieve the Medium of a port depending on its PnFiberOptic attribute
        /// </summary>
        /// <param name="port">The port for which to get the medium</param>
        /// <returns></returns>
        internal static string GetMedium(IConfigBase port)
        {
            if (port == null)
            {
                return string.Empty;
            }

            AttributeAccessCode error = new AttributeAccessCode();
            // Only whether PnFiberOptic exists decides the medium. Its value is ignored.
            port.AttributeAccess.GetAnyAttribute<ulong>("PnFiberOptic", error, 0);
            if (error.IsOkay)
            {
                return PNFunctions.Heading_FiberOpticCable;
            }

            return PNFunctions.Heading_CopperCable;
        }

        /// <summary>
        /// Gets the signal delay time for a port
        /// </summary>
        /// <param name="partnerPort"></param>
        /// <returns></returns>
        internal static string GetSignalDelayTime(IConfigBase partnerPort)
        {
            ILeanConfigObject leanPartnerPort = partnerPort as ILeanConfigObject;
            uint signalDelayTime = 0;
            if ((partnerPort != null) && IsSignalTimeManuallySet(partnerPort))
            {
                signalDelayTime = (leanPartnerPort != null)
                                      ? leanPartnerPort.GetAttributeLean<uint>("PnIrtSignalDelayTime",
                                                                               new AttributeAccessCode(), 0)
                                      : partnerPort.AttributeAccess.GetAnyAttribute<uint>("PnIrtSignalDelayTime",
                                                                                          new AttributeAccessCode(), 0);
            }
            else if (partnerPort != null)
            {
                AttributeAccessCode error = new AttributeAccessCode();
                signalDelayTime = (leanPartnerPort != null)
                                      ? leanPartnerPort.GetAttributeLean<uint>("PnIrtSignalDelayTime",
                                                                               error, 0)
                                      : partnerPort.AttributeAccess.GetAnyAttribute<uint>("PnIrtSignalDelayTime",
                                                                                          error, 0);

                // When delay is not entered manually and no line length is set, the medium default
                // is shown. That default is 600, 300 or 18000, and it is used as a delay value.
                if (!error.IsOkay || !IsLineLengthSpecified(partnerPort))
                {
                    signalDelayTime = GetDefaultLineLength(partnerPort);
                }
            }

            // The delay is stored in nanoseconds and shown in microseconds. Example: 18000 becomes
            // "18 µs". A null port shows "0 µs".
            return (signalDelayTime / 1000d).ToString() + " µs";
        }

        /// <summary>
        /// Do the mediums of the two given ports match
        /// </summary>
        /// <param name="port1"></param>
        /// <param name="port2"></param>
        /// <returns></returns>
        internal static bool CheckMediumIdentity(IConfigBase port1, IConfigBase port2)
        {
            // get medium for port 1
            string medium1 = GetMedium(port1);

            // get medium for port 2
            string medium2 = GetMedium(port2);

            // check if the ports are Cu
            if (medium1 == PNFunctions.Heading_CopperCable && medium1 == medium2)
            {
                // the two ports are Cu so both port types match
                return true;
            }

            // check if the ports are FO
            if (medium1 == PNFunctions.Heading_FiberOpticCable && medium1 == medium2)
            {
                AttributeAccessCode error = new AttributeAccessCode();
                // Both reads share one error object. Fiber ports match only when they have the
                // same nonzero fiber type.
                ulong port1Value = port1.AttributeAccess.GetAnyAttribute<ulong>("PnFiberOptic", error, 0ul);
                ulong port2Value = port2.AttributeAccess.GetAnyAttribute<ulong>("PnFiberOptic", error, 0ul);
                if (port1Value != 0 && port1Value == port2Value)
                {
                    // port types match
                    return true;
                }
            }

            // port types dont match
            return false;
        }

        /// <summary>
        /// check if the two given ports are of same medium type
        /// </summary>
        /// <param name="port1"></param>
        /// <param name="port2"></param>
        /// <returns></returns>
        internal static bool CheckMediumIdentity(Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port.ITypedModelObjectPNPort port1, Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port.ITypedModelObjectPNPort port2)
        {
            bool port1IsFiberOptic = port1.IsFiberOptic;
            bool port2IsFiberOptic = port2.IsFiberOptic;
            if (port1IsFiberOptic && port2IsFiberOptic && port1.PnFiberOptic != 0 && port1.PnFiberOptic == port2.PnFiberOptic)
            {
                return true;
            }
            else if (port1IsFiberOptic == false && port2IsFiberOptic == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// check if the duplex mode values of the ports in the given interface submodule are enabled
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        internal static void CheckMediumDuplexValues(IConfigObject interfaceSubmodule)
        {
            foreach (IConfigObject port in NavigationUtilities.GetPortModules(interfaceSubmodule))
            {
                // Convert.ToByte throws for values above 255. Unsupported values are reset to
                // auto-negotiation.
                byte duplexModeValue = Convert.ToByte(port.AttributeAccess.GetAnyAttribute<uint>("PnEthernetMediumDuplex"));
                if (IsMediumDuplexValueSupported(duplexModeValue, port) == false)
                {
                    // reset the value to auto-negotiation as per spec. 
                    port.AttributeAccess.SetAnyAttribute<uint>("PnEthernetMediumDuplex", (uint)PnEthernetMediumDuplex.Automatic);
                }
            }
        }

        /// <summary>
        /// Method to retrive a port name
        /// </summary>
        /// <param name="port">The port for which to get the port name</param>
        /// <returns></returns>
        internal static string GetPortName(this IConfigBase port)
        {
            if (port == null)
            {
                return PNFunctions.Heading_AnyPort;
            }

            IConfigBase ifSubmodule = NavigationUtilities.GetInterfaceOfPort(port);
            if (ifSubmodule != null)
            {
                IConfigBase device = ifSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                if (device != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(device.AttributeAccess.GetAnyAttribute<string>("Name"));
                    sb.Append("\\");
                    sb.Append(GetPortNameWithoutDeviceName(port));
                    return sb.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Shows the given help link in the help viewer
        /// </summary>
        /// <param name="link">The help link to show</param>
        internal static void ShowTooltipHelpLink(string link)
        {
            if (!string.IsNullOrEmpty(link))
            {
                using (ITipInfoProvider info = TipInfoProviderFactory.Create())
                {
                    info.ShowLinkInHelpViewer(link);
                }
            }
        }

        /// <summary>
        /// Method to get the tool tip information when mouse hovers over column heading of neighborhood data grid
        /// </summary>
        /// <param name="cellIdentifier"></param>
        /// <returns></returns>
        internal static ToolTipInfo GetPartnerPortToolTipInfo(string cellIdentifier)
        {
            string helpLink = "oh-hlp:CTHWC/8261";
            TipInfo newInfo;
            string toolTipText = string.Empty;
            ITipInfoProvider info = TipInfoProviderFactory.Create();

            // Name of the partner port
            if (cellIdentifier.Equals(PNFunctions.Heading_PartnerPorts_Name))
            {
                toolTipText = new MultiLanguageString("Heading_PartnerPorts_Name", typeof(PNFunctions)).ToString();
            }
            // Status / Activation of the partner port
            else if (cellIdentifier.Equals(PNFunctions.Heading_PartnerPorts_Active))
            {
                toolTipText = new MultiLanguageString("Heading_PartnerPorts_Active", typeof(PNFunctions)).ToString();
            }

            // The provider is created before the branches and disposed here. An unknown identifier
            // leaves the tooltip text empty.
            using (info)
            {
                // Display the data that was entered during the construction of the TipInfo
                info.TryResolve(helpLink, null, out newInfo);
                return new ToolTipInfo(toolTipText, newInfo);
            }
        }

        /// <summary>
        /// Method to get the data for the report generation - needed for port-specific featues
        /// </summary>
        /// <param name="port">The port for which to get the data for the report generation</param>
        /// <returns></returns>
        internal static string GetDetailInfoPort(this IConfigBase port, string portInterconnOrOptions)
        {
            AttributeAccessCode error = new AttributeAccessCode();
            int portNumber = port.AttributeAccess.GetAnyAttribute<int>("PnPortNumber", error, 1);
            if (error.IsOkay)
            {
                return portNumber.ToString() + portInterconnOrOptions;
            }
            return string.Empty;
        }

        /// <summary>
        /// Method to retrieve the cable name
        /// </summary>
        /// <param name="port">The port for which to get the cable name</param>
        /// <returns></returns>
        internal static object GetCableName(IConfigObject port)
        {
            if (port == null)
            {
                return PNFunctions.Heading_Empty;
            }

            AttributeAccessCode error = new AttributeAccessCode();

            // Fetch the composite attribute specification for the PnFiberOptic attribute. Used to find the cable name.
            ICompositeAttribute pnFiberOpticAttribute = port.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnFiberOptic" + Enumerated, error);
            if (error.IsOkay)
            {
                ulong value = port.AttributeAccess.GetAnyAttribute<ulong>("PnFiberOptic", error);
                // The value is matched against each enumerated child. The cable name is the
                // child's second sub-entry, so each entry needs at least two children.
                foreach (ICompositeAttribute child in pnFiberOpticAttribute.Children)
                {
                    if (Convert.ToUInt64(child.Value) == value)
                    {
                        string cableName;
                        return child.Children.ElementAt(1).GetValueAsString(out cableName) ? cableName : string.Empty;
                    }
                }
            }

            return PNFunctions.Heading_Empty;
        }

        /// <summary>
        /// Method which returns the medium duplex name for a given value
        /// </summary>
        /// <param name="port">Port for which the medium duplex name is requested</param>
        /// <param name="value">Value for which the medium duplex name is requested</param>
        /// <returns></returns>
        internal static String GetMediumDuplexName(IConfigBase port, uint value)
        {
            String enumText = String.Empty;

            AttributeAccessCode tempError = new AttributeAccessCode();
            ICompositeAttribute supportedMediums = port.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnEthernetMediumDuplex" + Enumerated, tempError);

            if (supportedMediums != null && supportedMediums.Children != null)
            {
                foreach (ICompositeAttribute medium in supportedMediums.Children)
                {
                    byte itemValue;
                    if (medium.GetValueAsByte(out itemValue))
                    {
                        if (itemValue == value)
                        {
                            // The display text is the second sub-entry of the matching item. If
                            // either move fails, the loop ends with enumText empty.
                            IEnumerator<ICompositeAttribute> iter = medium.Children.GetEnumerator();
                            if (iter != null)
                            {
                                // move to 1st item (not necessary the 0 based position)
                                if (iter.MoveNext() == false)
                                {
                                    break;
                                }
                                // move to 2nd item (not necessary the 0 based position)
                                if (iter.MoveNext() == false)
                                {
                                    break;
                                }
                                iter.Current.GetValueAsString(out enumText);
                                break;
                            }
                            break;
                        }
                    }
                }
            }
            return enumText;
        }

        /// <summary>
        /// Check whether the value for the attribute is supported or not
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="partnerPort">partnerPort</param>
        /// <returns></returns>
        internal static bool IsMediumDuplexValueSupported(byte value, IConfigBase partnerPort)
        {
            AttributeAccessCode tempError = new AttributeAccessCode();
            ICompositeAttribute supportedDuplexvalues = partnerPort.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnEthernetMediumDuplex" + Enumerated, tempError);
            if (tempError.IsOkay)
            {
                // Without the enumerated list no duplex value is supported. The caller then resets
                // to auto-negotiation.
                foreach (ICompositeAttribute duplex in supportedDuplexvalues.Children)
                {
                    byte duplexValue;
                    if (duplex.GetValueAsByte(out duplexValue))
                    {
                        if (duplexValue == value)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #region Area switch critical code util functions
        /* USED BY AREA SWITCH CRITICAL CODE - KEEP THEM WITH THE SAME INTERFACE TO AVOID UNMATCH BETWEEN AREA SWITCH DLL AND PN FUNCTION DLL */

        /// <summary>
        /// Get the port name without the device name. This function is used for the case when port name compare should not consider the device name.    
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static string GetPortNameWithoutDeviceName(this IConfigBase port)
        {
            if (port == null)
            {
                return PNFunctions.Heading_AnyPort;
            }

            // The interface is used without a null check, so the port must belong to an interface.
            IConfigObject ifSubmodule = NavigationUtilities.GetInterfaceOfPort(port);

            StringBuilder sb = new StringBuilder();
            sb.Append(ifSubmodule.AttributeAccess.GetAnyAttribute<string>("Name"));
            sb.Append(" ");
            sb.Append(GetInterfaceSuffix(ifSubmodule));
            sb.Append("\\");
            sb.Append(port.AttributeAccess.GetAnyAttribute<string>("Name"));
            sb.Append(" ");
            sb.Append(GetPortSuffix(port));
            return sb.ToString();
        }


        /// <summary>
        /// check if SFP diagnosis is supported
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static bool IsSfpDiagnosisSupported(IConfigBase port)
        {
            // the port has to support at least one SFP attribute to show the heading of the groupbox
            if (IsSfpSupportedInPort(port.ConfigObject) == false)
            {
                return false;
            }

            // HSync ports skip the interface check and depend only on the CPU flag.
            if (IsHsyncPort(port))
            {
                return IsPnSfpDiagSupportedInHsync(port);
            }

            IConfigBase interfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(port);
            if (interfaceSubmodule == null)
            {
                return false;
            }

            if (Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule))
            {
                return IsSFPSupportedInContoller(interfaceSubmodule);
            }
            else if (Utility.IsProfinetDeviceInterfaceSubmodule(interfaceSubmodule))
            {
                return IsSfpSupportedInDevice(interfaceSubmodule);
            }

            return false;

        }

        internal static bool IsPortSfpDiagCheckBoxActive(IConfigObject portModule)
        {
            // for HSync module, there is no RxLoss/TxFault/Threadhold
            if (IsHsyncPort(portModule))
            {
                return true;
            }

            return
                IsPnPortSFPRxLossMonActive(portModule)
                || IsPnPortSFPTxFaultMonActive(portModule)
                || IsPnPortSFPThresholdMonActive(portModule);
        }

        /// <summary>
        /// check if SFP diagnosis is supported in IO controller
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <returns></returns>
        internal static bool IsSFPSupportedInContoller(IConfigBase interfaceSubmodule)
        {
            return IsStartupModeAdvanced(interfaceSubmodule)
                    && IsCombinedObjectContainerSupported(interfaceSubmodule)
                    && IsPnSfpDiagSupported(interfaceSubmodule);
        }

        /// <summary>
        /// check if SFP diagnosis is supported in IO device
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <returns></returns>
        internal static bool IsSfpSupportedInDevice(IConfigBase interfaceSubmodule)
        {
            IConfigBase device = NavigationUtilities.GetDevice(interfaceSubmodule);
            if (device == null)
            {
                return false;
            }

            return IsStartupModeAdvanced(interfaceSubmodule)
                    && IsCombinedObjectContainerSupported(interfaceSubmodule)
                    && IsPnInterfaceSFPMonSupported(interfaceSubmodule);
        }

        /// <summary>
        /// check if SFP is supported in port
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static bool IsSfpSupportedInPort(IConfigObject port)
        {
            return IsPnPortSFPThresholdMonSupported(port.ConfigObject)
                   || IsPnPortSFPTxFaultMonSupported(port.ConfigObject)
                   || IsPnPortSFPRxLossMonSupported(port.ConfigObject);
        }

        /// <summary>
        /// Is the advanced startup mode
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <returns></returns>
        internal static bool IsStartupModeAdvanced(IConfigBase interfaceSubmodule)
        {
            int selectStartupMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoArStartupMode");
            int selectIrtStartupMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIrtArStartupMode");
            // The advanced startup mode of either the IO or the IRT startup attribute is enough.
            return selectStartupMode.Equals((int)PnIoArStartupMode.ADVANCED) || selectIrtStartupMode.Equals((int)PnIoArStartupMode.ADVANCED);
        }

        /// <summary>
        /// is Combined Object Container Supported
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <returns></returns>
        internal static bool IsCombinedObjectContainerSupported(IConfigBase interfaceSubmodule)
        {
            if (Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule.ConfigObject))
            {
                return interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoControllerPdevCombinedObjectSupported");
            }
            else if (Utility.IsProfinetDeviceInterfaceSubmodule(interfaceSubmodule.ConfigObject))
            {
                return interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoPdevCombinedObjectSupported");
            }

            return false;
        }

        internal static bool IsPnSfpDiagSupported(IConfigBase interfaceSubmodule)
        {
            IConfigObject cpu = NavigationUtilities.GetCpu(interfaceSubmodule);
            return cpu != null && cpu.AttributeAccess.GetAnyAttribute<bool>("PnSFPDiagSupported");
        }

        /// <summary>
        /// the SFP diag checkbox is supported by HSync module or the CPU
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static bool IsPnSfpDiagSupportedInHsync(IConfigBase port)
        {
            IConfigBase cpu = NavigationUtilities.GetCpuOfModule(port.ConfigObject);
            return (cpu != null) && cpu.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnSFPDiagSupported");
        }

        /// <summary>
        /// is PnInterface SFP monitor supported
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <returns></returns>
        internal static bool IsPnInterfaceSFPMonSupported(IConfigBase interfaceSubmodule)
        {
            return Utility.IsPnInterfaceSFPThresholdMonSupported(interfaceSubmodule)
                    || Utility.IsPnInterfaceSFPTxFaultMonSupported(interfaceSubmodule)
                    || Utility.IsPnInterfaceSFPRxLossMonSupported(interfaceSubmodule);
        }

        /// <summary>
        /// GetInterfaceOfPortParentDevice
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <returns></returns>
        internal static IConfigObject GetControllerInterfaceOfPortParentDevice(IConfigObject interfaceSubmodule)
        {
            IConfigObject device = NavigationUtilities.GetDevice(interfaceSubmodule);
            if (device != null)
            {
                return NavigationUtilities.GetControllerOfDevice(device);
            }
            return null;
        }

        /// <summary>
        /// Is the port an HSync port
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static bool IsHsyncPort(IConfigBase port)
        {
            // A port is HSync exactly when it carries the AcfPortHSyncSfp ACF.
            return port.AcfManager.GetAcfByName("AcfPortHSyncSfp") != null;
        }

        /// <summary>
        /// Method to get the port name without the device name and the interface name
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static string GetPortNameWithoutDeviceNameAndInterfaceName(this IConfigObject port)
        {
            if (port == null)
            {
                return PNFunctions.Heading_AnyPort;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(port.AttributeAccess.GetAnyAttribute<string>("Name"));
            sb.Append(" ");
            sb.Append(GetPortSuffix(port));
            return sb.ToString();
        }

        /// <summary>
        /// method to get the suffix of a port's name
        /// </summary>
        /// <param name="portSubmodule"></param>
        /// <returns></returns>
        internal static string GetPortSuffix(IConfigBase portSubmodule)
        {
            if (portSubmodule == null)
            {
                throw new ArgumentNullException("portSubmodule");
            }

            string suffix = portSubmodule.AttributeAccess.GetAnyAttribute<string>("PnNameExtension", new AttributeAccessCode(), string.Empty);
            return @"[" + suffix + @"]";
        }

        /// <summary>
        /// method to get the suffix of a interface submodule's name
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <returns></returns>
        internal static string GetInterfaceSuffix(IConfigObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            string suffix = interfaceSubmodule.AttributeAccess.GetAnyAttribute<string>("PnNameExtension", new AttributeAccessCode(), string.Empty);
            return @"[" + suffix + @"]";
        }

        /// <summary>
        /// check if the given port is interconnected with others ports
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static bool IsPortInterconnected(IConfigBase port)
        {
            int interconnectedPorts = ToolChangerUtility.NumberOfConnectedPorts(port);
            return interconnectedPorts > 0;
        }

        /// <summary>
        /// Returns true if the attribute PnPortDeactivated is set, otherwise false.
        /// </summary>
        /// <param name="port">The port for which to set the property.</param>
        /// <returns>true if the attribute PnPortDeactivated is set, otherwise false.</returns>
        internal static bool GetPortDeactivationCapability(IConfigBase port)
        {
            AttributeAccessCode error = new AttributeAccessCode();
            port.AttributeAccess.GetAnyAttribute<bool>("PnPortDeactivated", error);
            // This returns whether the attribute exists, not its value. Compare IsPortDeactivated.
            return error.IsOkay;
        }

        /// <summary>
        /// check if autonegotiation is possible
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static bool IsAutonegotiationPossible(IConfigBase port)
        {
            using (var portModule = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNPort>(port.CoreObject, port.HwcnBasicsFacade))
            {
                if (IsPortDeactivated(port))
                {
                    return false;
                }

                if (portModule.IsFiberOptic)
                {
                    return false;
                }
            }

            return true;
        }

        internal static bool IsAutonegotiationPropertyReadonly(IConfigBase port)
        {
            using (var portModule = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNPort>(port.CoreObject, port.HwcnBasicsFacade))
            {
                // The property is read-only while the duplex mode is auto-negotiation.
                if (portModule.PnEthernetMediumDuplex == (uint)PnEthernetMediumDuplex.Automatic)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// check if it is possible to diagnose the state of the link
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static bool IsLinkStateDiagnosisPossible(IConfigBase port)
        {
            if (IsPortDeactivated(port))
            {
                return false;
            }

            AttributeAccessCode error = new AttributeAccessCode();
            return port.AttributeAccess.GetAnyAttribute<uint>("PnLinkStateDiagnosisCapability", error) != (uint)PnLinkStateDiagnosisCapability.NotSupported;
        }

        internal static string GetPortNameWithoutDeviceNameAndInterfaceName(Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port.ITypedModelObjectPNPort port)
        {
            if (port == null)
            {
                return PNFunctions.Heading_AnyPort;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(port.Name);
            sb.Append(" ");
            sb.Append(GetPortSuffix(port));
            return sb.ToString();
        }

        internal static string GetPortSuffix(Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port.ITypedModelObjectPNPort portSubmodule)
        {
            string suffix = portSubmodule.PnNameExtension;
            return @"[" + suffix + @"]";
        }

        internal static bool IsPortDeactivated(IConfigBase port)
        {
            AttributeAccessCode error = new AttributeAccessCode();
            return port.AttributeAccess.GetAnyAttribute<bool>("PnPortDeactivated", error);
        }

        /// <summary>
        /// Returns a list of MRP capable ports for a given interface submodule
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule</param>
        /// <returns>List of MRP capable ports</returns>
        internal static List<IConfigBase> GetMrpCapablePortsOfInterface(this IConfigBase interfaceSubmodule)
        {
            IConfigObjectCollection portsObjCollection = NavigationUtilities.GetPortModules(interfaceSubmodule);
            List<IConfigBase> mrpPorts = new List<IConfigBase>();
            foreach (IConfigBase eachPort in portsObjCollection)
            {
                if (IsMrpCapablePort(eachPort))
                {
                    mrpPorts.Add(eachPort);
                }
            }
            return mrpPorts; 
        }

        /// <summary>
        /// Determines whether the given port is MRP capable or not
        /// </summary>
        /// <param name="currentPort">The current port</param>
        /// <returns>True if the port is MRP capable, and false otherwise</returns>
        private static bool IsMrpCapablePort(IConfigBase currentPort)
        {
            AttributeAccessCode error = new AttributeAccessCode();
            // Each read gets a fresh error code, so a failure on one attribute does not affect the
            // other.
            bool isDefaultMrpPort = currentPort.AttributeAccess.GetAnyAttribute<bool>("PnMrpIsDefaultRingPort", error.GetNew());
            bool isRingPort = currentPort.AttributeAccess.GetAnyAttribute<bool>("PnMrpSupportsRingConfig", error.GetNew());
            return (isDefaultMrpPort || isRingPort);
        }

        internal static bool IsInterconnectionPossible(IConfigBase port, IConfigBase partnerPort, bool rewirePortNew, bool isEmptypartnerPort)
        {
            // invalid connection
            ICollection<KeyValuePair<IConfigBase, IConfigBase>> mustRemoveToConnect;
            bool isInterfaceAlreadyConnected = false;
            bool checkRewire = IsRewirePortInterconnectionPossible(port, partnerPort, out mustRemoveToConnect, out isInterfaceAlreadyConnected);
            int numberOfConnectionToRemove = mustRemoveToConnect.Count;

            if (rewirePortNew)
            {
                // ignore all connecttions from port / partnerPort that are supposed to be removed as part of the new partner setting
                foreach (var connection in mustRemoveToConnect)
                {
                    // When rewiring, links of port or partnerPort to a third party are not
                    // counted, since setting the new partner removes them anyway. A link that
                    // already runs between the two ports still counts as a conflict.
                    if ((connection.Key == port && connection.Value != partnerPort)
                        || (connection.Value == port && connection.Key != partnerPort)
                        || (connection.Key == partnerPort && connection.Value != port))
                    {
                        numberOfConnectionToRemove--;
                    }
                }
            }

            if (checkRewire)
            {
                // The connection is allowed only if no other links would have to go. It is also
                // refused when an empty partner is chosen while the interfaces are already linked.
                checkRewire = !(isEmptypartnerPort && isInterfaceAlreadyConnected) && (numberOfConnectionToRemove == 0);
            }

            return checkRewire;
        }

        internal enum MediumType
        {
            Cu,
            POF,
            FO
        }

        internal static MediumType GetMediumTypeOfPort(IConfigBase port)
        {
            if (port != null)
            {
                AttributeAccessCode tempError = new AttributeAccessCode();
                ulong fibreOptic = port.AttributeAccess.GetAnyAttribute<ulong>("PnFiberOptic", tempError);
                if (!tempError.IsOkay)
                {
                    return MediumType.Cu;
                }
                // Bit 0x400000000 in PnFiberOptic marks polymer fiber. Any other readable value
                // counts as glass fiber, and an unreadable attribute means copper.
                if ((fibreOptic & 0x400000000UL) != 0)
                {
                    return MediumType.POF;
                }
                else
                {
                    return MediumType.FO;
                }
            }
            return MediumType.Cu;
        }

        /// <summary>
        /// Retrieve the default cable data for the given port
        /// </summary>
        /// <param name="port">The port for which to read the cable data.</param>
        /// <returns>A cable data object</returns>
        private static CableData GetDefaultCableDataForPort(IConfigBase port)
        {
            switch (GetMediumTypeOfPort(port))
            {
                case MediumType.Cu:
                    // Each medium default sets line length and signal delay to the same figure. Cu
                    // 600, POF 300, FO 18000.
                    return new CableData(600u, 600u, CableDataEditMode.LineLength);
                case MediumType.POF:
                    return new CableData(300u, 300u, CableDataEditMode.LineLength);
                case MediumType.FO:
                    return new CableData(18000u, 18000u, CableDataEditMode.LineLength);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the default cable data for the given port interconnection.
        /// The default for identical medium types equals the medium type default, otherwise the maximum of both medium type defaults.
        /// </summary>
        /// <param name="port1">The fist port of the interconnectoin</param>
        /// <param name="port2">The second port of the interconnectoin</param>
        /// <returns>A cable data object</returns>
        internal static CableData GetDefaultCableDataForPortInterConnection(IConfigBase port1, IConfigBase port2)
        {
            var cableData1 = GetDefaultCableDataForPort(port1);
            var cableData2 = GetDefaultCableDataForPort(port2);

            if (GetMediumTypeOfPort(port1) == GetMediumTypeOfPort(port2))
            {
                // With identical media the first port's default is returned unchanged, in
                // LineLength mode.
                return cableData1;
            }

            // With mixed media only the larger signal delay is kept, and the line length is 0 in
            // SignalDelayTime mode. Example: Cu and FO give a delay of 18000.
            uint signalDelayTime = Math.Max(cableData1.SignalDelayTime, cableData2.SignalDelayTime);
            return new CableData(0, signalDelayTime, CableDataEditMode.SignalDelayTime);
        }

        internal static bool AreCableDataSupported(ICoreObject port1, ICoreObject port2)
        {
            return (port1 != null && port2 != null && AttributeUtilities.GetAttribute(port1, "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", "PnIrtLineLength") != null
                    && AttributeUtilities.GetAttribute(port2, "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", "PnIrtLineLength") != null);
        }

        internal static bool AreCableDataSupported(IConfigObject port1, IConfigObject port2)
        {
            if (port1 != null && port2 != null)
            {
                var lean1 = port1 as ILeanConfigObject;
                var lean2 = port2 as ILeanConfigObject;
                if (lean1 != null && lean2 != null)
                {
                    return AreCableDataSupported(lean1.CoreObject, lean2.CoreObject);
                }
                // For normal plugin modules the core is null! Therefore use the interface, but first find out if it a plugin module w/o instantiation of it!
                var error = new AttributeAccessCode();
                port1.AttributeAccess.GetAnyAttribute<uint>("PnIrtLineLength", error);
                if (error.IsOkay)
                {
                    error.Reset();
                    port2.AttributeAccess.GetAnyAttribute<uint>("PnIrtLineLength", error);
                    return error.IsOkay;
                }
            }
            return false;
        }

        internal static void SetCableData(IConfigBase port, CableData cableData)
        {
            if (port != null && cableData != null)
            {
                // All three cable attributes are written together, so line length, delay and
                // selection mode stay consistent. A null port or null data writes nothing.
                port.ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnIrtLineLength", cableData.LineLength);
                port.ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnIrtSignalDelayTime", cableData.SignalDelayTime);
                port.ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnIrtLineDelaySelection", cableData.LineDelaySelection);
            }
        }

        internal static bool LineLengthSupportedBetweenPorts(IConfigBase port1, IConfigObject port2)
        {
            var error = new AttributeAccessCode();
            string xddValidityAttributeName = "Xdd:PnIrtLineLength/VALIDITY";
            int attributeLineLengthValidity = port1.AttributeAccess.GetAnyAttribute<int>(xddValidityAttributeName, error);
            // A validity of 0 or an unreadable validity on either port means no line length
            // between the ports. Docking ports are always excluded, and both interfaces must
            // support the Master_Slave sync protocol.
            if (!error.IsOkay || attributeLineLengthValidity == 0)
            {
                return false;
            }

            error.Reset();
            attributeLineLengthValidity = port2.AttributeAccess.GetAnyAttribute<int>(xddValidityAttributeName, error);
            if (!error.IsOkay || attributeLineLengthValidity == 0)
            {
                return false;
            }

            return !ToolChangerUtility.IsDockingPortCore(port1.CoreObject) && Utility.GetCompositeValue<PnIrtSupportedSyncProtocols>(NavigationUtilities.GetInterfaceOfPort(port2), "PnIrtSupportedSyncProtocols").Contains(PnIrtSupportedSyncProtocols.Master_Slave)
                && Utility.GetCompositeValue<PnIrtSupportedSyncProtocols>(NavigationUtilities.GetInterfaceOfPort(port1), "PnIrtSupportedSyncProtocols").Contains(PnIrtSupportedSyncProtocols.Master_Slave);
        }

        internal static bool IsRewirePortInterconnectionPossible(IConfigBase port, IConfigBase partnerPort, out ICollection<KeyValuePair<IConfigBase, IConfigBase>> mustRemoveToConnect, out bool isInterfaceAlreadyConnected)
        {
            mustRemoveToConnect = new List<KeyValuePair<IConfigBase, IConfigBase>>();
            isInterfaceAlreadyConnected = false;

            bool isMultiConnectionPort = port.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled");
            bool isMultiConnectionPartnerPort = partnerPort.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled");

            // Connecting a port to itself, or to another port on the same interface, is always
            // refused.
            if (port.ConfigObject == partnerPort.ConfigObject || NavigationUtilities.GetInterfaceOfPort(port.ConfigObject.CoreObject) == NavigationUtilities.GetInterfaceOfPort(partnerPort.ConfigObject.CoreObject))
            {
                return false;
            }

            var existingConnectionListOfPort = Utility.GetPartnerPorts(port);
            var existingConnectionListOfPartnerPort = Utility.GetPartnerPorts(partnerPort);

            // no partner port exist => connect
            if ((existingConnectionListOfPartnerPort.Count == 0) && (existingConnectionListOfPort.Count == 0))
            {
                return true;
            }

            // For two single-connection ports, the existing link on each side is listed for
            // removal. Only the first partner is taken, since such a port holds at most one.
            if (!isMultiConnectionPartnerPort && !isMultiConnectionPort)
            {
                if (existingConnectionListOfPort.Count != 0)
                {
                    mustRemoveToConnect.Add(new KeyValuePair<IConfigBase, IConfigBase>(port, existingConnectionListOfPort.First()));
                }
                if (existingConnectionListOfPartnerPort.Count != 0)
                {
                    mustRemoveToConnect.Add(new KeyValuePair<IConfigBase, IConfigBase>(partnerPort, existingConnectionListOfPartnerPort.First()));
                }
                return true;
            }
            var partnerInterface = NavigationUtilities.GetInterfaceOfPort(partnerPort);
            IConfigObjectCollection componentPorts;
            componentPorts = NavigationUtilities.GetPortModules(NavigationUtilities.GetInterfaceOfPort(port));
            if (componentPorts != null)
            {
                foreach (var portModule in componentPorts)
                {
                    var existingConnection = Utility.GetPartnerPorts(portModule);
                    foreach (var existingInterface in existingConnection)
                    {
                        // Every link from any port of this interface to the partner's interface is
                        // listed for removal, and the interface counts as already connected. This
                        // rules out two parallel links between the same two interfaces.
                        if (NavigationUtilities.GetInterfaceOfPort(existingInterface) == partnerInterface)
                        {
                            mustRemoveToConnect.Add(new KeyValuePair<IConfigBase, IConfigBase>(portModule, existingInterface));
                            isInterfaceAlreadyConnected = true;
                        }
                    }
                }
            }
            var componentPort = port;
            // When this port allows multiple connections, the partner's existing links are the
            // ones listed. Otherwise this port's own links are listed. Contains avoids listing a
            // pair twice when it was already added by the interface scan.
            if (isMultiConnectionPort)
            {
                componentPort = partnerPort;
            }

            var existingPortList = Utility.GetPartnerPorts(componentPort);
            foreach (var curr in existingPortList)
            {
                var re = new KeyValuePair<IConfigBase, IConfigBase>(componentPort, curr);
                if (!mustRemoveToConnect.Contains(re))
                {
                    mustRemoveToConnect.Add(re);
                }
            }
            return true;
        }

        #region Access lean or regular attributes and set values
        /// <summary>
        /// Getting default line length.
        /// </summary>
        /// <param name="port">The port for which to retreive the default line length</param>
        /// <returns>Default line length</returns>
        internal static uint GetDefaultLineLength(this IConfigBase port)
        {
            uint defaultLineLength = 0;
            if (port != null)
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                var leanPort = port as ILeanConfigObject;
                // This mirrors GetMediumTypeOfPort, so the values here must stay in step with
                // GetDefaultCableDataForPort. They are 600 for copper, 300 for POF and 18000 for
                // FO. A null port gives 0.
                var portMedium = (leanPort != null)
                                     ? leanPort.GetAttributeLean<ulong>("PnFiberOptic", attributeAccessCode, 0)
                                     : port.AttributeAccess.GetAnyAttribute<ulong>("PnFiberOptic", attributeAccessCode);
                if (!attributeAccessCode.IsOkay)
                {
                    defaultLineLength = 600u;
                }
                else if ((portMedium & 0x400000000UL) != 0)
                {
                    defaultLineLength = 300u;
                }
                else
                {
                    defaultLineLength = 18000u;
                }
            }
            return defaultLineLength;
        }

        #endregion
        #region Monitor the status of partner port

        /// <summary>
        /// Get the string of wheter the partner port is activie or not
        /// </summary>
        /// <param name="port"></param>
        /// <param name="partnerPort"></param>
        /// <returns></returns>
        internal static string GetMonitorPartnerPortTextBoxState(IConfigBase port, IConfigObject partnerPort)
        {
            // get the interface submodules of the given port and partnerport

            var portInterfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(port);

            var partnerPortInterfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(partnerPort);
            if (partnerPortInterfaceSubmodule == null)
            {
                return PNFunctions.Heading_MonitorPartnerPortDeactivated;
            }

            AttributeAccessCode error = new AttributeAccessCode();

            // get the first node of the partner port interface
            var node = NavigationUtilities.GetNode(partnerPortInterfaceSubmodule, NavigationUtilities.TraverseUplevel.NONE);

            // get the attribute PnPnNoSViaOtherPath from this node.
            bool pnNoSViaOtherPath = false;
            if (node != null)
            {
                pnNoSViaOtherPath = node.AttributeAccess.GetAnyAttribute<bool>("PnPnNoSViaOtherPath", error);
            }

            var partnerPortAddressTailoringEnabled = partnerPortInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(
                ("PnIoAddressTailoringEnabled"), error.GetNew());
            bool isPortInDockingModule = ToolChangerUtility.IsDockingPortCore(port.CoreObject) || ToolChangerUtility.IsConnectedToDockingPort(port);

            // as the Cpu doesnt support the detection of the link state, in some hardware configurations the link state may not be obtainable.
            if ((IsPortDeactivated(port) == false)
                && (IsPortDeactivated(partnerPort) == false)
                && Utility.IsPdevInterface(portInterfaceSubmodule)
                && Utility.IsPdevInterface(partnerPortInterfaceSubmodule)
                && ((pnNoSViaOtherPath == false) || partnerPortAddressTailoringEnabled)
                && (isPortInDockingModule == false))
            {
                return PNFunctions.Heading_MonitorPartnerPortActivated;
            }

            return PNFunctions.Heading_MonitorPartnerPortDeactivated;
        }


        /// <summary>
        /// Method to check whether a given port can be connected to the given partner port
        /// </summary>
        /// <param name="port">The given port</param>
        /// <param name="partnerPort">The given partner port</param>
        /// <param name="isEmptyPartnerPort">Is empty partner port</param>
        /// <returns>true if a port connection is possible , flase otherwise</returns>
        internal static bool CanConnectToPartnerPort(IConfigBase port, IConfigBase partnerPort, bool isEmptyPartnerPort)
        {
            // is the port really a CPU port?
            if (DeviceItemType.Get(port).Port == false)
            {
                return false;
            }

            // are we really talking about CPU ports and not others?
            if (DeviceItemType.Get(port).Port == false)
            {
                return false;
            }

            // is the port part of a network at the interface level?
            IConfigBase ifPort = port.ConfigObject.LinkAccess.GetLinkedObject((int) DeviceItemData.Interface);
            IConfigBase ifPartnerPort = partnerPort.ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Interface);
            if ((ifPort == null) || (ifPartnerPort == null))
            {
                return false;
            }

            // are we already connected at that point?
            if (ifPort.CoreObject.Id == ifPartnerPort.CoreObject.Id)
            {
                return false;
            }

            // finally return whether we can connect such two
            return IsInterconnectionPossible(port, partnerPort, true, isEmptyPartnerPort);
        }

        #endregion

        #region Pn DCP Boundary

        /// <summary>
        /// determine whether "PN-DCP-Boundary" is supported by the specified port of IO device
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static bool IsPnDCPBoundarySupported(IConfigBase port)
        {
            bool isPnDCPBoundarySupported = false;
            
            IConfigBase deviceInterfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(port);
            if (deviceInterfaceSubmodule != null)
            {
                isPnDCPBoundarySupported = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnDCPBoundarySupported");
            }
            
            return isPnDCPBoundarySupported && PnAttributeUtility.CheckAttributeReadWrite(port, "PnDCPBoundary");
        }

        /// <summary>
        /// is user selected attachment type supported by FO port
        /// </summary>
        /// <param name="foPort">FO port</param>
        /// <param name="attachmentType">User selected attachment type</param>
        /// <returns></returns>
        internal static bool IsFOAttachmentTypeSupported(IConfigBase foPort, ulong attachmentType)
        {
            if (foPort == null)
            {
                throw new ArgumentNullException("foPort");
            }
            var supportedFoTypes = foPort.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnFiberOptic" + Enumerated);
            // The attachment type must be one of the enumerated fiber values. Without that list it
            // is never supported.
            var userFoType = supportedFoTypes?.Children.FirstOrDefault(val => attachmentType == Convert.ToUInt64(val.Value));
            return userFoType != null;
        }

        /// <summary>
        /// is "PN-DCP-Boundary" possibled on the specified port of IO device
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static bool IsPnDCPBoundaryPossible(IConfigBase port)
        {
            // 1. port disabled => can not set property.
            if (IsPortDeactivated(port))
            {
                return false;
            }

            // 2. If DCPBoundary isn't supported
            IConfigObject portInterfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(port);
            if ((portInterfaceSubmodule == null) || !Utility.IsPdevInterface(portInterfaceSubmodule))
            {
                return false;
            }

            return IsPnDCPBoundarySupported(port);
        }

        #endregion

        #region Pn PTP Boundary

        /// <summary>
        /// determine whether "PTP-Boundary" is supported by the specified port of IO device
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static bool IsPnPTPBoundarySupported(IConfigBase port)
        {
            bool isPnPTPBoundarySupported = false;
            IConfigBase deviceInterfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(port);
            if (deviceInterfaceSubmodule != null)
            {
                isPnPTPBoundarySupported = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnPTPBoundarySupported");
            }

            return isPnPTPBoundarySupported && PnAttributeUtility.CheckAttributeReadWrite(port, "PnPTPBoundary");
        }

        /// <summary>
        /// is "PTP-Boundary" possibled on the specified port of IO device
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        internal static bool IsPnPTPBoundaryPossible(IConfigBase port)
        {
            if (IsPortDeactivated(port))
            {
                return false;
            }

            IConfigObject interfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(port);
            if ((interfaceSubmodule == null) || !Utility.IsPdevInterface(interfaceSubmodule))
            {
                return false;
            }

            // The PTP boundary can be set only on a port that is not interconnected.
            if (IsPortInterconnected(port))
            {
                return false;
            }

            return IsPnPTPBoundarySupported(port);
        }

        #endregion

        #region Pn IRT port sync domain boundary

        /// <summary>
        /// determine whether "PN sync domain boundary" is supported by the specified port of IO device
        /// </summary>
        /// <param name="port">The port of the IRT capable device</param>
        /// <returns>Is the specified port of IO device supporting the "PN sync domain boundary"?</returns>
        internal static bool IsPnIrtPortSyncDomainBoundarySupported(IConfigBase port)
        {
            IConfigBase deviceInterfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(port);
            if (deviceInterfaceSubmodule == null)
            {
                return false;
            }

            bool isPortSyncDomainBoundaryAttributeAvailable = Utility.CheckAttributeExistence(port, "PnIrtPortSyncDomainBoundary");
            // GetPortModules is dereferenced without a null check, so it must return a collection
            // for any interface found above.
            int portCount = NavigationUtilities.GetPortModules(deviceInterfaceSubmodule).Count;

            bool portCountForSyncDomainBoundary = false;
            bool isIrtSyncRoleInformationAvailable = false;

            var error = new AttributeAccessCode();

            if (deviceInterfaceSubmodule != null)
            {
                deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtSyncRoleSupp", error);

                isIrtSyncRoleInformationAvailable = error.IsOkay;
            }
            error.Reset();

            ICompositeAttribute pnIoSuppFrameClass = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnIoSuppFrameClass" + Enumerated, error);
            if (error.IsOkay)
            {
                foreach (var child in pnIoSuppFrameClass.Children)
                {
                    // Enum.Parse ignores case here. It throws if a child value is not a
                    // PnIoFrameClass name.
                    if ((PnIoFrameClass)Enum.Parse(typeof(PnIoFrameClass), child.Value, true) == PnIoFrameClass.RT_CLASS_1_0_RED_PERIOD)
                    {
                        portCountForSyncDomainBoundary = true;
                    }
                }
            }

            bool supportsMasterSlave = SdbUtility.GetSuppSyncProtocols(deviceInterfaceSubmodule).Contains(PnIrtSupportedSyncProtocols.Master_Slave);

            // All six conditions are required. The check needs at least two ports on the
            // interface, IRT sync-role information present, the RED period frame class, and
            // support for the Master_Slave sync protocol.
            return isPortSyncDomainBoundaryAttributeAvailable
                    && PnAttributeUtility.CheckAttributeReadWrite(port, "PnIrtPortSyncDomainBoundary")
                    && portCount >= 2
                    && isIrtSyncRoleInformationAvailable
                    && portCountForSyncDomainBoundary
                    && supportsMasterSlave;
        }

        /// <summary>
        /// determine whether "PN sync domain boundary" is presented on the specified port of IO device
        /// </summary>
        /// <param name="port">The port of the IRT capable device</param>
        /// <returns>Determines whether the port of the IRT capable device supports "pn sync domain boundary"</returns>
        internal static bool IsPnIrtPortSyncDomainBoundaryPossible(IConfigBase port)
        {
            if (IsPortDeactivated(port))
            {
                return false;
            }

            IConfigObject deviceInterfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(port);
            if ((deviceInterfaceSubmodule == null) || !Utility.IsPdevInterface(deviceInterfaceSubmodule))
            {
                return false;
            }

            return IsPnIrtPortSyncDomainBoundarySupported(port);
        }

        #endregion

        #region Pn SFP Diagnosis

        /// <summary>
        /// Is PnPortSFPThresholdMon supported?
        /// </summary>
        /// <param name="port">check if PnPortSFPThresholdMon supported by the specified port</param>
        /// <returns>True if PnPortSFPThresholdMon is supported by the given port, false otherwise.</returns>
        internal static bool IsPnPortSFPThresholdMonSupported(IConfigBase port)
        {
            if (port == null)
            {
                return false;
            }

            return port.AttributeAccess.GetAnyAttribute<bool>("PnPortSFPThresholdMonSupp");
        }

        /// <summary>
        /// Is PnPortSFPThresholdMon active
        /// </summary>
        /// <param name="port"> check if PnPortSFPThresholdMonActive is active for the specified port</param>
        /// <returns>True if PnPortSFPThresholdMon is active on the given port, false otherwise.</returns>
        internal static bool IsPnPortSFPThresholdMonActive(IConfigBase port)
        {
            if (port == null)
            {
                return false;
            }

            return port.AttributeAccess.GetAnyAttribute<bool>("PnPortSFPThresholdMonActive");
        }

        /// <summary>
        /// Is PnPortSFPTxFaultMonSupported?
        /// </summary>
        /// <param name="port"> check if PnPortSFPTxFaultMonSupported is supported for the specified port</param>
        /// <returns>True if PnPortSFPTxFaultMonSupported is supported on the given port, false otherwise.</returns>
        internal static bool IsPnPortSFPTxFaultMonSupported(IConfigBase port)
        {
            if (port == null)
            {
                return false;
            }

            return port.AttributeAccess.GetAnyAttribute<bool>("PnPortSFPTxFaultMonSupp");
        }

        /// <summary>
        /// Is PnPortSFPTxFaultMon active
        /// </summary>
        /// <param name="port">check if PnPortSFPTxFaultMon is active for the specified port</param>
        /// <returns>True if PnPortSFPTxFaultMon is active on the given port, false otherwise.</returns>
        internal static bool IsPnPortSFPTxFaultMonActive(IConfigBase port)
        {
            if (port == null)
            {
                return false;
            }

            return port.AttributeAccess.GetAnyAttribute<bool>("PnPortSFPTxFaultMonActive");
        }

        /// <summary>
        /// Is PnPortSFPRxLossMon supported???
        /// </summary>
        /// <param name="port">check if PnPortSFPRxLossMon is supported for the specified port</param>
        /// <returns>True if PnPortSFPRxLossMon is supported on the given port, false otherwise.</returns>
        internal static bool IsPnPortSFPRxLossMonSupported(IConfigBase port)
        {
            if (port == null)
            {
                return false;
            }

            return port.AttributeAccess.GetAnyAttribute<bool>("PnPortSFPRxLossMonSupp");
        }

        /// <summary>
        /// is PnPortSFPRxLossMon active???
        /// </summary>
        /// <param name="port">check if PnPortSFPRxLossMon is active for the specified port</param>
        /// <returns>True if PnPortSFPRxLossMon is active on the given port, false otherwise.</returns>
        internal static bool IsPnPortSFPRxLossMonActive(IConfigBase port)
        {
            if (port == null)
            {
                return false;
            }

            return port.AttributeAccess.GetAnyAttribute<bool>("PnPortSFPRxLossMonActive");
        }
        #endregion

        #endregion

        /// <summary>
        /// Gets the maximum value that is allowed to be entered to the Signal Delay Time textbox.
        /// </summary>
        internal static uint GetMaxSignalDelayTime(ICoreObject port, ICoreObject partnerPort = null)
        {
            if (partnerPort == null)
            {
                // When no partner is given, the first interconnected partner is looked up. That
                // lookup can still return null, and the limit then comes from this port alone.
                partnerPort = GetPartnerPort(port);
            }

            // Math.Min with uint.MaxValue as the start keeps the stricter of the two ports'
            // maxima. When neither side declares a maximum, uint.MaxValue is returned.
            uint maxSignalDelayTimeOfPorts = GetLimit("Xdd:PnIrtSignalDelayTime/MaxValues", port, Math.Min, uint.MaxValue, partnerPort);

            // Additionally we might need to restrict the max SDT if at least one of the interfaces is ARFW, because such an interface may not be
            // hold the whole 4 us... 
            ICoreObject intSubm = NavigationUtilities.GetInterfaceOfPort(port);
            ICoreObject partnerIntSubm = NavigationUtilities.GetInterfaceOfPort(partnerPort);
            var isPortIntRelativeFwding = false;
            if (intSubm != null)
            {
                isPortIntRelativeFwding = IsRelativeForwarder(intSubm);
            }
            var isPartnerIntRelativeFwding = false;
            if (partnerIntSubm != null)
            {
                isPartnerIntRelativeFwding = IsRelativeForwarder(partnerIntSubm);
            }

            // The retention-time cap is applied only when at least one side is a relative
            // forwarder. Otherwise the XDD limit stands as it is.
            if (isPortIntRelativeFwding || isPartnerIntRelativeFwding)
            {
                maxSignalDelayTimeOfPorts = GetMaxValueOfRelativeForwarder(intSubm, partnerIntSubm, maxSignalDelayTimeOfPorts);
            }
            return maxSignalDelayTimeOfPorts;
        }

        private static uint GetMaxValueOfRelativeForwarder(ICoreObject interfaceSubmodule, ICoreObject partnerInterfaceSubmodule, uint maxValue)
        {
            var maxRetentionTime1 = GetMaxRetentionTimeOfRelativeForwarder(interfaceSubmodule);
            var maxRetentionTime2 = GetMaxRetentionTimeOfRelativeForwarder(partnerInterfaceSubmodule);
            return UpdateMaxValue(maxValue, maxRetentionTime1, maxRetentionTime2);
        }

        /// <summary>
        /// Gets the minimum value that is allowed to be entered to the Signal Delay Time textbox.
        /// </summary>
        internal static uint GetMinSignalDelayTime(ICoreObject port, ICoreObject partnerPort = null)
        {
            // Math.Max starting at 0 keeps the larger of the two ports' minima, so the limit fits
            // both ends.
            return GetLimit("Xdd:PnIrtSignalDelayTime/MinValues", port, Math.Max, 0, partnerPort);
        }


        /// <summary>
        /// Gets a limit for the signal delay time value of the specified port, taking into account all supported signal delay times,
        /// including the partner port. Note: the TypedObjects are not used due to performance reasons
        /// </summary>
        /// <param name="attributeName">"Xdd:PnIrtSignalDelayTime/MinValues" or "Xdd:PnIrtSignalDelayTime/MaxValues"</param>
        /// <param name="source">the port the user is dealing with</param>
        /// <param name="comparer">Math.Min or Math.Max</param>
        /// <param name="defaultValue">defines the limit</param>
        /// <param name="partner">the partner port</param>
        /// <returns>the specific limit</returns>
        private static uint GetLimit(string attributeName, ICoreObject source, Func<uint, uint, uint> comparer, uint defaultValue, ICoreObject partner = null)
        {
            // A null source, or a source without the attribute, returns defaultValue unchanged,
            // whatever the partner declares.
            var sourcePort = source?.GetConfigObject();
            var error = new AttributeAccessCode();
            var sourceDiagAttributes = sourcePort?.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(attributeName, error);
            if (!error.IsOkay || sourceDiagAttributes == null)
            {
                return defaultValue;
            }

            var partnerPortModule = partner?.GetConfigObject();
            var partnerDiagAttributes = partnerPortModule?.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(attributeName, error);
            // The check uses && rather than ||. When the partner lookup fails but a value still
            // came back, the code goes on. A null partner after a clean lookup also passes, and is
            // handled below by returning the source-only limit.
            if (!error.IsOkay && partnerDiagAttributes == null)
            {
                return defaultValue;
            }

            uint limit = defaultValue;
            // In case of local not supported, we complete ignore it. if between supported, (and already the minimal), then min=max as a result.

            if (sourceDiagAttributes.Children != null)
            {
                // Only the first child of each composite is compared. Any further listed values
                // are ignored.
                var sourceDiagAttribute = sourceDiagAttributes.Children.FirstOrDefault();
                if (sourceDiagAttribute != null)
                {
                    // Example for the max case: limit uint.MaxValue against a source value of
                    // 20000 gives 20000. A partner value of 15000 then gives 15000.
                    limit = comparer.Invoke(limit, Convert.ToUInt32(sourceDiagAttribute.Value));
                }
            }

            if (partnerDiagAttributes == null)
            {
                return limit;
            }
            if (partnerDiagAttributes.Children != null)
            {
                var partnerDiagAttribute = partnerDiagAttributes.Children.FirstOrDefault();
                if (partnerDiagAttribute != null)
                {
                    limit = comparer.Invoke(limit, Convert.ToUInt32(partnerDiagAttribute.Value));
                }
            }

            return limit;
        }

        private static uint UpdateMaxValue(uint maxValue, uint maxRetentionTime1, uint maxRetentionTime2 = 0)
        {
            // The larger of the two retention times is used.
            uint maximumOfMaximumRetentionTimes = Math.Max(maxRetentionTime1, maxRetentionTime2);
            // The result is at least 18000 and never above maxValue. A null partner interface
            // yields a retention time of 0, so the port's own retention time is used. Example:
            // maxValue 40000, retention times 30000 and 25000 give Max 30000, Max 30000, result
            // 30000. With maxValue 10000 the result is 10000, even below the 18000 floor.
            return Math.Min(Math.Max(18000u, maximumOfMaximumRetentionTimes), maxValue);
        }

        private static ICoreObject GetPartnerPort(ICoreObject port)
        {
            if (port == null)
            {
                return null;
            }

            if (!IsPortInterconnected(port.GetConfigObject()))
            {
                return null;
            }

            var partnerPorts = ToolChangerUtility.GetPartnerPorts(port);
            return partnerPorts != null && partnerPorts.Count > 0 ? partnerPorts[0] : null;

        }

        private static bool IsRelativeForwarder(ICoreObject interfaceSubmodule)
        {
            var interfaceNode = interfaceSubmodule.GetConfigObject();
            var error = new AttributeAccessCode();
            var forwardingMode = (PnIrtForwardingMode)interfaceNode.AttributeAccess.GetAnyAttribute<uint>("PnIrtForwardingMode", error.GetNew());
            return PnIrtForwardingMode.AbsoluteRelative == forwardingMode;
        }

        private static bool IsLegacyRelativeForwarder(ICoreObject interfaceSubmodule, uint maxRetentionTime)
        {
            if (!IsRelativeForwarder(interfaceSubmodule))
            {
                return false;
            }
            // A relative forwarder reporting exactly 4000000 counts as the legacy case. The caller
            // then replaces that value with 18000.
            return maxRetentionTime == 4000000u;
        }

        private static uint GetMaxRetentionTime(ICoreObject interfaceSubmodule)
        {
            var interfaceNode = interfaceSubmodule.GetConfigObject();
            var error = new AttributeAccessCode();
            // When the attribute cannot be read, 18000 is returned.
            return interfaceNode.AttributeAccess.GetAnyAttribute<uint>("PnIrtMaxRetentionTime", error.GetNew(), 18000u);
        }

        private static uint GetMaxRetentionTimeOfRelativeForwarder(ICoreObject interfaceSubmodule)
        {
            uint maxRetentionTime = 0u;
            // A missing interface yields 0. In UpdateMaxValue that 0 loses the Max to the other
            // side's retention time.
            if (interfaceSubmodule == null)
            {
                return maxRetentionTime;
            }

            maxRetentionTime = GetMaxRetentionTime(interfaceSubmodule);
            if (IsLegacyRelativeForwarder(interfaceSubmodule, maxRetentionTime))
            {
                maxRetentionTime = 18000u;
            }
            return maxRetentionTime;
        }

        /// <summary>
        /// Indicates what can cause the warning of the SFP diagnosis checkboxes, imported from monitor and diagnostics group box, related with the CC process
        /// </summary>
        public enum CCWarningTypeForSFPDiagInIoContoller
        {
            None = 0,
            NotAdvancedStartupMode = 1,
            DoesntHaveCoC = 2,
            SfpNotSpupportedInCpu = 3,
        }
    }
}
