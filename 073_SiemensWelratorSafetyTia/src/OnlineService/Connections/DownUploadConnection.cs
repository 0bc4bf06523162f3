/*
 * Represents a download/upload failsafe connection bound to an offline CPU, its online device and
 * an existing online connection, with no event provider. It opens itself in the constructor and
 * reports the associated PLC as online only while connected. Its close and dispose overrides are
 * empty, so they release nothing themselves.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using IFailsafeConnection = global::Siemens.Welrator.Safety.Interface.IFailsafeConnection;
using IHFCapableOnlineService = global::Siemens.Welrator.Safety.Interface.IHFCapableOnlineService;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Connections
{
  internal class DownUploadConnection : FailsafeConnectionBase, IDownUploadConnection, IFailsafeConnection, IDisposable
  {
    public DownUploadConnection(
      ICoreObject offlineCpu,
      ICoreObject onlineDevice,
      IConnection connection,
      string fConnectionId,
      IFailsafeObjectFactory fObjectFactory,
      ISynchronizeInvoke synchronizer,
      Func<ICoreObject, IHFCapableOnlineService> onlineService,
      IProxysFactory proxysFactory,
      ICommandProcessor commandProcessor)
      : base(offlineCpu, onlineDevice, connection, fConnectionId, fObjectFactory, synchronizer, onlineService, proxysFactory, (Siemens.Welrator.Safety.Interface.IOnlineEventProvider) null, commandProcessor)
    {
      this.Open();
    }

    public override bool IsAssociatedPlcOnline
    {
      get
      {
        // Follows the current connection state rather than returning a fixed value, unlike
        // CardReaderConnection.
        return this.IsConnected;
      }
    }

    protected override void CloseConnection()
    {
    }

    protected override void DisposeConnection()
    {
    }
  }
}
