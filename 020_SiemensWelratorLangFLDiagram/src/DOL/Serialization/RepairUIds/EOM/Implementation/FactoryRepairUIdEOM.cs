/*
 * Factory handed to each NetRepairUIdEOM so that the elements a net creates are the UId-repair
 * variants: each override returns a new ReferenceRepairUIdEOM, PartRepairUIdEOM,
 * CallPartRepairUIdEOM, InstructionPartRepairUIdEOM or WireRepairUIdEOM for the given net, passing
 * the exchange delegate on unchanged.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.EOM.Implementation
{
    internal class FactoryRepairUIdEOM : FactoryEOM
    {
        /// <summary>
        /// Every override creates a fresh object per call; nothing is cached or shared between
        /// elements.
        /// </summary>
        public override ReferenceBaseEOM GetNewReferenceBase(NetBaseEOM netBase, Func<IExchangeReferenceEOM> createReferenceExchangeToDecorate)
        {
            return new ReferenceRepairUIdEOM(netBase, createReferenceExchangeToDecorate);
        }

        public override PartBaseEOM GetNewPartBase(NetBaseEOM netBase, Func<IExchangePartEOM> createPartExchangeToDecorate)
        {
            return new PartRepairUIdEOM(netBase, createPartExchangeToDecorate);
        }

        public override CallPartBaseEOM GetNewCallPartBase(NetBaseEOM netBase, Func<IExchangeCallPartEOM> createPartExchangeToDecorate)
        {
            return new CallPartRepairUIdEOM(netBase, createPartExchangeToDecorate);
        }

        public override InstructionPartBaseEOM GetNewInstructionPartBase(NetBaseEOM netBase, Func<IExchangeInstructionPartEOM> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartRepairUIdEOM(netBase, createInstructionPartExchangeToDecorate);
        }

        public override WireBaseEOM GetNewWireBase(NetBaseEOM netBase, Func<IExchangeWireEOM> crateWireExchangeToDecorate)
        {
            return new WireRepairUIdEOM(netBase, crateWireExchangeToDecorate);
        }
    }
}
