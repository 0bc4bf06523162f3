using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Util class for easy-to-use PN attribute technology.
    /// If an util method use multiple attributes in combination as a fusion, please move these methods to PnPropertyUtility
    /// If a util method use single attribute for a simple process, please move these methods to PnAttributeUtility.
    /// </summary>
    internal static class PnAttributeUtility
    {
        private const string Xdd = "Xdd:";
        private const string Enumerated = "/Enumerated";

        /// <summary>
        /// Gets the adjusted sync role.
        /// </summary>
        /// <param name="configobject">The ConfigObject</param>
        /// <returns>
        /// PnIrtSyncRole
        /// </returns>
        internal static PnIrtSyncRole GetAdjustedSyncRole(this IConfigBase configobject)
        {
            // A null config object yields Default instead of throwing, the same as a missing
            // attribute in the core object overload.
            return configobject == null ? PnIrtSyncRole.Default : PnAttributeUtility.GetAdjustedSyncRole(configobject.ConfigObject.CoreObject);
        }

        /// <summary>
        /// Gets the adjusted sync role.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <returns></returns>
        internal static PnIrtSyncRole GetAdjustedSyncRole(this ICoreObject connector)
        {
            if (connector == null)
                return PnIrtSyncRole.Default;

            // The sync role is read from the persistent expando data, not from the device
            // description, so it reflects the value set in the project.
            var syncRoleValue = AttributeUtilities.GetAttribute(connector, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", NameConstants.PnIrtSyncRole);

            if (syncRoleValue == null)
            {
                return PnIrtSyncRole.Default;
            }
            // The stored value must fit in a byte; a larger number makes Convert.ToByte throw an
            // OverflowException.
            return (PnIrtSyncRole)Convert.ToByte(syncRoleValue);
        }

        /// <summary>
        /// Gets the adjusted time sync role.
        /// </summary>
        /// <param name="configobject">The ConfigObject</param>
        /// <returns>
        /// PnTimeSyncOverPtcpRole
        /// </returns>
        internal static PnTimeSyncOverPtcpRole GetAdjustedTimeSyncRole(IConfigBase configobject)
        {
            if (configobject == null)
                return PnTimeSyncOverPtcpRole.Undefined;

            var syncTimeRoleValue = AttributeUtilities.GetAttribute(configobject.ConfigObject.CoreObject, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", NameConstants.PnTimeSyncOverPtcpRole);

            if (syncTimeRoleValue == null)
            {
                return PnTimeSyncOverPtcpRole.Undefined;
            }
            // The stored value is cast without a range check, so an unknown number becomes an
            // undefined enum member instead of Undefined.
            return (PnTimeSyncOverPtcpRole)Convert.ToInt32(syncTimeRoleValue); 
        }

        /// <summary>
        /// Gets the PnIoSuppRR12Pow2
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <param name="frameClass">The frame class.</param>
        /// <returns>
        /// List of long values to denote supported send clock factor
        /// </returns>
        internal static List<long> GetSuppRRPowList(IConfigBase deviceInterfaceSubmodule, PnIoFrameClass frameClass)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            var retList = new List<long>();
            ICompositeAttribute rrPowCompositeAttribute = null;
            // F12 and F12Shared share one attribute; any other frame class than F3 leaves the
            // attribute null and falls through to the empty default branch.
            if ((PnIoFrameClass.F12 == frameClass) || (PnIoFrameClass.F12Shared == frameClass))
            {
                rrPowCompositeAttribute = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                    Xdd + NameConstants.PnIoSuppRR12Pow2 + Enumerated, accessCode, null);
            }
            else if (PnIoFrameClass.F3 == frameClass)
            {
                rrPowCompositeAttribute = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                    Xdd + NameConstants.PnIoSuppRR3Pow2 + Enumerated, accessCode, null);
            }

            // The description values are used only when the read succeeded and returned an object;
            // otherwise the built-in defaults for the frame class are used.
            if (accessCode.IsOkay && rrPowCompositeAttribute != null)
            {
                foreach (ICompositeAttribute value in rrPowCompositeAttribute.Children)
                {
                    retList.Add(Convert.ToInt64(value.Value));
                }
            }
            else
            {
                // For a frame class other than F12, F12Shared or F3 the result is an empty list.
                if ((PnIoFrameClass.F12 == frameClass) || (PnIoFrameClass.F12Shared == frameClass))
                {
                    foreach (int item in PNFunctionsDefaultAttributeValues.DefaultPnSuppRRPow12)
                    {
                        long itemToLong = item;
                        retList.Add(itemToLong);
                    }
                }
                else if (PnIoFrameClass.F3 == frameClass)
                {
                    foreach (int item in PNFunctionsDefaultAttributeValues.DefaultPnSuppRRPow3)
                    {
                        long itemToLong = item;
                        retList.Add(itemToLong);
                    }
                }
            }

            return retList;
        }

        /// <summary>
        /// Gets the PnIoSuppRR12NonPow2/PnIoSuppRR3NonPow2
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <param name="frameClass">The frame class.</param>
        /// <returns>
        /// List of long values to denote supported send clock factor
        /// </returns>
        internal static List<long> GetSuppRRNonPowList(IConfigBase deviceInterfaceSubmodule, PnIoFrameClass frameClass)
        {
            var resultList = new List<long>();
            
            // A null submodule and an unsupported frame class both give an empty list, not the
            // defaults.
            if (deviceInterfaceSubmodule == null) { return resultList; }

            string attributeName;
            System.Collections.IEnumerable defaultValues;

            switch (frameClass)
            {
                case PnIoFrameClass.F12:
                case PnIoFrameClass.F12Shared:
                    attributeName = NameConstants.PnIoSuppRR12NonPow2;
                    defaultValues = PNFunctionsDefaultAttributeValues.DefaultPnSuppRRNonPow12;
                    break;
                case PnIoFrameClass.F3:
                    attributeName = NameConstants.PnIoSuppRR3NonPow2;
                    defaultValues = PNFunctionsDefaultAttributeValues.DefaultPnSuppRRNonPow3;
                    break;
                default:
                    return resultList;
            }

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            ICompositeAttribute suppRRCompositeAttribute = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                    Xdd + attributeName + Enumerated, attributeAccessCode, null);

            // By default the items are the boxed ints from the default table; a successful read
            // swaps in both the source and the selector, so they must stay in step.
            Func<object, long> selector = (value => Convert.ToInt64((int)value));

            // Only the access code is checked here, not whether the returned attribute is null.
            if (attributeAccessCode.IsOkay)
            {
                defaultValues = suppRRCompositeAttribute.Children;
                selector = (value => Convert.ToInt64(((ICompositeAttribute)value).Value));
            }

            foreach (object item in defaultValues)
            {
                resultList.Add(selector(item));
            }

            return resultList;
        }

        /// <summary>
        /// Gets the position number by parent module and indicate whether VirtualSubmodule is virtual DAP.
        /// </summary>
        /// <param name="virtualSubmodule">The virtual submodule.</param>
        /// <param name="useSubslot">if set to <c>true</c> [use subslot].</param>
        /// <returns></returns>
        internal static int GetPositionNumber(IConfigBase virtualSubmodule, bool useSubslot)
        {
            // With subslot use the submodule itself carries the position; otherwise the number of
            // its parent module is used.
            if (useSubslot)
            {
                return AttributeUtilities.GetPositionNumber(virtualSubmodule);
            }
            else
            {
                return AttributeUtilities.GetPositionNumber(((IConfigObject)virtualSubmodule).LinkAccess.ParentObject);
            }
        }

        /// <summary>
        /// Checks the attribute read write.
        /// </summary>
        /// <param name="configObject">The configuration object.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <returns></returns>
        internal static bool CheckAttributeReadWrite(IConfigBase configObject, string attributeName)
        {
            IAttributeProperties attributeProperties = configObject.AttributeAccess.GetAttributeProperties(attributeName);

            // An attribute with no properties is treated as not writable.
            if (attributeProperties == null)
                return false;

            return !attributeProperties.IsReadOnly;
        }

        /// <summary>
        /// Gets the supported send clock factor list.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <param name="frameClass">The frame class.</param>
        /// <returns></returns>
        internal static List<long> GetSupportedSendClockFactorList(IConfigBase deviceInterfaceSubmodule, PnIoFrameClass frameClass)
        {
            var retList = new List<long>();
            ICompositeAttribute supportedSendClockFactor = null;
            AttributeAccessCode accessCode = new AttributeAccessCode();

            if (PnIoFrameClass.F12 == frameClass || PnIoFrameClass.F12Shared == frameClass)
            {
                supportedSendClockFactor = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:" + NameConstants.PnIoSuppSCF12 + "/Enumerated", accessCode, null);
            }
            else if (PnIoFrameClass.F3 == frameClass)
            {
                // For F3 the attribute is read by another helper, and accessCode is never set on
                // this path, so its IsOkay state decides whether the F3 result or the defaults are
                // used.
                Utility.GetSupportedSendClockFactors3(deviceInterfaceSubmodule, out supportedSendClockFactor);
            }

            if (accessCode.IsOkay && supportedSendClockFactor != null)
            {
                foreach (ICompositeAttribute value in supportedSendClockFactor.Children)
                {
                    retList.Add(Convert.ToInt64(value.Value));
                }
            }
            else
            {
                // Unlike the reduction ratio lists, every failure, including an unsupported frame
                // class, falls back to one shared default list of send clock factors.
                foreach (int item in PNFunctionsDefaultAttributeValues.DefaultPnRTSupportedSendClockFactors)
                {
                    long itemToLong = item;
                    retList.Add(itemToLong);
                }
            }
            
            return retList;
        }

        /// <summary>
        /// Gets the support frame classes based on module or module variant type.	
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns>list of supported frame class</returns>
        internal static List<PnIoFrameClass> GetSuppFrameClasses(IConfigBase interfaceSubmodule)
        {
            List<PnIoFrameClass> suppFrameClasses = new List<PnIoFrameClass>();
            AttributeAccessCode accessCode = new AttributeAccessCode();
            ICompositeAttribute suppFrameClassCompositeAttribute = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                Xdd + NameConstants.PnIoSuppFrameClass + Enumerated, accessCode, null);

            // A failed read gives an empty list instead of a default list.
            if (accessCode.IsOkay)
            {
                foreach (ICompositeAttribute value in suppFrameClassCompositeAttribute.Children)
                {
                    // The enumerated values are parsed by name, ignoring case; a value that
                    // matches no member throws an ArgumentException.
                    PnIoFrameClass pnIoFrameClass = (PnIoFrameClass)Enum.Parse(typeof(PnIoFrameClass), value.Value, true);
                    suppFrameClasses.Add(pnIoFrameClass);
                }
            }
            
            return suppFrameClasses;
        }

        /// <summary>
        /// Checks whether the PN.IO controller/PN.IO supervisor operating mode is active.
        /// </summary>
        /// <param name="interfaceSubmodule">The PN-Interface submodule.</param>
        /// <returns>True if the PN.IO controller/PN.IO supervisor operating mode is active, otherwise false</returns>
        internal static bool IsPnIoControllerOperatingModeActive(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return false;
            }

            PnIoOperatingMode operatingMode = AttributeUtilities.GetOperatingMode(interfaceSubmodule);

            // A supervisor counts as active just like a controller.
            return (operatingMode == PnIoOperatingMode.Controller) || (operatingMode == PnIoOperatingMode.IoSupervisor);
        }

        /// <summary>
        /// Reports whether the interface has both the OB filter and alarm filter attributes and is
        /// not in device mode. The OB filter flag is set out even when the result is false.
        /// </summary>
        internal static bool IsAlarmFilterSupported(IConfigBase interfaceSubmodule, out bool isObFilterActivated)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();

            isObFilterActivated = interfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<bool>(NameConstants.PnIsObFilterActivated, accessCode, true);

            // Projects older than major version 12 store this flag with the opposite meaning, so
            // it is inverted for them.
            if (interfaceSubmodule.ConfigObject.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major < 12)
            {
                isObFilterActivated = !isObFilterActivated;
            }

            if (!accessCode.IsOkay)
            {
                return false;
            }
            else
            {
                // Only the presence of the alarm filter attribute matters here; its value is
                // discarded.
                interfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>(NameConstants.PnAlarmFilter, accessCode.GetNew(), 0u);
                if (!accessCode.IsOkay)
                {
                    return false;
                }
            }

            //Supported only on Controller
            if (AttributeUtilities.GetOperatingMode(interfaceSubmodule) == PnIoOperatingMode.Device)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the address mapping number by parent module and indicate whether VirtualSubmodule is virtual DAP.
        /// </summary>
        /// <param name="virtualSubmodule">The virtual submodule.</param>
        /// <param name="useSubslot">if set to <c>true</c> [use subslot].</param>
        /// <returns></returns>
        internal static int GetAddressMappingNumber(this IConfigBase virtualSubmodule, bool useSubslot)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            if (useSubslot)
            {
                // A missing attribute yields 0, which cannot be told apart from a stored 0.
                return virtualSubmodule.AttributeAccess.GetAnyAttribute<int>(NameConstants.PnAddressMappingNumber, accessCode, 0);
            }
            else
            {
                // The cast assumes the parent of a submodule is always a config object.
                return ((IConfigObject)virtualSubmodule.LinkAccess.ParentObject).AttributeAccess.GetAnyAttribute<int>(NameConstants.PnAddressMappingNumber, accessCode, 0);
            }
        }

        internal static int GetAddressMappingNumber(this IConfigBase virtualObject)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            return virtualObject.AttributeAccess.GetAnyAttribute<int>(NameConstants.PnAddressMappingNumber, accessCode, 0);
        }

        /// <summary>
        /// Gets the PNIDeviceUseSubslot Attribute from Interface Submodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The Interface Submodule</param>
        /// <returns>returns the value of the PNIDeviceUseSubslot Attribute from Interface Submodule if okay else default value</returns>
        internal static bool GetIDeviceUseSubslot(this IConfigBase interfaceSubmodule)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // A missing attribute is read as true, so subslot use is the default.
            return interfaceSubmodule.AttributeAccess.GetAnyAttribute(NameConstants.PnIDeviceUseSubslot, accessCode, true);
        }        

        /// <summary>
        /// The station numbers of the IO device connector: its array attribute "PnStationNumbers" (which the IO controller
        /// gives); null when it has none.
        /// </summary>
        internal static IArrayAccess<int> GetPnStationNumbers(this IConfigObject ioDevice)
        {
            return ioDevice.AttributeAccess.GetArrayAttribute<int>("PnStationNumbers", new AttributeAccessCode(), null);
        }

        /// <summary>
        /// Gets the string value for composite attribute from mdd.
        /// </summary>
        /// <param name="configObject">The configuration object.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="input">The input value.</param>
        /// <returns>returns string value or empty string</returns>
        internal static string GetCompositeAttributeStringFromMDD(IConfigBase configObject, string attributeName, uint input)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            ILeanConfigObject leanConfigObject = configObject as ILeanConfigObject;
            // Lean objects are read through their lean access path; both paths use the same
            // attribute name format.
            ICompositeAttribute compositeAttribute = leanConfigObject == null ? configObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Xdd:{0}/Enumerated", attributeName), accessCode, null)
                                                                               : leanConfigObject.GetAttributeLean<ICompositeAttribute>(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Xdd:{0}/Enumerated", attributeName), accessCode, null);

            if (accessCode.IsOkay)
            {
                return PnAttributeUtility.GetCompositeAttributeStringFromMDD(compositeAttribute, input);
            }
            return string.Empty;
        }

        #region PnIrtMrpdRedundancyLevel
        /// <summary>
        /// Get redundancy level list of all devices of the interface
        /// </summary>
        /// <param name="coreInterfaceSubmodule"></param>
        /// <returns></returns>
        internal static System.Collections.Generic.List<uint> GetDeviceRedundancyLevelsOfInterface(IConfigBase coreInterfaceSubmodule)
        {
            if (coreInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("coreInterfaceSubmodule");
            }
            var retList = new System.Collections.Generic.List<uint>();

            var iDeviceList = PnNavigationUtility.GetDeviceObjectsOfInterfaceSubmodule(coreInterfaceSubmodule);

            // This early exit only skips the loop; the loop alone would also return an empty list.
            if (iDeviceList.Count == 0)
            {
                return retList;
            }

            AttributeAccessCode accessCode = new AttributeAccessCode();
            foreach (var iDevice in iDeviceList)
            {
                // Devices whose attribute cannot be read are skipped, so the list can be shorter
                // than the device list.
                var rl = iDevice.AttributeAccess.GetAnyAttribute<uint>(NameConstants.PnIrtMrpdRedundancyLevel, accessCode.GetNew(), 0u);
                if (accessCode.IsOkay)
                {
                    retList.Add(rl);
                }
            }
            return retList;
        }

        /// <summary>
        /// Set redundancy level to all devices of the interface
        /// </summary>
        /// <param name="coreInterfaceSubmodule"></param>
        /// <param name="redundancyLevel"></param>
        internal static void SetAllDeviceRedundancyLevelsOfInterface(IConfigObject coreInterfaceSubmodule, uint redundancyLevel)
        {
            if (coreInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("coreInterfaceSubmodule");
            }

            var iDeviceList = PnNavigationUtility.GetDeviceObjectsOfInterfaceSubmodule(coreInterfaceSubmodule);

            if (iDeviceList.Count == 0)
            {
                return;
            }

            foreach (var iDevice in iDeviceList)
            {
                iDevice.AttributeAccess.SetAnyAttribute<uint>(NameConstants.PnIrtMrpdRedundancyLevel, redundancyLevel);
            }
        }

        /// <summary>
        /// Set redundancy level to device
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <param name="redundancyLevel"></param>
        /// <param name="frameData">frameData is used for identify different devices</param>
        internal static void SetRedundancyLevelOfRelatedDevice(IConfigObject interfaceSubmodule, uint redundancyLevel, IPnFrameData frameData)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            if (frameData == null)
            {
                throw new ArgumentNullException("frameData");
            }

            var iDeviceList = PnNavigationUtility.GetDeviceObjectsOfInterfaceSubmodule(interfaceSubmodule);

            if (iDeviceList.Count == 0)
            {
                return;
            }

            // With several devices, the one to update is found by matching its stored frame data
            // identifier against the hash code of frameData. Every device that matches is updated.
            if (iDeviceList.Count > 1)
            {
                bool isDeviceFound = false;

                foreach (var iDevice in iDeviceList)
                {
                    if (iDevice.AttributeAccess.GetAnyAttribute<int>(NameConstants.PnFrameDataIdentifier, new AttributeAccessCode(), 0) == frameData.GetHashCode())
                    {
                        iDevice.AttributeAccess.SetAnyAttribute<uint>(NameConstants.PnIrtMrpdRedundancyLevel, redundancyLevel);
                        isDeviceFound = true;
                    }
                }

                // If no identifier matches, the level goes to one device picked by
                // GetNotEsObjectOnlyConnector, the same choice as in the single device case.
                if (!isDeviceFound)
                {
                    var device = iDeviceList.GetNotEsObjectOnlyConnector();
                    device?.AttributeAccess.SetAnyAttribute<uint>(NameConstants.PnIrtMrpdRedundancyLevel, redundancyLevel);
                }
            }
            else
            {
                var device = iDeviceList.GetNotEsObjectOnlyConnector();
                device?.AttributeAccess.SetAnyAttribute<uint>(NameConstants.PnIrtMrpdRedundancyLevel, redundancyLevel);
            }
            return;
        }

        #endregion
        //Summary tooltip having invalid Value for Hex strings for "PnIoSuppFrameClass" attribute.
        //Debranded enumeration into string based on device handling and displayed it in tooltip.
        private static string GetCompositeAttributeStringFromMDD(ICompositeAttribute compositeAttribute, uint inputValue)
        {
            foreach (ICompositeAttribute item in compositeAttribute.Children)
            {
                if((item as ITypeAttributeInfo).GetValueAsInt32(out int number) && number == inputValue)
                {
                    ICompositeAttribute attribute = item.Children.ElementAtOrDefault(1);
                    if (attribute != null && (attribute as ITypeAttributeInfo).GetValueAsString(out string attrValue))
                    {
                        return attrValue;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks whether device object (submodule of IO-Device Module) supports "Combined Object".
        /// </summary>
        /// <param name="interfaceSubmoduleOfIODevice">Interface submodule of I/O device module</param>
        /// <returns></returns>
        public static bool IsCombinedObjectSupportedForIOD(IConfigObject interfaceSubmoduleOfIODevice)
        {
            if (interfaceSubmoduleOfIODevice == null) { return false; }

            AttributeAccessCode accessCode = new AttributeAccessCode();
            bool combinedObjectSupported = interfaceSubmoduleOfIODevice.AttributeAccess.GetAnyAttribute<bool>(NameConstants.PnIoPdevCombinedObjectSupported, accessCode, false);

            // Both sides must support combined objects. The device flag is checked first and only
            // the first connected controller is consulted. With no controller, the device flag
            // alone decides.
            if (!combinedObjectSupported) { return false; }

            var connectedController = interfaceSubmoduleOfIODevice.GetControllerInterfacesOfDeviceInterface().FirstOrDefault();
            if (connectedController != null)
            {
                combinedObjectSupported &= connectedController.AttributeAccess.GetAnyAttribute<bool>(NameConstants.PnIoControllerPdevCombinedObjectSupported, accessCode.GetNew(), false);
            }

            return combinedObjectSupported;
        }
    }
}
