/*
 * Turns idents, literal constant data, access paths, operand types and named values into symbolic
 * dictionary keys made of a scope and a name string. Most names come from the display string
 * provider given to the constructor, which is the factory's only state. CreateFromIdent chooses
 * the recipe from the ident's business logic kind and returns null for kinds that get no key.
 * Fixed prefixes such as "\"DTA", "\"Dep", "\"RefOp:", "NVT:" and "NV:" keep keys of different
 * kinds apart even when their display text matches. SymbolicDictionaryKey lowercases names unless
 * told otherwise; only the literal constant keys keep their case.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using System;
using System.Globalization;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    /// Garbage factory class for keys.
    /// </summary>
    internal class SymbolKeyFactory : ISymbolKeyFactory
    {
        /// <summary>
        /// Computes every display string and symbol that the keys are built from.
        /// </summary>
        private readonly IIdentDisplayStringProviderPrivate m_DisplayStringProvider;

        internal SymbolKeyFactory(IIdentDisplayStringProviderPrivate displayStringProvider)
        {
            // The provider is required, so a null argument fails here and not later at the first
            // key creation.
            m_DisplayStringProvider = displayStringProvider ?? throw new ArgumentNullException(nameof(displayStringProvider));
        }

        /// <inheritdoc/>
        public ISymbolicDictionaryKey Create(string symbol, OperandScope scope)
        {
            // The symbol is lowercased by the key constructor, so "MyTag" and "mytag" give equal
            // keys in the same scope.
            return new SymbolicDictionaryKey(scope, symbol);
        }

        /// <inheritdoc/>
        public ISymbolicDictionaryKey CreateFromIdent(IIdentPrivate ident)
        {
            // A null return means the ident has no dictionary key. SymbolicDictionaryKey rejects a
            // null or empty name, which is why many cases check ident.Name first and return null.
            switch (ident.IdentBl)
            {
                case IdentBusinessLogics.Address:
                    {
                        var address = (IAddress)ident;
                        // Only an address of type class ANY gets a key, and the cast assumes such
                        // an address is a LiteralConstant; any other object would throw
                        // InvalidCastException. All other addresses get null.
                        if (address.Type.TypeClass == TypeClass.ANY)
                        {
                            return CreateFromLiteralConstantIdent((LiteralConstant)ident);
                        }

                        return null;
                    }

                case IdentBusinessLogics.BlockInterfaceInfo:
                case IdentBusinessLogics.FBBlock:
                case IdentBusinessLogics.FCBlock:
                case IdentBusinessLogics.AufDBBlock:
                case IdentBusinessLogics.Expression:
                case IdentBusinessLogics.DBBlock:
                case IdentBusinessLogics.DataTypeBlock:
                case IdentBusinessLogics.OBBlock:
                case IdentBusinessLogics.ThisBlock:
                case IdentBusinessLogics.DirectType:
                case IdentBusinessLogics.FBTBlock:
                case IdentBusinessLogics.MTHBlock:
                case IdentBusinessLogics.CBBlock:
                    // These block-like and named idents are keyed by name alone, with no access
                    // modifier.
                    return string.IsNullOrEmpty(ident.Name) ? null : CreateFromRealObjectName(ident.Name, ident.Scope, AccessModifier.None);

                case IdentBusinessLogics.Undef:
                case IdentBusinessLogics.Instruction:
                case IdentBusinessLogics.Constant:
                case IdentBusinessLogics.Alarm:
                    // These kinds are never put into the symbolic dictionary.
                    return null;

                case IdentBusinessLogics.DataTypeAccess:
                    {
                        var si = (IWelratorStoragePrivate)ident;

                        // A data type access without access objects has no path to show, so it
                        // gets no key.
                        if (si.AccessObjects == null || si.AccessObjects.Length == 0)
                        {
                            return null;
                        }

                        // The "\"DTA" prefix matches the one in CreateFromDataTypeAccessData, so
                        // keys built from an ident and from raw path data share one name space
                        // that cannot clash with a plain symbol of the same text.
                        return new SymbolicDictionaryKey(ident.Scope, "\"DTA" + m_DisplayStringProvider.GetDisplayString(ident, new IdentStringConfiguration(false, true)));
                    }
                case IdentBusinessLogics.DepDBBlock:
                    // The "\"Dep" prefix keeps these keys apart from other keys with the same
                    // display string.
                    return string.IsNullOrEmpty(ident.Name) ? null : new SymbolicDictionaryKey(ident.Scope, "\"Dep" + m_DisplayStringProvider.GetDisplayString(ident, new IdentStringConfiguration()));

                case IdentBusinessLogics.GlobalAccess:
                    // Only null access objects are checked here; an empty array still reaches
                    // CreateFromSimaticStorageIdent, which returns null for it.
                    return ((IWelratorStoragePrivate)ident).AccessObjects == null
                        ? null
                        : CreateFromSimaticStorageIdent((SimaticStorage)ident);

                case IdentBusinessLogics.GlobalConstant:
                    return new SymbolicDictionaryKey(ident.Scope, m_DisplayStringProvider.GetDisplayString(ident, new IdentStringConfiguration()));

                case IdentBusinessLogics.Ident:
                    // Native idents and native registers have no symbolic key even though they
                    // share this kind.
                    if (ident is INativeIdent || ident is INativeRegister)
                    {
                        return null;
                    }

                    return string.IsNullOrEmpty(ident.Name) ? null : CreateFromRealObjectName(ident.Name, ident.Scope, AccessModifier.None);

                case IdentBusinessLogics.InterfaceAccess:
                case IdentBusinessLogics.MultInstAccess:
                    {
                        var si = (IWelratorStoragePrivate)ident;

                        // The helper also returns null when there are no access objects, so a null
                        // result here does not depend on the section alone.
                        return si.AccessObjects == null && si.Section == Section.StNo
                            ? null
                            : CreateFromSimaticStorageIdent((SimaticStorage)ident);
                    }

                case IdentBusinessLogics.Label:
                    // Temporary labels are left out of the dictionary.
                    if (ident.IsTemporary())
                    {
                        return null;
                    }

                    return string.IsNullOrEmpty(ident.Name) ? null : CreateFromRealObjectName(ident.Name, ident.Scope, AccessModifier.None);

                case IdentBusinessLogics.LiteralConstant:
                    return CreateFromLiteralConstantIdent((LiteralConstant)ident);

                case IdentBusinessLogics.LocalConstant:
                    return new SymbolicDictionaryKey(ident.Scope, m_DisplayStringProvider.GetDisplayString(ident, new IdentStringConfiguration()));

                case IdentBusinessLogics.ReferenceOperand:
                    // Detailed information would be better but the access objects of the referenced operand
                    // are not accessible at this point of time.
                    return new SymbolicDictionaryKey(ident.Scope, "\"RefOp:" + ((IReferenceOperand)ident).ReferenceOperandRefId);

                case IdentBusinessLogics.SimaticStorage:
                case IdentBusinessLogics.IndirectDBAccess:
                    // Both kinds are keyed by the display string of their access path.
                    return CreateFromSimaticStorageIdent((SimaticStorage)ident);

                case IdentBusinessLogics.SimpleAccess:
                    // The name check guards against an empty key name, which SymbolicDictionaryKey
                    // would reject.
                    return string.IsNullOrEmpty(ident.Name) ? null : new SymbolicDictionaryKey(ident.Scope, m_DisplayStringProvider.GetDisplayString(ident, new IdentStringConfiguration(false, true)));

                case IdentBusinessLogics.StructuredTagAccess:
                    {
                        var sti = (IWelratorStoragePrivate)ident;

                        // Structured tag accesses need at least one access object before their
                        // display string is used.
                        return sti.AccessObjects == null || sti.AccessObjects.Length == 0
                            ? null
                            : new SymbolicDictionaryKey(ident.Scope, m_DisplayStringProvider.GetDisplayString(ident, new IdentStringConfiguration(false, true)));
                    }

                case IdentBusinessLogics.NamedValueType:
                    // See CreateFromNamedValueType for the resulting "nvt:" form.
                    return CreateFromNamedValueType(ident.Name);

                case IdentBusinessLogics.NamedValue:
                    // The key combines the owning type's name with the value's own name.
                    return CreateFromNamedValue(((INamedValueIdent)ident).NamedValueTypeName, ident.Name);

                default:
                    // Any business logic kind not listed above is rejected.
                    throw new ArgumentOutOfRangeException($"SymbolicDictionaryKey creation is not supported for {ident.IdentBl}");
            }
        }

        /// <inheritdoc/>
        public ISymbolicDictionaryKey CreateFromOperandType(TypeClass type)
        {
            // The name is the IM type's name for the operand type class, and the scope is always
            // BlockInterface.
            IImType imType = ImTypeFactory.CreateImTypeFromOperandType(type);
            return new SymbolicDictionaryKey(OperandScope.BlockInterface, imType.Name);
        }

        /// <inheritdoc/>
        public ISymbolicDictionaryKey CreateFromRealObjectName(
            string realName,
            OperandScope scope,
            AccessModifier modifier)
        {
            return new SymbolicDictionaryKey(
                scope,
                GetLexicalStringFromRealObjectName(realName, scope, modifier, SimpleAccessModifier.None));
        }

        /// <inheritdoc/>
        public ISymbolicDictionaryKey CreateFromRealObjectName(
            string realName,
            OperandScope scope,
            AccessModifier modifier,
            SimpleAccessModifier simpleAccessModifier)
        {
            return new SymbolicDictionaryKey(
                scope,
                GetLexicalStringFromRealObjectName(realName, scope, modifier, simpleAccessModifier));
        }

        /// <inheritdoc/>
        public ISymbolicDictionaryKey CreateFromComplexIdentName(
            OperandScope scope,
            string[] pathStrings,
            int[][] indexRefIds,
            DerefFlags[] deRefFlags,
            Func<int, IIdent> getIdentFunc,
            AccessModifier modifier,
            IMnemonicConstants mnemonicConstants,
            IdentStringConfiguration identStringConfiguration,
            SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.None)
        {
            // No replacement objects
            string symbol = m_DisplayStringProvider.ComputeSymbolFromAccessPath(scope, pathStrings, indexRefIds, deRefFlags, getIdentFunc, modifier, mnemonicConstants, identStringConfiguration, false, simpleAccessModifier);
            // The symbol is built without replacement objects and then lowercased by Create.
            return Create(symbol, scope);
        }

        /// <inheritdoc/>
        public ISymbolicDictionaryKey CreateFromLiteralConstData(string display, TypeClass dataType, ulong value64, Format constantFormat, FormatFlags constantFormatFlags)
        {
            // For REAL and LREAL the given display text is dropped and the raw 64-bit value is
            // used, so the key depends on the bits and not on how the number was written.
            if (dataType == TypeClass.LREAL || dataType == TypeClass.REAL)
            {
                // X2 prints uppercase hex with at least two digits; for example value64 255 gives
                // "LW#16#FF" and 5 gives "LW#16#05".
                display = string.Format("LW#16#{0:X2}", value64);
            }

            // The name has the form type#format#flags followed by a space, a quote and the display
            // text. Passing false keeps its case, so literals that differ only in case stay
            // distinct.
            return new SymbolicDictionaryKey(OperandScope.Constant, $"{EnumConverter.ToString(dataType)}#{EnumConverter.ToString(constantFormat)}#{EnumConverter.ToString(constantFormatFlags)} \"{display}", false);
        }

        /// <inheritdoc/>
        public ISymbolicDictionaryKey CreateFromDataTypeAccessData(string[] pathStrings, int[][] indexRefIds, DerefFlags[] deRefFlags, Func<int, IIdent> getIdentFunc, AccessModifier modifier, IMnemonicConstants mnemonicConstants)
        {
            // Name (without parameters)
            string dataTypeName = m_DisplayStringProvider.ComputeSymbolFromAccessPath(OperandScope.Data, pathStrings, indexRefIds, deRefFlags, getIdentFunc, modifier, mnemonicConstants, new IdentStringConfiguration(false, false), false, SimpleAccessModifier.None);
            // The path symbol is computed in Data scope with the (false, false) string
            // configuration, then prefixed with "\"DTA".
            return new SymbolicDictionaryKey(OperandScope.Data, "\"DTA" + dataTypeName);
        }

        /// <inheritdoc/>
        public ISymbolicDictionaryKey CreateFromNamedValueType(string namedValueTypeName)
        {
            // For example "Colors" gives the name "nvt:colors" after lowercasing.
            return new SymbolicDictionaryKey(OperandScope.Data, "NVT:" + namedValueTypeName);
        }

        /// <inheritdoc/>
        public ISymbolicDictionaryKey CreateFromNamedValue(string namedValueTypeName, string namedValueName)
        {
            // For example type "Colors" and value "Red" give the name "nv:colors#red"; the "#"
            // separates type and value.
            return new SymbolicDictionaryKey(OperandScope.Data, "NV:" + namedValueTypeName + "#" + namedValueName);
        }

        /// <summary>
        /// </summary>
        /// <param name="realName">Non-null</param>
        /// <param name="scope">scope</param>
        /// <param name="modifier">modifier</param>
        /// <param name="simpleAccessModifier">SimpleAccessModifier</param>
        /// <returns></returns>
        private string GetLexicalStringFromRealObjectName(string realName, OperandScope scope, AccessModifier modifier, SimpleAccessModifier simpleAccessModifier)
        {
            // The throw expression rejects null first; otherwise the symbol of the first access
            // object is computed and the modifiers are inserted into it.
            return realName == null
                ? throw new ArgumentNullException(nameof(realName), "The string must not be null!")
                : DisplayStringUtilities.InsertModifier(m_DisplayStringProvider.ComputeSymbolOfFirstAccessObject(realName, scope, false), simpleAccessModifier, modifier);
        }

        /// <summary>
        /// </summary>
        /// <param name="literalConstantIdent">LiteralConstant</param>
        /// <returns></returns>
        private ISymbolicDictionaryKey CreateFromLiteralConstantIdent(LiteralConstant literalConstantIdent)
        {
            // Without a string representation the normal path cannot build a key; only Upgrade
            // mode builds a substitute key, and every other mode gets null.
            if (string.IsNullOrEmpty(literalConstantIdent.StringValue))
            {
                // ALF-29794: Searching of literal constants doesn't work due to missing string representation
                // Upgrade: Workaround by creating an artificial dictionary key for all literal constants.
                if (literalConstantIdent.BaseIdentManagerPrivate.ExecutionMode == IdentManagerExecutionMode.Upgrade)
                {
                    IInitInfo initInfo = literalConstantIdent.ConstantValue;
                    // In this branch StringValue is known to be null or empty, and it is passed on
                    // as it is.
                    string stringValue = literalConstantIdent.StringValue;
                    // Follows the type#format#flags "value layout of CreateFromLiteralConstData,
                    // but uses the enums' ToString and keeps case.
                    string artificialDisplay = literalConstantIdent.Type.TypeClass.ToString() + "#" +
                        literalConstantIdent.ConstantFormat.ToString() + "#" + literalConstantIdent.FormatFlags.ToString() + " \"" +
                        GetLiteralConstantDictionaryKey(initInfo, stringValue);
                    return new SymbolicDictionaryKey(literalConstantIdent.Scope, artificialDisplay, false);
                }

                return null;
            }

            // The data type, raw value, format and flags come from the constant value, not from
            // the ident's own type.
            var ci = literalConstantIdent.ConstantValue;
            return CreateFromLiteralConstData(literalConstantIdent.StringValue, ci.DataType, ci.Value64, ci.ConstantFormat, ci.ConstantFormatFlags);
        }

        /// <summary>
        /// Picks, by the constant's data type, the text that stands for its value in an
        /// Upgrade-mode key.
        /// </summary>
        private string GetLiteralConstantDictionaryKey(IInitInfo initInfo, string stringValue)
        {
            switch (initInfo.DataType)
            {
                case TypeClass.BOOL:
                case TypeClass.CHAR:
                case TypeClass.STRING:
                case TypeClass.WSTRING:
                    // String-like and boolean types use the passed string value unchanged.
                    return stringValue;
                case TypeClass.LREAL:
                    // The invariant culture keeps the decimal separator the same on every machine.
                    return initInfo.LRealVal.ToString(CultureInfo.InvariantCulture);
                case TypeClass.FC_TCOUNTER:
                case TypeClass.ANY_ARRAY:
                    return initInfo.ValueString;
                case TypeClass.ANY:
                case TypeClass.VARIANT:
                    // Count, data type, DB number and pointer are joined with no separator between
                    // them.
                    return initInfo.AnyVal.count.ToString(CultureInfo.InvariantCulture) + initInfo.AnyVal.datatyp.ToString(CultureInfo.InvariantCulture) + initInfo.AnyVal.pointer_val.DbNumber.ToString(CultureInfo.InvariantCulture)
                        + initInfo.AnyVal.pointer_val.Ptr.ToString(CultureInfo.InvariantCulture);
                case TypeClass.POINTER:
                    // DB number and pointer are joined with no separator between them.
                    return initInfo.PointerVal.DbNumber.ToString(CultureInfo.InvariantCulture) + initInfo.PointerVal.Ptr.ToString(CultureInfo.InvariantCulture);
                default:
                    // Any other type falls back to the raw 64-bit value in decimal.
                    return initInfo.Value64.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="simaticStorageIdent">SimaticStorage</param>
        /// <returns></returns>
        private ISymbolicDictionaryKey CreateFromSimaticStorageIdent(SimaticStorage simaticStorageIdent)
        {
            SymbolicDictionaryKey key = null;

            // Without access objects the key stays null.
            if (simaticStorageIdent.AccessObjects != null && simaticStorageIdent.AccessObjects.Length != 0)
            {
                // The (false, true) configuration matches the one used for the other access-path
                // keys in CreateFromIdent.
                string display = m_DisplayStringProvider.GetDisplayString(simaticStorageIdent, new IdentStringConfiguration(false, true));
                key = new SymbolicDictionaryKey(simaticStorageIdent.Scope, display);
            }

            return key;
        }
    }
}
