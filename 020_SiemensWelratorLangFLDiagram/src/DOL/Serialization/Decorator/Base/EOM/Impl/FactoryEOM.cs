/*
 * Creates the decorator objects for references, parts, call parts, instruction parts and wires,
 * each bound to a net and to a delegate that yields the exchange object it decorates. The part
 * decorators reach it through NetBase.Factory, and every method is virtual, so a subclass can
 * return derived decorators instead.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl
{
    /// <summary>
    /// Specific FactoryEOM
    /// </summary>
    internal class FactoryEOM
    {
        public FactoryEOM()
        {
        }

        /// <summary>
        /// The delegate is passed to the decorator without being invoked here, so the decorated
        /// reference is not created by this call.
        /// </summary>
        public virtual ReferenceBaseEOM GetNewReferenceBase(NetBaseEOM netBase, Func<IExchangeReferenceEOM> createReferenceExchangeToDecorate)
        {
            return new ReferenceBaseEOM(netBase, createReferenceExchangeToDecorate);
        }

        public virtual PartBaseEOM GetNewPartBase(NetBaseEOM netBase, Func<IExchangePartEOM> createPartExchangeToDecorate)
        {
            return new PartBaseEOM(netBase, createPartExchangeToDecorate);
        }

        public virtual CallPartBaseEOM GetNewCallPartBase(NetBaseEOM netBase, Func<IExchangeCallPartEOM> createPartExchangeToDecorate)
        {
            return new CallPartBaseEOM(netBase, createPartExchangeToDecorate);
        }

        public virtual InstructionPartBaseEOM GetNewInstructionPartBase(NetBaseEOM netBase, Func<IExchangeInstructionPartEOM> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartBaseEOM(netBase, createInstructionPartExchangeToDecorate);
        }

        public virtual WireBaseEOM GetNewWireBase(NetBaseEOM netBase, Func<IExchangeWireEOM> crateWireExchangeToDecorate)
        {
            return new WireBaseEOM(netBase, crateWireExchangeToDecorate);
        }
    }
}
