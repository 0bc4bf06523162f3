using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// The property adapters of an MRP domain for the openness interface (as <see cref="SyncDomainEomPropertyAdapterFactory"/>
    /// is for a sync domain): its name, converted name, whether it is the default domain and whether its manager lies
    /// outside the project. Their values come from the domain's business logic aspects.
    /// </summary>
    internal class MrpDomainEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
    {
        private const int s_PrioNumber = 999;

        /// <summary>The MRP domain whose properties are exposed; every adapter binds to it.</summary>
        private readonly IConfigBase m_MrpDomain;

        private IMrpDomainBLAspectContainer m_MrpDomainBLAspectContainer;

        private ISubnetBLAspectContainer m_SubnetBLAspectContainer;

        public MrpDomainEomPropertyAdapterFactory(IConfigBase mrpDomain)
        {
            m_MrpDomain = mrpDomain;
        }

        private IMrpDomainBLAspectContainer MrpDomainBLAspectContainer
        {
            get { return m_MrpDomainBLAspectContainer ?? (m_MrpDomainBLAspectContainer = new MrpDomainBLAspectContainer(m_MrpDomain)); }
        }

        private ISubnetBLAspectContainer SubnetBLAspectContainer
        {
            // The subnet of the domain (DomainData.Subnet); built with null when the domain has none.
            get { return m_SubnetBLAspectContainer ?? (m_SubnetBLAspectContainer = new SubnetBLAspectContainer(m_MrpDomain?.LinkAccess.GetLinkedObject((int)DomainData.Subnet)?.CoreObject)); }
        }

        /// <summary>The names of all property adapters of the factory.</summary>
        public override IList<string> GetAllPropertyAdapterNames()
        {
            return new List<string>
            {
                DomainPropertyAdapterConstants.MrpDomainNameProperty,
                DomainPropertyAdapterConstants.MrpConvertedDomainNameProperty,
                DomainPropertyAdapterConstants.MrpDefaultDomainProperty,
                DomainPropertyAdapterConstants.MrpManagerOutsideOfProjectProperty
            };
        }

        /// <summary>The property adapter of the name; null for a name the factory does not know.</summary>
        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            switch (name)
            {
                case DomainPropertyAdapterConstants.MrpDomainNameProperty:
                    // Name changes go through the subnet's domain name validation before the setter runs.
                    return CreatePropertyAdapter(this, m_MrpDomain, name, typeof(string),
                        MrpDomainBLAspectContainer.MrpDomainNameBLAspect.GetHandler, MrpDomainBLAspectContainer.MrpDomainNameBLAspect.SetHandler,
                        false, s_PrioNumber, false, null, ValidateMrpDomainName);
                case DomainPropertyAdapterConstants.MrpConvertedDomainNameProperty:
                    // No setter: the converted name is read-only.
                    return CreatePropertyAdapter(this, m_MrpDomain, name, typeof(string),
                        MrpDomainBLAspectContainer.MrpDomainConvertedNameBLAspect.GetHandler, (SetPropertyCallback)null, true, s_PrioNumber);
                case DomainPropertyAdapterConstants.MrpDefaultDomainProperty:
                    return CreatePropertyAdapter(this, m_MrpDomain, name, typeof(bool),
                        MrpDomainBLAspectContainer.DefaultDomainHandlerBLAspect.GetHandler, MrpDomainBLAspectContainer.DefaultDomainHandlerBLAspect.SetHandler,
                        false, s_PrioNumber, false, null, SubnetBLAspectContainer.DomainValidatorBLAspect.ValidateIsDefaultDomain);
                case DomainPropertyAdapterConstants.MrpManagerOutsideOfProjectProperty:
                    return CreatePropertyAdapter(this, m_MrpDomain, name, typeof(bool),
                        MrpDomainBLAspectContainer.ManagerOutsideOfProjectBLAspect.GetHandler, MrpDomainBLAspectContainer.ManagerOutsideOfProjectBLAspect.SetHandler,
                        false, s_PrioNumber);
                default:
                    return null;
            }
        }

        private bool ValidateMrpDomainName(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return SubnetBLAspectContainer.DomainValidatorBLAspect.ValidateMrpDomainName(inputValue, typeContext, cultureInfo, errorInfo);
        }
    }
}
