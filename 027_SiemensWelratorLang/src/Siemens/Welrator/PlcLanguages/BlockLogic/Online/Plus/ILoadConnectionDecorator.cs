/*
 * Exposes the objects a load connection carries in one place: the domain-service ILoadConnection,
 * the offline and online targets, the card reader slot, online item access, the online interface
 * connection and the client session.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus
{
    public interface ILoadConnectionDecorator
    {
        ILoadConnection DomainServiceLoadConnection { get; }

        ICoreObject OfflineTarget { get; }

        ICoreObject OnlineTarget { get; }
        ICoreObject CardReaderSlot { get; }
        IOnlineItemAccess OnlineItemAccess { get; }

        Automation.OnlineAccess.OnlineInterface.IConnection Connection { get; }
        Automation.OMSPlus.Managed.ClientSession ClientSession { get; }
    }
}
