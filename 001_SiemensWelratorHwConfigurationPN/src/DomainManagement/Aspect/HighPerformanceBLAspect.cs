/*
 * Binds a boolean property to the PnIrtSyncDomainExpertMode attribute of the sync domain given at
 * construction. Reads fall back to false, and writes store the incoming value converted to bool.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    internal class HighPerformanceBLAspect : IGetSetHandlerBLAspect
    {
        IConfigObject m_SyncDomain;

        public HighPerformanceBLAspect(IConfigObject syncDomain)
        {
            m_SyncDomain = syncDomain;
        }

        public object GetHandler(IPropertyAdapter adapter)
        {
            // A missing or unreadable attribute reads as false; the access code is new on each
            // call and is not checked.
            return m_SyncDomain.AttributeAccess.GetAnyAttribute<bool>("PnIrtSyncDomainExpertMode", new AttributeAccessCode(), false);
        }

        public void SetHandler(IPropertyAdapter adapter, object propertyValue)
        {
            // Convert.ToBoolean accepts a bool or a convertible value such as "false" as a string,
            // and turns null into false.
            m_SyncDomain.AttributeAccess.SetAnyAttribute<bool>("PnIrtSyncDomainExpertMode", Convert.ToBoolean(propertyValue));
        }
    }
}
