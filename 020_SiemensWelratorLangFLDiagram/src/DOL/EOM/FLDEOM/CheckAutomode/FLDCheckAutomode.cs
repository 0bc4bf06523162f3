using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.CheckAutomode.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.CheckAutomode
{
  /// <summary>
  /// class that is the starting point of decorating for serialization
  /// test if automode is used only for blocks that support automode or is an interface block
  /// calls needed factory method
  /// </summary>
  internal class FLDCheckAutomode : FLDBaseCurrent
  {
    #region Fields
    private IGateSupportsAutomode m_GateSupportsAutomode;
#endregion //Fields

    #region Constructor
    public FLDCheckAutomode(IExchangeFLDContentCurrent fldExchangeToDecorate, IErrorFeedback errorFeedback,
      IGateSupportsAutomode gateSupportsAutomode,
      SerializationSzenario szenario)
      : base(errorFeedback, fldExchangeToDecorate, szenario)
    {
      // Rejected here so a missing checker fails when the decorator is built, not later when each
      // net is checked during saving.
      if (gateSupportsAutomode == null)
        throw new ArgumentNullException("gateSupportsAutomode");

      m_GateSupportsAutomode = gateSupportsAutomode;
    }

    #endregion //Constructor

    protected override NetBaseCurrent GetNewBaseNet()
    {
      // Every net made for this layer gets the automode factory and the same gate checker, so its
      // parts can be checked. The lambda defers AddNet until the base asks for the decorated net.
      return new NetCheckAutomode(() => FldExchangeToDecorate.AddNet(), new FactoryCheckAutomode(),ErrorFeedback,
        m_GateSupportsAutomode);
    }

  }
}
