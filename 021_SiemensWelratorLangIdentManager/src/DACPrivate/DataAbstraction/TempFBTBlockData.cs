/*
 * A type operand record with no fields of its own.
 */
namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal class TempFBTBlockData : TempTypeOperandData
    {
        /// <summary>
        /// Returns this instance, typed as TempTypeOperandData.
        /// </summary>
        internal TempTypeOperandData TempDataTypeBlockData => this;

        /// <summary>
        /// Only copies the type operand values and the operand layer of the given record.
        /// </summary>
        internal TempFBTBlockData(TempTypeOperandData tempTypeOperandData) :
            base(tempTypeOperandData.Block, tempTypeOperandData.Number, tempTypeOperandData.StructureModified,
                tempTypeOperandData.BlockType, tempTypeOperandData.CreationId, tempTypeOperandData.TypeGuid,
                tempTypeOperandData.VersionGuid, tempTypeOperandData.TrackingGuid, tempTypeOperandData.HasNamespace,
                tempTypeOperandData.TmpOperandData)
        {
        }
    }
}
