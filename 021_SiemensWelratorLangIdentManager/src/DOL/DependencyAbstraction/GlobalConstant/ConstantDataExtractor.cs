/*
 * Converts a constant from the constants subsystem into TempGlobalConstantData. It collects
 * validity flags from the constant, lets the unit service add access flags, and parses the value
 * only when neither the invalid-value flag nor the unit-protection flag is set. It then builds
 * ident, operand and constant temp data in that order through IdentModelDataProvider, each one
 * wrapping the previous. The result is paired with the constant's storage object. Create hands out
 * the private implementation behind the boundary interface.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Safety.SafetySubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant
{
    [LogicalModule("ConstantDataExtractor", SubsystemKind.Internal, null)]
    internal static class ConstantDataExtractor
    {
        /// <summary>
        /// Returns a new instance on every call; the implementation holds no state, so instances
        /// are interchangeable.
        /// </summary>
        internal static IConstantDataExtractor Create()
        {
            return new TagDataExtractorImpl();
        }

        [BoundaryInterface(typeof(ConstantDataExtractor))]
        internal interface IConstantDataExtractor
        {
            TempGlobalConstantData FromConstant(ConstantsSubsystem.IIMConstant constant,
                Func<string, TypeClass, IInitInfo> parseValueFunc,
                ISafetySubsystem safetySubsystem,
                IImUnitService imUnitService,
                IParseConstants parseConstants);
        }

        private sealed class TagDataExtractorImpl : IConstantDataExtractor
        {
            /// <summary>
            /// constant, parseValueFunc and safetySubsystem are null-checked; imUnitService and
            /// parseConstants are dereferenced directly.
            /// </summary>
            public TempGlobalConstantData FromConstant(ConstantsSubsystem.IIMConstant constant,
                Func<string, TypeClass, IInitInfo> parseValueFunc,
                ISafetySubsystem safetySubsystem,
                IImUnitService imUnitService,
                IParseConstants parseConstants)
            {
                if (constant == null) throw new ArgumentNullException("constant");
                if (parseValueFunc == null) throw new ArgumentNullException("parseValueFunc");
                if (safetySubsystem == null) throw new ArgumentNullException("safetySubsystem");

                var type = constant.TypeAndBitsize;
                var value = constant.Value;
                var identState = constant.IsConstantValid();
                // The unit service receives the flags computed so far and returns the combined
                // state; Tag is cast to IBLTag, so a constant whose Tag is another type throws
                // InvalidCastException.
                identState = imUnitService.ValidateUnitAccess((IBLTag)constant.Tag, identState);

                IInitInfo parsedConstant = null;
                // Example: a state containing only UnitProtectionError skips parsing, so
                // parsedConstant stays null and the else branch runs without overwriting that
                // state.
                if ((identState & IdentStates.InvalidConstantValue) == 0) // IdentStates.InvalidConstantValue
                {
                    if ((identState & IdentStates.UnitProtectionError) == 0) // IdentStates.UnitProtectionError
                    {
                        parsedConstant = parseValueFunc(constant.Value, type.TypeClass);
                    }
                }

                var formatFlags = FormatFlags.None;
                if (parsedConstant != null)
                {
                    CoreBlob typeParams;
                    long tempCrefValue;
                    IdentManagerInternalHelper.GetConstantValues(parsedConstant, out tempCrefValue, out typeParams);

                    // Character-string checks on the parsed value are ORed into the existing
                    // flags.
                    identState |= IdentBl.Constant.CheckParsedCharString(parsedConstant);
                    if (identState != IdentStates.IsConstantStringTruncatedForWcharString) // IdentStates.IsConstantStringTruncatedForWcharString
                    {
                        identState &= ~IdentStates.IsConstantStringTruncatedForWcharString; // IdentStates.IsConstantStringTruncatedForWcharString
                    }

                    // Format flags come only from a successful parse; otherwise they stay None.
                    formatFlags = parsedConstant.ConstantFormatFlags;
                }
                else
                {
                    // Parsing failed or was skipped. Unless a unit-protection error is present,
                    // the whole state is replaced by InvalidConstantValue, which drops other
                    // flags. For example, InvalidConstantName alone becomes InvalidConstantValue
                    // alone.
                    if ((identState & IdentStates.UnitProtectionError) == 0) // IdentStates.UnitProtectionError
                    {
                        identState = IdentStates.InvalidConstantValue; // IdentStates.InvalidConstantValue
                    }

                    // A fresh init info is used so the constant data always has one, even when the
                    // value was not parsed.
                    parsedConstant = parseConstants.CreateInitInfo();
                }

                // The ident is global-scoped, and its safety flag is decided by the safety
                // subsystem.
                var tempIdent =
                    IdentModelDataProvider.CreateTempIdentData(constant.Name,
                        OperandScope.GlobalScope, // OperandScope.GlobalScope
                        0, // invalid
                        safetySubsystem.IsSafetyConstant(constant),
                        null,
                        identState,
                        null);

                // The operand bit size is taken from the constant's type.
                var operandData = IdentModelDataProvider.CreateTempOperandData(type, null, (uint)type.BitSize, tempIdent);

                // Both the parsed init info and the raw value string are stored.
                var tempConstant = IdentModelDataProvider.CreateTempConstantData(parsedConstant, value, true,
                    formatFlags, operandData);

                return new TempGlobalConstantData(constant.StorageObject.Get(), tempConstant);
            }
        }
    }
}
