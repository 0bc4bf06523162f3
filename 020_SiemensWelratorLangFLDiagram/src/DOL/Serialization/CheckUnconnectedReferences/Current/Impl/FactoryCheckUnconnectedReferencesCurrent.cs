/*
 * Builds the decorators for the elements of a net that is checked for unconnected references. Each
 * override returns the plain base decorator for its element kind (reference, part, call part,
 * instruction part, wire), passing the owning net and the creation delegate straight through. No
 * element gets a check of its own, so all reference checks happen at net level, as in
 * NetCheckUnconnectedReferencesCurrent.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using IExchangeCallPartCurrent = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current.IExchangeCallPartCurrent;
using IExchangeInstructionPartCurrent = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current.IExchangeInstructionPartCurrent;
using IExchangeReferenceCurrent = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current.IExchangeReferenceCurrent;
using IExchangeWireCurrent = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current.IExchangeWireCurrent;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedReferences.Current.Impl
{
  internal class FactoryCheckUnconnectedReferencesCurrent : Decorator.Base.Current.Impl.FactoryCurrent
  {
    public FactoryCheckUnconnectedReferencesCurrent()
      : base()
    {
      
    }

    /// <summary>
    /// The delegate is handed on without being called; only the returned decorator can create the
    /// decorated reference exchange.
    /// </summary>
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

    public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
    {
      return new InstructionPartBaseCurrent(netBase, createInstructionPartExchangeToDecorate);
    }

    /// <summary>
    /// Wires built here expose Connections, UId and IsPowerline, which the net-level reference
    /// checks read.
    /// </summary>
    public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
    {
      return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
    }
  }
}
