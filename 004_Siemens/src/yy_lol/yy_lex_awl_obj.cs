/*
 * Runs the action for each token the generated lexer matches. The lexer passes an action index,
 * and the matching case fills the shared result record from yy_lex_rslt() with text, token code,
 * data type, format and value, then appends the token text to the parser context's NowState.
 * NowState carries the lexing Context and the current Operator, which earlier tokens set ("_.",
 * "*", "{" and mnemonics), and these decide how later identifiers are classified, so token order
 * changes the result. Literals are parsed by ParserUtilities and typed, or given UNLINKED when
 * invalid. Newline, title and comment tokens move the line counter that later tokens record.
 */
namespace yy_lol {
    using System;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    // The constants it makes take the platform's formats and the ident manager's scopes, not the model's.
    using Format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format;
    using FormatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;
    using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
    public partial class yy_lex_awl_obj : yy_lex_obj_small, yy_lex_awl_ptr {
        /// <summary>
        /// Each case sets its fields and returns. A case that never calls yy_lex_rdc(int) leaves
        /// the token code as the lexer set it. yy_lex_rdc() with no argument reads back the code
        /// chosen so far.
        /// </summary>
        public override void yy_lex_do_action(int yy_lex_action_index) {
            // The cast throws InvalidCastException if the current input does not implement
            // IParserContextGetter. Every case that touches yy_text_acts depends on it, including
            // the whitespace and newline cases.
            var yy_text_acts = ((IParserContextGetter)this.yy_lex_cur_inp()).ParserContext;
            int yy_n;
            uint as_uint;
            ushort as_uword;
            int tok_as_int;
            AwlOperator tok_as_OperationInfo;
            string tok_as_string;
            string yy_ident;
            bool unused;
            yy_sym_ptr sym;
            // The cases and their order are tied to the lexer tables that produce the index.
            // Renumbering a case without regenerating those tables runs the wrong action. An
            // unknown index reaches the default case, which aborts.
            switch (yy_lex_action_index) {
                
              // A bare identifier that is always given local scope. No keyword lookup is done, so
              // the token code stays as the lexer set it.
              case 0: 
            { 
                yy_ident = this.yy_lex_token();
                // The blank count is copied before this token is added to NowState. Most token
                // cases copy it as their first step in the same way.
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                sym = null;
                // A value of -1 means no number was taken from the token. Cases 4 and 5 may
                // overwrite it with a parsed number, and case 4 uses -2 to mark a name that still
                // has to be linked.
                this.yy_lex_rslt().yy_int(-1);
                this.yy_lex_rslt().as_Scope = OperandScope.LocalValue;
                this.yy_lex_rslt().as_string = yy_ident;
                int len = this.yy_lex_len();
                // Stores this token's line and length in the context, the same way cases 4, 5 and
                // 6 do for their identifiers.
                yy_text_acts.SetIdentInfo(this.yy_cur_lineno(), len);
                yy_text_acts.NowState.Add(yy_ident);
                			return;
            break;
            }
                
              // A single "." separator. It adds its blank columns and text but changes no result
              // field.
              case 1: 
            { 
                // Token length is added as blank columns before the text is added. Every
                // punctuation case keeps this order.
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add(".");
                			return;
            break;
            }
                
              // The "_." token switches the context to Component. Cases 4 and 5 then reduce the
              // following names to plain YY_IDENT_ with no keyword, number or mnemonic handling.
              case 2: 
            { 
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add("_.");
                // Context stays Component until another token sets it. In the cases shown here,
                // "*" and "{" set it to Declaration, and nothing here sets it back.
                yy_text_acts.NowState.Context = ParserLexingContext.Component;
                			return;
            break;
            }
                
              // The "*" token puts the lexer into Declaration context. Unlike most cases, it
              // copies the blank count after adding its text.
              case 3: 
            { 
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add("*");
                // In Declaration context, case 4 tries to read block type and number, and case 5
                // reduces names to YY_IDENT_.
                yy_text_acts.NowState.Context = ParserLexingContext.Declaration;
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                			return;
            break;
            }
                
              // Main identifier action. It starts from YY_IDENT_TYPED_ with the type, scope and
              // format flags cleared. It then settles the token code from the keyword table, the
              // lexing Context and the current Operator.
              case 4: 
            { 
                // This default survives only on paths that never call yy_lex_rdc again. The check
                // at the end uses it to decide whether a ":" is appended.
                this.yy_lex_rdc(YY_IDENT_TYPED_); /* default case */
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                // These fields are reset on every identifier so that values from the previous
                // token are not carried into this one.
                this.yy_lex_rslt().as_DataType = TypeClass.NoType;
                this.yy_lex_rslt().as_Scope = OperandScope.Undefined;
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                string tmpStr = null;
                
                yy_ident = this.yy_lex_token();
                yy_lex_rslt().as_string = yy_ident;
                // The lookup covers keywords only. A null symbol means the text is not a keyword,
                // and tok then becomes YY_IDENT_.
                sym = yy_symtab_lookup_only_kw(yy_ident, this.yy_lex_len(), 1);
                this.yy_lex_rslt().yy_int(-1);
                this.yy_lex_rslt().yy_ptr(null);
                // For a keyword, tok holds its token code. The later range tests (CALL_..T_,
                // L_..PAD_, FB_..DB_, GDT_) depend on how the token constants are numbered.
                int tok = (((sym) == null) ? YY_IDENT_ : sym.yy_sym_tkn_type());
                int yy_n2 = this.yy_lex_len();
                yy_text_acts.SetIdentInfo(this.yy_cur_lineno(), yy_n2);
                // In Component context every name is a plain identifier, even if it spells a
                // keyword. This lets a name after "_." look like a keyword without being reduced
                // as one.
                if (yy_text_acts.NowState.Context == ParserLexingContext.Component)
                {
                	yy_lex_rdc(YY_IDENT_); // PROGRAM.FB102  
                }
                else if (yy_text_acts.NowState.Context == ParserLexingContext.Declaration) // {  MyType;  see fr108579- BPCS19-Dom: No error message at 'Struct' missing after 'TYPE'
                {
                	// Keyword codes below CALL_ are kept as they are. Codes at CALL_ or above are
                	// turned back into identifiers on the next lines, so a mnemonic-like name
                	// inside a declaration is reported by the parser rather than taken as an
                	// operation.
                	this.yy_lex_rdc(tok);
                	// CALL_ is the lowest mnemonic code, as the index tok - CALL_ into
                	// Token2OperationInfo.Info further down also assumes.
                	if (tok >= CALL_)
                	{   // i.e. not a keyword, but most likely a symbol that is defined in the blocks symbol table. 
                		tok = YY_IDENT_;
                		// hack:  fr 106 ff:    VAR_TEMP Struct_X: "_STRUCT"; fr 105160 ff.  changed code and comment: this will allow an error message from yacc
                		this.yy_lex_rdc(tok);
                	}
                	// Only non-keywords reach the block-name test. Keywords below CALL_ keep their
                	// own code.
                	if (tok == YY_IDENT_)
                	{
                		BlockClass tmpBType;
                		int tmpLen;
                
                		// On success, the value in the out parameter named tmpLen is used as the
                		// token code and as_uword as the number. On failure the token falls back
                		// to YY_IDENT_ and the number stays -1.
                		if (!ParserUtilities.ParseBlockTypeNum(yy_ident, out tmpBType, out tmpLen, out as_uword))
                		{
                			tmpLen = YY_IDENT_;
                		}
                		else
                		{
                			this.yy_lex_rslt().yy_int(as_uword);
                		}
                		// This is the final token code on the Declaration path. tmpLen is either
                		// the value from ParseBlockTypeNum or YY_IDENT_.
                		this.yy_lex_rdc(tmpLen);
                	}
                }
                else
                {
                	// Outside Component and Declaration, the keyword code is the starting point.
                	// The current Operator, set by an earlier mnemonic, then refines it.
                	this.yy_lex_rdc(tok);
                	// do check here: tok == YY_IDENT_ -> try convert to LITERAL
                	// check case like AskName = IDENT (this is also ok if the operand is an VAR_INPUT then IDENT is substituted vi LITERAL)
                	AwlOperator curoper = yy_text_acts.NowState.Operator;
                	// When the current Operator lies between BLOCK_DB_ and W_SHARP_, the
                	// identifier is forced back to YY_IDENT_TYPED_ whatever the keyword lookup
                	// found. That code also makes the final check append ":" if the Operator is
                	// Undefined.
                	if (curoper >= AwlOperator.BLOCK_DB_ && curoper <= AwlOperator.W_SHARP_)
                	{
                		this.yy_lex_rdc(YY_IDENT_TYPED_);
                	}
                	else if ((tok == YY_IDENT_) || (tok == YY_IDENT_TYPED_))
                	{
                		// ParseIdentNum splits the text into a name part and a number and reports
                		// problems through the current input's error sink. The out string may be
                		// set even when it returns false, which the next branch relies on.
                		if (ParserUtilities.ParseIdentNum(yy_ident, out tmpStr, out as_uword, (yy_err_gen_ptr)this.yy_lex_cur_inp().yy_inp_cur_err()))
                		{
                			sym = this.yy_symtab_lookup_only_kw(tmpStr, tmpStr.Length, 1);
                			tok = (((sym) == null) ? YY_IDENT_ : sym.yy_sym_tkn_type());
                			// The keyword code is kept only if it lies in L_..PAD_ or FB_..DB_, or
                			// equals GDT_, and the parsed number is then attached. Any other name
                			// part leaves the token code as already set.
                			if (((tok != YY_IDENT_) && ((tok >= L_) && (tok <= PAD_) || (tok <= DB_ && tok >= FB_) || (tok == GDT_))))
                			{
                				this.yy_lex_rdc(tok);
                				this.yy_lex_rslt().yy_int(as_uword);
                			}
                		}
                		else if (tmpStr != null)
                		{
                			// If the split fails but a name part was produced, the token takes
                			// that name part's code and is typed UNLINKED with number -2, so a
                			// later step can link it to the operator.
                			sym = this.yy_symtab_lookup_only_kw(tmpStr, tmpStr.Length, 1);
                			tok = (((sym) == null) ? YY_IDENT_ : sym.yy_sym_tkn_type());
                			this.yy_lex_rdc(tok);
                			this.yy_lex_rslt().as_DataType = TypeClass.UNLINKED; // we still need to connect this to the operator
                			this.yy_lex_rslt().yy_int(-2);
                		}
                		else
                		{
                			// Neither the split nor a name part was produced, so the token is an
                			// ordinary identifier.
                			this.yy_lex_rdc(YY_IDENT_);
                		}
                	}
                	else if ((yy_text_acts.NowState.Context != ParserLexingContext.ActualParameter) && yy_text_acts.NowState.Operator == AwlOperator.Undefined && (tok >= CALL_ && tok <= T_))
                	{
                		// Info is indexed by tok - CALL_, so CALL_ maps to Info[0] and T_ to
                		// Info[T_ - CALL_]. This assumes the table has an entry for every code in
                		// CALL_..T_.
                		yy_text_acts.NowState.OperationInfo = Token2OperationInfo.Info[tok - CALL_];
                		// Setting OperationInfo updates Operator. The token becomes MNEMONIC_ only
                		// if that entry gives a defined operator. Otherwise the keyword code set
                		// earlier stays.
                		if (yy_text_acts.NowState.Operator != AwlOperator.Undefined)
                		{
                			this.yy_lex_rdc(MNEMONIC_);
                		}
                	}
                }
                // A YY_IDENT_TYPED_ token seen with no operator active is shown as a label by
                // appending ":". For example, "Loop" is added as "Loop:". Everything else is added
                // unchanged.
                if ((yy_lex_rdc() == YY_IDENT_TYPED_) && (yy_text_acts.NowState.Operator == AwlOperator.Undefined))
                {
                	yy_text_acts.NowState.Add(yy_ident + ":");
                }
                else
                {
                	yy_text_acts.NowState.Add(yy_ident);
                }
                			return;
            break;
            }
                
              // Identifier with a one-character prefix. The prefix is stripped for the keyword
              // lookup and the number split, but the full text is kept for NowState and as_string.
              case 5: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_ident = this.yy_lex_token();
                // The prefix is dropped before lookup, and the length passed is yy_lex_len() - 1
                // to match. For example, a token "#X" is looked up as "X" with length 1.
                string elimOp = yy_ident.Substring(1);
                sym = this.yy_symtab_lookup_only_kw(elimOp, this.yy_lex_len()-1, 1);
                this.yy_lex_rslt().yy_int(-1);
                int tok = (((sym) == null) ? YY_IDENT_ : sym.yy_sym_tkn_type());
                yy_n = this.yy_lex_len();
                yy_text_acts.SetIdentInfo(this.yy_cur_lineno(), yy_n);
                // Both Component and Declaration give a plain identifier here. There is no
                // block-number parsing as in case 4.
                if (yy_text_acts.NowState.Context == ParserLexingContext.Component ||
                	yy_text_acts.NowState.Context == ParserLexingContext.Declaration)
                {
                	this.yy_lex_rdc(YY_IDENT_); // definition of a parameter in a type or FB
                }
                else
                {
                	// Starts from the keyword code. The checks below may replace it with
                	// YY_IDENT_TYPED_, a parsed operand code or MNEMONIC_.
                	this.yy_lex_rdc(tok); /* default case */
                	// do check here: tok == YY_IDENT_ -> try convert to LITERAL
                	// check case like AskName = IDENT (this is also ok if the operand is an VAR_INPUT then IDENT is substituted vi LITERAL)
                	AwlOperator curoper = yy_text_acts.NowState.Operator;
                	// With an operator in BLOCK_DB_..W_SHARP_ active, a prefixed name is reported
                	// as an error, then still passed on as YY_IDENT_TYPED_ so parsing can go on.
                	if (curoper >= AwlOperator.BLOCK_DB_ && curoper <= AwlOperator.W_SHARP_)
                	{
                		this.yy_err_report(4323, Array.Empty<object>());   // the operator of this line have to be deleted. 
                		this.yy_lex_rdc(YY_IDENT_TYPED_);  // fr175755 -  Missing error message in Expression Dialog
                	}
                	else if ((tok == YY_IDENT_) || (tok == YY_IDENT_TYPED_))
                	{
                		string tmpStr;
                		// The split runs on the text without its prefix. Unlike case 4, the
                		// looked-up code is always taken on success, and only the number is
                		// limited to the L_..PAD_, FB_..DB_ and GDT_ ranges.
                		if (ParserUtilities.ParseIdentNum(elimOp, out tmpStr, out as_uword, (yy_err_gen_ptr)this.yy_lex_cur_inp().yy_inp_cur_err()))
                		{
                			sym = this.yy_symtab_lookup_only_kw(tmpStr, tmpStr.Length, 1);
                			tok = (((sym) == null) ? YY_IDENT_ : sym.yy_sym_tkn_type());
                			this.yy_lex_rdc(tok);
                			// Outside these ranges the token keeps its keyword code or YY_IDENT_,
                			// and its number stays -1.
                			if (tok != YY_IDENT_ && (tok >= L_ && tok <= PAD_ || (tok <= DB_ && tok >= FB_) || tok == GDT_))
                			{
                				this.yy_lex_rslt().yy_int(as_uword);
                			}
                
                		}
                		else
                		{
                			this.yy_lex_rdc(YY_IDENT_);
                		}
                	}
                	else if (
                		yy_text_acts.NowState.Operator == AwlOperator.Undefined &&
                		(tok >= CALL_ && tok <= T_) &&
                		yy_text_acts.CurrentBlockType != BlockClass.NotInBlock)
                	{
                		// A prefixed keyword becomes an operation only if the context has a block
                		// type other than NotInBlock. Unlike case 4, it is not excluded in
                		// ActualParameter context.
                		yy_text_acts.NowState.OperationInfo = Token2OperationInfo.Info[tok - CALL_];
                		if (yy_text_acts.NowState.Operator != AwlOperator.Undefined)
                			this.yy_lex_rdc(MNEMONIC_);
                	}
                }
                // Unlike case 4, no ":" is appended here. as_string is set only after the token
                // code has been settled.
                yy_text_acts.NowState.Add(yy_ident);
                yy_lex_rslt().as_string = yy_ident;
                			return;
            break;
            }
                
              // Quoted symbol. A leading '#' gives local scope and any other first character gives
              // global scope. The line number is stored on the result, which only this case does.
              case 6: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_ident = this.yy_lex_token();
                this.yy_lex_rslt().as_string = yy_ident;
                this.yy_lex_rslt().LineNumber = this.yy_cur_lineno();
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                this.yy_lex_rslt().yy_int(-1);
                // Indexing the first character assumes the lexer never hands over an empty match
                // for this action.
                if (yy_ident[0] == '#')
                {
                	this.yy_lex_rslt().as_Scope = OperandScope.LocalValue;
                }
                else
                {
                	this.yy_lex_rslt().as_Scope = OperandScope.GlobalValue;
                }
                int strl = this.yy_lex_len();
                // A missing closing quote is reported, but the token is still returned with its
                // text and scope. Parsing goes on as if the quote were there.
                if (yy_ident[yy_ident.Length-1] != '"')
                {
                	this.yy_err_report(4407, Array.Empty<object>());        // missed string terminator (in old compilers this is no error!)
                	// string truncated: ‘{0}’ 
                }
                yy_text_acts.SetIdentInfo(this.yy_cur_lineno(), strl);
                yy_text_acts.NowState.Add(yy_ident);  
                			return;
            break;
            }
                
