using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareSymbolToText.V14.Impl
{
    /// <summary>
    /// Factory to create the V14 decorator objects that map comparison symbols to text.
    /// </summary>
    internal class FactoryCompareSymbolToTextV14 : FactoryV14
    {
        /// <summary>
        /// creates and returns a new ReferenceDecorator instance
        /// </summary>
        /// <param name="netBase">the preceding NetDecorator</param>
        /// <param name="createReferenceExchangeToDecorate">a delegate pointing to a method creating and returning the Exchange object</param>
        /// <returns>the new ReferenceDecorator instance</returns>
        public override ReferenceBaseV14 GetNewReferenceBase(NetBaseV14 netBase,
            Func<IExchangeReferenceV14> createReferenceExchangeToDecorate)
        {
            // References need no symbol mapping, so the plain base decorator is returned and
            // reference data passes through unchanged.
            return new ReferenceBaseV14(netBase,
                createReferenceExchangeToDecorate);
        }

        /// <summary>
        /// creates and returns a new PartDecorator instance
        /// </summary>
        /// <param name="netBase">the preceding NetDecorator</param>
        /// <param name="createPartExchangeToDecorate">a delegate pointing to a method creating and returning the Exchange object</param>
        /// <returns>the new PartDecorator instance</returns>
        public override PartBaseV14 GetNewPartBase(NetBaseV14 netBase,
            Func<IExchangePartV14> createPartExchangeToDecorate)
        {
            // This is the only decorator this factory swaps in. Switch box operations live on
            // parts, so only parts need the symbol-to-text replacement.
            return new PartCompareSymbolToTextV14(netBase,
                createPartExchangeToDecorate);
        }

        /// <summary>
        /// creates and returns a new CallPartDecorator instance
        /// </summary>
        /// <param name="netBase">the preceding NetDecorator</param>
        /// <param name="createCallPartExchangeToDecorate">a delegate pointing to a method creating and returning the Exchange object</param>
        /// <returns>the new CallPartDecorator instance</returns>
        public override CallPartBaseV14 GetNewCallPartBase(NetBaseV14 netBase,
            Func<IExchangeCallPartV14> createCallPartExchangeToDecorate)
        {
            // Call parts keep the base behaviour. Their template operations are not rewritten by
            // this factory.
            return new CallPartBaseV14(netBase,
                createCallPartExchangeToDecorate);
        }

        /// <summary>
        /// creates and returns a new InstructionPartDecorator instance
        /// </summary>
        /// <param name="netBase">the preceding NetDecorator</param>
        /// <param name="createInstructionPartExchangeToDecorate">a delegate pointing to a method creating and returning the Exchange object</param>
        /// <returns>the new InstructionPartDecorator instance</returns>
        public override InstructionPartBaseV14 GetNewInstructionPartBase(NetBaseV14 netBase,
            Func<IExchangeInstructionPartV14> createInstructionPartExchangeToDecorate)
        {
            // Instruction parts keep the base behaviour. Only the generic part decorator checks
            // for the switch gate.
            return new InstructionPartBaseV14(netBase,
                createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// creates and returns a new WireDecorator instance
        /// </summary>
        /// <param name="netBase">the preceding NetDecorator</param>
        /// <param name="crateWireExchangeToDecorate">a delegate pointing to a method creating and returning the Exchange object</param>
        /// <returns>the new WireDecorator instance</returns>
        public override WireBaseV14 GetNewWireBase(NetBaseV14 netBase,
            Func<IExchangeWireV14> crateWireExchangeToDecorate)
        {
            // Wires carry no template operations, so the base decorator is enough.
            return new WireBaseV14(netBase,
                crateWireExchangeToDecorate);
        }
    }
}
