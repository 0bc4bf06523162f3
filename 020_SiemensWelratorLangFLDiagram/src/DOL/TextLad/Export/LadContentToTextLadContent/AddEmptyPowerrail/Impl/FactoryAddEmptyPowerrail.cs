/*
 * Supplies the element wrappers for the export step that adds an empty powerrail. Each factory
 * method builds the plain base wrapper for a reference, part, call part, instruction part or wire.
 * It passes in the net and the delegate that creates the exchange object to decorate.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.AddEmptyPowerrail.Impl
{
    internal class FactoryAddEmptyPowerrail : FactoryCurrent
    {
        #region constructors
        public FactoryAddEmptyPowerrail() : base()
        {

        }

        #endregion constructors

        #region methods
        /// <summary>
        /// None of these overrides decorates an element, so in this step the elements are wrapped
        /// only by the base types.
        /// </summary>
        public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
        {
            // The delegate is passed on to the wrapper and is not invoked here.
            var result = new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
            return result;
        }

        public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            var result = new PartBaseCurrent(netBase, createPartExchangeToDecorate);
            return result;
        }

        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
        {
            var result = new CallPartBaseCurrent(netBase, createPartExchangeToDecorate);
            return result;
        }

        public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            var result = new InstructionPartBaseCurrent(netBase, createInstructionPartExchangeToDecorate);
            return result;
        }

        /// <summary>
        /// Wires also get the plain base wrapper; this includes the powerline wire that
        /// NetAddEmptyPowerrail adds, which is created through the net's AddWire.
        /// </summary>
        public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            var result = new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
            return result;
        }
        #endregion methods
    }
}
