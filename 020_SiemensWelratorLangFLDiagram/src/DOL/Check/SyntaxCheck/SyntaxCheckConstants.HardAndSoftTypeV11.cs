/*
 * Builds three read-only lookup tables of type compatibility for the syntax check. Each table is
 * keyed by a target TypeClass and lists the TypeClasses accepted for it. InitImplicitConvertionV11
 * fills a hard table and a soft table of implicit conversions, and InitWeakTypeCheckV11 fills a
 * weak compatibility table. Each method fills a PEDictionary, wraps it in a ReadOnlyDictionary and
 * assigns it to a static member, so callers can only read a table after the matching init method
 * has run.
 */
using System;
using System.Collections.ObjectModel;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    internal static partial class SyntaxCheckConstants
    {
        #region Hard Type

        /// <summary>
        /// Each key lists every accepted source type directly, not only its nearest neighbour. For
        /// example, LINT repeats all of DINT's sources and adds UDINT and DINT, so one lookup
        /// answers the question without following chains. Types with no key, such as CHAR, USINT,
        /// SINT and BYTE, accept no other type implicitly in either table.
        /// </summary>
        private static void InitImplicitConvertionV11()
        {
            // partial order of primitive data type to support auto convert
            // Key : type
            // Value: types contained in value(list) auto convert to Key
            var dl = new PEDictionary<TypeClass, TypeClass[]>();
            dl.Add(TypeClass.WCHAR, new TypeClass[] { TypeClass.CHAR });
            dl.Add(TypeClass.UINT, new TypeClass[] { TypeClass.CHAR, TypeClass.USINT });
            // For example, a USINT value used where UDINT is expected is accepted because USINT is
            // in this array. A SINT value is not, since no signed type appears in any unsigned
            // key's list.
            dl.Add(TypeClass.UDINT, new TypeClass[] { TypeClass.CHAR, TypeClass.WCHAR, TypeClass.USINT, TypeClass.UINT });
            dl.Add(TypeClass.ULINT, new TypeClass[] { TypeClass.CHAR, TypeClass.WCHAR, TypeClass.USINT, TypeClass.UINT, TypeClass.UDINT });
            dl.Add(TypeClass.INT, new TypeClass[] { TypeClass.CHAR, TypeClass.USINT, TypeClass.SINT });
            dl.Add(TypeClass.DINT, new TypeClass[] { TypeClass.CHAR, TypeClass.WCHAR, TypeClass.USINT, TypeClass.UINT, TypeClass.SINT, TypeClass.INT });
            dl.Add(TypeClass.LINT, new TypeClass[] { TypeClass.CHAR, TypeClass.WCHAR, TypeClass.USINT, TypeClass.UINT, TypeClass.UDINT, TypeClass.SINT, TypeClass.INT, TypeClass.DINT });
            // In the hard table, bit-string keys accept only narrower bit strings, and bit strings
            // and integer types never convert into each other in either direction.
            dl.Add(TypeClass.WORD, new TypeClass[] { TypeClass.BYTE });
            dl.Add(TypeClass.DWORD, new TypeClass[] { TypeClass.BYTE, TypeClass.WORD });
            dl.Add(TypeClass.LWORD, new TypeClass[] { TypeClass.BYTE, TypeClass.WORD, TypeClass.DWORD });
            ImplicitDataTypeConversionsPlusHardV11 = new ReadOnlyDictionary<TypeClass, TypeClass[]>(dl);

            // The soft table repeats the hard entries for the WCHAR and unsigned keys. It differs
            // only in the signed and bit-string keys, where bit strings and integers may convert
            // into each other.
            var softDl = new PEDictionary<TypeClass, TypeClass[]>();
            softDl.Add(TypeClass.WCHAR, new TypeClass[] { TypeClass.CHAR });
            softDl.Add(TypeClass.UINT, new TypeClass[] { TypeClass.CHAR, TypeClass.USINT });
            softDl.Add(TypeClass.UDINT, new TypeClass[] { TypeClass.CHAR, TypeClass.WCHAR, TypeClass.USINT, TypeClass.UINT });
            softDl.Add(TypeClass.ULINT, new TypeClass[] { TypeClass.CHAR, TypeClass.WCHAR, TypeClass.USINT, TypeClass.UINT, TypeClass.UDINT });
            // For example, a BYTE used where INT is expected fails the hard lookup but is found in
            // this entry.
            softDl.Add(TypeClass.INT, new TypeClass[] { TypeClass.CHAR, TypeClass.USINT, TypeClass.SINT, TypeClass.BYTE });
            softDl.Add(TypeClass.DINT, new TypeClass[] { TypeClass.CHAR, TypeClass.WCHAR, TypeClass.USINT, TypeClass.UINT, TypeClass.SINT, TypeClass.INT, TypeClass.BYTE, TypeClass.WORD });
            softDl.Add(TypeClass.LINT, new TypeClass[] { TypeClass.CHAR, TypeClass.WCHAR, TypeClass.USINT, TypeClass.UINT, TypeClass.UDINT, TypeClass.SINT, TypeClass.INT, TypeClass.DINT, TypeClass.BYTE, TypeClass.WORD, TypeClass.DWORD });
            // Unlike the hard WORD entry, this one also accepts USINT and SINT. None of the soft
            // bit-string keys list CHAR or WCHAR.
            softDl.Add(TypeClass.WORD, new TypeClass[] { TypeClass.USINT, TypeClass.SINT, TypeClass.BYTE });
            softDl.Add(TypeClass.DWORD, new TypeClass[] { TypeClass.USINT, TypeClass.UINT, TypeClass.SINT, TypeClass.INT, TypeClass.BYTE, TypeClass.WORD });
            softDl.Add(TypeClass.LWORD, new TypeClass[] { TypeClass.USINT, TypeClass.UINT, TypeClass.UDINT, TypeClass.SINT, TypeClass.INT, TypeClass.DINT, TypeClass.BYTE, TypeClass.WORD, TypeClass.DWORD });
            ImplicitDataTypeConversionsPlusSoftV11 = new ReadOnlyDictionary<TypeClass, TypeClass[]>(softDl);
        }

        #endregion

        #region Soft Type v11
        /// <summary>
        /// Unlike the conversion tables, every key here lists itself first. The relation is
        /// symmetric: whenever A lists B, B's entry lists A, for example BYTE and BCD8. It is not
        /// transitive: USINT and SINT both list BYTE, yet neither lists the other, so a check must
        /// use the direct entry.
        /// </summary>
        private static void InitWeakTypeCheckV11()
        {
            var weakDataConvert = new PEDictionary<TypeClass, TypeClass[]>();
            weakDataConvert.Add(TypeClass.USINT, new TypeClass[] { TypeClass.USINT, TypeClass.BYTE, TypeClass.BOOL, TypeClass.BCD8 });
            weakDataConvert.Add(TypeClass.UINT, new TypeClass[] { TypeClass.UINT, TypeClass.WORD, TypeClass.DATE });
            weakDataConvert.Add(TypeClass.UDINT, new TypeClass[] { TypeClass.UDINT, TypeClass.DWORD });
            weakDataConvert.Add(TypeClass.ULINT, new TypeClass[] { TypeClass.ULINT, TypeClass.LWORD });
            weakDataConvert.Add(TypeClass.SINT, new TypeClass[] { TypeClass.SINT, TypeClass.BYTE, TypeClass.SBCD8 });
            weakDataConvert.Add(TypeClass.INT, new TypeClass[] { TypeClass.INT, TypeClass.WORD, TypeClass.S5TIME });
            weakDataConvert.Add(TypeClass.DINT, new TypeClass[] { TypeClass.DINT, TypeClass.DWORD, TypeClass.TIME });
            weakDataConvert.Add(TypeClass.LINT, new TypeClass[] { TypeClass.LINT, TypeClass.LWORD });
            weakDataConvert.Add(TypeClass.BYTE, new TypeClass[] { TypeClass.BYTE, TypeClass.USINT, TypeClass.SINT, TypeClass.BOOL, TypeClass.BCD8, TypeClass.SBCD8 });
            weakDataConvert.Add(TypeClass.WORD, new TypeClass[] { TypeClass.WORD, TypeClass.UINT, TypeClass.INT, TypeClass.DATE, TypeClass.S5TIME });
            // REAL and TOD list only themselves and DWORD, so REAL is not weakly compatible with
            // DINT even though both pair with DWORD.
            weakDataConvert.Add(TypeClass.DWORD, new TypeClass[] { TypeClass.DWORD, TypeClass.UDINT, TypeClass.DINT, TypeClass.REAL, TypeClass.TIME, TypeClass.TOD });
            weakDataConvert.Add(TypeClass.LWORD, new TypeClass[] { TypeClass.LWORD, TypeClass.ULINT, TypeClass.LINT, TypeClass.LREAL });
            weakDataConvert.Add(TypeClass.BOOL, new TypeClass[] { TypeClass.BOOL, TypeClass.USINT, TypeClass.BYTE });
            weakDataConvert.Add(TypeClass.DATE, new TypeClass[] { TypeClass.DATE, TypeClass.UINT, TypeClass.WORD });
            weakDataConvert.Add(TypeClass.REAL, new TypeClass[] { TypeClass.REAL, TypeClass.DWORD });
            weakDataConvert.Add(TypeClass.BCD8, new TypeClass[] { TypeClass.BCD8, TypeClass.USINT, TypeClass.BYTE });
            weakDataConvert.Add(TypeClass.TIME, new TypeClass[] { TypeClass.TIME, TypeClass.DINT, TypeClass.DWORD });
            weakDataConvert.Add(TypeClass.SBCD8, new TypeClass[] { TypeClass.SBCD8, TypeClass.SINT, TypeClass.BYTE });
            weakDataConvert.Add(TypeClass.S5TIME, new TypeClass[] { TypeClass.S5TIME, TypeClass.INT, TypeClass.WORD });
            weakDataConvert.Add(TypeClass.TOD, new TypeClass[] { TypeClass.TOD, TypeClass.DWORD });
            weakDataConvert.Add(TypeClass.LREAL, new TypeClass[] { TypeClass.LREAL, TypeClass.LWORD });
            // The wrapper blocks adding or removing keys, but the TypeClass arrays stored as
            // values remain ordinary arrays whose elements can still be assigned.
            WeakDataTypeCheckPlusV11 = new ReadOnlyDictionary<TypeClass, TypeClass[]>(weakDataConvert);
        }
        #endregion
    }
}
