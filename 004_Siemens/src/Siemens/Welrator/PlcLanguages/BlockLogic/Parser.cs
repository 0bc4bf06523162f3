using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using AwlOperator = Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator;
using yy_buf_loc_ptr = yy_lol.yy_buf_loc_ptr;
using yy_err = yy_lol.yy_err;
using yy_errmsg_dflt_ptr = yy_lol.yy_errmsg_dflt_ptr;
using yy_lex_dflt_obj = yy_lol.yy_lex_dflt_obj;
using yy_lex_kw_obj = yy_lol.yy_lex_kw_obj;
using yy_lex_tiaawl_obj = yy_lol.yy_lex_tiaawl_obj;
using yy_lex_type_const = yy_lol.TokenType;
using yy_psr_dflt_obj = yy_lol.yy_psr_dflt_obj;
using yy_psr_dflt_ptr = yy_lol.yy_psr_dflt_ptr;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Class for AWL parser.<br/> 
	/// The parser is multithread-capable, but NOT reentrant.
	/// </summary>
	public sealed class Parser : IParserInternal
	{
		#region Constructor
		/// <summary>
		/// Create and initialize a new parser
		/// </summary>
		/// <param name="mnemonic">Either German or international Awl</param>
		/// <param name="stringInput">Input is a string, otherwise a file</param>
		public Parser(Mnemonic mnemonic = Mnemonic.AWL, bool stringInput = true)
		{
			Mnemonic = mnemonic;

			int err_table_size;
			yy_errmsg_dflt_ptr[] errmsg_tbl;

			errmsg_tbl = yy_myerr_lookup_tbl_obj.yy_myerr_tbl;
			err_table_size = yy_myerr_lookup_tbl_obj.yy_err_tbl_max_;
			ErrorObject = new ParserError(errmsg_tbl, err_table_size);
			ErrorObject.SetError += this.yy_err_SetError;

			ParserInputContext input_stream;

			yy_lex_dflt_obj lexical_analyzer;

			// The input context type is fixed here and cannot change. Operand, Line, Network,
			// Varsection, InitValue, ParseProgram and Absolute cast yy_inp to ParserStringContext
			// and need stringInput == true. File casts to ParserFileContext and needs stringInput
			// == false. The wrong mode throws InvalidCastException.
			if (stringInput == false)
			{
				input_stream = new ParserFileContext(ErrorObject, mnemonic);
			}
			else
			{
				input_stream = new ParserStringContext(ErrorObject, mnemonic);
			}

			yy_inp = input_stream;

			//set the keywordlist for lexical analyzer - however: the parser could already be IN USE
			//this must be done here.            
			yy_lex_tiaawl_obj.yy_lex_tiaawl_kw_tbl = mnemonic == Mnemonic.STL ? m_InternationalKeywords : m_GermanKeywords;

			// The keyword table assigned above is a static field on the lexer type, so it is
			// shared by every parser instance. The mnemonic of the most recently constructed
			// parser decides it for all of them. Parser's type initializer runs before this
			// constructor body, so m_GermanKeywords has already captured the table as it was
			// before this assignment.
			lexical_analyzer = new yy_lex_dflt_obj(yy_inp, new yy_lol.yy_symtab_dflt_obj(), 0);

			yy_parser = new yy_psr_dflt_obj(lexical_analyzer, 0, 523);

			ErrorObject.Input = yy_inp;
			yy_err.yy_err_failsafe_obj(null);
		}


		#endregion

		#region Public methods ISTParser

		/// <summary>
		/// Parses an AWL operand and returns an XML description of it.
		/// </summary>
		/// <param name="name">The AWL operand</param>
		/// <param name="xmlDescr">Xml description implementing DomainModel.AwlStatement.Argument.xsd</param>
		/// <param name="errColumns">Array of columns (0-based) where parsing errors found in name.</param>
		/// <param name="xrefLoc">Optional information necessary for generation of crossreference entry, if 'xrefLoc' is NULL no xref will be created.</param>
		/// <returns>success</returns>
		public bool Operand(string name, out string xmlDescr, out int[] errColumns, CrossRefLocation? xrefLoc)
		{
			IIdent dummy;
			bool success;

			// dummy may come back null when parsing fails. It is still passed on, and SetActPara
			// then drops the operand.
			success = Operand(name, out dummy, out errColumns, xrefLoc);

			bool isEndOfLine;
			int statementnum, lineNum, column;
			ICallInfoInternal call = new CallInfo();

			//always create at least for one operand the list
			call.ParaNum = 1;
			// The UId comes from xrefLoc first, then from UIdProvider. With neither available it
			// stays 0.
			int uId = 0;
			if (xrefLoc.HasValue)
			{
				uId = xrefLoc.Value.UId;
			}
			else if (UIdProvider != null)
			{
				uId = UIdProvider.GetUId();
			}

			//SetActPara removes operand if dummy is null!
			call.SetActPara(1, new AwlReference(uId, dummy));

			string comment = yy_inp.ParserContext.GetLastComment(out isEndOfLine, out statementnum, out lineNum, out column, false);
			TokenType tt = isEndOfLine ? TokenType.CMNT : TokenType.CMNT_ENDOFLINE;

			if (!string.IsNullOrEmpty(comment))
			{
				// The comment gets its own UId. The reset to 0 keeps it from reusing the operand's
				// UId when no provider is set.
				uId = 0;
				if (UIdProvider != null)
				{
					uId = UIdProvider.GetUId();
				}
				call.SetActParaComment(1, new CommentItem(0, comment, column, lineNum, 0, tt, uId));
			}

			StringWriter writer = new StringWriter();

			XmlTextWriter XmlWriter = new XmlTextWriter(writer);
			// The value returned is the result of GetXmlParas. Parse errors reach the caller
			// through errColumns.
			success = call.GetXmlParas(XmlWriter);
			// XmlTextWriter is flushed before the StringWriter is read, so all written XML is in
			// the string.
			XmlWriter.Flush();
			xmlDescr = writer.ToString();

			return success;
		}


		/// <summary>
		/// Parses an AWL operand and returns an XML description of it.
		/// </summary>
		/// <param name="name">The AWL operand</param>
		/// <param name="ident">IIdent of the operand or null</param>
		/// <param name="errColumns">Array of columns (0-based) where parsing errors found in 'name'</param>
		/// <param name="xrefLoc">Optional information necessary for generation of crossreference entry, if 'xrefLoc' is NULL no xref will be created.</param>
		/// <param name="expectedType">Expected type of the operand</param>
		/// <returns>success</returns>
		public bool Operand(string name, out IIdent ident, out int[] errColumns, CrossRefLocation? xrefLoc, TypeClass expectedType)
		{
			return Operand(name, out ident, out errColumns, xrefLoc, expectedType, true);
		}


		/// <summary>
		/// Parses an AWL operand and returns an XML description of it.
		/// </summary>
		/// <param name="name">The AWL operand</param>
		/// <param name="ident">IIdent of the operand or null</param>
		/// <param name="errColumns">Array of columns (0-based) where parsing errors found in 'name'</param>
		/// <param name="xrefLoc">Optional information necessary for generation of crossreference entry, if 'xrefLoc' is NULL no xref will be created.</param>
		/// <param name="expectedType">Expected type of the operand</param>
		/// <param name="createTag">create tag according to the input path</param> 
		/// <returns>success</returns>
		public bool Operand(string name, out IIdent ident, out int[] errColumns, CrossRefLocation? xrefLoc, TypeClass expectedType, bool createTag)
		{
			errColumns = null;

			// a name without type prefix is first checked as a constant of the expected type (e.g. T#),
			// errors of this attempt are not reported; if it fails, the input itself is checked.

			ident = null;

			// A name that already contains '#' carries its own type prefix and skips the trial.
			// Otherwise, with expectedType TIME, "1s" is first tried as "T#1s"; if that fails,
			// "1s" itself is parsed below. Types without a case here always go straight to the
			// plain parse.
			if (name != null && name.IndexOf('#') == -1)
			{
				//we are not actually interested in possible error messages from the following attempts,
				//so we kill the Feedback context temporarily:
				var fbc = ErrorObject.FeedbackContext;
				// Errors from the prefixed trial must not reach the user, so the feedback context
				// is detached and restored right after the switch. Error columns from a failed
				// trial are overwritten by the second call.
				ErrorObject.FeedbackContext = null;
				bool success = false;
				switch (expectedType)
				{
					case TypeClass.DATE: success = OperandInternal("D#" + name, out ident, out errColumns, xrefLoc, expectedType, createTag); break;
					case TypeClass.TOD: success = OperandInternal("TOD#" + name, out ident, out errColumns, xrefLoc, expectedType, createTag); break;
					case TypeClass.LTOD: success = OperandInternal("LTOD#" + name, out ident, out errColumns, xrefLoc, expectedType, createTag); break;
					case TypeClass.S5T: success = OperandInternal("S5T#" + name, out ident, out errColumns, xrefLoc, expectedType, createTag); break;
					case TypeClass.TIME: success = OperandInternal("T#" + name, out ident, out errColumns, xrefLoc, expectedType, createTag); break;
					case TypeClass.LTIME: success = OperandInternal("LT#" + name, out ident, out errColumns, xrefLoc, expectedType, createTag); break;
					case TypeClass.LDT: success = OperandInternal("LDT#" + name, out ident, out errColumns, xrefLoc, expectedType, createTag); break;
					default: break;
				}
				ErrorObject.FeedbackContext = fbc;

				if (success)
				{
					return true;
				}
			}

			// A null name reaches this call and yields false with ident and errColumns null.
			return OperandInternal(name, out ident, out errColumns, xrefLoc, expectedType, createTag);

		}


		private bool OperandInternal(string name, out IIdent ident, out int[] errColumns, CrossRefLocation? xrefLoc, TypeClass expectedType, bool createTag)
		{
			errColumns = null;
			ident = null;

			if (name == null)
			{
				return false;
			}

			int status = 0;     /* default no error */
			bool ok = false;

			yy_inp.ParserContext.InitIncremental(UIdProvider, GetWorkingContext());
			yy_inp.ParserContext.AppendNewListOfStatements();

			yy_inp.ParserContext.SetOperandSetForOperands(AwlOperator.AOPNUL);

			yy_inp.ParserContext.ExpectedType = expectedType;

			ErrorObject.yy_err_total_errors_found(0);
			ErrorObject.yy_err_total_warnings_found(0);

			//handle special cases for pointer
			//as in TIA any pointer type is supported, but in GD only a few
			//we surely do this in inference, but as there could be cases where inference is not done (esp. wrt symbolic declarations) do it here as well.
			switch (expectedType)
			{
				case TypeClass.ANY_POINTER:
				case TypeClass.POINTER:
				case TypeClass.REMOTE_POINTER:
				case TypeClass.NULL_POINTER:
				case TypeClass.UNKNOWN:
					{
						name = ParserUtilities.AdaptAnyPointerStringToMnemonic(name, this.Mnemonic);
						break;
					}
			}

			name = ParserUtilities.AdaptDecimalStringTo_Time_LTime_Tod_LDT_LTOD_Date(name, expectedType);

			// Attach the scanner to the input stream.
			((ParserStringContext)yy_inp).yy_inp_is_string(name);

			try
			{
				// Initialize the parser
				yy_parser.yy_psr_rewind();
				// The start token selects the grammar entry point. LITOK_WORD parses a single
				// operand; Line, Network, Varsection and InitValue use their own start tokens, and
				// 0 parses a complete program.
				yy_parser.yy_psr_start(0 /* for later extension */, (int)yy_lex_type_const.LITOK_WORD);
				// The buffer line number is set to the cross-reference UId instead of a real line
				// number.
				if (xrefLoc.HasValue)
				{
					((yy_buf_loc_ptr)yy_inp.yy_inp_cur_buf()).yy_buf_lineno(xrefLoc.Value.UId);
				}

				// Do the parsing work.
				status = yy_parser.yy_psr();

				ParserStatementInfo sinfo = yy_inp.ParserContext.NowState.StatementInfo as ParserStatementInfo;

				if (sinfo != null)
				{
					sinfo.CreateTag = createTag;
					sinfo.ErrorObject = ErrorObject;
					if (xrefLoc != null)
					{
						// OperationId is adopted only when it names a defined AwlOperator. Any
						// other value leaves Operation unchanged.
						if (Enum.IsDefined(typeof(AwlOperator), xrefLoc.Value.OperationId))
						{
							sinfo.Operation = (AwlOperator)xrefLoc.Value.OperationId;
						}
					}
					sinfo.OperandXRefLocation = xrefLoc;
					if (xrefLoc != null)
					{
						sinfo.UId = xrefLoc.Value.UId;
					}

					// The constant type is narrowed to the expected type before MakeIt reads it.
					sinfo.ConstantDataType = ParserUtilities.CastToExpectedHWType(sinfo.ConstantDataType, sinfo.ConstantFormatFlags, expectedType);

					ok = sinfo.MakeIt(IdentManager, CompileUnit, UIdProvider, doTypeCheck: false, expectedType: expectedType, mnemonic: yy_inp.ParserContext.Mnemonic);
					// MakeIt is expected to leave at least one entry in Operands. Element 0 may
					// still be null, and ident then stays null.
					if (sinfo.Operands[0] != null)
					{
						ident = sinfo.Operands[0].Operand;
					}
				}
			}
			finally
			{
				// for this operand editor usage only, we clear the errors found,
				// as a correct statement must come through without _any_ error (also warnings)
				errColumns = ErrorObject.GetAndClearErrorColumns();

				// Error columns were taken just before this in the finally block, so they are
				// collected and cleared even when parsing throws. Otherwise errors would leak into
				// the next call on this parser.
				yy_inp.yy_inp_close(true);

				yy_inp.ParserContext.ReleaseAllListsOfStatements();
				((ParserContext)yy_inp.ParserContext).CurrentUIdProvider = null;
				yy_inp.ParserContext.NowState.StatementInfo = null;

				// Cleanup runs the same way in every public parse method. Input is closed,
				// statement lists are released, and the parser's pending state is discarded, so
				// the next call starts from a rewound parser.
				yy_parser.yy_psr_dl_ign(true);
				yy_parser.yy_psr_ast_final_cleanup();
			}

			// Success needs all three: MakeIt succeeded, the parser status is 0, and no error was
			// counted. Warnings do not count.
			return (ok && status == 0 && ErrorObject.yy_err_total_errors_found() == 0);
		}

		/// <summary>
		/// Parses an AWL operand and returns an XML description of it.
		/// </summary>
		/// <param name="name">the AWL operand</param>
		/// <param name="ident">IIdent of the operand or null</param>
		/// <param name="errColumns">Array of columns (0-based) where parsing errors found in name |variable|.</param>
		/// <param name="xrefLoc">Optional information necessary for generation of crossreference entry, if 'xrefLoc' is NULL no xref will be created.</param>
		/// <returns>success</returns>
		public bool Operand(string name, out IIdent ident, out int[] errColumns, CrossRefLocation? xrefLoc = null)
		{
			return Operand(name, out ident, out errColumns, xrefLoc, TypeClass.UNKNOWN);
		}


		/// <summary>
		///  Parses one line of AWL code.
		/// </summary>
		/// <param name="line">The line of AWL code to check</param>
		/// <param name="xmlDescr">Xml description implementing DomainModel.AwlStatement.Statementset.xsd</param>
		/// <param name="errColumn">First column where parsing error in 'line' or -1 if no error.</param>
		/// <returns>success</returns>
		public bool Line(string line, out string xmlDescr, out int errColumn)
		{
			int status = 0;     /* default no error */
			bool ok = false;

			try
			{
				yy_inp.ParserContext.InitIncremental(UIdProvider, GetWorkingContext());
				yy_inp.ParserContext.AppendNewListOfStatements();

				ErrorObject.yy_err_total_errors_found(0);
				ErrorObject.yy_err_total_warnings_found(0);

				// Attach the scanner to the input stream.
				((ParserStringContext)yy_inp).yy_inp_is_string(line);

				// Initialize the parser
				yy_parser.yy_psr_rewind();
				// LITOK__MNEMONIC starts the grammar at a single statement line.
				yy_parser.yy_psr_start(0 /* for later extension */, (int)yy_lex_type_const.LITOK__MNEMONIC);
				// Do the parsing work.
				status = yy_parser.yy_psr();

				errColumn = 0;

				ParserStatementInfo sinfo = yy_inp.ParserContext.NowState.StatementInfo as ParserStatementInfo;

				if (sinfo != null)
				{
					sinfo.ErrorObject = ErrorObject;
					// UIdProvider must be set when a statement is found. It is dereferenced here
					// without a check.
					sinfo.UId = UIdProvider.GetUId();
					ok = sinfo.MakeIt(IdentManager, CompileUnit, UIdProvider, doTypeCheck: true, expectedType: TypeClass.UNKNOWN, mnemonic: yy_inp.ParserContext.Mnemonic);
					if (!ok)
					{
						status = -1;
					}
					xmlDescr = sinfo.Xml;
				}
				else
				{
					// Without a recognised statement, xmlDescr is null while errColumn stays 0.
					xmlDescr = null;
				}
			}
			finally
			{
				yy_inp.yy_inp_close(true);
				yy_inp.ParserContext.ReleaseAllListsOfStatements();
				((ParserContext)yy_inp.ParserContext).CurrentUIdProvider = null;
				yy_inp.ParserContext.NowState.StatementInfo = null;

				yy_parser.yy_psr_dl_ign(true);
				yy_parser.yy_psr_ast_final_cleanup();
			}

			return (status == 0 && ErrorObject.yy_err_total_errors_found() == 0);
		}


		/// <summary>
		/// Parses one network containing one or more lines of AWL code.
		/// </summary>
		/// <param name="line">The line of AWL code to check</param>
		/// <param name="xmlDescr">Xml description implementing DomainModel.AwlStatement.Statementset.xsd</param>
		/// <param name="errColumns">Columns (0-based) where parsing error in 'line' or NULL if no error.</param>
		/// <returns>success</returns>
		public bool Network(string line, out string xmlDescr, out int[] errColumns)
		{
			int status = 0;     /* default no error */
			bool ok = false;

			try
			{
				yy_inp.ParserContext.InitIncremental(UIdProvider, GetWorkingContext());
				yy_inp.ParserContext.AppendNewListOfStatements();

				ErrorObject.yy_err_total_errors_found(0);
				ErrorObject.yy_err_total_warnings_found(0);

				// Attach the scanner to the input stream.
				((ParserStringContext)yy_inp).yy_inp_is_string(line);
				// Initialize the parser
				yy_parser.yy_psr_rewind();
				yy_parser.yy_psr_start(0 /* for later extension */, (int)yy_lex_type_const.LITOK_NETWORKEND);


				xmlDescr = null;

				// aimed at expressions which look like absolutes -> this is an expression () then
				yy_inp.ParserContext.CurrentCompileUnit = CompileUnit;

				// Do the parsing work.
				status = yy_parser.yy_psr();

				List<IBaseStatement> statements = yy_inp.ParserContext.GetCurrentListOfStatements();

				// The capacity assumes roughly 40 characters per statement and is only an initial
				// size.
				StringBuilder sb = new StringBuilder(40 * statements.Count);
				// Only two or more statements get a <Statements> root. A single statement is
				// written bare. An empty result gets a dummy statement built from the raw input,
				// so the output is never empty.
				if (statements.Count > 1)
				{
					sb.Append("<Statements>");
				}

				foreach (ParserStatementInfo sinfo in statements)
				{
					sinfo.ErrorObject = ErrorObject;
					sinfo.UId = UIdProvider.GetUId();
					ok = sinfo.MakeIt(IdentManager, CompileUnit, UIdProvider, doTypeCheck: true, expectedType: TypeClass.UNKNOWN, mnemonic: yy_inp.ParserContext.Mnemonic);
					if (!ok)
					{
						status = -1;
					}
					// KOP/FBD statements are tokenized again from their source line. Each
					// resulting Statement element becomes its own ParserStatementInfo, and their
					// XML replaces this one's.
					if (sinfo.Valid == TokenProperty.STAT_KOP_FBD)
					{
						//the content of the Argument (KOP or FBD Parts) need special handling
						// Siemens.Simatic.Lang.PLRegEx.Lexer is not allowed to be used here

						int uIdtmp;
						//Re-use code

						XmlTextReader reader = SecureXmlTextReader.Create(new StringReader(GetUserTokensForStatementLine(sinfo.UId, sinfo.StatementLine, UIdProvider, false, out uIdtmp, this.Mnemonic)));

						// The token XML has no declaration. The first Read and MoveToContent land
						// on <Statements>, and the second Read steps into the first <Statement>. A
						// null result from GetUserTokensForStatementLine makes StringReader throw,
						// and the exception passes through the finally block.
						reader.Read();
						reader.MoveToContent();
						reader.Read();  // read into first Statement element
						reader.MoveToContent();

						List<ParserStatementInfo> statementInfoList = new List<ParserStatementInfo>();
						//move forward until we reach the enclosing element 
						while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == "Statements"))
						{
							ParserStatementInfo newSinfo = new ParserStatementInfo();

							// update the token property whether it is a KOP , FBD or none of these
							if (reader["TokenProperty"] != null)
							{
								if (reader["TokenProperty"] == ((int)TokenProperty.STAT_KOP_FBD).ToString())
								{
									newSinfo.Valid = TokenProperty.STAT_KOP_FBD;
								}
								else
								{
									newSinfo.Valid = TokenProperty.STAT_OK;
								}
							}
							else
							{
								newSinfo.Valid = TokenProperty.STAT_OK;
							}

							// ReadOuterXml consumes the whole element and leaves the reader on the
							// following node. No extra Read is needed before the loop test.
							newSinfo.SetUserTokens(reader.ReadOuterXml(), this.Mnemonic);
							reader.MoveToContent();

							statementInfoList.Add(newSinfo);

						}

						//there is no need for sanitize for KOP - FBD Part
						foreach (ParserStatementInfo ele in statementInfoList)
						{
							sb.Append(ele.Xml);
						}
					}
					else
					{

						// Only plain statements lose their semicolon. KOP/FBD parts keep theirs.
						if (sinfo.Valid == TokenProperty.STAT_OK)
						{
							//usually a statement in a network has no semicolon (but Intouch applicaiton might have) so drop it - external semantic
							sinfo.HasSemicolon = false;
						}

						sb.Append(sinfo.Xml);
					}
				}

				if (statements.Count == 0)
				{
					// A line without any statement still produces one statement from the unparsed
					// input, marked by the constructor's true flag.
					AwlStatement dummyStatement = new ParserStatementInfo(new[] { line }, true, 0, UIdProvider, this.Mnemonic);
					sb.Append(dummyStatement.Xml);
				}
				else if (statements.Count > 1)
				{
					sb.Append("</Statements>");
				}

				xmlDescr = sb.ToString();

				// Error columns are collected only on the normal path. When parsing throws, no
				// columns are returned.
				errColumns = ErrorObject.GetAndClearErrorColumns();
			}
			finally
			{
				yy_inp.yy_inp_close(true);
				yy_inp.ParserContext.ReleaseAllListsOfStatements();
				((ParserContext)yy_inp.ParserContext).CurrentUIdProvider = null;

				yy_parser.yy_psr_dl_ign(true);
				yy_parser.yy_psr_ast_final_cleanup();
			}

			return (status == 0 && ErrorObject.yy_err_total_errors_found() == 0);
		}

        /// <summary>
        /// Parses AWL input-, output-, in/out- and static section declarations and returns declaration builders for each section.
        /// </summary>
        /// <param name="asciiSsb">The section declarations</param>
        /// <param name="decl">     Array of input section declaration, return declaration, output section declaration, in/out section declaration, static section declaration.
        /// Also a filled-in xmlDescr of coresponding builders.</param>
        /// <returns> success</returns> 
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "created builders needed later")]
		public bool Varsection(string asciiSsb, out ParserDeclaration[] decl)
		{
			int status = 0;     /* default no error */
			bool ok = true;

			ICiFileObj cu = yy_inp.ParserContext;

			decl = null;

			try
			{
				// set status to inital state
				cu.ExpectedType = TypeClass.UNKNOWN;

				// Attach the scanner to the input stream.
				cu.NowState.Init(ParserLexingContext.Declaration, true);

				// Counters are reset before each parse, because every public method reads them
				// afterwards as the result of this call alone.
				ErrorObject.yy_err_total_errors_found(0);
				ErrorObject.yy_err_total_warnings_found(0);

				//clear decl to be safe -> and if we will do more than 1 parse in a Lock() we will need that (for strings, not for files)
				cu.InputSectionDeclaration = null;
				cu.ReturnDeclaration = null;
				cu.OutputSectionDeclaration = null;
				cu.InoutSectionDeclaration = null;
				cu.StaticSectionDeclaration = null;
				cu.DynamicSectionDeclaration = null;
				cu.ConstantSectionDeclaration = null;

				((ParserStringContext)yy_inp).yy_inp_is_string(asciiSsb);

				// Initialize the parser
				yy_parser.yy_psr_rewind();
				yy_parser.yy_psr_start(0 /* for later extension */, (int)yy_lex_type_const.LITOK_VARSECTIONEND);
				// Do the parsing work.
				status = yy_parser.yy_psr();

				//create an array containing InputSectionDeclaration, ReturnDeclaration, OutputSectionDeclaration, InoutSectionDeclaration, StaticSectionDeclaration, DynamicSectionDeclaration, ConstantSectionDeclaration
				//THE ORDER IS IMPORTANT!
				decl = new ParserDeclaration[7];

				// The indices are fixed: 0 input, 1 return, 2 output, 3 in/out, 4 static, 5
				// dynamic, 6 constant. A section absent from the source leaves its slot null. decl
				// stays null only if parsing throws.
				decl[0] = cu.InputSectionDeclaration;
				decl[1] = cu.ReturnDeclaration;
				decl[2] = cu.OutputSectionDeclaration;
				decl[3] = cu.InoutSectionDeclaration;
				decl[4] = cu.StaticSectionDeclaration;
				// dyn section is not available in Step 7 V15
				decl[5] = cu.DynamicSectionDeclaration;

				decl[6] = cu.ConstantSectionDeclaration;


				// Warnings do not affect the result; only the parser status and the error count
				// do.
				ok = (status == 0 && ErrorObject.yy_err_total_errors_found() == 0);

			}
			finally
			{
				//note that cu must here not be changed (string changed circular reference!):
				yy_inp.yy_inp_close(true);

				yy_parser.yy_psr_dl_ign(true);
				yy_parser.yy_psr_ast_final_cleanup();
			}

			return ok;

		}


		/// <summary>
		/// Parses AWL constant init value
		/// </summary>
		/// <param name="valueString">The value string</param>
		/// <param name="expectedType">expected type</param>
		/// <param name="initValue">the init value expression</param>
		/// <param name="isgnoreTypeQualifier">whether or not to parse the string as a type qualifier initival expression -  true indicates that no type qulaifiers or that the type qualifiers can be ignored (such as for lib blocks)</param>
		/// <returns>success</returns>
		public bool InitValue(string valueString, TypeClass expectedType, out IInitInfo initValue, bool isgnoreTypeQualifier = false)
		{
			// ExpectedType is stored on the shared parser context, where InitValueInternal and
			// DeleteTypeQualifierV11Mode read it. It keeps that value after the call returns.
			yy_inp.ParserContext.ExpectedType = expectedType;
			return InitValueInternal(valueString, out initValue, isgnoreTypeQualifier);
		}

		/// <summary>
		/// Parses AWL init value
		/// </summary>
		/// <param name="valueString">Init value string</param>
		/// <param name="initValue">Initial value</param>
		/// <returns>success</returns>
		public bool InitValue(string valueString, out IInitInfo initValue)
		{
			yy_inp.ParserContext.ExpectedType = TypeClass.UNKNOWN;
			return InitValueInternal(valueString, out initValue, false);
		}

		private bool CheckNullPointerV11Mode(IInitInfo initValue)
		{
			//the check is done by the compiler
			return true;
		}

		private static void AdaptAnyPointerToRemote(ref IInitInfo initValue, TypeClass expectedType)
		{
			//We change all nil constants in any-type statements to concrete nil constants, as the compiler
			//will not check this cases
			if (initValue.DataType == TypeClass.ANY_POINTER)
			{
				// Only ANY_POINTER values are retyped, and only to REMOTE_POINTER. Every other
				// combination keeps its DataType.
				if (expectedType == TypeClass.REMOTE_POINTER)
				{
					initValue.DataType = TypeClass.REMOTE_POINTER;
				}
			}

		}

		/// <summary>
        /// Removes a leading type qualifier (e.g. "INT#") from the value string of a bit string or integer type,
        /// as the type qualifier needs to be ignored for lib blocks
        /// </summary>
        /// <param name="valueString"></param>
		private void DeleteTypeQualifierV11Mode(ref string valueString)
		{
			// Only integer and bit-string target types have their qualifier stripped. Other
			// expected types leave valueString untouched.
			bool isExpectedTypeANumber = false;

			switch (yy_inp.ParserContext.ExpectedType)
			{
				case TypeClass.BYTE:
				case TypeClass.WORD:
				case TypeClass.INT:
				case TypeClass.DWORD:
				case TypeClass.DINT:
				case TypeClass.LWORD:
				case TypeClass.SINT:
				case TypeClass.USINT:
				case TypeClass.UINT:
				case TypeClass.UDINT:
				case TypeClass.LINT:
				case TypeClass.ULINT:
					isExpectedTypeANumber = true;
					break;
			}

			if (isExpectedTypeANumber == false)
			{
				return;
			}

			int hashtagPosition = valueString.IndexOf('#');
			if (hashtagPosition == -1)
			{
				return;
			}

			// The prefix is compared upper-cased, so "int#5" is accepted like "INT#5". It need not
			// match the expected type: "BYTE#5" with INT expected becomes "5".
			string typePrefix = valueString.Substring(0, hashtagPosition).ToUpperInvariant();
			if ((typePrefix != "USINT")
			  && (typePrefix != "BYTE")
			  && (typePrefix != "SINT")
			  && (typePrefix != "UINT")
			  && (typePrefix != "INT")
			  && (typePrefix != "WORD")
			  && (typePrefix != "UDINT")
			  && (typePrefix != "DINT")
			  && (typePrefix != "DWORD")
			  && (typePrefix != "LWORD")
			  && (typePrefix != "ULINT")
			  && (typePrefix != "LINT")
			  && (typePrefix != "L")
			  && (typePrefix != "B")
			  && (typePrefix != "W")
			  && (typePrefix != "DW")
			  && (typePrefix != "LW"))
			{
				return;
			}

			// "INT#5" becomes "5". A bare "INT#" with nothing after the '#' stays unchanged.
			// "16#FF" is also unchanged, since "16" is not a listed prefix.
			valueString = valueString.Length > (hashtagPosition + 1) ? valueString.Substring(hashtagPosition + 1) : valueString;
		}

		/// <summary>
		/// Parses AWL init value
		/// </summary>
		/// <param name="valueString">Init value string</param>
		/// <param name="initValue">Initial value</param>
		/// <param name="isgnoreTypeQualifier">whether or not to parse the string as a type qualifier initival expression -  true indicates that no type qulaifiers or that the type qualifiers can be ignored (such as for lib blocks)</param>
		/// <returns>success</returns>
		private bool InitValueInternal(string valueString, out IInitInfo initValue, bool isgnoreTypeQualifier)
		{
			initValue = null;

			if (valueString == null)
			{
				return false;
			}

			int status = 0;     /* default no error */
			bool ok = true;

			ICiFileObj cu = yy_inp.ParserContext;

			try
			{
				// Attach the scanner to the input stream.
				cu.InitInitValue(GetWorkingContext());
				cu.NowState.Init(ParserLexingContext.Body, true);
				cu.SetOperandSetForOperands(AwlOperator.AOPNUL);

				cu.LastInit = null;

				ErrorObject.yy_err_total_errors_found(0);
				ErrorObject.yy_err_total_warnings_found(0);

				// The qualifier is removed before the pointer, counter and time adaptations below,
				// so those see the bare value.
				if (isgnoreTypeQualifier)
				{
					DeleteTypeQualifierV11Mode(ref valueString);
				}

				TypeClass expectedType = yy_inp.ParserContext.ExpectedType;

				//handle special cases for pointer
				//as in TIA any pointer type is supported, but in GD only a few
				//we surely do this in inference, but as there could be cases where inference is not done (esp. wrt symbolic declarations) do it here as well.
				switch (expectedType)
				{
					case TypeClass.ANY_POINTER:
					case TypeClass.POINTER:
					case TypeClass.REMOTE_POINTER:
					case TypeClass.NULL_POINTER:
					case TypeClass.UNKNOWN:
					// Unlike Operand, an init value for DWORD also goes through pointer
					// adaptation.
					case TypeClass.DWORD:
						{
							valueString = ParserUtilities.AdaptAnyPointerStringToMnemonic(valueString, this.Mnemonic);
							break;
						}
				}
				// A separate switch is needed because UNKNOWN takes both the pointer and the
				// counter adaptation.
				switch (expectedType)
				{
					case TypeClass.COUNTER:
					case TypeClass.UNKNOWN:
						{
							valueString = ParserUtilities.AdaptCounterStringToMnemonic(valueString, this.Mnemonic);
							break;
						}
				}

				valueString = ParserUtilities.AdaptDecimalStringTo_Time_LTime_Tod_LDT_LTOD_Date(valueString, expectedType);

				((ParserStringContext)yy_inp).yy_inp_is_string(valueString);

				// Initialize the parser
				yy_parser.yy_psr_rewind();
				yy_parser.yy_psr_start(0 /* for later extension */, (int)yy_lex_type_const.LITOK_INITVALUE);
				// Do the parsing work.
				status = yy_parser.yy_psr();

				// Input is closed before the result is read. The finally block closes nothing for
				// this method.
				yy_inp.yy_inp_close(true);

				ok = (status == 0 && ErrorObject.yy_err_total_errors_found() == 0);

				if (ok)
				{
					// On success the grammar is expected to have set LastInit; it was cleared to
					// null before parsing.
					initValue = cu.LastInit;
					initValue.DataType = ParserUtilities.CastToExpectedHWType(initValue.DataType, initValue.ConstantFormatFlags, expectedType);
					//if initvalue is from an any-pointer expression we change any pointer constants to remote pointer ,as compiler will not perform this transformation
					AdaptAnyPointerToRemote(ref initValue, expectedType);
					// CheckNullPointerV11Mode returns true unconditionally, so ok stays true at
					// this point.
					ok = CheckNullPointerV11Mode(initValue);
					if (isgnoreTypeQualifier)
					{
						// The value was parsed without its qualifier, so the PrefixedType flag is
						// cleared to match.
						initValue.ConstantFormatFlags &= ~FormatFlags.PrefixedType;
					}
				}

			}
			finally
			{
				yy_parser.yy_psr_dl_ign(true);
				yy_parser.yy_psr_ast_final_cleanup();
			}

			return ok;
		}


		/// <summary>
		///  Parses a batch or full AWL program.
		/// </summary>
		/// <param name="buffer">Input of a program</param>
		/// <param name="lines">Number of lines overall</param>
		/// <param name="errors">Number of errors in code</param>
		/// <param name="warnings">Number of warnings in code</param>
		/// <param name="folderBlocks">Target folder for blocks ISTMemberContainer[IBlock]!!!!</param>
		/// <param name="folderTypes">Target folder for empty structures and enums</param>
		/// <param name="blockService"> IBlockService implementation</param>
		/// <returns>success</returns>
		public bool ParseProgram(string buffer, out int lines, out int errors, out int warnings, ICoreObject folderBlocks, ICoreObject folderTypes, IBlockService blockService)
		{
			// A null string becomes a null array. The char[] overload dereferences it through
			// buffer.Length.
			return ParseProgram(buffer?.ToCharArray(), out lines, out errors, out warnings, folderBlocks, folderTypes, blockService);
		}

		/// <summary>
		/// Parses a batch or full AWL program.
		/// </summary>
		/// <param name="buffer">Input of a program</param>
		/// <param name="lines">Number of lines overall</param>
		/// <param name="errors">Number of errors in code</param>
		/// <param name="warnings">Number of warnings in code</param>
		/// <param name="folderBlocks">Target folder for blocks ISTMemberContainer[IBlock]!!!!</param>
		/// <param name="folderTypes">Target folder for empty structures and enums ISTMemberContainer[Type]</param>
		/// <param name="blockService"> IBlockService implementation</param>
		/// <returns>success</returns>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "created format provider needed later")]
		public bool ParseProgram(char[] buffer, out int lines, out int errors, out int warnings, ICoreObject folderBlocks, ICoreObject folderTypes, IBlockService blockService)
		{
			errors = 0;
			warnings = 0;
			lines = 0;

			int status = 0;     /* default no error */
			bool ok = true;

			ICiFileObj cu = yy_inp.ParserContext;

			AwlImportContext importFormatProvider = new AwlImportContext();

			try
			{


				// InitBatch runs inside the try, so ResetForNextBlock in the finally block runs
				// even if initialisation fails.
				cu.InitBatch(blockService, folderBlocks, folderTypes, GetWorkingContext(), CoreExtensionFacade.Instance);

				ErrorObject.yy_err_total_errors_found(0);
				ErrorObject.yy_err_total_warnings_found(0);

				((ParserStringContext)yy_inp).yy_inp_is_char_array(buffer, buffer.Length);

				// Initialize the parser
				yy_parser.yy_psr_rewind();
				yy_parser.yy_psr_start(0 /* for later extension */, 0);
				// Do the parsing work.
				status = yy_parser.yy_psr();

				// Errors override a zero status, but warnings never turn the result false.
				ok = (status == 0);
				errors = ErrorObject.yy_err_total_errors_found();
				bool has_errors = (errors != 0);
				warnings = ErrorObject.yy_err_total_warnings_found();

				if (has_errors)
				{
					ok = false;
				}

				((ParserContext)yy_inp.ParserContext).EndOfBlock();
			}
			finally
			{
				((ParserContext)yy_inp.ParserContext).ResetForNextBlock();
				// EndOfBlock runs only when parsing completes without an exception.
				// ResetForNextBlock always runs.
				yy_inp.yy_inp_close(true);

				yy_parser.yy_psr_dl_ign(true);
				yy_parser.yy_psr_ast_final_cleanup();
				((IDisposable)importFormatProvider)?.Dispose();
			}

			return ok;
		}


		/// <summary>
		/// Parses a batch or full AWL file.
		/// </summary>
		/// <param name="file">Absolute path of batch file</param>
		/// <param name="lines">Parameter returns the number of lines overall</param>
		/// <param name="errors">Parameter returns the number of errors in code</param>
		/// <param name="warnings">Parameter returns the number of warnings in code</param>
		/// <param name="folderBlocks">Target folder (path) for blocks ISTMemberContainer[IBlock]!!!!</param>
		/// <param name="folderTypes">Target folder (path) for empty structures and enums</param>
		/// <param name="blockService"> IBlockService implementation</param>
		/// <returns>success</returns>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "created format provide needed later")]
		public bool File(string file, out int lines, out int errors, out int warnings, ICoreObject folderBlocks, ICoreObject folderTypes, IBlockService blockService)
		{
			// folderBlocks is needed before parsing, because its Context selects the file encoding
			// below.
			if (folderBlocks == null)
			{
				throw new ArgumentNullException("folderBlocks");
			}

			errors = 0;
			warnings = 0;
			lines = 0;

			int status = 0;     /* default no error */
			bool ok = true;

			ICiFileObj cu = yy_inp.ParserContext;

			cu.InitBatch(blockService, folderBlocks, folderTypes, WorkingContext, CoreExtensionFacade.Instance);

			ErrorObject.yy_err_total_errors_found(0);
			ErrorObject.yy_err_total_warnings_found(0);

			// Any input still attached from an earlier call is closed before the file is opened.
			yy_inp.yy_inp_close(true);

			CultureInfo batchFileCulture = Welrator.Lang.Toolbox.CommentUtilities.CurrentProjectLanguage(folderBlocks.Context);
			// The file is read with the ANSI code page of the project language. A culture whose
			// TextInfo.ANSICodePage is 1252 reads the file as Windows-1252.
			Encoding iEncoding = Encoding.GetEncoding(batchFileCulture.TextInfo.ANSICodePage);
			AwlImportContext importFormatProvider = new AwlImportContext();

			try
			{
				((ParserFileContext)yy_inp).FileEncoding = iEncoding;

				// Attach the scanner to the input stream.
				((ParserFileContext)yy_inp).yy_inp_is_file(file, FileAccess.Read);

				// Initialize the parser
				yy_parser.yy_psr_start(0 /* for later extension */, 0);
				// Do the parsing work.
				status = yy_parser.yy_psr();

				// Errors override a zero status, but warnings never turn the result false.
				ok = (status == 0);
				errors = ErrorObject.yy_err_total_errors_found();
				bool has_errors = (errors != 0);
				warnings = ErrorObject.yy_err_total_warnings_found();

				if (has_errors)
				{
					ok = false;
				}

				((ParserContext)yy_inp.ParserContext).EndOfBlock();
			}
			finally
			{
				yy_inp.yy_inp_close(true);
				((ParserContext)yy_inp.ParserContext).ResetForNextBlock();

				yy_parser.yy_psr_dl_ign(true);
				yy_parser.yy_psr_ast_final_cleanup();
				((IDisposable)importFormatProvider)?.Dispose();
			}

			return ok;
		}

        /// <summary>
        /// This method can be used to extract absolute operand information from a given absolute operand.
        /// </summary>
        /// <param name="absoluteOperandString">An absolute operand string such as "e0.1" or "ew100"</param>
        /// <returns>An IAbsoluteOperand interface containing the operand information</returns>
		public ParserOperandInfo Absolute(string absoluteOperandString)
		{
			int status = 0;

			ParserOperandInfo aoperand = null;

			try
			{
				yy_inp.ParserContext.NowState.Init(ParserLexingContext.Body, true);
				yy_inp.ParserContext.InitIncremental(UIdProvider, GetWorkingContext());

				yy_inp.ParserContext.SetOperandSetForOperands(AwlOperator.AOPNUL);
				yy_inp.ParserContext.AppendNewListOfStatements();

				ErrorObject.yy_err_total_errors_found(0);
				ErrorObject.yy_err_total_warnings_found(0);

				// Attach the scanner to the input stream.
				((ParserStringContext)yy_inp).yy_inp_is_string(absoluteOperandString);
				// Initialize the parser
				yy_parser.yy_psr_rewind();
				yy_parser.yy_psr_start(0 /* for later extension */, (int)yy_lex_type_const.LITOK_WORD);
				// Do the parsing work.
				status = yy_parser.yy_psr();

				ParserStatementInfo sinfo = yy_inp.ParserContext.NowState.StatementInfo as ParserStatementInfo;

				if (sinfo != null)
				{
					// Only the listed terminals yield operand details. Terminal 298 is the "p"
					// keyword in the international table.
					switch (sinfo.LastTerminal)
					{
						case 298:
						case 496:
						case 497:
						case 499:
						case 500:
						case 503:
						case 504:
							// Only bit accesses produce a result. Byte, word and double-word
							// operands return null even when they parse without error.
							if (sinfo.Access == AwlAccess.BIT)
							{
								aoperand = new ParserOperandInfo();
								aoperand.SetBitNumber(sinfo.BitNum);
								aoperand.SetByteNumber(sinfo.ByteNum);
								aoperand.Range = sinfo.Range;
								// peripheral ("p") operand
								if (sinfo.LastTerminal == 298)
								{
									// A peripheral bit maps Input to IpiNValues and Output to
									// OpiNValues. Any other range stays as parsed.
									switch (aoperand.Range)
									{
										case OperandRange.Input:
											aoperand.Range = OperandRange.IpiNValues;
											break;
										case OperandRange.Output:
											aoperand.Range = OperandRange.OpiNValues;
											break;
									}
								}
								aoperand.Width = sinfo.Width;
							}
							break;
						default:
							break;
					}
				}

			}
			finally
			{
				yy_inp.yy_inp_close(true);
				yy_inp.ParserContext.ReleaseAllListsOfStatements();

				yy_parser.yy_psr_dl_ign(true);
				yy_parser.yy_psr_ast_final_cleanup();
			}

			// A parse failure returns null. The provider and statement info are cleared only on
			// that path.
			if (status == 0 && ErrorObject.yy_err_total_errors_found() == 0)
			{
				return aoperand;
			}

			((ParserContext)yy_inp.ParserContext).CurrentUIdProvider = null;
			yy_inp.ParserContext.NowState.StatementInfo = null;
			return null;
		}

		#endregion Public methods ISTParser

		/// <summary>
		/// Grant exclusive access for thread.
		/// </summary>
		/// <returns>Success</returns>
		public bool Lock()
		{
			// Monitor.Enter is re-entrant for the owning thread. A nested Lock on the same thread
			// therefore succeeds but returns false, because Locked is already true. Every Lock
			// needs its own Unlock on the same thread, or Monitor.Exit throws
			// SynchronizationLockException.
			Monitor.Enter(this);

			bool ret = !Locked;

			Locked = true;

			return ret;
		}

		/// <summary>
		/// Remove lock.
		/// </summary>
		public void Unlock()
		{
			// Locked is one flag, not a count. The first Unlock clears it even while an outer Lock
			// on the same thread still holds the monitor.
			Locked = false;

			Monitor.Exit(this);
		}

		#region static helper methods

		/// <summary>
		/// Method for the test-only class StatementManagerInternal
		/// </summary>
		/// <param name="pattern">Identifer</param>
		/// <param name="mnemonic">Awl language</param>
		/// <param name="plc">Plc context for language check</param>
		/// <returns></returns>
		internal static bool IsKeyword(string pattern, Mnemonic mnemonic, VELVOTROInfo plc)
		{
			// Any name the type system knows counts as a keyword before the mnemonic tables are
			// checked.
			if (TypeSystemUtilities.GetType(pattern, plc) != null)
			{
				return true;
			}

			//normalize to lower case and map "W#x", "B#x", "DW#x", "LW#x", L#x -> Word_Num
			pattern = s_rx_Word_Num.Replace(pattern, "${Word}", 1);
			pattern = pattern.ToLowerInvariant();

			if (mnemonic != Mnemonic.AWL)
			{
				return m_InternationalKeyword2Token.ContainsKey(pattern);
			}
			return m_GermanKeyword2Token.ContainsKey(pattern);
		}

		/// <summary>
		/// Checks whether the given mnemonic is an AWL statement or declaration keyword.
		/// </summary>
		/// <param name="input">String containing the identifier</param>
		/// <returns>Yes of the input is a keyword</returns>
		/// <exception cref="ArgumentNullException">If input is null</exception>
		public static bool IsKeywordInInterface(string input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			// Input is upper-cased to match the upper-cased list entries. BinarySearch returns a
			// negative index when the word is absent.
			return s_InterfaceKeywords.BinarySearch(input.ToUpperInvariant()) >= 0;
		}

		/// <summary>
		/// Translate operation (string) to operandset (enum)
		/// </summary>
		/// <param name="operation">Operation mnemonic</param>
		/// <param name="mnemonic">German or International</param>
		/// <returns>Operandset</returns>
		internal static ParserOperationInfo GetOperandset(string operation, Mnemonic mnemonic)
		{
			int ret = 0;

			//convert to lower case
			operation = operation.ToLower(CultureInfo.InvariantCulture);

			// With the German mnemonic, a word missing from the German table is still looked up in
			// the international table. With the international mnemonic, the German table is never
			// consulted. A null operation throws at ToLower above.
			if (mnemonic == Mnemonic.AWL && m_GermanKeyword2Token.ContainsKey(operation))
			{
				ret = m_GermanKeyword2Token[operation];
			}
			else if (m_InternationalKeyword2Token.ContainsKey(operation))
			{
				ret = m_InternationalKeyword2Token[operation];
			}

			//move to 0 (first statement token)
			ret -= 134;

			// Subtracting 134 maps the token of "call", the first statement token, to index 0.
			// "ccall" (135) therefore becomes index 1. An unknown operation leaves ret at 0, which
			// becomes -134 and falls back to the fixed entry 15, as does any token outside the
			// Info table.
			if (ret < 0 || ret >= Token2OperationInfo.Info.Length)
			{
				ret = 15;
			}

			return Token2OperationInfo.Info[ret];
		}



		private IWorkingContext GetWorkingContext()
		{
			// An explicitly set WorkingContext takes precedence over this lookup. Otherwise it is
			// taken once from the ident manager and cached, which requires IdentManager to still
			// be alive at that moment.
			if (WorkingContext == null)
			{
                IIdentManager im;
                m_IdentManager.TryGetTarget(out im);
                WorkingContext = im.WorkingContext;
            }
			return WorkingContext;
		}

		internal static string GetUserTokensForStatementLine(int uid, string inputLine, IUIdProvider uidProvider, bool ignoreStatementComments, out int statementCount, Mnemonic mnemonic)
		{
			string[] ustrs;
			TokenType[] utypes;

			StringWriter writer = new StringWriter();

			XmlTextWriter XmlWriter = new XmlTextWriter(writer);

			statementCount = 0;
			int ubls = 0;
			XmlWriter.WriteStartElement("Statements");

			// remove whitespaces
			inputLine = inputLine.TrimStart(new char[] { ' ', ';' });
			// Leading spaces and semicolons are trimmed first, then leading line breaks, spaces
			// and tabs. Each ';'-separated segment becomes one Statement. "A I0.0; = Q0.0" gives
			// 2, and "A I0.0;" also gives 2 because the empty trailing segment counts.
			var inputLines = inputLine.TrimStart(new char[] { '\n', ' ', '\t' }).Split(';');
			statementCount = inputLines.Length;

			foreach (string il in inputLines)
			{
				var inputStrings = il.Replace("\r", "");
				bool allTokenizedSuccessfully = ParserUtilities.StringToTokenArray(mnemonic, inputStrings, out ustrs, out utypes);

				// A segment made only of comments and whitespace counts as a plain statement. Any
				// other token marks it KOP/FBD.
				bool statementOk = true;
				foreach (var utype in utypes)
				{
					if (!(utype == TokenType.CMNT || utype == TokenType.CMNT_ENDOFLINE || utype == TokenType.WHITESPACE))
					{
						statementOk = false;
						break;
					}
				}

				// A failed tokenization or an INVALID token discards all XML written so far and
				// returns null.
				if (!allTokenizedSuccessfully)
				{
					return null;
				}

				XmlWriter.WriteStartElement("Statement");

				if (!statementOk)
				{
					XmlWriter.WriteAttributeString("TokenProperty", ((int)TokenProperty.STAT_KOP_FBD).ToString());
				}

				XmlWriter.WriteAttributeString("UId", uid.ToString());

				for (int i = 0; i < ustrs.Length; i++)
				{
					TokenType type = utypes[i];
					string dispName = ustrs[i];

					switch (type)
					{
						// Only the length of the most recent whitespace run is kept. It is
						// attached to the next token or comment and then reset.
						case TokenType.WHITESPACE:
							// remember the number of blanks in front of the next token
							ubls = dispName.Length;
							continue;

						case TokenType.INVALID:
							return null;

						case TokenType.CMNT:
						case TokenType.CMNT_ENDOFLINE:
							{
								if (ignoreStatementComments)
								{
									continue;
								}

								string commentText = dispName;
								// Delimiters are stripped, so "(* x *)" is stored as " x " and "//
								// y" as " y".
								if ((type == TokenType.CMNT && commentText.StartsWith("(*")) || (type == TokenType.CMNT_ENDOFLINE && commentText.StartsWith("//")))
								{
									commentText = commentText.Remove(0, 2);
								}
								if (type == TokenType.CMNT && commentText.EndsWith("*)"))
								{
									commentText = commentText.Remove(commentText.Length - 2, 2);
								}

								// uidProvider is dereferenced here without a check. Comments
								// therefore need a provider even though the UId update further
								// down tolerates null.
								ParserCommentItem commentItem = new ParserCommentItem(0, commentText, 0, ubls, 0, type, 0, uidProvider.GetUId());
								commentItem.GetXml(XmlWriter);
								ubls = 0;
								continue;
							}
					}

					// only user token types are written
					if (type < 0 || (int)type > 14)
					{
						continue;
					}

					// Only token types 0 to 14 are written as UserToken elements; other types are
					// skipped.
					XmlWriter.WriteStartElement("UserToken");
					XmlWriter.WriteAttributeString("Type", type.ToString());
					XmlWriter.WriteAttributeString("DispName", dispName);
					if (ubls > 0)
					{
						XmlWriter.WriteAttributeString("NumBLs", ubls.ToString());
					}
					XmlWriter.WriteEndElement();
					ubls = 0;
				}

				// The first Statement uses the uid passed in, and each later one gets a fresh UId.
				// Without a provider, all statements share the passed uid.
				if (uidProvider != null)
				{
					uid = uidProvider.GetUId();
				}

				XmlWriter.WriteEndElement();

			}

			XmlWriter.WriteEndElement();

			return writer.ToString();
		}

		#region Static internal

		#region Constant lists and tables
		private static readonly yy_lex_kw_obj[] m_GermanKeywords = yy_lex_tiaawl_obj.yy_lex_tiaawl_kw_tbl;

		private static readonly List<string> s_InterfaceKeywords = new List<string>
		{
			"BEGIN",
			"TITLE"
		};

		private static readonly Dictionary<string, int> m_GermanKeyword2Token = new Dictionary<string, int>(300);
		private static readonly Dictionary<string, int> m_InternationalKeyword2Token = new Dictionary<string, int>(300);
		private static readonly Word_Num s_rx_Word_Num = new Word_Num();

		private static readonly yy_lex_kw_obj[] m_InternationalKeywords = new yy_lex_kw_obj[]
		{
			new yy_lex_kw_obj(342, 3, "stw"), new yy_lex_kw_obj(332, 2, "br"), new yy_lex_kw_obj(328, 3, "pqd"), new yy_lex_kw_obj(327, 3, "pid"),
			new yy_lex_kw_obj(322, 2, "qd"), new yy_lex_kw_obj(321, 2, "id"), new yy_lex_kw_obj(320, 3, "pqw"), new yy_lex_kw_obj(319, 3, "piw"),
			new yy_lex_kw_obj(314, 2, "qw"), new yy_lex_kw_obj(313, 2, "iw"), new yy_lex_kw_obj(312, 3, "pqb"), new yy_lex_kw_obj(311, 3, "pib"),
			new yy_lex_kw_obj(306, 2, "qb"), new yy_lex_kw_obj(305, 2, "ib"), new yy_lex_kw_obj(300, 1, "c"), new yy_lex_kw_obj(299, 1, "i"),
			new yy_lex_kw_obj(297, 1, "q"), new yy_lex_kw_obj(292, 3, "opn"), new yy_lex_kw_obj(293, 5, "opndi"), new yy_lex_kw_obj(284, 3, "cad"),
			new yy_lex_kw_obj(283, 3, "caw"), new yy_lex_kw_obj(282, 3, "itd"), new yy_lex_kw_obj(280, 4, "rnd+"), new yy_lex_kw_obj(279, 4, "rnd-"),
			new yy_lex_kw_obj(277, 3, "dtr"), new yy_lex_kw_obj(276, 3, "dtb"), new yy_lex_kw_obj(275, 3, "btd"), new yy_lex_kw_obj(274, 3, "itb"),
			new yy_lex_kw_obj(273, 3, "bti"), new yy_lex_kw_obj(268, 3, "ssi"), new yy_lex_kw_obj(267, 3, "ssd"), new yy_lex_kw_obj(260, 2, "ad"),
			new yy_lex_kw_obj(257, 2, "aw"), new yy_lex_kw_obj(248, 2, "jl"), new yy_lex_kw_obj(246, 3, "jpz"), new yy_lex_kw_obj(245, 3, "jmz"),
			new yy_lex_kw_obj(244, 3, "juo"), new yy_lex_kw_obj(243, 3, "jos"), new yy_lex_kw_obj(242, 4, "jnbi"), new yy_lex_kw_obj(241, 3, "jbi"),
			new yy_lex_kw_obj(240, 3, "jnb"), new yy_lex_kw_obj(239, 3, "jcb"), new yy_lex_kw_obj(238, 3, "jcn"), new yy_lex_kw_obj(237, 2, "jn"),
			new yy_lex_kw_obj(236, 2, "jm"), new yy_lex_kw_obj(235, 2, "jp"), new yy_lex_kw_obj(234, 2, "jz"), new yy_lex_kw_obj(233, 2, "jo"),
			new yy_lex_kw_obj(232, 2, "jc"), new yy_lex_kw_obj(231, 2, "ju"), new yy_lex_kw_obj(219, 4, "negr"), new yy_lex_kw_obj(218, 2, "/r"),
			new yy_lex_kw_obj(217, 2, "*r"), new yy_lex_kw_obj(216, 2, "-r"), new yy_lex_kw_obj(215, 2, "+r"), new yy_lex_kw_obj(214, 3, ">=r"),
			new yy_lex_kw_obj(213, 2, ">r"), new yy_lex_kw_obj(212, 3, "<=r"), new yy_lex_kw_obj(211, 2, "<r"), new yy_lex_kw_obj(210, 3, "<>r"),
			new yy_lex_kw_obj(209, 3, "==r"), new yy_lex_kw_obj(208, 3, ">=d"), new yy_lex_kw_obj(207, 2, ">d"), new yy_lex_kw_obj(206, 3, "<=d"),
			new yy_lex_kw_obj(205, 2, "<d"), new yy_lex_kw_obj(204, 3, "<>d"), new yy_lex_kw_obj(203, 3, "==d"), new yy_lex_kw_obj(202, 3, ">=i"),
			new yy_lex_kw_obj(201, 2, ">i"), new yy_lex_kw_obj(200, 3, "<=i"), new yy_lex_kw_obj(199, 2, "<i"), new yy_lex_kw_obj(198, 3, "<>i"),
			new yy_lex_kw_obj(197, 3, "==i"), new yy_lex_kw_obj(193, 2, "/d"), new yy_lex_kw_obj(192, 2, "*d"), new yy_lex_kw_obj(191, 2, "-d"),
			new yy_lex_kw_obj(190, 2, "+d"), new yy_lex_kw_obj(189, 4, "negi"), new yy_lex_kw_obj(188, 4, "invi"), new yy_lex_kw_obj(187, 2, "/i"),
			new yy_lex_kw_obj(186, 2, "*i"), new yy_lex_kw_obj(185, 2, "-i"), new yy_lex_kw_obj(184, 2, "+i"), new yy_lex_kw_obj(183, 3, "cdb"),
			new yy_lex_kw_obj(182, 3, "bec"), new yy_lex_kw_obj(176, 3, "beu"), new yy_lex_kw_obj(175, 4, "+ar2"), new yy_lex_kw_obj(174, 4, "+ar1"),
			new yy_lex_kw_obj(173, 2, "cd"), new yy_lex_kw_obj(172, 2, "cu"), new yy_lex_kw_obj(170, 2, "se"), new yy_lex_kw_obj(168, 2, "sf"),
			new yy_lex_kw_obj(167, 2, "sd"), new yy_lex_kw_obj(166, 2, "sp"), new yy_lex_kw_obj(165, 2, "lc"), new yy_lex_kw_obj(164, 1, "="),
			new yy_lex_kw_obj(157, 2, "an"), new yy_lex_kw_obj(156, 1, "a"), new yy_lex_kw_obj(153, 4, ")mcr"), new yy_lex_kw_obj(152, 4, "mcr("),
			new yy_lex_kw_obj(151, 3, "<>0"), new yy_lex_kw_obj(150, 2, ">0"), new yy_lex_kw_obj(149, 3, ">=0"), new yy_lex_kw_obj(148, 2, "<0"),
			new yy_lex_kw_obj(147, 3, "<=0"), new yy_lex_kw_obj(146, 3, "==0"), new yy_lex_kw_obj(145, 1, "+"), new yy_lex_kw_obj(144, 1, ")"),
			new yy_lex_kw_obj(143, 3, "xn("), new yy_lex_kw_obj(142, 2, "x("), new yy_lex_kw_obj(141, 3, "on("), new yy_lex_kw_obj(140, 2, "o("),
			new yy_lex_kw_obj(139, 3, "an("), new yy_lex_kw_obj(138, 2, "a("), new yy_lex_kw_obj(132, 2, "l#"), new yy_lex_kw_obj(128, 2, "b#"),
			new yy_lex_kw_obj(127, 2, "p#"), new yy_lex_kw_obj(129, 2, "w#"), new yy_lex_kw_obj(130, 3, "dw#"), new yy_lex_kw_obj(131, 3, "lw#"),
			new yy_lex_kw_obj(133, 1, "#"), new yy_lex_kw_obj(126, 1, "("), new yy_lex_kw_obj(103, 3, "udt"), new yy_lex_kw_obj(100, 2, "dt"),
			new yy_lex_kw_obj(100, 13, "date_and_time"), new yy_lex_kw_obj(97, 3, "tod"), new yy_lex_kw_obj(97, 11, "time_of_day"), new yy_lex_kw_obj(34, 18, "organization_block"),
			new yy_lex_kw_obj(35, 22, "end_organization_block"), new yy_lex_kw_obj(36, 10, "data_block"), new yy_lex_kw_obj(37, 14, "end_data_block"), new yy_lex_kw_obj(38, 8, "function"),
			new yy_lex_kw_obj(39, 12, "end_function"), new yy_lex_kw_obj(40, 14, "function_block"), new yy_lex_kw_obj(41, 18, "end_function_block"), new yy_lex_kw_obj(42, 15, "system_function"),
			new yy_lex_kw_obj(43, 19, "end_system_function"), new yy_lex_kw_obj(44, 21, "system_function_block"), new yy_lex_kw_obj(45, 25, "end_system_function_block"), new yy_lex_kw_obj(46, 5, "begin"),
			new yy_lex_kw_obj(47, 6, "family"), new yy_lex_kw_obj(48, 16, "know_how_protect"), new yy_lex_kw_obj(49, 6, "author"), new yy_lex_kw_obj(50, 4, "name"),
			new yy_lex_kw_obj(51, 8, "unlinked"), new yy_lex_kw_obj(52, 8, "standard"), new yy_lex_kw_obj(53, 7, "version"), new yy_lex_kw_obj(54, 9, "read_only"),
			new yy_lex_kw_obj(55, 13, "code_version1"), new yy_lex_kw_obj(56, 10, "comm_block"), new yy_lex_kw_obj(57, 10, "non_retain"), new yy_lex_kw_obj(58, 2, "at"),
			new yy_lex_kw_obj(59, 6, "retain"), new yy_lex_kw_obj(60, 11, "db_specific"), new yy_lex_kw_obj(61, 10, "end_struct"), new yy_lex_kw_obj(62, 6, "struct"),
			new yy_lex_kw_obj(63, 5, "array"), new yy_lex_kw_obj(64, 2, "of"), new yy_lex_kw_obj(65, 9, "var_input"), new yy_lex_kw_obj(66, 10, "var_output"),
			new yy_lex_kw_obj(67, 10, "var_in_out"), new yy_lex_kw_obj(68, 8, "var_temp"), new yy_lex_kw_obj(70, 8, "constant"), new yy_lex_kw_obj(71, 5, "const"),
			new yy_lex_kw_obj(72, 9, "end_const"), new yy_lex_kw_obj(69, 3, "var"), new yy_lex_kw_obj(73, 7, "end_var"), new yy_lex_kw_obj(74, 4, "type"),
			new yy_lex_kw_obj(75, 8, "end_type"), new yy_lex_kw_obj(32, 9, "namespace"), new yy_lex_kw_obj(33, 13, "end_namespace"), new yy_lex_kw_obj(76, 6, "ref_to"),
			new yy_lex_kw_obj(77, 3, "ref"), new yy_lex_kw_obj(78, 4, "void"), new yy_lex_kw_obj(79, 4, "bool"), new yy_lex_kw_obj(80, 4, "byte"),
			new yy_lex_kw_obj(85, 5, "usint"), new yy_lex_kw_obj(84, 4, "sint"), new yy_lex_kw_obj(81, 4, "char"), new yy_lex_kw_obj(83, 4, "word"),
			new yy_lex_kw_obj(87, 4, "uint"), new yy_lex_kw_obj(86, 3, "int"), new yy_lex_kw_obj(88, 5, "dword"), new yy_lex_kw_obj(89, 5, "lword"),
			new yy_lex_kw_obj(90, 4, "lint"), new yy_lex_kw_obj(91, 5, "ulint"), new yy_lex_kw_obj(93, 5, "udint"), new yy_lex_kw_obj(92, 4, "dint"),
			new yy_lex_kw_obj(94, 4, "real"), new yy_lex_kw_obj(95, 5, "lreal"), new yy_lex_kw_obj(96, 4, "date"), new yy_lex_kw_obj(98, 4, "time"),
			new yy_lex_kw_obj(99, 6, "s5time"), new yy_lex_kw_obj(101, 6, "string"), new yy_lex_kw_obj(102, 7, "wstring"), new yy_lex_kw_obj(82, 5, "wchar"),
			new yy_lex_kw_obj(106, 4, "true"), new yy_lex_kw_obj(107, 5, "false"), new yy_lex_kw_obj(108, 5, "timer"), new yy_lex_kw_obj(109, 7, "counter"),
			new yy_lex_kw_obj(110, 8, "block_fb"), new yy_lex_kw_obj(111, 8, "block_fc"), new yy_lex_kw_obj(115, 9, "block_sfb"), new yy_lex_kw_obj(114, 9, "block_sfc"),
			new yy_lex_kw_obj(112, 8, "block_db"), new yy_lex_kw_obj(113, 9, "block_sdb"), new yy_lex_kw_obj(116, 7, "pointer"), new yy_lex_kw_obj(104, 4, "this"),
			new yy_lex_kw_obj(117, 3, "any"), new yy_lex_kw_obj(118, 2, "fb"), new yy_lex_kw_obj(119, 2, "fc"), new yy_lex_kw_obj(120, 2, "ob"),
			new yy_lex_kw_obj(121, 3, "sfb"), new yy_lex_kw_obj(122, 3, "sfc"), new yy_lex_kw_obj(123, 3, "sdb"), new yy_lex_kw_obj(124, 2, "db"),
			new yy_lex_kw_obj(125, 7, "network"), new yy_lex_kw_obj(134, 4, "call"), new yy_lex_kw_obj(135, 5, "ccall"), new yy_lex_kw_obj(136, 2, "uc"),
			new yy_lex_kw_obj(137, 2, "cc"), new yy_lex_kw_obj(154, 4, "mcra"), new yy_lex_kw_obj(155, 4, "mcrd"), new yy_lex_kw_obj(158, 1, "o"),
			new yy_lex_kw_obj(159, 2, "on"), new yy_lex_kw_obj(160, 1, "x"), new yy_lex_kw_obj(161, 2, "xn"), new yy_lex_kw_obj(162, 1, "s"),
			new yy_lex_kw_obj(163, 1, "r"), new yy_lex_kw_obj(169, 2, "ss"), new yy_lex_kw_obj(171, 2, "fr"), new yy_lex_kw_obj(177, 3, "set"),
			new yy_lex_kw_obj(178, 3, "not"), new yy_lex_kw_obj(179, 3, "clr"), new yy_lex_kw_obj(180, 4, "save"), new yy_lex_kw_obj(181, 2, "be"),
			new yy_lex_kw_obj(194, 3, "mod"), new yy_lex_kw_obj(195, 4, "invd"), new yy_lex_kw_obj(196, 4, "negd"), new yy_lex_kw_obj(220, 3, "abs"),
			new yy_lex_kw_obj(221, 4, "sqrt"), new yy_lex_kw_obj(222, 3, "sqr"), new yy_lex_kw_obj(223, 2, "ln"), new yy_lex_kw_obj(224, 3, "exp"),
			new yy_lex_kw_obj(225, 3, "sin"), new yy_lex_kw_obj(226, 4, "asin"), new yy_lex_kw_obj(227, 3, "cos"), new yy_lex_kw_obj(228, 4, "acos"),
			new yy_lex_kw_obj(229, 3, "tan"), new yy_lex_kw_obj(230, 4, "atan"), new yy_lex_kw_obj(247, 4, "loop"), new yy_lex_kw_obj(249, 2, "fp"),
			new yy_lex_kw_obj(250, 2, "fn"), new yy_lex_kw_obj(251, 4, "lar1"), new yy_lex_kw_obj(252, 4, "lar2"), new yy_lex_kw_obj(253, 4, "tar1"),
			new yy_lex_kw_obj(254, 4, "tar2"), new yy_lex_kw_obj(255, 3, "car"), new yy_lex_kw_obj(256, 3, "inc"), new yy_lex_kw_obj(258, 2, "ow"),
			new yy_lex_kw_obj(259, 3, "xow"), new yy_lex_kw_obj(261, 2, "od"), new yy_lex_kw_obj(262, 3, "xod"), new yy_lex_kw_obj(263, 3, "sld"),
			new yy_lex_kw_obj(264, 3, "slw"), new yy_lex_kw_obj(265, 3, "srd"), new yy_lex_kw_obj(266, 3, "srw"), new yy_lex_kw_obj(269, 3, "rld"),
			new yy_lex_kw_obj(270, 3, "rrd"), new yy_lex_kw_obj(271, 4, "rlda"), new yy_lex_kw_obj(272, 4, "rrda"), new yy_lex_kw_obj(278, 3, "rnd"),
			new yy_lex_kw_obj(281, 5, "trunc"), new yy_lex_kw_obj(285, 3, "ent"), new yy_lex_kw_obj(286, 5, "leave"), new yy_lex_kw_obj(287, 4, "push"),
			new yy_lex_kw_obj(288, 3, "pop"), new yy_lex_kw_obj(289, 3, "tak"), new yy_lex_kw_obj(290, 3, "bld"), new yy_lex_kw_obj(291, 3, "nop"),
			new yy_lex_kw_obj(294, 3, "dec"), new yy_lex_kw_obj(295, 1, "l"), new yy_lex_kw_obj(296, 1, "t"), new yy_lex_kw_obj(298, 1, "p"),
			new yy_lex_kw_obj(301, 1, "m"), new yy_lex_kw_obj(302, 2, "di"), new yy_lex_kw_obj(303, 3, "dbx"), new yy_lex_kw_obj(304, 3, "dix"),
			new yy_lex_kw_obj(307, 2, "mb"), new yy_lex_kw_obj(308, 3, "dbb"), new yy_lex_kw_obj(309, 3, "dib"), new yy_lex_kw_obj(310, 2, "lb"),
			new yy_lex_kw_obj(315, 2, "mw"), new yy_lex_kw_obj(316, 3, "dbw"), new yy_lex_kw_obj(317, 3, "diw"), new yy_lex_kw_obj(318, 2, "lw"),
			new yy_lex_kw_obj(323, 2, "md"), new yy_lex_kw_obj(324, 3, "dbd"), new yy_lex_kw_obj(325, 3, "did"), new yy_lex_kw_obj(326, 2, "ld"),
			new yy_lex_kw_obj(329, 1, "b"), new yy_lex_kw_obj(330, 1, "w"), new yy_lex_kw_obj(331, 1, "d"), new yy_lex_kw_obj(333, 2, "os"),
			new yy_lex_kw_obj(334, 2, "ov"), new yy_lex_kw_obj(335, 2, "uo"), new yy_lex_kw_obj(336, 4, "dblg"), new yy_lex_kw_obj(337, 4, "dilg"),
			new yy_lex_kw_obj(338, 4, "dbno"), new yy_lex_kw_obj(339, 4, "dino"), new yy_lex_kw_obj(340, 3, "ar1"), new yy_lex_kw_obj(341, 3, "ar2"),
			new yy_lex_kw_obj(105, 4, "null")
		};

		#endregion Constant lists and tables

		/// <summary>
		/// Static constructor
		/// </summary>
		static Parser()
		{
			// Only the first m_GermanKeywords.Length entries of each table are read. The
			// international table therefore needs at least that many entries, or the type
			// initializer throws. International entries beyond that count never reach
			// m_InternationalKeyword2Token or s_InterfaceKeywords.
			for (var i = 0; i < m_GermanKeywords.Length; i++)
			{
				yy_lol.yy_lex_kw_obj international = m_InternationalKeywords[i];

				// The indexer overwrites instead of throwing, so a keyword listed twice keeps the
				// token of its last entry. Different keywords may share a token, as "dt" and
				// "date_and_time" both do with 100.
				m_GermanKeyword2Token[m_GermanKeywords[i].yy_kw_ptr] = m_GermanKeywords[i].yy_tkn_type;

				m_InternationalKeyword2Token[m_InternationalKeywords[i].yy_kw_ptr] = international.yy_tkn_type;
				// declaration keywords ("organization_block" .. "network")
				if (international.yy_tkn_type >= 34 &&
					international.yy_tkn_type <= 125)
				{
					// Token values 34 to 125 cover "organization_block" through "network" in the
					// international table. Each one is stored upper-cased so IsKeywordInInterface
					// can compare it with an upper-cased input. "begin" (46) is added a second
					// time next to the seeded "BEGIN", and that duplicate does not disturb the
					// binary search.
					s_InterfaceKeywords.Add(international.yy_kw_ptr.ToUpperInvariant());
				}
			}

			// The list must be sorted before IsKeywordInInterface runs BinarySearch on it. Sort
			// and BinarySearch both use the default string comparer, so they agree on the order.
			s_InterfaceKeywords.Sort();
		}

		#endregion Static internal

		#region Real members

		#region Internal

        /// <summary>
        /// Weak references keep the parser from holding the ident manager and compile unit alive.
        /// The getters return null once the targets are collected.
        /// </summary>
        private readonly WeakReference<IIdentManager> m_IdentManager = new WeakReference<IIdentManager>(null);
        private readonly WeakReference<ICompileUnit> m_CompileUnit = new WeakReference<ICompileUnit>(null);

        public IIdentManager IdentManager
        {
			get { m_IdentManager.TryGetTarget(out var res); return res; }
			set { m_IdentManager.SetTarget(value); }
        }

        public ICompileUnit CompileUnit
        {
            get { m_CompileUnit.TryGetTarget(out var res); return res; }
            set { m_CompileUnit.SetTarget(value); }
        }


        internal IUIdProvider UIdProvider { get; set; }

		#endregion Internal

		#region Public
		/// <summary>
		/// Public field: context needed for error handling
		/// </summary>
		public IFeedbackContext FeedbackContext
		{
			get { return ErrorObject.FeedbackContext; }
			set { ErrorObject.FeedbackContext = value; }
		}



		/// <summary>
		/// Contains all errors which happened during parsing
		/// </summary>
		public ParserError ErrorObject
		{
			get;
		}

		/// <summary>
		/// Storage for parser error OnError event.<br/>
		/// The parser is multithread-capable, but NOT reentrant.
		/// </summary>
		public event Siemens.Welrator.PlcLanguages.PLInterface.ErrReportIncremental OnError
		{
			// Handlers added through OnError attach directly to ErrorObject. SetError is raised by
			// the forwarding handler wired up in the constructor, so each reported error reaches
			// both sets of handlers.
			add { ErrorObject.SetError += value; }
			remove { ErrorObject.SetError -= value; }
		}

		/// <summary>
		/// Raised for each error reported by the error object.
		/// </summary>
		public event Siemens.Welrator.PlcLanguages.PLInterface.ErrReportIncremental SetError;

		/// <summary>
		/// Indicator if parser is in locked for main routines
		/// </summary>
		public bool Locked
		{
			get;
			private set;
		}

		/// <summary>
		/// Used Mnemonic (German or International) 
		/// </summary>
		public Mnemonic Mnemonic
		{
			get;
		}

		#endregion

		#region private

		/// <summary>
		/// This property, ProgrammingLanguage and PreParseResult assume the input's ParserContext
		/// is a ParserContext instance.
		/// </summary>
		internal ICoreObject[] BlockList
		{
			get { return ((ParserContext)yy_inp.ParserContext).BlockList; }
		}

		private readonly yy_psr_dflt_ptr yy_parser;
		private readonly ParserInputContext yy_inp;

		private void yy_err_SetError(LanguageEventArgs e)
		{
			SetError?.Invoke(e);
		}
		#endregion Private
		#endregion Real members


		#endregion Static helper methods



		/// <summary>
		/// The programming language to be asssumed for the code to be parsed.
		/// </summary>
		public ProgrammingLanguage ProgrammingLanguage
		{
			get { return ((ParserContext)yy_inp.ParserContext).ProgrammingLanguage; }
			set { ((ParserContext)yy_inp.ParserContext).ProgrammingLanguage = value; }
		}

		/// <summary>
		/// The PreParse result dictionary. The key is the block name, the value is the information object 
		/// holding block name, block type, programming language (optional if there is no instruction part)
		/// and a bool indicating whether there is an IL (AWL) instruction part.
		/// </summary>
		public IDictionary<string, IPreParseResultBlock> PreParseResult
		{
			get { return ((ParserContext)yy_inp.ParserContext).PreParseResult; }
			set { ((ParserContext)yy_inp.ParserContext).PreParseResult = value; }
		}

        /// <summary>
        /// WorkingContext from InterfaceBlockManager needed for InitMessageCollector (FeedbackContext)
        /// </summary>
	    public IWorkingContext WorkingContext { get; set; }

		public DisplayStrategy ErrorDisplayStrategy
		{
			get { return ErrorObject.ErrorDisplayStrategy; }
			set { ErrorObject.ErrorDisplayStrategy = value; }
		}

		public void RaiseFatalError()
		{
			ErrorObject.yy_err_fatal_error();
		}
	}
}
