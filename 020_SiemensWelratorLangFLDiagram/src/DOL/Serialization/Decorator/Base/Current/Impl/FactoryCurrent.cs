/*
 * Builds the decorator objects for references, parts, call parts, instruction parts and wires.
 * Each new object is bound to the given net and to a delegate that later creates the matching
 * decorated exchange object. Every method is virtual, so a derived factory can hand out subclasses
 * instead. Part decorators reach this factory through NetBase.Factory when they add references.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;

internal class FactoryCurrent
{
	public virtual ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
	{
		return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
	}

	public virtual PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
	{
		return new PartBaseCurrent(netBase, createPartExchangeToDecorate);
	}

	public virtual CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
	{
		return new CallPartBaseCurrent(netBase, createPartExchangeToDecorate);
	}

	public virtual InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
	{
		return new InstructionPartBaseCurrent(netBase, createInstructionPartExchangeToDecorate);
	}

	public virtual WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
	{
		return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
	}
}
