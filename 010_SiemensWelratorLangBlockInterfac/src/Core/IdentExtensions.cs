/*
 * Extension helpers that read an ident's display text, constant type and initial value, and turn a
 * symbolic string into an IdentInfo. Most helpers treat the ident as an IConstant and return null
 * or TypeClass.Unknown for anything else. GetValue and GetNormalizedIntegerValue both go through
 * GetInitInfo, so a constant whose state blocks init-info retrieval yields null from both.
 * IsIntegerConstant sorts type classes into signed and unsigned integers, and that choice picks
 * the LIntVal or ULIntVal field for the normalized string. IdentInfo is the immutable result that
 * ParseIdentInfo returns from IdentInfoParser.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Linq;
using System.Globalization;

namespace Siemens.Welrator.Lang.BlockInterface.Core {
    internal static class IdentExtensions {
        /// <summary>
        /// Storages, named values, named value types and any ident with a non-default scope get the
        /// decorated Display() text, and only a plain default-scope ident gets its bare Name.
        /// </summary>
        public static string GetDisplay(this IIdent ident) {
            if (ident is ISimaticStorage || ident is INamedValueIdent || ident is INamedValueTypeIdent)
                return ident.Display();
            if (ident.Scope != OperandScope.Default)
                return ident.Display();
            return ident.Name;
        }

        public static TypeClass GetConstantType(this IIdent ident) {
            var constant = ident as IConstant;
            if (constant == null)
                return TypeClass.Unknown;
            return constant.Type.TypeClass;
        }

        /// <summary>
        /// Character and string constants return AbsDispString instead of ValueString, Void returns
        /// null, and every other type returns ValueString.
        /// </summary>
        public static string GetValue(this IIdent ident) {
            var initInfo = GetInitInfo(ident);
            if (initInfo == null)
                return null;
            switch (initInfo.DataType) {
                case TypeClass.Char:
                case TypeClass.String:
                case TypeClass.WChar:
                case TypeClass.WString:
                    // The cast holds because GetInitInfo returns non-null only for an IConstant.
                    return ((IConstant)ident).AbsDispString;
                case TypeClass.Void:
                    return null;
                default:
                    return initInfo.ValueString;
            }
        }

        public static IInitInfo GetInitInfo(this IIdent ident) {
            var constant = ident as IConstant;
            if (constant == null)
                return null;
            var identState = constant.IdentState;
            // If any bit of the mask is set in the state, the constant gives no init info, and
            // every caller of this method then returns null.
            if ((identState & IdentStates.UnchangableStates_For_InitInfo_Retreiving) != 0)
                return null;
            return constant.ConstantValue;
        }

        /// <summary>
        /// Checks if an IIdent is valid, meaning that it's not unresolved, not broken and has no dynamic complex problems
        /// </summary>
        public static bool IsValid(this IIdent ident, out bool noLinkedConst) {
            var state = ident.IdentState;
            // A non-constant or an unlinked constant sets noLinkedConst and returns false before
            // the error checks run, so callers can tell that case apart from a declaration error.
            noLinkedConst = state.HasAny(IdentStates.IsUnlinkedConstant) || ident is IConstant == false;
            if (noLinkedConst)
                return false;
            if (state.HasAny(IdentStates.ErrorInOnlineDeclarationBounds | IdentStates.SymbolicErrorState))
                return false;
            // Without error bits, the ident is valid only if at least one DefaultValid bit is set.
            return state.HasAny(IdentStates.DefaultValid);
        }

        public static bool IsIntegerConstant(this IIdent ident, out bool isSigned) {
            var type = GetConstantType(ident);
            return IsIntegerConstant(type, out isSigned);
        }

        /// <summary>
        /// Only the eight listed integer classes return true, and isSigned is true just for Int,
        /// DInt, LInt and SInt.
        /// </summary>
        public static bool IsIntegerConstant(this TypeClass type, out bool isSigned) {
            isSigned = false;

            switch (type) {
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.LInt:
                case TypeClass.SInt:
                    isSigned = true;
                    return true;
                case TypeClass.ULInt:
                case TypeClass.USInt:
                case TypeClass.UInt:
                case TypeClass.UDInt:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The integer is read from the 64-bit field that matches its signedness and formatted with
        /// invariant culture, so an Int of -5 gives "-5" and a UDInt of 4000000000 gives
        /// "4000000000". Non-integer constants return null even when init info exists.
        /// </summary>
        public static string GetNormalizedIntegerValue(this IIdent ident) {
            var initInfo = GetInitInfo(ident);
            if (initInfo == null)
                return null;
            if (IsIntegerConstant(ident, out var isSigned)) {
                if (!isSigned)
                    return initInfo.ULIntVal.ToString(CultureInfo.InvariantCulture);
                return initInfo.LIntVal.ToString(CultureInfo.InvariantCulture);
            }
            return null;
        }

        /// <summary>
        /// Returns a <see cref="IdentInfo"/> for the given input or one holding the raw input in case of an invalid input.
        /// </summary>
        public static IdentInfo ParseIdentInfo(this string input) {
            var parser = new IdentInfoParser();
            return parser.Parse(input);
        }

        /// <summary>
        /// Looks up locations with net id 0 for the given uid and returns the first match, or the
        /// type's default when none exists.
        /// </summary>
        public static CrossRefLocation GetXRefLocation(this IIdent ident, int uid) {
            var next = ident.GetLocations(0, uid);
            return next.FirstOrDefault();
        }
    }

    /// <summary>
    /// Base infomation of an <see cref="IIdent"/>
    /// </summary>
    internal readonly struct IdentInfo {
        public IdentInfo(string identName, string[] identNameParts, OperandScope operandScope, bool isNamedValue = false) {
            IdentName = identName;
            IdentNameParts = identNameParts;
            OperandScope = operandScope;
            IsNamedValue = isNamedValue;
        }

        public string IdentName { get; }

        public string[] IdentNameParts { get; }

        public OperandScope OperandScope { get; }

        public bool IsNamedValue { get; }
    }

}
