/*
 * Holds the fixed lookup tables that turn AwlOperator values, operand ranges, widths, access forms
 * and condition flags into printable text, and that parse mnemonic text back into AwlOperator
 * values. Two shared instances exist: one built for DomainModel.Mnemonic.DE and one used for every
 * other supported mnemonic. GetInstance hands them out, and the private constructor points each
 * one at either the German or the international set of tables. Instance methods read through the
 * tables chosen at construction. Width, access, operand-type and cross-reference usage lookups are
 * static because both sets share them. Array-backed lookups index directly by an enum's numeric
 * value, so table positions must stay aligned with those values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using DomainModel = Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl
{
    /// <summary>
    /// Mnemonic-specific printable strings and bidirectional mapping between mnemonics and their enumerations
    /// </summary>
    public class AwlTables
    {
        /// <summary>
        /// The mnemonic set this instance was built for. MnemonicToEnum reads it to decide which
        /// mnemonic dictionary to search first, and the constructor reads it once to pick the
        /// German or the international tables.
        /// </summary>
        private readonly DomainModel.Mnemonic m_Mnemonic;

        /// <summary>
        /// Operator texts indexed by the numeric value of AwlOperator. The field holds a reference
        /// to one of the two static arrays, so both the instance and OperatorString(AwlOperator)
        /// read the shared array directly.
        /// </summary>
        private readonly string[] m_OperatorString;
        /// <summary>
        /// Range texts indexed by the numeric value of OperandRange. It refers to
        /// s_RangeStringGerman or s_RangeStringInternational, depending on the mnemonic passed to
        /// the constructor.
        /// </summary>
        private readonly string[] m_RangeString;
        /// <summary>
        /// Condition-to-text dictionary used by ConditionToString. For the German instance it
        /// points to s_ConditionToStringGerman, otherwise to s_CondtionToStringInternational; the
        /// two differ only in the text for Condition.BinaryResult.
        /// </summary>
        private readonly PEDictionary<Condition, string>     m_ConditionToString;
        /// <summary>
        /// Flag-text-to-condition dictionary behind FlagsToCondtion and FlagsToCondtionContainsKey.
        /// Its keys carry a trailing 0 for the comparison conditions, for example "&gt;0", unlike
        /// the texts in m_ConditionToString.
        /// </summary>
        private readonly PEDictionary<string, Condition>     m_FlagToCondition;
        /// <summary>
        /// Width-keyword dictionary read by OperandWidthOf(char). Both instances end up with the
        /// same dictionary object, because s_KeywordToWidthInternational is assigned the German
        /// one.
        /// </summary>
        private readonly PEDictionary<string, OperandWidth> m_KeywordToWidth;

        /// <summary>
        /// German operator texts, one per numeric AwlOperator value; OperatorString indexes it with
        /// (int)op. An empty string marks a position with no printable text. Some texts appear at
        /// more than one position, such as L, T, LAR1, TAR1, TAR2 and NOP. Printing is therefore
        /// not one-to-one for those operators: MnemonicToEnum turns "L" back into LOADI only. This
        /// array must keep the same length and layout as s_OperatorStringInternational and as the
        /// rows of s_opndUsage. Inserting or removing one entry shifts every later operator to the
        /// wrong text and the wrong usage row.
        /// </summary>
        private static readonly string[] s_OperatorStringGerman = new []
        { "", "U", "UN", "O", "ON", "X", "XN", "S", "R", "=", "", "FP", "FN", "", "", "", "L", "T", "LAR1", "LAR2", "TAR1", "TAR2",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "SV", "", "FR", "LC", "SA", "SS", "SE", "SI",
            "", "", "", "", "", "", "", "", "", "", "", "", "ZR", "ZV", "", "", "", "CALL", "CC", "UC",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "AUF", "AUFDI", "", "", "", "", "", "",
            "<=I", "<=R", "<=D", "<>I", "<>R", "<>D", ">=I", ">=R", ">=D", "<I", "<R", "<D", ">I", ">R", ">D", "==I", "==R", "==D", "", "", "", "", "", "",
            "SPA", "SPB", "SPO", "SPZ", "SPP", "SPM", "SPN", "SPBN", "SPBB", "SPBNB", "SPBI", "SPBIN", "SPS", "SPU", "SPMZ", "SPPZ", "LOOP", "SPL", "", "+", "", "",
            "SLD", "SLW", "SRD", "SRW", "SSD", "SSI", "RLD", "RRD", "BLD", "+AR1", "+AR2", "INC", "DEC", "UW", "OW", "XOW", "UD", "OD", "XOD", "U(", "UN(", "O(",
            "", "", "", "", "", "", "", "", "", "ON(", "", "", "X(", "XN(", "", "", "", "", "", "",
            "INVI", "NEGI", "INVD", "NEGD", "NEGR", "ABS", "SQRT", "SQR", "LN", "EXP", "SIN", "ASIN", "COS", "ACOS", "TAN", "ATAN",
            "RLDA", "RRDA", "BTI", "ITB", "BTD", "DTB", "DTR", "", "RND", "RND-", "RND+", "TRUNC", "ITD", "TAW", "TAD", "TAR1", "TAR2", "L",
            "+I", "-I", "*I", "/I", "+D", "-D", "*D", "/D", "MOD", "L", "L", "L", "L", "+R", "-R", "*R", "/R", "TAK",
            "LEAVE", "PUSH", "POP", "SET", "NOT", "CLR", "BEB", ")", "T", "SAVE", "BE", "NOP", "NOP", "MCR(", ")MCR", "MCRA", "MCRD", "ENT",
            "LAR1", "LAR1", "LAR2", "TAR1", "TAR", "TDB", "", "", "", "", "", "", "", "BEA"
        };

        /// <summary>
        /// International operator texts, laid out position by position like s_OperatorStringGerman;
        /// only the texts differ. For example, position 1 prints A instead of U, the jump block
        /// prints JU, JC and so on instead of SPA, SPB, and the block-open entries print OPN and
        /// OPNDI instead of AUF and AUFDI. Other pairs include CD/ZR, CU/ZV, CAW/TAW, CAD/TAD,
        /// BEC/BEB, BEU/BEA, CAR/TAR and CDB/TDB. The timer entries swap letters between the sets:
        /// the international SE sits at the position where the German table has SV.
        /// </summary>
        private static readonly string[] s_OperatorStringInternational = new []
        { "", "A", "AN", "O", "ON", "X", "XN", "S", "R", "=", "", "FP", "FN", "", "", "", "L", "T", "LAR1", "LAR2", "TAR1", "TAR2",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "SE", "", "FR", "LC", "SF", "SS", "SD", "SP",
            "", "", "", "", "", "", "", "", "", "", "", "", "CD", "CU", "", "", "", "CALL", "CC", "UC",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "OPN", "OPNDI", "", "", "", "", "", "",
            "<=I", "<=R", "<=D", "<>I", "<>R", "<>D", ">=I", ">=R", ">=D", "<I", "<R", "<D", ">I", ">R", ">D", "==I", "==R", "==D", "", "", "", "", "", "",
            "JU", "JC", "JO", "JZ", "JP", "JM", "JN", "JCN", "JCB", "JNB", "JBI", "JNBI", "JOS", "JUO", "JMZ", "JPZ", "LOOP", "JL", "", "+", "", "",
            "SLD", "SLW", "SRD", "SRW", "SSD", "SSI", "RLD", "RRD", "BLD", "+AR1", "+AR2", "INC", "DEC", "AW", "OW", "XOW", "AD", "OD", "XOD", "A(", "AN(", "O(",
            "", "", "", "", "", "", "", "", "", "ON(", "", "", "X(", "XN(", "", "", "", "", "", "",
            "INVI", "NEGI", "INVD", "NEGD", "NEGR", "ABS", "SQRT", "SQR", "LN", "EXP", "SIN", "ASIN", "COS", "ACOS", "TAN", "ATAN",
            "RLDA", "RRDA", "BTI", "ITB", "BTD", "DTB", "DTR", "", "RND", "RND-", "RND+", "TRUNC", "ITD", "CAW", "CAD", "TAR1", "TAR2", "L",
            "+I", "-I", "*I", "/I", "+D", "-D", "*D", "/D", "MOD", "L", "L", "L", "L", "+R", "-R", "*R", "/R", "TAK",
            "LEAVE", "PUSH", "POP", "SET", "NOT", "CLR", "BEC", ")", "T", "SAVE", "BE", "NOP", "NOP", "MCR(", ")MCR", "MCRA", "MCRD", "ENT",
            "LAR1", "LAR1", "LAR2", "TAR1", "CAR", "CDB", "", "", "", "", "", "", "", "BEU"
        };

        /// <summary>
        /// Cross-reference access kinds for each operator, with one row per numeric AwlOperator
        /// value and two columns for operand 1 and operand 2. Usage reads it as [(int)operation,
        /// operandNumber - 1]. The rows line up with the operator text arrays. Row 1 (U/A) is
        /// ReadUsage, rows 7 to 9 (S, R, =) are WriteUsage, and rows 11 and 12 (FP, FN) are
        /// ChangeUsage. The CALL row combines ExecUsage and CallUsage with OpenUsage for the second
        /// operand. The AUF/OPN rows combine OpenUsage and ReadUsage, and the jump block is
        /// ExecUsage only. Kinds are combined with |, so one cell may carry several kinds at once.
        /// </summary>
        private static readonly CrossRefAccessKind[,] s_opndUsage =
        {
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ChangeUsage,CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ChangeUsage,CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.WriteUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage | CrossRefAccessKind.CallUsage, CrossRefAccessKind.OpenUsage},
            { CrossRefAccessKind.ExecUsage | CrossRefAccessKind.CallUsage | CrossRefAccessKind.WriteUsage, CrossRefAccessKind.OpenUsage},
            { CrossRefAccessKind.ExecUsage | CrossRefAccessKind.CallUsage | CrossRefAccessKind.ReadUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.OpenUsage | CrossRefAccessKind.ReadUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.OpenUsage | CrossRefAccessKind.ReadUsage, CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ExecUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.ReadUsage,  CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage},
            { CrossRefAccessKind.NoUsage,    CrossRefAccessKind.NoUsage}
        };

        /// <summary>
        /// German mnemonic text to AwlOperator, used by MnemonicToEnum. All keys are upper case,
        /// because MnemonicToEnum upper-cases its input before looking it up. Enum names don't
        /// always match the text: ")" yields AwlOperator.BEC, "MOD" yields MULDUP, and "TAK" yields
        /// EXCHANGE. "TCC" maps to AwlOperator.T and has no counterpart in the international
        /// dictionary. Each text maps to a single operator, even where the operator text arrays
        /// show that text at several positions.
        /// </summary>
        private static readonly PEDictionary<string, AwlOperator> GermanMnemonic2Enum =
                new PEDictionary<string, AwlOperator>(300)
                {
                    //Standard mnemonics
                    {"", AwlOperator.none},
                    {"U", AwlOperator.STA},  // AND
                    {"UN", AwlOperator.STAN}, // AND NOT
                    {"O", AwlOperator.OR}, //OR
                    {"ON", AwlOperator.ORN}, //OR NOT
                    {"X", AwlOperator.XOR}, // XOR
                    {"XN", AwlOperator.XORN}, //XOR NOT
                    {"S", AwlOperator.SET}, //Set
                    {"R", AwlOperator.CLEAR}, // Reset
                    {"=", AwlOperator.OUT}, //Assign
                    {"FP", AwlOperator.STAP}, //Pos Flank
                    {"FN", AwlOperator.STAN_1}, //Neg Flank

                    {"L", AwlOperator.LOADI},     //Load Accumulator with value
                    {"T", AwlOperator.TRANSFERI}, //Transfer Accumulator

                    {"LAR1", AwlOperator.LARi1}, //Load AR1
                    {"LAR2", AwlOperator.LARi2}, //Load AR2
                    {"TAR1",AwlOperator.TARi1},  //Transfer AR1
                    {"TAR2", AwlOperator.TARi2}, //Transfer AR2

                    {"SV", AwlOperator.SV},     //Timers:
                    {"FR", AwlOperator.FR},
                    {"LC", AwlOperator.LC},
                    {"SA", AwlOperator.SA},
                    {"SS", AwlOperator.SS},
                    {"SE", AwlOperator.SE},
                    {"SI", AwlOperator.SI},

                    {"ZR",AwlOperator.ZR},
                    {"ZV", AwlOperator.ZV},

                    {"CALL", AwlOperator.CALL}, //Call
                    {"CC", AwlOperator.CC},    //Conditional Call
                    {"UC", AwlOperator.UC},    //Unconditional Call

                    {"AUF", AwlOperator.AUF},          //OpenDB
                    {"AUFDI" , AwlOperator.AUFDI},
                    //Comparison
                    {"<=I", AwlOperator.ILE},
                    {"<=R", AwlOperator.FLE},
                    {"<=D", AwlOperator.DLE},
                    {"<>I", AwlOperator.ILTGT},
                    {"<>R", AwlOperator.FLTGT},
                    {"<>D", AwlOperator.DLTGT},
                    {">=I", AwlOperator.IGE},
                    {">=R", AwlOperator.FGE},
                    {">=D", AwlOperator.DGE},
                    {"<I", AwlOperator.ILT},
                    {"<R", AwlOperator.FLT},
                    {"<D", AwlOperator.DLT},
                    {">I", AwlOperator.IGT},
                    {">R", AwlOperator.FGT},
                    {">D", AwlOperator.DGT},
                    {"==I", AwlOperator.IEQ},
                    {"==R", AwlOperator.FEQ},
                    {"==D", AwlOperator.DEQ},

                    //Branch Commands
                    {"SPA", AwlOperator.JU},
                    {"SPB", AwlOperator.JC},
                    {"SPO", AwlOperator.JO},
                    {"SPZ", AwlOperator.JZ},
                    {"SPP", AwlOperator.JP},
                    {"SPM", AwlOperator.JM},
                    {"SPN", AwlOperator.JN},
                    {"SPBN", AwlOperator.JCN},
                    {"SPBB", AwlOperator.JCB},
                    {"SPBNB", AwlOperator.JNB},
                    {"SPBI", AwlOperator.JBI},
                    {"SPBIN", AwlOperator.JNBI},
                    {"SPS", AwlOperator.JOS},
                    {"SPU", AwlOperator.JUO},
                    {"SPMZ", AwlOperator.JMZ},
                    {"SPPZ", AwlOperator.JPZ},
                    {"LOOP", AwlOperator.Loop},
                    {"SPL", AwlOperator.JL},

                    {"+", AwlOperator.PLUS},

                    //shift
                    {"SLD", AwlOperator.SLD},
                    {"SLW", AwlOperator.SLW},
                    {"SRD", AwlOperator.SRD},
                    {"SRW", AwlOperator.SRW},
                    {"SSD", AwlOperator.SSD},
                    {"SSI", AwlOperator.SSI},
                    {"RLD", AwlOperator.RLD},
                    {"RRD", AwlOperator.RRD},
                    {"BLD", AwlOperator.BLD},
                    {"+AR1", AwlOperator.PlusAR1},
                    {"+AR2", AwlOperator.PlusAR2},
                    {"INC", AwlOperator.INC},
                    {"DEC", AwlOperator.DEC},

                    //Word Logic commands
                    {"UW", AwlOperator.UW},
                    {"OW", AwlOperator.OW},
                    {"XOW", AwlOperator.XOW},
                    {"UD", AwlOperator.UD},
                    {"OD", AwlOperator.OD},
                    {"XOD", AwlOperator.XOD},
                    {"U(", AwlOperator.STAQ},
                    {"UN(", AwlOperator.STA_QNA},
                    {"O(", AwlOperator.ORQ},
                    {"ON(",AwlOperator.ORQNA},
                    {"X(", AwlOperator.XORQ},
                    {"XN(",AwlOperator.XORQNA},

                    //Unary Number
                    {"INVI", AwlOperator.INVI},
                    {"NEGI", AwlOperator.NEGI},
                    {"INVD", AwlOperator.INVD},
                    {"NEGD",AwlOperator.NEGD},
                    {"NEGR", AwlOperator.FNEG},
                    {"ABS",AwlOperator.ABS},
                    {"SQRT", AwlOperator.SQRT},
                    {"SQR", AwlOperator.SQR},
                    {"LN", AwlOperator.LN},
                    {"EXP", AwlOperator.EXP},
                    {"SIN", AwlOperator.SIN},
                    {"ASIN", AwlOperator.ASIN},
                    {"COS", AwlOperator.COS},
                    {"ACOS",AwlOperator.ACOS},
                    {"TAN", AwlOperator.TAN},
                    {"ATAN", AwlOperator.ATAN},

                    {"RLDA", AwlOperator.RLDA},
                    {"RRDA", AwlOperator.RRDA},
                    {"BTI", AwlOperator.BTI},
                    {"ITB", AwlOperator.ITB},
                    {"BTD", AwlOperator.BTD},
                    {"DTB", AwlOperator.DTB},
                    {"DTR", AwlOperator.DTR},

                    {"RND", AwlOperator.RND},
                    {"RND-", AwlOperator.RND_},
                    {"RND+", AwlOperator.RND_PLUS},
                    {"TRUNC", AwlOperator.TRUNC},
                    {"ITD", AwlOperator.ITD},
                    {"TAW",AwlOperator.TAW},
                    {"TAD", AwlOperator.TAD},

                    {"+I", AwlOperator.ADDI},
                    {"-I", AwlOperator.SUBI},
                    {"*I", AwlOperator.MULI},
                    {"/I", AwlOperator.DIVI},
                    {"+D", AwlOperator.ADDD},
                    {"-D", AwlOperator.SUBD},
                    {"*D", AwlOperator.MULD},
                    {"/D", AwlOperator.DIVD},
                    {"MOD",AwlOperator.MULDUP},
                    {"+R", AwlOperator.FADD},
                    {"-R", AwlOperator.FSUB},
                    {"*R", AwlOperator.FMUL},
                    {"/R", AwlOperator.FDIV},

                    {"TAK",AwlOperator.EXCHANGE},
                    {"LEAVE", AwlOperator.LEAVE},

                    {"PUSH", AwlOperator.PUSH},
                    {"POP", AwlOperator.POP},

                    {"SET", AwlOperator.SET_RLO},
                    {"NOT", AwlOperator.NOT},
                    {"CLR", AwlOperator.CLR},
                    {"BEB", AwlOperator.BEB},
                    {")", AwlOperator.BEC},
                    {"TCC", AwlOperator.T},
                    {"SAVE", AwlOperator.SAVE},
                    {"BE", AwlOperator.BE},
                    {"BEA", AwlOperator.BEA},
                    {"NOP", AwlOperator.NOP},
                    {"MCR(", AwlOperator.MCR},
                    {")MCR", AwlOperator.MCRE},
                    {"MCRA", AwlOperator.MCRA},
                    {"MCRD", AwlOperator.MCRD},
                    {"ENT", AwlOperator.EnterLevel},

                    {"TAR",AwlOperator.TAR},
                    {"TDB", AwlOperator.TDB}
                };

        /// <summary>
        /// International mnemonic text to AwlOperator, holding the same set of operators under
        /// international keys. Some keys exist in both dictionaries with different targets. Here
        /// "SE" yields AwlOperator.SV, while the German dictionary maps "SE" to AwlOperator.SE;
        /// likewise "BEC" yields BEB here, and ")" yields BEC in both. Because MnemonicToEnum
        /// searches the instance's own dictionary first, such shared keys always resolve by the
        /// instance's mnemonic set and never fall through to the other set.
        /// </summary>
        private static readonly PEDictionary<string, AwlOperator> InternationalMnemonic2Enum =
                new PEDictionary<string, AwlOperator>(300)
                {

                    //Standard mnemonics
                    {"", AwlOperator.none},
                    {"A", AwlOperator.STA},  // AND
                    {"AN", AwlOperator.STAN}, // AND NOT
                    {"O", AwlOperator.OR}, //OR
                    {"ON", AwlOperator.ORN}, //OR NOT
                    {"X", AwlOperator.XOR}, // XOR
                    {"XN", AwlOperator.XORN}, //XOR NOT
                    {"S", AwlOperator.SET}, //Set
                    {"R", AwlOperator.CLEAR}, // Reset
                    {"=", AwlOperator.OUT}, //Assign
                    {"FP", AwlOperator.STAP}, //Pos Flank
                    {"FN", AwlOperator.STAN_1}, //Neg Flank

                    {"L", AwlOperator.LOADI},     //Load Accumulator with value
                    {"T", AwlOperator.TRANSFERI}, //Transfer Accumulator

                    {"LAR1", AwlOperator.LARi1}, //Load AR1
                    {"LAR2", AwlOperator.LARi2}, //Load AR2
                    {"TAR1",AwlOperator.TARi1},  //Transfer AR1
                    {"TAR2", AwlOperator.TARi2}, //Transfer AR2

                    {"SE", AwlOperator.SV},     //Timers:
                    {"FR", AwlOperator.FR},
                    {"LC", AwlOperator.LC},
                    {"SF", AwlOperator.SA},
                    {"SS", AwlOperator.SS},
                    {"SD", AwlOperator.SE},
                    {"SP", AwlOperator.SI},

                    {"CD", AwlOperator.ZR},
                    {"CU", AwlOperator.ZV},

                    {"CALL", AwlOperator.CALL}, //Call
                    {"CC", AwlOperator.CC},    //Conditional Call
                    {"UC", AwlOperator.UC},    //Unconditional Call

                    {"OPN", AwlOperator.AUF},          //OpenDB

                    {"OPNDI" , AwlOperator.AUFDI},
                    //Comparison
                    {"<=I", AwlOperator.ILE},
                    {"<=R", AwlOperator.FLE},
                    {"<=D", AwlOperator.DLE},
                    {"<>I", AwlOperator.ILTGT},
                    {"<>R", AwlOperator.FLTGT},
                    {"<>D", AwlOperator.DLTGT},
                    {">=I", AwlOperator.IGE},
                    {">=R", AwlOperator.FGE},
                    {">=D", AwlOperator.DGE},
                    {"<I", AwlOperator.ILT},
                    {"<R", AwlOperator.FLT},
                    {"<D", AwlOperator.DLT},
                    {">I", AwlOperator.IGT},
                    {">R", AwlOperator.FGT},
                    {">D", AwlOperator.DGT},
                    {"==I", AwlOperator.IEQ},
                    {"==R", AwlOperator.FEQ},
                    {"==D", AwlOperator.DEQ},

                    //Branch Commands
                    {"JU", AwlOperator.JU},
                    {"JC", AwlOperator.JC},
                    {"JO", AwlOperator.JO},
                    {"JZ", AwlOperator.JZ},
                    {"JP", AwlOperator.JP},
                    {"JM", AwlOperator.JM},
                    {"JN", AwlOperator.JN},
                    {"JCN", AwlOperator.JCN},
                    {"JCB", AwlOperator.JCB},
                    {"JNB", AwlOperator.JNB},
                    {"JBI", AwlOperator.JBI},
                    {"JNBI", AwlOperator.JNBI},
                    {"JOS", AwlOperator.JOS},
                    {"JUO", AwlOperator.JUO},
                    {"JMZ", AwlOperator.JMZ},
                    {"JPZ", AwlOperator.JPZ},
                    {"LOOP", AwlOperator.Loop},
                    {"JL", AwlOperator.JL},

                    {"+", AwlOperator.PLUS},

                    //shift
                    {"SLD", AwlOperator.SLD},
                    {"SLW", AwlOperator.SLW},
                    {"SRD", AwlOperator.SRD},
                    {"SRW", AwlOperator.SRW},
                    {"SSD", AwlOperator.SSD},
                    {"SSI", AwlOperator.SSI},
                    {"RLD", AwlOperator.RLD},
                    {"RRD", AwlOperator.RRD},
                    {"BLD", AwlOperator.BLD},
                    {"+AR1", AwlOperator.PlusAR1},
                    {"+AR2", AwlOperator.PlusAR2},
                    {"INC", AwlOperator.INC},
                    {"DEC", AwlOperator.DEC},

                    //Word Logic commands
                    {"AW", AwlOperator.UW},
                    {"OW", AwlOperator.OW},
                    {"XOW", AwlOperator.XOW},
                    {"AD", AwlOperator.UD},
                    {"OD", AwlOperator.OD},
                    {"XOD", AwlOperator.XOD},
                    {"A(", AwlOperator.STAQ},
                    {"AN(", AwlOperator.STA_QNA},
                    {"O(", AwlOperator.ORQ},
                    {"ON(", AwlOperator.ORQNA},
                    {"X(", AwlOperator.XORQ},
                    {"XN(",AwlOperator.XORQNA},

                    //Unary Number
                    {"INVI", AwlOperator.INVI},
                    {"NEGI", AwlOperator.NEGI},
                    {"INVD", AwlOperator.INVD},
                    {"NEGD",AwlOperator.NEGD},
                    {"NEGR", AwlOperator.FNEG},
                    {"ABS",AwlOperator.ABS},
                    {"SQRT", AwlOperator.SQRT},
                    {"SQR", AwlOperator.SQR},
                    {"LN", AwlOperator.LN},
                    {"EXP", AwlOperator.EXP},
                    {"SIN", AwlOperator.SIN},
                    {"ASIN", AwlOperator.ASIN},
                    {"COS", AwlOperator.COS},
                    {"ACOS",AwlOperator.ACOS},
                    {"TAN", AwlOperator.TAN},
                    {"ATAN", AwlOperator.ATAN},

                    {"RLDA", AwlOperator.RLDA},
                    {"RRDA", AwlOperator.RRDA},
                    {"BTI", AwlOperator.BTI},
                    {"ITB", AwlOperator.ITB},
                    {"BTD", AwlOperator.BTD},
                    {"DTB", AwlOperator.DTB},
                    {"DTR", AwlOperator.DTR},

                    {"RND", AwlOperator.RND},
                    {"RND-", AwlOperator.RND_},
                    {"RND+", AwlOperator.RND_PLUS},
                    {"TRUNC", AwlOperator.TRUNC},
                    {"ITD", AwlOperator.ITD},
                    {"CAW",AwlOperator.TAW},
                    {"CAD", AwlOperator.TAD},

                    {"+I", AwlOperator.ADDI},
                    {"-I", AwlOperator.SUBI},
                    {"*I", AwlOperator.MULI},
                    {"/I", AwlOperator.DIVI},
                    {"+D", AwlOperator.ADDD},
                    {"-D", AwlOperator.SUBD},
                    {"*D", AwlOperator.MULD},
                    {"/D", AwlOperator.DIVD},
                    {"MOD",AwlOperator.MULDUP},
                    {"+R", AwlOperator.FADD},
                    {"-R", AwlOperator.FSUB},
                    {"*R", AwlOperator.FMUL},
                    {"/R", AwlOperator.FDIV},

                    {"TAK",AwlOperator.EXCHANGE},
                    {"LEAVE", AwlOperator.LEAVE},

                    {"PUSH", AwlOperator.PUSH},
                    {"POP", AwlOperator.POP},

                    {"SET", AwlOperator.SET_RLO},
                    {"NOT", AwlOperator.NOT},
                    {"CLR", AwlOperator.CLR},
                    {"BEC", AwlOperator.BEB},
                    {")", AwlOperator.BEC},
                    {"SAVE", AwlOperator.SAVE},
                    {"BE", AwlOperator.BE},
                    {"BEU", AwlOperator.BEA},
                    {"NOP", AwlOperator.NOP},
                    {"MCR(", AwlOperator.MCR},
                    {")MCR", AwlOperator.MCRE},
                    {"MCRA", AwlOperator.MCRA},
                    {"MCRD", AwlOperator.MCRD},
                    {"ENT", AwlOperator.EnterLevel},

                    {"CAR",AwlOperator.TAR},
                    {"CDB", AwlOperator.TDB}
                };

        /// <summary>
        /// German condition-flag text to Condition, read by FlagsToCondtion. The six comparison
        /// keys include the trailing 0 (for example "&lt;&gt;0" yields NotEqualZero), so the bare
        /// "&lt;&gt;" returned by ConditionToString isn't found here. The remaining four keys are
        /// status flag names.
        /// </summary>
        private static readonly PEDictionary<string, Condition> s_FlagToConditionGerman
                                    = new PEDictionary<string, Condition>(10)
                                    {
                                        {"==0", Condition.EqualZero},
                                        {"<0", Condition.LessZero},
                                        {"<=0", Condition.LessEqualZero},
                                        {">0", Condition.GreaterZero},
                                        {"<>0", Condition.NotEqualZero},
                                        {">=0", Condition.GreaterEqualZero},
                                        {"BIE", Condition.BinaryResult},
                                        {"OS", Condition.StoredOverflow},
                                        {"OV", Condition.Overflow},
                                        {"UO", Condition.Unordered}
                                    };

        /// <summary>
        /// International counterpart of s_FlagToConditionGerman. It is identical except that
        /// Condition.BinaryResult is keyed by "BR" instead of "BIE".
        /// </summary>
        private static readonly PEDictionary<string, Condition> s_FlagToConditionInternational
                                    = new PEDictionary<string, Condition>(10)
                                    {
                                        {"==0", Condition.EqualZero},
                                        {"<0", Condition.LessZero},
                                        {"<=0", Condition.LessEqualZero},
                                        {">0", Condition.GreaterZero},
                                        {"<>0", Condition.NotEqualZero},
                                        {">=0", Condition.GreaterEqualZero},
                                        {"BR", Condition.BinaryResult},
                                        {"OS", Condition.StoredOverflow},
                                        {"OV", Condition.Overflow},
                                        {"UO", Condition.Unordered}
                                    };

        /// <summary>
        /// Single-letter width keywords to OperandWidth, for example "W" yields Word and "D" yields
        /// DWord. Keys are upper case because OperandWidthOf(char) upper-cases the character first.
        /// The empty-string key is never produced by that method, since a char always converts to a
        /// one-character string.
        /// </summary>
        private static readonly PEDictionary<string, OperandWidth> s_KeywordToWidthGerman
                                    = new PEDictionary<string, OperandWidth>
                                    {
                                        {"", OperandWidth.None},
                                        {"X", OperandWidth.Bit},
                                        {"B", OperandWidth.Byte},
                                        {"W", OperandWidth.Word},
                                        {"D", OperandWidth.DWord}
                                    };

        /// <summary>
        /// Refers to the same dictionary object as s_KeywordToWidthGerman, so both mnemonic sets
        /// accept the same width letters. Any change made through one name is visible through the
        /// other.
        /// </summary>
        private static readonly PEDictionary<string, OperandWidth> s_KeywordToWidthInternational
                                    = s_KeywordToWidthGerman;

        /// <summary>
        /// German Condition-to-text dictionary read by ConditionToString. The comparison conditions
        /// print without the trailing 0 used in the flag dictionaries, so GreaterZero prints as
        /// "&gt;" while FlagsToCondtion needs "&gt;0". Only the ten listed conditions have an
        /// entry.
        /// </summary>
        private static readonly PEDictionary<Condition, string> s_ConditionToStringGerman
                                    = new PEDictionary<Condition,string>(12)
                                    {
                                        {Condition.GreaterZero, ">"},
                                        {Condition.LessZero, "<"},
                                        {Condition.NotEqualZero, "<>"},
                                        {Condition.EqualZero, "=="},
                                        {Condition.GreaterEqualZero, ">="},
                                        {Condition.LessEqualZero, "<="},
                                        {Condition.BinaryResult, "BIE"},
                                        {Condition.StoredOverflow, "OS"},
                                        {Condition.Overflow, "OV"},
                                        {Condition.Unordered, "UO"}
                                    };

        /// <summary>
        /// International counterpart of s_ConditionToStringGerman, with identical entries except
        /// that Condition.BinaryResult prints as "BR".
        /// </summary>
        private static readonly PEDictionary<Condition, string> s_CondtionToStringInternational
                                    = new PEDictionary<Condition, string>(12)
                                    {
                                        {Condition.GreaterZero, ">"},
                                        {Condition.LessZero, "<"},
                                        {Condition.NotEqualZero, "<>"},
                                        {Condition.EqualZero, "=="},
                                        {Condition.GreaterEqualZero, ">="},
                                        {Condition.LessEqualZero, "<="},
                                        {Condition.BinaryResult, "BR"},
                                        {Condition.StoredOverflow, "OS"},
                                        {Condition.Overflow, "OV"},
                                        {Condition.Unordered, "UO"}
                                    };

        /// <summary>
        /// Operand width for each TypeClass, read by OperandWidthOf(TypeClass) after the type has
        /// passed through HWOperandTypeMapping.HWTypeToBaseType. Elementary types map by size: for
        /// example INT and WORD yield Word, DINT and REAL yield DWord, and LINT, LREAL and LTIME
        /// yield LWord. Composite types such as ARRAY, STRUCT, STRING and DTL yield None. Block
        /// classes yield Block, POINTER yields Pointer and ANY yields AnyPointer. Classes without
        /// an entry, such as ERR_TYP or OB_ANY, also yield None, through the fallback in
        /// OperandWidthOf.
        /// </summary>
        private static readonly PEDictionary<TypeClass, OperandWidth> s_OperandType2Width
                                    = new PEDictionary<TypeClass, OperandWidth>
                                    {
                                        {TypeClass.VOID, OperandWidth.None},
                                        {TypeClass.BOOL, OperandWidth.Bit},
                                        {TypeClass.BYTE, OperandWidth.Byte},
                                        {TypeClass.CHAR, OperandWidth.Byte},
                                        {TypeClass.WCHAR, OperandWidth.Word},
                                        {TypeClass.WORD, OperandWidth.Word},
                                        {TypeClass.INT, OperandWidth.Word},
                                        {TypeClass.DWORD, OperandWidth.DWord},
                                        {TypeClass.DINT, OperandWidth.DWord},
                                        {TypeClass.REAL, OperandWidth.DWord},
                                        {TypeClass.DATE, OperandWidth.Word},
                                        {TypeClass.TIME_OF_DAY, OperandWidth.DWord},
                                        {TypeClass.TIME, OperandWidth.DWord},
                                        {TypeClass.S5TIME, OperandWidth.Word},
                                        {TypeClass.DATE_AND_TIME, OperandWidth.None},
                                        {TypeClass.ARRAY, OperandWidth.None},
                                        {TypeClass.STRUCT, OperandWidth.None},
                                        {TypeClass.UDT, OperandWidth.None},
                                        {TypeClass.STRING, OperandWidth.None},
                                        {TypeClass.POINTER, OperandWidth.Pointer},
                                        {TypeClass.BLOCK, OperandWidth.Block},
                                        {TypeClass.ANY, OperandWidth.AnyPointer},
                                        {TypeClass.BLOCK_FB, OperandWidth.Block},
                                        {TypeClass.BLOCK_FC, OperandWidth.Block},
                                        {TypeClass.BLOCK_DB, OperandWidth.Block},
                                        {TypeClass.HW_ANY, OperandWidth.Word},
                                        {TypeClass.HW_SUBMODULE, OperandWidth.Word},
                                        {TypeClass.HW_IO, OperandWidth.Word},
                                        {TypeClass.BLOCK_SDB, OperandWidth.Block},
                                        {TypeClass.MULTIINSTANCE, OperandWidth.Block},
                                        {TypeClass.COUNTER, OperandWidth.Word},
                                        {TypeClass.TIMER, OperandWidth.Word},
                                        {TypeClass.BLOCK_OB, OperandWidth.None},
                                        {TypeClass.BLOCK_UDT, OperandWidth.None},
                                        {TypeClass.BLOCK_SFB, OperandWidth.Block},
                                        {TypeClass.BLOCK_SFC, OperandWidth.Block},
                                        {TypeClass.UNDEF, OperandWidth.None},
                                        {TypeClass.NREF, OperandWidth.None},
                                        {TypeClass.SINT, OperandWidth.Byte},
                                        {TypeClass.ENUM8, OperandWidth.Byte},
                                        {TypeClass.ENUM16, OperandWidth.Word},
                                        {TypeClass.ENUM32, OperandWidth.DWord},
                                        {TypeClass.LINT, OperandWidth.LWord},
                                        {TypeClass.LREAL, OperandWidth.LWord},
                                        {TypeClass.LTIME, OperandWidth.LWord},
                                        {TypeClass.USINT, OperandWidth.Byte},
                                        {TypeClass.UINT, OperandWidth.Word},
                                        {TypeClass.UDINT, OperandWidth.DWord},
                                        {TypeClass.ULINT, OperandWidth.LWord},
                                        {TypeClass.LWORD, OperandWidth.LWord},
                                        {TypeClass.EVENT_ANY, OperandWidth.DWord},
                                        {TypeClass.DB_DYN, OperandWidth.DWord},
                                        {TypeClass.WSTRING, OperandWidth.None},
                                        {TypeClass.DTL, OperandWidth.None},
                                        {TypeClass.REMOTE, OperandWidth.None},
                                        {TypeClass.IEC_TIMER, OperandWidth.None},
                                        {TypeClass.IEC_COUNTER, OperandWidth.None},
                                        {TypeClass.VARIANT, OperandWidth.None},
                                        {TypeClass.OB_DELAY, OperandWidth.DWord},
                                        {TypeClass.OB_CYCLIC, OperandWidth.DWord},
                                        {TypeClass.OB_TOD, OperandWidth.DWord},
                                        {TypeClass.OB_ATT, OperandWidth.DWord},
                                        {TypeClass.OB_PCYCLE, OperandWidth.DWord},
                                        {TypeClass.OB_HWINT, OperandWidth.DWord},
                                        {TypeClass.OB_DIAG, OperandWidth.DWord}
                                    };

        /// <summary>
        /// Operand range for each TypeClass, read by OperandRangeOf with the raw type and no
        /// base-type mapping. Most classes yield None; only block, timer and counter classes carry
        /// a range, for example BLOCK_DB yields DB and TIMER yields TIMER. The entries differ from
        /// s_OperandType2Width: WCHAR and NREF are missing here, while OB_ANY is present. A missing
        /// class yields the default OperandRange value through TryGetValue.
        /// </summary>
        private static readonly PEDictionary<TypeClass, OperandRange> s_OperandType2Range
                                    = new PEDictionary<TypeClass, OperandRange>
                                    {
                                        {TypeClass.VOID, OperandRange.None},
                                        {TypeClass.BOOL, OperandRange.None},
                                        {TypeClass.BYTE, OperandRange.None},
                                        {TypeClass.CHAR, OperandRange.None},
                                        {TypeClass.WORD, OperandRange.None},
                                        {TypeClass.INT, OperandRange.None},
                                        {TypeClass.DWORD, OperandRange.None},
                                        {TypeClass.DINT, OperandRange.None},
                                        {TypeClass.REAL, OperandRange.None},
                                        {TypeClass.DATE, OperandRange.None},
                                        {TypeClass.TIME_OF_DAY, OperandRange.None},
                                        {TypeClass.TIME, OperandRange.None},
                                        {TypeClass.S5TIME, OperandRange.None},
                                        {TypeClass.DATE_AND_TIME, OperandRange.None},
                                        {TypeClass.ARRAY, OperandRange.None},
                                        {TypeClass.STRUCT, OperandRange.None},
                                        {TypeClass.UDT, OperandRange.None},
                                        {TypeClass.STRING, OperandRange.None},
                                        {TypeClass.POINTER, OperandRange.None},
                                        {TypeClass.BLOCK, OperandRange.None},
                                        {TypeClass.ANY, OperandRange.None},
                                        {TypeClass.BLOCK_FB, OperandRange.FB},
                                        {TypeClass.BLOCK_FC, OperandRange.FC},
                                        {TypeClass.BLOCK_DB, OperandRange.DB},
                                        {TypeClass.HW_ANY, OperandRange.None},
                                        {TypeClass.HW_SUBMODULE, OperandRange.None},
                                        {TypeClass.HW_IO, OperandRange.None},
                                        {TypeClass.BLOCK_SDB, OperandRange.SDB},
                                        {TypeClass.MULTIINSTANCE, OperandRange.None},
                                        {TypeClass.COUNTER, OperandRange.COUNTER},
                                        {TypeClass.TIMER, OperandRange.TIMER},
                                        {TypeClass.BLOCK_OB, OperandRange.OB},
                                        {TypeClass.BLOCK_UDT, OperandRange.UDT},
                                        {TypeClass.BLOCK_SFB, OperandRange.SFB},
                                        {TypeClass.BLOCK_SFC, OperandRange.SFC},
                                        {TypeClass.UNDEF, OperandRange.None},
                                        {TypeClass.SINT, OperandRange.None},
                                        {TypeClass.ENUM8, OperandRange.None},
                                        {TypeClass.ENUM16, OperandRange.None},
                                        {TypeClass.ENUM32, OperandRange.None},
                                        {TypeClass.LINT, OperandRange.None},
                                        {TypeClass.LREAL, OperandRange.None},
                                        {TypeClass.LTIME, OperandRange.None},
                                        {TypeClass.USINT, OperandRange.None},
                                        {TypeClass.UINT, OperandRange.None},
                                        {TypeClass.UDINT, OperandRange.None},
                                        {TypeClass.ULINT, OperandRange.None},
                                        {TypeClass.LWORD, OperandRange.None},
                                        {TypeClass.EVENT_ANY, OperandRange.None},
                                        {TypeClass.DB_DYN, OperandRange.None},
                                        {TypeClass.WSTRING, OperandRange.None},
                                        {TypeClass.DTL, OperandRange.None},
                                        {TypeClass.REMOTE, OperandRange.None},
                                        {TypeClass.IEC_TIMER, OperandRange.None},
                                        {TypeClass.IEC_COUNTER, OperandRange.None},
                                        {TypeClass.VARIANT, OperandRange.None},
                                        {TypeClass.OB_DELAY, OperandRange.None},
                                        {TypeClass.OB_ANY, OperandRange.None},
                                        {TypeClass.OB_TOD, OperandRange.None},
                                        {TypeClass.OB_CYCLIC, OperandRange.None},
                                        {TypeClass.OB_ATT, OperandRange.None},
                                        {TypeClass.OB_PCYCLE, OperandRange.None},
                                        {TypeClass.OB_HWINT, OperandRange.None},
                                        {TypeClass.OB_DIAG, OperandRange.None}
                                    };

        /// <summary>
        /// German range texts indexed by the numeric value of OperandRange, read through
        /// m_RangeString by RangeString. Empty strings mark positions without a text. The entries
        /// "P " and "LABEL " end in a space, which is part of the returned text. Positions from OS
        /// to BIE hold condition and flag texts among empty gaps. The layout must match
        /// s_RangeStringInternational position by position.
        /// </summary>
        private static readonly string[] s_RangeStringGerman =
        {
            "",
            "P ",
            "E",
            "A",
            "M",
            "DB",
            "DI",
            "L",
            "T",
            "Z",
            "",
            "",
            "FC",
            "FB",
            "SFC",
            "SFB",
            "LABEL ",
            "OS",
            "OV",
            ">",
            "",
            "<",
            "UO",
            "<>",
            "",
            "==",
            "",
            ">=",
            "",
            "<=",
            "",
            "BIE",
            "","","","","","","","","","","",
            "SDB",
            "","","","","","",
            "OB",
            "UDT",
            "","","",
            "PE",
            "PA",
            "","","","","",
            "TsL",
            "TsV",
            "V"
        };

        private static readonly string[] s_RangeStringInternational =
        {
            "",
            "P ",
            "I",
            "Q",
            "M",
            "DB",
            "DI",
            "L",
            "T",
            "C",
            "",
            "",
            "FC",
            "FB",
            "SFC",
            "SFB",
            "LABEL ",
            "OS",
            "OV",
            ">",
            "",
            "<",
            "UO",
            "<>",
            "",
            "==",
            "",
            ">=",
            "",
            "<=",
            "",
            "BR",
            "","","","","","","","","","","",
            "SDB",
            "","","","","","",
            "OB",
            "UDT",
            "","","",
            "PI",
            "PQ",
            "","","","","",
            "TsL",
            "TsV",
            "V"
        };

        /// <summary>
        /// Width prefixes indexed by the numeric value of OperandWidth, read by WidthString. Values
        /// 0 and 1 give an empty string, and the last two positions both give "P#". An OperandWidth
        /// value beyond the array length makes WidthString throw IndexOutOfRangeException.
        /// </summary>
        private static readonly string[] s_WidthString =
        {
            "",
            "",
            "B",  //Byte
            "W",  //Word
            "D",   //DWord
            "",
            "P#",  //Pointer
            "P#"   //Pointer
        };

        /// <summary>
        /// Register and memory-area texts indexed by the numeric value of AwlAccess, read by
        /// AccessString. The first four positions are empty. The plain and bracketed
        /// address-register forms share the same text ("AR1" appears twice, as does "AR2"), so the
        /// brackets are not part of this table.
        /// </summary>
        private static readonly string[] s_AccessString =
        {
            "",
            "",
            "",
            "",
            "AR1",  //AR1
            "AR2",  //AR2
            "AR1",  //[AR1]
            "AR2",  //[AR2]
            "MD",   //MD
            "DBD",  //DBD
            "DID",  //DID
            "LD",   //LD
            "MW",   //MW
            "DBW",  //DBW
            "DIW",  //DIW
            "LW"    //LW
        };

        /// <summary>
        /// A private <see cref="AwlTables"/> instance for German mnemonics, operator strings, etc.
        /// </summary>
        private static readonly AwlTables s_MnemonicGerman = new AwlTables(DomainModel.Mnemonic.DE);
        /// <summary>
        /// A private <see cref="AwlTables"/> instance for International mnemonics, operator strings, etc.
        /// </summary>
        private static readonly AwlTables s_MnemonicInternational = new AwlTables(DomainModel.Mnemonic.US);

        /// <summary>
        /// Runs only for the two static instances, during type initialization. Static field
        /// initializers run in textual order, so every table above is already built when the
        /// constructor reads it. If those two instance fields were declared above the tables, the
        /// constructor would copy null references instead.
        /// </summary>
        private AwlTables(DomainModel.Mnemonic mnemonic)
        {
            // Kept for MnemonicToEnum, which needs the mnemonic itself, beyond the tables chosen
            // below.
            m_Mnemonic = mnemonic;

            // Only DE selects the German tables; every other value, including any that GetInstance
            // would not pass, falls through to the international set.
            if (m_Mnemonic == DomainModel.Mnemonic.DE)
            {
                // German operator texts: an operator with numeric value 1 then prints as "U"
                // instead of "A".
                m_OperatorString = s_OperatorStringGerman;
                // German range texts, such as E, A and Z.
                m_RangeString = s_RangeStringGerman;
                // German condition texts, where BinaryResult prints as "BIE".
                m_ConditionToString = s_ConditionToStringGerman;
                // German flag parsing, which accepts "BIE" for BinaryResult.
                m_FlagToCondition = s_FlagToConditionGerman;
                // This is the same dictionary object as the international width table, so this
                // assignment changes nothing between the sets.
                m_KeywordToWidth = s_KeywordToWidthGerman;
                // Returns early so the international assignments below don't overwrite the German
                // ones.
                return;
            }

            // International operator texts, where an operator with numeric value 1 prints as "A".
            m_OperatorString = s_OperatorStringInternational;
            // International range texts, such as I, Q and C.
            m_RangeString = s_RangeStringInternational;
            // International condition texts, where BinaryResult prints as "BR".
            m_ConditionToString = s_CondtionToStringInternational;
            // International flag parsing, which accepts "BR" instead of "BIE".
            m_FlagToCondition = s_FlagToConditionInternational;
            // Shared width keywords, identical for both sets.
            m_KeywordToWidth = s_KeywordToWidthInternational;
        }

        /// <summary>
        /// Returns the instance of AwlTables.
        /// <remarks>
        /// There is no instance for mnemonic None.
        /// </remarks>
        /// </summary>
        /// <param name="mnemonic"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static AwlTables GetInstance(DomainModel.Mnemonic mnemonic)
        {
            // None is rejected, because no table set exists for it.
            if (mnemonic == DomainModel.Mnemonic.None)
            {
                // The exception names the mnemonic parameter, so callers see which argument was
                // unsupported.
                throw new ArgumentException(@"Unsupported mnemonic", nameof(mnemonic));
            }

            // DE gets the German instance; any other non-None value gets the international one.
            // Repeated calls return the same object each time, so callers may compare instances by
            // reference.
            if (mnemonic == DomainModel.Mnemonic.DE)
            {
                return s_MnemonicGerman;
            }

            // Covers DomainModel.Mnemonic.US and every value other than None and DE.
            return s_MnemonicInternational;
        }

        /// <summary>
        /// Retrieves the operator string for the given mnemonic as a string
        /// </summary>
        /// <param name="op">The <see cref="AwlOperator"/> to return as string</param>
        /// <returns>The operator as string for the given instruction</returns>
        public string OperatorString(AwlOperator op)
        {
            // Indexes the array directly with the enum's numeric value and no bounds check. A
            // value beyond the array makes this throw IndexOutOfRangeException. A position without
            // text returns an empty string, so callers must handle empty output rather than null.
            return m_OperatorString[(int)op];
        }

        /// <summary>
        /// Returns a list of operator strings for the given mnemonic.
        /// </summary>
        /// <returns>Returns a list of operator Awl strings</returns>
        [SuppressMessage("ReSharper", "LocalizableElement")]
        public List<string> OperatorString()
        {
            // Builds a new list on each call, so callers can change it without altering the shared
            // table.
            var operators = new List<string>();
            // Copies every entry in array order, including empty strings and repeated texts. A
            // list index therefore still equals the numeric AwlOperator value.
            operators.AddRange(m_OperatorString);

            // The list length equals the length of the operator text array of this instance.
            return operators;
        }

        /// <summary>
        /// Gets the <see cref="OperandRange"/> as string
        /// </summary>
        /// <param name="r">The given range as <see cref="OperandRange"/></param>
        /// <returns>The Range as string</returns>
        public string RangeString(OperandRange r)
        {
            // Indexes the instance's range array by the numeric OperandRange value, so a value
            // with no entry throws IndexOutOfRangeException. Positions without a text return an
            // empty string. The trailing spaces in "P " and "LABEL " come back unchanged.
            return m_RangeString[(int)r];
        }

        /// <summary>
        /// Gets the <see cref="OperandWidth"/> as string
        /// </summary>
        /// <param name="w">The given Width as <see cref="OperandWidth"/></param>
        /// <returns>The given width as string</returns>
        public static string WidthString(OperandWidth w)
        {
            // Static because width prefixes are the same for both mnemonic sets. The numeric
            // OperandWidth value picks the entry directly, so values 0 and 1 both return an empty
            // string.
            return s_WidthString[(int)w];
        }

        /// <summary>
        /// Gets the <see cref="AwlAccess"/> as string
        /// </summary>
        /// <param name="a">The given access as <see cref="AwlAccess"/></param>
        /// <returns>The given access as string</returns>

        public static string AccessString(AwlAccess a)
        {
            // Static because register texts are the same for both sets. The plain and bracketed
            // address-register values both come back as "AR1" or "AR2", so a caller that needs the
            // brackets must add them.
            return s_AccessString[(int)a];
        }

        /// <summary>
        /// Gets the <see cref="OperandWidth"/> of the given <see cref="TypeClass"/>.
        /// If the <paramref name="operandType"/> couldn't found the value <see cref="OperandWidth.None"/> will
        /// returned.
        /// </summary>
        /// <param name="operandType">The <see cref="TypeClass"/> to retrieve the <see cref="OperandWidth"/></param>
        /// <returns><see cref="OperandWidth"/> of the given <see cref="TypeClass"/></returns>
        public static OperandWidth OperandWidthOf(TypeClass operandType)
        {
            // Assigned by TryGetValue below; it is only read when that call returns true.
            OperandWidth result ;
            // Maps the type through HWOperandTypeMapping.HWTypeToBaseType before the lookup, so
            // the key compared against s_OperandType2Width is the mapped type, not necessarily the
            // one passed in.
            if (s_OperandType2Width.TryGetValue(HWOperandTypeMapping.HWTypeToBaseType(operandType), out result))
            {
                // The table value is returned as is, which may itself be OperandWidth.None (for
                // example for STRUCT).
                return result;
            }
            // Reached for classes with no entry, such as ERR_TYP or OB_ANY. A missing class is
            // then indistinguishable from one that explicitly maps to None.
            return OperandWidth.None;
        }

        /// <summary>
        ///  Returns the <see cref="OperandWidth"/> for the given char <paramref name="withChar"/>
        ///  If the <see cref="OperandWidth"/> couldn't found <see cref="OperandWidth.None"/> will be returned
        /// </summary>
        /// <param name="withChar"></param>
        /// <returns><see cref="OperandWidth"/></returns>
        public OperandWidth OperandWidthOf(char withChar)
        {
            // Receives the lookup result; it is only used when the key is found.
            OperandWidth result;
            // Upper-cases with the invariant culture, so 'w' and 'W' both yield Word and 'x'
            // yields Bit. Any other character, such as 'Q', yields None. This instance method
            // reads m_KeywordToWidth, which both instances share.
            return m_KeywordToWidth.TryGetValue(withChar.ToString().ToUpper(CultureInfo.InvariantCulture), out result) 
                    ? result 
                    : OperandWidth.None;
        }

        /// <summary>
        /// Gets the <see cref="OperandRange"/> for the given operandType <see cref="TypeClass"/>.
        /// </summary>
        /// <param name="operandType">The <see cref="TypeClass"/> of operand</param>
        /// <returns><see cref="OperandRange"/></returns>
        public static OperandRange OperandRangeOf(TypeClass operandType)
        {

            // ERR_TYP is checked explicitly because s_OperandType2Range has no entry for it.
            if (operandType == TypeClass.ERR_TYP)
            {
                // An erroneous type carries no range.
                return OperandRange.None;
            }

            // Holds the lookup result. If the key is missing, TryGetValue leaves it at the default
            // OperandRange value.
            OperandRange result;
            // The boolean result is ignored, so a class missing from the table, such as WCHAR,
            // returns the default OperandRange (the member with numeric value 0) instead of
            // failing.
            s_OperandType2Range.TryGetValue(operandType, out result);
            // Uses the raw TypeClass, unlike OperandWidthOf(TypeClass), which maps hardware types
            // to a base type first.
            return result; 
        }

        /// <summary>
        /// Retrieves the given operator as string
        /// </summary>
        /// <param name="c"></param>
        /// <returns>Returns a string</returns>
        public string ConditionToString(Condition c)
        {
            // Uses the dictionary indexer, not TryGetValue, so there is no fallback here for a
            // Condition outside the ten listed. Comparison conditions come back without the
            // trailing 0, for example ">=" for GreaterEqualZero.
            return m_ConditionToString[c];
        }

        /// <summary>
        /// Retrieves the correspond value of given flag to given out result <see cref="Condition"/> c
        /// </summary>
        /// <returns>true whether conditionToString contains flag</returns>
        /// <param name="flags">The flag as a string</param>
        /// <param name="c">Returns <see cref="Condition"/></param>
        public bool FlagsToCondtion(string flags, out Condition c)
        {
            // Passes the text unchanged, with no case folding or trimming. ">0" yields
            // GreaterZero, but ">" returns false; when false is returned, c holds the default
            // Condition.
            return m_FlagToCondition.TryGetValue(flags, out c);
        }

        /// <summary>
        /// Retrieves the correspond value of given flag to Condition
        /// </summary>
        /// <returns>true whether conditionToString contains flag</returns>
        /// <param name="flags">The flag as a string</param>
        public bool FlagsToCondtionContainsKey(string flags)
        {
            // Answers the same key question as FlagsToCondtion without returning the Condition,
            // using the same per-instance dictionary, so German and international instances can
            // disagree on "BIE" and "BR".
            return m_FlagToCondition.ContainsKey(flags);
        }

        /// <summary>
        /// Retrieves the <see cref="CrossRefAccessKind"/> for given <see cref="AwlOperator"/>.
        /// </summary>
        /// <param name="operation">The <see cref="AwlOperator"/></param>
        /// <param name="operandNumber">The corresponding operandNumber</param>
        /// <returns><see cref="CrossRefAccessKind"/> for given AwlOperator</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static CrossRefAccessKind Usage(AwlOperator operation, int operandNumber)
        {
            // Rejects int.MinValue with ArgumentOutOfRangeException before the subtraction below
            // runs.
            if (operandNumber == int.MinValue)
            {
                // Any other value outside 1 and 2 is not caught here; it reaches the array index
                // below and the runtime throws IndexOutOfRangeException.
                throw new ArgumentOutOfRangeException(nameof(operandNumber), @"operation may not be equal to int.MinValue");
            }

            // Operand numbers are 1-based, so operand 1 reads column 0 and operand 2 reads column
            // 1. For example, for the operator at position 7 (S), operand 1 gives WriteUsage and
            // operand 2 gives NoUsage. The operator's numeric value picks the row, which must lie
            // within the rows of s_opndUsage.
            return s_opndUsage[(int)operation, operandNumber-1];
        }

        /// <summary>
        /// Retrieves the <see cref="AwlOperator"/> for a given mnemonic
        /// </summary>
        /// <param name="op">A string of given mnemonic</param>
        /// <returns><see cref="AwlOperator"/>Returns the corresponding enumeration of the mnemonic</returns>
        public AwlOperator MnemonicToEnum(string op)
        {
            // Null is rejected explicitly, because upper-casing a null string would fail with a
            // less specific exception.
            if (op == null)
            {
                // The exception names the op parameter.
                throw new ArgumentNullException(nameof(op));
            }

            // Upper-cases with invariant rules, so "spb" and "SPB" match the same key. The
            // dictionary keys are all upper case.
            op = op.ToUpperInvariant();
            // The international dictionary is the primary table by default; German is the
            // fallback.
            var key1Dic = InternationalMnemonic2Enum;
            // Fallback table for non-DE instances, so an international instance still accepts
            // German-only texts such as "SPA" or "TCC".
            var key2Dic = GermanMnemonic2Enum;

            // For the German instance the order is swapped, so German texts win wherever the same
            // text exists in both sets.
            if (m_Mnemonic == DomainModel.Mnemonic.DE)
            {
                // German first: on the German instance, "SE" yields AwlOperator.SE and never
                // reaches the international meaning.
                key1Dic = GermanMnemonic2Enum;
                // International second: on the German instance, "SD", which is not a German key,
                // still resolves to AwlOperator.SE.
                key2Dic = InternationalMnemonic2Enum;
            }

            // first check the International/German enumerations and if not found then retry with German/International enumerations
            AwlOperator operation;
            // A hit in the instance's own mnemonic set ends the search. This is why a text present
            // in both sets always takes the primary meaning.
            if (key1Dic.TryGetValue(op, out operation))
            {
                // The primary set's operator is returned without consulting the other dictionary.
                return operation;
            }

            // Reached only for texts absent from the primary set. For example, "BEC" on the German
            // instance is found here and yields AwlOperator.BEB.
            if (key2Dic.TryGetValue(op, out operation))
            {
                // The fallback result is returned, so either mnemonic set can be parsed through
                // either instance.
                return operation;
            }

            // Unknown text is not an error here: it yields AwlOperator.none, the same value the
            // empty-string key produces. Callers must test for none themselves.
            return AwlOperator.none;
        }
    }
}
