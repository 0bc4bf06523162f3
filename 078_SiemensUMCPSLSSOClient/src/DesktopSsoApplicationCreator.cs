/*
 * Builds DesktopSsoApplication instances. The public Create wires in a new ServiceFactory, and the
 * internal Create accepts any IServiceFactory so callers can supply their own service objects.
 */
using System;
using Siemens.UMC.PSLSSO.Client.Interfaces;
using Siemens.UMC.PSLSSO.Client.Internal.Interfaces;
using Siemens.UMC.PSLSSO.Client.ServiceProvider;

namespace Siemens.UMC.PSLSSO.Client
{
    /// <summary>
    /// Factory class to create the Desktop SSO Application.
    /// </summary>
    public class DesktopSsoApplicationCreator : IDesktopSsoApplicationCreator, IDesktopSsoApplicationCreatorInternal
    {

        IDesktopSsoApplication IDesktopSsoApplicationCreatorInternal.Create(IServiceFactory serviceFactory)
        {
            // Rejects a null factory here, before any application instance is constructed.
            if (serviceFactory == null)
            {
                throw new ArgumentNullException("serviceFactory");
            }

            return new DesktopSsoApplication(serviceFactory);
        }

        IDesktopSsoApplication IDesktopSsoApplicationCreator.Create()
        {
            return new DesktopSsoApplication(new ServiceFactory());
        }
    }
}
