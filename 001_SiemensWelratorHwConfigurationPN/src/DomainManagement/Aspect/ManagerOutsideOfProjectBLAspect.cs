/*
 * Binds a boolean property to the MRP domain's PnMrpManagerOutsideProject attribute. Each accepted
 * change is also recorded through the MRP event logger, together with the project id and the
 * domain's core object id.
 */
using System;

using Siemens.Automation.Basics.DataBinding;

using Siemens.Welrator.HwConfiguration.Basics.Basics;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;

using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.Logging;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    public class ManagerOutsideOfProjectBLAspect : IGetSetHandlerBLAspect
    {
        private readonly IConfigObject s_MrpDomain;

        /// <summary>
        /// The MRP domain is required: a null throws here, not on the first get or set.
        /// </summary>
        public ManagerOutsideOfProjectBLAspect(IConfigObject mrpDomain)
        {
            if (mrpDomain == null)
            {
                throw new ArgumentNullException("mrpDomain");
            }

            s_MrpDomain = mrpDomain;
        }

        public object GetHandler(IPropertyAdapter adapter)
        {
            return s_MrpDomain.AttributeAccess.GetAnyAttribute<bool>("PnMrpManagerOutsideProject", new AttributeAccessCode(), false);
        }

        public void SetHandler(IPropertyAdapter adapter, object propertyValue)
        {
            // Only a boxed bool is accepted. Any other value, null included, is ignored and no log
            // entry is written. The sync domain aspects instead convert their input with
            // Convert.ToBoolean.
            if (propertyValue is bool)
            {
                s_MrpDomain.AttributeAccess.SetAnyAttribute<bool>("PnMrpManagerOutsideProject", (bool)propertyValue);

                // Logging runs after the write, so the entry holds the value just stored, as text
                // from bool.ToString, that is True or False.
                string projectId = MrpEventSource.Logger.GetProjectId(s_MrpDomain.ConfigObject.CoreObject);
                MrpEventSource.Logger.MrpManagerOutsideOfProjectChanged(projectId, s_MrpDomain.ConfigObject.CoreObject.Id.ToString(), propertyValue.ToString());
            }
        }
    }
}
