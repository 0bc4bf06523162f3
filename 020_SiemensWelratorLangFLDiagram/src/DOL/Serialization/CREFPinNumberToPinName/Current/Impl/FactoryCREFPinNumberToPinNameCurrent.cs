/*
 * Supplies the element objects for a net in the pin-number-to-pin-name serializer. References,
 * plain parts and instruction parts get the base types unchanged. Call parts and wires get the
 * CREF-specific classes that expose their connections to the algorithm. Each method only
 * constructs and returns a new object from the net and the exchange callback it is given.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Current.Impl
{
    internal
    class FactoryCREFPinNumberToPinNameCurrent : FactoryCurrent
    {
        public
        FactoryCREFPinNumberToPinNameCurrent()
        {
        }

        public
        override
        ReferenceBaseCurrent GetNewReferenceBase(
          NetBaseCurrent netBase
        , Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
        {
            return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
        }

        public
        override
        PartBaseCurrent GetNewPartBase(
            NetBaseCurrent netBase
        , Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            return new PartBaseCurrent(netBase, createPartExchangeToDecorate);
        }

        public
        override
        CallPartBaseCurrent GetNewCallPartBase(
            NetBaseCurrent netBase
        , Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
        {
            // Call parts built here have the type that GetAllCREFs in
            // NetCREFPinNumberToPinNameCurrent picks out for the algorithm.
            return new CallPartCREFPinNumberToPinNameCurrent(netBase, createCallPartExchangeToDecorate);
        }

        public
        override
        InstructionPartBaseCurrent GetNewInstructionPartBase(
        NetBaseCurrent netBase
        , Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartBaseCurrent(netBase, createInstructionPartExchangeToDecorate);
        }

        public
        override
        WireBaseCurrent GetNewWireBase(
        NetBaseCurrent netBase
        , Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            // GetAllWires in NetCREFPinNumberToPinNameCurrent casts every wire of the net to
            // WireCREFPinNumberToPinNameCurrent, so returning any other wire type here would make
            // that cast throw.
            return new WireCREFPinNumberToPinNameCurrent(netBase, crateWireExchangeToDecorate);
        }
    }
}
