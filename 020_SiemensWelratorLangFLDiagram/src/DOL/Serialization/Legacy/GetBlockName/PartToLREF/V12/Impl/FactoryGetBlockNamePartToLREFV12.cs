using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName.PartToLREF.V12.Impl
{
    /// <summary>
    /// FactoryGetBlockNamePartToLREF
    /// </summary>
    internal class FactoryGetBlockNamePartToLREFV12 : FactoryV12
    {
        /// <summary>
        /// Create new decorator for reference.
        /// </summary>
        /// <param name="netBase">NetBase</param>
        /// <param name="referenceExchangeToDecorate">reference in FLD</param>
        /// <returns>ReferenceBaseV12</returns>
        public override ReferenceBaseV12 GetNewReferenceBase(NetBaseV12 netBase, Func<IExchangeReferenceV12> referenceExchangeToDecorate)
        {
            // Plain references are enough here. Only parts and instruction parts get block-name
            // decorators.
            return new ReferenceBaseV12(netBase, referenceExchangeToDecorate);
        }

        /// <summary>
        /// Create new decorator for part.
        /// </summary>
        /// <param name="netBase">NetBase</param>
        /// <param name="createPartExchangeToDecorate">part in FLD</param>
        /// <returns>PartGetBlockNamePartToLREFV12</returns>
        public override PartBaseV12 GetNewPartBase(NetBaseV12 netBase, Func<IExchangePartV12> createPartExchangeToDecorate)
        {
            // Plain parts are decorated so that old block-name parts can be found and replaced.
            return new PartGetBlockNamePartToLREFV12(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Create new decorator for callpart.
        /// </summary>
        /// <param name="netBase">NetBase</param>
        /// <param name="createCallPartExchangeToDecorate">callpart in FLD</param>
        /// <returns>CallPartBaseV12</returns>
        public override CallPartBaseV12 GetNewCallPartBase(NetBaseV12 netBase, Func<IExchangeCallPartV12> createCallPartExchangeToDecorate)
        {
            // Call parts are not involved in the block-name replacement, so they keep the base
            // decorator.
            return new CallPartBaseV12(netBase, createCallPartExchangeToDecorate);
        }

        /// <summary>
        /// Create new decorator for instructionpart.
        /// </summary>
        /// <param name="netBase">NetBase</param>
        /// <param name="createInstructionPartExchangeToDecorate">instructionpart in FLD</param>
        /// <returns>InstructionPartGetBlockNamePartToLREFV12</returns>
        public override InstructionPartBaseV12 GetNewInstructionPartBase(NetBaseV12 netBase,
                                                                              Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
        {
            // Instruction parts get a decorator that exposes their data for writing, which the
            // replacement needs.
            return new InstructionPartGetBlockNamePartToLREFV12(netBase, createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// Create new decorator for wire.
        /// </summary>
        /// <param name="netBase">NetBase</param>
        /// <param name="createWireExchangeToDecorate">wire in FLD</param>
        /// <returns>WireBaseV12</returns>
        public override WireBaseV12 GetNewWireBase(NetBaseV12 netBase, Func<IExchangeWireV12> createWireExchangeToDecorate)
        {
            // Wires keep the base decorator.
            return new WireBaseV12(netBase, createWireExchangeToDecorate);
        }


    }

}
