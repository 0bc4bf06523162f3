/*
 * A data block record: a type operand record plus an interface modification time and three flags,
 * read only, unlinked and non-retain.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.StatementInformation;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal sealed class TempDBBlockData : TempTypeOperandData
    {
        public DateTime InterfaceModified { get; set; }
        public bool ReadOnly { get; set; }
        public bool Unlinked { get; set; }
        public bool NonRetain { get; set; }

        internal TempDBBlockData TmpDBBlockData => this;

        /// <summary>
        /// The type operand values are copied field by field, and the source's TmpOperandData is
        /// passed as the operand layer. The three bools follow the time in read only, unlinked,
        /// non-retain order, so a swap would compile unnoticed.
        /// </summary>
        internal TempDBBlockData(DateTime interfaceModified, bool readOnly, bool unlinked, bool nonRetain, TempTypeOperandData tempTypeOperandData) :
            base(tempTypeOperandData.Block, tempTypeOperandData.Number, tempTypeOperandData.StructureModified,
                tempTypeOperandData.BlockType, tempTypeOperandData.CreationId, tempTypeOperandData.TypeGuid, 
                tempTypeOperandData.VersionGuid, tempTypeOperandData.TrackingGuid, tempTypeOperandData.HasNamespace,
                tempTypeOperandData.TmpOperandData)
        {
            InterfaceModified = interfaceModified;
            ReadOnly = readOnly;
            Unlinked = unlinked;
            NonRetain = nonRetain;
        }
    }
}
