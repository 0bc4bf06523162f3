/*
 * A type operand record extended with code block call data: a parameter modification time, an
 * implicit register passing flag and two requested symbol information values. It is the shared
 * base of the FB and CB records. Their constructors copy these four values from an existing
 * instance together with its type operand layer.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.StatementInformation;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal class TempCodeBlockOperandData : TempTypeOperandData
    {
        public DateTime ParameterModified { get; set; }
        public bool ImplicitRegisterPassing { get; set; }
        public ushort SymbolInformationRequested { get; set; }
        public uint SymbolInformationPathRequested { get; set; }

        internal TempCodeBlockOperandData TmpCodeBlockOperandData => this;

        /// <summary>
        /// The nine type operand values are copied from the source, and the source's TmpOperandData
        /// is passed as the operand layer.
        /// </summary>
        internal TempCodeBlockOperandData(DateTime parameterModified, bool implicitRegisterPassing,
                                            ushort symbolInformationRequested, uint symbolInformationPathRequested, TempTypeOperandData tempTypeOperandData)
                : base (tempTypeOperandData.Block, tempTypeOperandData.Number, tempTypeOperandData.StructureModified,
                        tempTypeOperandData.BlockType, tempTypeOperandData.CreationId, tempTypeOperandData.TypeGuid,
                        tempTypeOperandData.VersionGuid, tempTypeOperandData.TrackingGuid, tempTypeOperandData.HasNamespace,
                        tempTypeOperandData.TmpOperandData)
        {
            ParameterModified = parameterModified;
            ImplicitRegisterPassing = implicitRegisterPassing;
            SymbolInformationRequested = symbolInformationRequested;
            SymbolInformationPathRequested = symbolInformationPathRequested;
        }
    }
}
