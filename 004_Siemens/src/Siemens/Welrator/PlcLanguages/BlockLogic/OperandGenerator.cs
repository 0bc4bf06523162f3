/*
 * Turns the tokens of one statement-list code line into an operand reference for the statement's
 * operation. GetOperand is the entry point. It adjusts some token types, merges typed constants
 * the tokenizer split into pieces, and detects REF(...) and trailing ^ wrappers. It then tries a
 * fixed chain of matchers; the first that applies returns an OperandPart holding the token range,
 * kind and display text. CreateOperand turns that part into an IIdent through the shared Parser,
 * which GetOperand locks around the call, or directly through the ident factory, attaching a
 * cross-reference location built from the operation, network id and a fresh UId. The per-call
 * fields m_Operation and m_Access are set by GetOperand and read by the matchers and
 * CreateOperand; the list is reset to its starting index before GetOperand returns, and
 * lastUsedIndex tells the caller how far the operand reached.
 */
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.AwlConverter.DOI;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;

using System.Text;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Class for the generation of operands out of an AWL code line.
    ///
    /// This is more or less the implementation of an LL(n) parser for operands in contradiction to the
    /// AwlOperandStringParser (parser, which was generated with YACC) who was more or less intendet to
    /// support the grammer as defined in the VoS parser.
    /// </summary>
    public class OperandGenerator
    {
        /// <summary>
        /// Supplies the ident factory used for labels, built-in instructions, plain named idents
        /// and absolute accesses, and removes the cross-reference location of an ident that gets
        /// replaced.
        /// </summary>
        private readonly IIdentManager m_IdentManager;
        /// <summary>
        /// Shared parser that turns operand text into idents and supplies the mnemonic;
        /// CreateOperand only runs while it is locked, and when it is null GetOperand returns null
        /// before doing anything else.
        /// </summary>
        private readonly Parser m_Parser;
        /// <summary>
        /// Error sink; LogError silently drops messages when it is null, and it is only assigned
        /// when a parser is given.
        /// </summary>
        private readonly IErrorLogger m_ErrorObject;
        /// <summary>
        /// Source of fresh UIds for cross-reference locations and for tokens that carry an error;
        /// every use checks it for null first.
        /// </summary>
        readonly IUIdProvider m_UIdProvider;
        /// <summary>
        /// Copied into the NetId of each cross-reference location this generator creates.
        /// </summary>
        readonly int m_NetId;

        #region internal Fields

        /// <summary>
        /// The expected type of the operand.
        /// </summary>
        public TypeClass ExpectedType { get; set; } = TypeClass.Any;

        /// <summary>
        /// Operation of the statement being parsed, written at the start of each GetOperand call;
        /// it decides call and jump handling in CreateOperand and may be changed from OPEN to
        /// OPEN_DBI, which GetOperand hands back through its ref parameter.
        /// </summary>
        AwlOperator m_Operation;
        /// <summary>
        /// Access kind passed to GetOperand; only AwlAccess.Label is tested, to decide whether a
        /// simple access under a jump becomes a label.
        /// </summary>
        AwlAccess m_Access;
        /// <summary>
        /// Statement UId used as the error location when no token UId applies, such as a missing
        /// parameter fragment or the reparse notice.
        /// </summary>
        readonly int m_StmntUId;

        /// <summary>
        /// Punctuator texts compared with token values: the dot separates a DB from its address and
        /// structure members from each other, the bracket opens an index, and the hash marks local
        /// names and typed constants.
        /// </summary>
        private const string m_XmlDot = ".";
        private const string m_XmlSqBracketOpen = "[";
        private const string m_Hash = "#";

        #endregion

        #region internal Constructors

        /// <summary>
        /// Only the ident manager and parser are stored unconditionally; the logger, UId provider,
        /// network id and statement UId are kept only when a parser exists, because without one
        /// GetOperand returns before any of them is read.
        /// </summary>
        internal OperandGenerator(Parser parser, IErrorLogger errorLogger, IIdentManager identManager, IUIdProvider uidProvider, int netId, int stmntUId)
        {
            m_IdentManager = identManager;
            m_Parser = parser;
            if (m_Parser != null)
            {
                m_ErrorObject = errorLogger;
                m_UIdProvider = uidProvider;
                m_NetId = netId;
                m_StmntUId = stmntUId;
            }
        }

        #endregion

        #region internal Properties

        /// <summary>
        /// If set, the section from which the operand generation operation is called, is used.
        /// </summary>
        internal Section AssignedToSection { get; set; }

        /// <summary>
        /// When true, CreateOperand logs BL_REPARSE_NEEDED against the statement and returns null
        /// for every part, except that built-in instructions under a call operation are still
        /// created before this check.
        /// </summary>
        internal bool LogOnlyError { get; set; }

        #endregion

        #region internal methods

        /// <summary>
        /// XRef extra method: Only expose it for DisplayGenerator.
        /// </summary>
        public static CrossRefLocation GetOperandXRefLocation(AwlOperator operation, int unitRefId, int uID)
        {
           // The access kind comes from the AwlTables usage table for this operation with argument
           // 1; the overload below builds the actual location.
           return GetOperandXRefLocation(operation, AwlTables.Usage(operation, 1), unitRefId, uID);
        }


        /// <summary>
        /// XRef extra method: Only expose it for STL proxy in model.
        /// </summary>
        public static CrossRefLocation GetOperandXRefLocation(AwlOperator operation, CrossRefAccessKind accessKind, int unitRefId, int uID)
        {
           // Name is left null here; OperationId keeps the numeric operator value so the location
           // records which instruction used the operand, and NetId carries the given unit
           // reference.
           return new CrossRefLocation
           {
              UId = uID,
              Name = null,
              OperationId = (int)operation,
              AccessKind = accessKind,
              NetId = unitRefId
           };
        }


        /// <summary>
        /// Updates AccessKinds for Ests in multi instances
        /// </summary>
        /// <param name="xref"></param>
        /// <param name="ident"></param>
        public static void UpdateMultiInstanceXRefLocation(CrossRefLocation xref, IIdent ident)
        {
           // Only identifier-call locations are adjusted and passed on; any other access kind
           // returns before UpdateLocation, so the ident is not given the location by this method.
           if (xref.AccessKind != CrossRefAccessKind.IdentifierCall)
              return;

           // A multi-instance ident whose top interface section is InOut is recorded as a write
           // and any other multi-instance as a read; for non-multi-instances the kind stays
           // IdentifierCall.
           if (SyntaxCheck.IsIdentMultiInstance(ident))
           {
              xref.AccessKind = (ident is IInterfaceAccess) && (IdentInfo.TopSection(ident as IInterfaceAccess) == Section.InOut) ? CrossRefAccessKind.Write : CrossRefAccessKind.Read;
           }
           // The ident receives the location whether or not the access kind was changed above.
           ident.UpdateLocation(xref);
        }


        #endregion

        #region private Methods

        /// <summary>
        /// Yields a temporary built-in instruction ident only for CALL, CALL_FBOX or CALL_SFB with
        /// a plain identifier part; for any other operation or part kind it returns null so
        /// CreateOperand goes on with normal parsing.
        /// </summary>
        private IIdent CreateBuiltInInstruction(OperandPart part)
        {
            if ((m_Operation != AwlOperator.CALL) && (m_Operation != AwlOperator.CALL_FBOX) && (m_Operation != AwlOperator.CALL_SFB))
            {
                return null;
            }
            if (part.Kind != OperandPart.OperandKind.Identifier)
            {
                return null;
            }


            // If its a constant it can't be a built-in instruction
            string dispname = part.DispName.Trim();
            // A leading # denotes a local name and a leading double quote a quoted symbol, so such
            // names are never treated as built-in instructions.
            if (dispname.StartsWith("#") || dispname.StartsWith("\""))
            {
                return null;
            }

            // The trimmed name is used, so display-name padding from GetDispName does not reach
            // the factory.
            return m_IdentManager.IdentFactory.CreateTempBuiltInInstruction(dispname);
        }

        /// <summary>
        /// Converts one matched OperandPart into an ident. On return, uid is the UId of the
        /// cross-reference location, and errorLogged tells whether a message has already been
        /// written so the caller does not log again. identNameWrapper reshapes the text handed to
        /// the parser, for example into REF(...) or with a trailing ^. A null result means failure;
        /// when the parser reports error borders, the token at the failing character offset
        /// receives the UId so the error is shown there.
        /// </summary>
        private IIdent CreateOperand(TokenList list, OperandPart part, out int uid, out bool errorLogged, Func<string, string> identNameWrapper)
        {
            IIdent res = null;
            errorLogged = false;
            int[] errorBorders = null;
            uid = 0;

            // determine possible built in instruction
            var builtInInstruction = CreateBuiltInInstruction(part);
            // Built-in instructions take precedence even over LogOnlyError and are returned
            // without a UId or cross-reference location.
            if (builtInInstruction != null)
            {
                return builtInInstruction;
            }

            if (LogOnlyError)
            {
                LogError(m_StmntUId, "BL_REPARSE_NEEDED", m_ErrorObject);
                errorLogged = true;
                return null;
            }

            // uid is still 0 here, so this only draws a fresh UId when a provider exists; without
            // one the location carries UId 0.
            if (m_UIdProvider != null && uid == 0)
            {
                uid = m_UIdProvider.GetUId();
            }

            CrossRefLocation xLocation;
            // A nonzero AssignedToSection means the operand is a parameter of that section, and
            // the section's parameter access kind then replaces the usage-table access kind.
            if (AssignedToSection != 0)
            {
                xLocation = GetOperandXRefLocation(m_Operation, ParserUtilities.GetParameterAccessKind(this.AssignedToSection), m_NetId, uid);
            }
            else
            {
                xLocation = GetOperandXRefLocation(m_Operation, m_NetId, uid);
            }

            OperandScope opScope = OperandScope.Global;
            // Rejects a quoted symbol that is opened but not closed: the name starts with a double
            // quote, is longer than one character and does not end with one. The first token of
            // the part gets the UId if it has none, so the missing-symbol error is attached to it.
            // Modified simple parts skip this test.
            if ((part.Kind != OperandPart.OperandKind.ModifiedSimple) && part.DispName.StartsWith("\"") && part.DispName.Length > 1 && part.DispName[part.DispName.Length-1] != '"')
            {
                if (list[part.FirstIndex].UId == 0)
                    list[part.FirstIndex].UId = uid;

                LogError(list[part.FirstIndex].UId, BlockLogicError.S7PLUS_SYMBOL_MISSING, m_ErrorObject);
                errorLogged = true;
                return null;
            }
            switch (part.Kind)
            {
                case OperandPart.OperandKind.Constant:
                    // Constants go straight to the parser with leading blanks removed; the wrapper
                    // is not applied, and a parser failure becomes the errorLogged flag.
                    errorLogged = !m_Parser.Operand(part.DispName.TrimStart(' '), out res, out errorBorders, xLocation, ExpectedType);
                    break;

                case OperandPart.OperandKind.SimpleAccess:
                    // Leading blanks come from GetDispName, which prefixes each token's text with
                    // its blanks, and they are stored back into the part.
                    part.DispName = part.DispName.TrimStart(' ');
                    // Under a jump with label access, a name without blanks or dots becomes a
                    // label ident; otherwise the first token is marked invalid and a syntax error
                    // names the offending text.
                    if (IsSomeKindOfJump(m_Operation) && m_Access == AwlAccess.Label)
                    {
                        if ((part.DispName.LastIndexOf(" ") == -1) && (part.DispName.LastIndexOf(".") == -1))
                        {
                            res = m_IdentManager.IdentFactory.CreateIdent(xLocation, part.DispName, OperandScope.Label);
                        }
                        else
                        {
                            if (list[part.FirstIndex].UId == 0 && m_UIdProvider != null)
                                list[part.FirstIndex].UId = m_UIdProvider.GetUId();

                            list[part.FirstIndex].TokenProp = TokenProperty.Invalid;
                            string error = "";
                            // The error text is the text after the last blank, otherwise a dot;
                            // for example "M 10" reports "10" and "M10.0" reports ".".
                            if (part.DispName.LastIndexOf(" ") != -1)
                                error = part.DispName.Substring(part.DispName.LastIndexOf(" ") + 1);
                            else if (part.DispName.LastIndexOf(".") != -1)
                                error = ".";
                            else
                                error = part.DispName;
                            LogError(list[part.FirstIndex].UId, BlockLogicError.SYNTAXERROR, m_ErrorObject, error);
                            errorLogged = true;
                        }
                    } else
                    {
                        errorLogged = !m_Parser.Operand(identNameWrapper(part.DispName), out res, out errorBorders, xLocation, ExpectedType);
                    }
                    // For OPEN, a DB block result whose name starts with DI, or any name starting
                    // with SDI, switches the operation to OPEN_DBI; GetOperand copies m_Operation
                    // back to its caller after this method.
                    if ((res != null) && (m_Operation == AwlOperator.OPEN))
                    {
                        // we have to change the opcode for single parameter access
                        if (((res is IDBBlock) && part.DispName.ToUpper(CultureInfo.InvariantCulture).StartsWith("DI")) ||
                            part.DispName.ToUpper(CultureInfo.InvariantCulture).StartsWith("SDI"))
                        {
                            m_Operation = AwlOperator.OPEN_DBI;
                        }
                    }

                    break;

                case OperandPart.OperandKind.StructuredAccess:
                    // Structured parts without a chained or indexed access are made directly from
                    // their name, as a label under a jump and as a global otherwise; complex ones
                    // are flattened by OperandPartsToString and parsed with the wrapper.
                    if (!part.IsComplexAccess)
                    {
                        if (IsSomeKindOfJump(m_Operation))
                        {
                            res = m_IdentManager.IdentFactory.CreateIdent(xLocation, part.DispName, OperandScope.Label);
                        }
                        else
                        {
                            res = m_IdentManager.IdentFactory.CreateIdent(xLocation, part.DispName, OperandScope.Global);
                        }
                    }
                    else
                    {
                        errorLogged = !m_Parser.Operand(identNameWrapper(OperandPartsToString(part)), out res, out errorBorders, xLocation, ExpectedType);
                    }

                    break;

                case OperandPart.OperandKind.ModifiedSimple:
                    // A modified simple part already holds the name plus its modifier token text,
                    // and that combined text is parsed.
                    errorLogged = !m_Parser.Operand(identNameWrapper(part.DispName), out res, out errorBorders, xLocation, ExpectedType);
                    break;

                case OperandPart.OperandKind.Identifier:
                    // A leading # marks the name as local and is removed; a following double quote
                    // makes it a parameter unless it is already local. ParseSKZ or ParseIdent then
                    // normalises the name.
                    string value = part.DispName.Trim();

                    if (value.Trim().StartsWith("#"))
                    {
                        value = value.Remove(0, 1);
                        opScope = OperandScope.Local;
                    }

                    if (value.StartsWith("\""))
                    {
                        if (opScope != OperandScope.Local) opScope = OperandScope.Param;
                        bool skzTooLong;
                        value = ParserUtilities.ParseSKZ(value, out skzTooLong);
                        // A quoted name reported as too long ends the operand: the first token
                        // gets the UId if it has none and is logged as a syntax error.
                        if (skzTooLong)
                        {
                            if (list[part.FirstIndex].UId == 0)
                                list[part.FirstIndex].UId = uid;
                            errorLogged = true;
                            LogSyntaxError(list[part.FirstIndex]);
                            return null;
                        }
                    }
                    else
                    {
                        bool identTooLong;
                        value = ParserUtilities.ParseIdent(value, out identTooLong);
                    }

                    // Jump targets must pass IsAllowedLabel; a rejected name marks the first token
                    // as a reserved word and logs STL_JUMPNAME_NOT_ALLOWED instead of creating a
                    // label.
                    if (IsSomeKindOfJump(m_Operation))
                    {
                        if (!ParserUtilities.IsAllowedLabel(value))
                        {
                            if (list[part.FirstIndex].UId == 0)
                            {
                                list[part.FirstIndex].UId = uid;
                            }

                            list[part.FirstIndex].TokenProp = TokenProperty.ReservedWord;
                            errorLogged = true;
                            LogError(list[part.FirstIndex].UId, BlockLogicError.STL_JUMPNAME_NOT_ALLOWED, m_ErrorObject);
                            return null;
                        }
                        else
                        {
                            res = m_IdentManager.IdentFactory.CreateIdent(xLocation, value, OperandScope.Label);
                        }
                    }
                    else
                    {
                        // The parser gets the original display name, still with any # or quotes,
                        // through the wrapper. If it yields nothing, an ident is created from the
                        // normalised name with the scope computed above, so errorLogged can be
                        // true while res is not null.
                        errorLogged = !m_Parser.Operand(identNameWrapper(part.DispName), out res, out errorBorders, xLocation, ExpectedType);

                        if (res == null)
                        {
                            res = m_IdentManager.IdentFactory.CreateIdent(xLocation, value, opScope);
                        }

                        // A global ident flagged Absolute is retried as an absolute access in the
                        // opposite mnemonic; on success it is replaced by a simple-access ident.
                        if ((((ulong)(res.IdentState) & (ulong)IdentStates.Absolute) == (ulong)IdentStates.Absolute) && (opScope == OperandScope.Global))
                        {
                            OperandRange opRange;
                            OperandWidth opWidth;
                            ushort dwAddr, bitAddr;
                            bool isComplex, isIla;

                            if (ParserUtilities.ParseAbsoluteAccess(value, Oposite(Mnemonic), out opRange, out opWidth, out dwAddr, out bitAddr, out isComplex, out isIla))
                            {
                                var modifier = SimpleAccessModifier.None;

                                // Inputs and outputs become the external ranges with the
                                // process-image modifier. A timer moves its number from the byte
                                // slot to the bit slot, so the offset below equals the timer
                                // number.
                                switch (opRange)
                                {
                                    case OperandRange.Input:
                                        opRange = OperandRange.ExternalInput;
                                        modifier = SimpleAccessModifier.ProcessImage;
                                        break;
                                    case OperandRange.Output:
                                        opRange = OperandRange.ExternalOutput;
                                        modifier = SimpleAccessModifier.ProcessImage;
                                        break;
                                    case OperandRange.Timer:
                                        bitAddr = dwAddr;
                                        dwAddr = 0;
                                        break;
                                }

                                // The offset is byte address times 8 plus bit address, for example
                                // byte 3 bit 5 gives 29, and a timer numbered 7 gives 0 * 8 + 7 =
                                // 7.
                                var accessIdent = m_IdentManager.IdentFactory.CreateSimpleAccess(xLocation, opRange, ((uint)dwAddr * 8) + bitAddr,
                                    ParserUtilities.GetAccessType(opRange, ExpectedType, opWidth), modifier);
                                // The location registered for the discarded ident is deleted, so
                                // the reference list does not keep both it and the new access.
                                m_IdentManager.DeleteLocation(xLocation, res.RefId);
                                res = accessIdent;
                            }
                        }
                    }

                    break;
            }

            // On success the location is adjusted for multi-instances first, and its UId, which
            // UpdateMultiInstanceXRefLocation may have been given, becomes the reported uid.
            if (res != null)
            {
                UpdateMultiInstanceXRefLocation(xLocation, res);
                uid = xLocation.UId;
            }
            else
            {
                // When the parser failed with error borders, the loop walks from the first token,
                // adding the display length of each further token, until the total reaches
                // errorBorders[0] or the part's last token. For example, with a first token of
                // length 3 and a border of 4, one step adds the second token and stops there.
                if ((errorLogged) && (errorBorders != null))
                {
                    int tmpBorder = list[part.FirstIndex].Value.Length;
                    int index = part.FirstIndex;
                    for (int n = errorBorders[0]; tmpBorder < n && index < part.LastIndex; index++, tmpBorder += GetDispName(list[index]).Length)
                        /* Find Position in list */;

                    list[index].UId = uid;
                }
            }

            return res;
        }

        /// <summary>
        /// Jump operations are taken to be the operators whose numeric values lie in the inclusive
        /// range 112 to 129, so the test depends on the order of the AwlOperator values.
        /// </summary>
        private static bool IsSomeKindOfJump(AwlOperator operation)
        {
            return (((int)operation >= 112) && ((int)operation <= 129));
        }

        /// <summary>
        /// convert the back linked operand part list to a string
        /// </summary>
        /// <param name="currentPart">Current part.</param>
        /// <returns></returns>
        private static string OperandPartsToString(OperandPart currentPart)
        {
            // Walks the Descendant chain from the root part. A DB complex part writes "DB" plus
            // its number instead of its display name, a process-image part appends ":P", and parts
            // are joined with dots; for example DB 5 with member Speed yields "DB5.Speed".
            var res = new StringBuilder();
            while (currentPart != null)
            {
                if (currentPart.IsDBComplexAccess)
                {
                    res.Append("DB" + currentPart.DBNumber.ToString());
                }
                else
                {
                    res.Append(currentPart.DispName);
                }

                if (currentPart.AccessModifier == SimpleAccessModifier.ProcessImage)
                {
                    res.Append(":P");
                }

                currentPart = currentPart.Descendant;
                if (currentPart != null)
                {
                    res.Append(m_XmlDot);
                }
            }

            return res.ToString();
        }


                    #endregion

        #region Pointer Matching
        /// <summary>
        /// Taken from the parser each time it is read; it selects the pointer regex, feeds error
        /// texts and, through Oposite, the fallback absolute-access parsing.
        /// </summary>
        private Mnemonic Mnemonic
        {
            get
            {
                return m_Parser.Mnemonic;
            }
        }

        /// <summary>
        /// Determines if list is a pointer constant.
        /// </summary>
        /// <param name="list"></param>
        private bool IsPointerConstant(TokenList list)
        {
            // Looks for a "P" token in any case directly followed by a "#" with no blank before
            // it, and restores the list position afterwards; a P# constant held in a single token
            // does not satisfy this two-token test.
            using (PinCurrentIndex(list))
            {
                return TokenMatcher.Match(list).
                    Match(t => t.Value != null && t.Value.ToUpper(CultureInfo.InvariantCulture) == "P", MatchingQuantifier.One).
                    Match(t => t.Value == "#" && t.NumBLs == 0, MatchingQuantifier.One).IsMatch;
            }
        }

        /// <summary>
        /// create a constant for a P# AbsBitAdr parameter
        /// </summary>
        private OperandPart CreateParaPointer(TokenList list)
        {
            // Builds a constant part for a pointer to a named parameter, called by
            // CreatePointerConstant after resetting the list to its mark. Tokens P, # and Start,
            // for example, give DispName "P#Start" with LastIndex on Start.
            OperandPart res = new OperandPart();
            res.Kind = OperandPart.OperandKind.Constant;

            // Optional P
            if (list.Current.Value.ToUpperInvariant() == "P")
            {
                // The P is optional here, so the method also handles a list whose current token is
                // already the hash.
                res.DispName = list.Current.Value;
                list.Next();
            }

            // Take care: Only 1 P# in our scheme
            if (list.Current.Value == "#")
            {
                // A separate hash token is followed by the name token, and both are appended to
                // the text.
                res.DispName += list.Current.Value;
                list.Next();
                res.DispName += list.Current.Value;
            }
            else if (list.Current.Value.ToUpperInvariant().StartsWith("P#"))
            {
                // A token that already starts with P# is taken as it is.
                res.DispName = list.Current.Value;
            }
            else
            {
                // Otherwise the first character of the current token is dropped.
                res.DispName = list.Current.Value.Remove(0, 1);
            }

            // Only LastIndex is set, and the list is left on the last token taken; GetOperand
            // restores its saved index later.
            res.LastIndex = list.CurrentIndex;

            return res;
        }

        /// <summary>
        /// Matches a pointer constant, either as one P# constant token checked against the
        /// mnemonic's regex or as separate tokens P, #, area and address run through the
        /// AnyPointerStates machine. On success DispName is rebuilt from the matched token range,
        /// keeping blanks and line breaks. On an error the result is null and a message is logged.
        /// The list is reset to its mark on the normal paths.
        /// </summary>
        private OperandPart CreatePointerConstant(TokenList list)
        {
            // Assumption: We match an operand which is known to be a S7 pointer constant.
            var res = new OperandPart();
            res.FirstIndex = list.CurrentIndex;
            int mark = list.CurrentIndex; // Mark position to reset.
            AnyPointerStates state = AnyPointerStates.Initial;
            bool readAgain = false;

            // Distinguish between the 2 kinds of constants. Pointer consts results in a single
            // token containing the complete constant whereas the identifier constant tokenizes
            // the single symbols, e.g. P # DB0 . DBX0.0.
            if (list.Current.Type == TokenType.Constant && list.Current.Value.ToUpper(CultureInfo.InvariantCulture).StartsWith("P#"))
            {
                // Match P# constant
                if (IsPointer(list.Current.Value))
                {
                    // A P# token the regex accepts may still be followed by an identifier of
                    // access tokens, which must then be closed by a constant; otherwise the
                    // constant is complete.
                    res.Kind = OperandPart.OperandKind.Constant;
                    res.LastIndex = list.CurrentIndex;
                    list.Next();
                    list.MoveOverComments();

                    if (!list.End && list.Current.Type == TokenType.Identifier)
                        // Can be STEP7 plus accesstokens.
                    {
                        state = AnyPointerStates.IdentSeen;
                        list.Next();
                        list.MoveOverComments();
                    }
                    else
                    {
                        state = AnyPointerStates.Final;
                        readAgain = true;
                    }
                }
                else
                {
                    // A P# token the regex rejects still ends as a one-token constant, and the
                    // parser judges it later in CreateOperand.
                    state = AnyPointerStates.Final;
                    readAgain = true;
                    res.LastIndex = list.CurrentIndex;
                }
            }
            else
            {
                // The split form must start with a P token, otherwise no pointer constant is
                // present and nothing has moved yet.
                if (list.Current.Value.ToUpper(CultureInfo.InvariantCulture) != "P")
                {
                    return null;
                }

                res.Kind = OperandPart.OperandKind.Constant;
                list.Next();

                // Moeglicher Type-Pointer
                if (list.Current.Value.StartsWith("#"))
                {
                    // Looks ahead past the hash: an identifier, or a field name without root
                    // symbolic, followed by the end or by a non-constant means a pointer to a
                    // named parameter, which CreateParaPointer builds from the mark.
                    int mar2 = list.CurrentIndex;
                    // kann ein type aufruf sein.
                    list.Next();
                    list.MoveOverComments();

                    if (!list.End)
                    {
                        // Passing false allows only identifiers and macros here, so a DB address
                        // after the hash is not mistaken for a parameter name.
                        if (list.Current.Type == TokenType.Identifier || IsAllowedFieldName(list.Current, false))
                        // Nehmen wir keinen Rootsymbolic, sonst ist DB1.DBW0 eine sprungmarke.
                        {
                            // test on next position
                            list.Next();
                            list.MoveOverComments();

                            if (list.End || (list.Current.Type != TokenType.Constant))
                            {
                                list.SetToToken(mark);
                                return CreateParaPointer(list);
                            }
                        }

                    }

                    // Not a parameter pointer, so the list goes back to the hash token for the
                    // checks below.
                    list.SetToToken(mar2);
                }

                // The hash must follow P without a blank; a spaced or missing hash is a syntax
                // error and the list is reset.
                if (list.Current.Value != "#" || list.Current.NumBLs != 0)
                {
                    LogSyntaxError(list.Current);
                    list.SetToToken(mark);
                    return null;
                }

                list.Next();
            }

            // State machine over the area and address tokens. For example, if P # DB0 . DBX0.0
            // arrives with DB0 and DBX0.0 as instance-absolute tokens, DB0 leads to ConstAbsSeen,
            // the dot to DotSeen and DBX0.0 to SecondConstAbsSeen; the end of the list then stops
            // the loop, and the post step turns this into Final.
            list.MoveOverComments();
            while (readAgain == false && !list.End)
            {
                switch (state)
                {
                    case AnyPointerStates.Initial:
                        // Either a DB keyword or an L operator leads to the state that expects a
                        // constant next.
                        if (list.Current.Type == TokenType.Keyword && list.Current.Value.ToUpper(CultureInfo.InvariantCulture) == "DB")
                        {
                            state = AnyPointerStates.DBseen;
                        }
                        else if (list.Current.Type == TokenType.Operator && list.Current.Value.ToUpper(CultureInfo.InvariantCulture) == "L")
                        {
                            // An L operator takes the same path as the DB keyword.
                            state = AnyPointerStates.DBseen;
                        }
                        else if (list.Current.Type == TokenType.Device)
                        {
                            // A device token, for example a DBX-style area, expects its byte and
                            // bit constant next.
                            state = AnyPointerStates.EAM_DBX_DIX_Seen;
                        }
                        else if (list.Current.Type == TokenType.InstanceAbsolute && list.Current.Value.StartsWith("DB"))
                        {
                            // DB-Nummer ist direkt dran.
                            state = AnyPointerStates.ConstAbsSeen;
                        }
                        else if (list.Current.Type == TokenType.InstanceAbsolute)
                        {
                            // Constabs mit nachfolgenden DBX DIX EAM
                            state = AnyPointerStates.SecondConstAbsSeen;
                        }
                        else if (list.Current.Type == TokenType.Constant)
                        {
                            // Wir haben uns verlaufen.
                            state = AnyPointerStates.Final;
                            // A constant straight after the hash ends the match and is included as
                            // the last token.
                            res.LastIndex = list.CurrentIndex;
                        }
                        else
                        {
                            state = AnyPointerStates.ErrorState;
                        }

                        break;

                    case AnyPointerStates.DBseen:
                        // After DB or L only a number is accepted; a symbolic name here is an
                        // error.
                        if (list.Current.Type == TokenType.Constant)
                        {
                            // Wir haben einen Constabs.
                            state = AnyPointerStates.ConstAbsSeen;
                        }
                        else
                        {
                            // Symbolic in PointerConst?
                            state = AnyPointerStates.ErrorState;
                        }

                        break;

                    case AnyPointerStates.ConstAbsSeen:
                        // After the DB number, a dot leads to the area part, an identifier to
                        // access tokens, and any other token ends the match without being
                        // consumed.
                        if (list.Current.Type == TokenType.Punctuator && list.Current.Value == m_XmlDot)
                        {
                            state = AnyPointerStates.DotSeen;

                        }
                        else if (list.Current.Type == TokenType.Identifier)
                        {
                            // STEP 7plus accesstokens coming up.
                            state = AnyPointerStates.IdentSeen;
                        }
                        else
                        {
                            // The unexpected token is not consumed, so LastIndex stays on the
                            // previous token.
                            state = AnyPointerStates.Final;
                        }

                        break;
                    case AnyPointerStates.DotSeen:
                        // After the dot, either an area device or a combined instance-absolute
                        // address must follow.
                        if (list.Current.Type == TokenType.Device)
                        {
                            state = AnyPointerStates.EAM_DBX_DIX_Seen;
                        }
                        else if (list.Current.Type == TokenType.InstanceAbsolute)
                        {
                            state = AnyPointerStates.SecondConstAbsSeen;
                        }
                        else
                        {
                            state = AnyPointerStates.ErrorState;
                        }

                        break;
                    case AnyPointerStates.EAM_DBX_DIX_Seen:
                        // An area token must be followed by its address constant, which loops back
                        // to ConstAbsSeen.
                        if (list.Current.Type == TokenType.Constant)
                        {
                            state = AnyPointerStates.ConstAbsSeen;
                        }
                        else
                        {
                            state = AnyPointerStates.ErrorState;
                        }

                        break;

                    case AnyPointerStates.SecondConstAbsSeen:
                        // After a combined address, only an access-token identifier continues the
                        // match; anything else completes it.
                        if (list.Current.Type == TokenType.Identifier)
                        {
                            // STEP 7plus accesstokens coming up.
                            state = AnyPointerStates.IdentSeen;
                        }
                        else
                        {
                            // Keine Accesstokens
                            state = AnyPointerStates.Final;
                        }

                        break;

                    case AnyPointerStates.IdentSeen:
                        // Access tokens must end with a constant, which is the closing token of
                        // the pointer.
                        if (list.Current.Type == TokenType.Constant)
                        {
                            state = AnyPointerStates.Final;
                            res.LastIndex = list.CurrentIndex; // This is the closing #
                        }
                        else
                        {
                            state = AnyPointerStates.ErrorState;
                        }

                        break;

                    case AnyPointerStates.Final:
                        // fullstop
                        break;
                }

                // Terminal states stop without consuming; all other states record the current
                // token as the last one and advance past comments.
                if (state == AnyPointerStates.ErrorState || state == AnyPointerStates.Final)
                {
                    readAgain = true;
                    // fullstop
                }
                else
                {
                    res.LastIndex = list.CurrentIndex;
                    list.Next();
                    list.MoveOverComments();
                }
            }

            // After while-loop, a constant was found.
            if (state == AnyPointerStates.ConstAbsSeen || state == AnyPointerStates.SecondConstAbsSeen)
            {
                // Running out of tokens right after a DB number or a combined address still
                // completes the constant.
                state = AnyPointerStates.Final;
            }

            // On an error, the end of the list means a parameter fragment is missing, logged
            // against the statement; otherwise the offending token gets a syntax error.
            if (state == AnyPointerStates.ErrorState)
            {
                res = null;
                if (list.End)
                {
                    LogError(m_StmntUId, BlockLogicError.S7PLUS_PARAMETERFRAGMENT_MISSING, m_ErrorObject);
                }
                else
                {
                    LogSyntaxError(list.Current);
                }
            }
            else if (state != AnyPointerStates.Final && list.End)
            {
                // Any other state left open at the end, for example right after the dot, is a
                // missing parameter fragment.
                LogError(m_StmntUId, BlockLogicError.S7PLUS_PARAMETERFRAGMENT_MISSING, m_ErrorObject);
                res = null;
            }
            else if (state == AnyPointerStates.Final)
            {
                // Create Str
                list.SetToToken(mark);
                // Rebuilds the display text from the mark to LastIndex with blanks and line breaks
                // but without comment tokens, for example "P#DB0.DBX0.0" when no blanks separate
                // the tokens.
                while (list.CurrentIndex <= res.LastIndex)
                {
                    res.DispName += GetDispName(list.Current);
                    list.Next();
                    list.MoveOverComments();
                }
            }

            list.SetToToken(mark);
            return res;
        }

        /// <summary>
        /// Check wether the current given value is a pointer.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <returns>True if pointer constant.</returns>
        bool IsPointer(string value)
        {
            // The regex depends on the parser's current mnemonic, so the same text can match under
            // one mnemonic and fail under the other.
            return GetPointerRegex(this.Mnemonic).IsMatch(value);
        }

        /// <summary>
        /// Get the pointer constant regex according to Mnemonics.
        /// </summary>
        /// <param name="mnemonic"></param>
        /// <returns></returns>
        private static Regex GetPointerRegex(Mnemonic mnemonic)
        {
            // German selects the German pattern, and every other mnemonic the international one.
            if (mnemonic == Mnemonic.GERMAN)
            {
                return s_rx_GermanPointer_Const;
            }
            else
            {
                return s_rx_InternationalPointer_Const;
            }
        }

        /// <summary>
        /// Access the formatted string of the current statement.
        /// </summary>
        private string GetDispName(TokenBase token)
        {
            // Rebuilds a token's source spacing: first NumBLs blanks, then NumCRs line breaks,
            // then the value. For example, NumBLs 2, NumCRs 0 and value DBX give "  DBX".
            StringBuilder res = new StringBuilder();
            for (int i = 0; i < token.NumBLs; i++)
                res.Append(" ");
            for (int i = 0; i < token.NumCRs; i++)
                res.Append("\n");
            res.Append(token.Value);

            return res.ToString();
        }

        #endregion

        #region Byte Vector Matching
        /// <summary>
        /// Determine wether list is a byte vector.
        /// </summary>
        /// <param name="list"></param>
        private bool IsByteVector(TokenList list)
        {
            // A single constant token starting with B# counts at once; otherwise a B token
            // directly followed by a hash with no blank is required, and the list position is
            // restored.
            using (PinCurrentIndex(list))
            {
                // Tokenized B#(,,,)
                if (list.Current.Type == TokenType.Constant
                    && list.Current.Value.ToUpper(CultureInfo.InvariantCulture).StartsWith(
                            "B#"))
                {
                    // The tokenizer has kept the whole vector in one token.
                    return true;
                }

                // The split form is B then #; what follows is checked by CreateByteVector.
                return TokenMatcher.Match(list).
                    Match(t => t.Value != null && t.Value.ToUpper(CultureInfo.InvariantCulture) == "B",
                        MatchingQuantifier.One).Match(t => t.Value == "#" && t.NumBLs == 0,
                        MatchingQuantifier.One).IsMatch;
            }
        }

        /// <summary>
        /// Create a byte vector constant.
        /// </summary>
        /// <param name="list"></param>
        private OperandPart CreateByteVector(TokenList list)
        {
            // Matches a byte vector. After B#, either an opening bracket or a constant must
            // follow, then constants separated by commas and a closing bracket; for example B # (
            // 1 , 2 ) passes BS_Seen, BracketSeen, FirstConstantSeen, FirstCommaSeen and
            // SeconConstantSeen, and ends at ClosingBracketSeen. Since ThirdConstantSeen accepts
            // only a comma, a closed vector holds two or four constants.
            OperandPart res = new OperandPart();
            res.FirstIndex = list.CurrentIndex;
            bool readAgain = false;
            int mark = list.CurrentIndex; // Mark position
            ByteVectorState state = ByteVectorState.Initial;
            // Distinguish between the 2 kinds of constants. A B# constant may be a single
            // token or tokenized into its single symbols.
            if (list.Current.Type == TokenType.Constant && list.Current.Value.ToUpper(
                        CultureInfo.InvariantCulture).StartsWith("B#"))
            {
                // A single B# token is already complete, so the state machine is skipped.
                state = ByteVectorState.ClosingBracketSeen;
                readAgain = true;
                res.LastIndex = list.CurrentIndex;
            }
            else
            {
                // The split form must start with B; otherwise nothing has moved and null is
                // returned without logging.
                if (list.Current.Value.ToUpper(CultureInfo.InvariantCulture) != "B")
                {
                    return null;
                }

                res.Kind = OperandPart.OperandKind.Constant;
                list.Next();

                // Anything but a hash after B is a syntax error, and the list is reset to the
                // mark.
                if (list.Current.Value != "#")
                {
                    LogSyntaxError(list.Current);
                    list.SetToToken(mark);
                    return null;
                }

                state = ByteVectorState.BS_Seen;
                list.Next();
            }

            // Comments between the parts of the vector are skipped before each state step.
            list.MoveOverComments();
            while (readAgain == false && !list.End)
            {
                switch (state)
                {
                    case ByteVectorState.BS_Seen:
                        // The bracket is optional, so a constant may follow B# directly.
                        if (list.Current.Value == "(")
                        {
                            state = ByteVectorState.BracketSeen;
                        }
                        else if (list.Current.Type == TokenType.Constant)
                        {
                            state = ByteVectorState.FirstConstantSeen;
                        }
                        else
                        {
                            state = ByteVectorState.ErrorState;
                        }

                        break;
                    case ByteVectorState.BracketSeen:
                        if (list.Current.Type == TokenType.Constant)
                        {
                            state = ByteVectorState.FirstConstantSeen;
                        }
                        else
                        {
                            state = ByteVectorState.ErrorState;
                        }

                        break;
                    case ByteVectorState.FirstConstantSeen:
                        // The comma between the first two constants is optional in this state, but
                        // a closing bracket here is an error.
                        if (list.Current.Value == ",")
                        {
                            state = ByteVectorState.FirstCommaSeen;
                        }
                        else if (list.Current.Type == TokenType.Constant)
                        {
                            state = ByteVectorState.SeconConstantSeen;
                        }
                        else
                        {
                            state = ByteVectorState.ErrorState;
                        }

                        break;
                    case ByteVectorState.FirstCommaSeen:
                        if (list.Current.Type == TokenType.Constant)
                        {
                            state = ByteVectorState.SeconConstantSeen;
                        }
                        else
                        {
                            state = ByteVectorState.ErrorState;
                        }

                        break;
                    case ByteVectorState.SeconConstantSeen:
                        // After the second constant either a closing bracket ends a two-element
                        // vector or a comma starts the third element.
                        if (list.Current.Value == ",")
                        {
                            state = ByteVectorState.SecondCommaSeen;
                        }
                        else if (list.Current.Value == ")")
                        {
                            state = ByteVectorState.ClosingBracketSeen;
                        }
                        else
                        {
                            state = ByteVectorState.ErrorState;
                        }

                        break;
                    case ByteVectorState.SecondCommaSeen:
                        if (list.Current.Type == TokenType.Constant)
                        {
                            state = ByteVectorState.ThirdConstantSeen;
                        }
                        else
                        {
                            state = ByteVectorState.ErrorState;
                        }

                        break;
                    case ByteVectorState.ThirdConstantSeen:
                        // A third element must be followed by a comma and a fourth element.
                        if (list.Current.Value == ",")
                        {
                            state = ByteVectorState.ThirdCommaSeen;
                        }
                        else
                        {
                            state = ByteVectorState.ErrorState;
                        }

                        break;
                    case ByteVectorState.ThirdCommaSeen:
                        if (list.Current.Type == TokenType.Constant)
                        {
                            state = ByteVectorState.FourthConstantSeen;
                        }
                        else
                        {
                            state = ByteVectorState.ErrorState;
                        }

                        break;
                    case ByteVectorState.FourthConstantSeen:
                        if (list.Current.Value == ")")
                        {
                            state = ByteVectorState.ClosingBracketSeen;
                        }
                        else
                        {
                            state = ByteVectorState.ErrorState;
                        }

                        break;
                }

                // Error and ClosingBracketSeen are terminal; in all other states the next
                // non-comment token is read.
                if (state == ByteVectorState.ErrorState || state == ByteVectorState.ClosingBracketSeen)
                {
                    readAgain = true;
                    // fullstop
                }
                else
                {
                    list.Next();
                    list.MoveOverComments();
                }
            }

            // On an error, the end of the list means a parameter fragment is missing, logged
            // against the statement; otherwise the offending token gets a syntax error.
            if (state == ByteVectorState.ErrorState)
            {
                res = null;

                if (list.End)
                {
                    LogError(m_StmntUId, BlockLogicError.S7PLUS_PARAMETERFRAGMENT_MISSING, m_ErrorObject);
                }
                else
                {
                    LogSyntaxError(list.Current);
                }
            }
            else if (state != ByteVectorState.ClosingBracketSeen && list.End)
            {
                // Running out of tokens before the closing bracket is also a missing parameter
                // fragment.
                LogError(m_StmntUId, BlockLogicError.S7PLUS_PARAMETERFRAGMENT_MISSING, m_ErrorObject);
                res = null;
            }
            else if (state == ByteVectorState.ClosingBracketSeen)
            {
                // Create String
                res.LastIndex = list.CurrentIndex;
                // The closing bracket is the last token, and the display text is rebuilt from the
                // mark up to it, skipping comments.
                list.SetToToken(mark);
                while (list.CurrentIndex <= res.LastIndex)
                {
                    res.DispName += GetDispName(list.Current);
                    list.Next();
                    list.MoveOverComments();
                }
            }

            list.SetToToken(mark);
            return res;
        }
        #endregion

        #region Whitespace hack

        /// <summary>
        /// Shared pattern instances for pointer constants, one per mnemonic, selected by
        /// GetPointerRegex and used by every generator.
        /// </summary>
        private static readonly GermanPointer_Const s_rx_GermanPointer_Const = new GermanPointer_Const();

        private static readonly InternationalPointer_Const s_rx_InternationalPointer_Const = new InternationalPointer_Const();

        /// <summary>
        /// Merges a typed constant the tokenizer split into a type token, a hash and a value, such
        /// as INT # 5, into a single value token, working in place from the current index and
        /// restoring the position at the end. Until a type name is found, a token starting with #,
        /// a single quote or a double quote stops the scan, and other tokens are passed over.
        /// </summary>
        private static void RemoveTypedConstTokens(TokenList list)
        {
            int mark = list.CurrentIndex;
            int i = list.CurrentIndex;
            int sTokenIndex = -1; // e.g. L#
            int hashTokenIndex = -1; // e.g. #
            int suffixIndex = -1;


            // The scan runs to the end of the list; once all three indexes are set, the remaining
            // tokens change nothing.
            while (!list.EOF)
            {
                // Comment tokens are ignored but still counted in i, so the stored indexes are
                // list positions.
                if (!list.Current.IsComment())
                {
                    string tokenUpper = list.Current.Value.ToUpperInvariant();
                    if (sTokenIndex == -1)
                    {
                        if (tokenUpper.StartsWith("#") || tokenUpper.StartsWith("'") || tokenUpper.StartsWith("\""))
                        {
                            // Nothing to change
                            break;
                        }

                        // Type names and size prefixes that may start a typed constant, compared
                        // in upper case.
                        if (tokenUpper == "CHAR" || tokenUpper == "BYTE" || tokenUpper == "WORD" ||
                            tokenUpper == "INT" || tokenUpper == "DWORD" || tokenUpper == "BOOL" ||
                            tokenUpper == "LWORD" || tokenUpper == "WCHAR" || tokenUpper == "DINT" ||
                            tokenUpper == "SINT" || tokenUpper == "USINT" || tokenUpper == "UINT" ||
                            tokenUpper == "UDINT" || tokenUpper == "STRING" || tokenUpper == "WSTRING" ||
                            tokenUpper == "LINT" || tokenUpper == "ULINT" || tokenUpper == "B" ||
                            tokenUpper == "W" || tokenUpper == "DW" || tokenUpper == "LW" ||
                            tokenUpper == "REAL" || tokenUpper == "LREAL" || tokenUpper == "BOOL")
                        {
                            sTokenIndex = i;
                        }
                    }
                    else if (hashTokenIndex == -1 && tokenUpper == "#")
                    {
                        // A bare hash is the separator, and the value must come in a later token.
                        hashTokenIndex = i;
                    }
                    else if (hashTokenIndex == -1 && tokenUpper.StartsWith("#"))
                    {
                        // A token such as #5 holds both the separator and the value, so both
                        // indexes point at it.
                        hashTokenIndex = i;
                        suffixIndex = i;
                    }
                    else if (suffixIndex == -1)
                    {
                        // A bracket after the hash means a vector such as B#(...), which is left
                        // to the byte vector matcher.
                        if (tokenUpper.StartsWith("("))
                        {
                            // Nix TYPE Macht Sinn
                            break;
                        }

                        suffixIndex = i;
                    }
                }

                i++;
                list.Next();
            }

            // When we get here
            // [sIndex, hashIndex, suffixIndex]
            // and a '' String is not allowed either.
            if (sTokenIndex != -1 && hashTokenIndex != -1 && suffixIndex != -1)
            {
                // Removing the type token shifts later tokens down by one, which is why the hash
                // is then looked up at hashTokenIndex - 1.
                list.SetToToken(sTokenIndex);
                string suffix = list.Current.Value; // "S" Type
                list.RemoveCurrent();
                list.SetToToken(hashTokenIndex - 1);

                // With a separate hash token it is removed too, and the value sits two places
                // lower. For example, type at 4, hash at 5 and value at 6 leave the value at 4,
                // which becomes "INT#5".
                if (hashTokenIndex != suffixIndex)
                {
                    list.RemoveCurrent();
                    list.SetToToken(suffixIndex - 2);
                }

                string val = list.Current.Value; // the constant value
                // A value that still carries its hash, like #5, only gets the type in front;
                // otherwise the type and "#" are both added.
                list.Current.Value = val.StartsWith("#") ? suffix + val : suffix + "#" + val;

                // Concat splitted constants following the suffix #
                int constantTokenIndex = list.CurrentIndex;
                // The token after the merged value is appended whatever its type, as long as it is
                // not a comment, and only that one token is merged.
                if (list.Next() && (!list.Current.IsComment()))
                {
                    string val2 = list.Current.Value;
                    list.RemoveCurrent();
                    list.SetToToken(constantTokenIndex);
                    list.Current.Value += val2;
                }
            }

            // The list goes back to where the scan started; the indexes of later tokens have
            // shifted by the removed tokens.
            list.SetToToken(mark);
        }
        #endregion

        #region Simple Abs Matching
        /// <summary>
        /// Determine if list contains an absolute access.
        /// </summary>
        /// <param name="list"></param>
        private bool IsAbsOperand(TokenList list)
        {
            // A single instance-absolute token is an absolute operand by itself.
            if (list.Current.Type == TokenType.InstanceAbsolute)
            {
                return true;
            }

            using (PinCurrentIndex(list))
            {
                // A keyword, operator or device token counts only when the next non-comment token
                // is a constant; the list position is restored by the pin.
                if (list.Current.Type == TokenType.Keyword
                    || list.Current.Type == TokenType.Operator
                    || list.Current.Type == TokenType.Device)
                {
                    list.Next();
                    list.MoveOverComments();
                    if (list.End)
                    {
                        return false;
                    }

                    if (list.Current.Type == TokenType.Constant)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Determine if the list is a splitted constant.
        ///   Narrowing: S5TIME#12S5T
        ///   Widening: L#4285A94859
        /// </summary>
        /// Assumption: There must be constant next.
        /// <param name="list"></param>
        private bool IsSplittedConstant(TokenList list)
        {
            using (PinCurrentIndex(list))
            {
                // Only the widened form is recognised: an L token directly followed by a hash with
                // no blank.
                if (!list.End && list.Current.Value != null &&
                    list.Current.Value.ToUpper(CultureInfo.InvariantCulture) == "L") // Only widened constants.
                {
                    list.Next();
                }
                else
                {
                    return false;
                }

                if (!list.End && list.Current.Value == "#" && list.Current.NumBLs == 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Create a splitted constant.
        /// </summary>
        /// <param name="list"></param>
        private OperandPart CreateSplittedConstant(TokenList list)
        {
            // Builds a constant from L, #, and the next constant after comments; a blank before
            // the hash or a missing constant returns null without logging, which leaves the syntax
            // error to GetOperand.
            OperandPart op = null;
            bool valid = true;
            int mark = list.CurrentIndex;
            if (list.Current.Value.ToUpper(CultureInfo.InvariantCulture) == "L")
            {
                list.Next();
            }
            else
            {
                return null;
            }


            if (list.Current.Value != "#" || list.Current.NumBLs != 0)
            {
                valid = false;
            }

            list.Next();
            list.MoveOverComments();
            if (valid && !list.EOF && list.Current.Type == TokenType.Constant)
            {
                op = new OperandPart();
                // LastIndex points at the value token, and the display text is rebuilt from the L
                // up to it; for example L # 4285 without blanks gives "L#4285".
                op.LastIndex = list.CurrentIndex;
            }
            else
            {
                op = null;
            }

            // The list is reset to the L before the text is rebuilt, and again afterwards so the
            // caller keeps its position.
            list.SetToToken(mark);
            if (op != null)
            {
                op.Kind = OperandPart.OperandKind.Constant;
                while (list.CurrentIndex <= op.LastIndex)
                {
                    op.DispName += GetDispName(list.Current);
                    list.Next();
                    list.MoveOverComments();
                }

                list.SetToToken(mark);
                op.FirstIndex = list.CurrentIndex;
            }

            return op;
        }
        #endregion

        #region Modified Simple Matching
        /// <summary>
        /// Determines wether list is a modified simple access.
        /// </summary>
        /// <param name="list"></param>
        private static bool IsModifiedSimple(TokenList list)
        {
            using (PinCurrentIndex(list))
            {
                // [Unknown || Identifier || Macro || abs Instance] : P
                if (list.Current.Type == TokenType.Unknown || list.Current.Type == TokenType.Identifier || list.Current.Type == TokenType.Macro || list.Current.Type == TokenType.InstanceAbsolute)
                {
                    // A name-like token must be followed, after comments, by an access-modifier
                    // token; the list position is restored afterwards.
                    list.Next();
                    list.MoveOverComments();

                    if (!list.End && list.Current.Type == TokenType.AccessModifierAndUnknown)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Create a modified simple access.
        /// </summary>
        /// <param name="list"></param>
        private static OperandPart CreateModifiedSimple(TokenList list, out bool errorLogged)
        {
            errorLogged = false;
            OperandPart res = new OperandPart();
            res.Kind = OperandPart.OperandKind.ModifiedSimple;
            // The display name is the name token's value followed directly by the modifier token's
            // value, without blanks.
            res.DispName = list.Current.Value;
            res.FirstIndex = list.CurrentIndex;
            list.Next();
            list.MoveOverComments();

            // The modifier is only appended when the next non-comment token is one, which
            // IsModifiedSimple has already checked.
            if (!list.End && list.Current.Type == TokenType.AccessModifierAndUnknown)
            {
                res.DispName += list.Current.Value;
            }

            // The list is left on the modifier token, since GetOperand restores its saved index
            // after the part is used.
            res.LastIndex = list.CurrentIndex;
            return res;
        }
        #endregion

        #region Simple Access Matching
        /// <summary>
        /// Determine if list contains a simple access.
        /// </summary>
        /// <param name="list"></param>
        private static bool IsSimpleAbs(TokenList list)
        {
            using (PinCurrentIndex(list))
            {
                // A keyword, device or operator token must be followed by a constant, and the
                // token after the constant must not be a dot.
                if (list.Current.Type == TokenType.Keyword || list.Current.Type == TokenType.Device || list.Current.Type == TokenType.Operator)
                {
                    list.Next();
                    list.MoveOverComments();
                }
                else
                {
                    return false;
                }

                if (!list.End && list.Current.Type == TokenType.Constant)
                {
                    list.Next();
                    list.MoveOverComments();
                    // A dot after the number, as in DB 10 . DBX, means a qualified address, which
                    // the later absolute-access matcher handles instead.
                    if (list.End || (list.Current.Type != TokenType.Punctuator) ||
                        (list.Current.Value != m_XmlDot))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Create a simple access.
        /// </summary>
        /// <param name="list"></param>
        private OperandPart CreateSimpleAccess(TokenList list, out bool errorLogged)
        {
            // Assumption: We match a simple access all the time.
            errorLogged = false;
            OperandPart res = new OperandPart();
            res.Kind = OperandPart.OperandKind.SimpleAccess;
            int mark = list.CurrentIndex;
            res.FirstIndex = mark;
            // An instance-absolute token forms the whole access on its own.
            if (list.Current.Type == TokenType.InstanceAbsolute)
            {
                res.LastIndex = list.CurrentIndex;
            }
            else
            {
                // Otherwise the access is the area token plus the next token, which carries the
                // address.
                list.Next();
                // A comment between area and address is rejected here, even though IsSimpleAbs
                // skipped comments while checking.
                if (!list.End && list.Current.IsComment())
                {
                    LogSyntaxError(list.Current);
                    errorLogged = true;
                }

                res.LastIndex = list.CurrentIndex;
            }
            // The list is reset before any error return, so the position is unchanged either way.
            list.SetToToken(mark);
            if (errorLogged)
            {
                return null;
            }
            // The display text joins the area and address with their original blanks.
            while (list.CurrentIndex <= res.LastIndex)
            {
                res.DispName += GetDispName(list.Current);
                list.Next();
                list.MoveOverComments();
            }

            list.SetToToken(mark);
            return res;
        }
        #endregion

        /// <summary>
        /// Determine if from the current position in list an operand can be created.
        /// </summary>
        /// <param name="list"></param>
        /// <remarks>
        /// Also be careful: Standalone "#" are valid instructions like e.g. POD#
        /// </remarks>
        internal static bool IsOperand(TokenList list)
        {
            TokenBase nextToken;
            // Peeks at the next non-comment token; with no next token the result is false, even
            // for an unknown current token.
            using (PinCurrentIndex(list))
            {
                list.Next();
                list.MoveOverComments();
                if (list.End)
                {
                    return false;
                }

                nextToken = list.Current;
            }

            // A device token needs a hash punctuator or a constant after it.
            if (list.Current.Type == TokenType.Device)
            {
                if ((nextToken.Type == TokenType.Punctuator && nextToken.Value == m_Hash)
                    || nextToken.Type == TokenType.Constant)
                {
                    return true;
                }

                return false;
            }

            // A keyword token needs a constant after it.
            if (list.Current.Type == TokenType.Keyword)
            {
                if (nextToken.Type == TokenType.Constant)
                {
                    return true;
                }

                return false;
            }

            // An operator token needs a hash punctuator or a constant after it.
            if (list.Current.Type == TokenType.Operator)
            {
                if (nextToken.Type == TokenType.Punctuator && nextToken.Value == m_Hash ||
                    nextToken.Type == TokenType.Constant)
                {
                    return true;
                }

                return false;
            }

            // An unknown token is always taken as an operand when something follows it.
            if (list.Current.Type == TokenType.Unknown)
            {
                return true;
            }

            return false;
        }

        #region error handling methods

        /// <summary>
        /// Log a syntax error
        /// </summary>
        /// <param name="token">Token with syntax error</param>
        void LogSyntaxError(TokenBase token)
        {
            var uid = 0;
            // The error text and the UId come from ParserUtilities for this token, so the message
            // points at the token even if it had no UId before.
            string tt = ParserUtilities.GetErrorStringFromToken(token, m_IdentManager, m_UIdProvider, out uid, Mnemonic);
            // The token is marked invalid before the error is logged.
            token.TokenProp = TokenProperty.Invalid;
            LogError(uid, BlockLogicError.SYNTAXERROR, m_ErrorObject, tt);
        }
        #endregion
        #region Matching Framework

        private TokenMatcher Skip(TokenList list)
        {
            // Unlike the look-ahead predicates, this matcher is not wrapped in PinCurrentIndex, so
            // whatever list position the matching leaves is kept.
            return TokenMatcher.Match(list);
        }

        #endregion

        /// <summary>
        /// Get the operand from a token list.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="list"></param>
        /// <param name="identInformation"></param>
        /// <param name="lastUsedIndex"></param>
        /// <param name="errorLogged"></param>
        /// <param name="access"></param>
        /// <returns></returns>
        internal IReference GetOperand(ref AwlOperator operation, TokenList list,
            out TokenBase identInformation, out int lastUsedIndex, out bool errorLogged,
            AwlAccess access)
        {
            #region init variables

            // Per-call state read later by the matchers and CreateOperand; a reused generator
            // overwrites it on each call.
            m_Operation = operation;
            m_Access = access;
            OperandPart currrentPart = null;
            int uid = 0;
            identInformation = null;
            lastUsedIndex = -1;
            errorLogged = false;
            // Starting position, restored after matching and after creating the operand, so the
            // caller's list position does not change.
            int savedIndex = list.CurrentIndex;
            // The default wrapper passes operand text to the parser unchanged.
            Func<string, string> createIdentName = s => s;
            // Counts the wrapper tokens after the operand's last token that lastUsedIndex must
            // also cover, for example the ^ after a dereferenced name.
            int additionalImprovedIndex = 0;

            // Without a parser nothing is matched or logged, and the outputs keep the defaults set
            // above.
            if (m_Parser == null)
            {
                return null;
            }


            // Type CALL can only be used with CALL_(S)FBOX.
            if ((operation == AwlOperator.CALL) && (list.Current.Type == TokenType.Operator))
            {
                // The operand of a CALL that arrives typed as an operator is retyped as a macro
                // before matching.
                list.Current.Type = TokenType.Macro;
            }

            // For an instruction-less line, a leading keyword or operator is treated as an
            // identifier.
            if (operation == AwlOperator.NONE)
            {
                //have the TAB_KWT functionality
                if ((list.Current.Type == TokenType.Keyword) || (list.Current.Type == TokenType.Operator))
                    list.Current.Type = TokenType.Identifier;
            }

            // Typed constants are merged before any matcher looks at the tokens.
            RemoveTypedConstTokens(list);

            // Jump labels to tokens that are allowed ones should be direct ident tokens.
            // STEP 7plus Keywords
            //  e.g. in : Label stop: A Input.StartButton
            // "stop" will be got from the token list as keyword,
            // so IsLabeldParser returns with INVERTER. But it should be
            // STL_JUMPNAME_NOT_ALLOWED.
            if (IsSomeKindOfJump(m_Operation))
            {
                // A label that reads as a reserved identifier but is allowed as a label becomes an
                // identifier token, so it is later created as a label; disallowed names keep their
                // type.
                if (ParserUtilities.IsStep7PlusIdent(list.Current.Value))
                {
                    if (ParserUtilities.IsAllowedLabel(list.Current.Value))
                    {
                        // Convert this keyword to ident
                        list.Current.Type = TokenType.Identifier;
                    }
                }
            }
            #endregion

            #region Determine Wrapper

            if (this.IsRefOperator(list))
            {
                // Moves past REF, the opening bracket and surrounding comments, so matching starts
                // at the wrapped operand.
                Skip(list).Match(t => t.IsComment(), MatchingQuantifier.ZeroOrMore).Match(IsRefToken, MatchingQuantifier.One).Match(t => t.IsComment(), MatchingQuantifier.ZeroOrMore).Match(IsOpenBraceToken, MatchingQuantifier.One).Match(t => t.IsComment(), MatchingQuantifier.ZeroOrMore);
                // The parser then receives the operand text inside REF(...).
                createIdentName = s => "REF(" + s + ")";
                additionalImprovedIndex++;
            }
            else if (this.IsDerefOperator(list))
            {
                // The parser receives the name with a trailing ^, and the ^ token itself is
                // covered through additionalImprovedIndex.
                createIdentName = s => s + "^";
                additionalImprovedIndex++;
            }

            #endregion

            #region Main algorithm
            // Iterate complete token list left hand side from the current index.
            // The first match will be taken.
            if (IsModifiedSimple(list))
            {
                // The first test that succeeds in this chain picks the matcher. A name-like first
                // token becomes a pointer constant, a complex access when the next token is a dot,
                // a bracket or starts with a hash, or else a plain identifier. The remaining tests
                // go through simple and absolute accesses, constants, split constants and byte
                // vectors.
                currrentPart = CreateModifiedSimple(list, out errorLogged);
            }
            else if (list.Current.Type == TokenType.Identifier || list.Current.Type == TokenType.Abort ||
                list.Current.Type == TokenType.Macro)
            {
                if (IsPointerConstant(list))
                {
                    currrentPart = CreatePointerConstant(list);
                }
                else if (IsComplex(list))
                {
                    currrentPart = CreateComplexAccess(list, ComplexState.Initial, null, out errorLogged);
                }
                else
                {
                    currrentPart = CreateIdentifier(list);
                }
            }
            else if (IsSimpleAbs(list))
            {
                currrentPart = CreateSimpleAccess(list, out errorLogged);
            }
            else if (list.Current.Type == TokenType.InstanceAbsolute)
            {
                currrentPart = CreateAbsoluteAccess(list, out errorLogged);
            }
            else if (IsPointerConstant(list))
            {
                currrentPart = CreatePointerConstant(list);
            }
            else if (list.Current.Type == TokenType.Constant)
            {
                currrentPart = CreateConstant(list);
            }
            else if (IsAbsOperand(list))
            {
                currrentPart = CreateAbsoluteAccess(list, out errorLogged);
            }
            else if (IsSplittedConstant(list))
            {
                currrentPart = CreateSplittedConstant(list);
            }
            else if (IsByteVector(list))
            {
                currrentPart = CreateByteVector(list);
            }

            if (currrentPart == null)
            {
                // No matcher applied or a matcher failed: the list goes back to the start, and the
                // first token gets a UId so the syntax error can point at it.
                list.SetToToken(savedIndex);
                if (list.Current.UId == 0 && m_UIdProvider != null)
                    list.Current.UId = m_UIdProvider.GetUId();

                // A matcher that already logged its own error is not reported twice.
                if (!errorLogged) //because this can be false when currentObj is null
                    LogSyntaxError(list.Current);
                errorLogged = true;
                return null;
            }
            #endregion

            #region Attach the statement list to the parser and let the parser parse this list.
            // Lock parser for reentrancy, e.g. multi instances.

            IIdent rOperand;
            // The parser is shared, for example across multi-instances, so it is locked only
            // around CreateOperand; if the lock cannot be taken, the call returns null at once
            // without logging.
            if (m_Parser != null)
            {
                // Reentrancy: Lock und free parser very close to using region.
                bool isLocked = m_Parser.Lock();
                if (!isLocked) return null;
            }

            // CreateOperand may change m_Operation, for example from OPEN to OPEN_DBI.
            rOperand = CreateOperand(list, currrentPart, out uid, out errorLogged, createIdentName);
            if (m_Parser != null)
            {
                m_Parser.Unlock();
            }
            #endregion

            // Hands a possibly changed operation back to the caller through the ref parameter.
            operation = m_Operation;
            list.SetToToken(savedIndex);

            #region Prepare output if any operand has been parsed.

            // Outputs are filled only for a created operand.
            if (rOperand != null)
            {
                if (list.Count > 0)
                {
                    // The ident information token collects the comments between the starting
                    // position and the part's last token.
                    identInformation = new TokenBase();
                    identInformation.TokenNodeType = XmlTokenNodeType.StandardIdentifier;
                    identInformation.InnerElements = GetComments(list, currrentPart.LastIndex);
                }

                // For example, a dereferenced name at index 3 with ^ at index 4 gives LastIndex 3
                // plus 1, so lastUsedIndex is 4.
                lastUsedIndex = currrentPart.LastIndex + additionalImprovedIndex;
            }
            #endregion

            // A failure not yet logged is reported as a syntax error on the starting token.
            if (rOperand == null)
            {
                if (!errorLogged && list.Current != null)
                {
                    LogSyntaxError(list.Current);
                    errorLogged = true;
                }

                return null;
            }

            // The reference pairs the cross-reference UId reported by CreateOperand with the
            // created ident.
            return new Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement.AwlReference(uid, rOperand);
        }

        private bool IsDerefOperator(TokenList list)
        {
            using (PinCurrentIndex(list))
            {
                // Matches optional comments, one identifier and then a ^ punctuator; the pin
                // restores the list position.
                return TokenMatcher.Match(list).
                    Match(t => t.IsComment(), MatchingQuantifier.ZeroOrMore).
                    Match(IsIdentifierToken, MatchingQuantifier.One).
                    Match(this.IsDerefOperatorToken, MatchingQuantifier.One).IsMatch;
            }
        }

        private bool IsDerefOperatorToken(TokenBase token)
        {
            return token.Type == TokenType.Punctuator && token.Value == "^";
        }

        private static bool IsIdentifierToken(TokenBase token)
        {
            return token.Type == TokenType.Identifier;
        }

        private static IDisposable PinCurrentIndex(TokenList list)
        {
            // Captures the index when called; disposing the returned object sets the list back
            // there, so a using block makes any look-ahead side-effect free.
            var mark = list.CurrentIndex;
            return OnDispose.Invoke(() => list.SetToToken(mark));
        }

        private bool IsRefOperator(TokenList list)
        {
            using (PinCurrentIndex(list))
            {
                // Requires REF, an opening bracket, at least one token and then tokens up to a
                // closing bracket, with comments allowed between REF, the bracket and the first
                // token.
                return TokenMatcher.Match(list).Match(token => token.IsComment(), MatchingQuantifier.ZeroOrMore)
                    .Match(IsRefToken, MatchingQuantifier.One)
                    .Match(token => token.IsComment(), MatchingQuantifier.ZeroOrMore)
                    .Match(IsOpenBraceToken, MatchingQuantifier.One)
                    .Match(token => token.IsComment(), MatchingQuantifier.ZeroOrMore)
                    .Match(IsAnyToken, MatchingQuantifier.One)
                    .MatchAllUntil(IsCloseBraceToken).IsMatch;
            }
        }

        private static bool IsAnyToken(TokenBase token)
        {
            return true;
        }

        private static bool IsOpenBraceToken(TokenBase token)
        {
            return token.Type == TokenType.Punctuator && token.Value == "(";
        }

        private static bool IsCloseBraceToken(TokenBase token)
        {
            // The closing bracket is expected as an operator token, while the opening bracket is a
            // punctuator token.
            return token.Type == TokenType.Operator && token.Value == ")";
        }

        private static bool IsRefToken(TokenBase token)
        {
            // REF is compared case-insensitively.
            return token.Type == TokenType.Punctuator && token.Value.ToLower(CultureInfo.InvariantCulture) == "ref";
        }

        /// <summary>
        /// Get comments from list
        /// </summary>
        /// <param name="list"></param>
        /// <param name="lastIndex"></param>
        /// <returns></returns>
        private static TokenBase[] GetComments(TokenList list, int lastIndex)
        {
            // Collects the comment tokens from the current index up to and including lastIndex,
            // and then restores the position.
            using (PinCurrentIndex(list))
            {
                List<TokenBase> retList = new List<TokenBase>();

                // extract NAName for identinformation
                while (list.CurrentIndex <= lastIndex)
                {
                    if (list.Current.IsComment())
                    {
                        retList.Add(list.Current);
                    }

                    list.Next();
                }

                return retList.ToArray();
            }
        }

        /// <summary>
        /// Determines whether specifyed list is a complex.
        /// </summary>
        /// <param name="list"></param>
        private static bool IsComplex(TokenList list)
        {
            using (PinCurrentIndex(list))
            {
                // Looks at the token after the current one, skipping comments: a dot, an opening
                // bracket or a hash-prefixed token marks a complex access.
                list.Next();
                list.MoveOverComments();
                return (!list.End && (list.Current.Value == m_XmlDot
                    || list.Current.Value == m_XmlSqBracketOpen
                    || list.Current.Value.StartsWith(m_Hash)));
            }
        }

        private void LogError(int uid, BlockLogicError yy_err_num, IErrorLogger errorObject, params object[] yy_err_args)
        {
            // Both overloads drop the message when no logger is set; this one takes an error code,
            // the other a string id.
            if (errorObject != null)
            {
                errorObject.LogError(uid, yy_err_num, yy_err_args);
            }
        }

        private void LogError(int uid, string errorid, IErrorLogger errorObject, params object[] yy_err_args)
        {
            if (errorObject != null)
            {
                errorObject.LogError(uid, errorid, yy_err_args);
            }
        }

        #region Absolute Access Matching
        /// <summary>
        /// Create absolute acess part
        /// </summary>
        /// <param name="list"></param>
        /// <param name="errorLogged"></param>
        /// <returns></returns>
        private OperandPart CreateAbsoluteAccess(TokenList list, out bool errorLogged)
        {
            // Assumption: We match an absolute access all the time.
            OperandPart res = new OperandPart();
            // Matches an absolute address, either one instance-absolute token or a DB number with
            // an optional dotted part. The kind starts as SimpleAccess and becomes
            // StructuredAccess when a field name follows the DB number. The list is reset to the
            // mark before returning.
            res.Kind = OperandPart.OperandKind.SimpleAccess;
            int mark = list.CurrentIndex; // Store position to reset later.
            bool readAgain = false;
            AbsOperandState state = AbsOperandState.Initial;
            errorLogged = false;
            while ((readAgain == false) && !list.End)
            {
                switch (state)
                {
                    case AbsOperandState.Initial: // Nothing matched yet.
                        // The value is compared in upper case with one leading % removed, so %DB5
                        // and db5 are treated alike.
                        string tmp = list.Current.Value.ToUpperInvariant();
                        // A leading % is ignored
                        if (tmp != null && tmp.StartsWith("%"))
                        {
                            tmp = tmp.Remove(0, 1);
                        }

                        // An instance-absolute token such as MW10 is complete on its own.
                        if (list.Current.Type == TokenType.InstanceAbsolute)
                        {
                            res.FirstIndex = list.CurrentIndex;

                            // A DB or DI token whose third character is X, B, W or D is a full
                            // data address such as DBW4, and is complete as well.
                            if (!tmp.StartsWith("DB") && !tmp.StartsWith("DI"))
                            {
                                // Not DBn
                                state = AbsOperandState.Final;
                            }
                            else
                            {
                                // Might be one of DBx, DBB, DBW, DBD123
                                if ((tmp[2] == 'X') || (tmp[2] == 'B') || (tmp[2] == 'W') || (tmp[2] == 'D'))
                                {
                                    state = AbsOperandState.Final;
                                }
                                else if (tmp.ToUpperInvariant().StartsWith("DB") || tmp.ToUpperInvariant().StartsWith("DI"
                           ))
                                {
                                    // DB123
                                    res.IsDBComplexAccess = true;
                                    // A DB or DI token followed by digits, for example %DB12,
                                    // leaves "12" after the prefix is removed and sets DBNumber
                                    // 12. A value that does not fit a ushort, such as DB70000,
                                    // fails TryParse and becomes an error.
                                    state = AbsOperandState.FirstAbsSeen;
                                    tmp = tmp.Remove(0, 2); // Only the number should be remaining.
                                    ushort dbnum = 0;
                                    if (ushort.TryParse(tmp, out dbnum))
                                    {
                                        res.DBNumber = dbnum;
                                    }
                                    else
                                    {
                                        state = AbsOperandState.ErrorState;
                                    }
                                }
                                else
                                {
                                    state = AbsOperandState.ErrorState;
                                }
                            }

                            res.LastIndex = list.CurrentIndex;
                        }
                        else
                        {
                            // A device token of more than two characters with X, B, W or D in
                            // third place expects its address constant next.
                            if (list.Current.Type == TokenType.Device && tmp != null && tmp.Length > 2)
                            {
                                if ((tmp.ToUpperInvariant()[2] == 'X') || (tmp.ToUpperInvariant()[2] == 'B') || (tmp.ToUpperInvariant()[2] == 'W') || (tmp.ToUpperInvariant()[2] == 'D'))
                                {
                                    state = AbsOperandState.DBXBWD_Seen; // Straight forward
                                    break;
                                }
                            }

                            // A DB keyword expects its number in the next token.
                            if (list.Current.Type == TokenType.Keyword)
                            {
                                // DB letter followed by constant
                                state = AbsOperandState.DB_Seen;
                            }
                            else
                            {
                                state = AbsOperandState.ErrorState; // Syntax error.
                            }
                        }

                        break;
                    case AbsOperandState.DB_Seen: // "DB" seen
                        list.MoveOverComments();
                        if (list.End)
                        {
                            state = AbsOperandState.ErrorState;
                            break;
                        }
                        if (list.Current.Type
                            == TokenType.Constant)
                        {
                            ushort dbnum;
                            // The DB number must parse as a ushort; anything else is an error.
                            if (ushort.TryParse(list.Current.Value, out dbnum))
                            {
                                res.DBNumber = dbnum;
                                state = AbsOperandState.FirstAbsSeen;
                                res.LastIndex = list.CurrentIndex;
                            }
                            else
                            {
                                state = AbsOperandState.ErrorState; // Number format string.
                            }
                        }
                        else
                        {
                            state = AbsOperandState.ErrorState; // Error: Syntax error
                        }

                        break;
                    // After a DB number, a dot continues the address, and the end or any other
                    // token finishes it.
                    case AbsOperandState.FirstAbsSeen:
                        list.MoveOverComments();
                        if (list.End)
                        {
                            state = AbsOperandState.Final; // No DBX0.0, DBB2, DBW3, etc.
                        }
                        else if (list.Current.Type == TokenType.Punctuator && list.Current.Value == m_XmlDot)
                        {
                            state = AbsOperandState.DotSeen;
                        }
                        else
                        {
                            state = AbsOperandState.Final;
                        }

                        break;
                    // After the dot, an instance-absolute token completes the address and a
                    // DB-prefixed device token expects a constant. A field name hands over to
                    // CreateComplexAccess, which continues from the dot with this part as the
                    // root, so members become its descendants. The end of the list also finishes
                    // the match.
                    case AbsOperandState.DotSeen: // There must be a type EAM DBX DIX or an instance absolute.
                        list.MoveOverComments();
                        if (list.End)
                        {
                            state = AbsOperandState.Final;
                        }
                        else if (list.Current.Type ==
                                 TokenType.InstanceAbsolute)
                        {
                            state
                                = AbsOperandState.Final;
                            res.LastIndex = list.CurrentIndex;
                        }
                        else if (list.Current.Type == TokenType.Device && list.Current.Value.ToUpper(CultureInfo.InvariantCulture).StartsWith("DB"))
                        {
                            state = AbsOperandState.DBXBWD_Seen; // Dbx etc.
                        }
                        else if (IsAllowedFieldName(list.Current, false))
                        {
                            // CreateComplexAccess moves the list itself; the reset at the end of
                            // this method restores the start.
                            OperandPart cp = CreateComplexAccess(list, ComplexState.DotSeen, res, out errorLogged); // Input.Startbutton
                            if (cp != null)
                            {
                                res.IsComplexAccess = true;
                                res.Kind = OperandPart.OperandKind.StructuredAccess;
                                state = AbsOperandState.Final;
                            }
                            else
                            {
                                state = AbsOperandState.ErrorState;
                            }
                        }
                        else
                        {
                            state = AbsOperandState.ErrorState;
                        }

                        break;
                    // Accepts DBX0.0 DBB4, DBW1, DBD5,...
                    case AbsOperandState.DBXBWD_Seen:
                        list.MoveOverComments();
                        if (list.End)
                        {
                            state = AbsOperandState.Final;
                        }
                        else if (list.Current.Type == TokenType.Constant)
                        {
                            // The address constant, such as the byte and bit after DBX, ends the
                            // match and is included.
                            state = AbsOperandState.Final;
                            res.LastIndex = list.CurrentIndex;
                        }
                        else
                        {
                            state = AbsOperandState.ErrorState;
                        }

                        break;
                }

                if (state == AbsOperandState.ErrorState || state == AbsOperandState.Final)
                {
                    readAgain = true;
                    // Fullstop.
                }
                else
                {
                    // Only non-terminal states advance; each state skips comments itself before
                    // checking.
                    list.Next();
                }
            }

            // After while-loop and everything went well.
            if (state == AbsOperandState.FirstAbsSeen)
            {
                // A DB number that is not followed by anything more is a complete address.
                state = AbsOperandState.Final;
            }

            if (state == AbsOperandState.ErrorState)
            {
                res = null;
                // CreateComplexAccess may already have logged, so the error is reported only once.
                if (!errorLogged)
                {
                    if (list.End)
                    {
                        LogError(m_StmntUId, BlockLogicError.S7PLUS_PARAMETERFRAGMENT_MISSING, m_ErrorObject);
                    }
                    else
                    {
                        LogSyntaxError(list.Current);
                    }

                    errorLogged = true;
                }
            }
            else if (state != AbsOperandState.Final && list.End)
            {
                // Any other unfinished state at the end of the list is a missing parameter
                // fragment.
                LogError(m_StmntUId, BlockLogicError.S7PLUS_PARAMETERFRAGMENT_MISSING, m_ErrorObject);
                res = null;
            }
            else if ((state == AbsOperandState.Final) && (!res.IsComplexAccess))
            {
                // Complex parts get their text later from OperandPartsToString, so only plain
                // addresses have their display text rebuilt here.
                list.SetToToken(mark);
                while (list.CurrentIndex <= res.LastIndex)
                {
                    res.DispName += GetDispName(list.Current);
                    list.Next();
                    list.MoveOverComments();
                }
            }

            // The list is reset in every path, so the caller's position is unchanged.
            list.SetToToken(mark);
            return res;
        }
        #endregion
        #region Complex Access Matching
        /// <summary>
        /// Indicates wether this token may be used as a field name in a name based access.
        /// </summary>
        private bool IsAllowedFieldName(TokenBase token, bool rootSymbolic)
        {
            if (rootSymbolic)
            {
                // After a symbolic root, %DBX addresses and single-word tokens of several
                // address-like types may also be member names, as well as macros, identifiers and
                // abort tokens; this lets members be named like keywords or areas.
                if (token.Type == TokenType.InstanceAbsolute && token.Value.ToUpperInvariant().StartsWith("%DBX"))
                {
                    return true;
                }

                if (!token.Value.Contains(".") && !token.Value.Contains(" ") &&
                    (token.Type == TokenType.InstanceAbsolute || token.Type == TokenType.Instruction ||
                    token.Type == TokenType.Operator || token.Type == TokenType.Device ||
                    token.Type == TokenType.Keyword))
                {
                    return true;
                }

                if (token.Type == TokenType.Macro ||
                    token.Type == TokenType.Identifier)
                {
                    return true;
                }

                return token.Type == TokenType.Abort;
            }

            // Without a symbolic root only identifiers and macros are accepted as field names.
            return token.Type == TokenType.Macro ||
                    token.Type == TokenType.Identifier;
        }

        /// <summary>
        /// Create a complex access
        /// </summary>
        /// <param name="list"></param>
        /// <param name="initState"></param>
        /// <param name="retPart"></param>
        /// <param name="errorLogged"></param>
        /// <returns></returns>
        OperandPart CreateComplexAccess(TokenList list, ComplexState initState, OperandPart retPart, out bool errorLogged)
        {
            // Assumption: We match a complex access all the time.
            OperandPart res = retPart;
            // Walks a structured access and builds a chain of OperandParts through Descendant, one
            // part per member. Index brackets, ^, hash-prefixed suffixes and the :P modifier are
            // folded into the current part. The list is not reset here, and LastIndex follows the
            // last token consumed.
            ComplexState state = initState;
            // Counts open brackets. For example, with tokens a [ i [ 2 ] ], the level goes 1, 2, 1
            // and 0, the last bracket leads to ClosingBracketSeen, and the part text reads
            // a[i[2]].
            int innerLevel = 0; // Number of inner braces.
            bool readAgain = false;
            errorLogged = false;
            // CreateAbsoluteAccess passes its own part as the root, so DB-based accesses and
            // symbolic accesses share one chain.
            if (res == null)
            {
                res = new OperandPart();
            }

            res.Kind = OperandPart.OperandKind.StructuredAccess;

            // previousPart is the part that receives text and descendants and moves down the chain
            // with each member.
            OperandPart previousPart = res;

            // Set only for an identifier or macro root; it widens the names IsAllowedFieldName
            // accepts for the members.
            bool rootSymbolic = false;

            while ((readAgain == false) && !list.End)
            {
                switch (state)
                {
                    case ComplexState.Initial:
                        // A DB keyword starts a DB-based access, and an identifier or macro starts
                        // a symbolic one; any other token is an error.
                        if (list.Current.Type == TokenType.Keyword && list.Current.Value.ToUpper(CultureInfo.InvariantCulture) == "DB")
                        {
                            state = ComplexState.DB_Seen;
                            previousPart.DispName += GetDispName(list.Current);
                        }
                        else if (list.Current.Type == TokenType.Identifier || list.Current.Type == TokenType.Macro)
                        {
                            state = ComplexState.IdentSeen;
                            res.DispName = list.Current.Value;
                            rootSymbolic = true;
                        }
                        else
                        {
                            state = ComplexState.ErrorState;
                        }

                        break;
                    case ComplexState.DB_Seen: // Expecting a DB#: Number.
                        list.MoveOverComments();
                        if (list.End)
                        {
                            state = ComplexState.ErrorState;
                        }
                        else if (list.Current.Type == TokenType.Constant)
                        {
                            ushort localDbNum;
                            // The DB number must parse as a ushort. The part's kind switches to
                            // SimpleAccess and its FirstIndex moves to the number token.
                            if (ushort.TryParse(list.Current.Value, out localDbNum))
                            {
                                previousPart.DBNumber = localDbNum;
                                state = ComplexState.ConstSeen;
                                previousPart.DispName += GetDispName(list.Current);
                                previousPart.FirstIndex = list.CurrentIndex;
                                res.Kind = OperandPart.OperandKind.SimpleAccess;
                            }
                            else
                            {
                                state = ComplexState.ErrorState;
                            }
                        }
                        else
                        {
                            state = ComplexState.ErrorState;
                        }

                        break;
                    case ComplexState.ConstSeen:
                        // DB42.
                        list.MoveOverComments();
                        // After the DB number, only the end or a dot is accepted.
                        if (list.End)
                        {
                            state = ComplexState.Final;
                        }
                        else if (list.Current.Type == TokenType.Punctuator && list.Current.Value == m_XmlDot)
                        {
                            state
                                = ComplexState.DotSeen; //.Field
                        }
                        else
                        {
                            state = ComplexState.ErrorState; // Syntax error.
                        }

                        break;
                    case ComplexState.DotSeen:
                        list.MoveOverComments();
                        if (list.End)
                        {
                            state = ComplexState.ErrorState;
                        }
                        else if (IsAllowedFieldName(list.Current, rootSymbolic))
                        {
                            // Each accepted member becomes a new part linked as the descendant of
                            // the previous one, which is then marked as a complex access.
                            state = ComplexState.IdentSeen;
                            OperandPart p = new OperandPart();
                            p.FirstIndex = list.CurrentIndex;
                            p.DispName = list.Current.Value;
                            previousPart.IsComplexAccess = true;
                            previousPart.Descendant = p;
                            previousPart = p;
                        }
                        else
                        {
                            state = ComplexState.ErrorState; // Syntax error
                        }

                        break;
                    case ComplexState.OpeningBracketSeen:
                        list.MoveOverComments();
                        if (list.End)
                        {
                            state = ComplexState.Final;
                        }
                        else if (list.Current.Type == TokenType.Punctuator && list.Current.Value == m_XmlSqBracketOpen) // Nested Brackets
                        {
                            // A nested opening bracket only raises the level and is added to the
                            // text below.
                            innerLevel++;
                        }
                        else if (list.Current.Type == TokenType.Punctuator && list.Current.Value == "]")
                        {
                            // A closing bracket at level 0 is an error; when the level drops back
                            // to 0, the index is complete.
                            if (innerLevel <= 0)
                            {
                                state = ComplexState.ErrorState;
                            }
                            else
                            {
                                innerLevel--;
                                if (innerLevel == 0)
                                {
                                    state = ComplexState.ClosingBracketSeen;
                                }
                            }
                        }

                        // Every token inside the brackets is added to the part text without
                        // blanks.
                        if (!list.End)
                            previousPart.DispName += list.Current.Value;

                        break;
                    case ComplexState.ColonSeen:
                        // Only P may follow a colon. The state stays ColonSeen, so after x : P
                        // only the end of the list is accepted, and any further token fails the P
                        // test.
                        if (list.Current.Value.ToUpperInvariant() == "P")
                        {
                            // Optional :P
                            previousPart.AccessModifier = SimpleAccessModifier.ProcessImage;
                        }
                        else
                        {
                            state = ComplexState.ErrorState;
                        }

                        break;
                    case ComplexState.IdentSeen:
                    case ComplexState.ClosingBracketSeen:
                        // Comments and call information after a member are skipped before the next
                        // token is checked.
                        list.MoveOverComments();

                        //special case: macros behind struct access
                        list.MoveOverCallInfo();

                        if (list.End)
                        {
                            state = ComplexState.Final;
                        }
                        else if (list.Current.Type == TokenType.Punctuator && list.Current.Value == m_XmlSqBracketOpen) // Index access.
                        {
                            // An opening bracket starts an index on the current part.
                            state = ComplexState.OpeningBracketSeen;
                            innerLevel++;
                            previousPart.DispName += list.Current.Value;
                            previousPart.IsComplexAccess = true;
                        }
                        else if (list.Current.Type == TokenType.Punctuator && list.Current.Value == "^") // Indirect access
                        {
                            // A dereference ^ stays on the current part, and the state does not
                            // change.
                            previousPart.DispName += list.Current.Value;
                        }
                        else if (list.Current.Type == TokenType.Punctuator && list.Current.Value == m_XmlDot)
                        {
                            state = ComplexState.DotSeen;
                        }
                        else if (list.Current.Type == TokenType.Punctuator && list.Current.Value == ":")
                        {
                            state = ComplexState.ColonSeen;
                        }
                        else if (list.Current.Type == TokenType.Identifier && list.Current.Value.StartsWith(m_Hash))
                        {
                            // A hash-prefixed identifier is appended to the current part and marks
                            // it as complex.
                            previousPart.DispName += list.Current.Value;
                            previousPart.IsComplexAccess = true;
                        }
                        else if (list.Current.Type == TokenType.AccessModifierAndUnknown && list.Current.Value.Trim().ToUpperInvariant() == ":P")
                        {
                            // Optional :P
                            previousPart.AccessModifier = SimpleAccessModifier.ProcessImage;
                        }
                        else
                        {
                            // Any other token ends the access without being consumed.
                            state = ComplexState.Final;
                        }

                        break;
                }

                if (state == ComplexState.ErrorState || state == ComplexState.Final)
                {
                    readAgain = true; // Bye bye.
                }
                else
                {
                    // Let current token value collect itself.
                    res.LastIndex = list.CurrentIndex;
                    // Only continuing states move LastIndex to the current token and advance, so a
                    // terminating token is never part of the access.
                    list.Next();
                }
            }

            // Post condition
            if (state == ComplexState.IdentSeen || state == ComplexState.ConstSeen ||
                state == ComplexState.ColonSeen || (state == ComplexState.ClosingBracketSeen && innerLevel == 0))
            {
                // Last token was ident but the loop was expecting another Dot or deref symbol
                // or the last token was a closing bracket, so ...
                state = ComplexState.Final;
            }

            // Stopping in any state other than those accepted above, for example after a dot or
            // inside brackets, is an error.
            if (state != ComplexState.Final)
            {
                state = ComplexState.ErrorState;
            }

            if (state == ComplexState.ErrorState)
            {
                bool error = true;
                // Builds the combined text for the fallback, for example a root Name and an
                // offending token give "Name." plus that token.
                string errString = res.DispName + m_XmlDot;
                // When no member has been chained and tokens remain, the combined text is retried
                // as an absolute address in the other mnemonic.
                if (res.Descendant == null && !list.End)
                {
                    errString += list.Current.Value;

                    // Check if input might be an absolute access in the other mnemonic.
                    OperandRange opRange;
                    OperandWidth opWidth;
                    ushort dwAddr;
                    ushort bitAddr;
                    bool isComplex;
                    bool isIla;
                    var isAbsolute = ParserUtilities.ParseAbsoluteAccess(errString, Oposite(this.m_Parser.Mnemonic), out opRange, out opWidth, out dwAddr, out bitAddr, out isComplex, out isIla);
                    if (isAbsolute)
                    {
                        // Edit input.
                        res.DispName = errString;
                        // On success the combined text becomes a simple access that includes the
                        // offending token, and the list moves past it.
                        res.Kind = OperandPart.OperandKind.SimpleAccess;
                        error = false;
                        res.LastIndex = list.CurrentIndex;
                        list.Next();
                    }
                }

                // Otherwise the result is null, and an error is logged unless one was already
                // written.
                if (error)
                {
                    res = null;
                    if (!errorLogged)
                    {
                        if (list.End)
                        {
                            LogError(m_StmntUId, BlockLogicError.S7PLUS_PARAMETERFRAGMENT_MISSING, m_ErrorObject);
                        }
                        else
                        {
                            LogSyntaxError(list.Current);
                        }

                        errorLogged = true;
                    }
                }
            }

            // Do not reset list position here.
            return res;
        }

        private static Mnemonic Oposite(Mnemonic mnemonic)
        {
            // German maps to English, and every other mnemonic to German.
            if (mnemonic == Mnemonic.GERMAN)
            {
                return Mnemonic.ENGLISH;
            }
            else
            {
                return Mnemonic.GERMAN;
            }
        }
        #endregion

        #region Constant Matching
        /// <summary>
        /// Create a constant.
        /// </summary>
        /// <param name="list"></param>
        private OperandPart CreateConstant(TokenList list)
        {
            // Assumption: We match a constant all the time.
            StringBuilder builder = new StringBuilder();
            // offset counts the consecutive constant, identifier or "S" tokens taken; for example
            // three such tokens starting at index 5 give LastIndex 7.
            int offset = 0;
            // Takes the constant, identifier or "S" tokens that directly follow one another, up to
            // the first other token.
            for (int i = list.CurrentIndex; i < list.Count; i++)
            {
                // Values are joined without their blanks, and the first token of any other type
                // ends the constant; GetOperand only calls this on a constant token, so at least
                // one token is taken.
                if (list[i].Type == TokenType.Constant || list[i].Type == TokenType.Identifier || list[i].Value == "S" || list[i].Value == "s")
                {
                    builder.Append(list[i].Value);
                    offset++;
                }
                else
                {
                    break;
                }
            }

            // We want the DisplayGenerator to get the complete constant.
            OperandPart res = new OperandPart
            {
                Kind = OperandPart.OperandKind.Constant,
                DispName = builder.ToString(),
                LastIndex = list.CurrentIndex + offset - 1,
                FirstIndex = list.CurrentIndex,
            };

            return res;
        }
        #endregion

        #region Identifier Matching
        /// <summary>
        /// Create a default operand or an identifier.
        /// </summary>
        /// <param name="list"></param>
        OperandPart CreateIdentifier(TokenList list)
        {
            // The identifier is the current token alone, and the list is not moved.
            OperandPart res = CreateSimpleOperandPart(OperandPart.OperandKind.Identifier, list.Current.Value, list.CurrentIndex);
            return res;
        }
        /// <summary>
        /// Create a simple operand.
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="dispName"></param>
        /// <param name="index"></param>
        OperandPart CreateSimpleOperandPart(OperandPart.OperandKind kind, string dispName, int index)
        {
            // A one-token part, so FirstIndex and LastIndex are the same index.
            OperandPart res = new OperandPart
            {
                Kind = kind,
                DispName = dispName,
                LastIndex = index,
                FirstIndex = index
            };
            return res;
        }
        #endregion

        #region helper enums
        /// <summary>
        /// States of CreateAbsoluteAccess; the shown code only compares them for equality, so their
        /// numeric values just need to differ.
        /// </summary>
        private enum AbsOperandState
        {
            Initial = 1, //'*
            DB_Seen = 2, //'DB/1
            FirstAbsSeen = 3, //'2's
            DotSeen = 4, // '.
            DBXBWD_Seen = 5, //'DBx
            Final = 6, //'Done
            ErrorState = 7, //'Boom
        }

        /// <summary>
        /// Internal state of the s7 Pointer constant matching.
        /// </summary>
        private enum AnyPointerStates
        {
            /// <summary>
            /// States of CreatePointerConstant; after Initial the values are numbered implicitly
            /// from 2 upwards.
            /// </summary>
            Initial = 1, //'EAM,DB,DI,ALIAS...
            DBseen,                       //'DB/1
            ConstAbsSeen, //' A number representing a db. 
            DotSeen,                      //'.
            EAM_DBX_DIX_Seen,             //'DBX,PQM(A|E)
            SecondConstAbsSeen,           //'A number representing the byte addr. in a db. 
            IdentSeen,                    //'STEP 7plus AccessTokens
            Final,                //'. Done
            ErrorState,
        }


        /// <summary>
        /// States of CreateByteVector, following B#, the optional bracket, up to four constants
        /// with commas, and the closing bracket.
        /// </summary>
        private enum ByteVectorState
        {
            Initial = 1,
            B_Seen,
            BS_Seen,
            BracketSeen,
            FirstConstantSeen,
            FirstCommaSeen,
            SeconConstantSeen,
            SecondCommaSeen,
            ThirdConstantSeen,
            ThirdCommaSeen,
            FourthConstantSeen,
            ClosingBracketSeen,
            ErrorState
        }


        /// <summary>
        /// States of CreateComplexAccess; the shown code compares them only for equality, so gaps
        /// in the numbering have no effect here.
        /// </summary>
        private enum ComplexState
        {
            Initial = 1,
            DB_Seen = 2,
            ConstSeen = 3,
            DotSeen = 4,
            IdentSeen = 5,
            Final = 6,
            ErrorState = 8,
            OpeningBracketSeen = 9,
            ClosingBracketSeen = 10,
            ColonSeen = 11,
        }
        #endregion
    }
}
