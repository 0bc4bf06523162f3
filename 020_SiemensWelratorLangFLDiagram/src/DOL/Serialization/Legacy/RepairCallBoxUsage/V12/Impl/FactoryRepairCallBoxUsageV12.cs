/*
 * Supplies the decorators for nets that repair call-box usage. References and call parts get the
 * repair-specific types, while parts, instruction parts and wires get the plain V12 base
 * decorators.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.V12.Impl
{
    internal class FactoryRepairCallBoxUsageV12 : FactoryV12
    {
        /// <summary>
        /// Required so that a call part can read an instance ident id from its data-block
        /// reference.
        /// </summary>
        public override ReferenceBaseV12 GetNewReferenceBase(NetBaseV12 netBase, Func<IExchangeReferenceV12> referenceExchangeToDecorate)
        {
            return new ReferenceRepairCallBoxUsageV12(netBase, referenceExchangeToDecorate);
        }

        public override PartBaseV12 GetNewPartBase(NetBaseV12 netBase, Func<IExchangePartV12> createPartExchangeToDecorate)
        {
            return new PartBaseV12(netBase, createPartExchangeToDecorate);
        }

        public override CallPartBaseV12 GetNewCallPartBase(NetBaseV12 netBase, Func<IExchangeCallPartV12> createCallPartExchangeToDecorate)
        {
            // These are the objects NetRepairCallBoxUsageV12 picks out as
            // ICallPartRepairCallBoxUsageAlgo.
            return new CallPartRepairCallBoxUsageV12(netBase, createCallPartExchangeToDecorate);
        }

        public override InstructionPartBaseV12 GetNewInstructionPartBase(NetBaseV12 netBase,
                                               Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartBaseV12(netBase, createInstructionPartExchangeToDecorate);
        }

        public override WireBaseV12 GetNewWireBase(NetBaseV12 netBase, Func<IExchangeWireV12> createWireExchangeToDecorate)
        {
            return new WireBaseV12(netBase, createWireExchangeToDecorate);
        }
    }
}
