// Stands in for the host framework's Siemens.Automation.DomainServices interface ILoadConnection, as the PLC languages name it.
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using System.Collections.Generic;
namespace Siemens.Automation.DomainServices
{
    public interface ILoadConnection
    {
        bool Expired { get; }
        ICoreObject CardReaderSlot { get; }
        ClientSession ClientSession { get; }
        bool ConnectOnlineToLifelistNode { get; }
        IList<string> ConnectionTypes { get; }
        string DefaultConnectionType { get; }
        int ErrorCode { get; }
        int ErrorServiceID { get; }
        ICoreObject LifelistNode { get; }
        ICoreObject OfflineTarget { get; }
        string OfflineTargetName { get; }
        string OnlineName { get; }
        ICoreObject OnlineTarget { get; }
        IConnection GetConnectionOfConnectionType(string connectionType);
        IConnection GetConnectionOfLoadType(string loadType);
        bool ReConnect();
        ReConnectStatus ReConnectInfo { get; }
        LoadConnectionType LoadConnectionType { get; }
        IConnection Connection { get; }
        IOnlineItemAccess OnlineItemAccess { get; }
    }
}
