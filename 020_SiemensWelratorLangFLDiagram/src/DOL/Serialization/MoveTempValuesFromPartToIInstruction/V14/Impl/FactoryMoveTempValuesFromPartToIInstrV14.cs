/*
 * Creates the element decorators for a V14 net. It returns the standard V14 base classes for
 * references, parts, call parts and wires, and InstrPartMoveTempValuesFromPartToIInstrV14 for
 * instruction parts, which is the type the V14 net's UpdateData selects when it moves template
 * values. The factory keeps no state, and each method passes the net and the exchange-creating
 * delegate straight to the constructor.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.V14.Impl
{
    internal class FactoryMoveTempValuesFromPartToIInstrV14
        : FactoryV14
    {
        public FactoryMoveTempValuesFromPartToIInstrV14()
        {

        }
      
        public override Decorator.Base.V14.Impl.ReferenceBaseV14 GetNewReferenceBase(Decorator.Base.V14.Impl.NetBaseV14 netBase, Func<IExchangeReferenceV14> createReferenceExchangeToDecorate)
        {
            return new Decorator.Base.V14.Impl.ReferenceBaseV14(
                netBase: netBase,
                createReferenceExchangeToDecorate: createReferenceExchangeToDecorate);
        }

        public  override PartBaseV14 GetNewPartBase(NetBaseV14 netBase, Func<IExchangePartV14> createPartExchangeToDecorate)
        {
            return new Decorator.Base.V14.Impl.PartBaseV14(
                netBase: netBase,
                createPartExchangeToDecorate: createPartExchangeToDecorate);
        }

        /// <summary>
        /// The call-part delegate is forwarded under the constructor parameter name
        /// createPartExchangeToDecorate.
        /// </summary>
        public  override CallPartBaseV14 GetNewCallPartBase(NetBaseV14 netBase, Func<IExchangeCallPartV14> createCallPartExchangeToDecorate)
        {
            return new Decorator.Base.V14.Impl.CallPartBaseV14(
                netBase: netBase,
                createPartExchangeToDecorate: createCallPartExchangeToDecorate);
        }

        /// <summary>
        /// This override is what makes instruction parts visible to the V14 net's type test;
        /// without it their template values would be neither moved nor purged. The delegate is
        /// passed to a constructor parameter typed Func of IExchangePartV14.
        /// </summary>
        public  override InstructionPartBaseV14 GetNewInstructionPartBase(NetBaseV14 netBase, Func<IExchangeInstructionPartV14> createInstructionPartExchangeToDecorate)
        {
            return new InstrPartMoveTempValuesFromPartToIInstrV14(
               netBase: netBase,
               createPartExchangeToDecorate: createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// The delegate is forwarded without being invoked, so no wire exchange is created here.
        /// </summary>
        public  override WireBaseV14 GetNewWireBase(NetBaseV14 netBase, Func<IExchangeWireV14> crateWireExchangeToDecorate)
        {
            return new Decorator.Base.V14.Impl.WireBaseV14(
                netBase: netBase,
                createWireExchangeToDecorate: crateWireExchangeToDecorate);
        }
    }
}
