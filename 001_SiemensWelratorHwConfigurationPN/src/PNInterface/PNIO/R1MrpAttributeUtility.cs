/*
 * Reads MRP and redundancy attributes and names from core objects for the R1 MRP checks. The class
 * holds no state. Every method first rejects a null argument with ArgumentNullException. It then
 * reads one typed attribute through the object's config object attribute access, or takes the name
 * of the object itself or of its linked container.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    internal class R1MrpAttributeUtility : IR1MrpAttributeUtility
    {
        public bool DifferentDomainsSupported(ICoreObject controllerInterface)
        {
            if (controllerInterface == null)
                throw new ArgumentNullException(nameof(controllerInterface));
            // Reads the boolean "PnMrpDifferentDomainsSupported" from the controller interface,
            // passing false as the last argument.
            return controllerInterface.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("PnMrpDifferentDomainsSupported", new AttributeAccessCode(), false);
        }

        public int GetNodeType(ICoreObject node)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));
            // The int result is boxed into an object and checked with a type test, so any non-int
            // value ends in ArgumentException rather than a cast failure.
            object value = node.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("NodeType", new AttributeAccessCode(), 0);
            if (!(value is int))
                throw new ArgumentException("node unable cast to int the given object");
            return (int)value;
        }

        public byte GetPnDomainType(ICoreObject domain)
        {
            if (domain == null)
                throw new ArgumentNullException(nameof(domain));
            return domain.GetConfigObject().AttributeAccess.GetAnyAttribute<byte>("PnDomainType", new AttributeAccessCode(), (byte)0);
        }

        public string GetPnDomainName(ICoreObject domain)
        {
            if (domain == null)
                throw new ArgumentNullException(nameof(domain));
            // The domain name is the object's own name, not an attribute, so it is compared
            // exactly as GetName returns it.
            return domain.GetName();
        }

        public uint GetMRPRole(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            return interfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", new AttributeAccessCode(), 0u);
        }

        public string GetPlcName(ICoreObject controllerInterface)
        {
            if (controllerInterface == null)
                throw new ArgumentNullException(nameof(controllerInterface));
            // The PLC name comes from the object linked through the container relation, not from
            // the interface itself.
            return controllerInterface.GetLinkedObject(BaseDeviceItemData.Container).GetName();
        }

        public bool IsR1Supported(ICoreObject controllerInterfaceSubmodule)
        {
            if (controllerInterfaceSubmodule == null)
                throw new ArgumentNullException(nameof(controllerInterfaceSubmodule));
            // The raw int attribute is reinterpreted as SupportedRedundancy flags. For example, a
            // value with the R1 bit and other bits set still yields true, because HasFlag tests
            // only the R1 bits.
            SupportedRedundancy supportedRedundancyCode = (SupportedRedundancy)controllerInterfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PnioRedConfigSupported", new AttributeAccessCode(), 0);
            return ((Enum)supportedRedundancyCode).HasFlag(SupportedRedundancy.R1);
        }

        public string GetCoreObjectName(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));
            return coreObject.GetName();
        }
    }
}
