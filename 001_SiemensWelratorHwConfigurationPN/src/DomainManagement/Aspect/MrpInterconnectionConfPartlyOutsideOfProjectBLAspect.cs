/*
 * Exposes the PnMrpInterconnPartlyOutsideProject boolean of one MRP interconnection domain through
 * the get/set handler pair. The adapter argument is never used by either handler.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    internal class MrpInterconnectionConfPartlyOutsideOfProjectBLAspect : IGetSetHandlerBLAspect
    {
        private readonly IConfigObject s_MrpInterconnectionDomain;

        public MrpInterconnectionConfPartlyOutsideOfProjectBLAspect(IConfigObject mrpInterconnectionDomain)
        {
            // The domain is required at construction, so both handlers can use it without a null
            // check.
            s_MrpInterconnectionDomain = mrpInterconnectionDomain ?? throw new ArgumentNullException("mrpInterconnectionDomain");
        }

        public object GetHandler(IPropertyAdapter adapter)
        {
            // False is passed as the fallback value, so a missing attribute reads as false.
            return this.s_MrpInterconnectionDomain.AttributeAccess.GetAnyAttribute<bool>("PnMrpInterconnPartlyOutsideProject", new AttributeAccessCode(), false);
        }

        public void SetHandler(IPropertyAdapter adapter, object propertyValue)
        {
            // A null or non-bool value leaves the attribute unchanged instead of throwing.
            if (propertyValue is bool)
            {
                this.s_MrpInterconnectionDomain.AttributeAccess.SetAnyAttribute("PnMrpInterconnPartlyOutsideProject", (bool)propertyValue);
            }
        }
    }
}
