/*
 * Factory service, registered under a DLC service id, that builds a new TOProxyDOL from the given
 * TO proxy data access object and service provider on each Create call.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Welrator.Tech.MultiInstanceSupport.DAC;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOL;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOLInternal
{
    [DlcServiceId("Siemens.Simatic.Tech.MultiInstanceSupport.DOL.TOProxyDOLFactory")]
    public class TOProxyDOLFactory : ITOProxyDOLFactory
    {
        ///<inheritdoc/>
        ITOProxyDOL ITOProxyDOLFactory.Create(ITOProxyDAC toProxyDac, IServiceProvider serviceProvider) => new TOProxyDOL(toProxyDac, serviceProvider);
    }
}
