/*
 * Wraps a card reader as a failsafe connection: the base class receives only the card reader
 * object as online target, with no offline CPU, raw connection or event provider, and the
 * constructor opens it straight away. Opening, closing, reconnecting, disposing and reading blocks
 * are all passed to the connection proxy that the base class provides.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Connections
{
  internal class CardReaderConnection : FailsafeConnectionBase, ICardReaderConnection, IFailsafeConnection, IDisposable
  {
    public IEnumerable<IFOnlineBlock> GetBlocksFromCardReader
    {
      get
      {
        return this.FConnectionProxy.GetBlocksFromCardReader;
      }
    }

    public CardReaderConnection(
      ICoreObject cardReader,
      string fConnectionId,
      IFailsafeObjectFactory fObjectFactory,
      ISynchronizeInvoke synchronizer,
      Func<ICoreObject, IHFCapableOnlineService> onlineService,
      IProxysFactory proxysFactory,
      ICommandProcessor commandProcessor)
      : base((ICoreObject) null, cardReader, (Siemens.Automation.OnlineAccess.OnlineInterface.IConnection) null, fConnectionId, fObjectFactory, synchronizer, onlineService, proxysFactory, (IOnlineEventProvider) null, commandProcessor)
    {
      // The connection is opened during construction, before the caller gets the instance.
      this.Open();
    }

    /// <summary>
    /// Always true, so the guard in OpenConnection and CloseConnection depends only on
    /// IsOnlineCpuNotReachable.
    /// </summary>
    public override bool IsAssociatedPlcOnline
    {
      get
      {
        return true;
      }
    }

    protected override void DisposeConnection()
    {
      this.FConnectionProxy.DisposeConnection();
    }

    protected override void OpenConnection()
    {
      // Skips initialization when the target is flagged unreachable, which leaves the proxy
      // uninitialized for this attempt.
      if (!this.IsAssociatedPlcOnline || this.IsOnlineCpuNotReachable)
        return;
      this.FConnectionProxy.InitializeCardReader(this.OnlineControllerTarget);
    }

    protected override void CloseConnection()
    {
      if (!this.IsAssociatedPlcOnline || this.IsOnlineCpuNotReachable)
        return;
      this.FConnectionProxy.CloseConnection();
    }

    /// <summary>
    /// Reconnecting repeats the same guarded initialization against the online target rather than
    /// taking a separate reconnect path.
    /// </summary>
    protected override void TryReConnect()
    {
      this.OpenConnection();
    }
  }
}
