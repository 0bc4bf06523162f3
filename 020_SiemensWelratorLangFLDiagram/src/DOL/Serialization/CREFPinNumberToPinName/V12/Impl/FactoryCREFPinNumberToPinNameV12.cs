/*
 * Chooses the V12 decorator that is created for each kind of net element in the
 * pin-number-to-pin-name pass. Call parts and wires get the CREF-specific types, while references,
 * plain parts and instruction parts get the unchanged base decorators.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.V12.Impl
{
    #region class FactoryCREFPinNumberToPinNameV12
    internal class FactoryCREFPinNumberToPinNameV12 : FactoryV12
    {
        public FactoryCREFPinNumberToPinNameV12()
        {
        }

        #region FactoryV12
        public override ReferenceBaseV12 GetNewReferenceBase(NetBaseV12 netBase, Func<IExchangeReferenceV12> referenceExchangeToDecorate)
        {
            return new ReferenceBaseV12(netBase, referenceExchangeToDecorate);
        }

        public override PartBaseV12 GetNewPartBase(NetBaseV12 netBase, Func<IExchangePartV12> createPartExchangeToDecorate)
        {
            return new PartBaseV12(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Call parts must come out as CallPartCREFPinNumberToPinNameV12, because the net picks its
        /// call parts for the algorithm by that type and skips any other.
        /// </summary>
        public override CallPartBaseV12 GetNewCallPartBase(NetBaseV12 netBase, Func<IExchangeCallPartV12> createCallPartExchangeToDecorate)
        {
            return new CallPartCREFPinNumberToPinNameV12(netBase, createCallPartExchangeToDecorate);
        }

        public override InstructionPartBaseV12 GetNewInstructionPartBase(NetBaseV12 netBase, Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartBaseV12(netBase, createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// Wires must come out as WireCREFPinNumberToPinNameV12: the net casts each wire to that
        /// type when it runs the algorithm, and a wire of another type would make that cast throw.
        /// </summary>
        public override WireBaseV12 GetNewWireBase(NetBaseV12 netBase, Func<IExchangeWireV12> createWireExchangeToDecorate)
        {
            return new WireCREFPinNumberToPinNameV12(netBase, createWireExchangeToDecorate);
        }
        #endregion
    }
    #endregion
}
