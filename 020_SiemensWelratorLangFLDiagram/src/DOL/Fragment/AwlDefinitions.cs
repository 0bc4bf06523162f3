/*
 * Holds three lookup tables, built once in the static constructor, that turn diagram gates and
 * type pairs into AWL instructions, plus the lookup methods over them. GetAwlCommand picks an
 * operator from a gate and its operand type. GetConversion returns an ordered list of mnemonic
 * strings that converts one type into another, steering WORD through BCD16 or BCD32.
 * GetClassicConversion returns a single operator for a source and destination pair, and
 * GetRelation maps comparison and flag gates to a Condition without using any table. The outer
 * dictionaries are wrapped read-only after construction and are shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using AwlOperator = Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator;
using Condition = Siemens.Welrator.PlcLanguages.PLInterface.Condition;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fragment
{
    // Inside the namespace: the namespaces ...Gates and ...TypeSystem would hide them at file level.
    using Gates = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal;
    using TypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
    /// <summary>
    /// Apart from the three static tables the class has no state, and every public member only
    /// reads them, so each result depends only on the arguments.
    /// </summary>
    internal static class AwlDefinitions
    {
        #region TIA Commands

        /// <summary>
        /// The runtime runs this once, before the first member access, so the readonly fields are
        /// filled before any lookup. The three builders do not depend on each other, so their order
        /// does not matter.
        /// </summary>
        static AwlDefinitions()
        {
            m_CommandHash = InitCommandHash();
            m_ConversionHash = InitConversionHash();
            m_ClassicConversionHash = InitClassicConversionHash();
        }

        /// <summary>
        /// Gets a read-only dictionary containing AWL commands for abstract
        /// gate types.
        /// </summary>
        public static IDictionary<Gates, IDictionary<TypeSystem, AwlOperator>> CommandHash
        {
            get
            {
                return m_CommandHash;
            }
        }

        /// <summary>
        /// Constructs a dictionary containing TIA AWL commands for abstract gate types.
        /// </summary>
        /// <returns>dictionary containing TIA AWL commands</returns>
        private static IDictionary<Gates, IDictionary<TypeSystem, AwlOperator>>
            InitCommandHash()
        {
            // The outer map is keyed by gate. Each inner map lists only the operand types that
            // gate supports, and a type missing there has no instruction for that gate.
            var commandHash =
                new Dictionary<Gates, IDictionary<TypeSystem, AwlOperator>>();

            // This variable is reused for every gate, but a fresh Dictionary is assigned before
            // each one, so no two gates share an inner map.
            IDictionary<TypeSystem, AwlOperator> gateHash = null;

            // Add

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            // Each arithmetic gate maps one operator per numeric type: INT, DINT and REAL.
            // Bit-string types such as WORD have no entry here.
            gateHash[TypeSystem.Int] = AwlOperator.ADDI;
            gateHash[TypeSystem.Dint] = AwlOperator.ADDD;
            gateHash[TypeSystem.Real] = AwlOperator.ADDR;
            commandHash[Gates.Add] = gateHash;

            // Sub

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Int] = AwlOperator.SUBI;
            gateHash[TypeSystem.Dint] = AwlOperator.SUBD;
            gateHash[TypeSystem.Real] = AwlOperator.SUBR;
            commandHash[Gates.Sub] = gateHash;

            // Mul

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Int] = AwlOperator.MULI;
            gateHash[TypeSystem.Dint] = AwlOperator.MULD;
            gateHash[TypeSystem.Real] = AwlOperator.MULR;
            commandHash[Gates.Mul] = gateHash;

            // Div

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Int] = AwlOperator.DIVI;
            gateHash[TypeSystem.Dint] = AwlOperator.DIVD;
            gateHash[TypeSystem.Real] = AwlOperator.DIVR;
            commandHash[Gates.Div] = gateHash;

            // Shl

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            // A left shift needs no sign handling, so INT and WORD share SLW, and DINT and DWORD
            // share SLD.
            gateHash[TypeSystem.Int] = AwlOperator.SLW;
            gateHash[TypeSystem.Dint] = AwlOperator.SLD;
            gateHash[TypeSystem.Word] = AwlOperator.SLW;
            gateHash[TypeSystem.Dword] = AwlOperator.SLD;
            commandHash[Gates.Shl] = gateHash;

            // Shr

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            // Right shifts are split by type. WORD and DWORD use SRW and SRD, while the signed INT
            // and DINT use SSI and SSD.
            gateHash[TypeSystem.Word] = AwlOperator.SRW;
            gateHash[TypeSystem.Dword] = AwlOperator.SRD;
            gateHash[TypeSystem.Int] = AwlOperator.SSI;
            gateHash[TypeSystem.Dint] = AwlOperator.SSD;
            commandHash[Gates.Shr] = gateHash;

            // Rol

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            // Rotation is listed only for DWORD, so a rotate on any other operand type has no
            // entry.
            gateHash[TypeSystem.Dword] = AwlOperator.RLD;
            commandHash[Gates.Rol] = gateHash;

            // Ror

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Dword] = AwlOperator.RRD;
            commandHash[Gates.Ror] = gateHash;

            // WordAnd

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            // WORD takes the 16-bit logic form and DWORD the 32-bit form. Integer and REAL
            // operands have no entry for the word logic gates.
            gateHash[TypeSystem.Word] = AwlOperator.AW;
            gateHash[TypeSystem.Dword] = AwlOperator.AD;
            commandHash[Gates.WordAnd] = gateHash;

            // WordOr

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Word] = AwlOperator.OW;
            gateHash[TypeSystem.Dword] = AwlOperator.OD;
            commandHash[Gates.WordOr] = gateHash;

            // WordXor

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Word] = AwlOperator.XOW;
            gateHash[TypeSystem.Dword] = AwlOperator.XOD;
            commandHash[Gates.WordXor] = gateHash;

            // Neg

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Int] = AwlOperator.NEGI;
            gateHash[TypeSystem.Dint] = AwlOperator.NEGD;
            gateHash[TypeSystem.Real] = AwlOperator.NEGR;
            commandHash[Gates.Neg] = gateHash;

            // Inv

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Int] = AwlOperator.INVI;
            gateHash[TypeSystem.Dint] = AwlOperator.INVD;
            commandHash[Gates.Inv] = gateHash;

            // Gt

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            // Ordered comparisons accept only INT, DINT and REAL, unlike Ne and Eq below, which
            // also take BYTE, WORD and DWORD.
            gateHash[TypeSystem.Int] = AwlOperator.GTI;
            gateHash[TypeSystem.Dint] = AwlOperator.GTD;
            gateHash[TypeSystem.Real] = AwlOperator.GTR;
            commandHash[Gates.Gt] = gateHash;

            // Lt

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Int] = AwlOperator.LTI;
            gateHash[TypeSystem.Dint] = AwlOperator.LTD;
            gateHash[TypeSystem.Real] = AwlOperator.LTR;
            commandHash[Gates.Lt] = gateHash;

            // Ne

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            // Byte and WORD reuse the integer compare and DWORD reuses the double-integer compare,
            // so an inequality test on bit strings is done as a compare of same-width integers.
            gateHash[TypeSystem.Byte] = AwlOperator.NEI;
            gateHash[TypeSystem.Word] = AwlOperator.NEI;
            gateHash[TypeSystem.Int] = AwlOperator.NEI;
            gateHash[TypeSystem.Dword] = AwlOperator.NED;
            gateHash[TypeSystem.Dint] = AwlOperator.NED;
            gateHash[TypeSystem.Real] = AwlOperator.NER;
            commandHash[Gates.Ne] = gateHash;

            // Eq

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Byte] = AwlOperator.EQI;
            gateHash[TypeSystem.Word] = AwlOperator.EQI;
            gateHash[TypeSystem.Int] = AwlOperator.EQI;
            gateHash[TypeSystem.Dword] = AwlOperator.EQD;
            gateHash[TypeSystem.Dint] = AwlOperator.EQD;
            gateHash[TypeSystem.Real] = AwlOperator.EQR;
            commandHash[Gates.Eq] = gateHash;

            // Ge

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Int] = AwlOperator.GEI;
            gateHash[TypeSystem.Dint] = AwlOperator.GED;
            gateHash[TypeSystem.Real] = AwlOperator.GER;
            commandHash[Gates.Ge] = gateHash;

            // Le

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Int] = AwlOperator.LEI;
            gateHash[TypeSystem.Dint] = AwlOperator.LED;
            gateHash[TypeSystem.Real] = AwlOperator.LER;
            commandHash[Gates.Le] = gateHash;

            // Inv

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Int] = AwlOperator.INVI;
            gateHash[TypeSystem.Dint] = AwlOperator.INVD;
            commandHash[Gates.Inv] = gateHash;

            // Mod

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            // Modulo exists only for DINT, so an INT operand finds no entry.
            gateHash[TypeSystem.Dint] = AwlOperator.MODD;
            commandHash[Gates.Mod] = gateHash;

            // Round

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            // The rounding gates and every math function from here on accept only REAL operands.
            gateHash[TypeSystem.Real] = AwlOperator.RND;
            commandHash[Gates.Round] = gateHash;

            // Trunc

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.TRUNC;
            commandHash[Gates.Trunc] = gateHash;

            // Ceil

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            // Ceil maps to RNDP and Floor maps to RNDM, while Round uses RND and Trunc uses TRUNC.
            gateHash[TypeSystem.Real] = AwlOperator.RNDP;
            commandHash[Gates.Ceil] = gateHash;

            // Floor

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.RNDM;
            commandHash[Gates.Floor] = gateHash;

            // Abs

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.ABS;
            commandHash[Gates.Abs] = gateHash;

            // Sqr

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.SQR;
            commandHash[Gates.Sqr] = gateHash;

            // Sqrt

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.SQRT;
            commandHash[Gates.Sqrt] = gateHash;

            // Exp

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.EXP;
            commandHash[Gates.Exp] = gateHash;

            // Ln

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.LN;
            commandHash[Gates.Ln] = gateHash;

            // Sin

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.SIN;
            commandHash[Gates.Sin] = gateHash;

            // Cos

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.COS;
            commandHash[Gates.Cos] = gateHash;

            // Tan

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.TAN;
            commandHash[Gates.Tan] = gateHash;

            // Asin

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.ASIN;
            commandHash[Gates.Asin] = gateHash;

            // Acos

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.ACOS;
            commandHash[Gates.Acos] = gateHash;

            // Atan

            gateHash = new Dictionary<TypeSystem, AwlOperator>();
            gateHash[TypeSystem.Real] = AwlOperator.ATAN;
            commandHash[Gates.Atan] = gateHash;

            // Wrapping makes the outer map refuse additions and replacements once construction is
            // done.
            return new ReadOnlyDictionary<Gates, IDictionary<TypeSystem, AwlOperator>>(commandHash);
        }

        /// <summary>
        /// Builds the single-instruction conversion table used by GetClassicConversion. It is keyed
        /// by source type and then destination type, and it holds only pairs that one instruction
        /// handles.
        /// </summary>
        private static IDictionary<TypeSystem, IDictionary<TypeSystem, AwlOperator>>
            InitClassicConversionHash()
        {

            var conversionHash =
                new Dictionary<TypeSystem, IDictionary<TypeSystem, AwlOperator>>();

            // From WORD

            IDictionary<TypeSystem, AwlOperator> destHash =
                new Dictionary<TypeSystem, AwlOperator>();
            // A WORD source is read as BCD32 and maps to DINT with BTD.
            destHash[TypeSystem.Dint] = AwlOperator.BTD;
            conversionHash[TypeSystem.Word] = destHash;

            // From BCD16

            conversionHash[TypeSystem.Bcd16] = destHash = new Dictionary<TypeSystem, AwlOperator>();
            destHash[TypeSystem.Int] = AwlOperator.BTI;

            // From BCD32

            conversionHash[TypeSystem.Bcd32] = destHash = new Dictionary<TypeSystem, AwlOperator>();
            destHash[TypeSystem.Dint] = AwlOperator.BTD;

            // From INT

            conversionHash[TypeSystem.Int] = destHash = new Dictionary<TypeSystem, AwlOperator>();
            destHash[TypeSystem.Bcd16] = AwlOperator.ITB;
            destHash[TypeSystem.Dint] = AwlOperator.ITD;

            // From DINT

            conversionHash[TypeSystem.Dint] = destHash =
                new Dictionary<TypeSystem, AwlOperator>();
            destHash[TypeSystem.Bcd32] = AwlOperator.DTB;
            destHash[TypeSystem.Real] = AwlOperator.DTR;

            // From REAL

            conversionHash[TypeSystem.Real] = destHash =
                new Dictionary<TypeSystem, AwlOperator>();
            // REAL reaches DINT through RND, so the value is rounded rather than cut off.
            destHash[TypeSystem.Dint] = AwlOperator.RND;

            return new ReadOnlyDictionary<TypeSystem, IDictionary<TypeSystem, AwlOperator>>(
                conversionHash);
        }

        /// <summary>
        /// Returns appropriate AWL command for given abstract gate type and operand types.
        /// </summary>
        /// <param name="gateType">input abstract gate type</param>
        /// <param name="operandType">input first operand type</param>
        /// <returns>AWL command</returns>
        public static AwlOperator GetAwlCommand(Gates gateType, TypeSystem operandType)
        {
            // look for mnemonics dictionary
            IDictionary<TypeSystem, AwlOperator> mnemonicHash;
            // An unknown gate, or one whose inner map is null, gives the default AwlOperator value
            // instead of throwing.
            if (!CommandHash.TryGetValue(gateType, out mnemonicHash) || mnemonicHash == null)
                return default(AwlOperator);

            // The indexer throws KeyNotFoundException when the gate is known but the operand type
            // is not listed, for example Gates.Rol with TypeSystem.Word.
            return mnemonicHash[operandType];
        }
        /// <summary>
        /// Constructs a dictionary containing instructions for type conversion.
        /// </summary>
        /// <returns>dictionary containing type conversion instructions</returns>
        private static IDictionary<string, IDictionary<string, string[]>>
            InitConversionHash()
        {
            // This table is keyed by source name, then destination name, and holds the mnemonics
            // to emit in order. The keys match lowercased TypeSystem names, so GetConversion can
            // build them with Enum.GetName.
            var conversionHash = new Dictionary<string, IDictionary<string, string[]>>();

            IDictionary<string, string[]> commandHash = null;
            string[] commandList = null;

            #region From INT
            conversionHash["int"] = commandHash =
                new Dictionary<string, string[]>();
            // Converting a type to itself gives an empty array, meaning nothing to emit. Callers
            // can tell this apart from the null that GetConversion returns for an unknown source.
            commandHash["int"] = new string[0];

            commandList =
                new string[] { "ITD" };
            commandHash["dint"] = commandList;

            commandList =
                new string[] { "ITB" };
            commandHash["bcd16"] = commandList;

            // Here INT reaches BCD32 by first widening to DINT and then applying DTB. Every
            // multi-step chain in this table passes through INT or DINT in the same way.
            commandList =
                new string[] { "ITD", "DTB" };
            commandHash["bcd32"] = commandList;

            commandList =
                new string[] { "ITD", "DTR" };
            commandHash["real"] = commandList;
            #endregion From INT

            #region From DINT
            conversionHash["dint"] = commandHash =
                new Dictionary<string, string[]>();

            commandList =
                new string[] { "DTI" };
            commandHash["int"] = commandList;

            commandHash["dint"] = new string[0];

            // Narrowing DINT to BCD16 first converts to INT with DTI and then applies ITB.
            commandList =
                new string[] { "DTI", "ITB" };
            commandHash["bcd16"] = commandList;

            commandList =
                new string[] { "DTB" };
            commandHash["bcd32"] = commandList;

            commandList =
                new string[] { "DTR" };
            commandHash["real"] = commandList;
            #endregion From DINT

            #region From BCD16
            conversionHash["bcd16"] = commandHash =
                new Dictionary<string, string[]>();

            commandList =
                new string[] { "BTI" };
            commandHash["int"] = commandList;

            commandList =
                new string[] { "BTI", "ITD" };
            commandHash["dint"] = commandList;

            commandHash["bcd16"] = new string[0];

            // BCD16 converts directly only to INT, so every other target starts with BTI. For
            // example, BCD16 to REAL runs BTI, ITD and then DTR.
            commandList =
                new string[] { "BTI", "ITD", "DTB" };
            commandHash["bcd32"] = commandList;

            commandList =
                new string[] { "BTI", "ITD", "DTR" };
            commandHash["real"] = commandList;
            #endregion From BCD16

            #region From BCD32
            conversionHash["bcd32"] = commandHash =
                new Dictionary<string, string[]>();

            // BCD32 converts directly only to DINT, so each chain from it starts with BTD. It then
            // narrows with DTI or widens with DTR as needed.
            commandList =
                new string[] { "BTD", "DTI" };
            commandHash["int"] = commandList;

            commandList =
                new string[] { "BTD" };
            commandHash["dint"] = commandList;

            commandList =
                new string[] { "BTD", "DTI", "ITB" };
            commandHash["bcd16"] = commandList;

            commandHash["bcd32"] = new string[0];

            commandList =
                new string[] { "BTD", "DTR" };
            commandHash["real"] = commandList;
            #endregion From BCD32

            #region From REAL
            conversionHash["real"] = commandHash =
                new Dictionary<string, string[]>();

            // REAL leaves only through RND to DINT and then narrows as needed. REAL to INT, for
            // example, is RND followed by DTI.
            commandList =
                new string[] { "RND", "DTI" };
            commandHash["int"] = commandList;

            commandList =
                new string[] { "RND" };
            commandHash["dint"] = commandList;

            commandList =
                new string[] { "RND", "DTI", "ITB" };
            commandHash["bcd16"] = commandList;

            commandList =
                new string[] { "RND", "DTB" };
            commandHash["bcd32"] = commandList;

            commandHash["real"] = new string[0];
            #endregion From REAL

            return new ReadOnlyDictionary<string,
                IDictionary<string, string[]>>(conversionHash);
        }

        /// <summary>
        /// Returns the mnemonics for converting srcType to destType in order. It gives an empty
        /// array for the same type and null when the source name has no row.
        /// </summary>
        public static string[] GetConversion(TypeSystem srcType, TypeSystem destType)
        {
            // The enum name is lowered with the invariant culture, so TypeSystem.Bcd16 gives
            // "bcd16", which matches the table keys whatever the current culture is.
            string srcName =
                Enum.GetName(typeof(TypeSystem), srcType).ToLower(CultureInfo.InvariantCulture);
            string destName =
                Enum.GetName(typeof(TypeSystem), destType).ToLower(CultureInfo.InvariantCulture);

            string convertName = null;
            string operandName = null;

            // WORD has no row or column of its own. As a destination it is treated as BCD32 when
            // the source is REAL or DINT, and as BCD16 otherwise; a BCD32 source therefore becomes
            // BTD, DTI, ITB.
            if (destName == "word")
            {
                convertName = (srcName == "real" || srcName == "dint") ? "bcd32" : "bcd16";
            }

            // As a source, WORD is read as BCD32 when the target is REAL or DINT, and as BCD16
            // otherwise. WORD to INT, for example, looks up bcd16 to int and yields BTI.
            if (srcName == "word")
            {
                operandName = (destName == "real" || destName == "dint") ? "bcd32" : "bcd16";
            }

            IDictionary<string, string[]> commandHash;
            // When both sides are WORD, both substitutions apply. The lookup is then bcd16 to
            // bcd16, which returns an empty array.
            if (!m_ConversionHash.TryGetValue(operandName != null ? operandName : srcName, out commandHash)
                || commandHash == null)
                return null;

            // REAL to WORD, for example, reads the real row at the bcd32 column and yields RND,
            // DTB. A known source with an unlisted destination, such as INT to BYTE, makes the
            // indexer throw KeyNotFoundException rather than return null.
            return commandHash[convertName != null ? convertName : destName];
        }

        /// <summary>
        /// Returns relation corresponding to abstract gate type.
        /// </summary>
        /// <param name="type">abstract gate type</param>
        /// <returns>relation corresponding to abstract gate type or Condition.INVALID for unsupported</returns>
        public static Condition GetRelation(Gates type)
        {
            // The relation starts as INVALID, so any gate the switch does not list, such as
            // Gates.Add, returns it unchanged.
            Condition relation = Condition.INVALID;

            switch (type)
            {
                // Each comparison gate shares one relation with its Flag variant, so callers get
                // the same Condition for both forms.
                case Gates.Eq:
                case Gates.EqFlag:
                    relation = Condition.EQUAL;
                    break;
                case Gates.Ne:
                case Gates.NeFlag:
                    relation = Condition.NOTEQUAL;
                    break;
                case Gates.Gt:
                case Gates.GtFlag:
                    relation = Condition.GREATER;
                    break;
                case Gates.Lt:
                case Gates.LtFlag:
                    relation = Condition.LESS;
                    break;
                case Gates.Ge:
                case Gates.GeFlag:
                    relation = Condition.GREATEROREQUAL;
                    break;
                case Gates.Le:
                case Gates.LeFlag:
                    relation = Condition.LESSOREQUAL;
                    break;

                // These status-bit gates have no comparison partner, and each maps to its own
                // condition.
                case Gates.UoFlag:
                    relation = Condition.UOFLAG;
                    break;
                case Gates.BrFlag:
                    relation = Condition.BRFLAG;
                    break;
                case Gates.OvFlag:
                    relation = Condition.OVERFLOWFLAG;
                    break;
                case Gates.OsFlag:
                    relation = Condition.OVERFLOWS;
                    break;
            }

            return relation;
        }

        /// <summary>
        /// Returns appropriate classic conversion command from given source
        /// type to destination type.
        /// </summary>
        /// <param name="srcType">input source type</param>
        /// <param name="destType">input destination type</param>
        /// <returns>classic conversion AWL command</returns>
        public static AwlOperator GetClassicConversion(TypeSystem srcType, TypeSystem destType)
        {
            // Unlike GetAwlCommand, a missing source and a missing destination both return the
            // default AwlOperator value. Callers must check for that value rather than catch an
            // exception.
            IDictionary<TypeSystem, AwlOperator> commandHash;
            if (!m_ClassicConversionHash.TryGetValue(srcType, out commandHash) || commandHash == null)
                return default(AwlOperator);

            // INT to REAL, for example, is not a single-instruction pair in this table, so it
            // returns the default value, while GetConversion gives the two-step ITD, DTR for it.
            if (!commandHash.ContainsKey(destType))
                return default(AwlOperator);

            return commandHash[destType];
        }
        #endregion TIA Commands

        #region Fields

        /// <summary>
        /// These fields are set once by the static constructor and never reassigned, since a static
        /// readonly field can only be written there or in its initializer.
        /// </summary>
        private static readonly IDictionary<Gates, IDictionary<TypeSystem, AwlOperator>>
            m_CommandHash;
        /// <summary>
        /// Only GetConversion reads this table. Unlike m_CommandHash, it has no public accessor.
        /// </summary>
        private static readonly IDictionary<string, IDictionary<string, string[]>>
            m_ConversionHash;
        private static readonly IDictionary<TypeSystem, IDictionary<TypeSystem, AwlOperator>>
            m_ClassicConversionHash;

        #endregion Fields
    }
}
