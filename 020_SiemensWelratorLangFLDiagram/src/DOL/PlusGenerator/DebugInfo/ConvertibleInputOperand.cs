/*
 * Adapts a convertible operand to input operands by linking through the source operand's input
 * link call and returning the conversion debug info unchanged.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    internal class ConvertibleInputOperand : ConvertibleOperand
    {
        public ConvertibleInputOperand(LanguageElement convertStatusElement, IDebugOperand sourceValue, IPartStatusCalculator m_PartStatusCalculator, IConvertDebugInfoCreator convertDebugInfoCreator) : base(convertStatusElement, sourceValue, m_PartStatusCalculator, convertDebugInfoCreator) { }

        public override void LinkOperandToRealStatement(IRealStatement realStatement)
        {
            // Only a successful link sets the flag, so a failed attempt is retried on the next
            // call.
            if (IsRealStatementLinked)
            {
                return;
            }
            IsRealStatementLinked = SrcOperand.LinkInputOperandToRealStatement(realStatement);
        }

        /// <summary>
        /// Returns the same object it receives.
        /// </summary>
        protected override ConvertDebugInfo FinalizeConvertImpl(ConvertDebugInfo convertDebugInfo)
        {
            return convertDebugInfo;
        }
    }
}
