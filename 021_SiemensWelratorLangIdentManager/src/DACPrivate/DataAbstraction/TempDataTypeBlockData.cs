/*
 * A data type block record: a type operand record plus interface and data children modification
 * times.
 */
using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal class TempDataTypeBlockData : TempTypeOperandData
    {
        public DateTime InterfaceModified { get; set; }
        public DateTime DataChildrenModified { get; set; }

        internal TempDataTypeBlockData TmpDataTypeBlockData => this;

        /// <summary>
        /// Only InterfaceModified is set here. DataChildrenModified stays default(DateTime) until
        /// it is assigned, and the type operand values come from the source record.
        /// </summary>
        internal TempDataTypeBlockData(DateTime interfaceModified, TempTypeOperandData tempTypeOperandData) :
            base(tempTypeOperandData.Block, tempTypeOperandData.Number, tempTypeOperandData.StructureModified,
                tempTypeOperandData.BlockType, tempTypeOperandData.CreationId, tempTypeOperandData.TypeGuid,
                tempTypeOperandData.VersionGuid, tempTypeOperandData.TrackingGuid, tempTypeOperandData.HasNamespace,
                tempTypeOperandData.TmpOperandData)
        {
            InterfaceModified = interfaceModified;
        }
    }
}
