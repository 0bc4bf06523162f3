/*
 * Factory that each pin-name-to-number net uses to build its children. Call parts and wires get
 * the algorithm-aware subclasses, while references, plain parts and instruction parts are built as
 * the unchanged base types. The net's CREF and wire enumerations depend on this, because they only
 * handle objects of the subclass types made here.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.V12.Impl
{
    internal class FactoryCREFPinNameToPinNumberV12 : FactoryV12
    {
        public FactoryCREFPinNameToPinNumberV12()
        {
        }

        public override ReferenceBaseV12 GetNewReferenceBase(NetBaseV12 netBase, Func<IExchangeReferenceV12> referenceExchangeToDecorate)
        {
            return new ReferenceBaseV12(netBase, referenceExchangeToDecorate);
        }

        public override PartBaseV12 GetNewPartBase(NetBaseV12 netBase, Func<IExchangePartV12> createPartExchangeToDecorate)
        {
            return new PartBaseV12(netBase, createPartExchangeToDecorate);
        }

        public override CallPartBaseV12 GetNewCallPartBase(NetBaseV12 netBase, Func<IExchangeCallPartV12> createCallPartExchangeToDecorate)
        {
            return new CallPartCREFPinNameToPinNumberV12(netBase, createCallPartExchangeToDecorate);
        }

        public override InstructionPartBaseV12 GetNewInstructionPartBase(NetBaseV12 netBase, Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartBaseV12(netBase, createInstructionPartExchangeToDecorate);
        }

        public override WireBaseV12 GetNewWireBase(NetBaseV12 netBase, Func<IExchangeWireV12> createWireExchangeToDecorate)
        {
            // NetCREFPinNameToPinNumberV12 casts every wire in Wires to
            // WireCREFPinNameToPinNumberV12, so wires must be created by this override.
            return new WireCREFPinNameToPinNumberV12(netBase, createWireExchangeToDecorate);
        }
    }
}
