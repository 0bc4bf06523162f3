using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareSymbolToText.Current.Impl
{
    /// <summary>
    /// Factory to create the Current decorator objects that map comparison symbols to text.
    /// </summary>
    internal class FactoryCompareSymbolToTextCurrent : FactoryCurrent
    {
        /// <summary>
        /// creates and returns a new ReferenceDecorator instance
        /// </summary>
        /// <param name="netBase">the preceding NetDecorator</param>
        /// <param name="createReferenceExchangeToDecorate">a delegate pointing to a method creating and returning the Exchange object</param>
        /// <returns>the new ReferenceDecorator instance</returns>
        public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase,
            Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
        {
            // References need no symbol mapping, so the plain base decorator is returned.
            return new ReferenceBaseCurrent(netBase,
                createReferenceExchangeToDecorate);
        }

        /// <summary>
        /// creates and returns a new PartDecorator instance
        /// </summary>
        /// <param name="netBase">the preceding NetDecorator</param>
        /// <param name="createPartExchangeToDecorate">a delegate pointing to a method creating and returning the Exchange object</param>
        /// <returns>the new PartDecorator instance</returns>
        public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase,
            Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            // Parts get the symbol-to-text decorator. That decorator casts its net to
            // NetCompareSymbolToTextCurrent, so this factory must only be used with that net type.
            return new PartCompareSymbolToTextCurrent(netBase,
                createPartExchangeToDecorate);
        }

        /// <summary>
        /// creates and returns a new CallPartDecorator instance
        /// </summary>
        /// <param name="netBase">the preceding NetDecorator</param>
        /// <param name="createCallPartExchangeToDecorate">a delegate pointing to a method creating and returning the Exchange object</param>
        /// <returns>the new CallPartDecorator instance</returns>
        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase,
            Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
        {
            // Call parts keep the base behaviour and are not rewritten.
            return new CallPartBaseCurrent(netBase,
                createCallPartExchangeToDecorate);
        }

        /// <summary>
        /// creates and returns a new InstructionPartDecorator instance
        /// </summary>
        /// <param name="netBase">the preceding NetDecorator</param>
        /// <param name="createInstructionPartExchangeToDecorate">a delegate pointing to a method creating and returning the Exchange object</param>
        /// <returns>the new InstructionPartDecorator instance</returns>
        public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase,
            Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            // Instruction parts keep the base behaviour. Only generic parts with the switch gate
            // are mapped.
            return new InstructionPartBaseCurrent(netBase,
                createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// creates and returns a new WireDecorator instance
        /// </summary>
        /// <param name="netBase">the preceding NetDecorator</param>
        /// <param name="crateWireExchangeToDecorate">a delegate pointing to a method creating and returning the Exchange object</param>
        /// <returns>the new WireDecorator instance</returns>
        public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase,
            Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            // Wires carry no template operations, so the base decorator is used.
            return new WireBaseCurrent(netBase,
                crateWireExchangeToDecorate);
        }
    }
}
