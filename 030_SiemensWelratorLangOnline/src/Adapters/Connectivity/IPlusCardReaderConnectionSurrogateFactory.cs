/*
 * Does the same wrapping as the PE factory, but joins the target with an OMS Plus ClientSession
 * into one IConnectionSurrogate.
 */
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
    internal interface IPlusCardReaderConnectionSurrogateFactory
    {
        IConnectionSurrogate Create(ISwControllerTarget target, ClientSession realConnectionObject);
    }
}
