/*
 * Supplies the V14 element decorators for NetUpdateGateNameV14. Plain parts become
 * PartUpdateGateNameV14, which exposes its gate name through IUpdateGateNamePart, and every other
 * element kind gets the unchanged V14 base class. Each method passes the owning net and the
 * function that creates the exchange to decorate straight on to the new object. Only parts are
 * specialized here, so the parts this factory builds are the ones the net's IUpdateGateNamePart
 * filter picks up and renames.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateGateName.V14.Impl
{
    class FactoryUpdateGateNameV14 : FactoryV14
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FactoryUpdateGateNameV14"/> class.
        /// </summary>
        public FactoryUpdateGateNameV14()
        {            
        }

        #endregion constructors

        #region implementing the abstract factory pattern

        /// <summary>
        /// References get the base ReferenceBaseV14, with no gate-name handling attached by this
        /// factory.
        /// </summary>
        public override ReferenceBaseV14 GetNewReferenceBase(
                                                        NetBaseV14                        netBase,
                                                        Func<IExchangeReferenceV14> createReferenceExchangeToDecorate
                                                            )
        {
            return new
                ReferenceBaseV14
                (
                    netBase,
                    createReferenceExchangeToDecorate
                );
        }

        /// <summary>
        /// This is the one override that departs from the base types. Without it, this factory
        /// would hand NetUpdateGateNameV14 no parts implementing IUpdateGateNamePart, and the
        /// gate-name update would find nothing to change.
        /// </summary>
        public override PartBaseV14 GetNewPartBase(
                                                NetBaseV14       netBase,
                                                Func<IExchangePartV14> createPartExchangeToDecorate
                                                  )
        {
            return new
                PartUpdateGateNameV14
                (
                    netBase,
                    createPartExchangeToDecorate
                );
        }

        /// <summary>
        /// Call parts get the base CallPartBaseV14, so this factory adds no gate-name handling to
        /// them.
        /// </summary>
        public override CallPartBaseV14 GetNewCallPartBase(
                                                        NetBaseV14                    netBase,
                                                        Func<IExchangeCallPartV14> createCallPartExchangeToDecorate
                                                          )
        {
            return new
                CallPartBaseV14
                (
                    netBase,
                    createCallPartExchangeToDecorate
                );
        }

        /// <summary>
        /// Instruction parts likewise stay InstructionPartBaseV14.
        /// </summary>
        public override InstructionPartBaseV14 GetNewInstructionPartBase(
                                                    NetBaseV14                  netBase,
                                                    Func<IExchangeInstructionPartV14> createInstructionPartExchangeToDecorate
                                                                        )
        {
            return new InstructionPartBaseV14
                            (
                                netBase,
                                createInstructionPartExchangeToDecorate
                            );
        }

        /// <summary>
        /// Wires stay WireBaseV14; the creation function is forwarded unchanged as for every other
        /// kind.
        /// </summary>
        public override WireBaseV14 GetNewWireBase(
                                                NetBaseV14             netBase,
                                                Func<IExchangeWireV14> crateWireExchangeToDecorate
                                                  )
        {
            return new WireBaseV14
                        (
                            netBase,
                            crateWireExchangeToDecorate
                        );
        }





        #endregion implementing the abstract factory pattern
    }
}
