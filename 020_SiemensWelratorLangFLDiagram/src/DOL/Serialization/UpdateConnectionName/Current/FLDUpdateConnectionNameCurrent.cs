/*
 * Wraps an FLD content exchange so that the nets it hands out update connection names. The
 * constructor checks and stores an ident manager, a gate library and a compile-unit reference id.
 * GetNewBaseNet passes all three, unchanged, into each new NetUpdateConnectionNameCurrent,
 * together with a fresh FactoryUpdateConnectionNameCurrent. That factory makes the net's parts,
 * instructions, call parts and wires.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Current.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Current
{
  internal class FLDUpdateConnectionNameCurrent : FLDBaseCurrent
  {
    private IIdentManager m_IdentManager;
    private IFLDGateLib m_GateLib;
    private int m_CompileUnitRefId;

    public FLDUpdateConnectionNameCurrent(IExchangeFLDContentCurrent fldExchangeToDecorate, IErrorFeedback errorFeedback, SerializationSzenario szenario,
                                             IIdentManager identManager, IFLDGateLib gateLib, int compileUnitRefId)
      : base(errorFeedback, fldExchangeToDecorate, szenario)
    {
      // Both dependencies are checked before any field is assigned, so a failed construction
      // leaves no half-set object.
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

    protected override NetBaseCurrent GetNewBaseNet()
    {
      // AddNet is passed as a delegate rather than called here, so the decorated exchange adds a
      // net only when the new net invokes it. Each net gets its own factory instance.
      return new NetUpdateConnectionNameCurrent(() => FldExchangeToDecorate.AddNet(), this.ErrorFeedback, new FactoryUpdateConnectionNameCurrent(), m_IdentManager, m_GateLib, m_CompileUnitRefId);
    }

  }
}
