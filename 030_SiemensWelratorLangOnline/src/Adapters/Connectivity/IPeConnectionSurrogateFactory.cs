/*
 * Wraps a raw IConnection together with its controller target into an IConnectionSurrogate, so
 * consumers see only the common surrogate.
 */
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
    internal interface IPeConnectionSurrogateFactory
    {
        IConnectionSurrogate Create(ISwControllerTarget target, IConnection realConnectionObject);
    }
}
