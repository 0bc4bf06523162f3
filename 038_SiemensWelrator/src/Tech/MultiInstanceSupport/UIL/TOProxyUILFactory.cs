/*
 * Factory service, registered under a DLC service id, that wraps the given TOProxyDOL in a new
 * TOProxyUIL on each Create call.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOL;
using Siemens.Welrator.Tech.MultiInstanceSupport.UILPrivate;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.UIL
{
    [DlcServiceId("Siemens.Simatic.Tech.MultiInstanceSupport.UIL.TOProxyUILFactory")]
    public class TOProxyUILFactory : ITOProxyUILFactory
    {
        ///<inheritdoc/>
        ITOProxyUIL ITOProxyUILFactory.Create(ITOProxyDOL toProxyDOL) => new TOProxyUIL(toProxyDOL);
    }
}
