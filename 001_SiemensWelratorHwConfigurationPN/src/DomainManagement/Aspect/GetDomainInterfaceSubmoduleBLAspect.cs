/*
 * Finds the domain of a given PnDomainType that an interface submodule belongs to. For instance
 * number 0, the interface's Domains links are scanned for the first domain whose PnDomainType
 * matches the type given at construction. For a higher instance number, the instance object from
 * MultipleMrpInterfaceSubmoduleHandler is followed to its linked domain. The two
 * GetMediaRedundancyDomainOfInterface overloads call each other, and fall back to the scan when no
 * instance object is available.
 */
using System;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.HwConfiguration.Basics.Basics;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;

using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;

using Siemens.Welrator.HwConfiguration.Model;

using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    internal class GetDomainInterfaceSubmoduleBLAspect : IDomainInterfaceSubmoduleBLAspect
    {
        IConfigBase m_interfaceSubmodule;
        AttributeValues.PnDomainType m_pnDomainType;
        MultipleMrpInterfaceSubmoduleHandler m_submoduleHandler;

        /// <summary>
        /// The interface is required; the domain type is stored as given and is used by every scan
        /// this object does.
        /// </summary>
        public GetDomainInterfaceSubmoduleBLAspect(IConfigBase interfaceSubmodule, AttributeValues.PnDomainType pnDomainType)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }
            m_interfaceSubmodule = interfaceSubmodule;
            m_pnDomainType = pnDomainType;
            m_submoduleHandler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
        }

        /// <summary>
        /// Example: for instance 2, the handler is asked for the instance object numbered 2 and
        /// that object's domain link is read. Instance 0, or any negative number, goes straight to
        /// the type scan.
        /// </summary>
        public IConfigBase GetMediaRedundancyDomainOfInterface(int instanceNumber = 0)
        {
            if (instanceNumber > 0)
            {
                ICoreObject instanceOfInterface = m_submoduleHandler.GetInstanceOfInterface(instanceNumber);
                // If the handler finds no instance, the other overload gets null and calls back
                // with 0. That call goes to the scan, so the two overloads never loop.
                return GetMediaRedundancyDomainOfInterface(instanceOfInterface);
            }
            return GetDomainOfInterface(m_interfaceSubmodule, m_pnDomainType);
        }

        public IConfigBase GetMediaRedundancyDomainOfInterface(ICoreObject instanceObject)
        {
            IConfigBase result = null;
            if (instanceObject != null)
            {
                // Reads the instance's DomainInstanceToDomain link and turns the core object into
                // a config-level object through the submodule's facade.
                ICoreObject linkedObject = instanceObject.GetLinkedObject(DomainInstanceData.DomainInstanceToDomain, GetLinkedObjectsFlags.CanBeEmpty);
                result = m_interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(linkedObject);
            }
            else
            {
                result = GetMediaRedundancyDomainOfInterface(0);
            }
            return result;
        }

        /// <summary>
        /// Runs the same scan as instance 0 of the MRP lookup. Both use the domain type from the
        /// constructor, so this method name does not limit the result to sync domains.
        /// </summary>
        public IConfigBase GetSyncDomainOfInterface()
        {
            return GetDomainOfInterface(m_interfaceSubmodule, m_pnDomainType);
        }

        private IConfigBase GetDomainOfInterface(IConfigBase interfaceSubmodule, AttributeValues.PnDomainType domainType)
        {
            IConfigObjectCollection domainsInterface = interfaceSubmodule.LinkAccess.GetObjectCollection((int)DeviceItemData.Domains);
            if (domainsInterface != null)
            {
                foreach (IConfigBase domain in domainsInterface)
                {
                    // The attribute is read as a byte with 0 as the fallback, and compared with
                    // the domain type converted to byte. The first match is returned, and any
                    // later domains of the same type are never looked at.
                    if (domain.AttributeAccess.GetAnyAttribute<byte>("PnDomainType", new AttributeAccessCode(), (byte)0) == Convert.ToByte(domainType))
                    {
                        return domain;
                    }
                }
            }
            // Null when the interface has no Domains collection or no domain of the requested
            // type.
            return null;
        }
    }
}
