/*
 * Binds a ConvertiblePair to an instruction generator so that ActionDelegate matches
 * CheckResult.ConvertAction. It emits one statement from the pair and wraps it in a Sequence with
 * no operands to release.
 */
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert.Impl
{
    class ConvertAction
    {
        private readonly IInstructionGenerator m_Generator;
        private readonly ConvertiblePair m_Pair;

        public ConvertAction(ConvertiblePair pair, IInstructionGenerator generator)
        {
            m_Generator = generator;
            m_Pair = pair;
        }

        public ISequence ActionDelegate(IOperand srcOperand, ref IOperand destOperand, ConversionCodeFlag flags,
            IConvertCallback convertCallback)
        {
            // Only the Safe and TranslateAsDoubleWord bits reach the pair, as two booleans.
            // destOperand is passed on by value and is not reassigned.
            IPlusStatement stmt = m_Pair.Generate(m_Generator, srcOperand, destOperand, (flags & ConversionCodeFlag.Safe) != 0, (flags & ConversionCodeFlag.TranslateAsDoubleWord) != 0);
            return new Sequence(new[] { stmt }, Enumerable.Empty<IOperand>());
        }
    }
}
