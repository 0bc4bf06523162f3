/*
 * Renders one STL statement as source text and holds the helpers it uses to write comments, idents
 * and statement properties. BuildSyntacticalStatementLine emits the label, operation, condition,
 * range and width prefix, indirect-access brackets, operands, call data and user tokens in a fixed
 * order, then WriteSemicolon closes the last line. Stored comments are keyed by token position in
 * m_Comments. Each emitted token increments CurrentTokenNumber, and each WriteComments call
 * flushes the block comments from m_NextCommentNumber up to that counter, so the comments come
 * back between the tokens they followed. XmlWriter overloads of the comment and ident writers
 * follow the same counting for XML output, and CreateSpecialIndirectIdent builds the extra ident
 * used for cross references of indirect accesses.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
    public partial class AwlStatement : Siemens.Welrator.PlcLanguages.BlockLogic.IAwlStatement, Siemens.Welrator.PlcLanguages.BlockLogic.IStatement, Siemens.Welrator.PlcLanguages.BlockLogic.IBaseStatement, Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface.VelvoTroMigrationStlStatement, Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface.IEOMSTLStatement, IAwlStatementInternal, Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInfoSTLStatement
    {
        /// <summary>
        /// Appends the statement text to builder and returns true once it is appended; a null
        /// builder throws ArgumentNullException. Each token goes through WriteString with a NumBl
        /// slot, then ++CurrentTokenNumber, then usually a WriteComments call, so the token counter
        /// and the comment positions advance together.
        /// </summary>
        bool BuildSyntacticalStatementLine(System.Text.StringBuilder builder, Siemens.Welrator.Lang.FLDiagram.DOL.CreateLabelNameForTempLabel tempLabelNameProvider, bool absoluteTags, Siemens.Automation.DomainModel.Mnemonic mnemonic)
        {
            if (builder == null)
                throw new System.ArgumentNullException("builder");
            // The text is collected separately so that WriteSemicolon searches only this
            // statement's last line and can insert before a trailing comment without touching text
            // already in builder.
            System.Text.StringBuilder statementBuilder = new System.Text.StringBuilder();
            // Both counters restart at 1 on every build, so repeated calls emit the same comments
            // at the same places. The following WriteComments flushes the comments stored at
            // position 1, ahead of any label.
            m_NextCommentNumber = CurrentTokenNumber = 1;
            WriteComments(statementBuilder);
            if (m_LabelOp != null)
            {
                string labelName;
                // A negative RefId marks a temporary label without a stored name, so its name
                // comes from tempLabelNameProvider; otherwise the operand's own display text is
                // used.
                if (m_LabelOp.Operand.RefId < 0)
                {
                    int uId;
                    // The uId returned by the provider is not used here; the cast goes through
                    // object to reach ILabel.
                    labelName = tempLabelNameProvider.GetLabelForIdent((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel)(object)m_LabelOp.Operand, out uId);
                }
                else
                {
                    labelName = m_LabelOp.Operand.Display();
                }
                // The label name and its colon are counted as two tokens, so comments stored
                // between the name and ':' and after ':' are flushed at their own positions.
                WriteString(NumBl.Label, labelName, statementBuilder);
                ++CurrentTokenNumber;
                WriteComments(statementBuilder);
                statementBuilder.Append(":");
                ++CurrentTokenNumber;
                WriteComments(statementBuilder);
            }
            // Statements without a real operator (value 0, comment or empty line) take their text
            // from OperationToken, not from the operator table. When OperationToken is null,
            // nothing is written and the counter does not move.
            if (m_Operation == 0 || m_Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.COMMENT || (m_Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.EMPTY_LINE))
            {
                if (OperationToken != null)
                {
                    OperationToken.GetSyntacticalText(statementBuilder, absoluteTags, m_IdentManager, mnemonic);
                    ++CurrentTokenNumber;
                }
            }
            else
            {
                // Operator text depends on the mnemonic, so AwlTables is fetched for the given
                // mnemonic before each string lookup.
                WriteString(NumBl.Operation, Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl.AwlTables.GetInstance(mnemonic).OperatorString(m_Operation), statementBuilder);
                ++CurrentTokenNumber;
                WriteComments(statementBuilder);
                // Only conditions whose numeric value lies from 1 to 24 produce a condition token.
                // Outside that range nothing is written and no token is counted.
                if ((int)StatementCondition >= 1 && (int)StatementCondition <= 24)
                {
                    // OS, OV, UO and BR are written exactly as the table gives them; every other
                    // condition in range gets a trailing "0" appended to its table text.
                    if (StatementCondition == Siemens.Welrator.PlcLanguages.PLInterface.Condition.OS || StatementCondition == Siemens.Welrator.PlcLanguages.PLInterface.Condition.OV || StatementCondition == Siemens.Welrator.PlcLanguages.PLInterface.Condition.UO || StatementCondition == Siemens.Welrator.PlcLanguages.PLInterface.Condition.BR)
                    {
                        WriteString(NumBl.Operand1, Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl.AwlTables.GetInstance(mnemonic).ConditionToString(StatementCondition), statementBuilder);
                    }
                    else
                    {
                        WriteString(NumBl.Operand1, Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl.AwlTables.GetInstance(mnemonic).ConditionToString(StatementCondition) + "0", statementBuilder);
                    }
                    ++CurrentTokenNumber;
                    WriteComments(statementBuilder);
                }
                // These operators address a fixed register, so the operand text is a constant
                // instead of Operands[0]. Both STW operators write STW, and LAR1_AR2 and TAR1_AR2
                // both write AR2.
                if (Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.L_STW || Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.T_STW || Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.L_DBLG || Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.L_DBNO || Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.L_DILG || Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.L_DINO || Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.LAR1_AR2 || Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.TAR1_AR2)
                {
                    switch (Operation)
                    {
                        case Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.L_STW:
                        case Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.T_STW:
                            WriteString(NumBl.Operand1, "STW", statementBuilder);
                            break;
                        case Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.LAR1_AR2:
                        case Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.TAR1_AR2:
                            WriteString(NumBl.Operand1, "AR2", statementBuilder);
                            break;
                        case Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.L_DBLG:
                            WriteString(NumBl.Operand1, "DBLG", statementBuilder);
                            break;
                        case Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.L_DBNO:
                            WriteString(NumBl.Operand1, "DBNO", statementBuilder);
                            break;
                        case Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.L_DILG:
                            WriteString(NumBl.Operand1, "DILG", statementBuilder);
                            break;
                        case Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.L_DINO:
                            WriteString(NumBl.Operand1, "DINO", statementBuilder);
                            break;
                    }
                    // One token is counted for the register name, whichever case matched.
                    ++CurrentTokenNumber;
                }
                else if (Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.NOP_0 || Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.NOP_1)
                {
                    // NOP_0 and NOP_1 write their 0 or 1 argument only when no OperationToken
                    // exists; when a token exists, nothing is written here.
                    if (OperationToken == null)
                    {
                        WriteString(NumBl.Operand1, (Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.NOP_0) ? "0" : "1", statementBuilder);
                        ++CurrentTokenNumber;
                    }
                }
            }
            // Flushes the comments that belong after the operation part and before the operand
            // prefix.
            WriteComments(statementBuilder);
            // Because && binds tighter than ||, m_CompletionState[4] alone forces the range and
            // width prefix. Otherwise the prefix needs a statement not created from recheck, a
            // non-label first operand and an access value from 4 to 15.
            if (!IsCreatedFormRecheck && Operands[0] != null && (!(Operands[0].Operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel)) && ((int)m_Access >= 4 && (int)m_Access <= 15) || m_CompletionState[4])
            {
                // An extern range with bit width gets no prefix, and no token is counted for it.
                if (!((Range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Extern && m_Width == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Bit)))
                {
                    // Data and XData bit accesses use X as the width letter. Every other
                    // combination appends the table width string for Width to the range string.
                    if ((Range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Data || (Range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.XData)) && m_Width == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Bit)
                        WriteString(NumBl.Operand1, Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl.AwlTables.GetInstance(mnemonic).RangeString(Range) + "X", statementBuilder);
                    else
                        WriteString(NumBl.Operand1, Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl.AwlTables.GetInstance(mnemonic).RangeString(Range) + Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl.AwlTables.WidthString(Width), statementBuilder);

                    ++CurrentTokenNumber;
                    WriteComments(statementBuilder);
                }
            }
            // Same test as the prefix above, with m_CompletionState[5] forcing the opening bracket
            // of the indirect access.
            if (!IsCreatedFormRecheck && Operands[0] != null && (!(Operands[0].Operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel)) && ((int)m_Access >= 4 && (int)m_Access <= 15) || m_CompletionState[5])
            {
                WriteString(NumBl.Label, "[", statementBuilder);
                ++CurrentTokenNumber;
                WriteComments(statementBuilder);
            }
            // A narrower access range, 4 to 7, adds the access text and a comma inside the
            // bracket; m_CompletionState[6] forces this regardless of the access.
            if (!IsCreatedFormRecheck && ((int)m_Access >= 4 && (int)m_Access <= 7) || m_CompletionState[6])
            {
                WriteString(NumBl.Operand1, Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl.AwlTables.AccessString(m_Access), statementBuilder);
                ++CurrentTokenNumber;
                WriteComments(statementBuilder);
                // The comma is left out only for a recheck statement whose completion state 7 is
                // not set.
                if (!IsCreatedFormRecheck || m_CompletionState[7])
                {
                    WriteString(NumBl.Label, ",", statementBuilder);
                    ++CurrentTokenNumber;
                }
                // Runs even when no comma was written, so comments that follow the access text are
                // still flushed.
                WriteComments(statementBuilder);
            }
            if (Operands[0] != null)
            {
                // Without parsed ident information, the operand is rendered from the operand
                // object; with it, WriteIdentInformation reproduces the parsed tokens.
                if (OperandIdentInfo == null)
                {
                    string ident = Operands[0].Operand.Display();
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess simpleAccess = Operands[0].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel label = Operands[0].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel;
                    // The absolute address is preferred when absoluteTags is set and the access
                    // has a non-empty one. Otherwise a label with an empty display text may get a
                    // temporary name, and everything else keeps its display string.
                    if (simpleAccess != null && absoluteTags && !string.IsNullOrEmpty(simpleAccess.AbsDispString))
                    {
                        ident = simpleAccess.AbsDispString;
                    }
                    else if (label != null && string.IsNullOrEmpty(ident))
                    {
                        // A label with an empty display text and a non-negative RefId is written
                        // as the empty string.
                        if (label.RefId < 0)
                        {
                            int uId;
                            ident = tempLabelNameProvider.GetLabelForIdent(label, out uId);
                        }
                    }

                    WriteString(NumBl.Operand1, ident, statementBuilder);
                }
                else
                {
                    WriteIdentInformation(statementBuilder, OperandIdentInfo, absoluteTags, mnemonic);
                }
                // Counted once more after WriteIdentInformation, which has already advanced the
                // counter by the ident's inner elements.
                ++CurrentTokenNumber;
                WriteComments(statementBuilder);
                // The closing bracket mirrors the opening test, with m_CompletionState[9] forcing
                // it; the first operand is known to exist inside this branch.
                if (!IsCreatedFormRecheck && (!(Operands[0].Operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel)) && ((int)m_Access >= 4 && (int)m_Access <= 15) || m_CompletionState[9])
                {
                    WriteString(NumBl.Label, "]", statementBuilder);
                    ++CurrentTokenNumber;
                    WriteComments(statementBuilder);
                }
            }
            else if (OperandToken != null)
            {
                // With no first operand, the raw OperandToken text is used. When both are null, no
                // operand token is written or counted.
                OperandToken.GetSyntacticalText(statementBuilder, absoluteTags, m_IdentManager, mnemonic);
                ++CurrentTokenNumber;
            }
            // The second operand is written here when call data exists or completion state 11 is
            // clear; the remaining case is handled in the else branch further down.
            if (Operands[1] != null && (m_CallInfo != null || !m_CompletionState[11]))
            {
                WriteString(NumBl.Label, ",", statementBuilder);
                ++CurrentTokenNumber;
                // Same rules as for the first operand but without the temporary label case: the
                // absolute address when it is requested and available, otherwise the display
                // string.
                if (IDBIdentInfo == null)
                {
                    string display = Operands[1].Operand.Display();
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess simpleAccess = Operands[1].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
                    if (simpleAccess != null && absoluteTags && !string.IsNullOrEmpty(simpleAccess.AbsDispString))
                    {
                        display = simpleAccess.AbsDispString;
                    }
                    WriteString(NumBl.Operand1, display, statementBuilder);
                }
                else
                {
                    WriteIdentInformation(statementBuilder, IDBIdentInfo, absoluteTags, mnemonic);
                }
                ++CurrentTokenNumber;
                WriteComments(statementBuilder);
            }
            // With call data, all remaining comments are flushed first and the call data then
            // appends its own text, so the trailing comment flush below is skipped.
            if (m_CallInfo != null)
            {
                WriteComments(statementBuilder, true);
                ((Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal)(object)m_CallInfo).GetSyntacticalText(statementBuilder);
            }
            else
            {
                // Without call data and with completion state 11, the second operand is written
                // here by Name instead of above, so it appears only once.
                if (m_CompletionState[11])
                {
                    // This comma belongs to the completion-state-11 path, which the check at the
                    // second operand above left to this branch.
                    WriteString(NumBl.Label, ",", statementBuilder);
                    ++CurrentTokenNumber;
                }
                WriteComments(statementBuilder);
                // This path uses the operand's Name rather than Display; with absoluteTags, an
                // ISimpleAccess operand is rendered through its own Display instead.
                if (Operands[1] != null && m_CompletionState[11])
                {
                    string operandname = Operands[1].Operand.Name;
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess simpleAccess = Operands[1].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
                    if (simpleAccess != null && absoluteTags)
                    {
                        operandname = simpleAccess.Display();
                    }
                    WriteString(NumBl.Operand1, operandname, statementBuilder);
                    ++CurrentTokenNumber;
                }
            }
            // User tokens come after all operands and before the final comment flush.
            WriteUserTokens(statementBuilder, mnemonic);
            if (m_CallInfo == null)
            {
                // Flushes every comment up to the highest stored position plus all line comments;
                // the call data branch has already done this.
                WriteComments(statementBuilder, true);
            }
            // Works on the collected text, so the semicolon lands before a trailing // comment on
            // the last line.
            WriteSemicolon(statementBuilder);
            // Only now is the finished statement text appended to the caller's builder.
            builder.Append(statementBuilder);
            return true;
        }

        /// <summary>
        /// Ends the last line of builder with a semicolon, placed in front of a // comment if the
        /// line has one. For the line L MW10 // x it inserts at the comment start, giving L MW10
        /// ;// x, and for L MW10 it appends, giving L MW10;. Nothing is added when builder is
        /// empty, ends in a newline, starts the line with the comment, or has only spaces before
        /// the comment.
        /// </summary>
        static void WriteSemicolon(System.Text.StringBuilder builder)
        {
            // Index just after the last newline, or 0 when there is none; only the text from here
            // to the end is scanned.
            int lastNewLinePosition = 0;
            for (int i = builder.Length - 1; 0 <= i; --i)
            {
                if (builder[i] == '\n')
                {
                    lastNewLinePosition = i + 1;
                    break;
                }
            }
            // commentStartPosition stays -1 unless a // outside strings and (* *) block comments
            // is found. lastNonSpacePos records the position of the first non-space character on
            // the line.
            int commentStartPosition = -1;
            int lastNonSpacePos = -1;
            if (builder.Length > lastNewLinePosition)
            {
                bool isInString = false;
                bool isInComment = false;
                // A $ escapes the next character. That character is skipped without any state
                // change and previousChar is reset, so an escaped character never toggles a string
                // or forms part of // or (*.
                bool previousCharWasDollar = false;
                char previousChar = '\0';
                for (int pos = lastNewLinePosition; pos < builder.Length; ++pos)
                {
                    char currentChar = builder[pos];
                    if (lastNonSpacePos < 0 && currentChar != ' ')
                        lastNonSpacePos = pos;
                    if (previousCharWasDollar)
                    {
                        previousCharWasDollar = false;
                        previousChar = '\0';
                        continue;
                    }
                    switch (currentChar)
                    {
                        case '$':
                            previousCharWasDollar = true;
                            break;
                        // A double quote toggles string state only outside block comments.
                        case '"':
                            if (!isInComment)
                                isInString = !isInString;
                            break;
                        case '/':
                            // A / directly after another /, outside strings and block comments,
                            // sets the comment start to the first slash; the scan then stops at
                            // the end of this iteration.
                            if (!(isInString || isInComment))
                            {
                                if (previousChar == '/')
                                    commentStartPosition = pos - 1;
                            }
                            break;
                        case '*':
                            // ( followed by * opens a block comment and * followed by ) closes it,
                            // so a // inside (* *) is not taken as a line comment.
                            if (!(isInString || isInComment))
                            {
                                if (previousChar == '(')
                                    isInComment = true;
                            }
                            break;
                        case ')':
                            if (isInComment && previousChar == '*')
                                isInComment = false;
                            break;
                    }
                    previousChar = currentChar;
                    if (commentStartPosition > -1)
                        break;
                }
            }
            bool insertSemicolon = false;
            // With no comment, a semicolon is appended unless the text is empty or already ends in
            // a newline.
            if (commentStartPosition == -1 && builder.Length > 0 && builder[builder.Length - 1] != '\n')
            {
                insertSemicolon = true;
            }
            // A comment after the line start gets the semicolon in front of it only when a
            // non-space character comes before the comment.
            if (commentStartPosition != -1 && commentStartPosition > lastNewLinePosition && builder[commentStartPosition - 1] != '\n')
            {
                bool noOperandsInLine = lastNonSpacePos < 0 || !(lastNonSpacePos < commentStartPosition);
                if (!noOperandsInLine)
                {
                    insertSemicolon = true;
                }
            }
            if (insertSemicolon)
            {
                if (commentStartPosition == -1)
                {
                    builder.Append(';');
                    return;
                }
                builder.Insert(commentStartPosition, ';');
            }
        }

        /// <summary>
        /// Writes NumBLs and NumCRs for the given slot as XML attributes, each only when its count
        /// is non-zero, so zero counts leave no attribute at all.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Private method where all calls are checking arguments.")]
        void WriteNumBLsCRsAttributes(Siemens.Welrator.PlcLanguages.PLInterface.NumBlCrIndex pos, System.Xml.XmlWriter writer)
        {
            if (NumBLs[(int)pos] != 0)
            {
                writer.WriteAttributeString("NumBLs", NumBLs[(int)pos].ToString());
            }
            if (NumCRs[(int)pos] != 0)
            {
                writer.WriteAttributeString("NumCRs", NumCRs[(int)pos].ToString());
            }
        }

        /// <summary>
        /// Flushes comments up to the current token without the trailing line comments.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Private method. All calls to this method check arguments.")]
        void WriteComments(System.Xml.XmlWriter writer)
        {
            WriteComments(writer, false);
        }

        /// <summary>
        /// XML counterpart of the text WriteComments: block comments from m_NextCommentNumber up to
        /// the counter value at entry are written through GetXml. With writeToEnd, the loop runs on
        /// to the highest key in m_Comments, and all line comments are then merged into a single
        /// element.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Private method. All calls to this method check arguments.")]
        void WriteComments(System.Xml.XmlWriter writer, bool writeToEnd)
        {
            int currPos = m_NextCommentNumber;
            // compId is a snapshot. GetComment raises CurrentTokenNumber for each comment it
            // finds, but that does not extend this loop; it affects only later calls.
            int compId = CurrentTokenNumber;
            int maxPos = 0;
            if (writeToEnd)
            {
                // Find last comment position
                foreach (int pos in m_Comments.Keys)
                {
                    if (maxPos < pos)
                        maxPos = pos;
                }
            }
            // Positions without a comment, and line comments, are passed over but still advance
            // m_NextCommentNumber, so no position is visited twice across successive calls.
            while (currPos <= compId || (writeToEnd && currPos <= maxPos))
            {
                CommentItem comment = GetComment(currPos);
                if (comment != null && comment.Type == Siemens.Welrator.PlcLanguages.PLInterface.TokenType.CommentBlock)
                {
                    comment.GetXml(writer);
                }
                m_NextCommentNumber = ++currPos;
            }
            // Write added comments
            if (writeToEnd)
            {
                // Line comments are joined in the order m_Comments.Keys yields them, with //
                // between them; texts a and b become a//b.
                System.Text.StringBuilder commentLines = new System.Text.StringBuilder();
                CommentItem currentTextComment = null;
                CommentItem lastTextComment = null;
                bool found = false;
                foreach (int pos in m_Comments.Keys)
                {
                    currentTextComment = GetComment(pos);
                    if (currentTextComment != null && currentTextComment.Type == Siemens.Welrator.PlcLanguages.PLInterface.TokenType.LineComment)
                    {
                        found = true;
                        lastTextComment = currentTextComment;
                        if (commentLines.Length > 0)
                        {
                            commentLines.Append("//");
                        }
                        commentLines.Append(currentTextComment.CommentString);
                    }
                }
                // lastTextComment holds the last type 10 comment in key order, and found guarantees
                // that at least one type 10 comment was added.
                if (found && lastTextComment != null)
                {
                    // The merged comment takes its position, blank-line and line-break counts,
                    // type and UId from the last line comment, so it is written where that comment
                    // stood.
                    CommentItem ci = new CommentItem(0, commentLines.ToString(), lastTextComment.CommentPosition, lastTextComment.NumBLs, lastTextComment.NumCRs, lastTextComment.Type, lastTextComment.UId);
                    ci.GetXml(writer);
                }
            }
        }

        /// <summary>
        /// Text overload of the default flush used between tokens.
        /// </summary>
        void WriteComments(System.Text.StringBuilder builder)
        {
            WriteComments(builder, false);
        }

        /// <summary>
        /// Writes the block comments from m_NextCommentNumber up to the counter value at entry,
        /// then with writeToEnd every position up to the largest key. With comments at 2 and 5 and
        /// CurrentTokenNumber 3, a normal call writes the one at 2, raises the counter to 4 and
        /// leaves m_NextCommentNumber at 4; a later writeToEnd call then reaches 5.
        /// </summary>
        void WriteComments(System.Text.StringBuilder builder, bool writeToEnd)
        {
            int currPos = m_NextCommentNumber;
            int compId = CurrentTokenNumber;
            int maxPos = 0;
            if (writeToEnd)
            {
                // Find last comment position
                foreach (int pos in m_Comments.Keys)
                {
                    if (maxPos < pos)
                        maxPos = pos;
                }
            }
            while (currPos <= compId || (writeToEnd && currPos <= maxPos))
            {
                CommentItem comment = GetComment(currPos);
                if (comment != null && comment.Type == Siemens.Welrator.PlcLanguages.PLInterface.TokenType.CommentBlock)
                {
                    comment.GetSyntacticalText(builder);
                }
                m_NextCommentNumber = ++currPos;
            }
            // Write added comments
            if (writeToEnd)
            {
                // Unlike the XML version, each line comment is written separately, in the order of
                // m_Comments.Keys, after the block comments.
                foreach (int pos in m_Comments.Keys)
                {
                    // GetComment is called here for every stored key, so CurrentTokenNumber rises
                    // again once per stored comment.
                    CommentItem currentTextComment = GetComment(pos);
                    if (currentTextComment != null && currentTextComment.Type == Siemens.Welrator.PlcLanguages.PLInterface.TokenType.LineComment)
                    {
                        currentTextComment.GetSyntacticalText(builder);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the comment at pos, or null when m_Comments is null or lacks the key. Finding a
        /// comment also increments CurrentTokenNumber, so each comment counts as a token and later
        /// flushes reach correspondingly higher positions.
        /// </summary>
        CommentItem GetComment(int pos)
        {
            if (m_Comments != null && m_Comments.ContainsKey(pos))
            {
                ++CurrentTokenNumber;
                return (CommentItem)(object)m_Comments[pos];
            }
            return null;
        }

        /// <summary>
        /// Creates a special ident for indirect argument access on DI or DB.
        /// This is needed to get a correct cross reference for this access.
        /// It is created as private ident, so not in cache.
        /// </summary>
        /// <param name="identManager">IdentManager to create the special ident</param>
        public void CreateSpecialIndirektIdentIfNeeded(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager)
        {
            // Direct, undefined and PARA_W accesses need no special ident; every other access goes
            // on to CreateSpecialIndirectIdent.
            if (OperandAccess != Siemens.Welrator.PlcLanguages.PLInterface.AwlAccess.DIRECT && OperandAccess != Siemens.Welrator.PlcLanguages.PLInterface.AwlAccess.UNDEF && OperandAccess != Siemens.Welrator.PlcLanguages.PLInterface.AwlAccess.PARA_W)
            {
                CreateSpecialIndirectIdent(identManager);
            }
        }

        /// <summary>
        /// Creates a special ident for indirect argument access on DI or DB.
        /// This is needed to get a correct cross reference for this access.
        /// It is created as private ident, so not in cache.
        /// </summary>
        /// <param name="identCache">IdentManager to create the special ident.
        /// Has to be of type IdentManager.DOLInternal.Workflow.IIdentManager to be able to get cross refercence locations.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "IIdent reference object will be disposed later in the code.")]
        internal void CreateSpecialIndirectIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identCache)
        {
            if (identCache == null)
            {
                throw new System.ArgumentNullException("identCache");
            }
            // Stop if log only errors is set
            if (LogOnlyError)
                return;
            // Cleared after the LogOnlyError check, so a statement that matches none of the cases
            // below ends without an indirect ident instead of keeping an earlier one.
            IndirectIdent = null;
            Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation operandXRefLocation;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange opRange = Range;
            // Outside Data and XData, only the FC and FB ranges create an ident. Each gets a
            // cross-reference location built from the operation, the compile unit's RefID and a
            // fresh UId, plus a type operand of a fixed block class.
            if (opRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Data && opRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.XData)
            {
                switch (opRange)
                {
                    case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.FC:
                        operandXRefLocation =
                           Siemens.Welrator.PlcLanguages.BlockLogic.OperandGenerator.GetOperandXRefLocation(Operation, CompileUnit.RefID, UIdProvider.GetUId());
                        IndirectIdent = CreateReference(operandXRefLocation.UId, identCache.IdentFactory.CreateTypeOperand(operandXRefLocation, (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass)12, 0));
                        return;
                    case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.FB:
                        operandXRefLocation =
                           Siemens.Welrator.PlcLanguages.BlockLogic.OperandGenerator.GetOperandXRefLocation(Operation, CompileUnit.RefID, UIdProvider.GetUId());
                        IndirectIdent = CreateReference(operandXRefLocation.UId, identCache.IdentFactory.CreateTypeOperand(operandXRefLocation, (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass)14, 0));
                        return;
                    default:
                        return;
                }
            }
            // For Data and XData, only block width creates the ident; other widths leave
            // IndirectIdent null.
            if (Width == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Block)
            {
                operandXRefLocation =
                   Siemens.Welrator.PlcLanguages.BlockLogic.OperandGenerator.GetOperandXRefLocation(Operation, CompileUnit.RefID, UIdProvider.GetUId());
                IndirectIdent = CreateReference(operandXRefLocation.UId, identCache.IdentFactory.CreateTypeOperand(operandXRefLocation, (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass)10, 0));
            }
        }

        /// <summary>
        /// Writes the ident's XML only when at least one inner element is a comment, and advances
        /// CurrentTokenNumber by the number of inner elements in either case. A null ident or one
        /// without inner elements counts as one token.
        /// </summary>
        void WriteIdentInformation(System.Xml.XmlWriter writer, Siemens.Welrator.PlcLanguages.BlockLogic.TokenBase identInfo)
        {
            bool hasComment = false;
            if (identInfo != null && identInfo.InnerElements.Length > 0)
            {
                foreach (TokenBase t in identInfo.InnerElements)
                {
                    if (!hasComment && t.IsComment())
                        hasComment = true;
                }
                if (hasComment)
                    identInfo.GetXml(writer);
                CurrentTokenNumber += identInfo.InnerElements.Length;
            }
            else if (identInfo == null || identInfo.InnerElements.Length <= 1)
            {
                ++CurrentTokenNumber;
            }
        }

        /// <summary>
        /// Text counterpart: the ident's syntactical text is appended only when an inner element is
        /// a comment. Otherwise nothing is appended, but the counter still moves by the element
        /// count, or by one for a null or empty ident. An ident with three inner elements, one of
        /// them a comment, writes its text and adds 3.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Private method all calls to this method check arguments for null.")]
        void WriteIdentInformation(System.Text.StringBuilder builder, Siemens.Welrator.PlcLanguages.BlockLogic.TokenBase identInfo, bool absoluteIdent, Siemens.Automation.DomainModel.Mnemonic mnemonic)
        {
            bool hasComment = false;
            if (identInfo != null && identInfo.InnerElements.Length > 0)
            {
                foreach (TokenBase t in identInfo.InnerElements)
                {
                    if (!hasComment && t.IsComment())
                        hasComment = true;
                }
                if (hasComment)
                    identInfo.GetSyntacticalText(builder, absoluteIdent, m_IdentManager, mnemonic);
                CurrentTokenNumber += identInfo.InnerElements.Length;
            }
            else if (identInfo == null || identInfo.InnerElements.Length <= 1)
            {
                ++CurrentTokenNumber;
            }
        }

        public int NetID
        {
            // Returns the compile unit's RefID whenever a compile unit is set. The setter only
            // stores m_NetID, which is read back only while CompileUnit is null.
            get { return (CompileUnit == null ? m_NetID : CompileUnit.RefID); }
            set { m_NetID = value; }

        }

        public bool IsCompile { get; protected set; }

        public string RightOfOpd
        {
            get
            {
                // Outside the operation range 88 to 105, a condition from 9 to 14 yields "0".
                // Otherwise direct, PARA_D, PARA_W and undefined accesses have nothing to the
                // right of the operand, and all other accesses get the closing bracket.
                if ((int)Operation < 88 || (int)Operation > 105)
                {
                    if ((int)StatementCondition >= 9 && (int)StatementCondition <= 14)
                    {
                        return "0";
                    }
                }
                if (m_Access == Siemens.Welrator.PlcLanguages.PLInterface.AwlAccess.DIRECT || m_Access == Siemens.Welrator.PlcLanguages.PLInterface.AwlAccess.PARA_D || m_Access == Siemens.Welrator.PlcLanguages.PLInterface.AwlAccess.PARA_W || m_Access == Siemens.Welrator.PlcLanguages.PLInterface.AwlAccess.UNDEF)
                {
                    return "";
                }
                return "]";
            }
        }

        /// <summary>
        /// Used for the operand text only when Operands[0] is null.
        /// </summary>
        public TokenBase OperandToken { get; set; }

        /// <summary>
        /// Text for STL statement as token.
        /// For internal calculation like insrt etc.
        /// </summary>
        public TokenBase OperationToken { get; set; }

        /// <summary>
        /// For migraion purpose.
        /// </summary>
        internal Siemens.Welrator.PlcLanguages.PLInterface.StatementType StatementType { get { return Type; } set { Type = value; } }

        /// <summary>
        /// True if the statement is created form statement recheck.
        /// If the statement is created form recheck then the statements contains more types for representing pane transition.
        /// </summary>
        protected bool IsCreatedFormRecheck { get; set; }

        /// <summary>
        /// Token informations about statement.
        /// </summary>
        public TokenList TokenInfos { get; set; }

        /// <summary>
        /// Internal parser
        /// </summary>
        protected Parser Parser { get; set; }

        /// <summary>
        /// Ident id
        /// </summary>
        protected int RefId { get; set; }

        protected Siemens.Welrator.PlcLanguages.PLInterface.TokenProperty OperandProperty { get { return m_OperandProperty; } set { m_OperandProperty = value; } }

        protected Siemens.Welrator.PlcLanguages.PLInterface.TokenProperty IDBProperty { get { return m_IDBProperty; } set { m_IDBProperty = value; } }


        /// <summary>
        /// Parsed tokens of the second operand; when set, the statement text is written through
        /// WriteIdentInformation instead of the operand's display text.
        /// </summary>
        protected Siemens.Welrator.PlcLanguages.BlockLogic.TokenBase IDBIdentInfo { get; set; }

        /// <summary>
        /// Parsed tokens of the first operand, used the same way as IDBIdentInfo.
        /// </summary>
        protected Siemens.Welrator.PlcLanguages.BlockLogic.TokenBase OperandIdentInfo { get; set; }

        /// <summary>
        /// When set, its RefID supplies NetID and the cross-reference locations built in
        /// CreateSpecialIndirectIdent.
        /// </summary>
        protected Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit CompileUnit { get; set; }

        /// <summary>
        /// Reads the flag through the parent block's PLC, so ParentBlock has to be set.
        /// </summary>
        bool IsPlusPlc()
        {
            return ParentBlock.PLC.IsPlusPLC;
        }

        /// <summary>
        /// Hostig blobak, needed for name of temp idents.
        /// </summary>
        protected Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock ParentBlock { get; private set; }

        /// <summary>
        /// The uid provider, needed for database storage.
        /// </summary>
        public Siemens.Welrator.PlcLanguages.PLInterface.IUIdProvider UIdProvider { get; set; }

        internal Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheckInternal SyntaxCheck
        {
            get
            {
                // Resolved lazily from the parent block's language service on first read and given
                // the current IdentManager; a value assigned through the setter is returned as is.
                // Without ParentBlock and without an assigned value, the getter returns null.
                if (m_SyntaxCheck == null && ParentBlock != null)
                {
                    m_SyntaxCheck = ParentBlock.GetLanguageService(typeof(Siemens.Welrator.PlcLanguages.StatementTextEditor.ISTXSyntaxCheck)) as Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheckInternal;
                    m_SyntaxCheck.IdentManager = IdentManager;
                }
                return m_SyntaxCheck;
            }
            set
            {
                m_SyntaxCheck = value;
            }
        }

        public Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager IdentManager
        {
            get { return m_IdentManager; }
            set
            {
                // Setting the ident manager also derives ParentBlock from its external context,
                // but only while no parent block is set yet; a later manager does not replace it.
                m_IdentManager = value;
                if (ParentBlock == null && this.IdentManager != null)
                    ParentBlock = this.IdentManager.ExternalContext.ContextBL as Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock;
            }
        }

        /// <summary>
        /// Both LogError overloads do nothing when errorObject is null.
        /// </summary>
        protected void LogError(int uid, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError yy_err_num, Siemens.Welrator.PlcLanguages.BlockLogic.IErrorLogger errorObject, params object[] yy_err_args)
        {
            if (errorObject != null)
            {
                errorObject.LogError(uid, yy_err_num, yy_err_args);
            }
        }

        protected void LogError(Siemens.Welrator.PlcLanguages.PLInterface.ErrorInfo errorInfo, Siemens.Welrator.PlcLanguages.BlockLogic.IErrorLogger errorObject)
        {
            if (errorObject != null)
            {
                errorObject.LogError(errorInfo);
            }
        }

        protected void LogSyntaxError(Siemens.Welrator.PlcLanguages.BlockLogic.IErrorLogger errorObject, Siemens.Welrator.PlcLanguages.BlockLogic.TokenBase token, Siemens.Automation.DomainModel.Mnemonic mnemonic)
        {
            int errorUId;
            // The error text and UId are taken from the token first, even when no logger is given.
            // The error is then logged as BL_PARSE_1064 with that text as its only argument.
            string errorToken = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.GetErrorStringFromToken(token, IdentManager, UIdProvider, out errorUId, mnemonic);
            if (errorObject != null)
            {
                errorObject.LogError(errorUId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BL_PARSE_1064, new object[]{errorToken});
            }
        }

        protected internal bool CheckValidity(Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, Siemens.Welrator.PlcLanguages.BlockLogic.IErrorLogger errorObject, Siemens.Automation.DomainModel.Mnemonic mnemonic)
        {
            // Delegates to the overload taking four arguments, passing true as its third argument.
            return this.CheckValidity(identManager, errorObject, true, mnemonic);
        }
    }
}
