/*
 * Supplies the element objects used while removing open branches from empty power rails. Each
 * factory method builds the plain current base type for one net, handing it the net and the
 * delegate that creates the exchange object to decorate, so no element kind gets special behavior
 * here.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.RemoveOpenbranch.Impl
{
    internal class FactoryRemoveOpenbranchFromEmptyPowerrail : FactoryCurrent
    {
        public FactoryRemoveOpenbranchFromEmptyPowerrail()
        {
        }
        /// <summary>
        /// Every override follows the same pattern: the delegate is passed on to the constructed
        /// object without being invoked here.
        /// </summary>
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
            return new CallPartBaseCurrent(netBase, createPartExchangeToDecorate);
        }

        public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartBaseCurrent(netBase, createInstructionPartExchangeToDecorate);
        }

        public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
        }
    }
}
