/*
 * Supplies the V12 element decorators for one net. Instruction parts get the template-aware
 * decorator. References, plain parts, call parts and wires get the plain V12 base decorators. Each
 * method forwards the net and the deferred exchange creator unchanged.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V12.Impl
{
    internal class FactoryCopyTempValuesFromIInstToPartV12 : FactoryV12
    {
        public FactoryCopyTempValuesFromIInstToPartV12()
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
            return new CallPartBaseV12(netBase, createCallPartExchangeToDecorate);
        }
        /// <summary>
        /// This is the only specialized product. NetCopyTempValuesFromIInstToPartV12 fills template
        /// values only for parts of the type returned here.
        /// </summary>
        public override InstructionPartBaseV12 GetNewInstructionPartBase(NetBaseV12 netBase, Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
        {
            return new InstrPartCopyTempValuesFromIInstToPartV12(netBase, createInstructionPartExchangeToDecorate);
        }
        public override WireBaseV12 GetNewWireBase(NetBaseV12 netBase, Func<IExchangeWireV12> createWireExchangeToDecorate)
        {
            return new WireBaseV12(netBase, createWireExchangeToDecorate);
        }
    }
}
