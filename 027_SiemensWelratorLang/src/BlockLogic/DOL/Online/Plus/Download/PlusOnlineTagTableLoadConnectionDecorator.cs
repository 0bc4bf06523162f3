/*
 * Wraps an existing load connection together with a single target object so it can be passed where
 * a decorated load connection is expected. ClientSession and Connection are read through to the
 * wrapped connection on every access, and DomainServiceLoadConnection hands back the wrapped
 * connection itself. CardReaderSlot and OnlineItemAccess always throw NotSupportedException.
 */
#region Using Directives

using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using System;
#endregion

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
  class PlusOnlineTagTableLoadConnectionDecorator : ILoadConnectionDecorator
  {
    #region Constructors

    /// <summary>
    /// Neither argument is checked, so a null loadConnection only shows up when ClientSession or
    /// Connection is first read.
    /// </summary>
    internal PlusOnlineTagTableLoadConnectionDecorator(ICoreObject onlineTarget, ILoadConnection loadConnection)
    {
      m_OnlineTarget = onlineTarget;
      m_LoadConnection = loadConnection;
    }

    #endregion

    #region Properties

    public ClientSession ClientSession
    {
      get { return m_LoadConnection.ClientSession; }
    }

    public IConnection Connection
    {
      get { return m_LoadConnection.Connection; }
    }

    public ILoadConnection DomainServiceLoadConnection
    {
      get { return m_LoadConnection; }
    }

    public ICoreObject OfflineTarget
    {
      get { return m_OnlineTarget; }
    }

    public ICoreObject OnlineTarget
    {
      get { return m_OnlineTarget; }
    }

    public ICoreObject CardReaderSlot
    {
      get { throw new NotSupportedException(); }
    }

    public IOnlineItemAccess OnlineItemAccess
    {
      get { throw new NotSupportedException(); }
    }
    #endregion

    #region Methods

    /// <summary>
    /// The wrapped connection is disposed only when it implements IDisposable, so disposing the
    /// decorator also disposes the connection it was given.
    /// </summary>
    public void Dispose()
    {
      (m_LoadConnection as IDisposable)?.Dispose();
    }
    #endregion

    #region Member

    private readonly ILoadConnection m_LoadConnection;

    private readonly ICoreObject m_OnlineTarget;

    #endregion
  }
}
