/*
 * Phase hooks that choose their work by request name during conversion. Two request types create
 * the IO connectors that an interface submodule is missing, update address management for each new
 * connector and then align connector attributes through IODeviceAttributeConverter. The IDevice
 * variant also notifies the shared-IDevice model manager for each submodule. The third request
 * type removes the PnIoIntegratedSharedDeviceCapable attribute, queued by the instance hook, from
 * the head module's config object.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.IODeviceConversion;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager;
using System;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.UpgradePisdCapableDevice
{
    internal static class UpgradePisdCapableDevicePhaseHooks
    {
        public static bool Convert(string requestType, IEnumerable<IConversionRequest> requests)
        {
            // Unknown request types throw ArgumentException instead of returning false.
            switch (requestType)
            {
                case "UpgradeToPisdCapableDevice_CreateMissingConnectors":
                    // Requests without a config object are dropped before any submodule is
                    // handled.
                    return CreateMissingConnectors(requests.Where(a => a.ConfigObject != null).Select(a => a.ConfigObject.ConfigObject));
                case "UpgradeToPisdCapableDevice_CreateMissingConnectorsIDevice":
                    return CreateMissingConnectorsIDevice(requests.Where(a => a.ConfigObject != null).Select(a => a.ConfigObject.ConfigObject));
                case "UpgradeToPisdCapableDevice_FixPnIoIntegratedSharedDeviceCapableFlag":
                    var requestArray = requests.ToArray();
                    // Only the first request's core object is fixed, and an empty batch returns
                    // false.
                    return requestArray.Any() && FixPnIoIntegratedSharedDeviceCapableFlag(requestArray[0].CoreObject);
                default:
                    throw new ArgumentException("Unexpected request type \"" + requestType + "\"");
            }
        }

        private static bool FixPnIoIntegratedSharedDeviceCapableFlag([NotNullWhen(true)] ICoreObject? headmodule)
        {
            if (headmodule == null)
            {
                return false;
            }

            var confidHeadmodule = headmodule.GetConfigObject();
            if (confidHeadmodule == null)
            {
                return false;
            }

            var attributeProperties = ((IConfigObject)confidHeadmodule).AttributeAccess?.GetAttributeProperties("PnIoIntegratedSharedDeviceCapable");
            if (attributeProperties == null)
            {
                return false;
            }

            // A non-persistent attribute is left in place and still counts as success; a failed
            // removal returns false.
            if (attributeProperties.IsPersistent)
            {
                try
                {
                    ((IConfigObject)confidHeadmodule).AttributeAccess.RemoveAttribute("PnIoIntegratedSharedDeviceCapable");
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        private static void SetSlcAttributeValues(ICoreObject interfaceSubmodule)
        {
            //set attribute values for all in Slc
            var attributeConverter = new IODeviceAttributeConverter(
                interfaceSubmodule, new SysRedSynchronizationHelper());
            attributeConverter.ConvertAttributes();
        }

        private static bool CreateMissingConnectors(
            IEnumerable<IConfigBase> interfaceSubmodules)
        {
            foreach (IConfigBase interfaceSubmodule in interfaceSubmodules)
            {
                CreateMissingConnectors(interfaceSubmodule);
            }

            // Returns true unconditionally, whatever each submodule produced.
            return true;
        }

        private static bool CreateMissingConnectorsIDevice(
            IEnumerable<IConfigBase> interfaceSubmodules)
        {
            foreach (IConfigBase interfaceSubmodule in interfaceSubmodules)
            {
                CreateMissingConnectors(interfaceSubmodule);
                // The shared-IDevice model is notified only after the connectors of that submodule
                // exist.
                SharedIDeviceService.ModelManager.OnConvertPhaseHook(DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule));
            }

            return true;
        }

        [ExcludeFromCodeCoverage]
        private static void CreateMissingConnectors(
            IConfigBase interfaceSubmodule)
        {
            var workingContext = interfaceSubmodule.GetWorkingContext();
            var ioDevices = CreateAllNeededIoDevices(interfaceSubmodule, workingContext);

            var collector = workingContext.DlcResolver.Get<IRequestCollector>();
            foreach (var ioDevice in ioDevices)
            {
                // Every connector created by this call gets its address management structure
                // updated through the same collector.
                AddressConvertHelper.UpdateAddressManagementStructure(collector, ioDevice);
            }

            // Attributes are aligned even when no connector was created.
            SetSlcAttributeValues(interfaceSubmodule.CoreObject);
        }

        [ExcludeFromCodeCoverage]
        private static IEnumerable<ICoreObject> CreateAllNeededIoDevices(
            IConfigBase interfaceSubmodule,
            IWorkingContext workingContext)
        {
            // A snapshot of the connectors taken before creation; the new connectors are found
            // afterwards as the difference from it.
            var allConnectorsOld = UpgradePisdCapableDeviceHelper.GetAllConnectors(interfaceSubmodule.CoreObject);

            var ioDeviceManager = workingContext.DlcResolver.Get<IIODeviceManager>();

            var managerContext = new IODeviceManagerContext();
            managerContext.AddParameter(
                IODeviceManagerContextParameter.IsDecentralInterface, true);
            // When the manager reports false, no connector is treated as new, so no address
            // management structure is updated.
            if (ioDeviceManager.EnsureNeededAdditionalIODevicesAreCreated(
                    interfaceSubmodule,
                    managerContext))
            {
                // Except is deferred, so the difference is computed when CreateMissingConnectors
                // enumerates the result.
                return UpgradePisdCapableDeviceHelper.GetAllConnectors(
                    interfaceSubmodule.CoreObject).Except(allConnectorsOld);
            }

            return Enumerable.Empty<ICoreObject>();
        }
    }
}
