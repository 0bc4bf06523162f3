/*
 * Holds helper queries used when building SDB data for a PN interface submodule: the vendor ID to
 * report, and two checks on exchange without MMC. Both checks return a nullable bool, and they
 * return null when their conditions do not apply.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies
{
    internal class SdbStrategyHelper : ISdbStartegyHelper
    {
        public ushort GetVendorId(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule is null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            // When PN customization is enabled, the customized vendor ID is used; otherwise
            // PnVendorId is read with 42 as the default. Both int values are cast to ushort, which
            // keeps only the low 16 bits, so 65537 would become 1.
            if (AttributeUtilities.GetPnCustomizeAttributeFromIF(interfaceSubmodule, "PnCustomizationEnabled", "CKPnCustEnab", false))
            {
                return (ushort)AttributeUtilities.GetPnCustomizeAttributeFromIF(interfaceSubmodule, "PnVendorIdCustomized", "CKPnVenIdCust", 0);
            }

            return (ushort)interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnVendorId", new AttributeAccessCode(), 42);
        }

        public bool? IsExchangeWithoutMMCSupportedCp(IConfigObject interfaceSubmodule)
        {
            if (interfaceSubmodule is null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            // PdevCheckCanBeSkipped is called for the container. If the call fails or returns
            // null, isContainerPdev stays false.
            ICoreObject container = interfaceSubmodule.ConfigObject.CoreObject.GetContainer();
            bool isContainerPdev = false;
            IMethodData methodData = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "PdevCheckCanBeSkipped";
            methodData.Arguments["Container"] = container;
            if (interfaceSubmodule.BaseActions.CallMethod(methodData) && methodData.ReturnValue != null)
            {
                isContainerPdev = (bool)methodData.ReturnValue;
            }

            // Returns false only for a CP container that the pdev check did not flag, running as
            // IO device or as controller and device, with a nonzero PnPdevSupportedModel. Every
            // other path returns null, never true.
            if (container != null && container.IsCp() && !isContainerPdev)
            {
                PnIoOperatingMode operatingMode = interfaceSubmodule.GetOperatingMode();
                if (operatingMode == PnIoOperatingMode.IODEVICE || operatingMode == PnIoOperatingMode.IOCONTROLLER_IODEVICE)
                {
                    if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevSupportedModel", new AttributeAccessCode(), 0u) != 0)
                    {
                        return false;
                    }
                }
            }

            return null;
        }

        public bool? IsExchangeWithoutMMCSupportedPorts(IConfigObject interfaceSubmodule, IConfigObject controllerInterfaceSubmodule)
        {
            if (interfaceSubmodule is null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            if (controllerInterfaceSubmodule is null)
            {
                throw new ArgumentNullException("controllerInterfaceSubmodule");
            }

            AttributeAccessCode accessCode = new AttributeAccessCode();
            ICoreObjectCollection portModulesCore = interfaceSubmodule.ConfigObject.CoreObject.GetPortModulesCore();
            // Only the first port that has partner ports decides the result. Ports without
            // partners are skipped, and if no port has partners the result is null.
            if (portModulesCore.Count != 0)
            {
                foreach (ICoreObject item in portModulesCore)
                {
                    ICoreObjectCollection linkedObjects = item.GetLinkedObjects(DeviceItemData.PortToPorts);
                    if (linkedObjects != null && linkedObjects.Count != 0)
                    {
                        uint parametrizationDecentral = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", accessCode, 0u);
                        // False requires PnPdevParametrizationDecentral to be readable and zero,
                        // and the controller's PnPdevSupportedModel to be readable and above zero.
                        // GetNew gives that second read a fresh access code. Any other outcome
                        // returns true.
                        if (accessCode.IsOkay && parametrizationDecentral == 0)
                        {
                            uint supportedModel = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevSupportedModel", accessCode.GetNew(), 0u);
                            if (accessCode.IsOkay && supportedModel > 0)
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                }
            }

            return null;
        }
    }
}
