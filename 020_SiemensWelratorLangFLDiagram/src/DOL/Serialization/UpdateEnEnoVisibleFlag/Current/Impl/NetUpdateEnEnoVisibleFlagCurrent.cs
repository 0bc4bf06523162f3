/*
 * A net that supports the EN/ENO visibility update. It stores the ident manager and keeps a
 * DOLExternal registration open for the whole base update. It also implements INetworkInfo, so its
 * instructions can reach the ident manager and ask which parameters of a part are wired. That
 * wiring query gathers results from every wire that implements IWireInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current.Impl
{
  internal class NetUpdateEnEnoVisibleFlagCurrent : NetBaseCurrent, INetworkInfo
  {
    private IIdentManager m_IdentManager;


    /// <summary>
    /// Only the ident manager is checked for null here. The remaining arguments go to the base
    /// constructor.
    /// </summary>
    public NetUpdateEnEnoVisibleFlagCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, IErrorFeedback errorFeedback, FactoryCurrent factory, IIdentManager identManager)
      : base(createExchangeToDecorateForFLD, errorFeedback, factory)
    {
      if (identManager == null)
      {
        throw new ArgumentNullException("identManager");
      }
      m_IdentManager = identManager;
    }

    public IIdentManager IdentManager
    {
      get { return m_IdentManager; }
    }

    protected override bool UpdateData()
    {
      // The registration spans the entire base update and is released on return or exception.
      using (IIdentManagerCookie cookie = IdentManager.Register(IdentManagerRegisterMode.DOLExternal))
      {
        return base.UpdateData();
      }
    }

    /// <summary>
    /// Lazy iterator: wires are read when it is enumerated, not when it is called. A null Wires
    /// yields an empty sequence. Names come out wire by wire, and a parameter connected by two
    /// wires appears twice.
    /// </summary>
    public IEnumerable<string> GetConnectedParametersOfPart(int uId)
    {
      if (Wires != null)
      {
        foreach (IWireInfo wire in Wires.Where(a => a is IWireInfo))
        {
          foreach (string connectedParameter in wire.GetConnectedParametersOfPart(uId))
          {
            yield return connectedParameter;
          }
        }
      }
    }
  }
}
