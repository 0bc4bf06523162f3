/*
 * A net that the FLG reader fills through IExchangeNetForFLG. Each Add method obtains an FLG
 * decorator, usually from the net's factory, and gives it a lambda that calls the matching Add on
 * the decorated current-format net. It then records the decorator in the base class's Labels,
 * Parts, References or Wires collection and returns it so the reader can fill in its details. The
 * factory passed to the constructor must produce the FromFLG types, because every factory result
 * is cast to one of them.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using System;

#nullable disable
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.FromFLG.Impl
{
  internal class NetFromFLG : NetBaseCurrent, IExchangeNetForFLG
  {
    public NetFromFLG(
      Func<IExchangeNetCurrent> createExchangeToDecorateForFLD,
      FactoryCurrent factory,
      IErrorFeedback errorFeedback)
      : base(createExchangeToDecorateForFLD, errorFeedback, factory)
    {
    }

    IExchangeReferenceForFLG IExchangeNetForFLG.AddLabel()
    {
      // Labels are references but go into Labels, not References. The cast throws
      // InvalidCastException if the factory returns anything other than ReferenceFromFLG.
      ReferenceFromFLG referenceBase = (ReferenceFromFLG) this.Factory.GetNewReferenceBase(this, (Func<IExchangeReferenceCurrent>) (() => this.NetExchangeToDecorate.AddLabel()));
      ((NetBaseCurrent) this).Labels.Add(referenceBase);
      return (IExchangeReferenceForFLG) referenceBase;
    }

    IExchangePartForFLG IExchangeNetForFLG.AddPart()
    {
      PartFromFLG partBase = (PartFromFLG) this.Factory.GetNewPartBase(this, (Func<IExchangePartCurrent>) (() => this.NetExchangeToDecorate.AddPart()));
      ((NetBaseCurrent) this).Parts.Add(partBase);
      return (IExchangePartForFLG) partBase;
    }

    IExchangeCallPartForFLG IExchangeNetForFLG.AddCallPart()
    {
      // Call parts and instruction parts share the Parts collection with plain parts; only the
      // decorated net is told which kind each one is.
      CallPartFromFLG partBase = (CallPartFromFLG) this.Factory.GetNewCallPartBase(this, (Func<IExchangeCallPartCurrent>) (() => this.NetExchangeToDecorate.AddCallPart()));
      ((NetBaseCurrent) this).Parts.Add(partBase);
      return (IExchangeCallPartForFLG) partBase;
    }

    IExchangeInstructionPartForFLG IExchangeNetForFLG.AddInstructionPart()
    {
      InstructionPartFromFLG partBase = (InstructionPartFromFLG) this.Factory.GetNewInstructionPartBase(this, (Func<IExchangeInstructionPartCurrent>) (() => this.NetExchangeToDecorate.AddInstructionPart()));
      ((NetBaseCurrent) this).Parts.Add(partBase);
      return (IExchangeInstructionPartForFLG) partBase;
    }

    IExchangeReferenceForFLG IExchangeNetForFLG.AddReference()
    {
      ReferenceFromFLG referenceBase = (ReferenceFromFLG) this.Factory.GetNewReferenceBase(this, (Func<IExchangeReferenceCurrent>) (() => this.NetExchangeToDecorate.AddReference()));
      ((NetBaseCurrent) this).References.Add(referenceBase);
      return (IExchangeReferenceForFLG) referenceBase;
    }

    IExchangeWireForFLG IExchangeNetForFLG.AddWire()
    {
      // Wires are constructed here directly, so GetNewWireBase on the factory is not consulted for
      // them.
      WireFromFLG wireBase = new WireFromFLG(this, (Func<IExchangeWireCurrent>) (() => this.NetExchangeToDecorate.AddWire()));
      ((NetBaseCurrent) this).Wires.Add(wireBase);
      return (IExchangeWireForFLG) wireBase;
    }
  }
}
