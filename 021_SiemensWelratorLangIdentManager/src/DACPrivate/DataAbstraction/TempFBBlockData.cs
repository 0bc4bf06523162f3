/*
 * A code block record with an interface modification time, built the same way as the CB record.
 */
using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal sealed class TempFBBlockData : TempCodeBlockOperandData
    {
        public DateTime InterfaceModified { get; set; }

        internal TempFBBlockData TmpFBBlockData => this;

        /// <summary>
        /// The four code block values are copied, and the source's TmpTypeOperandData is passed on.
        /// The base then copies that layer's fields further down.
        /// </summary>
        internal TempFBBlockData(DateTime interfaceModified, TempCodeBlockOperandData tempCodeBlockOperandData) : base(tempCodeBlockOperandData.ParameterModified, tempCodeBlockOperandData.ImplicitRegisterPassing, tempCodeBlockOperandData.SymbolInformationRequested, tempCodeBlockOperandData.SymbolInformationPathRequested, tempCodeBlockOperandData.TmpTypeOperandData)
        {
            InterfaceModified = interfaceModified;
        }
    }
}
