/*
 * Builds symbolic dictionary keys from different sources: a symbol with scope, a private ident, an
 * operand type, a real object name, a complex ident path, literal constant data, data type access
 * data, and named value types and values. Every method returns an ISymbolicDictionaryKey, which
 * exposes a scope and a name, so keys from different sources can be used in the same dictionary
 * lookups.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;
using ConstantValueHandling = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    interface ISymbolKeyFactory {

        ISymbolicDictionaryKey Create( string symbol, OperandScope scope );
        ISymbolicDictionaryKey CreateFromIdent( IIdentPrivate ident );
        ISymbolicDictionaryKey CreateFromOperandType( TypeClass type );
        ISymbolicDictionaryKey CreateFromRealObjectName( string realName, OperandScope scope, AccessModifier modifier );
        ISymbolicDictionaryKey CreateFromRealObjectName( string realName, OperandScope scope, AccessModifier modifier,
            SimpleAccessModifier simpleAccessModifier );
            /// <summary>
            /// The path comes as arrays of segment names, index reference id arrays and deref
            /// flags, and getIdentFunc resolves integer ids to idents. simpleAccessModifier
            /// defaults to None.
            /// </summary>
            ISymbolicDictionaryKey CreateFromComplexIdentName( OperandScope scope, string[] pathStrings, int[][] indexRefIds,
             DerefFlags[] deRefFlags, Func<int, IIdent> getIdentFunc, AccessModifier modifier,
             IMnemonicConstants mnemonicConstants, IdentStringConfiguration identStringConfiguration,
             SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.None );
        ISymbolicDictionaryKey CreateFromLiteralConstData( string display, TypeClass dataType, UInt64 value64,
            ConstantValueHandling.Format constantFormat, ConstantValueHandling.FormatFlags constantFormatFlags );
        /// <summary>
        /// Takes the same path inputs as CreateFromComplexIdentName but no scope, string
        /// configuration or simple access modifier.
        /// </summary>
        ISymbolicDictionaryKey CreateFromDataTypeAccessData( string[] pathStrings, int[][] indexRefIds, DerefFlags[] deRefFlags,
             Func<int, IIdent> getIdentFunc, AccessModifier modifier,
             IMnemonicConstants mnemonicConstants );

        ISymbolicDictionaryKey CreateFromNamedValueType( string namedValueTypeName );

        ISymbolicDictionaryKey CreateFromNamedValue( string namedValueTypeName, string namedValueName );
    }
}
