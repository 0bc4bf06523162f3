/*
 * Builds the element decorators for a V12 net. References, plain parts, call parts and wires get
 * the stock V12 base classes. Instruction parts get InstrPartMoveTempValuesFromPartToIInstrV12,
 * which is the type the V12 net's UpdateData looks for when it collects and clears template
 * values. The factory holds no state, and each method only forwards the net and the
 * exchange-creating delegate to the new decorator's constructor.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.V12.Impl
{
    internal class FactoryMoveTempValuesFromPartToIInstrV12
        : FactoryV12
    {
        public FactoryMoveTempValuesFromPartToIInstrV12()
        {

        }
      
        /// <summary>
        /// Forwards the delegate unchanged under the name createReferenceExchangeToDecorate; the
        /// factory does not invoke any of these delegates itself.
        /// </summary>
        public override Legacy.Decorator.Base.V12.Impl.ReferenceBaseV12 GetNewReferenceBase(NetBaseV12 netBase, Func<IExchangeReferenceV12> referenceExchangeToDecorate)
        {
            return new Legacy.Decorator.Base.V12.Impl.ReferenceBaseV12(
                netBase: netBase,
                createReferenceExchangeToDecorate: referenceExchangeToDecorate);
        }

        public  override PartBaseV12 GetNewPartBase(NetBaseV12 netBase, Func<IExchangePartV12> createPartExchangeToDecorate)
        {
            return new Legacy.Decorator.Base.V12.Impl.PartBaseV12(
                netBase: netBase,
                createPartExchangeToDecorate: createPartExchangeToDecorate);
        }

        public  override CallPartBaseV12 GetNewCallPartBase(NetBaseV12 netBase, Func<IExchangeCallPartV12> createCallPartExchangeToDecorate)
        {
            return new Legacy.Decorator.Base.V12.Impl.CallPartBaseV12(
                netBase: netBase,
                createCallPartExchangeToDecorate: createCallPartExchangeToDecorate);
        }

        /// <summary>
        /// The only override that departs from the base types. If it returned a plain
        /// InstructionPartBaseV12, the type test in the net's UpdateData would skip the part and
        /// its template values would never be moved or purged.
        /// </summary>
        public  override InstructionPartBaseV12 GetNewInstructionPartBase(NetBaseV12 netBase, Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
        {
            return new InstrPartMoveTempValuesFromPartToIInstrV12(
               netBase: netBase,
               createInstructionPartExchangeToDecorate: createInstructionPartExchangeToDecorate);
        }

        public  override WireBaseV12 GetNewWireBase(NetBaseV12 netBase, Func<IExchangeWireV12> createWireExchangeToDecorate)
        {
            return new Legacy.Decorator.Base.V12.Impl.WireBaseV12(
                netBase: netBase,
                createWireExchangeToDecorate: createWireExchangeToDecorate);
        }
    }
}
