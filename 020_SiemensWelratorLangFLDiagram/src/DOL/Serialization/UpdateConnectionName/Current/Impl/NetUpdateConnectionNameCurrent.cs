/*
 * A net that rewrites connection names before the usual data update. When UpdateData runs, it
 * builds an UpdateConnectionNameAlgo from the stored ident manager, gate library, compile-unit id
 * and the net's error feedback. It hands the algorithm the net's parts and wires, cast to the
 * connection-name interfaces. Only then does it run the base update.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Current.Impl
{
  internal class NetUpdateConnectionNameCurrent : NetBaseCurrent
  {
    private IIdentManager m_IdentManager;
    private IFLDGateLib m_GateLib;
    private int m_CompileUnitRefId;

    /// <summary>
    /// Takes the same three dependencies as the FLD decorator. The ident manager and gate library
    /// must not be null.
    /// </summary>
    public NetUpdateConnectionNameCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, IErrorFeedback errorFeedback, FactoryCurrent factory, IIdentManager identManager, IFLDGateLib gateLib, int compileUnitRefId)
      : base(createExchangeToDecorateForFLD, errorFeedback, factory)
    {
      if (identManager == null)
      {
        throw new ArgumentNullException("identManager");
      }
      if (gateLib == null)
      {
        throw new ArgumentNullException("gateLib");
      }
      m_IdentManager = identManager;
      m_GateLib = gateLib;
      m_CompileUnitRefId = compileUnitRefId;

    }

    public IIdentManager IdentManager
    {
      get { return m_IdentManager; }
    }

    /// <summary>
    /// Names are updated before base.UpdateData, so the base step works with the renamed
    /// connections. The base result alone decides the return value.
    /// </summary>
    protected override bool UpdateData()
    {
      UpdateConnectionNameAlgo algo = new UpdateConnectionNameAlgo(m_IdentManager, m_GateLib, m_CompileUnitRefId, ErrorFeedback);
      // If Parts or Wires is null, the algorithm receives null for that list. Cast throws
      // InvalidCastException for any element that does not implement the target interface.
      algo.Update(Parts?.Cast<IUpdateConnectionNameBox>()?.ToList(),
        Wires?.Cast<IUpdateConnectionNameWire>()?.ToList());
      return base.UpdateData();
    }
  }
}
