/*
 * Supplies the element decorators for one net in the current format. Instruction parts get the
 * decorator that can receive template values. References, plain parts, call parts and wires get
 * the unchanged base decorators. Every method passes the net and the deferred exchange creator
 * straight through.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.Current.Impl
{
    internal class FactoryCopyTempValuesFromIInstToPartCurrent : FactoryCurrent
    {
        public FactoryCopyTempValuesFromIInstToPartCurrent()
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
        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
        {
            return new CallPartBaseCurrent(netBase , createPartExchangeToDecorate);
        }
        /// <summary>
        /// This is the only override that returns a specialized type. The net's UpdateData picks
        /// parts out by this type, so every other element kind is left untouched by the template
        /// copy.
        /// </summary>
        public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            return new InstrPartCopyTempValuesFromIInstToPartCurrent(netBase, createInstructionPartExchangeToDecorate);
        }
        public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
        }
    }
}
