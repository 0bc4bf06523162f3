/*
 * Element factory for the UId-repair nets. Each creation override here returns the repair variant
 * of a reference, plain part, call part, instruction part or wire. Each element is bound to the
 * given net and to the delegate that creates the exchange object it decorates.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Current.Implementation
{
    internal class FactoryRepairUIdCurrent : FactoryCurrent
    {
        public FactoryRepairUIdCurrent()
        {
        }

        public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
        {
            return new ReferenceRepairUIdCurrent(netBase, createReferenceExchangeToDecorate);
        }

        public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            return new PartRepairUIdCurrent(netBase, createPartExchangeToDecorate);
        }

        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
        {
            return new CallPartRepairUIdCurrent(netBase, createPartExchangeToDecorate);
        }

        public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartRepairUIdCurrent(netBase, createInstructionPartExchangeToDecorate);
        }

        public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            // Wires must be built here as repair variants, because NetRepairUIdCurrent casts every
            // wire in the net to IUpdateUIdAlgo when a part or reference UId changes.
            return new WireRepairUIdCurrent(netBase, crateWireExchangeToDecorate);
        }
    }
}
