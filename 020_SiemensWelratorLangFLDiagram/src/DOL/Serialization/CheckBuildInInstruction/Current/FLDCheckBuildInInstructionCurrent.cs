/*
 * Serialization decorator that gives each net a NetCheckBuildInInstructionCurrent, so that
 * instruction parts are checked against the ident manager while their data is updated. The ident
 * manager given here goes to every net it creates, together with the error feedback and a new
 * factory for each net.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckBuildInInstruction.Current
{
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckBuildInInstruction.Current.Impl;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
  using System;

  internal class FLDCheckBuildInInstructionCurrent : FLDBaseCurrent
  {
    private IIdentManager m_IdentManager;

    /// <summary>
    /// A null identManager throws; the other arguments are checked by the base class.
    /// </summary>
    public FLDCheckBuildInInstructionCurrent(IExchangeFLDContentCurrent fldExchangeToDecorate, IErrorFeedback errorFeedback,
      SerializationSzenario szenario, IIdentManager identManager)
      : base(errorFeedback, fldExchangeToDecorate, szenario)
    {
      if (identManager == null)
      {
        throw new ArgumentNullException(nameof(identManager));
      }

      m_IdentManager = identManager;
    }

    /// <summary>
    /// The exchange net is added through the lambda rather than here, leaving the net decorator to
    /// decide when AddNet runs.
    /// </summary>
    protected override NetBaseCurrent GetNewBaseNet()
    {
      return new NetCheckBuildInInstructionCurrent(
        () => FldExchangeToDecorate.AddNet(),
        ErrorFeedback,
        new FactoryCheckBuildInInstructionCurrent(),
        m_IdentManager);
    }
  }
}
