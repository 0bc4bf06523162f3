/*
 * Binds a string property to the Name attribute of the domain given at construction. The value is
 * read and written directly, with no command or validation in between.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    internal class MrpDomainNameBLAspect : IGetSetHandlerBLAspect
    {
        IConfigBase m_Domain;

        public MrpDomainNameBLAspect(IConfigBase domain)
        {
            m_Domain = domain;
        }

        public object GetHandler(IPropertyAdapter adapter)
        {
            // A missing or unreadable name reads as string.Empty.
            return m_Domain.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);
        }

        public void SetHandler(IPropertyAdapter adapter, object propertyValue)
        {
            // Values that are not strings, null included, are ignored. An empty string is not
            // rejected and is written as it is.
            string name = propertyValue as string;
            if (name != null)
            {
                m_Domain.AttributeAccess.SetAnyAttribute<string>("Name", name);
            }
        }
    }
}
