/*
 * An operand record that adds a direct type rid. It copies the operand values and ident layer of
 * an existing operand record.
 */
namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal sealed class TempDirectTypeData : TempOperandData
    {
        internal TempDirectTypeData TmpDirectTypeData => this;

        public uint DirectTypeRId { get; set; }

        internal TempDirectTypeData(uint typeRId, TempOperandData tempOperandData) : base(tempOperandData.SwType, tempOperandData.DataTypeReference, tempOperandData.BitSize, tempOperandData.TmpIdentData)
        {
            DirectTypeRId = typeRId;
        }
    }
}
