/*
 * Factory used on the FLG reading side so that each element a net creates is the matching
 * FLG-aware decorator. References, plain parts, call parts, instruction parts and wires come back
 * as the corresponding FromFLG classes. Each method only passes along the net and the delegate
 * that produces the underlying current-format exchange object. NetFromFLG and CallPartFromFLG cast
 * these results back to the concrete types, so an override that returns a different class breaks
 * those casts.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.FromFLG.Impl
{
  internal class FactoryFromFLG : FactoryCurrent
  {
    public FactoryFromFLG()
    {
    }

    public override ReferenceBaseCurrent GetNewReferenceBase(
      NetBaseCurrent netBase,
      Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
    {
      return (ReferenceBaseCurrent) new ReferenceFromFLG(netBase, createReferenceExchangeToDecorate);
    }

    public override PartBaseCurrent GetNewPartBase(
      NetBaseCurrent netBase,
      Func<IExchangePartCurrent> createPartExchangeToDecorate)
    {
      return (PartBaseCurrent) new PartFromFLG(netBase, createPartExchangeToDecorate);
    }

    public override CallPartBaseCurrent GetNewCallPartBase(
      NetBaseCurrent netBase,
      Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
    {
      return (CallPartBaseCurrent) new CallPartFromFLG(netBase, createPartExchangeToDecorate);
    }

    public override InstructionPartBaseCurrent GetNewInstructionPartBase(
      NetBaseCurrent netBase,
      Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
    {
      return (InstructionPartBaseCurrent) new InstructionPartFromFLG(netBase, createInstructionPartExchangeToDecorate);
    }

    /// <summary>
    /// NetFromFLG.AddWire constructs WireFromFLG itself instead of calling this method, so this
    /// override only affects other callers of the factory.
    /// </summary>
    public override WireBaseCurrent GetNewWireBase(
      NetBaseCurrent netBase,
      Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
    {
      return (WireBaseCurrent) new WireFromFLG(netBase, crateWireExchangeToDecorate);
    }
  }
}
