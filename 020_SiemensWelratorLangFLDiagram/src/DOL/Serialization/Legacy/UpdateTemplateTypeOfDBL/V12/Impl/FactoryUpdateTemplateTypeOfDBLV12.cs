using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateTemplateTypeOfDBL.V12.Impl
{
    /// <summary>
    /// Factory could be used to get a new V12 decorator
    /// </summary>
    internal class FactoryUpdateTemplateTypeOfDBLV12 : FactoryV12
    {
        /// <summary>
        /// Get a new reference base.
        /// </summary>
        /// <param name="netBase">The net base.</param>
        /// <param name="createReferenceExchangeToDecorate">The create reference exchange to decorate.</param>
        /// <returns>The new reference base</returns>
        public override ReferenceBaseV12 GetNewReferenceBase(
                                            NetBaseV12 netBase,
                                            Func<IExchangeReferenceV12> createReferenceExchangeToDecorate)
        {
            // References, parts, call parts and wires use the plain base decorators, so they pass
            // through unchanged.
            return new ReferenceBaseV12(netBase, createReferenceExchangeToDecorate);
        }

        /// <summary>
        /// Get a new part base.
        /// </summary>
        /// <param name="netBase">The net base.</param>
        /// <param name="createPartExchangeToDecorate">The create part exchange to decorate.</param>
        /// <returns> The new part base </returns>
        public override PartBaseV12 GetNewPartBase(
                                            NetBaseV12 netBase,
                                            Func<IExchangePartV12> createPartExchangeToDecorate)
        {
            return new PartBaseV12(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Gets the new call part base.
        /// </summary>
        /// <param name="netBase">The net base.</param>
        /// <param name="createCallPartExchangeToDecorate">The create call part exchange to decorate.</param>
        /// <returns> The new call part base </returns>
        public override CallPartBaseV12 GetNewCallPartBase(
                                            NetBaseV12 netBase,
                                            Func<IExchangeCallPartV12> createCallPartExchangeToDecorate)
        {
            return new CallPartBaseV12(netBase, createCallPartExchangeToDecorate);
        }

        /// <summary>
        /// Gets the new instruction part base.
        /// </summary>
        /// <param name="netBase">The net base.</param>
        /// <param name="createInstructionPartExchangeToDecorate">The create instruction part exchange to decorate.</param>
        /// <returns>The new instruction part base</returns>
        public override InstructionPartBaseV12 GetNewInstructionPartBase(
                                            NetBaseV12 netBase,
                                            Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
        {
            // Only instruction parts get the DBL-specific type; the net update acts only on parts
            // of this type.
            return new InstrPartUpdateTemplateTypeOfDBLV12(netBase, createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// Gets the new wire base.
        /// </summary>
        /// <param name="netBase">The net base.</param>
        /// <param name="crateWireExchangeToDecorate">The crate wire exchange to decorate.</param>
        /// <returns> The new wire base</returns>
        public override WireBaseV12 GetNewWireBase(
                                            NetBaseV12 netBase,
                                            Func<IExchangeWireV12> crateWireExchangeToDecorate)
        {
            return new WireBaseV12(netBase, crateWireExchangeToDecorate);
        }
    }
}
