using System;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes
{
    /// <summary>
    /// 	Utility that allows to get various IDevice attributes such as operating mode from a given coreobject
    /// </summary>
    internal class IDeviceAttributeUtility : IIDeviceAttributeUtility
    {
        /// <summary>
        /// 	Returns List of operating modes supported by given submodule
        /// </summary>
        /// <param name="interfaceSubmodule">Interface Submodule</param>
        /// <returns>IList<PnIoOperatingMode> List of operating modes supported</returns>
        public IList<PnIoOperatingMode> GetPnIoOperatingModesSupported(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new System.ArgumentNullException("interfaceSubmodule");
            }

            // Returns whatever the shared attribute helper reports for the config object; no
            // filtering or ordering is added here.
            return AttributeUtilities.GetPnIoOperatingModesSupported(interfaceSubmodule.GetConfigObject());
        }

        /// <summary>
        /// 	Checks whether PDev is enabled for given interface submodule or not.
        /// </summary>
        /// <param name="interfaceSubmodule">Interface Submodule</param>
        /// <returns>Boolean value telling whether the PDevEnabled attribute is true or not.</returns>
        public bool IsPdevEnabled(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new System.ArgumentNullException("interfaceSubmodule");
            }

            //Check whether PDev is enabled for given coreobject
            bool isPdevEnabled = false;
            AttributeAccessCode attributeAccessResult = new AttributeAccessCode();
            IAttributeAccess configAttributeAccess = interfaceSubmodule.GetConfigObject().AttributeAccess;
            // The default 0 is returned when the attribute is absent, so a missing attribute reads
            // as "not enabled".
            var pdevEnabled = configAttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", attributeAccessResult, (int)0);
            // Both checks are needed: a failed access may still hand back the default, and only
            // the exact value 1 counts as enabled.
            if (attributeAccessResult.IsOkay && pdevEnabled == 1)
            {
                isPdevEnabled = true;
            }

            return isPdevEnabled;
        }

        /// <summary>
        /// 	Checks whether PN Interface is in IO-Device Operating mode.
        /// </summary>
        /// <param name="interfaceSubmodule">Interface Submodule</param>
        /// <returns></returns>
        public bool IsIODeviceOperatingMode(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new System.ArgumentNullException("interfaceSubmodule");
            }

            PnIoOperatingMode operatingMode = AttributeUtilities.GetOperatingMode(interfaceSubmodule.GetConfigObject());
            // IDevice counts as a device mode as well, so an interface that is also a controller
            // in IDevice mode returns true here.
            if (operatingMode == PnIoOperatingMode.IDevice || operatingMode == PnIoOperatingMode.IODevice)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 	Checks whether PN interface is in IDevice operating mode.
        /// </summary>
        /// <param name="interfaceSubmodule">Interface Submodule</param>
        /// <returns></returns>
        public bool IsIDeviceOperatingMode(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new System.ArgumentNullException("interfaceSubmodule");
            }

            // Unlike IsIODeviceOperatingMode, this matches IDevice only, not plain IODevice.
            return AttributeUtilities.GetOperatingMode(interfaceSubmodule.GetConfigObject()) == PnIoOperatingMode.IDevice;
        }

        /// <summary>
        /// 	Checks whether PN Interface is in IO-Controller Operating mode.
        /// </summary>
        /// <param name="interfaceSubmodule">Interface Submodule</param>
        /// <returns></returns>
        public bool IsIOControllerOperatingMode(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new System.ArgumentNullException("interfaceSubmodule");
            }

            return AttributeUtilities.GetOperatingMode(interfaceSubmodule.GetConfigObject()) == PnIoOperatingMode.IOController;
        }

        /// <summary>
        /// 	Get InterfaceNumber of given PN interface.
        /// </summary>
        /// <param name="interfaceSubmodule">Interface Submodule</param>
        /// <returns></returns>
        public int GetInterfaceNumber(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new System.ArgumentNullException("interfaceSubmodule");
            }

            var configAttributeAccess = interfaceSubmodule.GetConfigObject().AttributeAccess;
            // The access result is discarded, so a missing attribute and an interface numbered 0
            // both give 0.
            return configAttributeAccess.GetAnyAttribute("PnInterfaceNumber", new AttributeAccessCode(), (int)0);
        }

        /// <summary>
        /// Reads the SNMP configuration source of the head module; returns 0 when the attribute
        /// cannot be read, because the access code is never checked.
        /// </summary>
        public uint GetSnmpConfigurationSource(ICoreObject headModule)
        {
            if (headModule == null)
            {
                throw new System.ArgumentNullException("headModule");
            }

            var attributeAccessCode = new AttributeAccessCode();
            var configAttributeAccess = headModule.GetConfigObject().AttributeAccess;
            // The uint default fixes the value type; an attribute of another type falls back to 0.
            var result = configAttributeAccess.GetAnyAttribute("SNMPConfigurationSource", attributeAccessCode, (uint)0);
            return result;
        }

        /// <summary>
        /// 	Checks whether PN Security class 1 supported
        /// </summary>
        /// <param name="headModule">headModule</param>
        /// <returns></returns>
        public bool IsSecurityClass1Supported(ICoreObject headModule)
        {
            if (headModule == null)
            {
                throw new System.ArgumentNullException("headModule");
            }

            return IsSupported("PNSecurityClass1Supported", headModule);
        }

        /// <summary>
        /// 	Checks whether PN Security class 1 Sync is supported.
        /// </summary>
        /// <param name="headModule">headModule</param>
        /// <returns></returns>
        public bool IsSecurityClass1SyncSupported(ICoreObject headModule)
        {
            if (headModule == null)
            {
                throw new System.ArgumentNullException("headModule");
            }

            return IsSupported("PnSecurityClass1SyncSupported", headModule);
        }

        /// <summary>
        /// 	Checks whether PN Interface DCPSynchronizeSettings attribute is activated-. Works only for Controllers
        /// </summary>
        /// <param name="interfaceSubmodule">Interface Submodule</param>
        /// <returns></returns>
        public bool IsDCPSynchronizeSettingsActive(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new System.ArgumentNullException("interfaceSubmodule");
            }

            IAttributeAccess configAttributeAccess = interfaceSubmodule.GetConfigObject().AttributeAccess;
            AttributeAccessCode attributeAccessResult = new AttributeAccessCode();

            // The default here is true, so the access code must be checked to keep a missing
            // attribute from reading as active.
            bool result = configAttributeAccess.GetAnyAttribute("DCPSynchronizeSettings", attributeAccessResult, true);

            return attributeAccessResult.IsOkay && result;
        }

        /// <summary>
        /// Reports whether the SNMPEnabled attribute exists and is readable, not what value it
        /// holds; the value itself is ignored.
        /// </summary>
        public bool IsSNMPSupported(ICoreObject controllerModule)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            var configAttributeAccess = controllerModule.GetConfigObject().AttributeAccess;
            // Only the access code matters; reading the attribute is just a way to test that it
            // exists.
            configAttributeAccess.GetAnyAttribute("SNMPEnabled", attributeAccessCode, false);
            return attributeAccessCode.IsOkay;
        }

        /// <summary>
        /// 	Checks whether attribute is supported or not
        /// </summary>
        /// <returns>True - if attribute is supported; otherwise false</returns>
        private bool IsSupported(String attributeName, ICoreObject headModule)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            var configAttributeAccess = headModule.GetConfigObject().AttributeAccess;
            bool result = configAttributeAccess.GetAnyAttribute(attributeName, attributeAccessCode, false);
            // A readable attribute set to false and an attribute that cannot be read both give
            // false.
            if (attributeAccessCode.IsOkay && result)
            {
                return true;
            }

            return false;
        }
    }
}
