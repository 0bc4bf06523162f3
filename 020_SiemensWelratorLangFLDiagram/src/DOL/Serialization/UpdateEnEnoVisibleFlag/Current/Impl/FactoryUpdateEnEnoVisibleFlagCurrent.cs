/*
 * Supplies the element decorators that NetUpdateEnEnoVisibleFlagCurrent builds while a net is
 * serialized. Instruction parts and wires get their own UpdateEnEnoVisibleFlag types, while
 * references, plain parts and call parts get the unchanged Current base classes. Each method
 * receives the owning net and a function that creates the exchange object to decorate, and passes
 * both on untouched, so creating the exchange is left to the new object. The factory holds no
 * state of its own.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current.Impl
{
    class FactoryUpdateEnEnoVisibleFlagCurrent : FactoryCurrent
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FactoryUpdateEnEnoVisibleFlagCurrent"/> class.
        /// </summary>
        public FactoryUpdateEnEnoVisibleFlagCurrent()
        {            
        }

        #endregion constructors

        #region implementing the abstract factory pattern

        /// <summary>
        /// References get the base ReferenceBaseCurrent, so this factory attaches no
        /// EN/ENO-specific handling to them.
        /// </summary>
        public override ReferenceBaseCurrent GetNewReferenceBase(
                                                        NetBaseCurrent                        netBase,
                                                        Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate
                                                            )
        {
            return new
                ReferenceBaseCurrent
                (
                    netBase,
                    createReferenceExchangeToDecorate
                );
        }

        /// <summary>
        /// Plain parts keep the base PartBaseCurrent; any per-part handling for this scenario would
        /// have to come from a derived type returned here.
        /// </summary>
        public override PartBaseCurrent GetNewPartBase(
                                                NetBaseCurrent       netBase,
                                                Func<IExchangePartCurrent> createPartExchangeToDecorate
                                                  )
        {
            return new
                PartBaseCurrent
                (
                    netBase,
                    createPartExchangeToDecorate
                );
        }

        /// <summary>
        /// Call parts are likewise left with the base CallPartBaseCurrent.
        /// </summary>
        public override CallPartBaseCurrent GetNewCallPartBase(
                                                        NetBaseCurrent                    netBase,
                                                        Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate
                                                          )
        {
            return new
                CallPartBaseCurrent
                (
                    netBase,
                    createCallPartExchangeToDecorate
                );
        }

        /// <summary>
        /// Instruction parts are one of the two specialized kinds: the net gets an
        /// InstructionUpdateEnEnoVisibleFlagCurrent where the base factory would give an
        /// InstructionPartBaseCurrent, built from the same net and creation function.
        /// </summary>
        public override InstructionPartBaseCurrent GetNewInstructionPartBase(
                                                    NetBaseCurrent                  netBase,
                                                    Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate
                                                                        )
        {
            return new InstructionUpdateEnEnoVisibleFlagCurrent
                            (
                                netBase,
                                createInstructionPartExchangeToDecorate
                            );
        }

        /// <summary>
        /// Wires are the second specialized kind: a WireUpdateEnEnoVisibleFlagCurrent is returned
        /// in place of WireBaseCurrent, and the creation function is forwarded unchanged.
        /// </summary>
        public override WireBaseCurrent GetNewWireBase(
                                                NetBaseCurrent             netBase,
                                                Func<IExchangeWireCurrent> crateWireExchangeToDecorate
                                                  )
        {
            return new WireUpdateEnEnoVisibleFlagCurrent
                        (
                            netBase,
                            crateWireExchangeToDecorate
                        );
        }

        #endregion implementing the abstract factory pattern
    }
}
