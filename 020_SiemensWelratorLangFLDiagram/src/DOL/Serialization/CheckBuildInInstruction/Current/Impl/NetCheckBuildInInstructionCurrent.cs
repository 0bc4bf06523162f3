/*
 * Net decorator that holds the ident manager used by its instruction parts and runs the base net
 * update under an ident manager read lock. The using block releases the lock even if
 * base.UpdateData throws.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckBuildInInstruction.Current.Impl
{
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
  using System;
  internal class NetCheckBuildInInstructionCurrent : NetBaseCurrent
  {
    private IIdentManager m_IdentManager;

    public NetCheckBuildInInstructionCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, IErrorFeedback errorFeedback, FactoryCurrent factory, IIdentManager identManager)
      : base(createExchangeToDecorateForFLD, errorFeedback, factory)
    {
      if (identManager == null)
      {
        throw new ArgumentNullException(nameof(identManager));
      }

      m_IdentManager = identManager;
    }
    /// <summary>
    /// Read by InstructionCheckBuildInInstructionCurrent through a cast of its NetBase.
    /// </summary>
    public IIdentManager IdentManager
    {
      get
      {
        return m_IdentManager;
      }
    }
    protected override bool UpdateData()
    {
      // The registration is held for the whole base update and disposed when it returns.
      using (this.IdentManager.Register(IdentManagerRegisterMode.RLOCK))
      {
        return base.UpdateData();
      }
    }
  }
}
