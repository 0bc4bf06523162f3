/*
 * Carries out the lexer's semantic actions: yy_lex_do_action takes an action index together with
 * the current lexeme from yy_lex_token() and, for that index, fills the result object from
 * yy_lex_rslt() with value, data type, scope, format and blank count. It picks the token code with
 * yy_lex_rdc and reports problems through yy_err_report. Each action also feeds the parser context
 * taken from the current input: NowState records the text of most lexemes and holds the lexing
 * context and the current operator, while SetIdentInfo, AddBlankColumns and the Indicate methods
 * track columns, lines and comments. Because earlier actions change NowState.Context and
 * OperationInfo, the same word can get a different token code depending on the lexemes before it.
 */
namespace yy_lol
{
    public partial class yy_lex_tiaawl_obj : yy_lex_obj_small, yy_lex_tiaawl_ptr,
    yy_lex_ptr_small, yy_lex_ptr, yy_buf_ptr, yy_buf_loc_ptr, yy_loc_ptr, yy_loc_print_ptr
    {
        /// <summary>
        /// Runs the action chosen by yy_lex_action_index against the lexeme from yy_lex_token() and
        /// its length from yy_lex_len(). An index with no matching case goes to the default branch,
        /// which reports the index and aborts lexing.
        /// </summary>
        public override void yy_lex_do_action(int yy_lex_action_index) {
            // Every action, the default included, needs the current input to implement
            // IParserContextGetter: the explicit cast throws InvalidCastException otherwise,
            // before any case runs.
            var context = ((Siemens.Welrator.PlcLanguages.BlockLogic.IParserContextGetter)yy_lex_cur_inp()).ParserContext;
            switch (yy_lex_action_index) {
                // Case 0 takes the lexeme as a label-scope identifier with no keyword lookup and
                // no token code change. It sets yy_int to -1, the same value cases 4 and 5 keep
                // when no trailing number is parsed.
                case 0: {
                    var token = yy_lex_token();
                    // The blank count is read before NowState.Add records this lexeme. Most cases
                    // below keep that order.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    yy_lex_rslt().yy_int(-1);
                    yy_lex_rslt().as_Scope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.Label;
                    yy_lex_rslt().as_string = token;
                    var length = yy_lex_len();
                    // SetIdentInfo gets the current line number and the full lexeme length, as in
                    // every identifier-like action here.
                    context.SetIdentInfo(yy_cur_lineno(), length);
                    context.NowState.Add(token);
                    break;
                }
                case 1: {
                    // Case 1 only advances the columns and records the fixed text '.'; unlike the
                    // later punctuation cases it leaves the result object untouched.
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add(".");
                    break;
                }
                case 2: {
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add("_.");
                    // '_.' switches NowState.Context to Component. While it lasts, cases 4 and 5
                    // give every word code 1, with no keyword or block-number checks. Only cases
                    // 2, 3 and 30 assign Context in this method.
                    context.NowState.Context = Siemens.Welrator.PlcLanguages.BlockLogic.ParserLexingContext.Component;
                    break;
                }
                case 3: {
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add("*");
                    // '*' switches to Declaration context, in which case 4 keeps keyword codes
                    // below CALL_ and treats every other word as a possible block name with a
                    // number.
                    context.NowState.Context = Siemens.Welrator.PlcLanguages.BlockLogic.ParserLexingContext.Declaration;
                    // Unlike most actions, the blank count here is read after NowState.Add has
                    // recorded the text.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    break;
                }
                case 4: {
                    // Case 4 handles a plain word. The result starts as a Bool value-scope operand
                    // with code 22, no format flags, yy_int -1 and a null pointer. Each context
                    // branch below then sets its own code and may store a trailing number in
                    // yy_int.
                    yy_lex_rdc(22);
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Bool;
                    yy_lex_rslt().as_Scope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.Value;
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    string name = null;
                    var token = yy_lex_token();
                    yy_lex_rslt().as_string = token;
                    // Keyword-only lookup of the whole lexeme; a miss is mapped to code 1 just
                    // below, and a hit gives the symbol's token type.
                    var symbol = yy_symtab_lookup_only_kw(token, yy_lex_len(), 1);
                    yy_lex_rslt().yy_int(-1);
                    yy_lex_rslt().yy_ptr(null);
                    int tokenType = symbol == null ? 1 : symbol.yy_sym_tkn_type();
                    ushort number;
                    var length = yy_lex_len();
                    context.SetIdentInfo(yy_cur_lineno(), length);
                    // Component context overrides any keyword match: the word always gets code 1.
                    if (context.NowState.Context == Siemens.Welrator.PlcLanguages.BlockLogic.ParserLexingContext.Component)
                    {
                        yy_lex_rdc(1);
                    }
                    else if (context.NowState.Context == Siemens.Welrator.PlcLanguages.BlockLogic.ParserLexingContext.Declaration)
                    {
                        // In Declaration context a keyword code below CALL_ is kept. Codes from
                        // CALL_ upward are demoted to 1, so those keywords are treated like any
                        // other non-keyword word here.
                        yy_lex_rdc(tokenType);
                        if (tokenType >= CALL_)
                        {
                            tokenType = 1;
                            yy_lex_rdc(tokenType);
                        }
                        if (tokenType == 1)
                        {
                            int blockToken;
                            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockClass;
                            // A code-1 word may still name a block. On success ParseBlockTypeNum
                            // yields the block token code and the number, and the number goes to
                            // yy_int; on failure the code stays 1 and yy_int keeps -1.
                            if (!Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseBlockTypeNum(token, out blockClass, out blockToken, out number))
                            {
                                blockToken = 1;
                            }
                            else
                            {
                                yy_lex_rslt().yy_int(number);
                            }
                            yy_lex_rdc(blockToken);
                        }
                    }
                    else
                    {
                        // In every other context the keyword code is the starting point. It is
                        // then refined by the current operator and by a trailing number in the
                        // word.
                        yy_lex_rdc(tokenType);
                        Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator awlOperator = context.NowState.Operator;
                        // While NowState.Operator lies in the enum range BLOCK_DB..Oper_W_SHARP,
                        // the word is forced to code 22, whatever keyword it matched. Because an
                        // operator is active, the closing step does not append ':' in this case.
                        if (awlOperator >= Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.BLOCK_DB
                            && awlOperator <= Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.Oper_W_SHARP)
                        {
                            yy_lex_rdc(22);
                        }
                        else if (tokenType == 1 || tokenType == 22)
                        {
                            // For code 1 or 22, ParseIdentNum splits the word into a name and a
                            // number and sends any errors to the current input's error object.
                            if (Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseIdentNum(token, out name, out number, (yy_err_gen_ptr)yy_lex_cur_inp().yy_inp_cur_err()))
                            {
                                // On success the name is looked up again. Only a keyword in
                                // L_..PAD_ or FB_..DB_, or one equal to GDT_, replaces the code
                                // and stores the number; any other result leaves the code chosen
                                // above in place.
                                symbol = yy_symtab_lookup_only_kw(name, name.Length, 1);
                                tokenType = symbol == null ? 1 : symbol.yy_sym_tkn_type();
                                if (tokenType != 1
                                    && ((tokenType >= L_ && tokenType <= PAD_)
                                        || (tokenType <= DB_ && tokenType >= FB_)
                                        || tokenType == GDT_))
                                {
                                    yy_lex_rdc(tokenType);
                                    yy_lex_rslt().yy_int(number);
                                }
                            }
                            else if (name != null)
                            {
                                // The split failed but still produced a name. The name's keyword
                                // code is used, the type becomes Invalid, and yy_int is set to -2,
                                // which tells this outcome apart from the -1 default.
                                symbol = yy_symtab_lookup_only_kw(name, name.Length, 1);
                                tokenType = symbol == null ? 1 : symbol.yy_sym_tkn_type();
                                yy_lex_rdc(tokenType);
                                yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                                yy_lex_rslt().yy_int(-2);
                            }
                            else
                            {
                                // No name was produced at all, so the word falls back to code 1.
                                yy_lex_rdc(1);
                            }
                        }
                        else if (context.NowState.Context != Siemens.Welrator.PlcLanguages.BlockLogic.ParserLexingContext.ActualParameter
                            && context.NowState.Operator == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.None
                            && tokenType >= CALL_ && tokenType <= T_)
                        {
                            // Token2OperationInfo.Info is indexed from CALL_, so CALL_ itself uses
                            // entry 0 and T_ the last entry of the range. Code 28 is chosen only
                            // when the assigned entry leaves Operator other than None.
                            context.NowState.OperationInfo = Siemens.Welrator.PlcLanguages.BlockLogic.Token2OperationInfo.Info[tokenType - CALL_];
                            if (context.NowState.Operator != Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.None)
                            {
                                yy_lex_rdc(28);
                            }
                        }
                    }
                    // The text recorded in NowState gets a trailing ':' only when the final code
                    // is 22 and no operator is active. For example, a lexeme X lexed as code 22
                    // with Operator None is stored as 'X:'; every other outcome stores X
                    // unchanged.
                    if (yy_lex_rdc() == 22
                        && context.NowState.Operator == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.None)
                    {
                        context.NowState.Add(token + ":");
                    }
                    else
                    {
                        context.NowState.Add(token);
                    }
                    break;
                }
                case 5: {
                    // Case 5 handles a word whose first character is dropped before the lookup.
                    // The lookup length yy_lex_len() - 1 equals name.Length, while as_string and
                    // NowState still receive the full lexeme at the end.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    var token = yy_lex_token();
                    var name = token.Substring(1);
                    var symbol = yy_symtab_lookup_only_kw(name, yy_lex_len() - 1, 1);
                    yy_lex_rslt().yy_int(-1);
                    int tokenType = symbol == null ? 1 : symbol.yy_sym_tkn_type();
                    var length = yy_lex_len();
                    context.SetIdentInfo(yy_cur_lineno(), length);
                    // In Component or Declaration context this form always gets code 1, with none
                    // of the block-number parsing that case 4 does in Declaration context.
                    if (context.NowState.Context == Siemens.Welrator.PlcLanguages.BlockLogic.ParserLexingContext.Component
                        || context.NowState.Context == Siemens.Welrator.PlcLanguages.BlockLogic.ParserLexingContext.Declaration)
                    {
                        yy_lex_rdc(1);
                    }
                    else
                    {
                        yy_lex_rdc(tokenType);
                        Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator awlOperator = context.NowState.Operator;
                        // Same operator range as in case 4, but here error 4323 is reported before
                        // the word is forced to code 22.
                        if (awlOperator >= Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.BLOCK_DB
                            && awlOperator <= Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.Oper_W_SHARP)
                        {
                            yy_err_report(4323, System.Array.Empty<object>());
                            yy_lex_rdc(22);
                        }
                        else if (tokenType == 1 || tokenType == 22)
                        {
                            ushort number;
                            // ParseIdentNum overwrites name with the split-off part. Unlike case
                            // 4, the looked-up code is applied even when it lies outside the
                            // keyword families; the number is stored only for L_..PAD_, FB_..DB_
                            // and GDT_.
                            if (Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseIdentNum(name, out name, out number, (yy_err_gen_ptr)yy_lex_cur_inp().yy_inp_cur_err()))
                            {
                                var numberSymbol = yy_symtab_lookup_only_kw(name, name.Length, 1);
                                tokenType = numberSymbol == null ? 1 : numberSymbol.yy_sym_tkn_type();
                                yy_lex_rdc(tokenType);
                                if (tokenType != 1
                                    && ((tokenType >= L_ && tokenType <= PAD_)
                                        || (tokenType <= DB_ && tokenType >= FB_)
                                        || tokenType == GDT_))
                                {
                                    yy_lex_rslt().yy_int(number);
                                }
                            }
                            else
                            {
                                // A failed split gives code 1; this case has no -2 path like case
                                // 4.
                                yy_lex_rdc(1);
                            }
                        }
                        else if (context.NowState.Operator == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.None
                            && tokenType >= CALL_ && tokenType <= T_
                            && context.CurrentBlockType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.None)
                        {
                            // Same CALL_-based table index as in case 4. Code 28 again depends on
                            // the assigned entry leaving Operator set.
                            context.NowState.OperationInfo = Siemens.Welrator.PlcLanguages.BlockLogic.Token2OperationInfo.Info[tokenType - CALL_];
                            if (context.NowState.Operator != Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.None)
                            {
                                yy_lex_rdc(28);
                            }
                        }
                    }
                    context.NowState.Add(token);
                    yy_lex_rslt().as_string = token;
                    break;
                }
                case 6: {
                    // Case 6 handles a quoted symbol. Unlike the other identifier cases, the
                    // result also carries the line number.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    var token = yy_lex_token();
                    yy_lex_rslt().as_string = token;
                    yy_lex_rslt().LineNumber = yy_cur_lineno();
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    yy_lex_rslt().yy_int(-1);
                    // A leading '#' gives label scope; any other first character gives
                    // symbolic-variable scope.
                    if (token[0] == '#')
                    {
                        yy_lex_rslt().as_Scope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.Label;
                    }
                    else
                    {
                        yy_lex_rslt().as_Scope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.SymbolicVariable;
                    }
                    var length = yy_lex_len();
                    // A lexeme whose last character is not '"' reports error 4407 but is still
                    // passed on with its scope and recorded in NowState. Indexing the first and
                    // last characters requires a non-empty lexeme.
                    if (token[token.Length - 1] != '"')
                    {
                        yy_err_report(4407, System.Array.Empty<object>());
                    }
                    context.SetIdentInfo(yy_cur_lineno(), length);
                    context.NowState.Add(token);
                    break;
                }
                // Cases 7 and 19 have empty bodies: they set no result fields, record no NowState
                // text and track no lines or columns.
                case 7: {
                    break;
                }
                case 8: {
                    // Case 8 looks up a keyword and takes its code, or code 1 on a miss, before
                    // any context check.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    var token = yy_lex_token();
                    var symbol = yy_symtab_lookup_only_kw(token, yy_lex_len(), 1);
                    yy_lex_rslt().as_string = token;
                    int tokenType = symbol == null ? 1 : symbol.yy_sym_tkn_type();
                    yy_lex_rslt().yy_int(-1);
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    yy_lex_rdc(tokenType);
                    context.AddBlankColumns(yy_lex_len());
                    // The keyword is checked only outside Component, Declaration and
                    // ActualParameter contexts, and only with no operator pending.
                    if (context.NowState.Context != Siemens.Welrator.PlcLanguages.BlockLogic.ParserLexingContext.Component
                        && context.NowState.Context != Siemens.Welrator.PlcLanguages.BlockLogic.ParserLexingContext.Declaration
                        && context.NowState.Context != Siemens.Welrator.PlcLanguages.BlockLogic.ParserLexingContext.ActualParameter
                        && context.NowState.Operator == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.None)
                    {
                        if (tokenType < CALL_ || tokenType > T_)
                        {
                            // A keyword outside CALL_..T_, including code 1 from a miss, reports
                            // error 4324 with the lexeme as its argument.
                            yy_err_report(4324, new object[] { token });
                        }
                        else
                        {
                            // An operation keyword always gets code 28 here, without the check on
                            // Operator that cases 4 and 5 make after assigning OperationInfo.
                            context.NowState.OperationInfo = Siemens.Welrator.PlcLanguages.BlockLogic.Token2OperationInfo.Info[tokenType - CALL_];
                            yy_lex_rdc(28);
                        }
                    }
                    context.NowState.Add(token);
                    break;
                }
                case 9: {
                    // Case 9 handles a title lexeme.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    var token = yy_lex_token();
                    // The line number is advanced before IndicateNewLineOrTitleOrLineComment, so
                    // the title is reported against the following line. Case 32 does the reverse
                    // order.
                    yy_cur_lineno(yy_cur_lineno() + 1);
                    var title = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.TitleString(token);
                    context.IndicateNewLineOrTitleOrLineComment(yy_cur_lineno(), title, false);
                    // NowState keeps the raw lexeme, flagged true and false, while as_string
                    // receives the text extracted by TitleString.
                    context.NowState.Add(token, true, false);
                    yy_lex_rslt().as_string = title;
                    break;
                }
                case 10: {
                    // Case 10 parses a decimal integer. NowState records the lexeme before any
                    // prefix is removed.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    var token = yy_lex_token();
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add(token);
                    // Only the exact prefix '10#' is removed. For example, '10#42' is parsed as
                    // '42', while as_string still gets '10#42' from yy_lex_token() further down.
                    if (token.StartsWith("10#")) token = token.Substring(3, token.Length - 3);
                    bool valid;
                    int underlineCount;
                    // ParseUnderlinedULInt64Value writes the data type straight into the result
                    // field. On failure that type is overwritten with Invalid after error 4312 is
                    // reported.
                    yy_lex_rslt().as_ulint = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseUnderlinedULInt64Value(token,
                        out valid,
                        out underlineCount,
                        out yy_lex_rslt().as_DataType);
                    if (!valid)
                    {
                        yy_err_report(4312, System.Array.Empty<object>());
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                    }
                    // Signed types get Integer format; all other types, Invalid included, get
                    // Naturalnumber.
                    if (Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.IsSignedType(yy_lex_rslt().as_DataType))
                    {
                        yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.Integer;
                    }
                    else
                    {
                        yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.Naturalnumber;
                    }
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    yy_lex_rslt().as_ContainsUnderline = (underlineCount > 0);
                    yy_lex_rslt().as_string = yy_lex_token();
                    // yy_int receives the 64-bit value cast to int. In an unchecked context the
                    // cast keeps only the low 32 bits, so large values differ between yy_int and
                    // as_ulint.
                    yy_lex_rslt().yy_int((int)(yy_lex_rslt().as_ulint));
                    break;
                }
                case 11: {
                    // Case 11 handles octal values.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    var token = yy_lex_token();
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add(token);
                    // A '+' or '-' anywhere in the lexeme reports error 4196 with the character at
                    // index 2 as its argument. The parse is then skipped, which leaves as_ulint
                    // and as_ContainsUnderline as they were.
                    if (token.Contains("+") || token.Contains("-"))
                    {
                        yy_err_report(4196, new object[] { token[2] });
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                    }
                    else
                    {
                        bool valid;
                        int underlineCount;
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass valueType;
                        var value = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseUnderlinedOctalValue(token,
                            out valid,
                            out valueType,
                            out underlineCount);
                        // An invalid value reports 4302 and is typed Invalid. A valid one has its
                        // type adjusted by SetToExpectedType against context.ExpectedType. The
                        // parsed value is stored either way.
                        if (!valid)
                        {
                            yy_err_report(4302, System.Array.Empty<object>());
                            yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                        }
                        else
                        {
                            yy_lex_rslt().as_DataType = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.SetToExpectedType(value,
                                valueType,
                                context.ExpectedType);
                        }
                        yy_lex_rslt().as_ulint = value;
                        yy_lex_rslt().as_ContainsUnderline = (underlineCount > 0);
                    }
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    // Octal format, flags None and yy_int -1 are set on every path, including the
                    // sign-error path.
                    yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.OctalNumber;
                    yy_lex_rslt().yy_int(-1);
                    yy_lex_rslt().as_string = token;
                    break;
                }
                case 12: {
                    // Case 12 mirrors case 11 for hex values, except that the sign error passes
                    // the character at index 3.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    var token = yy_lex_token();
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add(token);
                    if (token.Contains("+") || token.Contains("-"))
                    {
                        yy_err_report(4196, new object[] { token[3] });
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                    }
                    else
                    {
                        bool valid;
                        int underlineCount;
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass valueType;
                        var value = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseUnderlinedHexvalue(token, out valid,
                            out valueType, out underlineCount);
                        if (!valid)
                        {
                            yy_err_report(4302, System.Array.Empty<object>());
                            yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                        }
                        else
                        {
                            yy_lex_rslt().as_DataType = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.SetToExpectedType(value,
                                valueType,
                                context.ExpectedType);
                        }
                        yy_lex_rslt().as_ulint = value;
                        yy_lex_rslt().as_ContainsUnderline = (underlineCount > 0);
                    }
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.HexNumber;
                    yy_lex_rslt().yy_int(-1);
                    yy_lex_rslt().as_string = token;
                    break;
                }
                case 13: {
                    // Case 13 parses a counter value. It has no sign check, and a valid value is
                    // always typed Word instead of going through SetToExpectedType.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    var token = yy_lex_token();
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add(token);
                    bool valid;
                    int underlineCount;
                    var value = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseUnderlinedCountervalue(token,
                        out valid, out underlineCount);
                    if (!valid)
                    {
                        yy_err_report(4302, System.Array.Empty<object>());
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                    }
                    else
                    {
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Word;
                    }
                    yy_lex_rslt().as_ulint = value;
                    yy_lex_rslt().as_ContainsUnderline = (underlineCount > 0);
                    yy_lex_rslt().yy_int(-1);
                    yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.Counter;
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    yy_lex_rslt().as_string = token;
                    break;
                }
                case 14: {
                    // Case 14 mirrors case 11 for binary values; its sign error also passes the
                    // character at index 2.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    var token = yy_lex_token();
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add(token);
                    if (token.Contains("+") || token.Contains("-"))
                    {
                        yy_err_report(4196, new object[] { token[2] });
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                    }
                    else
                    {
                        bool valid;
                        int underlineCount;
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass valueType;
                        var value = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseUnderlinedBinaryvalue(token,
                            out valid,
                            out valueType,
                            out underlineCount);
                        if (!valid)
                        {
                            yy_err_report(4302, System.Array.Empty<object>());
                            yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                        }
                        else
                        {
                            yy_lex_rslt().as_DataType = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.SetToExpectedType(value,
                                valueType,
                                context.ExpectedType);
                        }
                        yy_lex_rslt().as_ulint = value;
                        yy_lex_rslt().as_ContainsUnderline = (underlineCount > 0);
                    }
                    yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.BinaryValue;
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    yy_lex_rslt().yy_int(-1);
                    yy_lex_rslt().as_string = token;
                    break;
                }
                case 15: {
                    // Case 15 parses an integer like case 10 but strips no prefix. yy_int is set
                    // to 0 first and is overwritten with the truncated value at the end.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    var token = yy_lex_token();
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add(token);
                    yy_lex_rslt().yy_int(0);
                    bool valid;
                    int underlineCount;
                    yy_lex_rslt().as_ulint = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseUnderlinedULInt64Value(token,
                        out valid,
                        out underlineCount,
                        out yy_lex_rslt().as_DataType);
                    if (!valid)
                    {
                        yy_err_report(4312, System.Array.Empty<object>());
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                    }
                    // Signed types get Integer format, and unsigned ones start with Naturalnumber.
                    if (Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.IsSignedType(yy_lex_rslt().as_DataType))
                    {
                        yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.Integer;
                    }
                    else
                    {
                        yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.Naturalnumber;
                        // An unsigned bit-string type, that is Byte, Word, DWord or LWord, whose
                        // lexeme contains '-' is switched to Integer format. Other unsigned
                        // results keep Naturalnumber.
                        if (yy_lex_rslt().as_DataType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Byte
                            || yy_lex_rslt().as_DataType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Word
                            || yy_lex_rslt().as_DataType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWord
                            || yy_lex_rslt().as_DataType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LWord)
                        {
                            if (token.Contains("-"))
                            {
                                yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.Integer;
                            }
                        }
                    }
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    yy_lex_rslt().as_ContainsUnderline = (underlineCount > 0);
                    yy_lex_rslt().as_string = yy_lex_token();
                    yy_lex_rslt().yy_int((int)(yy_lex_rslt().as_ulint));
                    break;
                }
                case 16: {
                    // Case 16 records '..' and, unlike cases 1 and 2, also sets the blank count.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add("..");
                    break;
                }
                case 17: {
                    // Case 17 handles a real constant. The type defaults to LReal and becomes Real
                    // when the expected type is Invalid or Real; an explicit prefix below
                    // overrides either choice.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    var token = yy_lex_token();
                    yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LReal;
                    if (context.ExpectedType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid
                        || context.ExpectedType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Real)
                    {
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Real;
                    }
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    var original = token;
                    // Prefixes are compared case-insensitively. Testing 'REAL#' first cannot catch
                    // 'LREAL#', which does not start with it. For example, 'lreal#1.5' leaves
                    // '1.5', type LReal and the WithTypePrefix flag.
                    if (original.StartsWith("REAL#", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        token = token.Substring(5);
                        yy_lex_rslt().formatFlags |= Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.WithTypePrefix;
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Real;
                    }
                    else if (original.StartsWith("LREAL#", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        token = token.Substring(6);
                        yy_lex_rslt().formatFlags |= Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.WithTypePrefix;
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LReal;
                    }
                    yy_lex_rslt().as_string = token;
                    // The stripped text must pass IsRealConst or IsArrayRange; otherwise the type
                    // becomes Invalid and error 4196 reports the full lexeme. Float format is set
                    // in every outcome, and NowState receives the full lexeme while as_string
                    // holds the stripped text.
                    if (!Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.IsRealConst(token)
                        && !Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.IsArrayRange(token))
                    {
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                        yy_err_report(4196, new object[] { yy_lex_token() });
                    }
                    yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.Float;
                    context.NowState.Add(yy_lex_token());
                    break;
                }
                case 18: {
                    // Case 18 handles durations. The type starts as Invalid and is set only when
                    // all three flags come back true.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    var token = yy_lex_token();
                    var valid = true;
                    var validSyntax = true;
                    var validRange = true;
                    var isS5Time = false;
                    yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    // The two first-character tests are complements, so exactly one parser runs.
                    // The short form puts its value in yy_int and can mark S5Time; the 'l' or 'L'
                    // form puts its value in as_ulint and leaves isS5Time false.
                    if (token[0] != 'l' && token[0] != 'L')
                    {
                        yy_lex_rslt().yy_int(
                            Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseDuration(token, out valid, out validSyntax,
                                out validRange, out isS5Time));
                        if (valid && validSyntax && validRange)
                        {
                            yy_lex_rslt().as_DataType = isS5Time ? Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.S5Time : Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Tim;
                            yy_lex_rslt().format = isS5Time ? Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.S5Time : Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.Duration;
                        }
                    }
                    if (token[0] == 'l' || token[0] == 'L')
                    {
                        yy_lex_rslt().as_ulint = (ulong)(
                            Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseLTimeDuration(token, out valid, out validSyntax,
                                out validRange));
                        if (valid && validSyntax && validRange)
                        {
                            yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LiTime;
                            yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.Duration;
                        }
                    }
                    // Bad syntax reports 4326 with the lexeme.
                    if (!validSyntax)
                    {
                        yy_err_report(4326, new object[] { token });
                    }
                    // A range failure reports 4328 naming S5Time or Time according to isS5Time,
                    // and then no !valid report follows. Without a range failure, !valid also
                    // reports 4326, so one lexeme can raise 4326 twice.
                    if (!validRange)
                    {
                        if (isS5Time)
                        {
                            yy_err_report(4328, new object[] { "S5Time" });
                        }
                        else
                        {
                            yy_err_report(4328, new object[] { "Time" });
                        }
                    }
                    else if (!valid)
                    {
                        yy_err_report(4326, new object[] { token });
                    }
                    context.NowState.Add(yy_lex_token());
                    yy_lex_rslt().as_string = token;
                    break;
                }
                case 19: {
                    break;
                }
                case 20: {
                    // Case 20 parses a date.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    var token = yy_lex_token();
                    bool valid;
                    bool validSyntax;
                    bool validRange;
                    var date = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseDate(token, out valid,
                        out validSyntax,
                        out validRange);
                    // Each failed flag reports its own error, so one lexeme can raise up to three.
                    // The type is Date only when all three flags pass.
                    if (!valid)
                    {
                        yy_err_report(4302, System.Array.Empty<object>());
                    }
                    if (!validSyntax)
                    {
                        yy_err_report(4326, new object[] { token });
                    }
                    if (!validRange)
                    {
                        yy_err_report(4329, new object[] { token });
                    }
                    if (!valid || !validSyntax || !validRange)
                    {
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                    }
                    else
                    {
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Date;
                    }
                    // The parsed value is stored in as_uword even when the type is Invalid.
                    yy_lex_rslt().as_uword = date;
                    context.NowState.Add(yy_lex_token());
                    yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.Date;
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    yy_lex_rslt().as_string = token;
                    break;
                }
                case 21: {
                    // Case 21 handles a time of day.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    var token = yy_lex_token();
                    var valid = true;
                    var validSyntax = true;
                    var timeOfDay = 0;
                    yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                    // A lexeme not starting with 'l' or 'L' first tries ParseTimeOfDay. A
                    // long-form lexeme, or a failed short parse, then goes through
                    // ParseLTimeOfDay, which overwrites both flags.
                    if (token[0] != 'l' && token[0] != 'L')
                    {
                        timeOfDay = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseTimeOfDay(token,
                            out valid, out validSyntax);
                    }
                    // The short-parse value, or 0, stays in yy_int even when the long parse later
                    // wins. as_ulint is reset to 0 so that it holds a value only when the long
                    // parse ran.
                    yy_lex_rslt().yy_int(timeOfDay);
                    yy_lex_rslt().as_ulint = 0;
                    if (token[0] == 'l' || token[0] == 'L' || !validSyntax || !valid)
                    {
                        yy_lex_rslt().as_ulint = (ulong)(Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseLTimeOfDay(token, out valid,
                            out validSyntax));
                        if (valid && validSyntax)
                        {
                            yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LTod;
                        }
                    }
                    // Errors are reported only after the fallback, so they reflect the last parse.
                    // A lexeme that fails the short parse but passes the long one raises no error
                    // and ends as LTod.
                    if (!valid)
                    {
                        yy_err_report(4302, System.Array.Empty<object>());
                    }
                    if (!validSyntax)
                    {
                        yy_err_report(4326, new object[] { token });
                    }
                    // Tod is assigned only when the flags are good and the long parse did not
                    // already set LTod.
                    if (valid && validSyntax
                        && yy_lex_rslt().as_DataType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid)
                    {
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Tod;
                    }
                    context.NowState.Add(yy_lex_token());
                    yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.TimeOfDay;
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    yy_lex_rslt().as_string = token;
                    break;
                }
                case 22: {
                    // Case 22 parses a date with long time into an S7DateLTime object.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    var token = yy_lex_token();
                    bool valid;
                    bool validSyntax;
                    Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.S7DateLTime dateAndLTime = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseDateAndLTime(token,
                        out valid, out validSyntax);
                    if (!valid)
                    {
                        yy_err_report(4302, System.Array.Empty<object>());
                    }
                    if (!validSyntax)
                    {
                        yy_err_report(4326, new object[] { token });
                    }
                    if (!valid || !validSyntax)
                    {
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                    }
                    else
                    {
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DateLTime;
                    }
                    // The parsed object is handed over through yy_ptr even when the type is
                    // Invalid.
                    yy_lex_rslt().yy_ptr(dateAndLTime);
                    context.NowState.Add(yy_lex_token());
                    yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.DateAndTime;
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    yy_lex_rslt().as_string = token;
                    break;
                }
                case 23: {
                    // Case 23 picks the parser by the first character of the lexeme.
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    var token = yy_lex_token();
                    bool valid;
                    bool validSyntax;
                    // 'l' or 'L' gives a numeric value in as_ulint typed Ldt. Any other start
                    // gives an S7DateTime object in yy_ptr typed DateAndTime. Both forms share the
                    // DateAndTime format.
                    if (token[0] == 'l' || token[0] == 'L')
                    {
                        yy_lex_rslt().as_ulint = (ulong)(
                            Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseLDateAndTime(token, out valid,
                                out validSyntax));
                        if (!valid || !validSyntax)
                        {
                            yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                        }
                        else
                        {
                            yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Ldt;
                        }
                    }
                    else
                    {
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.S7DateTime dateAndTime = Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.ParseDateAndTime(token,
                            out valid, out validSyntax);
                        if (!valid || !validSyntax)
                        {
                            yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                        }
                        else
                        {
                            yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DateAndTime;
                        }
                        yy_lex_rslt().yy_ptr(dateAndTime);
                    }
                    // Errors are reported after whichever parse ran, with the same codes as cases
                    // 20 to 22.
                    if (!valid)
                    {
                        yy_err_report(4302, System.Array.Empty<object>());
                    }
                    if (!validSyntax)
                    {
                        yy_err_report(4326, new object[] { token });
                    }
                    context.NowState.Add(yy_lex_token());
                    yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.DateAndTime;
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    yy_lex_rslt().as_string = token;
                    break;
                }
                case 24: {
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    // Case 24 calls string.Normalize() without an argument, which applies Unicode
                    // form C. Validation and as_string use the normalized text, while NowState
                    // receives the raw lexeme.
                    var normalized = yy_lex_token().Normalize();
                    yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.String;
                    if (Siemens.Welrator.PlcLanguages.BlockLogic.ParserUtilities.IsValidString(normalized) == false)
                    {
                        yy_err_report(4406, System.Array.Empty<object>());
                        yy_lex_rslt().as_DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid;
                    }
                    yy_lex_rslt().as_string = normalized;
                    yy_lex_rslt().format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.StringWithUnicode4;
                    yy_lex_rslt().formatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None;
                    context.NowState.Add(yy_lex_token());
                    break;
                }
                case 25: {
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    // Cases 25 to 31 handle single punctuation. Each sets the blank count,
                    // advances the columns and records a fixed text, and none changes the token
                    // code here.
                    context.NowState.Add(",");
                    break;
                }
                case 26: {
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add(":");
                    break;
                }
                case 27: {
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    // ';' is recorded with both flags true and marks SemicolonSeen on the current
                    // state.
                    context.NowState.Add(";", true, true);
                    context.NowState.SemicolonSeen = true;
                    break;
                }
                case 28: {
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add("]");
                    break;
                }
                case 29: {
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add("[");
                    break;
                }
                case 30: {
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add("{");
                    // '{' switches to Declaration context. The '}' case below does not change
                    // Context back.
                    context.NowState.Context = Siemens.Welrator.PlcLanguages.BlockLogic.ParserLexingContext.Declaration;
                    break;
                }
                case 31: {
                    yy_lex_rslt().as_BlankDelta = (ushort)(context.NowState.NumberOfBlanksSinceLastToken);
                    context.AddBlankColumns(yy_lex_len());
                    context.NowState.Add("}");
                    break;
                }
                case 32: {
                    // Case 32 reports the newline against the current line before advancing the
                    // counter, so the break is attributed to the line it ends.
                    context.IndicateNewLineOrTitleOrLineComment(yy_cur_lineno(), "\n", true);
                    yy_cur_lineno(yy_cur_lineno() + 1);
                    context.NowState.Add("\n", true, true);
                    break;
                }
                case 33: {
                    // Case 33 advances the columns by the whitespace length and hands the text to
                    // AddWhiteSpace rather than Add. It leaves the result object untouched.
                    context.AddBlankColumns(yy_lex_len());
                    var whiteSpace = yy_lex_token();
                    context.NowState.AddWhiteSpace(whiteSpace);
                    break;
                }
                case 34: {
                    context.AddBlankColumns(yy_lex_len());
                    var comment = yy_lex_token();
                    int lineCount;
                    bool endsWithNewLine;
                    // IndicateComment receives the blank count before the comment. It returns how
                    // many lines the comment advances and whether it ends with a newline.
                    context.IndicateComment(yy_cur_lineno(), comment,
                        context.NowState.NumberOfBlanksSinceLastToken,
                        out lineCount, out endsWithNewLine);
                    // The first flag is true for any comment spanning at least one line break.
                    context.NowState.Add(comment,
                        (lineCount != 0), endsWithNewLine);
                    // A trailing newline is signalled before the counter moves. With lineCount 2,
                    // the newline is reported at the line where the comment started, and the line
                    // number then grows by 2.
                    if (endsWithNewLine)
                    {
                        context.IndicateNewLineOrTitleOrLineComment(yy_cur_lineno(), "\n", false);
                    }
                    yy_cur_lineno(yy_cur_lineno() + lineCount);
                    break;
                }
                default: {
                    // Any other index dumps a 'bad lexer opcode' message. It then reports the
                    // generic action error with the index text from yy_err_number_string and
                    // aborts lexing.
                    yy_lex_dmp(yy_lex_cur_err(), "bad lexer opcode");
                    yy_err_report(yy_err_num_lex_act_, new object[] { yy_err.yy_err_number_string(yy_lex_action_index) });
                    yy_lex_abort();
                    break;
                }
            }
        }
    }
}