              // The matched text is consumed with no effect on the result or on NowState, so it
              // leaves no trace in the added text or the blank count.
              case 7: 
            { 
                			return;
            break;
            }
                
              // Keyword followed by a dot. Its keyword code is the token code. In instruction
              // context it must name an operation, or an error is reported with the keyword text.
              case 8: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_ident = this.yy_lex_token();
                sym = this.yy_symtab_lookup_only_kw(yy_ident, this.yy_lex_len(), 1);
                yy_lex_rslt().as_string = yy_ident;
                int tok = (((sym) == null) ? YY_IDENT_ : sym.yy_sym_tkn_type());
                this.yy_lex_rslt().yy_int(-1);
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                // This code holds in Component, Declaration and ActualParameter contexts, and
                // whenever an operator is already set, because the check below is skipped there.
                this.yy_lex_rdc(tok); // Mnemonic_
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                // do check here: in Decl and actualParameter no check!
                if (yy_text_acts.NowState.Context != ParserLexingContext.Component &&
                	yy_text_acts.NowState.Context != ParserLexingContext.Declaration &&
                	yy_text_acts.NowState.Context != ParserLexingContext.ActualParameter &&
                	yy_text_acts.NowState.Operator == AwlOperator.Undefined)
                {
                	// Only codes in CALL_..T_ have an entry in Token2OperationInfo.Info. Any other
                	// code is reported instead of being used as an index.
                	if (tok < CALL_ || tok > T_)
                	{
                		// The token keeps its non-mnemonic code after the error. NowState still
                		// gets the text.
                		this.yy_err_report(4324, new object[]{yy_ident});
                		// 'statement_DOT_' is not a valid operation.
                	}
                	else
                	{
                		// Unlike cases 4 and 5, MNEMONIC_ is set without checking whether the
                		// chosen entry gave a defined operator.
                		yy_text_acts.NowState.OperationInfo = Token2OperationInfo.Info[tok - CALL_];
                		this.yy_lex_rdc(MNEMONIC_);
                	}
                }
                yy_text_acts.NowState.Add(yy_ident);
                			return;
            break;
            }
                
