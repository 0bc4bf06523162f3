/*
 * An operand record for an expression that adds a uid and an optional integer constant. The
 * constant stays null when none is passed, and the operand values and ident layer are copied from
 * the source.
 */
namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal sealed class TempExpressionData : TempOperandData
    {
        public int BRIVOBEX_UID { get; set; }
        public int? ConstantValue { get; set; }

        internal TempExpressionData(int brivobexUid, int? constantValue, TempOperandData tmpOperandData) :
            base(tmpOperandData.SwType, tmpOperandData.DataTypeReference, tmpOperandData.BitSize, tmpOperandData.TmpIdentData)
        {
            BRIVOBEX_UID = brivobexUid;
            ConstantValue = constantValue;
        }
    }
}
