using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SortTemplateVariables.Current.Impl
{
    /// <summary>
    /// Factory to create the Current decorator objects that sort template variables.
    /// </summary>
    internal class FactorySortTemplateVariablesCurrent : FactoryCurrent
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
            // References have no template variables, so the base decorator is used.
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
            // Parts get the sorting part decorator.
            return new PartSortTemplateVariablesCurrent(netBase,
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
            // Call parts are sorted without a declared parameter order.
            return new CallPartSortTemplateVariablesCurrent(netBase,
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
            // Instruction parts are sorted by the declared parameter order of their instruction.
            // That decorator casts its net to NetSortTemplateVariablesCurrent.
            return new InstructionPartSortTemplateVariablesCurrent(netBase,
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
            // Wires have no template variables, so the base decorator is used.
            return new WireBaseCurrent(netBase,
                crateWireExchangeToDecorate);
        }
    }
}
