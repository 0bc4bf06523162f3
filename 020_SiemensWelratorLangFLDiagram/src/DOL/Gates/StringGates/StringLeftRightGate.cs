/*
 * Handles the LEFT and RIGHT string operations on top of the shared binary generation. Only two
 * steps change. The second input, the character count, is always converted to INT. The status
 * calculation is chosen by operator, and receives the output, the string input, the count's type
 * and the count.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.StringGates
{
    internal class StringLeftRightGate : StringBinaryGate
    {
        public StringLeftRightGate(IFLDFamily family, GateTypeInternal type) : base(family, type) { }

        /// <summary>
        /// The string input uses its connection's own target type, while the count is always
        /// converted to INT.
        /// </summary>
        protected override void ImplicitConvertInputs(IFLDPartConnection input1Con, IFLDPartConnection input2Con, ref IIdent in1, ref IIdent in2, IImplicitConvertHelper compilerConvertHelper, Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface.AfterConvertCallback in1ConvertOperand, Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface.AfterConvertCallback in2ConvertOperand)
        {
            compilerConvertHelper.ConvertIfNeeded(input1Con, in1, BlockLogicError.UnsupportedConvert, out in1, false, in1ConvertOperand, true);
            compilerConvertHelper.ConvertIfNeeded(input2Con, in2, TypeClass.T_INT, BlockLogicError.UnsupportedConvert, out in2, false, in2ConvertOperand, true);
        }

        /// <summary>
        /// lenType is the read-back type from the base method: the converted count's type, or the
        /// signed output type when the statement carries more than one type.
        /// </summary>
        protected override Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IDebugOperand CalculateRlo(PlusOperator operation, TypeClass stringType, TypeClass lenType, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand in1Value, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand in2Value, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand outValue, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IPartStatusCalculator statusCalculator)
        {
            switch (operation)
            {
                case PlusOperator.STR_LEFT: return statusCalculator.CalculateStrLeft(stringType, outValue, in1Value, lenType, in2Value);
                case PlusOperator.STR_RIGHT: return statusCalculator.CalculateStrRight(stringType, outValue, in1Value, lenType, in2Value);
                // Any operator other than STR_LEFT and STR_RIGHT stops generation with a
                // PlusGeneratorException.
                default: throw new Welrator.Lang.FLDiagram.DOL.PlusGenerator.PlusGeneratorException(string.Format("Unable to calculate RLO for '{0}'.", operation));
            }
        }
    }
}
