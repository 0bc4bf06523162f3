/*
 * Supplies the net with the elements it is built from. Parts, call parts, instructions and wires
 * come back as the connection-name variants, so the net can later cast them to the update
 * interfaces. References stay plain ReferenceBaseCurrent objects. Each method only forwards the
 * net and the exchange-creating delegate to the matching constructor.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Current.Impl
{
  internal class FactoryUpdateConnectionNameCurrent : FactoryCurrent
  {
    /// <summary>
    /// References need no connection-name data, so the plain base type is returned.
    /// </summary>
    public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
    {
      return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
    }

    public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
    {
      return new PartUpdateConnectionNameCurrent(netBase, createPartExchangeToDecorate);
    }

    public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
    {
      return new CallPartUpdateConnectionNameCurrent(netBase, createCallPartExchangeToDecorate);
    }

    public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
    {
      return new InstructionUpdateConnectionNameCurrent(netBase, createInstructionPartExchangeToDecorate);
    }

    /// <summary>
    /// The delegate is passed on without being invoked. The wire decides when its exchange is
    /// created.
    /// </summary>
    public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
    {
      return new WireUpdateConnectionNameCurrent(netBase, crateWireExchangeToDecorate);
    }
  }
}