              // Title line. Its text goes to the context as a title, and the title string
              // extracted by TitleString becomes as_string.
              case 9: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_ident = this.yy_lex_token();
                // The line counter is advanced before the title is reported, so the title is
                // recorded against the following line number. Case 32 reports first and then
                // advances.
                this.yy_cur_lineno(this.yy_cur_lineno() + 1);
                string title = ParserUtilities.TitleString(yy_ident);
                // The false argument is the one that tells this call apart from the newline call
                // in case 32, which passes true.
                yy_text_acts.IndicateNewLineOrTitleOrLineComment(this.yy_cur_lineno(), title, false);
                //  make title visible in code preview
                yy_text_acts.NowState.Add(yy_ident, true, false);
                // as_string holds only the extracted title, while NowState got the whole matched
                // text.
                this.yy_lex_rslt().as_string = title;
                			return;
            break;
            }
                
              // Decimal literal that may carry a "10#" prefix. NowState gets the full text, but
              // the value is parsed without the prefix.
              case 10: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_ident = this.yy_lex_token();
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add(yy_ident);
                // For example, "10#1_000" is parsed as "1_000". The prefix test is case-sensitive
                // and checks only this exact prefix.
                if (yy_ident.StartsWith("10#"))
                {
                	yy_ident = yy_ident.Substring(3, yy_ident.Length-3);
                }
                // The parse returns the value and sets the data type through the out parameter.
                // The bool named unused is true on success, yy_n counts underline markers, and the
                // type is written straight into the result.
                this.yy_lex_rslt().as_ulint = ParserUtilities.ParseUnderlinedULInt64Value(yy_ident, out unused, out yy_n, out this.yy_lex_rslt().as_DataType);
                // When the flag is false, the range error is raised and the type becomes UNLINKED.
                // The parsed value is still stored.
                if (!unused)
                {
                	this.yy_err_report(4312, Array.Empty<object>());
                	// ‘{0}’ is outside the range of representable values for the data type ‘{1}’.
                	this.yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                }
                // Signed types format as Signed. All others use Unsigned_NoSign, including
                // UNLINKED after an error.
                if (ParserUtilities.IsSignedType(this.yy_lex_rslt().as_DataType))
                {
                	this.yy_lex_rslt().format = Format.Signed;
                }
                else
                {
                	this.yy_lex_rslt().format = Format.Unsigned_NoSign; // The USINT etc is valid for operands but you may not type it before a literal
                }
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                // yy_n greater than 0 means the text had underline separators. For example,
                // "1_000" gives true.
                this.yy_lex_rslt().as_ContainsUnderline = yy_n > 0;
                // as_string is read again from the lexer, so it keeps the "10#" prefix that was
                // stripped for parsing.
                this.yy_lex_rslt().as_string = this.yy_lex_token();
                // The 64-bit value is cast to int, which in an unchecked context keeps only the
                // low 32 bits. For example, 4294967297 becomes 1.
                this.yy_lex_rslt().yy_int(((int)(this.yy_lex_rslt().as_ulint)));
                
                			return;
            break;
            }
                
              // Octal literal. A sign anywhere in the text is an error, and otherwise the value is
              // parsed and given a type that fits the context's ExpectedType.
              case 11: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_ident = this.yy_lex_token();
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add(yy_ident);
                // out underline and sign before compiling the value
                if (yy_ident.Contains("+") || yy_ident.Contains("-"))
                {
                	// The error argument is the token's third character, taken by index. On this
                	// path as_ulint and as_ContainsUnderline are not assigned.
                	this.yy_err_report(4196, new object[]{yy_ident[2]});
                	// ‘{0}’ affects the value so '‘+’ or ‘-’ is not allowed.
                	this.yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                }
                else
                {
                	TypeClass yy_valTypeOct;
                	// Returns the value, a success flag in the variable named unused, the natural
                	// type of the literal and the underline count.
                	ulong value = ParserUtilities.ParseUnderlinedOctalValue(yy_ident, out unused, out yy_valTypeOct, out yy_n);
                	if (!unused)
                	{
                		this.yy_err_report(4302, Array.Empty<object>());
                		// ‘{0}’ is invalid
                		this.yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                	}
                	else
                	{
                		// SetToExpectedType chooses the final type from the value, the literal's
                		// own type and the ExpectedType of the context.
                		this.yy_lex_rslt().as_DataType = ParserUtilities.SetToExpectedType(value, yy_valTypeOct, yy_text_acts.ExpectedType);
                	}
                	// The value is stored even when parsing failed, together with the UNLINKED
                	// type.
                	this.yy_lex_rslt().as_ulint = value;
                	this.yy_lex_rslt().as_ContainsUnderline = yy_n > 0;
                }
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                this.yy_lex_rslt().format = Format.Octal;
                this.yy_lex_rslt().yy_int(-1);
                this.yy_lex_rslt().as_string = yy_ident;
                			return;
            break;
            }
                
              // Hexadecimal literal. It follows the octal case step by step, except that the error
              // argument is the fourth character and the format is Hex.
              case 12: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_ident = this.yy_lex_token();
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add(yy_ident);
                // out underline and sign before compiling the value
                if (yy_ident.Contains("+") || yy_ident.Contains("-"))
                {
                	// The index here is 3, whereas the octal and binary cases use 2.
                	this.yy_err_report(4196, new object[]{yy_ident[3]});
                	// ‘{0}’ affects the value so '‘+’ or ‘-’ is not allowed.
                	this.yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                }
                else
                {
                	TypeClass yy_valTypeHex;
                	// Same out-parameter meanings as in the octal case. A false flag leads to the
                	// invalid-value error.
                	ulong value = ParserUtilities.ParseUnderlinedHexvalue(yy_ident, out unused, out yy_valTypeHex, out yy_n);
                	if (!unused)
                	{
                		this.yy_err_report(4302, Array.Empty<object>());
                		// ‘{0}’ is invalid
                		this.yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                	}
                	else
                	{
                		this.yy_lex_rslt().as_DataType = ParserUtilities.SetToExpectedType(value, yy_valTypeHex, yy_text_acts.ExpectedType);
                	}
                
                	this.yy_lex_rslt().as_ulint = value;
                	this.yy_lex_rslt().as_ContainsUnderline = yy_n > 0;
                }
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                this.yy_lex_rslt().format = Format.Hex;
                this.yy_lex_rslt().yy_int(-1);
                this.yy_lex_rslt().as_string = yy_ident;
                			return;
            break;
            }
                
              // Counter literal. It has no sign check and no expected-type step, and a successful
              // parse is always typed Word.
              case 13: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_ident = this.yy_lex_token();
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add(yy_ident);
                // Returns the counter value as uint, which is widened to ulong when stored. The
                // flag and underline count have the same meaning as in the other numeric cases.
                uint value = ParserUtilities.ParseUnderlinedCountervalue(yy_ident, out unused, out yy_n);
                if (!unused)
                {
                	this.yy_err_report(4302, Array.Empty<object>());
                	// ‘{0}’ is invalid
                	this.yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                	
                }
                else
                {
                	// On success the type is fixed to Word whatever the context's ExpectedType is.
                	this.yy_lex_rslt().as_DataType = TypeClass.Word;
                }
                yy_lex_rslt().as_ulint = value;
                yy_lex_rslt().as_ContainsUnderline = yy_n > 0;
                this.yy_lex_rslt().yy_int(-1);
                this.yy_lex_rslt().format = Format.Counter;
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                this.yy_lex_rslt().as_string = yy_ident;
                			return;
            break;
            }
                
              // Binary literal. It follows the octal case, with a sign check on the third
              // character and the Binary format.
              case 14: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_ident = this.yy_lex_token();
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add(yy_ident);
                // out underline and sign before compiling the value
                if (yy_ident.Contains("+") || yy_ident.Contains("-"))
                {
                	// On the sign-error path as_ulint and as_ContainsUnderline are not assigned,
                	// as in the octal and hex cases.
                	this.yy_err_report(4196, new object[]{yy_ident[2]});
                	// ‘{0}’ affects the value so '‘+’ or ‘-’ is not allowed.
                	this.yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                }
                else
                {
                	TypeClass yy_valTypeBin;
                	// The type chosen afterwards by SetToExpectedType depends on both the parsed
                	// value and ExpectedType.
                	ulong value = ParserUtilities.ParseUnderlinedBinaryvalue(yy_ident, out unused, out yy_valTypeBin, out yy_n);
                	if (!unused)
                	{
                		this.yy_err_report(4302, Array.Empty<object>());
                		// ‘{0}’ is invalid
                		this.yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                	}
                	else
                	{
                		this.yy_lex_rslt().as_DataType = ParserUtilities.SetToExpectedType(value, yy_valTypeBin, yy_text_acts.ExpectedType);
                	}
                
                	this.yy_lex_rslt().as_ulint = value;
                	this.yy_lex_rslt().as_ContainsUnderline = yy_n > 0;
                }
                this.yy_lex_rslt().format = Format.Binary;
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                this.yy_lex_rslt().yy_int(-1);
                this.yy_lex_rslt().as_string = yy_ident;
                			return;
            break;
            }
                
              // Decimal literal without the prefix handling of case 10. It may give a bit-string
              // type that is formatted as signed when the text has a minus sign.
              case 15: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_ident = this.yy_lex_token();
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add(yy_ident);
                // The number is first set to 0 and then replaced at the end by the truncated
                // value.
                this.yy_lex_rslt().yy_int(0);
                this.yy_lex_rslt().as_ulint = ParserUtilities.ParseUnderlinedULInt64Value(yy_ident, out unused, out yy_n, out this.yy_lex_rslt().as_DataType);
                if (!unused)
                {
                	this.yy_err_report(4312, Array.Empty<object>());
                	// ‘{0}’ is outside the range of representable values for the data type ‘{1}’.
                	this.yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                }
                if (ParserUtilities.IsSignedType(this.yy_lex_rslt().as_DataType))
                {
                	this.yy_lex_rslt().format = Format.Signed;
                }
                else
                {
                	this.yy_lex_rslt().format = Format.Unsigned_NoSign; // The USINT etc is valid for operands but you may not type it before a literal
                	// For Byte, Word, DWord and LWord results, a '-' anywhere in the text switches
                	// the format to Signed. For example, a negative literal typed Word is shown
                	// with its sign.
                	if (this.yy_lex_rslt().as_DataType == TypeClass.Byte || this.yy_lex_rslt().as_DataType == TypeClass.Word || this.yy_lex_rslt().as_DataType == TypeClass.DWord || this.yy_lex_rslt().as_DataType == TypeClass.LWord)
                	{
                		// The test looks for '-' anywhere in the text, not only in first position.
                		if (yy_ident.Contains("-"))
                		{
                			this.yy_lex_rslt().format = Format.Signed;
                		}
                	}
                }
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                this.yy_lex_rslt().as_ContainsUnderline = yy_n > 0;
                this.yy_lex_rslt().as_string = this.yy_lex_token();
                // As in case 10, only the low 32 bits of the value reach the int slot in an
                // unchecked context.
                this.yy_lex_rslt().yy_int(((int)(this.yy_lex_rslt().as_ulint)));
                
                			return;
            break;
            }
                
              // Range operator "..". It adds its text and blank count and changes no token value.
              case 16: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add("..");
                			return;
            break;
            }
                
              // Real literal. The type comes from an optional REAL# or LREAL# prefix. Without a
              // prefix it is LREAL, or R_EAL when ExpectedType is UNLINKED or R_EAL.
              case 17: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_ident = this.yy_lex_token();
                /// Can occur for the I/O address calculation of AT conjunct parts:   array[1..3, 1..INT#3]
                /// it ist not the real result value type
                yy_lex_rslt().as_DataType = TypeClass.LREAL;
                // ExpectedType comes from the parser context. Without a prefix, every other
                // expected type leaves LREAL.
                if ((yy_text_acts.ExpectedType) == TypeClass.UNLINKED || (yy_text_acts.ExpectedType) == TypeClass.R_EAL)
                {
                	yy_lex_rslt().as_DataType = TypeClass.R_EAL;
                }
                yy_lex_rslt().formatFlags = FormatFlags.None;
                string tmp = yy_ident;
                // The prefix is matched ignoring case and always overrides the type chosen from
                // ExpectedType. For example, "lreal#1.5" gives as_string "1.5", type LREAL and the
                // IECType flag.
                if (tmp.StartsWith("REAL#", System.StringComparison.InvariantCultureIgnoreCase))
                {
                	yy_ident = yy_ident.Substring("REAL#".Length);
                	yy_lex_rslt().formatFlags = FormatFlags.IECType;
                	yy_lex_rslt().as_DataType = TypeClass.R_EAL;
                }
                else if (tmp.StartsWith("LREAL#", System.StringComparison.InvariantCultureIgnoreCase))
                {
                	yy_ident = yy_ident.Substring("LREAL#".Length);
                	yy_lex_rslt().formatFlags = FormatFlags.IECType;
                	yy_lex_rslt().as_DataType = TypeClass.LREAL;
                }
                yy_lex_rslt().as_string = yy_ident; // without #
                // The text without its prefix must pass either the real-constant test or the
                // array-range test. Otherwise the type is UNLINKED and an error is reported with
                // the full token.
                if (!ParserUtilities.IsRealConst(yy_ident) && !ParserUtilities.IsArrayRange(yy_ident))
                {
                	yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                	this.yy_err_report(4196, new object[]{this.yy_lex_token()});
                }
                // Float is set even when the constant failed the test. NowState gets the raw token
                // with its prefix.
                yy_lex_rslt().format = Format.Float;
                yy_text_acts.NowState.Add(this.yy_lex_token());
                			return;
            break;
            }
                
              // Duration literal. Text starting with 'l' or 'L' is parsed as a long duration into
              // as_ulint. Other text is parsed into the int slot and typed S5TIME or R_TIME.
              case 18: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_ident = this.yy_lex_token();
                bool correctNumber = true;
                bool correctDate = true;
                bool validTimeNum = true;
                bool is1999 = false;
                // The type starts as UNLINKED and changes only after a fully valid parse. The
                // three flags start true and are overwritten by whichever parse runs.
                yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                // This test and the one below are complementary, so exactly one parser runs per
                // token.
                if (yy_ident[0] != 'l' && yy_ident[0] != 'L')
                {
                	// The returned int goes into the int slot. is1999 picks the S5TIME type with
                	// the S5Time format instead of R_TIME with the Time format.
                	this.yy_lex_rslt().yy_int(ParserUtilities.ParseDuration(yy_ident, out validTimeNum, out correctDate, out correctNumber, out is1999));
                	if (validTimeNum && correctDate && correctNumber)
                	{
                		yy_lex_rslt().as_DataType = is1999?TypeClass.S5TIME:TypeClass.R_TIME;
                		yy_lex_rslt().format = is1999?Format.S5Time:Format.Time;
                	}
                }
                // The long form writes as_ulint and always uses the Time format. is1999 stays
                // false here.
                if (yy_ident[0] == 'l' || yy_ident[0] == 'L')
                {
                	yy_lex_rslt().as_ulint =(ulong) ParserUtilities.ParseLTimeDuration(yy_ident, out validTimeNum, out correctDate, out correctNumber);
                	if (validTimeNum && correctDate && correctNumber)
                	{
                		yy_lex_rslt().as_DataType = TypeClass.LTIME;
                		yy_lex_rslt().format = Format.Time;
                	}
                }
                // A bad date part is reported separately from the number checks that follow.
                if (!correctDate)
                {
                	this.yy_err_report(4326, new object[]{yy_ident});
                	// ‘{0}’ is not a valid value for the data type ‘{1}’.
                }
                // An overflow takes priority over an invalid number, so an overflowing token is
                // never also reported as invalid. The name in the message depends on is1999, which
                // is always false for long durations.
                if (!correctNumber)
                {
                	// Only the short-form parse can set is1999, so the S5Time message comes only
                	// from that path.
                	if (is1999)
                	{
                		this.yy_err_report(4328, new object[]{"S5Time"});
                		// overflow in ‘{0}’.
                	}
                	else
                	{
                		this.yy_err_report(4328, new object[]{"Time"});
                		// overflow in ‘{0}’.
                	}
                }
                else if (!validTimeNum)
                {
                	// Reached only when the number did not overflow but the value is still not
                	// valid.
                	this.yy_err_report(4326, new object[]{yy_ident});
                	// ‘{0}’ is not a valid value for the data type ‘{1}’.
                }
                yy_text_acts.NowState.Add(this.yy_lex_token());
                yy_lex_rslt().as_string = yy_ident;
                			return;
            break;
            }
                
              // Consumed without any effect, like case 7.
              case 19: 
            { 
                			return;
            break;
            }
                
              // Date literal. The three parse flags each report their own error, and any false
              // flag makes the type UNLINKED.
              case 20: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_ident = this.yy_lex_token();
                bool validTimeNum, correctDate, correctNumber;
                // The date value comes back as a ushort and is stored in the result's as_uword
                // slot.
                as_uword = ParserUtilities.ParseDate(yy_ident, out validTimeNum, out correctDate, out correctNumber);
                if (!validTimeNum)
                {
                	this.yy_err_report(4302, Array.Empty<object>());
                	// ‘{0}’ is invalid.
                }
                if (!correctDate)
                {
                	this.yy_err_report(4326, new object[]{yy_ident});
                	// ‘{0}’ is not a valid value for the data type ‘{1}’.
                }
                if (!correctNumber)
                {
                	this.yy_err_report(4329, new object[]{yy_ident});
                	// Conversion ‘{0}’ lead to an overflow.
                }
                // DATE is given only when all three flags are true. The value and the Date format
                // are stored in either case.
                if (!validTimeNum || !correctDate || !correctNumber)
                {
                	yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                }
                else
                {
                	this.yy_lex_rslt().as_DataType = TypeClass.DATE;
                }
                // The ushort date value is written even when a check failed.
                this.yy_lex_rslt().as_uword = as_uword;
                yy_text_acts.NowState.Add(this.yy_lex_token());
                this.yy_lex_rslt().format = Format.Date;
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                this.yy_lex_rslt().as_string = yy_ident;
                			return;
            break;
            }
                
              // Time-of-day literal. Short text is tried with ParseTimeOfDay first. Text starting
              // with 'l' or 'L', or short text that fails, goes to ParseLTimeOfDay, whose flags
              // replace the first ones.
              case 21: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_ident = this.yy_lex_token();
                bool correctMs = true;
                bool validDaytimeNum = true;
                yy_n = 0;
                yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                // Only short-form text is parsed here. For 'l' or 'L' text, yy_n stays 0.
                if (yy_ident[0] != 'l' && yy_ident[0] != 'L')
                {
                	yy_n = ParserUtilities.ParseTimeOfDay(yy_ident, out correctMs, out validDaytimeNum);
                }
                // The int slot keeps the short-form result even when the long-form parse runs
                // afterwards.
                this.yy_lex_rslt().yy_int(yy_n);
                // as_ulint is cleared so that a short-form success leaves 0 there.
                yy_lex_rslt().as_ulint = 0;
                // A short-form failure gets a second try with the long parser. For example, text
                // the short parser rejects but the long one accepts ends up as LTIME_OF_DAY.
                if (yy_ident[0] == 'l' || yy_ident[0] == 'L' || (!validDaytimeNum || !correctMs))
                {
                	yy_lex_rslt().as_ulint =(ulong) ParserUtilities.ParseLTimeOfDay(yy_ident, out correctMs, out validDaytimeNum);
                	if (correctMs && validDaytimeNum)
                	{
                		yy_lex_rslt().as_DataType = TypeClass.LTIME_OF_DAY;
                	}
                }
                if (!correctMs)
                {
                	this.yy_err_report(4302, Array.Empty<object>());
                	// ‘{0}’ is invalid.
                }
                if (!validDaytimeNum)
                {
                	this.yy_err_report(4326, new object[]{yy_ident});
                	// ‘{0}’ is not a valid value for the data type ‘{1}’.
                }
                // Valid short-form text was never given a type by the long branch, so it is set to
                // TIME_OF_DAY here. A valid long form is already LTIME_OF_DAY.
                if (correctMs && validDaytimeNum && yy_lex_rslt().as_DataType == TypeClass.UNLINKED)
                {
                	yy_lex_rslt().as_DataType = TypeClass.TIME_OF_DAY;
                }
                yy_text_acts.NowState.Add(this.yy_lex_token());
                this.yy_lex_rslt().format = Format.Tod;
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                this.yy_lex_rslt().as_string = yy_ident;
                			return;
            break;
            }
                
              // Date-and-time literal parsed into an S7DateLTime object. The object goes to the
              // result's pointer slot and the type is LDATE_AND_TIME on success.
              case 22: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_ident = this.yy_lex_token();
                bool correctDate = true;
                bool validDaytimeNum = true;
                // Both flags are reported on their own. Either failure makes the type UNLINKED,
                // but the object is still stored.
                S7DateLTime dat = ParserUtilities.ParseDateAndLTime(yy_ident, out correctDate, out validDaytimeNum);
                if (!correctDate)
                {
                	this.yy_err_report(4302, Array.Empty<object>());
                	// ‘{0}’ is invalid.
                }
                if (!validDaytimeNum)
                {
                	this.yy_err_report(4326, new object[]{yy_ident});
                	// ‘{0}’ is not a valid value for the data type ‘{1}’.
                }
                if (!correctDate || !validDaytimeNum)
                {
                	this.yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                }
                else
                {
                	this.yy_lex_rslt().as_DataType = TypeClass.LDATE_AND_TIME;
                }
                // The pointer slot holds the whole parsed object, rather than the numeric fields
                // used by the other literals.
                this.yy_lex_rslt().yy_ptr(dat);
                yy_text_acts.NowState.Add(this.yy_lex_token());
                this.yy_lex_rslt().format = Format.Dtl;
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                this.yy_lex_rslt().as_string = yy_ident;
                			return;
            break;
            }
                
              // Date-and-time literal. Text starting with 'l' or 'L' becomes a numeric
              // LDATE_AND_LTIME in as_ulint. Other text becomes an S7DateTime object in the
              // pointer slot typed DATE_AND_TIME.
              case 23: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_ident = this.yy_lex_token();
                bool correctDate;
                bool validDaytimeNum;
                // Both branches set correctDate and validDaytimeNum through out parameters, which
                // the error checks after the if/else rely on.
                if (yy_ident[0] == 'l' || yy_ident[0] == 'L')
                {
                	yy_lex_rslt().as_ulint =(ulong) ParserUtilities.ParseLDateAndTime(yy_ident, out correctDate, out validDaytimeNum);
                	if ((!correctDate || !validDaytimeNum))
                	{
                		yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                	}
                	else
                	{
                		yy_lex_rslt().as_DataType = TypeClass.LDATE_AND_LTIME;
                	}
                }
                else
                {
                	// Only this branch sets the pointer slot. The long branch leaves it unassigned
                	// for this token.
                	S7DateTime dt = ParserUtilities.ParseDateAndTime(yy_ident, out correctDate, out validDaytimeNum);
                	if ((!correctDate || !validDaytimeNum))
                	{
                		yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                	}
                	else
                	{
                		yy_lex_rslt().as_DataType = TypeClass.DATE_AND_TIME;
                	}
                	yy_lex_rslt().yy_ptr(dt);
                }
                // The errors are reported from whichever parse ran, after the type has already
                // been decided.
                if (!correctDate)
                {
                	this.yy_err_report(4302, Array.Empty<object>());
                	// ‘{0}’ is invalid.
                }
                if (!validDaytimeNum)
                {
                	this.yy_err_report(4326, new object[]{yy_ident});
                	// ‘{0}’ is not a valid value for the data type ‘{1}’.
                }
                yy_text_acts.NowState.Add(this.yy_lex_token());
                this.yy_lex_rslt().format = Format.Dtl;
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                this.yy_lex_rslt().as_string = yy_ident;
                			return;
            break;
            }
                
              // Character-string literal. The text is Unicode-normalized, to form C when
              // String.Normalize() has no argument, and checked for a proper terminator.
              case 24: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                // as_string gets the normalized text, while NowState gets the raw token a few
                // lines down, so the two can differ in code units.
                yy_ident = this.yy_lex_token().Normalize();
                this.yy_lex_rslt().as_DataType = TypeClass.STRING;
                // An invalid string is reported and typed UNLINKED, but its text is still returned
                // as Text.
                if (!ParserUtilities.IsValidString(yy_ident))
                {
                	this.yy_err_report(4406, Array.Empty<object>());
                	this.yy_lex_rslt().as_DataType = TypeClass.UNLINKED;
                	// ‘{0}’ missed string terminator ‘'’ at the end ?
                }
                // This stores the normalized form, not the raw token.
                this.yy_lex_rslt().as_string = yy_ident;
                this.yy_lex_rslt().format = Format.Text;
                this.yy_lex_rslt().formatFlags = FormatFlags.None;
                yy_text_acts.NowState.Add(this.yy_lex_token());
                			return;
            break;
            }
                
              // Comma separator. It adds its text and blank count.
              case 25: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add(",");
                			return;
            break;
            }
                
              // Colon separator. It only adds its text and blank count.
              case 26: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add(":");
                			return;
            break;
            }
                
              // Semicolon. It ends a statement in the added text and sets SemicolonSeen on the
              // state.
              case 27: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                // Both flags are true, as for the newline in case 32, unlike the plain Add used
                // for other punctuation.
                yy_text_acts.NowState.Add(";", true, true);
                // The flag stays set on NowState. Nothing in this method clears it.
                yy_text_acts.NowState.SemicolonSeen = true;
                			return;
            break;
            }
                
              // Closing bracket. It adds its text and blank count only.
              case 28: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add("]");
                			return;
            break;
            }
                
              // Opening bracket. It adds its text and blank count only.
              case 29: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add("[");
                			return;
            break;
            }
                
              // Opening brace. It switches the context to Declaration, so identifiers inside it
              // follow the Declaration rules of cases 4 and 5.
              case 30: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_text_acts.NowState.Add("{");
                // Case 3 sets the same context.
                yy_text_acts.NowState.Context = ParserLexingContext.Declaration;
                			return;
            break;
            }
                
              // Closing brace. It adds its text but leaves Context unchanged.
              case 31: 
            { 
                yy_lex_rslt().as_BlankDelta =(ushort) yy_text_acts.NowState.NumberOfBlanksSinceLastToken;
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                // Only the text is added. The Declaration context set by "{" is not undone here.
                yy_text_acts.NowState.Add("}");
                			return;
            break;
            }
                
              // Newline. It is reported to the context with the line it ends, and then the counter
              // moves on.
              case 32: 
            { 
                // Reported before the increment. Swapping these two lines would record each
                // newline one line too late.
                yy_text_acts.IndicateNewLineOrTitleOrLineComment(this.yy_cur_lineno(), "\n", true);
                // Every later token records this new line number through SetIdentInfo and
                // LineNumber.
                this.yy_cur_lineno(this.yy_cur_lineno() + 1);
                yy_text_acts.NowState.Add("\n", true, true);
                			return;
            break;
            }
                
              // Whitespace. It adds its width as blank columns and passes the text to
              // AddWhiteSpace rather than Add. No result field is set.
              case 33: 
            { 
                yy_text_acts.AddBlankColumns(this.yy_lex_len());
                yy_ident = this.yy_lex_token();
                // NowState's blank count, which the next token copies into as_BlankDelta, depends
                // on this whitespace.
                yy_text_acts.NowState.AddWhiteSpace(yy_ident);
                			return;
            break;
            }
                
              // Comment. IndicateComment returns in yy_n the number of lines to advance and says
              // whether the comment is a whole-line comment. The line counter then moves on by
              // yy_n.
              case 34: 
            { 
                yy_text_acts.AddBlankColumns(this.yy_lex_len ());
                yy_ident = this.yy_lex_token ();
                bool lineCommentOnly;
                // The current blank count is passed along with the line and text, so the context
                // knows how far the comment is indented.
                yy_text_acts.IndicateComment(this.yy_cur_lineno(), yy_ident, yy_text_acts.NowState.NumberOfBlanksSinceLastToken, out yy_n, out lineCommentOnly);
                // The second flag is true only for a comment that spans lines, which is when yy_n
                // is not 0.
                yy_text_acts.NowState.Add(yy_ident, yy_n != 0, lineCommentOnly);
                // A whole-line comment also reports a newline, with false as the last argument, so
                // the line it stands on is recorded as a line of its own.
                if (lineCommentOnly)
                {
                	yy_text_acts.IndicateNewLineOrTitleOrLineComment(this.yy_cur_lineno(), "\n", false); // so that the last needed line is not lost in co parse (line comment whole line (" // "???))
                }
                this.yy_cur_lineno(this.yy_cur_lineno() + yy_n);
                			return;
            break;
            }
                // The lexer tables produced an action index with no case. This is treated as
                // fatal.
                default: 
            { 
                // Dumps the lexer state to the current error output and then reports the index,
                // converted to a string, as the error argument.
                this.yy_lex_dmp(this.yy_lex_cur_err (), "bad lexer opcode");
                this.yy_err_report(yy_err_num_lex_act_, new object[]{yy_err.yy_err_number_string(yy_lex_action_index)});
                // Stops lexing, so no further tokens are delivered after the report.
                this.yy_lex_abort();
                			return;
            break;
            }
               
            }
    }
        }
}
