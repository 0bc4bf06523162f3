/*
 * Net decorator of the automode-check layer, created by FLDCheckAutomode.GetNewBaseNet. It holds
 * the gate check that PartCheckAutomode reads through its NetBase. On UpdateData it runs every
 * part's automode check before the base update.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.CheckAutomode.Implementation
{
  /// <summary>
  /// Representation of a net written as a layer for the feed forward pattern.
  /// </summary>
  internal class NetCheckAutomode: NetBaseCurrent
  {
    private IGateSupportsAutomode m_GateSupportsAutomode;

    #region Constructors
    public NetCheckAutomode(
      Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, 
      FactoryCurrent factory,
      IErrorFeedback errorFeedback,
      IGateSupportsAutomode gateSupportsAutomode)
      :base(createExchangeToDecorateForFLD, errorFeedback, factory)
    {
      if (gateSupportsAutomode == null)
        throw new ArgumentNullException("gateSupportsAutomode");

      m_GateSupportsAutomode = gateSupportsAutomode;
    }

    #endregion //Constructors
    #region Properties
    public IGateSupportsAutomode GateSupportsAutomode
    {
      get { return m_GateSupportsAutomode; }
    }

    #endregion //Properties

    #region Methods
    protected override bool UpdateData()
    {
      bool isValid = true;

      // The non-short-circuit &= makes every part run its check and log its errors, even after an
      // earlier part has failed. For example, results true, false, true with a base result of true
      // give false, and all four steps still run.
      foreach (ICheckAutomode part in Parts)
        isValid &= part.CheckAutomode();

      // The base update runs even when an automode check failed, and its result is combined with
      // theirs.
      isValid &= base.UpdateData();
      return isValid;
    }
    #endregion //Methods
  }
}
