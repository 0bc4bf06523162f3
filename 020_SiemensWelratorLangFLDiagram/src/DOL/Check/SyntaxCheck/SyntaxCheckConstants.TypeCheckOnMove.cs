/*
 * Builds four read-only lookup tables, a classic set and a plus set, each split into a hard and a
 * soft table. Each table pairs a TypeClass key with the array of TypeClasses that the region names
 * call compatible for a move. Each table is filled in a local PEDictionary and then wrapped in a
 * ReadOnlyDictionary held by a static member declared elsewhere in the partial class, so
 * InitTypeCheckOnMove has to run before any of those members is read. In all four tables no key
 * lists itself, so a pair of identical type classes is never found through these lookups.
 */
using System.Collections.ObjectModel;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    internal static partial class SyntaxCheckConstants
    {
        #region TypeCheckMapping
        /// <summary>
        /// Assigns MoveDataTypeCheckClassicHard, ClassicSoft, PlusHard and PlusSoft in that order;
        /// calling it again replaces each member with a freshly built table instead of adding to
        /// the old one.
        /// </summary>
        private static void InitTypeCheckOnMove()
        {
            #region Compatible Datatypes For Move Classic

            // Pairs here run one way only: WORD lists DWORD, but DWORD has no key, so looking up
            // DWORD misses (TryGetValue returns false, and the indexer throws
            // KeyNotFoundException).
            PEDictionary<TypeClass, TypeClass[]> compRelClassicHard = new PEDictionary<TypeClass, TypeClass[]>();

            compRelClassicHard.Add(TypeClass.WORD, new TypeClass[] { TypeClass.DWORD });
            compRelClassicHard.Add(TypeClass.BYTE, new TypeClass[] { TypeClass.DWORD, TypeClass.WORD });
            // TIMER and COUNTER appear only as keys, never inside a list, in every table built by
            // this method.
            compRelClassicHard.Add(TypeClass.TIMER, new TypeClass[] { TypeClass.WORD, TypeClass.INT });
            compRelClassicHard.Add(TypeClass.COUNTER, new TypeClass[] { TypeClass.WORD, TypeClass.INT });

            // ReadOnlyDictionary wraps the dictionary and leaves the arrays it holds writable, so
            // a caller that writes into a returned TypeClass[] changes the table for every later
            // check.
            MoveDataTypeCheckClassicHard = new ReadOnlyDictionary<TypeClass, TypeClass[]>(compRelClassicHard);

            #endregion

            #region Compatible Datatypes For Move Classic Weak
            // Every pair of the classic hard table is repeated here, so a pair found there is
            // found here too. For example, TIMER gives WORD and INT there, and WORD, INT, DWORD
            // and DINT here.
            PEDictionary<TypeClass, TypeClass[]> compRelClassicSoft = new PEDictionary<TypeClass, TypeClass[]>();

            // REAL and DWORD list each other, and no other list holds REAL, so REAL only pairs
            // with DWORD in this table.
            compRelClassicSoft.Add(TypeClass.REAL, new TypeClass[] { TypeClass.DWORD });
            compRelClassicSoft.Add(TypeClass.DINT, new TypeClass[] { TypeClass.INT, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE, TypeClass.TIME, TypeClass.DATE, TypeClass.TOD });
            compRelClassicSoft.Add(TypeClass.INT, new TypeClass[] { TypeClass.DINT, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE, TypeClass.TIME, TypeClass.DATE, TypeClass.TOD });
            compRelClassicSoft.Add(TypeClass.DWORD, new TypeClass[] { TypeClass.REAL, TypeClass.DINT, TypeClass.INT, TypeClass.WORD, TypeClass.BYTE, TypeClass.TIME, TypeClass.DATE, TypeClass.TOD, TypeClass.CHAR });
            // WORD is the only list that holds S5TIME, matching the S5TIME key below that lists
            // only WORD; DWORD and BYTE leave S5TIME out.
            compRelClassicSoft.Add(TypeClass.WORD, new TypeClass[] { TypeClass.DINT, TypeClass.INT, TypeClass.DWORD, TypeClass.BYTE, TypeClass.TIME, TypeClass.S5TIME, TypeClass.DATE, TypeClass.TOD, TypeClass.CHAR });
            compRelClassicSoft.Add(TypeClass.BYTE, new TypeClass[] { TypeClass.DINT, TypeClass.INT, TypeClass.DWORD, TypeClass.WORD, TypeClass.TIME, TypeClass.DATE, TypeClass.TOD, TypeClass.CHAR });
            compRelClassicSoft.Add(TypeClass.TIME, new TypeClass[] { TypeClass.DINT, TypeClass.INT, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE });
            compRelClassicSoft.Add(TypeClass.S5TIME, new TypeClass[] { TypeClass.WORD });
            compRelClassicSoft.Add(TypeClass.DATE, new TypeClass[] { TypeClass.DINT, TypeClass.INT, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE });
            compRelClassicSoft.Add(TypeClass.TOD, new TypeClass[] { TypeClass.DINT, TypeClass.INT, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE });
            // CHAR lists DWORD, WORD and BYTE, and each of those three lists CHAR back, while INT
            // and DINT do not include CHAR.
            compRelClassicSoft.Add(TypeClass.CHAR, new TypeClass[] { TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE });
            // Unlike most other keys, TIMER and COUNTER get no pair back: WORD's list, for
            // example, has no TIMER, so lookups work only from these two keys.
            compRelClassicSoft.Add(TypeClass.TIMER, new TypeClass[] { TypeClass.WORD, TypeClass.INT, TypeClass.DWORD, TypeClass.DINT });
            compRelClassicSoft.Add(TypeClass.COUNTER, new TypeClass[] { TypeClass.WORD, TypeClass.INT, TypeClass.DWORD, TypeClass.DINT });
            // The classic soft table ends with 13 keys.
            MoveDataTypeCheckClassicSoft = new ReadOnlyDictionary<TypeClass, TypeClass[]>(compRelClassicSoft);

            #endregion

            #region Compatible Datatypes For Move Plus
            // Keys form chains in which each later key lists the earlier key's types plus that
            // earlier key itself. UDINT gives ULINT, UINT gives ULINT and UDINT, and USINT adds
            // UINT; DWORD, WORD and BYTE follow the same layout starting from LWORD.
            PEDictionary<TypeClass, TypeClass[]> compRelPlusHard = new PEDictionary<TypeClass, TypeClass[]>();

            compRelPlusHard.Add(TypeClass.UDINT, new TypeClass[] { TypeClass.ULINT });
            compRelPlusHard.Add(TypeClass.UINT, new TypeClass[] { TypeClass.ULINT, TypeClass.UDINT });
            compRelPlusHard.Add(TypeClass.USINT, new TypeClass[] { TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT });
            compRelPlusHard.Add(TypeClass.DWORD, new TypeClass[] { TypeClass.LWORD });
            compRelPlusHard.Add(TypeClass.WORD, new TypeClass[] { TypeClass.LWORD, TypeClass.DWORD });
            compRelPlusHard.Add(TypeClass.BYTE, new TypeClass[] { TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD });
            // Compared with the classic hard table, TIMER and COUNTER also list UINT here.
            compRelPlusHard.Add(TypeClass.TIMER, new TypeClass[] { TypeClass.WORD, TypeClass.INT, TypeClass.UINT });
            compRelPlusHard.Add(TypeClass.COUNTER, new TypeClass[] { TypeClass.WORD, TypeClass.INT, TypeClass.UINT });

            // Every pair in this table also appears in the plus soft table below, for example
            // USINT with UINT.
            MoveDataTypeCheckPlusHard = new ReadOnlyDictionary<TypeClass, TypeClass[]>(compRelPlusHard);

            #endregion

            #region Compatible Datatypes For Move Plus Weak
            // The largest table, with 25 keys; it follows the classic soft layout, extended with
            // the unsigned integers, the L-prefixed types and WCHAR.
            PEDictionary<TypeClass, TypeClass[]> compRelPlusSoft = new PEDictionary<TypeClass, TypeClass[]>();

            // LREAL pairs only with LWORD and REAL only with DWORD; each is listed back by its
            // partner and by no other key.
            compRelPlusSoft.Add(TypeClass.LREAL, new TypeClass[] { TypeClass.LWORD });
            compRelPlusSoft.Add(TypeClass.REAL, new TypeClass[] { TypeClass.DWORD });
            // The eight integer keys from LINT to USINT each list the other seven integers, LWORD,
            // DWORD, WORD and BYTE, and LTIME, TIME, LDT, DATE, LTOD and TOD, for 17 entries per
            // list.
            compRelPlusSoft.Add(TypeClass.LINT, new TypeClass[] { TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE, TypeClass.LTIME, TypeClass.TIME, TypeClass.LDT, TypeClass.DATE, TypeClass.LTOD, TypeClass.TOD });
            compRelPlusSoft.Add(TypeClass.DINT, new TypeClass[] { TypeClass.LINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE, TypeClass.LTIME, TypeClass.TIME, TypeClass.LDT, TypeClass.DATE, TypeClass.LTOD, TypeClass.TOD });
            compRelPlusSoft.Add(TypeClass.INT, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE, TypeClass.LTIME, TypeClass.TIME, TypeClass.LDT, TypeClass.DATE, TypeClass.LTOD, TypeClass.TOD });
            compRelPlusSoft.Add(TypeClass.SINT, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE, TypeClass.LTIME, TypeClass.TIME, TypeClass.LDT, TypeClass.DATE, TypeClass.LTOD, TypeClass.TOD });
            compRelPlusSoft.Add(TypeClass.ULINT, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE, TypeClass.LTIME, TypeClass.TIME, TypeClass.LDT, TypeClass.DATE, TypeClass.LTOD, TypeClass.TOD });
            compRelPlusSoft.Add(TypeClass.UDINT, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE, TypeClass.LTIME, TypeClass.TIME, TypeClass.LDT, TypeClass.DATE, TypeClass.LTOD, TypeClass.TOD });
            compRelPlusSoft.Add(TypeClass.UINT, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE, TypeClass.LTIME, TypeClass.TIME, TypeClass.LDT, TypeClass.DATE, TypeClass.LTOD, TypeClass.TOD });
            compRelPlusSoft.Add(TypeClass.USINT, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE, TypeClass.LTIME, TypeClass.TIME, TypeClass.LDT, TypeClass.DATE, TypeClass.LTOD, TypeClass.TOD });
            // LWORD also lists LREAL, and DWORD also lists REAL; both add WCHAR and CHAR for 20
            // entries. WORD takes S5TIME instead of a real type, again for 20, and BYTE keeps CHAR
            // but drops WCHAR, for 18.
            compRelPlusSoft.Add(TypeClass.LWORD, new TypeClass[] { TypeClass.LREAL, TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE, TypeClass.LTIME, TypeClass.TIME, TypeClass.LDT, TypeClass.DATE, TypeClass.LTOD, TypeClass.TOD, TypeClass.WCHAR, TypeClass.CHAR });
            compRelPlusSoft.Add(TypeClass.DWORD, new TypeClass[] { TypeClass.REAL, TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.WORD, TypeClass.BYTE, TypeClass.LTIME, TypeClass.TIME, TypeClass.LDT, TypeClass.DATE, TypeClass.LTOD, TypeClass.TOD, TypeClass.WCHAR, TypeClass.CHAR });
            compRelPlusSoft.Add(TypeClass.WORD, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.BYTE, TypeClass.LTIME, TypeClass.TIME, TypeClass.S5TIME, TypeClass.LDT, TypeClass.DATE, TypeClass.LTOD, TypeClass.TOD, TypeClass.WCHAR, TypeClass.CHAR });
            compRelPlusSoft.Add(TypeClass.BYTE, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.LTIME, TypeClass.TIME, TypeClass.LDT, TypeClass.DATE, TypeClass.LTOD, TypeClass.TOD, TypeClass.CHAR });
            // The date and time keys list the eight integers and four bit strings but no other
            // date or time type, so TIME to DATE, for example, is not in this table.
            compRelPlusSoft.Add(TypeClass.LTIME, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE });
            compRelPlusSoft.Add(TypeClass.TIME, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE });
            // S5TIME stays paired with WORD only, as in the classic soft table.
            compRelPlusSoft.Add(TypeClass.S5TIME, new TypeClass[] { TypeClass.WORD });
            compRelPlusSoft.Add(TypeClass.LDT, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE });
            compRelPlusSoft.Add(TypeClass.DATE, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE });
            compRelPlusSoft.Add(TypeClass.LTOD, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE });
            compRelPlusSoft.Add(TypeClass.TOD, new TypeClass[] { TypeClass.LINT, TypeClass.DINT, TypeClass.INT, TypeClass.SINT, TypeClass.ULINT, TypeClass.UDINT, TypeClass.UINT, TypeClass.USINT, TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE });
            // WCHAR leaves out BYTE while CHAR keeps it, matching BYTE's list above, which holds
            // CHAR but not WCHAR.
            compRelPlusSoft.Add(TypeClass.WCHAR, new TypeClass[] { TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD });
            compRelPlusSoft.Add(TypeClass.CHAR, new TypeClass[] { TypeClass.LWORD, TypeClass.DWORD, TypeClass.WORD, TypeClass.BYTE });
            // TIMER and COUNTER gain UINT and UDINT over their classic soft lists, and as there,
            // no other key lists them back.
            compRelPlusSoft.Add(TypeClass.TIMER, new TypeClass[] { TypeClass.WORD, TypeClass.INT, TypeClass.UINT, TypeClass.DWORD, TypeClass.DINT, TypeClass.UDINT });
            compRelPlusSoft.Add(TypeClass.COUNTER, new TypeClass[] { TypeClass.WORD, TypeClass.INT, TypeClass.UINT, TypeClass.DWORD, TypeClass.DINT, TypeClass.UDINT });

            // Published last, so the plus soft member is the final one to change when this method
            // runs.
            MoveDataTypeCheckPlusSoft = new ReadOnlyDictionary<TypeClass, TypeClass[]>(compRelPlusSoft);

            #endregion
        }
        #endregion
    }
}
