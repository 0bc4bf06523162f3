/*
 * Splits a traced record signal of 8, 16, 32 or 64 bits into one bit signal per bit and gives each
 * bit its own address and name. The entry method clears earlier expansions and then dispatches on
 * the ident's access kind. Simple accesses get bit addresses in the same operand range. Global
 * accesses get bit addresses in the same DBNumber, or empty addresses when symbolic only. For each
 * bit a temporary ident is built through the syntax check's ident factory, its display string or
 * symbol is copied onto the bit signal, and its reference is deleted again at once.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;
using OperandRange = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;

namespace Siemens.TechTrace.Device.Plc.S71500 {

    //////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Provides methods for expanding signals
    /// </summary>
    internal static class SignalExpansionHelper {

        #region Consts

        /// <summary>
        /// Data type name given to every bit signal expanded from a simple access.
        /// </summary>
        private const string s_DataType = "Bit";

        #endregion

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Expands the specified record signal
        /// </summary>
        /// <param name="syntaxCheck">The pl syntax check</param>
        /// <param name="recordSignal">The record signal</param>
        /// <param name="ident">The ident to expand</param>
        /// <returns>True, if the record signal was expanded</returns>
        internal static bool ExpandRecordSignal(IVatSyntaxCheck syntaxCheck, ITraceRecordSignal recordSignal, IIdent ident) {
            ExceptionHelper.ThrowIfNull(syntaxCheck, "syntaxCheck");
            ExceptionHelper.ThrowIfNull(recordSignal, "recordSignal");
            ExceptionHelper.ThrowIfNull(ident, "ident");

            // Expand bool variables
            recordSignal.ClearExpandedRecordSignals();

            // Earlier expansions were already cleared above, so a signal that is not expandable
            // ends up with no bit signals.
            if (!recordSignal.IsExpandable) {
                return false;
            }

            var simpleAccess = ident as ISimpleAccess;
            if (simpleAccess != null) {
                return ExpandRecordSignal(syntaxCheck, recordSignal, simpleAccess);
            }

            var globalAccess = ident as IGlobalAccess;
            if (globalAccess != null) {
                return ExpandRecordSignal(syntaxCheck, recordSignal, globalAccess);
            }

            // Idents that are neither simple nor global accesses are not expanded, and the cleared
            // list stays empty.
            return false;
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Expands the specified record signal
        /// </summary>
        /// <param name="syntaxCheck">The pl syntax check</param>
        /// <param name="recordSignal">The record signal</param>
        /// <param name="simpleAccess">The simple access to expand</param>
        /// <returns>True, if the record signal was expanded</returns>
        private static bool ExpandRecordSignal(IVatSyntaxCheck syntaxCheck, ITraceRecordSignal recordSignal, ISimpleAccess simpleAccess) {
            var range = simpleAccess.Range;
            // Operands in the BitNumber or Constant range are not split into bits.
            if (range == OperandRange.BitNumber || range == OperandRange.Constant) {
                return false;
            }

            if (!IsOperandWidthSupported(recordSignal, simpleAccess.Width)) {
                return false;
            }

            // The format appends a dot and the placeholder to the parent's name; bits whose ident
            // is created below get the ident's symbol string as their name instead.
            var nameFormat = recordSignal.Name + ".{0}";
            if (!recordSignal.ExpandRecordSignals(TraceConfigurationSignalTypeCode.Bit, nameFormat, s_DataType, TraceDisplayFormatPreset.Unsigned)) {
                return false;
            }

            // Index of the last byte covered by the value: with AbsOffset 80 and BitSize 16, (80 +
            // 16) / 8 - 1 = 11.
            var totalByteCount = (simpleAccess.AbsOffset + recordSignal.BitSize) / 8 - 1;
            var iconType = BusinessLogicHelper.GetService<SignalIconType>(recordSignal);
            foreach (var bitSignal in recordSignal.ExpandedRecordSignals) {
                var expandedIdent = syntaxCheck.IdentManager.IdentFactory.CreateSimpleAccess(null, range, CalculateOffsetAddress(totalByteCount, bitSignal), OperandWidth.Width1, simpleAccess.SimAccModifier);
                if (expandedIdent != null) {
                    bitSignal.SetAddressInformation(expandedIdent.AbsDispString, expandedIdent.Type.Name, TraceConfigurationSignalTypeCode.Bit, bitSignal.BitOffset, TraceDisplayFormatPreset.Unsigned, iconType);
                    bitSignal.Name = syntaxCheck.GetSymbolStringForIdent(expandedIdent);

                    // The ident is needed only for its display string and symbol, so its reference
                    // is removed from the ident manager again.
                    syntaxCheck.IdentManager.DeleteReference(expandedIdent.RefId);
                }
            }

            return true;
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Expands the specified record signal
        /// </summary>
        /// <param name="syntaxCheck">The pl syntax check</param>
        /// <param name="recordSignal">The record signal</param>
        /// <param name="globalAccess">The global access to expand</param>
        /// <returns>True, if the record signal was expanded</returns>
        private static bool ExpandRecordSignal(IVatSyntaxCheck syntaxCheck, ITraceRecordSignal recordSignal, IGlobalAccess globalAccess) {
            if (!IsOperandWidthSupported(recordSignal, globalAccess.Width)) {
                return false;
            }

            // Global bits are named by the placeholder with an x prefix, not after the parent
            // signal.
            var nameFormat = "x{0}";
            var softwareType = new OperandSoftwareType(0, OperandType.Bool, OperandType.Bool.ToString());
            if (!recordSignal.ExpandRecordSignals(TraceConfigurationSignalTypeCode.Bit, nameFormat, softwareType.TypeName, TraceDisplayFormatPreset.Unsigned)) {
                return false;
            }

            var iconType = BusinessLogicHelper.GetService<SignalIconType>(recordSignal);
            // A symbolic-only access has no absolute address, so each bit gets an empty address
            // and keeps the data type, type code and display format set by the expansion.
            if (globalAccess.IsSymbolicOnly) {
                foreach (var bitSignal in recordSignal.ExpandedRecordSignals) {
                    bitSignal.SetAddressInformation(string.Empty, bitSignal.DataType, bitSignal.DataTypeCode, bitSignal.BitOffset, bitSignal.DisplayFormatPreset, iconType);
                }
            }
            else {
                var totalByteCount = (globalAccess.AbsOffset + recordSignal.BitSize) / 8 - 1;
                foreach (var bitSignal in recordSignal.ExpandedRecordSignals) {
                    var expandedIdent = syntaxCheck.IdentManager.IdentFactory.CreateGlobalAccess(default(CrossRefLocation), globalAccess.DBNumber, CalculateOffsetAddress(totalByteCount, bitSignal), OperandWidth.Width1);
                    if (expandedIdent != null) {
                        bitSignal.SetAddressInformation(expandedIdent.AbsDispString, bitSignal.DataType, bitSignal.DataTypeCode, bitSignal.BitOffset, bitSignal.DisplayFormatPreset, iconType);
                        // Once the bit has an absolute address its name is cleared.
                        if (expandedIdent.AbsDispString.Length > 0) {
                            bitSignal.Name = string.Empty;
                        }

                        syntaxCheck.IdentManager.DeleteReference(expandedIdent.RefId);
                    }
                }
            }

            return true;
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Determines if the specified width is supported for expansion
        /// </summary>
        private static bool IsOperandWidthSupported(ITraceRecordSignal recordSignal, OperandWidth operandWidth) {
            // Widths other than the four listed leave bitSize at 0, and the bitSize > 1 test then
            // rejects them even for a signal whose BitSize is 0.
            var bitSize = 0;
            switch (operandWidth) {
            case OperandWidth.Width8:
                bitSize = 8;
                break;
            case OperandWidth.Width16:
                bitSize = 16;
                break;
            case OperandWidth.Width32:
                bitSize = 32;
                break;
            case OperandWidth.Width64:
                bitSize = 64;
                break;
            }

            // The declared width must equal the signal's bit size; for example, Width16 passes
            // only for a 16-bit signal.
            return recordSignal.BitSize == bitSize && bitSize > 1;
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Calculates the address of the specified expanded signal
        /// </summary>
        private static uint CalculateOffsetAddress(uint startByteNumber, ITraceRecordSignal expandedSignal) {
            // Bit offsets run backwards through the bytes: with startByteNumber 11, offset 0 gives
            // byte 11 bit 0 (address 88) and offset 9 gives byte 10 bit 1 (10 * 8 + 1 = 81).
            var byteNumber = startByteNumber - expandedSignal.BitOffset / 8;
            var bitNumber = (uint)(expandedSignal.BitOffset % 8);
            var offsetAddress = byteNumber * 8 + bitNumber;

            return offsetAddress;
        }
    }
}
