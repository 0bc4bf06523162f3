/*
 * Factory for the decorators of net elements. References, parts, call parts and wires get the
 * plain base decorators, while instruction parts get InstructionCheckBuildInInstructionCurrent. On
 * data update that class looks up the instruction ident through its owning net's ident manager
 * under a read lock. It logs a part error when the ident is not an instruction or is a temporary
 * built-in instruction, and it requires its net to be a NetCheckBuildInInstructionCurrent.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckBuildInInstruction.Current.Impl
{
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
  using System;

  internal class FactoryCheckBuildInInstructionCurrent : FactoryCurrent
  {
    public FactoryCheckBuildInInstructionCurrent()
    {
    }

    public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
    {
      return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
    }

    public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
    {
      return new PartBaseCurrent(netBase, createPartExchangeToDecorate);
    }

    public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
    {
      return new CallPartBaseCurrent(netBase, createCallPartExchangeToDecorate);
    }

    /// <summary>
    /// The only override here that returns a checking decorator instead of the plain base type.
    /// </summary>
    public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
    {
      return new InstructionCheckBuildInInstructionCurrent(netBase, createInstructionPartExchangeToDecorate);
    }

    public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
    {
      return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
    }
  }

  internal class InstructionCheckBuildInInstructionCurrent : InstructionPartBaseCurrent
  {
    public InstructionCheckBuildInInstructionCurrent(NetBaseCurrent netBase
      , Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
      : base(netBase, createInstructionPartExchangeToDecorate)
    {
    }

    #region Helper

    /// <summary>
    /// The cast throws if the owning net is another NetBaseCurrent type;
    /// FLDCheckBuildInInstructionCurrent pairs this factory with that net type.
    /// </summary>
    private IIdentManager IdentManager
    {
      get
      {
        return ((NetCheckBuildInInstructionCurrent)this.NetBase).IdentManager;
      }
    }
    private Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface.IErrorFeedback ErrorFeedback
    {
      get
      {
        return NetBase.ErrorFeedback;
      }
    }
    #endregion

    /// <summary>
    /// Parts without an InstructionIdentRefId skip the check. A failed check logs an error but
    /// base.UpdateData still runs, and the result is true only if both succeed; for example, a
    /// temporary built-in instruction with a successful base update returns false.
    /// </summary>
    protected override bool UpdateData()
    {
      var success = true;
      if (InstructionData.InstructionIdentRefId != null)
      {
        // The read lock covers only the ident lookup and is released by the using block before the
        // base update.
        using (var x = this.IdentManager.Register(IdentManagerRegisterMode.RLOCK))
        {
          var identInstruction = x.IdentManager.Get(InstructionData.InstructionIdentRefId.Value);
          // A missing ident also fails this test, since `is` is false for null, and is logged as
          // UnhandledValue.
          if (!(identInstruction is IInstructionInternal))
          {
            success = false;
            LogInstructionPartError(Serialization.Feedback.Interface.ErrorKind.UnhandledValue);
          }
          else if (((IInstructionInternal)identInstruction).IsTempBuiltInInstruction)
          {
            LogInstructionPartError(Serialization.Feedback.Interface.ErrorKind.InstructionIdentCanNotBeUsedAtLREF);
            success = false;
          }
        }
      }
      success &= base.UpdateData();
      return success;
    }

    /// <summary>
    /// The logged error carries the part UId and the instruction ident ref id, so the failing part
    /// can be located.
    /// </summary>
    private void LogInstructionPartError(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface.ErrorKind errorKind)
    {
      ErrorFeedback.LogPartError(
          errorKind,
          ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: PartData.UId,
          refId: InstructionData.InstructionIdentRefId));
    }
  }
}
