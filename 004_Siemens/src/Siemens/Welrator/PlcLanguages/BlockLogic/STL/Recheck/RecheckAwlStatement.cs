/*
 * Rechecks one statement-list statement stored as XML and rebuilds its parsed form:
 * RecheckStatement reads the token elements of one Statement into TokenInfos, moving comments
 * aside, and ParseTokens then runs a state machine over those tokens to recognize label, operator,
 * operand, indirect bracket access, call target with instance data block, and the closing
 * semicolon. Operands are resolved through the ident manager or built by an OperandGenerator, and
 * their cross-reference locations are updated as they are found. For calls and conditional jumps a
 * call info is then built from user tokens, an existing location or defaults, and problems end up
 * as RecheckError values that are logged and turned into token properties. The helpers share the
 * token list cursor, CurrentTokenNumber, Operands, Operation and the completion state, and they
 * rely on RecheckStatement having set IdentManager, UIdProvider and the operand generator first,
 * which it clears again when it returns.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.BlockRecheck;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Recheck
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.CommonServices.SettingsService;
    using Siemens.Automation.DomainModel;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
    using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
    using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInternal;

    /// <summary>
    /// RecheckAwlStatement
    /// </summary>
    internal sealed class RecheckAwlStatement : AwlStatement
    {
        /// <summary>
        /// States of the top-level scan in ParseTokens; the value is the last statement part
        /// recognized and decides which token may come next. After the scan, ending in Label, or in
        /// Operator with a Nop that got no argument, is reported as unexpected end of input.
        /// </summary>
        private enum AwlDirectStmntPart
        {
            None,
            Label,
            Operator,
            Operand,
            Semicolon
        }

        /// <summary>
        /// States of CheckIndirectAccess, following the shape range, opening bracket, register,
        /// comma, operand, closing bracket. The member order matters: the end-of-input check
        /// compares states with greater-than and less-than, so any state from Operator up to
        /// Operand counts as an unfinished bracket expression.
        /// </summary>
        private enum AwlIndStmntPart
        {
            None,
            Label,
            Operator,
            Range,
            OpeningBracket,
            Register,
            Comma,
            Operand,
            ClosingBracket
        }

        /// <summary>
        /// States of CheckCallStatement; only Operator (reading the callee) and Callee (optional
        /// comma, instance block and call info) do any work, the other members are not acted on.
        /// </summary>
        private enum AwlCallStmntPart
        {
            None,
            Label,
            Operator,
            Callee,
            Comma,
            IDB,
            OpeningBracket,
            CallInfo,
            ClosingBracket
        }

        /// <summary>
        /// Created anew in each RecheckStatement call with that statement's UId and net RefID, and
        /// set back to null when the call returns, so CreateOperand only works while a recheck is
        /// running.
        /// </summary>
        private OperandGenerator m_OperandGenerator;
        /// <summary>
        /// Set to true by CheckForOperation when the operator token is of node type TokenSave;
        /// nothing in this class sets it back to false. While true, CheckForOperand and CheckForIDB
        /// write operand locations into the ident manager instead of updating the multi-instance
        /// location.
        /// </summary>
        private bool m_UpdateLocation;
        /// <summary>
        /// Receives every error this statement logs; it is also handed to the OperandGenerator, and
        /// to the call info only when a Parser is present.
        /// </summary>
        internal IErrorLogger m_ErrorLogger;
        /// <summary>
        /// Holds the text of the token from which CreateOperand built an instruction or
        /// interface-access operand; CreateNewCallInfo and CreateFromUserTokens pass it on as the
        /// code block name for template parameters.
        /// </summary>
        private string m_CodeBlockName;

        /// <summary>
        /// Unused Default Constructor.
        /// </summary>
        public RecheckAwlStatement()
        {
        }

        /// <summary>
        /// Chains to the error-logger constructor first, so the logger is set before the parser.
        /// </summary>
        internal RecheckAwlStatement(Siemens.Welrator.PlcLanguages.BlockLogic.Parser parser, IErrorLogger errorLogger)
            : this(errorLogger)
        {
            this.Parser = parser;
        }

        internal RecheckAwlStatement(IErrorLogger errorObject)
        {
            this.m_ErrorLogger = errorObject;
        }

        /// <summary>
        /// Rebuilds this statement from the reader, which must stand on a Statement element or
        /// directly on the first token element, and leaves it after the statement. Returns the
        /// result of ParseTokens, or true for an empty or pseudo statement. With wholeStatement
        /// false, the element right after a semicolon token is handled specially: a comment is
        /// taken in, and a CallInfo element has its referenced items deleted. Throws
        /// ArgumentNullException for a null reader, identManager or unit, and XmlException for a
        /// token element that cannot be parsed.
        /// </summary>
        internal bool RecheckStatement(System.Xml.XmlReader reader, IIdentManager identManager, ISyntaxCheckInternal stxSyntaxCheck, IUIdProvider uidProvider, ICompileUnit unit, bool wholeStatement, bool logOnlyError, bool isCompile, Mnemonic mnemonic)
        {
            // Stays true only for the early returns; ParseTokens overwrites it otherwise.
            bool validStatement = true;

            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            // These properties must be set before any token is read, because ParseXML callers, the
            // operand generator and all check helpers read them from the instance rather than from
            // parameters.
            this.IsCompile = isCompile;
            this.LogOnlyError = logOnlyError;
            this.NetID = unit.RefID;
            this.CompileUnit = unit;

            this.UIdProvider = uidProvider;
            this.IdentManager = identManager;
            this.SyntaxCheck = stxSyntaxCheck;

            // Statement start?
            if (reader.Name == "Statement")
            {
                // A missing UId attribute or the value "0" gets a fresh UId from the provider; any
                // other value is parsed as an integer, so for example UId="17" gives 17 and a
                // non-numeric value makes Int32.Parse throw FormatException.
                if (reader["UId"] == null || reader["UId"] == "0")
                {
                    this.UId = this.UIdProvider.GetUId();
                }
                else
                {
                    this.UId = Int32.Parse(reader["UId"]);
                }

                // A self-closing Statement element stands for the bare ";" statement: the
                // operation is set to EmptyOperator and true is returned before TokenInfos or the
                // operand generator are created.
                if (reader.IsEmptyElement)
                {
                    this.Operation = AwlOperator.EmptyOperator; // empty statement ";"
                    reader.Read(); // <Statement />
                    reader.MoveToContent(); // move to next statement
                    return true;
                }
                else
                {
                    // Steps past the start tag; MoveToContent skips non-content nodes such as
                    // whitespace so the next check sees the first token element or the end of the
                    // document.
                    reader.Read(); // <Statement>
                    reader.MoveToContent();
                    if (reader.EOF)
                    {
                        return true;  // Pseudo-statement, e.g. if last statement is empty.
                    }
                }
            }
            else
            {
                // Without a surrounding Statement element the tokens are read from the current
                // position and the statement always gets a new UId.
                this.UId = this.UIdProvider.GetUId();
            }

            // The generator is bound to this statement's UId and the net's RefID, so operands it
            // creates are located in this statement.
            this.m_OperandGenerator = new OperandGenerator(this.Parser, this.m_ErrorLogger, this.IdentManager, this.UIdProvider, this.CompileUnit.RefID, this.UId);
            this.TokenInfos = new TokenList();
            // Counts whitespace characters seen since the last token; they are added to the next
            // token's NumBLs. Example: a whitespace token "   " followed by an operand adds 3 to
            // the operand's NumBLs and resets the count to 0.
            int lineCount = 0;
            // The numbering restarts at 1 for every statement; comment positions recorded below
            // are taken from this counter.
            this.CurrentTokenNumber = 1; // start with tokennumber = 1. 0 is NOT allowed
            // Reading stops at the end of the document or at any node named Statement, which is
            // either the end tag of this statement or the start of the next one.
            while (!reader.EOF && !(reader.Name == "Statement"))
            {
                TokenBase member;

                // BC and LC elements become comment items that remember the token number at which
                // they appeared.
                if (reader.Name == "BC" || reader.Name == "LC")
                {
                    member = new CommentItem();
                    ((CommentItem)member).CommentPosition = this.CurrentTokenNumber;
                }
                else
                {
                    member = new TokenBase();
                }

                // ReadOuterXml in the message also moves the reader past the faulty element before
                // the exception leaves the method.
                if (!member.ParseXML(reader, mnemonic))
                {
                    throw new System.Xml.XmlException("Xml not in correct form: " + reader.ReadOuterXml());
                }

                if (lineCount > 0)
                {
                    member.NumBLs += lineCount;
                    lineCount = 0;
                }
                if (member.NumCRs > 0)
                {
                    lineCount = 0;
                }
                // Only whitespace tokens with a value contribute; their value length is carried to
                // the next token through lineCount.
                if (member.Type == TokenType.Whitespace && member.Value != null)
                {
                    lineCount += member.Value.Length;
                }

                // Every parsed element, comments included, goes into TokenInfos in reading order;
                // ParseTokens later moves the comments out again.
                this.TokenInfos.AddToken(member);

                // A BasicAwlToken bundles several inner elements. With comments inside, each inner
                // element uses one token number, comments are moved to the statement's comment
                // list and dropped from InnerElements; example: inner elements label, comment,
                // colon starting at number 5 put the comment at position 6, leave label and colon,
                // and end at 8. Without comments the token counts as two numbers.
                if (member.TokenNodeType == XmlTokenNodeType.BasicAwlToken)
                {
                    if (member.ContainsComments)
                    {
                        List<TokenBase> nonCommentElements = new List<TokenBase>();
                        for (int i = 0; i < member.InnerElements.Length; i++)
                        {
                            TokenBase innerElement = member.InnerElements[i];
                            if (innerElement.IsComment())
                            {
                                if (innerElement is CommentItem)
                                {
                                    ((CommentItem)innerElement).CommentPosition = this.CurrentTokenNumber;
                                }
                                this.AddComment(innerElement);
                            }
                            else
                            {
                                nonCommentElements.Add(innerElement);
                            }
                            this.CurrentTokenNumber++;
                        }
                        member.InnerElements = nonCommentElements.ToArray();
                    }
                    else
                    {
                        this.CurrentTokenNumber += 2;
                    }
                }

                else
                {
                    // Any other token uses exactly one token number.
                    this.CurrentTokenNumber++;
                }  // increment only 1 for normal token.

                // In partial mode, after a ";" token at most one following element is examined,
                // because every branch of this loop ends with break: a BC or LC comment is taken
                // into the statement, a CallInfo element (unless only errors are logged) is parsed
                // only so its items can be deleted, and anything else is left for the outer loop.
                if (!wholeStatement && member.Type == TokenType.Separator && member.Value == ";")
                {
                    // end of statement reached => remove xml code for CallInfo
                    while (!reader.EOF)
                    {
                        if (reader.Name == "BC" || reader.Name == "LC")
                        {
                            member = new CommentItem();
                            if (!member.ParseXML(reader, mnemonic))
                            {
                                throw new System.Xml.XmlException("Xml not in correct form: " + reader.ReadOuterXml());
                            }
                            ((CommentItem)member).CommentPosition = this.CurrentTokenNumber;
                            this.AddComment(member);

                            this.CurrentTokenNumber++;
                            break;

                        }
                        else if (reader.Name == "CallInfo" && !logOnlyError)
                        {
                            // The CallInfo element is not added to TokenInfos; it is read only to
                            // delete the items it references from the ident manager for this
                            // compile unit.
                            member = new TokenBase();
                            member.ParseXML(reader, mnemonic);
                            member.DeleteItems(this.IdentManager, this.CompileUnit);
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            // All tokens are now in TokenInfos; ParseTokens starts again at the first token and
            // does the actual syntax check.
            validStatement = this.ParseTokens(mnemonic);

            // A statement that parsed without error but has no operator is classified by its
            // comments: with at least one comment it becomes CommentOnly, otherwise EmptyOperator;
            // for example a line holding only a line comment becomes CommentOnly.
            if (validStatement && (this.Valid == TokenProperty.Success) && (this.Operation == AwlOperator.NoOperator))
            {
                if (this.Comments != null && this.Comments.Length > 0)
                {
                    this.Operation = AwlOperator.CommentOnly;
                }
                else
                {
                    this.Operation = AwlOperator.EmptyOperator;
                }
            }

            // The end tag is consumed only if the reader is on it; when reading stopped on the
            // start of the next Statement, the reader is left there for the next call.
            if (reader.Name == "Statement" && reader.NodeType == System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadEndElement();  // </Statement>
            }

            // Clearing the provider and the generator ends the recheck context: after this,
            // LogErrorSetTokenProperty and RemoveCallInfo return at once and CreateOperand cannot
            // be used.
            this.UIdProvider = null;
            this.m_OperandGenerator = null;

            return validStatement;
        }

        /// <summary>
        /// ParseTokens
        /// </summary>
        /// <returns></returns>
        private bool ParseTokens(Mnemonic mnemonic)
        {
            // Walks TokenInfos with the AwlDirectStmntPart state machine, handing call statements
            // and bracket access to sub-parsers that consume their own tokens. Afterwards it
            // checks for an unfinished statement, logs the first error or handles the UC
            // instruction, builds the call info, runs CheckValidity and marks leftover tokens as
            // errors. Returns true only if there was no recheck error, MakeCallInfo succeeded and
            // CheckValidity passed.
            bool retVal = true;

            AwlDirectStmntPart directStmntPart = AwlDirectStmntPart.None;
            // Token numbers are counted again from 1 in this pass; PopFirstList adds one for every
            // token taken off the list.
            this.IsCreatedFormRecheck = true;
            this.CurrentTokenNumber = 1; // start with tokennumber = 1. 0 is NOT allowed
            RecheckError recheckError = null;
            TokenList callInfoToken = null;
            // The call and indirect-access sub-parsers pop their own tokens, so after them the
            // loop must not pop the current token again.
            bool popToken = true;
            // Allows exactly one extra user token with RefNumber 0 after the operand of JumpIf or
            // JumpNotIf, taken as the jump's call info; a second one is a syntax error.
            bool operandFoundAfterIndirectAccess = false;
            while (!this.TokenInfos.EOF)
            {
                popToken = true; // always default to true. will be set to false explicitly.
                // Comments may appear anywhere; they are collected and popped without changing the
                // state.
                if (this.TokenInfos.Current.IsComment()) // Skip comments
                {
                    this.AddComment(this.TokenInfos.Current);
                }
                else
                {
                    switch (directStmntPart)
                    {
                        // At the start a label, an operator or a lone semicolon may follow. A user
                        // token is accepted only if RemoveCallInfo runs, which it does not when
                        // there is no UId provider or only errors are logged; any other token is a
                        // syntax error, and call info tokens are still removed.
                        case AwlDirectStmntPart.None:
                            if (this.CheckForLabel(out recheckError))
                            {
                                directStmntPart = AwlDirectStmntPart.Label;
                            }
                            else if (this.CheckForOperation(mnemonic))
                            {
                                directStmntPart = AwlDirectStmntPart.Operator;
                            }
                            else if (this.CheckForSemicolon())
                            {
                                directStmntPart = AwlDirectStmntPart.Semicolon;
                            }
                            else if (this.TokenInfos.Current.TokenNodeType == XmlTokenNodeType.UserToken) // Userinput
                            {
                                if (this.RemoveCallInfo(this.TokenInfos, false))
                                {
                                    // keep going
                                }
                                else
                                {
                                    recheckError = new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                                }
                            }
                            else
                            {
                                recheckError = new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                                this.RemoveCallInfo(this.TokenInfos, false);
                            }
                            break;
                        // After a label only an operator is accepted; anything CheckForOperation
                        // rejects is a syntax error on that token.
                        case AwlDirectStmntPart.Label:
                            if (this.CheckForOperation(mnemonic))
                            {
                                directStmntPart = AwlDirectStmntPart.Operator;
                            }
                            else
                            {
                                recheckError = new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                            }
                            break;
                        // The branches are tried in a fixed order: semicolon, call statement,
                        // ordinary operand, special operand (flags, registers, Nop 0 or 1,
                        // separators), range or "[" for indirect access, and finally
                        // CheckForOperand as fallback. Because of the fallback this state never
                        // reports a syntax error itself; failures come from operand creation.
                        case AwlDirectStmntPart.Operator:
                            if (this.CheckForSemicolon())
                            {
                                directStmntPart = AwlDirectStmntPart.Semicolon;
                            }
                            else if (this.StatementType == StatementType.Call)
                            {
                                this.OperandAccess = AwlAccess.Value;
                                // CheckCallStatement consumes the callee, the optional instance
                                // block and the call info; the state stays Operator and the
                                // current token is not popped.
                                recheckError = this.CheckCallStatement(AwlCallStmntPart.Operator, out callInfoToken);
                                popToken = false;
                                if (recheckError != null)
                                {
                                    break;
                                }
                            }
                            else if (this.IsOperand()) // Operand  or
                            {
                                this.OperandAccess = AwlAccess.Value;
                                recheckError = this.CheckForOperand();
                                if (recheckError != null)
                                {
                                    break;
                                }
                                directStmntPart = AwlDirectStmntPart.Operand;
                            }
                            else if (this.IsSpecialOperand(mnemonic) == true)
                            {
                                recheckError = this.CheckSpecialOperand(mnemonic);
                                if (recheckError != null)
                                {
                                    break;
                                }
                                directStmntPart = AwlDirectStmntPart.Operand;
                            }
                            else if (this.CheckForRange(mnemonic) || this.CheckForSquareOpenBracket())
                            {
                                recheckError = this.CheckIndirectAccess(AwlIndStmntPart.Operator, out callInfoToken, mnemonic);
                                popToken = false;

                                // When the opening bracket was already accepted but the bracket
                                // expression failed, a placeholder indirect ident is created if
                                // none exists, so the statement still carries an indirect ident
                                // when the error is logged.
                                if (this.IsComplete(CompletionState.IndirectBracketOpen) && recheckError != null)
                                {
                                    if (this.IndirectIdent == null)
                                    {
                                        this.CreateSpecialIndirectIdent(this.IdentManager);
                                    }
                                }
                                if (recheckError != null)
                                {
                                    break;
                                }
                                directStmntPart = AwlDirectStmntPart.Operand;
                            }
                            else
                            {
                                // Tokens that match none of the tests above are still offered to
                                // operand creation, which covers operands such as extended
                                // multi-instance accesses.
                                recheckError = this.CheckForOperand();  // allow for ExtendedMultiInstance

                                if (recheckError != null)
                                {
                                    break;
                                }
                                directStmntPart = AwlDirectStmntPart.Operand;
                                this.OperandAccess = AwlAccess.Value;
                            }
                            break;
                        // After the operand only ";" is accepted, or for JumpIf and JumpNotIf a
                        // single user token with RefNumber 0; any other token is a syntax error.
                        case AwlDirectStmntPart.Operand:
                            if (this.CheckForSemicolon())
                            {
                                directStmntPart = AwlDirectStmntPart.Semicolon;
                            }
                            else
                            {
                                if (!operandFoundAfterIndirectAccess)
                                {
                                    if (this.Operation == AwlOperator.JumpNotIf || this.Operation == AwlOperator.JumpIf)
                                    {
                                        if (this.TokenInfos.Current.TokenNodeType == XmlTokenNodeType.UserToken &&
                                            this.TokenInfos.Current.RefNumber == 0)
                                        {
                                            operandFoundAfterIndirectAccess = true;
                                            directStmntPart = AwlDirectStmntPart.Operand;
                                            // GetCallInfo moves that user token out of TokenInfos
                                            // into callInfoToken; the break leaves only the
                                            // switch, so the scan goes on with no error.
                                            this.GetCallInfo(out callInfoToken); // instruction after ]
                                            break;
                                        }
                                    }
                                }
                                recheckError = new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                            }
                            break;
                        // After ";" any non-comment token is a syntax error.
                        case AwlDirectStmntPart.Semicolon:
                            recheckError = new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                            break;
                    }
                }

                // The first error ends the scan; the remaining tokens stay in the list and are
                // marked as errors by HandleUserTokens below.
                if (recheckError != null)
                {
                    break;
                }

                // Popping through PopFirstList keeps CurrentTokenNumber in step with the consumed
                // tokens.
                if (!this.TokenInfos.EOF & popToken)
                {
                    this.PopFirstList(this.TokenInfos);
                }
            }

            // These end checks run only when the list was used up without error: a label with no
            // operation, or a Nop that received no 0 or 1 argument, is an unexpected end. A
            // statement that ends after its operand without ";" passes.
            if (recheckError == null && this.TokenInfos.End)
            {
                switch (directStmntPart)
                {
                    case AwlDirectStmntPart.Label:
                        recheckError = new RecheckError(ErrorReason.UnexpectedInputEnd, null, false);
                        break;
                    case AwlDirectStmntPart.Operator:
                        if (this.Operation == AwlOperator.Nop)
                        {
                            recheckError = new RecheckError(ErrorReason.UnexpectedInputEnd, null, false);
                        }
                        break;
                }
            }

            if (recheckError != null)
            {
                // Logging and token properties are both handled by LogErrorSetTokenProperty;
                // HandleUC_Instruction runs only for a statement without a recheck error.
                this.LogErrorSetTokenProperty(recheckError, mnemonic);
            }
            else
            {
                this.HandleUC_Instruction(this.IdentManager);
            }
            // The call info is built whether or not an error was found, so a call or jump
            // statement is always offered to MakeCallInfo.
            if (!this.MakeCallInfo(callInfoToken, mnemonic))
            {
                retVal = false;
            }
            bool valid;

            // CheckValidity is always evaluated, and its result is combined with the call info
            // result rather than short-circuited.
            valid = this.CheckValidity(this.IdentManager, this.m_ErrorLogger, mnemonic);
            retVal = retVal && valid;

            // Tokens left after the parse, such as those following an error, are marked as errors
            // and counted.
            if (!this.TokenInfos.End)
            {
                this.HandleUserTokens(this.TokenInfos);
            }

            // Puts the list's cursor back to the start so later users of TokenInfos, including the
            // call info tokens appended by MakeCallInfo, read it from the first token.
            this.TokenInfos.Reset(); // Empty Statement possible

            if (recheckError != null || !retVal)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// CheckCallStatement
        /// </summary>
        /// <param name="currentPart"></param>
        /// <param name="callInfo"></param>
        /// <returns></returns>
        private RecheckError CheckCallStatement(AwlCallStmntPart currentPart, out TokenList callInfo)
        {
            // Parses the part of a call after the call operator: in Operator it reads the callee
            // into Operands[0], in Callee it handles an optional comma with an instance block into
            // Operands[1] and collects the call info tokens. The loop ends at the first error or
            // once call info is found; then every token still in the list must be a comment or
            // user token, and the first other token becomes a syntax error that replaces any
            // earlier error.
            RecheckError recheckError = null;
            callInfo = null;

            while (!this.TokenInfos.End)
            {
                if (this.TokenInfos.Current.IsComment()) // Skip comments
                {
                    this.AddComment(this.TokenInfos.Current);
                }
                else
                {
                    switch (currentPart)
                    {
                        case AwlCallStmntPart.None: // kann wegen CheckCallStatement nicht sein
                        case AwlCallStmntPart.Label: // kann wegen CheckCallStatement nicht sein
                            break;
                        case AwlCallStmntPart.Operator:
                            recheckError = this.CheckForOperand();
                            // The callee counts only if operand creation gave no error and set
                            // Operands[0]. Otherwise call info tokens are removed, the current
                            // token is popped only if an operand exists, and the method returns at
                            // once, skipping the leftover check below; a missing operand without
                            // another error is reported as UnexpectedDeleted.
                            if (recheckError == null && this.Operands[0] != null)
                            {
                                currentPart = AwlCallStmntPart.Callee;
                            }
                            else
                            {
                                // remove unknown tokens.
                                this.RemoveCallInfo(this.TokenInfos, false);
                                // only pop first token if we do have an operand
                                if (this.Operands[0] != null)
                                    this.TokenInfos.PopFirst();
                                if (recheckError == null)
                                {
                                    recheckError = new RecheckError(ErrorReason.UnexpectedDeleted, null, false);
                                }
                                return recheckError;
                            }
                            break;
                        // A comma after the callee introduces the instance block; its blanks are
                        // recorded at the PosMethod slot and the comma is popped before anything
                        // else is read.
                        case AwlCallStmntPart.Callee:
                            if (this.CheckForComma())
                            {
                                this.AddNumBLsCRs(NumBlCrIndex.PosMethod, this.TokenInfos.Current);
                                this.SetCompletionState(CompletionState.CommaCall);
                                this.PopFirstList(this.TokenInfos); // pop comma for IDB

                                while (!this.TokenInfos.End
                                    && this.TokenInfos.Current.IsComment()) // Skip comments
                                {
                                    this.AddComment(this.TokenInfos.Current);
                                    this.PopFirstList(this.TokenInfos);
                                }

                                if (!this.TokenInfos.End)
                                {
                                    // A user token right after the comma is taken as call info, so
                                    // no instance block is read in that case.
                                    if (this.TokenInfos.Current.TokenNodeType == XmlTokenNodeType.UserToken)
                                    {
                                        this.GetCallInfo(out callInfo);
                                    }

                                    if (!this.TokenInfos.End && this.TokenInfos.Current.TokenNodeType != XmlTokenNodeType.UserToken)
                                    {
                                        // CheckForIDB fills Operands[1]; the token is popped only
                                        // when an instance block was really set, so an unusable
                                        // token stays for the error paths.
                                        recheckError = this.CheckForIDB();
                                        if (this.Operands[1] != null)
                                        {
                                            this.PopFirstList(this.TokenInfos);
                                        }

                                        while (!this.TokenInfos.End
                                            && this.TokenInfos.Current.IsComment()) // Skip comments
                                        {
                                            this.AddComment(this.TokenInfos.Current);
                                            this.PopFirstList(this.TokenInfos);
                                        }
                                    }
                                }
                            }

                            // If the comma path found no call info, GetCallInfo searches from the
                            // current token forward, and otherwise from the start for a "(" token.
                            if (callInfo == null)
                            {
                                this.GetCallInfo(out callInfo);
                            }

                            break;
                    }
                }

                // Once call info has been found or an error occurred, no further token is popped
                // here.
                if (recheckError != null || callInfo != null)
                {
                    break;
                }

                if (!this.TokenInfos.EOF)
                {
                    this.PopFirstList(this.TokenInfos);
                }
            }

            // Re-reads the list from the start: only comments and user tokens may remain, and the
            // first other token is marked Error and reported as a syntax error.
            this.TokenInfos.Reset();
            while (!this.TokenInfos.End)
            {
                if (this.TokenInfos.Current.Type != TokenType.Comment &&
                    this.TokenInfos.Current.Type != TokenType.UserToken)
                {
                    recheckError = new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                    this.TokenInfos.Current.TokenProp = TokenProperty.Error;
                    break;
                }
                else
                {
                    this.AddComment(this.TokenInfos.Current);
                    this.PopFirstList(this.TokenInfos);
                }
            }

            return recheckError;
        }

        /// <summary>
        /// CheckIndirectAccess
        /// </summary>
        /// <param name="currentPart"></param>
        /// <param name="callInfoToken"></param>
        /// <returns></returns>
        private RecheckError CheckIndirectAccess(AwlIndStmntPart currentPart, out TokenList callInfoToken, Mnemonic mnemonic)
        {
            // Parses a bracket access such as W[AR1,P#0.0]: optional range, "[", then either a
            // register with comma and operand, or, when Range is not RefRange, a single operand,
            // then "]". A "[" directly after the operator sets bit width and RefRange, so a
            // register is then required. Returns the first error, UnexpectedInputEnd when the
            // input ends inside the brackets, or null.
            bool operandFoundAfterIndirectAccess = false;
            callInfoToken = null;
            RecheckError recheckError = null;

            while (!this.TokenInfos.End)
            {
                if (this.TokenInfos.Current.IsComment()) // Skip comments
                {
                    this.AddComment(this.TokenInfos.Current);
                }
                else
                {
                    switch (currentPart)
                    {
                        case AwlIndStmntPart.Operator:
                            if (this.CheckForRange(mnemonic))
                            {
                                // CheckForRange re-examines the token that ParseTokens already
                                // tested, because that token was not popped before this method was
                                // called.
                                currentPart = AwlIndStmntPart.Range;
                            }
                            else if (this.CheckForSquareOpenBracket())
                            {
                                this.Width = OperandWidth.bitWidth;
                                this.Range = OperandRange.RefRange;
                                currentPart = AwlIndStmntPart.OpeningBracket;

                                this.AddNumBLsCRs(NumBlCrIndex.BegIndirect, this.TokenInfos.Current);
                                this.SetCompletionState(CompletionState.IndirectBracketOpen);
                            }
                            else
                            {
                                return new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                            }
                            break;
                        case AwlIndStmntPart.Range:
                            if (this.CheckForSquareOpenBracket())
                            {
                                this.AddNumBLsCRs(NumBlCrIndex.BegIndirect, this.TokenInfos.Current);
                                this.SetCompletionState(CompletionState.IndirectBracketOpen);
                                currentPart = AwlIndStmntPart.OpeningBracket;
                                // A bracket token that carries a RefNumber supplies the indirect
                                // ident; otherwise, or if that lookup gives nothing, a placeholder
                                // indirect ident is created.
                                if (this.TokenInfos.Current.RefNumber != 0)
                                {
                                    this.IndirectIdent = this.CreateReference(this.TokenInfos.Current.UId, this.IdentManager.Get(this.TokenInfos.Current.RefNumber));
                                }
                                if (this.IndirectIdent == null)
                                {
                                    this.CreateSpecialIndirectIdent(this.IdentManager);
                                }
                            }
                            else
                            {
                                return new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                            }
                            break;
                        case AwlIndStmntPart.OpeningBracket:
                            // AR1 or AR2 start a register-indirect access; CheckForRegister has
                            // already set Access from the register and the current Range.
                            if (this.CheckForRegister())
                            {
                                this.SetCompletionState(CompletionState.IndirectRegister);
                                this.AddNumBLsCRs(NumBlCrIndex.IndirectIdent, this.TokenInfos.Current);
                                currentPart = AwlIndStmntPart.Register;
                            }
                            else
                            {
                                // Without a register the bracket must contain an operand, which is
                                // allowed only for ranges other than RefRange; for example "["
                                // with no range before it followed by an operand is a syntax
                                // error.
                                if (this.Range != OperandRange.RefRange)
                                {
                                    this.OperandAccess = AwlAccess.IndirectAccess;
                                    recheckError = this.CheckForOperand(); // ExtendedMultiInstance
                                    if (recheckError != null)
                                    {
                                        return recheckError;
                                    }
                                    currentPart = AwlIndStmntPart.Operand;
                                }
                                else
                                {
                                    return new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                                }

                            }
                            break;
                        case AwlIndStmntPart.Register:
                            if (this.CheckForComma())
                            {
                                this.AddNumBLsCRs(NumBlCrIndex.PosMethod, this.TokenInfos.Current);
                                this.SetCompletionState(CompletionState.IndirectComma);
                                currentPart = AwlIndStmntPart.Comma;
                            }
                            else
                            {
                                return new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                            }
                            break;
                        case AwlIndStmntPart.Comma:
                            recheckError = this.CheckForOperand(); // ExtendedMultiInstance
                            if (recheckError != null)
                            {
                                return recheckError;
                            }
                            currentPart = AwlIndStmntPart.Operand;
                            break;
                        case AwlIndStmntPart.Operand:
                            if (this.CheckForSquareClosingBracket())
                            {
                                this.SetCompletionState(CompletionState.IndirectBracketClose);
                                this.AddNumBLsCRs(NumBlCrIndex.EndIndirect, this.TokenInfos.Current);
                                currentPart = AwlIndStmntPart.ClosingBracket;
                            }
                            else
                            {
                                return new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                            }
                            break;
                        case AwlIndStmntPart.ClosingBracket:
                            // After "]" the only token accepted is, for JumpIf and JumpNotIf, one
                            // user token with RefNumber 0, which GetCallInfo moves out as call
                            // info; any other token reaching this state, including a second such
                            // token, returns a syntax error.
                            if (!operandFoundAfterIndirectAccess)
                            {
                                if (this.Operation == AwlOperator.JumpIf ||
                                    this.Operation == AwlOperator.JumpNotIf)
                                {
                                    if (this.TokenInfos.Current.TokenNodeType == XmlTokenNodeType.UserToken &&
                                        this.TokenInfos.Current.RefNumber == 0)
                                    {
                                        operandFoundAfterIndirectAccess = true;
                                        currentPart = AwlIndStmntPart.ClosingBracket;
                                        this.GetCallInfo(out callInfoToken);
                                        break;
                                    }
                                }
                            }
                            return new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                    }
                }
                if (recheckError != null)
                {
                    break;
                }

                if (!this.TokenInfos.EOF)
                {
                    this.PopFirstList(this.TokenInfos);
                }
            }

            // Running out of tokens in any state from Operator up to Operand means the bracket
            // expression is unfinished; for example input ending right after "W[AR1" stops in
            // Register and gives UnexpectedInputEnd.
            if (this.TokenInfos.End && ((currentPart > AwlIndStmntPart.None) && (currentPart < AwlIndStmntPart.ClosingBracket)))
            {
                return new RecheckError(ErrorReason.UnexpectedInputEnd, null, false);
            }

            return null;
        }

        /// <summary>
        /// GetCallInfo
        /// </summary>
        /// <param name="callInfoTokens"></param>
        private void GetCallInfo(out TokenList callInfoTokens)
        {
            // Looks for call info in two passes. From the current token on, the first user token
            // with a nonzero RefNumber or inner elements is moved out alone into a new list.
            // Failing that, and only if a callee exists, the list is scanned from the start for a
            // "(" token; when one is found, the list's tokens are handed to the new list through
            // AddRange and TokenInfos is cleared, so nothing is left for the caller to parse. If
            // neither pass finds anything, callInfoTokens stays null.
            callInfoTokens = null;
            while (!this.TokenInfos.EOF)
            {
                if (this.TokenInfos.Current.TokenNodeType == XmlTokenNodeType.UserToken)
                {
                    if (this.TokenInfos.Current.RefNumber != 0 || this.TokenInfos.Current.InnerElements != null)
                    {
                        callInfoTokens = new TokenList();
                        callInfoTokens.AddToken(this.TokenInfos.Current);
                        this.TokenInfos.RemoveCurrent();
                        return;
                    }
                }
                this.TokenInfos.Next();
            }

            // no middle call info, try end call info
            if (this.Operands[0] == null)
            {
                return;
            }

            // The first pass has moved the cursor to the end, so the second pass must rewind
            // first.
            this.TokenInfos.Reset();
            while (!this.TokenInfos.EOF)
            {
                if (this.CheckForOpenBracket())
                {
                    callInfoTokens = new TokenList();
                    callInfoTokens.AddRange(this.TokenInfos);
                    this.TokenInfos.Clear();
                    return;
                }
                this.TokenInfos.Next();
            }
        }

        /// <summary>
        /// CheckForOpenBracket
        /// </summary>
        /// <returns></returns>
        private bool CheckForOpenBracket()
        {
            // Only a Separator token with exactly the value "(" counts; this test has no side
            // effects.
            if ((this.TokenInfos.Current.Type == TokenType.Separator) && (this.TokenInfos.Current.Value == "("))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// CheckForSquareOpenBracket
        /// </summary>
        /// <returns></returns>
        private bool CheckForSquareOpenBracket()
        {
            // Only a Separator token with exactly the value "[" counts.
            if ((this.TokenInfos.Current.Type == TokenType.Separator) && (this.TokenInfos.Current.Value == "["))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// CheckForClosingBracket
        /// </summary>
        /// <returns></returns>
        private bool CheckForClosingBracket()
        {
            // Only a Separator token with exactly the value ")" counts.
            if ((this.TokenInfos.Current.Type == TokenType.Separator) && (this.TokenInfos.Current.Value == ")"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// CheckForSquareClosingBracket
        /// </summary>
        /// <returns></returns>
        private bool CheckForSquareClosingBracket()
        {
            // Only a Separator token with exactly the value "]" counts.
            if ((this.TokenInfos.Current.Type == TokenType.Separator) && (this.TokenInfos.Current.Value == "]"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// CheckForRegister
        /// </summary>
        /// <returns></returns>
        private bool CheckForRegister()
        {
            // Only Reference tokens whose text is AR1 or AR2, in any letter case, are registers.
            // The access kind depends on whether Range is RefRange: AR1 gives UnknownAccess with
            // it and WholeAccess without it, AR2 gives OffsetAccess with it and BytesTwo without
            // it; for example W[AR2,...] has RefRange and yields OffsetAccess.
            if (this.TokenInfos.Current.Type == TokenType.Reference)
            {
                switch (this.TokenInfos.Current.Value.ToUpperInvariant())
                {
                    case "AR1":
                        if (this.Range == OperandRange.RefRange)
                        {
                            this.Access = AwlAccess.UnknownAccess;
                        }
                        else
                        {
                            this.Access = AwlAccess.WholeAccess;
                        }
                        return true;
                    case "AR2":
                        if (this.Range == OperandRange.RefRange)
                        {
                            this.Access = AwlAccess.OffsetAccess;
                        }
                        else
                        {
                            this.Access = AwlAccess.BytesTwo;
                        }
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// CheckForSemicolon
        /// </summary>
        /// <returns></returns>
        private bool CheckForSemicolon()
        {
            // This is not a pure test: on a ";" separator it records the Semicolon completion
            // state and the termination blanks every time it is called.
            if ((this.TokenInfos.Current.Type == TokenType.Separator) && (this.TokenInfos.Current.Value == ";"))
            {
                this.SetCompletionState(CompletionState.Semicolon);
                this.AddNumBLsCRs(NumBlCrIndex.Termination, this.TokenInfos.Current);
                return true;
            }
            return false;
        }

        /// <summary>
        /// CheckForComma
        /// </summary>
        /// <returns></returns>
        private bool CheckForComma()
        {
            // Matches on the value only, so a "," of any token type is treated as a comma.
            if (this.TokenInfos.Current.Value == ",")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// CheckForIDB
        /// </summary>
        /// <returns></returns>
        private RecheckError CheckForIDB()
        {
            RecheckError recheckError = null;
            // A LocationInfo token refers to an existing ident, which must resolve; a null
            // reference throws. When the operator token was edited (m_UpdateLocation) and not only
            // errors are logged, the location is rewritten as a read in the static section. Any
            // other token is turned into an instance block by CreateOperand in IDB mode.
            if (this.TokenInfos.Current.TokenNodeType == XmlTokenNodeType.LocationInfo) // Location Info found
            {
                this.Operands[1] = this.CreateReference(this.TokenInfos.Current.UId, this.IdentManager.Get(this.TokenInfos.Current.RefNumber));
                // The IDB reference created above must exist.
                if (this.Operands[1] == null)
                {
                    throw new AwlNullReferencException("Operands[1]");
                }
                if (this.m_UpdateLocation && !this.LogOnlyError)
                {
                    CrossRefLocation newLocation = OperandGenerator.GetOperandXRefLocation(this.Operation, this.NetID, this.Operands[1].UId);
                    newLocation.AccessKind = CrossRefAccessKind.Read | CrossRefAccessKind.IsInStaticSection;
                    this.IdentManager.UpdateLocation(newLocation, this.Operands[1].Operand.RefId);
                }
                this.GetIdentInformationIDB(this.TokenInfos.Current);
                this.AddNumBLsCRs(NumBlCrIndex.IDB, this.TokenInfos.Current);
                this.SetCompletionState(CompletionState.IDB);
            }
            else
            {
                recheckError = CreateOperand(CompletionState.IDB, AwlAccess.Value);
            }
            return recheckError;
        }

        /// <summary>
        /// IsOperand
        /// </summary>
        /// <returns></returns>
        private bool IsOperand()
        {
            // True for a LocationInfo token, for a Token or TokenSave that the operand generator
            // accepts or that is a literal or timer/counter, and for an operation between
            // PlusConstantNoOv and PlusConstantR whose token passes IsStep7PlusIdent; the range
            // test depends on the declaration order of AwlOperator.
            if (this.TokenInfos.Current.TokenNodeType == XmlTokenNodeType.LocationInfo)
            {
                return true;
            }
            if (this.TokenInfos.Current.TokenNodeType == XmlTokenNodeType.Token || this.TokenInfos.Current.TokenNodeType == XmlTokenNodeType.TokenSave)
            {
                if (OperandGenerator.IsOperand(this.TokenInfos) || this.TokenInfos.Current.Type == TokenType.Literal || this.TokenInfos.Current.Type == TokenType.TimerCounter)
                {
                    return true;
                }
            }
            if ((this.Operation >= AwlOperator.PlusConstantNoOv && this.Operation <= AwlOperator.PlusConstantR)
                && ParserUtilities.IsStep7PlusIdent(TokenInfos.Current.Value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// IsSpecialOperand
        /// </summary>
        /// <returns></returns>
        private bool IsSpecialOperand(Mnemonic mnemonic)
        {
            // Reference or GlobalIdent tokens count when their upper-case text is a flag key in
            // the mnemonic's table or one of the nine register names below; for example "stw"
            // matches as STW.
            if (this.TokenInfos.Current.Type == TokenType.Reference || this.TokenInfos.Current.Type == TokenType.GlobalIdent)
            {
                string key = this.TokenInfos.Current.Value.ToUpperInvariant();
                if (AwlTables.GetInstance(mnemonic).FlagsToCondtionContainsKey(key))
                {
                    return true;
                }
                else if (key == "ACCU1"
                    || key == "ACCU2"
                    || key == "AR1"
                    || key == "AR2"
                    || key == "DBLG"
                    || key == "DILG"
                    || key == "DBNO"
                    || key == "DINO"
                    || key == "STW")
                {
                    return true;
                }
            }

            // Nop accepts only the constants 0 and 1 as an argument.
            if (this.Operation == AwlOperator.Nop && this.TokenInfos.Current.Type == TokenType.Constant)
            {
                if (this.TokenInfos.Current.Value == "0" || this.TokenInfos.Current.Value == "1")
                {
                    return true;
                }
            }
            // For operations between And and QassignR, and for LoadIndirect, any separator other
            // than "[" counts, so such tokens go to CheckSpecialOperand instead of indirect
            // access.
            if ((this.Operation >= AwlOperator.And && this.Operation <= AwlOperator.QassignR) || this.Operation == AwlOperator.LoadIndirect)
            {
                if (this.TokenInfos.Current.Type == TokenType.Separator && !this.CheckForSquareOpenBracket())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// CheckSpecialOperand
        /// </summary>
        /// <returns></returns>
        private RecheckError CheckSpecialOperand(Mnemonic mnemonic)
        {
            Condition condition;
            // The token text is compared in upper case, so flag names and registers match in any
            // letter case.
            string op = this.TokenInfos.Current.Value.ToUpperInvariant();
            if (this.Operation >= AwlOperator.And && this.Operation <= AwlOperator.QassignR || this.Operation == AwlOperator.LoadIndirect)
            {
                // A separator after a logic operation or LoadIndirect is a condition flag if the
                // table knows it; otherwise only LoadIndirect accepts "-" or "+", which turn it
                // into LoadIndirectMinus or LoadIndirectPlus. Every other separator is a syntax
                // error.
                if (this.TokenInfos.Current.Type == TokenType.Separator)
                {
                    this.AddNumBLsCRs(NumBlCrIndex.Range, this.TokenInfos.Current);
                    if (AwlTables.GetInstance(mnemonic).FlagsToCondtion(op, out condition))
                    {
                        this.StatementCondition = condition;
                    }
                    else
                    {
                        if (this.Operation == AwlOperator.LoadIndirect)
                        {
                            if (op == "-" || op == "+")
                            {
                                if (op == "-")
                                {
                                    this.Operation = AwlOperator.LoadIndirectMinus;
                                }
                                else
                                {
                                    this.Operation = AwlOperator.LoadIndirectPlus;
                                }
                            }
                            else
                            {
                                return new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                            }
                        }
                        else
                        {
                            return new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, false);
                        }
                    }
                    return null;
                }
            }

            // Nop with "1" becomes NopWithValue and with "0" stays Nop; the operation token is
            // cleared in both cases, and any other Nop argument falls through to the final return.
            if (this.Operation == AwlOperator.Nop)
            {
                if (this.TokenInfos.Current.Type == TokenType.Constant && (op == "0" || op == "1"))
                {
                    if (op == "1")
                    {
                        this.Operation = AwlOperator.NopWithValue;
                    }
                    this.AddNumBLsCRs(NumBlCrIndex.Operand, this.TokenInfos.Current);
                    this.OperationToken = null; // we cannot identify the operation token, therefore setting it to null
                    return null;
                }
            }
            else
            {
                // A flag name sets the statement condition through the mnemonic's table before the
                // register names are checked.
                if (AwlTables.GetInstance(mnemonic).FlagsToCondtion(op, out condition))
                {
                    this.AddNumBLsCRs(NumBlCrIndex.Range, this.TokenInfos.Current);
                    this.StatementCondition = condition;
                    return null;
                }
                else if (op == "ACCU1"
                  || op == "ACCU2"
                  || op == "AR1"
                  || op == "AR2"
                  || op == "DBLG"
                  || op == "DILG"
                  || op == "DBNO"
                  || op == "DINO"
                  || op == "STW")
                {
                    this.AddNumBLsCRs(NumBlCrIndex.Range, this.TokenInfos.Current);

                    // For LoadAddressRegister1 and TransferAcc1D only AR2 is accepted, which moves
                    // the operation to another AwlOperator value by adding a fixed offset; this
                    // relies on the order of the enum's members. Any other register gives
                    // OperationNotAllowedFor.
                    if (this.Operation == AwlOperator.LoadAddressRegister1 || this.Operation == AwlOperator.TransferAcc1D)
                    {

                        if (op == "AR2")
                        {
                            this.Operation += 229;
                            return null;
                        }
                    }
                    else
                    {
                        // STW is valid only with Load or Transfer, giving LoadSta or TransferSta;
                        // for example "T STW" becomes TransferSta while any other operation with
                        // STW is OperationNotAllowedFor.
                        if (op == "STW")
                        {
                            if (this.Operation == AwlOperator.Load)
                            {
                                this.Operation = AwlOperator.LoadSta;
                            }
                            else if (this.Operation == AwlOperator.Transfer)
                            {
                                this.Operation = AwlOperator.TransferSta;
                            }
                            else
                            {
                                return new RecheckError(ErrorReason.OperationNotAllowedFor, this.TokenInfos.Current, false);
                            }
                            return null;
                        }
                        else if (this.Operation == AwlOperator.Load)
                        {
                            if (op == "DBLG")
                            {
                                this.Operation = AwlOperator.LoadDBNo;
                                return null;
                            }
                            else if (op == "DILG")
                            {
                                this.Operation = AwlOperator.LoadDINo;
                                return null;
                            }
                            else if (op == "DBNO")
                            {
                                this.Operation = AwlOperator.LoadDBNoApplication;
                                return null;
                            }
                            else if (op == "DINO")
                            {
                                this.Operation = AwlOperator.LoadDINoApplication;
                                return null;
                            }
                        }
                    }

                    return new RecheckError(ErrorReason.OperationNotAllowedFor, this.TokenInfos.Current, false);
                }
            }

            // Reached when no branch matched; the token is accepted with no changes to the
            // statement.
            return null;
        }

        /// <summary>
        /// CheckForOperand
        /// </summary>
        /// <returns></returns>
        private RecheckError CheckForOperand()
        {
            // Builds Operands[0] from the current token. A LocationInfo token is resolved through
            // the ident manager and its cross-reference location updated; any other token goes to
            // CreateOperand with the current Access. Returns null on success, UnexpectedDeleted
            // when the referenced ident is gone, or the error of operand creation.
            RecheckError recheckError = null;

            if (this.TokenInfos.Current.TokenNodeType == XmlTokenNodeType.LocationInfo)
            {
                // check for missing LocationData and preconstructed LocationInfo without Location information
                if (this.TokenInfos.Current.RefNumber == 0 && this.TokenInfos.Current.Value != null)
                {
                    // could be a built-in instruction
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident = this.IdentManager.IdentFactory.CreateTempBuiltInInstruction(this.TokenInfos.Current.Value);
                    // The temporary ident's RefId is written back into the token so the lookup
                    // below finds it.
                    this.TokenInfos.Current.RefNumber = (ident != null ? ident.RefId : 0);
                    // When no built-in instruction matches, the token is turned into a TokenSave
                    // operand token so CreateOperand builds an operand from its text.
                    if (ident == null)
                    {
                        // unknown method or function block to call => create an syntaxerror operand
                        this.TokenInfos.Current.TokenNodeType = XmlTokenNodeType.TokenSave;
                        this.TokenInfos.Current.Type = TokenType.Operand;
                        return this.CreateOperand(CompletionState.Operand, this.Access);
                    }
                    // else: create a temporary instruction of a built-in (INC, DEC, SET, CLR, ...) to be able to create operations with call info
                }
                this.Operands[0] = this.CreateReference(this.TokenInfos.Current.UId, this.IdentManager.Get(this.TokenInfos.Current.RefNumber));

                if (this.Operands[0] == null)
                {
                    return new RecheckError(ErrorReason.UnexpectedDeleted, null, false);
                }

                // When only errors are logged no cross-reference data is changed; otherwise
                // m_UpdateLocation picks between updating the location in the ident manager and
                // updating the multi-instance location.
                if (!this.LogOnlyError)
                {
                    CrossRefLocation location = OperandGenerator.GetOperandXRefLocation(this.Operation, this.NetID, this.Operands[0].UId);
                    if (this.m_UpdateLocation)
                    {
                        this.IdentManager.UpdateLocation(location, this.Operands[0].Operand.RefId);
                    }
                    else
                    {
                        OperandGenerator.UpdateMultiInstanceXRefLocation(location, this.Operands[0].Operand);
                    }
                }
                // Ident information is read only after the operand exists, so comments inside the
                // token are numbered after the operand.
                this.GetIdentInformationOperand(this.TokenInfos.Current);
                this.AddNumBLsCRs(NumBlCrIndex.Operand, this.TokenInfos.Current);
                this.SetCompletionState(CompletionState.Operand);
            }

            else
            {
                recheckError = this.CreateOperand(CompletionState.Operand, this.Access);
            }

            return recheckError;
        }

        /// <summary>
        /// CheckForLabel
        /// </summary>
        /// <returns></returns>
        private bool CheckForLabel(out RecheckError recheckError)
        {
            recheckError = null;
            // Two label forms are accepted. A BasicAwlToken holds label and colon as inner
            // elements; its label must resolve in the ident manager, otherwise an exception is
            // thrown. A LabelDefinition token is a new user label, which is checked and created as
            // a local ident. True means a label was seen, even when recheckError was set; the
            // caller then stops at that error.
            if (this.TokenInfos.Current.TokenNodeType == XmlTokenNodeType.BasicAwlToken) // Basic-AWL Tokens enthalten das Label als 1 Element
            {
                TokenList tokens = new TokenList(this.TokenInfos.Current.InnerElements);

                this.AddNumBLsCRs(NumBlCrIndex.Label, tokens.Current);
                this.Label = this.CreateReference(tokens.Current.UId, this.IdentManager.Get(tokens.Current.RefNumber));
                if (this.Label == null)
                {
                    throw new AwlNullReferencException("this.Label");
                }
                CrossRefLocation location = OperandGenerator.GetOperandXRefLocation(AwlOperator.NoOperator, CrossRefAccessKind.StatementLabel, this.NetID, this.Label.UId);
                // Pops inside the local inner-element list, so the colon becomes current for the
                // LabelColon blanks; TokenInfos itself is popped by ParseTokens afterwards.
                this.PopFirstList(tokens);
                this.SetCompletionState(CompletionState.Label);
                this.AddNumBLsCRs(NumBlCrIndex.LabelColon, tokens.Current);
                this.SetCompletionState(CompletionState.LabelColon);
                return true;
            }
            if (this.TokenInfos.Current.Type == TokenType.LabelDefinition) // Location Info
            {
                // When only errors are logged, a new user label is logged as an error at once; the
                // error is created with its logged flag set, so LogErrorSetTokenProperty only sets
                // properties for it.
                if (LogOnlyError)
                {
                    recheckError = new RecheckError(ErrorReason.SyntaxError, this.TokenInfos.Current, true);
                    this.LogError(this.UId, BlockLogicError.stxKap8StructuredJumpError, this.m_ErrorLogger);
                    return true;
                }
                // UserStatement. label in ident manager anlegen.
                string labelDefinition = this.TokenInfos.Current.Value;
                // A label that fails IsAllowedLabel or IsStep7PlusIdent gives InvalidLabelTarget;
                // Next moves the cursor without PopFirstList, so the token number is not advanced
                // for it.
                if (!ParserUtilities.IsAllowedLabel(labelDefinition) || !ParserUtilities.IsStep7PlusIdent(labelDefinition))
                {
                    // signal recheck error.
                    recheckError = new RecheckError(ErrorReason.InvalidLabelTarget, this.TokenInfos.Current, false);
                    this.TokenInfos.Next();
                    return true;
                }

                // The new label gets its own fresh UId for its location and is created with local
                // scope.
                CrossRefLocation location = OperandGenerator.GetOperandXRefLocation(AwlOperator.NoOperator, CrossRefAccessKind.StatementLabel, this.NetID, this.UIdProvider.GetUId());
                this.Label = this.CreateReference(location.UId, this.IdentManager.IdentFactory.CreateIdent(location, labelDefinition, OperandScope.Local, AccessModifier.None));
                this.AddNumBLsCRs(NumBlCrIndex.Label, this.TokenInfos.Current);
                this.SetCompletionState(CompletionState.Label);
                this.PopFirstList(this.TokenInfos);
                // comments from input after ':'
                while (!this.TokenInfos.End
                       && this.TokenInfos.Current.IsComment()) // Skip comments
                {
                    this.AddComment(this.TokenInfos.Current);
                    this.PopFirstList(this.TokenInfos);
                }
                // The colon blanks are taken from whatever token follows the label and its
                // comments.
                this.AddNumBLsCRs(NumBlCrIndex.LabelColon, this.TokenInfos.Current);
                this.SetCompletionState(CompletionState.LabelColon);
                return true;
            }
            return false;
        }

        /// <summary>
        /// CheckForRange
        /// </summary>
        /// <returns></returns>
        private bool CheckForRange(Mnemonic mnemonic)
        {
            // Sets Width and Range from a range token. Single letters B, W and D give RefRange
            // with byte, word or dword width, T gives timers, Z or C counters, and other letters a
            // bit-wide range from GetRange. FB, FC, DB and DI select block ranges. Other texts
            // shorter than four characters, except INT, take the width from the last character and
            // the range from the rest; for example "DBW" gives the width of 'W' and the range of
            // "DB".
            if (this.TokenInfos.Current.Type == TokenType.Reference || this.TokenInfos.Current.Type == TokenType.GlobalIdent)
            {
                // The range blanks are recorded for every Reference or GlobalIdent token, even
                // when it turns out not to be a range.
                this.AddNumBLsCRs(NumBlCrIndex.Range, this.TokenInfos.Current);
                string range = this.TokenInfos.Current.Value.ToUpperInvariant();

                if (range.Length == 1)  // Single character Ranges
                {
                    switch (range)
                    {
                        case "B":
                            this.Width = OperandWidth.byteWidth;
                            this.Range = OperandRange.RefRange;
                            break;
                        case "W":
                            this.Width = OperandWidth.wordWidth;
                            this.Range = OperandRange.RefRange;
                            break;
                        case "D":
                            this.Width = OperandWidth.dwordWidth;
                            this.Range = OperandRange.RefRange;
                            break;
                        case "T":
                            this.Width = OperandWidth.dummyWidth;
                            this.Range = OperandRange.TimerRange;
                            break;
                        case "Z":
                        case "C":
                            this.Width = OperandWidth.dummyWidth;
                            this.Range = OperandRange.CounterRange;
                            break;
                        default:
                            this.Width = OperandWidth.bitWidth;
                            this.Range = ParserUtilities.GetRange(range[0], mnemonic);
                            break;
                    }
                }
                else
                {
                    switch (range)
                    {
                        case "FB":
                            this.Width = OperandWidth.blockWidth;
                            this.Range = OperandRange.MethodInstanceRange;
                            break;
                        case "FC":
                            this.Width = OperandWidth.blockWidth;
                            this.Range = OperandRange.InstanceRange;
                            break;
                        case "DB":
                            this.Width = OperandWidth.blockWidth;
                            this.Range = OperandRange.GlobalDBRange;
                            break;
                        case "DI":
                            this.Width = OperandWidth.blockWidth;
                            this.Range = OperandRange.InstanceDBRange;
                            break;
                        default:
                            if (range.Length < 4 && range != "INT") // not M11.0 but MD0(MD, DBW, DID and the like) ( -> temp ident ), too!
                            {
                                // 3 characters are the max for a range MDn, DWn, LPDn (n is a number)
                                // M11.0 is 4 characters -> no range
                                // or the INT in argument
                                this.Width = AwlTables.GetInstance(mnemonic).OperandWidthOf(range[range.Length - 1]);
                                this.Range = ParserUtilities.GetRange(range.Substring(0, range.Length - 1), mnemonic);
                            }
                            break;
                    }
                }
            }
            else if (this.TokenInfos.Current.Type == TokenType.LocalIdent)
            {
                // Local identifiers are ranges only for L (local start address, bit width) and T
                // (timers, block width).
                if (this.TokenInfos.Current.Value.ToUpperInvariant() == "L")
                {
                    this.AddNumBLsCRs(NumBlCrIndex.Range, this.TokenInfos.Current);
                    this.Range = OperandRange.LocalStartAddressRange;
                    this.Width = OperandWidth.bitWidth;
                }
                else if (this.TokenInfos.Current.Value.ToUpperInvariant() == "T")
                {
                    this.AddNumBLsCRs(NumBlCrIndex.Range, this.TokenInfos.Current);
                    this.Range = OperandRange.TimerRange;
                    this.Width = OperandWidth.blockWidth;
                }
            }
            // The result reads Range as it stands after these assignments, so a Range set by an
            // earlier call also makes this return true for a token that is not a range.
            if (this.Range == OperandRange.Unknown)
            {

                return false;
            }
            this.SetCompletionState(CompletionState.Range);
            return true;
        }

        /// <summary>
        /// CheckForOperation
        /// </summary>
        /// <returns></returns>
        private bool CheckForOperation(Mnemonic mnemonic)
        {
            // Only LocalIdent, Operator and Separator tokens are looked up, through the table of
            // the given mnemonic. On a match the operator blanks, the operation token and its
            // completion state are recorded; MethodCall makes the statement a call, while every
            // other operation first removes call info tokens from the list and marks the statement
            // as StatementWithCallInfo.
            if (this.TokenInfos.Current.Type == TokenType.LocalIdent || this.TokenInfos.Current.Type == TokenType.Operator || this.TokenInfos.Current.Type == TokenType.Separator)
            {
                AwlOperator tmpOperator = AwlTables.GetInstance(mnemonic).MnemonicToEnum(this.TokenInfos.Current.Value);
                if (tmpOperator != AwlOperator.NoOperator)
                {
                    this.AddNumBLsCRs(NumBlCrIndex.Operation, this.TokenInfos.Current);
                    if (this.TokenInfos.Current.TokenNodeType == XmlTokenNodeType.TokenSave) // user changes "operator token" from L-part
                    {
                        this.m_UpdateLocation = true;
                    }
                    this.Operation = tmpOperator;
                    this.OperationToken = this.TokenInfos.Current;
                    this.SetCompletionState(CompletionState.Operation);
                    if (this.Operation == AwlOperator.MethodCall)
                    {
                        this.StatementType = StatementType.Call;
                    }
                    else
                    {
                        this.RemoveCallInfo(this.TokenInfos, false);
                        this.StatementType = StatementType.StatementWithCallInfo;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// CreateOperand
        /// </summary>
        /// <param name="currentState"></param>
        /// <param name="access"></param>
        /// <returns></returns>
        private RecheckError CreateOperand(CompletionState currentState, AwlAccess access)
        {
            // Builds an operand (for CompletionState.Operand) or an instance block (for
            // CompletionState.IDB) with the operand generator, which may read several tokens and
            // may change the operation. Returns NoOperandCreatable or NoIdbCreateable when nothing
            // was built, IDBCreatedWithError for an instance block of the wrong kind, an error
            // with logged flag set when the generator reported a faulty operand, or null. Any
            // other state throws NotImplementedException.
            RecheckError recheckError = null;
            if (currentState == CompletionState.Operand)
            {
                this.AddNumBLsCRs(NumBlCrIndex.Operand, this.TokenInfos.Current);
            }
            else
            {
                this.AddNumBLsCRs(NumBlCrIndex.IDB, this.TokenInfos.Current);
            }
            TokenBase info;
            int tokensRead = 0;

            bool erroneous = false;
            // The operation is passed as a copy by ref and written back after the call, even when
            // no operand was built.
            AwlOperator tempOperation = this.Operation;
            this.m_OperandGenerator.LogOnlyError = this.LogOnlyError;
            IReference newOperand = this.m_OperandGenerator.GetOperand(ref tempOperation, this.TokenInfos, out info, out tokensRead, out erroneous, access);

            if (newOperand != null)
            {
                if (newOperand.Operand is IInstruction || newOperand.Operand is IInterfaceAccess)
                {
                    // The code block name is taken from the current token before RemoveUpTo
                    // removes the tokens that were read.
                    this.m_CodeBlockName = this.TokenInfos.Current.Value;
                }
            }
            this.Operation = tempOperation;
            if (newOperand == null)
            {
                ErrorReason errorReason;
                if (currentState == CompletionState.Operand)
                {
                    errorReason = ErrorReason.NoOperandCreatable;
                }
                else
                {
                    this.IDBIdentInfo = this.TokenInfos.Current;
                    errorReason = ErrorReason.NoIdbCreateable;
                }
                recheckError = new RecheckError(errorReason, this.TokenInfos.Current, erroneous);
                return recheckError;
            }
            else
            {
                if (currentState == CompletionState.Operand)
                {
                    // Only after success are the tokens the generator read removed from the list.
                    this.TokenInfos.RemoveUpTo(tokensRead, erroneous);
                    this.AddOperandIdentInformation(info);
                    this.SetCompletionState(CompletionState.Operand);
                    this.Operands[0] = newOperand;
                    // Temporary idents created for built-in instructions have a negative RefId; if
                    // they have no UId yet, they get the statement's UId.
                    if (this.Operands[0].Operand.RefId < 0 && this.Operands[0].UId == 0) // Only for pre-constructed temp idents (INC, DEC, SET, CLR)
                    {
                        this.Operands[0].UId = this.UId;
                    }
                }
                else if (currentState == CompletionState.IDB)
                {
                    CrossRefLocation dbLocation;
                    // An instance block whose location was stored as a call is re-marked as a read
                    // in the static section.
                    if (IdentInfo.TryGetXRefLocationFromIdent(newOperand.Operand, this.CompileUnit.RefID, newOperand.UId, out dbLocation) && dbLocation.AccessKind == CrossRefAccessKind.Call)
                    {
                        dbLocation.AccessKind = CrossRefAccessKind.Read | CrossRefAccessKind.IsInStaticSection;
                        newOperand.Operand.UpdateLocation(dbLocation);
                    }

                    // Accepted as instance block: a data block ident, a global access, or a
                    // static-area storage whose top type is INTEGER or UNSIGNED_INTEGER. Anything
                    // else is still stored in Operands[1] but reported as IDBCreatedWithError, and
                    // its tokens stay in the list.
                    if ((newOperand.Operand is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IAufDBBlock) ||
                       (newOperand.Operand is IGlobalAccess) ||
                       (newOperand.Operand is ISimaticStorage && ((newOperand.Operand as ISimaticStorage).Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.StaticBlockArea) &&
                        (((newOperand.Operand as ISimaticStorage).TopType == TypeClass.UNSIGNED_INTEGER) ||
                       ((newOperand.Operand as ISimaticStorage).TopType == TypeClass.INTEGER))))
                    {
                        this.TokenInfos.RemoveUpTo(tokensRead, erroneous);
                        this.AddIDBIdentInformation(info);
                        this.SetCompletionState(CompletionState.IDB);
                        this.Operands[1] = newOperand;
                    }
                    else
                    {
                        this.Operands[1] = newOperand;
                        recheckError = new RecheckError(ErrorReason.IDBCreatedWithError, this.TokenInfos.Current, erroneous);
                    }
                }
                else
                {
                    throw new System.NotImplementedException("currentState is not CompletionState.IDB or CompletionState.Operand");
                }
                // The generator's erroneous flag replaces any error above with
                // OperandCreatedWithError or IDBCreatedWithError, created with its logged flag
                // set.
                if (erroneous)
                {
                    ErrorReason errorReason;
                    if (currentState == CompletionState.Operand)
                    {
                        errorReason = ErrorReason.OperandCreatedWithError;
                    }
                    else
                    {
                        errorReason = ErrorReason.IDBCreatedWithError;
                    }
                    recheckError = new RecheckError(errorReason, null, true);

                }
                else
                {
                    this.CurrentTokenNumber--;
                }
            }
            return recheckError;
        }

        /// <summary>
        /// PopFirstList
        /// </summary>
        /// <param name="tokenList"></param>
        private void PopFirstList(TokenList tokenList)
        {
            // Popping an empty list does nothing and does not advance CurrentTokenNumber.
            if (tokenList.Count > 0)
            {
                tokenList.PopFirst();

                this.CurrentTokenNumber++;
            }
        }

        /// <summary>
        /// AddIdentInformationComments
        /// </summary>
        /// <param name="identInfoDest"></param>
        private void AddIdentInformationComments(TokenBase identInfoDest)
        {
            // Each inner element uses one token number, and each comment among them is replaced in
            // the array by the value AddComment returns; for example three inner elements advance
            // the counter by three.
            TokenBase comment = null;
            TokenBase[] innerElements = identInfoDest.InnerElements;
            for (int i = 0; i < innerElements.Length; i++)
            {
                comment = innerElements[i];
                if (comment.IsComment())
                {
                    innerElements[i] = this.AddComment(comment);
                }
                this.CurrentTokenNumber++;
            }
        }

        /// <summary>
        /// AddOperandIdentInformation
        /// </summary>
        /// <param name="info"></param>
        private void AddOperandIdentInformation(TokenBase info)
        {
            // One number is counted for the operand name itself before the inner elements.
            this.CurrentTokenNumber++; // für den operandennamen. 
            if (info != null) // Wird kein Operand angelegt, können Tokens direkt in der Implementierung stehen!
            {
                this.AddIdentInformationComments(info);
            }
        }

        /// <summary>
        /// AddIDBIdentInformation
        /// </summary>
        /// <param name="info"></param>
        private void AddIDBIdentInformation(TokenBase info)
        {
            // One number is counted for the instance block name itself before the inner elements.
            this.CurrentTokenNumber++;
            if (info != null) // Wird kein Operand angelegt, können Tokens direkt in der Implementierung stehen!
            {
                this.AddIdentInformationComments(info);
            }
        }

        /// <summary>
        /// LogErrorSetTokenProperty
        /// </summary>
        /// <param name="recheckError"></param>
        /// <param name="mnemonic"></param>
        private void LogErrorSetTokenProperty(RecheckError recheckError, Mnemonic mnemonic)
        {
            // Works in two steps: unless the error was already logged, it is sent to the error
            // logger, and then the matching token and statement properties are set. Without a UId
            // provider, which is the case once RecheckStatement has returned, nothing happens.
            if (this.UIdProvider == null)
            {
                return;
            }

            if (!recheckError.ErrorLogged)
            {
                // An error token without a UId gets one here so the logged error can refer to it.
                if (recheckError.ErrorToken != null && recheckError.ErrorToken.UId == 0)
                {
                    recheckError.ErrorToken.UId = this.UIdProvider.GetUId();
                }
                // Operator and syntax errors refer to the error token; an unexpected end or a
                // deleted ident is logged as an inconsistent statement under the statement's UId.
                // Reasons not listed here, such as OperandCreatedWithError, are not logged by this
                // method.
                switch (recheckError.RecheckErrorReason)
                {
                    case ErrorReason.OperationNotAllowedFor:
                        this.LogError(recheckError.ErrorToken.UId, BlockLogicError.stxOperationNotAllowedForSpecifiedParameter, this.m_ErrorLogger, new object[] { recheckError.ErrorToken.Value });
                        break;
                    case ErrorReason.SyntaxError:
                        this.LogSyntaxError(this.m_ErrorLogger, recheckError.ErrorToken, mnemonic);
                        break;
                    case ErrorReason.UnexpectedInputEnd:
                    case ErrorReason.UnexpectedDeleted:
                        this.LogError(this.UId, BlockLogicError.stxInconsistentStatement, this.m_ErrorLogger);
                        break;
                    case ErrorReason.NoIdbCreateable:
                        if (recheckError.ErrorToken != null)
                        {
                            this.LogSyntaxError(this.m_ErrorLogger, recheckError.ErrorToken, mnemonic);
                        }
                        break;
                    case ErrorReason.NoOperandCreatable:
                        if (recheckError.ErrorToken != null)
                        {
                            this.LogSyntaxError(this.m_ErrorLogger, recheckError.ErrorToken, mnemonic);
                        }
                        break;
                    case ErrorReason.InvalidLabelTarget:
                    case ErrorReason.InvalidLabelJump:
                        if (recheckError.ErrorToken != null)
                        {
                            this.LogError(this.UId, BlockLogicError.stxInvalidTarget, this.m_ErrorLogger);
                        }
                        break;
                }
            }
            // Properties are set even for errors that were already logged. Operand or
            // instance-block problems set NoWorkflow or Erroneous on the matching property, syntax
            // and operator errors set Error on the statement, the operand and the token, and an
            // unexpected end or deletion sets Error on the statement only.
            switch (recheckError.RecheckErrorReason)
            {
                case ErrorReason.NoOperandCreatable:
                    this.OperandProperty = TokenProperty.NoWorkflow;
                    recheckError.ErrorToken.TokenProp = this.OperandProperty;
                    this.Valid = this.OperandProperty;
                    break;
                case ErrorReason.NoIdbCreateable:
                    this.IDBProperty = TokenProperty.NoWorkflow;
                    recheckError.ErrorToken.TokenProp = this.IDBProperty;
                    this.Valid = this.IDBProperty;
                    break;
                case ErrorReason.OperandCreatedWithError:
                    this.OperandProperty = TokenProperty.Erroneous;
                    this.Valid = this.OperandProperty;
                    break;
                case ErrorReason.IDBCreatedWithError:
                    this.IDBProperty = TokenProperty.Erroneous;
                    this.Valid = this.IDBProperty;
                    break;
                case ErrorReason.OperationNotAllowedFor:
                    this.Valid = TokenProperty.Error;
                    recheckError.ErrorToken.TokenProp = this.Valid;
                    this.OperandProperty = this.Valid;
                    break;
                case ErrorReason.SyntaxError:
                    this.Valid = TokenProperty.Error;
                    this.OperandProperty = this.Valid;
                    recheckError.ErrorToken.TokenProp = this.Valid;
                    break;
                case ErrorReason.UnexpectedInputEnd:
                case ErrorReason.UnexpectedDeleted:
                    this.Valid = TokenProperty.Error;
                    break;
                case ErrorReason.InvalidLabelTarget:
                    recheckError.ErrorToken.TokenProp = TokenProperty.NoWorkflow;
                    this.Valid = TokenProperty.NoWorkflow;
                    break;
                case ErrorReason.InvalidLabelJump:
                    this.OperandProperty = TokenProperty.NoWorkflow;
                    recheckError.ErrorToken.TokenProp = this.OperandProperty;
                    this.Valid = this.OperandProperty;
                    break;
            }
        }


        /// <summary>
        /// GetIdentInformationOperand
        /// </summary>
        /// <param name="info"></param>
        private void GetIdentInformationOperand(TokenBase info)
        {
            // Only tokens with inner elements carry ident information; the first inner element
            // becomes the operand's ident info and the comments inside it are collected and
            // numbered.
            if (info.InnerElements == null)    // determine whether minimal
            {
                return;
            }
            TokenBase[] tokenBaseArray = info.InnerElements;
            if (tokenBaseArray != null)
            {
                this.OperandIdentInfo = tokenBaseArray[0];
                this.AddIdentInformationComments(this.OperandIdentInfo);
            }
        }

        /// <summary>
        /// GetIdentInformationIDB
        /// </summary>
        /// <param name="info"></param>
        private void GetIdentInformationIDB(TokenBase info)
        {
            // Same as for operands: the first inner element becomes the instance block's ident
            // info and its comments are collected.
            if (info.InnerElements == null)    // determine whether minimal
            {
                return;
            }
            TokenBase[] tokenBaseArray = info.InnerElements;
            if (tokenBaseArray != null)
            {
                this.IDBIdentInfo = tokenBaseArray[0];
                this.AddIdentInformationComments(this.IDBIdentInfo);
            }
        }

        /// <summary>
        /// MakeCallInfo
        /// </summary>
        /// <param name="callInfoToken"></param>
        /// <returns></returns>
        private bool MakeCallInfo(TokenList callInfoToken, Mnemonic mnemonic)
        {
            // Only a call with a callee, or a JumpIf or JumpNotIf whose call info starts with a
            // token with RefNumber 0, needs a call info; every other statement returns true at
            // once. On failure, call info whose block interface info has an unresolvable type
            // operand is deleted from the location and removed, and a Success statement becomes
            // NotSuccess. The call info tokens are then appended to TokenInfos again.
            bool retVal = false;
            if ((this.Operation == AwlOperator.MethodCall && this.Operands[0] != null) ||
                ((this.Operation == AwlOperator.JumpNotIf || this.Operation == AwlOperator.JumpIf) && callInfoToken != null && callInfoToken[0].RefNumber == 0))
            {
                // parse callinfo from user tokens
                if (this.CreateCallInfo(callInfoToken, mnemonic))
                {
                    retVal = true;
                }
                // remove callinfo if it has no interface info
                if (!retVal && callInfoToken != null && callInfoToken.Count > 0)
                {
                    // The lookup uses the first token of the list after CreateCallInfo has worked
                    // on it.
                    IBlockInterfaceInfo blockInterfaceInfo = this.IdentManager.Get(callInfoToken[0].RefNumber) as IBlockInterfaceInfo;
                    if (blockInterfaceInfo != null)
                    {
                        IIdent paramType = this.IdentManager.Get(blockInterfaceInfo.TypeOperandRefId);

                        if (paramType == null)
                        {
                            ((IIdent)blockInterfaceInfo).DeleteLocation(this.CompileUnit.RefID, callInfoToken[0].UId);

                            this.RemoveCallInfo(callInfoToken, false);
                        }
                    }
                }
                if (!retVal && this.Valid == TokenProperty.Success)
                {
                    this.Valid = TokenProperty.NotSuccess;
                }
                if (callInfoToken != null)
                {
                    // Appending puts the call info tokens back at the end of the statement's token
                    // list after parsing.
                    this.TokenInfos.AddRange(callInfoToken);
                }
                return retVal;
            }

            return true;
        }

        /// <summary>
        /// HandleSpecialCallInfo
        /// </summary>
        /// <param name="callInfoToken"></param>
        /// <param name="callInfo"></param>
        /// <returns></returns>
        private bool HandleSpecialCallInfo(TokenBase callInfoToken, ICallInfoInternal callInfo)
        {
            // Only jumps keep a call info built from a location with RefNumber 0: for them it is
            // marked special and its parameters are read from the token; for other operations the
            // token's items are deleted. The method returns true in both cases.
            if (this.Operation != AwlOperator.JumpNotIf && this.Operation != AwlOperator.JumpIf)
            {
                // only jumps need a special call info
                callInfoToken.DeleteItems(this.IdentManager, this.CompileUnit);
                callInfo = null;
            }
            else
            {
                // jump: set special call info
                callInfo.IsSpecialCallInfo = true;
                callInfo.SetParameters(callInfoToken, this.UIdProvider, this.Parser);
            }

            return true;
        }

        /// <summary>
        /// CreateNewCallInfo
        /// </summary>
        /// <param name="callInfo"></param>
        /// <param name="mnemonic"></param>
        /// <returns></returns>
        private bool CreateNewCallInfo(ref ICallInfoInternal callInfo, Mnemonic mnemonic)
        {
            // method call without call info: use default values
            if (this.LogOnlyError)
            {
                // When only errors are logged, a call without call info is logged and fails, so
                // the statement is marked invalid.
                this.LogError(this.UId, BlockLogicError.stxKap8StructuredJumpError, this.m_ErrorLogger);
                callInfo = null;
                return false;
            }

            // One new UId is used for both the generic interface and the block interface info,
            // followed by template parameters, defaults and predefined assignments in a fixed
            // order.
            int uid = this.UIdProvider.GetUId();
            callInfo.SetGenericInterface(this.Operands, uid);
            callInfo.SetTemplateParametersForCodeBlock(this.m_CodeBlockName);
            callInfo.SetDefaultTemplateParameters();
            callInfo.SetBlockInterfaceInfo(this.Operands, uid, false, null);
            callInfo.HandlePredefinedAssignment(mnemonic);
            return true;
        }

        /// <summary>
        /// AdaptCallInfo
        /// </summary>
        /// <param name="callInfoToken"></param>
        /// <param name="callInfo"></param>
        /// <param name="iIdent"></param>
        private void AdaptCallInfo(TokenBase callInfoToken, ref ICallInfoInternal callInfo, IIdent iIdent)
        {
            // On complete change of callee -> adapt call info only if ...
            if (callInfo.GenericInterface == null
                && callInfo.BlockInterfaceInfo == null
                && iIdent is IBlockInterfaceInfo)
            {
                callInfo.BlockInterfaceInfo = iIdent as IBlockInterfaceInfo;
            }
            else
            {
                ISettingsService settingsService = ((ITargetInfoProvider)this.CompileUnit.Parent).PLC.Services.Settings;
                int actualParamNum = callInfo.ParaNum;
                bool deleteActualParameters = settingsService.GetValue<bool>("Simatic/Lang/Frame/Compile/DeleteActualParameterOnAdaption");

                if (!deleteActualParameters && callInfo.BlockInterfaceInfo == null && callInfo.GenericInterface == null &&
                    iIdent is IInstruction)
                {
                    callInfo.GenericInterface = (IInstruction)iIdent;
                    return;
                }

                // For a generic interface the number of expanded library parameters, when present,
                // replaces ParaNum as the count of parameters to keep.
                if (callInfo.GenericInterface != null && callInfo.LibraryParameterExpanded != null)
                    actualParamNum = callInfo.LibraryParameterExpanded.Length;

                // Example: with 3 parameters to keep and 5 CallParameter elements, the 4th and 5th
                // are deleted; with the setting on, the locations of the first three are deleted
                // too.
                this.RemoveOldCallInfoParameters(callInfoToken, actualParamNum, deleteActualParameters); // remove additional parameters
                CrossRefLocation xrefLocation = Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.CallInfo.GetXRefLocation(callInfo.UId, this.CompileUnit.RefID);
                this.IdentManager.DeleteLocation(xrefLocation, iIdent.RefId);
            }
        }

        private bool CreateFromUserTokens(TokenList callInfoTokens, ref ICallInfoInternal callInfo)
        {
            // Builds call info from user-typed tokens: template values written between braces are
            // read first, then code block name, defaults and checked template parameters, then the
            // block interface. Parameters are parsed from the tokens only when an interface was
            // found; otherwise the result stays true. When only errors are logged the statement is
            // logged as an error and false is returned.
            bool retVal = true;
            // user input found => create call info from user input
            if (this.LogOnlyError)
            {
                this.LogError(this.UId, BlockLogicError.stxKap8StructuredJumpError, this.m_ErrorLogger);
                callInfo = null;
                retVal = false; //// false, damit das Statement auch als invalid markiert wird.
            }
            else
            {
                int uid = this.UIdProvider.GetUId();
                callInfo.SetGenericInterface(this.Operands, uid);
                SetTemplateParameterFromUserTokens(callInfoTokens, callInfo);
                callInfo.SetTemplateParametersForCodeBlock(this.m_CodeBlockName);
                callInfo.SetDefaultTemplateParameters();
                callInfo.SetTemplateParameterWithCheckParameterType();
                callInfo.SetBlockInterfaceInfo(this.Operands, uid, false, null);
                if (callInfo.BlockInterfaceInfo != null || callInfo.GenericInterface != null)
                {
                    retVal = callInfo.CreateFromUserTokens(callInfoTokens, this.Parser);
                }
            }
            return retVal;
        }

        private static void SetTemplateParameterFromUserTokens(TokenList callInfoTokens, ICallInfoInternal callInfo)
        {
            // Reads template values written as "{ name := value ; ... }" before the parameters;
            // only a generic interface has template parameters, and tokens not starting with a "{"
            // separator, or with no closing "}", are left untouched.
            IInstruction instruction = callInfo.GenericInterface;
            if (instruction == null)
            {
                return;
            }

            if (callInfoTokens.Count < 1 || callInfoTokens[0].Type != TokenType.Separator || callInfoTokens[0].Value.ToUpperInvariant() != "{")
            {

                return;
            }

            int indexEndCurle = -1;
            for (int i = 0; i < callInfoTokens.Count; i++)
            {
                if (callInfoTokens[i].Type == TokenType.Separator && callInfoTokens[i].Value.ToUpperInvariant() == "}")
                {
                    indexEndCurle = i;
                    break;
                }
            }
            if (indexEndCurle == -1)
            {
                return;
            }

            // The tokens from "{" to "}" are copied, and the tokens up to the closing brace are
            // removed from callInfoTokens, so only the parameter part remains there.
            TokenList templateValues = new TokenList();
            for (int i = 0; i <= indexEndCurle; i++)
            {
                templateValues.AddToken(callInfoTokens[i]);
            }
            callInfoTokens.RemoveUpTo(indexEndCurle, true);

            foreach (TemplateParameter tP in instruction.TemplateParameterInfo)
            {
                if (tP.Type == TemplateType.ParameterType || tP.Type == TemplateType.OperationType)
                {
                    // Entries are read in groups of four starting at index 1: name, ":=", value
                    // and separator. Example: "{ T := 'Int' ; }" gives name "T" at index 1 and
                    // value "'Int'" at index 3.
                    for (int i = 1; i < templateValues.Count; i += 4)
                    {
                        if (templateValues[i].Value.ToUpperInvariant() == tP.Name.ToUpperInvariant())
                        {
                            if (templateValues[i + 1] != null &&
                                templateValues[i + 1].Type == TokenType.Separator &&
                                templateValues[i + 1].Value == ":=" &&
                                templateValues[i + 2] != null)
                            {
                                if (tP.Type == TemplateType.ParameterType)
                                {
                                    // A type value must equal a library type name in single
                                    // quotes, compared in upper case, and types of class UNKNOWN
                                    // are skipped; the first match is stored.
                                    IList<ISplSwType> types = instruction.LibraryElementServices.GetTemplateParameterTypes(tP.Name, "Siemens.Simatic.IECPL");
                                    foreach (ISplSwType type in types)
                                    {
                                        if ("'" + type.Name.ToUpperInvariant() + "'" == templateValues[i + 2].Value.ToUpperInvariant())
                                        {
                                            if (type.TypeClass != TypeClass.UNKNOWN)
                                            {
                                                callInfo.TemplateType[tP.Name] = type;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (tP.Type == TemplateType.OperationType)
                                {
                                    // Quotes in an operation value are replaced by spaces and the
                                    // result is trimmed, so "'+'" is stored as "+".
                                    string value = templateValues[i + 2].Value.Replace("'", " ").Trim();
                                    callInfo.TemplateOperation[tP.Name] = value;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SetTemplateParameters
        /// </summary>
        /// <param name="callInfoToken"></param>
        /// <param name="callInfo"></param>
        private void SetTemplateParameters(TokenBase callInfoToken, ICallInfoInternal callInfo)
        {
            // Only a call info with a generic interface takes template values from the token's
            // inner elements: type, cardinality, compiler and operation entries are copied, and
            // SetDefaultTemplateParameters runs afterwards.
            if (callInfo.GenericInterface != null)
            {
                // generic interface: take template parameter
                if (callInfoToken.InnerElements != null)
                {
                    foreach (TokenBase ibs in callInfoToken.InnerElements)
                    {
                        if (ibs.Type == TokenType.TemplateParameterType)
                        {
                            callInfo.TemplateType[ibs.TemplateTypeName] = ibs.TemplateTypeValue;
                        }
                        else if (ibs.Type == TokenType.TemplateParameterCardinality)
                        {
                            callInfo.TemplateCardinality[ibs.TemplateCardinalityName] = (int)ibs.TemplateCardinalityValue;
                        }
                        else if (ibs.Type == TokenType.TemplateParameterCompiler)
                        {
                            callInfo.TemplateCompiler = ibs.TemplateCompiler;
                        }
                        else if (ibs.Type == TokenType.TemplateParameterOperation)
                        {
                            callInfo.TemplateOperation[ibs.TemplateOperationName] = ibs.TemplateOperationValue;
                        }
                    }
                }

                callInfo.SetDefaultTemplateParameters();
            }
        }


        /// <summary>
        /// CreateCallInfo
        /// </summary>
        /// <param name="callInfoTokens"></param>
        /// <returns></returns>
        private bool CreateCallInfo(TokenList callInfoTokens, Mnemonic mnemonic)
        {
            // Builds the call info for the callee in Operands[0] by one of three routes: from a
            // location token first in the list, from raw user tokens, or from defaults when there
            // are no tokens. The instance block is Operands[1] or, without one, the callee itself.
            // Parameters are checked only on the regular paths, and the result is true only if the
            // call info exists, its Valid has the Success flag and no step failed.
            bool retVal = true;
            bool tokensPopped = false;
            // Operands[0] must be set here; MakeCallInfo calls this for a call with a callee and
            // for jumps.
            ICallInfoInternal callInfo = new CallInfo(this.CompileUnit, this.Operands[0].Operand.Name, null, this.Operands[0].Operand, this.IsCompile);

            callInfo.ParameterCheck = new AWLCheck(this.SyntaxCheck);
            callInfo.LogOnlyError = this.LogOnlyError;

            if (this.Operands[1] != null)
            {
                callInfo.IDB = this.Operands[1].Operand;
                callInfo.IDB_UId = this.Operands[1].UId;
            }
            else if (this.Operands[0] != null)
            {
                callInfo.IDB = this.Operands[0].Operand;
                callInfo.IDB_UId = this.Operands[0].UId;
            }
            callInfo.UidProvider = this.UIdProvider;
            // The error logger is given to the call info only when a parser is present.
            if (this.Parser != null)
            {
                callInfo.ErrorObject = this.m_ErrorLogger;
            }

            // user call info available?
            if (callInfoTokens != null)
            {
                TokenBase callInfoLocation = null;
                if (callInfoTokens[0].TokenNodeType == XmlTokenNodeType.UserToken)
                {
                    // remove call info location information from call info token list
                    callInfoLocation = callInfoTokens[0];
                    callInfoTokens.RemoveCurrent();
                }

                if (callInfoLocation != null)
                {
                    // A location token without RefNumber takes the negative RefId of a temporary
                    // built-in ident in Operands[0], so it is resolved as that ident below.
                    if (callInfoLocation.RefNumber == 0
                        && this.Operands[0] != null
                        && this.Operands[0].Operand.RefId < 0) // Only for pre-constructed temp idents (INC, DEC, SET, CLR)
                    {
                        callInfoLocation.RefNumber = this.Operands[0].Operand.RefId;
                    }
                    callInfo.UId = callInfoLocation.UId;
                    // Still no RefNumber means no ident exists: for jumps the call info is kept as
                    // special call info, for other operations it is dropped, and parameter
                    // checking is skipped.
                    if (callInfoLocation.RefNumber == 0)
                    {
                        // a built-in method, FC or library user defined call => no ident in identmanager
                        retVal = this.HandleSpecialCallInfo(callInfoLocation, callInfo);
                        if (this.Operation != AwlOperator.JumpNotIf && this.Operation != AwlOperator.JumpIf)
                        {
                            callInfo = null;
                        }
                        tokensPopped = true;
                    }
                    else
                    {
                        // existing ident => fill additional data into call info
                        IIdent iIdent = this.IdentManager.Get(callInfoLocation.RefNumber);
                        // An instruction callee becomes the generic interface; its multi-instance
                        // data type reference is removed and template values are taken from the
                        // operands.
                        if (iIdent is IInstruction)
                        {
                            callInfo.GenericInterface = (IInstruction)iIdent;
                            this.RemoveDataTypeReferenceFromMultiInstance(callInfo.GenericInterface);
                            callInfo.SetTemplateValuesOperands(this.Operands);
                        }
                        // When only errors are logged, or the ident is fail-safe, the stored block
                        // interface info is used as is; with a type operand id of 0 and full
                        // checking, the block interface is rebuilt and the call info adapted
                        // before the parameter change is applied.
                        if (this.LogOnlyError || (iIdent != null && iIdent.FailSafe))
                        {
                            //// no generic interface: block interface info => call info available at checker
                            if (iIdent is IBlockInterfaceInfo)
                            {
                                callInfo.BlockInterfaceInfo = (IBlockInterfaceInfo)iIdent;
                                if (!this.LogOnlyError && callInfo.BlockInterfaceInfo.TypeOperandRefId == 0)
                                {
                                    callInfo.SetBlockInterfaceInfo(this.Operands, callInfoLocation.UId, false, iIdent);
                                    this.AdaptCallInfo(callInfoLocation, ref callInfo, iIdent);
                                }
                                callInfo.BlockInterface_ParameterChanged(iIdent, callInfo.BlockInterfaceInfo);
                            }
                            //// set template parameters
                            this.SetTemplateParameters(callInfoLocation, callInfo);
                        }
                        else
                        {
                            // Otherwise the interfaces are derived from the operands. If the
                            // result differs from the ident the location points to, the callee was
                            // changed and AdaptCallInfo removes the parameters that no longer fit.
                            callInfo.SetGenericInterface(this.Operands, callInfoLocation.UId);
                            if (callInfo.GenericInterface != null)
                            {
                                this.SetTemplateParameters(callInfoLocation, callInfo);
                                callInfo.HasEN = callInfo.GenericInterface.LibraryElementServices.EnEno;
                                callInfo.HasENO = callInfo.GenericInterface.LibraryElementServices.EnEno;
                            }
                            else
                            {
                                callInfo.SetBlockInterfaceInfo(this.Operands, callInfoLocation.UId, false, iIdent); // no error force, no default ident
                            }

                            if ((iIdent is IBlockInterfaceInfo && callInfo.BlockInterfaceInfo != iIdent)
                                || (iIdent is IInstruction && callInfo.GenericInterface != iIdent))
                            {
                                // new callee assign => adapt call info => remove additional call parameters
                                this.AdaptCallInfo(callInfoLocation, ref callInfo, iIdent);
                            }
                        }

                        // fill parameters
                        if (callInfo.BlockInterfaceInfo != null || callInfo.GenericInterface != null)
                        {
                            callInfo.SetParameters(callInfoLocation, this.UIdProvider, this.Parser);
                        }
                        else
                        {
                            retVal = false; //// false, damit das Statement auch als invalid markiert wird.
                        }
                    }
                }
                else
                {
                    retVal = this.CreateFromUserTokens(callInfoTokens, ref callInfo);
                }
            }
            else
            {
                retVal = this.CreateNewCallInfo(ref callInfo, mnemonic);
            }

            // Update Template cardinality
            if (callInfo != null)
            {
                callInfo.UpdateTemplateCardinality();
            }

            // Check parameters on retval == true only.
            if (retVal && !tokensPopped && callInfo != null && callInfo.Valid == TokenProperty.Success)
            {
                retVal = callInfo.CheckParameters();
            }

            this.CallInfo = callInfo;
            if (callInfo == null)
            {
                return false;
            }

            // Valid is treated as flags: only the Success bit has to be set for the call info to
            // count as valid.
            return ((this.CallInfo.Valid & TokenProperty.Success) == TokenProperty.Success) && retVal;
        }

        private void RemoveDataTypeReferenceFromMultiInstance(IInstruction instruction)
        {
            // For a callee that is an interface access with a data type reference, each of the
            // callee's locations is deleted from that reference, and the reference is then
            // cleared. The loop runs over a copy of the location list, so it does not depend on
            // the live collection. Nothing happens when only errors are logged or no instruction
            // is given.
            if (this.LogOnlyError || instruction == null)
            {
                return;
            }
            IInterfaceAccess interfaceAccess = this.Operands[0].Operand as IInterfaceAccess;
            if (interfaceAccess == null || interfaceAccess.DataTypeReference == null)
            {
                return;
            }
            List<CrossRefLocation> copyOfLocations =
                        new List<CrossRefLocation>(interfaceAccess.Locations);
            foreach (CrossRefLocation location in copyOfLocations)
            {
                interfaceAccess.DataTypeReference.DeleteLocation(location.NetId, location.UId);
            }
            interfaceAccess.DataTypeReference = null;
        }

        /// <summary>
        /// AdaptInstructionVersion
        /// </summary>
        /// <param name="callInfo"></param>
        /// <returns></returns>
        internal bool AdaptInstructionVersion(ICallInfoInternal callInfo)
        {
            // Replaces the call info's generic interface with the instruction version copied from
            // the PLC library. The call info's location is moved to a temporary UId while the new
            // instruction ident is created; template values and compiler selector of the old usage
            // are carried over. On every failure the temporary location is deleted where it exists
            // and the old UId restored before false is returned; on success the old interface's
            // location is deleted and true is returned.
            if (callInfo == null)
            {
                return false;
            }
            IIdent oldGenericInterface = callInfo.GenericInterface;
            int oldCallInfoUid = callInfo.UId;
            CrossRefLocation? oldCallInfoLocation = IdentInfo.GetXRefLocationFromIdent(oldGenericInterface, this.CompileUnit.RefID, callInfo.UId);
            // Without an existing cross-reference location for the call info nothing can be
            // adapted.
            if (!oldCallInfoLocation.HasValue)
            {
                return false;
            }
            // temporary adaption of location data because there is no general lookup mechanism in place to get some plib info without location
            CrossRefLocation oldLocation = oldCallInfoLocation.Value;
            CrossRefLocation temporaryLocation = new CrossRefLocation(oldLocation.AccessKind, oldLocation.LineNo, oldLocation.Name, oldLocation.NetId, oldLocation.OperationId, callInfo.UidProvider.GetUId(), oldLocation.Hidden);
            callInfo.UId = temporaryLocation.UId;

            IBlock parentBlock = callInfo.CompileUnit.Parent;
            bool isInTypeInstance = parentBlock != null && ((IIECPLObject)parentBlock).IsLockedInstanceOfLibraryUserType;

            IInstruction instruction = null;

            VelvoTroLibTargetAccess plibAccess = ((ITargetInfoProvider)parentBlock).PLC.PlcLibrary;
            VelvoTroLibInstruction plcLibInstruction = plibAccess.CopyToPlc(callInfo.GenericInterface.VersionId, (LookupContext)LookupOption.KnowhowProtectIgnore) as VelvoTroLibInstruction;
            if (plcLibInstruction != null)
            {
                instruction = this.IdentManager.IdentFactory.CreateInstruction(temporaryLocation, plcLibInstruction);
            }
            // Adaption stops when no instruction was created, when the result is the same ident as
            // before, or when its ident state reports a table write failure.
            if (instruction == null || instruction.RefId == callInfo.GenericInterface.RefId ||
                instruction.IdentState == IdentStates.LargeTableWriteFailure)
            {
                // template or type retrieval failed
                if (instruction != null)
                {
                    instruction.DeleteLocation(this.CompileUnit.RefID, temporaryLocation.UId);
                }
                callInfo.UId = oldCallInfoUid;
                return false;
            }

            IInstructionUsage usage = callInfo.GenericInterface.GetInstructionUsageForLocation(this.CompileUnit.RefID, oldCallInfoUid);
            IList<TemplateValue> oldTemplateValue = (null != usage) ? usage.TemplateValueHandler.GetTemplateValues() : null;
            string oldTemplateCompiler = (null != usage) ? usage.PrivateCompilerSelector.GetPrivateCompilerSelector() : null;

            // call templates etc. before adaption
            InstructionExtension.SetTemplateValueCompilerSelectorAndImplementation(instruction, this.CompileUnit.RefID, callInfo.UId, oldTemplateValue, oldTemplateCompiler, true, false); // exchange of instruction: (re-)check template value if necessary

            // Inside a locked library type instance, every type template parameter of the new
            // instruction must have a valid value among the old ones.
            if (isInTypeInstance && !CheckTemplateValues(instruction, oldTemplateValue))
            {
                instruction.DeleteLocation(this.CompileUnit.RefID, callInfo.UId);
                callInfo.UId = oldCallInfoUid;
                return false;
            }

            // exchange of an instruction => adaption process may fail
            if (!callInfo.AdaptInstructionVersion(instruction, isInTypeInstance))
            {
                instruction.DeleteLocation(this.CompileUnit.RefID, callInfo.UId);
                callInfo.UId = oldCallInfoUid;
                return false;
            }

            // When the callee operand itself is the old instruction, its location in this net is
            // moved to the new instruction with the template values of the new usage, and the
            // operand is switched over, so operand and call info refer to the same ident.
            if (this.Operands[0].Operand is IInstruction)
            {
                // Fix reference in list of operands.
                IInstructionUsage usageLocal = instruction.GetInstructionUsageForLocation(this.CompileUnit.RefID, callInfo.UId);
                IList<TemplateValue> oldTemplateValue2 = usageLocal.TemplateValueHandler.GetTemplateValues();
                foreach (CrossRefLocation location in oldGenericInterface.Locations)
                {
                    if (this.Operands[0].UId == location.UId && this.CompileUnit.RefID == location.NetId)
                    {
                        CrossRefLocation oldLocation2 = location;
                        this.Operands[0].Operand.DeleteLocation(this.CompileUnit.RefID, this.Operands[0].UId);

                        instruction.AddLocation(oldLocation2);
                        InstructionExtension.SetTemplateValueCompilerSelectorAndImplementation(instruction, this.CompileUnit.RefID, this.Operands[0].UId, oldTemplateValue2, callInfo.TemplateCompiler, true, false);
                        this.Operands[0].Operand = instruction;
                        break;
                    }
                }
            }

            oldGenericInterface.DeleteLocation(this.CompileUnit.RefID, oldCallInfoUid);
            return true;
        }

        /// <summary>
        /// Check that the templateValues of the callinfo are taken into account.
        /// </summary>
        /// <param name="instruction"></param>
        /// <param name="templateValue"></param>
        /// <returns></returns>
        private static bool CheckTemplateValues(IInstruction instruction, IList<TemplateValue> templateValue)
        {
            // Accepts the values only if, for every template parameter of type ParameterType, a
            // value with the same type and name exists, is not UNKNOWN, and equals exactly one of
            // the library's allowed type names; the comparison is case-sensitive and other
            // template kinds are ignored.
            foreach (TemplateParameter tP in instruction.TemplateParameterInfo)
            {
                if (tP.Type == TemplateType.ParameterType)
                {
                    TemplateValue tValue = templateValue.FirstOrDefault(x => x.Type == tP.Type && x.Name == tP.Name);
                    if (tValue == null || tValue.Name == null || tValue.Value == TypeClass.UNKNOWN.ToString())
                        return false;
                    IList<ISplSwType> types = instruction.LibraryElementServices.GetTemplateParameterTypes(tP.Name, "Siemens.Simatic.IECPL");
                    bool valid = false;
                    foreach (ISplSwType type in types)
                    {
                        if (type.Name == tValue.Value)
                        {
                            valid = true;
                            break;
                        }
                    }
                    if (!valid)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// RemoveCallInfo
        /// </summary>
        /// <param name="tokenInfos"></param>
        /// <param name="onlyCurrentToken"></param>
        /// <returns></returns>
        private bool RemoveCallInfo(TokenList tokenInfos, bool onlyCurrentToken)
        {
            // Removes call info tokens from the cursor position to the end and deletes the items
            // they reference; the cursor is then put back where it was. Returns false without
            // changing anything when there is no UId provider or only errors are logged, and true
            // otherwise; with onlyCurrentToken only one step of the scan is made.
            if (this.UIdProvider == null || this.LogOnlyError)
            {
                return false;
            }

            int actPos = tokenInfos.CurrentIndex;

            while (!tokenInfos.EOF)
            {
                // The pattern "(" followed by a user token with a RefNumber is removed as a whole:
                // the item, the token after it, and then the "(" reached by rewinding; continue
                // re-examines the token that is now current.
                if (tokenInfos.Current.Value == "(")
                {
                    tokenInfos.Next();
                    if (!tokenInfos.EOF && tokenInfos.Current.TokenNodeType == XmlTokenNodeType.UserToken && tokenInfos.Current.RefNumber != 0)
                    {
                        tokenInfos.Current.DeleteItems(this.IdentManager, this.CompileUnit);
                        tokenInfos.RemoveCurrent(); // item
                        tokenInfos.RemoveCurrent(); // ;
                        tokenInfos.Rewind();
                        tokenInfos.RemoveCurrent(); // (
                        continue;
                    }
                }
                else
                {
                    // A user token with RefNumber 0 is kept for JumpIf and JumpNotIf, because that
                    // is the jump's call info; any other user token with a RefNumber, and any user
                    // token for other operations, is removed.
                    bool validJumpOperand = this.Operation == AwlOperator.JumpNotIf || this.Operation == AwlOperator.JumpIf;
                    if (tokenInfos.Current.TokenNodeType == XmlTokenNodeType.UserToken
                        && (tokenInfos.Current.RefNumber != 0 || !validJumpOperand))
                    {
                        if (this.Operands != null && this.Operands.Length > 0 && this.Operands[0] != null)
                        {
                            // Before removal the callee is detached from the call info: for an
                            // interface access the FB's location at the callee is deleted and the
                            // data type reference cleared; for other callees the location's access
                            // kind is set to Call.
                            IInterfaceAccess interfaceAccess = this.Operands[0].Operand as IInterfaceAccess;
                            if (null != interfaceAccess)
                            {
                                IBlockInterfaceInfo bii = this.IdentManager.Get(tokenInfos.Current.RefNumber) as IBlockInterfaceInfo;
                                if (bii != null && bii.TypeOperandRefId != 0)
                                {
                                    IFBBlock fbB = this.IdentManager.Get(bii.TypeOperandRefId) as IFBBlock;
                                    if (fbB != null)
                                    {
                                        ((IIdent)fbB).DeleteLocation(this.CompileUnit.RefID, this.Operands[0].UId);
                                    }
                                }
                                interfaceAccess.DataTypeReference = null;
                            }
                            else
                            {
                                CrossRefLocation newLocation;
                                if (IdentInfo.TryGetXRefLocationFromIdent(this.Operands[0].Operand, this.CompileUnit.RefID, this.Operands[0].UId, out newLocation))
                                {
                                    newLocation.AccessKind = CrossRefAccessKind.Call;
                                    this.Operands[0].Operand.UpdateLocation(newLocation);
                                }
                            }
                        }
                        // remove xml callinfo from tokenlist.
                        tokenInfos.Current.DeleteItems(this.IdentManager, this.CompileUnit);
                        // RemoveCurrent leaves the cursor on the following token, so no Next is
                        // needed.
                        tokenInfos.RemoveCurrent(); // No Next()
                    }
                    else
                    {
                        tokenInfos.Next();
                    }
                }

                if (onlyCurrentToken)
                {
                    break;
                }
            }

            tokenInfos.SetToToken(actPos);

            return true;
        }

        /// <summary>
        /// RemoveOldCallInfoParameters
        /// </summary>
        /// <param name="tokenInfo"></param>
        /// <param name="newParaNum"></param>
        /// <param name="deleteActPara"></param>
        private void RemoveOldCallInfoParameters(TokenBase tokenInfo, int newParaNum, bool deleteActPara)
        {
            // Counts CallParameter elements in order: those beyond newParaNum have their items
            // deleted, and with deleteActPara the ones kept have the locations of their
            // LocationInfo elements deleted from the ident manager. Nothing happens for a token
            // without inner elements.
            if (tokenInfo == null || tokenInfo.InnerElements == null)
            {
                return;
            }
            // One location value is reused; NetId and UId are set before each deletion.
            CrossRefLocation location = new CrossRefLocation();
            int paraNum = 0;

            foreach (TokenBase token in tokenInfo.InnerElements)
            {
                if (token.TokenNodeType == XmlTokenNodeType.CallParameter)
                {
                    paraNum++;
                    if (paraNum > newParaNum)
                    {
                        token.DeleteItems(this.IdentManager, this.CompileUnit);
                    }
                    else if (deleteActPara)
                    {
                        if (token.InnerElements != null)
                        {
                            foreach (TokenBase innerElem in token.InnerElements)
                            {
                                if (innerElem.TokenNodeType == XmlTokenNodeType.LocationInfo)
                                {
                                    location.NetId = this.CompileUnit.RefID;
                                    location.UId = innerElem.UId;
                                    this.IdentManager.DeleteLocation(location, innerElem.RefNumber);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// HandleUserTokens
        /// </summary>
        /// <param name="tokenInfos"></param>
        private void HandleUserTokens(TokenList tokenInfos)
        {
            // Marks every non-comment token from the cursor to the end as Error and gives each
            // token, comments included, a token number; comments also get their position.
            // Resolvable LocationInfo tokens get their location reset to an undefined access kind
            // unless only errors are logged. The cursor is put back to the start at the end.
            while (!tokenInfos.End)
            {
                if (tokenInfos.Current.IsComment()) // Skip comments
                {
                    if (tokenInfos.Current is CommentItem)
                    {
                        ((CommentItem)tokenInfos.Current).CommentPosition = this.CurrentTokenNumber;
                    }
                    this.CurrentTokenNumber++;
                    tokenInfos.Next();
                    continue;
                }

                tokenInfos.Current.TokenProp = TokenProperty.Error;
                if (this.LogOnlyError == false && tokenInfos.Current.TokenNodeType == XmlTokenNodeType.LocationInfo && tokenInfos.Current.RefNumber != 0)
                {
                    IIdent updatedIdent = this.IdentManager.Get(tokenInfos.Current.RefNumber);
                    if (updatedIdent != null)
                    {
                        this.IdentManager.UpdateLocation(OperandGenerator.GetOperandXRefLocation(AwlOperator.NoOperator, CrossRefAccessKind.Undefined, this.NetID, tokenInfos.Current.UId), updatedIdent.RefId);
                    }
                }
                this.CurrentTokenNumber++;
                tokenInfos.Next();
            }

            tokenInfos.Reset();
        }

        /// <summary>
        /// AddNumBLsCRs
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="info"></param>
        private void AddNumBLsCRs(NumBlCrIndex pos, TokenBase info)
        {
            // Copies the token's blank and line-break counts into the slot for that statement
            // part; a later call for the same slot overwrites the earlier values.
            this.NumBLs[(int)pos] = info.NumBLs;
            this.NumCRs[(int)pos] = info.NumCRs;
        }
    }
}
