/*
 * Holds one parsed statement-list instruction and turns its operand into identifiers and
 * cross-reference entries through the ident manager. The lexer and parser fill the fields first:
 * blank counts, range, width, byte, bit and DB numbers, constant values, symbolic ident info and
 * the last operand non-terminal. MakeIt is then called and switches on that non-terminal to a
 * Make* helper that fills Operands[0], Operands[1] for an instance DB, or Label, and runs
 * CheckValidity when type checks are wanted. For calls, MakeCallInfo builds CallInfo and resolves
 * each parameter assignment. Each helper gets its location from GetOperandXRefLocation, which
 * draws a new UId from UIdProvider while MakeIt runs; on failure MakeStatementAllWrong deletes the
 * locations already registered.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.CrossRefData.Awl;
using Siemens.Welrator.PlcLanguages.Model.Tia.AwlStatementParsing;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.TIACompilerUtilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.ParserUtilities;
using xref = Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLLocal.Types;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.PlcLanguages.ParserUtilities.Facade;
using Config.PLC.Types;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.PlcLanguages.Model.Tia.ComponentBasedMachine;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.Utilities.SplUtilities.Extensions;
using Siemens.Automation.UserProjectManagement.BL;
using Siemens.Welrator.PlcLanguages.TFS;
using Siemens.Welrator.PlcLanguages.BlockLogic.CodeGenerator.Awl.Assemble;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   internal partial class ParserStatementInfo : AwlStatement
   {

      /// <summary>
      /// Symbolic operand description from the parser; MakeIt uses null here, or an absolute
      /// OperandAccess, to choose the absolute-address path over the symbolic one.
      /// </summary>
      ParserIdentInfo m_ParserIdentInfo;
      internal bool ErrorLineNoValid { get; set; }
      /// <summary>
      /// Stored as int behind the ushort DbNo property. A nonzero value selects DB-qualified access
      /// in MakeSimpleAccessIdentForAbsolute and the MakeComplexDBAccess path in MakeIt.
      /// </summary>
      int m_DbNo;
      /// <summary>
      /// One storage for ByteNum and every numeric Constant*Value property, each reading or writing
      /// it through a differently typed member, so ByteNum and a numeric constant value are not
      /// independent of each other.
      /// </summary>
      ParserAll64Bit m_ByteNum;
      OperandRange m_OperandRange;
      OperandWidth m_OperandWidth;
      yy_lol.yy_err_gen_obj m_ErrObj;
      /// <summary>
      /// Grammar symbol of the operand the parser reduced last, set through
      /// SetLastOperandNonTerminal; MakeIt switches on it to decide how the operand is built.
      /// </summary>
      int m_LastOperandNonTerminal;
      Format m_OperandFormat;
      TypeClass m_ConstantType;
      /// <summary>
      /// A single object slot shared by the date-time, date-ltime, string and byte-array constant
      /// views. Each getter casts, so reading it through a view that does not match the stored kind
      /// fails the cast.
      /// </summary>
      object m_StructTypeConstantOrVar = null;
      /// <summary>
      /// When set, GetOperandXRefLocation returns this location instead of building one;
      /// MakeComplexDBAccess sets it on index sub-statements so they need no compile unit or UId
      /// provider.
      /// </summary>
      CrossRefLocation? m_OperandXRefLocation;

      /// <summary>
      /// Set by the ErrorObject setter to the same object as m_ErrObj, so both always name one
      /// logger once ErrorObject has been assigned.
      /// </summary>
      internal IErrorLogger m_ErrorLogger;

      /// <summary>
      /// Out flags from ParseString or ParseWString in the string case of MakeIt;
      /// MakeComplexConstant copies them into the init info of the string constant.
      /// </summary>
      bool m_InvalidChar;
      bool m_StrParseFailed;
      /// <summary>
      /// True after SetUndefTemplateParameters had to pick default types; CheckCallParameters then
      /// replaces every template type with an undefined type before checking.
      /// </summary>
      private bool m_IsSetUndefTemplateParameters;
      /// <summary>
      /// Only the four-argument constructor sets this; the named-value case of MakeIt reads its
      /// NamedValueAccess and fails without it.
      /// </summary>
      readonly IInitInfo m_InitInfo;

      /// <summary>
      /// The blank-count setters are write-only and store the number of blanks the lexer saw before
      /// each part of the statement in NumBLs, indexed by the lexer error context of that part.
      /// </summary>
      public int LabelBlanks
      {
         set { NumBLs[(int)STLLex.LEXERROR_CONTEXT.LABEL] = value; }
      }

      public int ColonBlanks
      {
         set { NumBLs[(int)STLLex.LEXERROR_CONTEXT.COLON] = value; }
      }

      public int OperationBlanks
      {
         set { NumBLs[(int)STLLex.LEXERROR_CONTEXT.MNEMONIC] = value; }
      }

      public int OPKZBlanks
      {
         set { NumBLs[(int)STLLex.LEXERROR_CONTEXT.OPKZ] = value; }
      }

      public int LeftIndirectBracketBlanks
      {
         set { NumBLs[(int)STLLex.LEXERROR_CONTEXT.LEFT_BRACKET] = value; }
      }

      public int ARBlanks
      {
         set { NumBLs[(int)STLLex.LEXERROR_CONTEXT.AR] = value; }
      }

      public int CommaBlanks
      {
         set { NumBLs[(int)STLLex.LEXERROR_CONTEXT.COMMA] = value; }
      }

      public int OperandBlanks
      {
         set { NumBLs[(int)STLLex.LEXERROR_CONTEXT.OPERAND] = value; }
      }

      public int RightIndirectBracketBlanks
      {
         set { NumBLs[(int)STLLex.LEXERROR_CONTEXT.RIGHT_BRACKET] = value; }
      }

      public int IDBBlanks
      {
         set { NumBLs[(int)STLLex.LEXERROR_CONTEXT.IDB] = value; }
      }

      public int SemicolonBlanks
      {
         set { NumBLs[(int)STLLex.LEXERROR_CONTEXT.SEMICOLON] = value; }
      }

      #region Operand

      public ParserIdentInfo ParserIdentInfo
      {
         get { return m_ParserIdentInfo; }
         set { m_ParserIdentInfo = value; }
      }

      /// <summary>
      /// Operand classes the parser may accept for this statement; the parameterless constructor
      /// passes a wide combination of bit, digital, timer, counter, block, register and constant
      /// classes.
      /// </summary>
      public ParserOperandClass OperandSet { get; set; }

      /// <summary>
      /// When false, absolute I/Q/M-style accesses are created through the width-based
      /// CreateSimpleAccess overload instead of the typed one; L and DI ranges use the width
      /// overload regardless of this flag.
      /// </summary>
      public bool CreateTag { get; set;  } = true;

      /// <summary>
      /// Alias for Operands[0], the first operand reference of the statement.
      /// </summary>
      public IReference Operand
      {
         get { return Operands[0]; }
         set { Operands[0] = value; }
      }

      /// <summary>
      /// Instance DB given after a call target; MakeInstanceDB turns it into Operands[1], and
      /// MakeCallInfo adds an erroneous DB token when it stays unresolved.
      /// </summary>
      internal ParserIdentInfo InstanceDB { get; set; }

      public string OperandString { get; set; }

      public byte[] S7String { get; set; }

      internal Section AssignedToSection { get; set; }

      /// <summary>
      /// The int field is cast to ushort on read, so a value above 65535 loses its upper bits.
      /// </summary>
      public ushort DbNo 
      { 
         get 
         { 
            return (ushort) this.m_DbNo;
         } 

         set 
         {
            this.m_DbNo = (int) value;
         } 
      }
      public ushort ByteNum 
      { 
         get 
         { 
            return this.m_ByteNum.UShortVal;
         } 

         set 
         {
            this.m_ByteNum.UShortVal = value;
         } 
      }
      public ushort BitNum { get; set; }
      public OperandRange OperandRange
      { 
         get 
         {
            return this.m_OperandRange;
         } 
         set 
         {
            this.m_OperandRange = value;
         } 
      }

      public OperandWidth OperandWidth 
      { 
         get 
         {
            return this.m_OperandWidth;
         } 
         set 
         {
            this.m_OperandWidth = value;
         } 
      }

      /// <summary>
      /// Data type code of an ANY pointer; MakeComplexConstant stores it as a byte in the ANY value
      /// and GetAnyPointerString uses it for the operand text.
      /// </summary>
      public TypeClass AnyType { get; set; } = TypeClass.S7_UNDEFINED;

      public ushort AnyLength { get; set; }

      /// <summary>
      /// The setter casts the object to ParserError for m_ErrorLogger, so an error object of any
      /// other type throws InvalidCastException here.
      /// </summary>
      internal yy_lol.yy_err_gen_obj ErrorObject 
      { 
         get {return this.m_ErrObj;} 
         set 
         {
            this.m_ErrObj = value;
            this.m_ErrorLogger = (ParserError) this.m_ErrObj;
         } 
      }

      /// <summary>
      /// Reads the name of the ident in Operands[0], so it is only usable after a label operand or
      /// another operand has been built.
      /// </summary>
      public string LabelOperandString
      {
         get { return Operand.Operand.Name; }
      }

      public Format ConstantFormat 
      { 
         get 
         {
            return this.m_OperandFormat;
         } 

         set 
         {
            this.m_OperandFormat = value;
         } 
      }

      public FormatFlags ConstantFormatFlags { get; set; }

      /// <summary>
      /// Setting the data type also sets the constant format for time, date, date-time, string,
      /// wide char and REAL types; for other types the previous format is kept. Example: S7_LTIME
      /// sets Format.TIME, so a different format must be assigned after the data type, not before.
      /// </summary>
      public TypeClass ConstantDataType 
      { 
         get 
         {
            return this.m_ConstantType;
         } 

         set 
         {
            this.m_ConstantType = value;
            switch (this.m_ConstantType)
            {
               case TypeClass.S7_S5TIME:
                  this.m_OperandFormat = Format.S5TIME;
                  return;
               case TypeClass.S7_COUNTER:
                  this.m_OperandFormat = Format.COUNTER;
                  return;
               case TypeClass.S7_TIME:
               case TypeClass.S7_LTIME:
                  this.m_OperandFormat = Format.TIME;
                  return;
               case TypeClass.S7_TOD:
               case TypeClass.S7_LTOD:
                  this.m_OperandFormat = Format.TOD;
                  return;
               case TypeClass.S7_DATE:
                  this.m_OperandFormat = Format.DATE;
                  return;
               case TypeClass.S7_DATE_AND_TIME:
               case TypeClass.S7_LDT:
               case TypeClass.S7_DTL:
                  this.m_OperandFormat = Format.DT;
                  return;
               case TypeClass.S7_STRING:
                  this.m_OperandFormat = Format.STRING;
                  return;
               case TypeClass.S7_WSTRING:
                  this.m_OperandFormat = Format.WSTRING;
                  return;
               case TypeClass.S7_WCHAR:
                  this.m_OperandFormat = Format.WCHAR;
                  return;
               case TypeClass.S7_REAL:
                  this.m_OperandFormat = Format.FLOAT;
                  return;

            }
         }
      }

      /// <summary>
      /// For SINT only the low byte counts and is sign-extended: a stored IntVal of 255 reads as
      /// -1; other types return IntVal unchanged.
      /// </summary>
      public int ConstantIntValue
      {
         get
         {
            if (this.m_ConstantType == TypeClass.S7_SINT)
               return (int) ((sbyte) this.m_ByteNum.IntVal);

            return this.m_ByteNum.IntVal;
         }
         set { this.m_ByteNum.IntVal = value; }
      }

      public uint ConstantUIntValue
      {
         get { return this.m_ByteNum.UIntVal; }
         set { this.m_ByteNum.UIntVal = value; }
      }

      /// <summary>
      /// Narrows and sign-extends by type: SINT keeps the low 8 bits, INT and DINT the low 32 bits.
      /// Example: a stored value of 4294967295 with DINT reads as -1, while any other type returns
      /// the full 64 bits.
      /// </summary>
      public long ConstantLIntValue
      {
         get 
         { 
	         if (this.m_ConstantType == TypeClass.S7_SINT)
               return (long) ((sbyte) this.m_ByteNum.Int64Val);
            
            if (this.m_ConstantType == TypeClass.S7_DINT || this.m_ConstantType == TypeClass.S7_INT)
               return (long) ((int) this.m_ByteNum.Int64Val);

            return this.m_ByteNum.Int64Val;
         }
         set
         {
               this.m_ByteNum.Int64Val = value;
         }
      }

      public ulong ConstantULIntValue
      {
         get { return this.m_ByteNum.Uint64Val; }
         set
         {
            this.m_ByteNum.Uint64Val = value;
         }
      }

      /// <summary>
      /// Both 16-bit setters zero UIntVal before writing, so bits from an earlier wider value are
      /// cleared rather than left above the new 16-bit value.
      /// </summary>
      public short ConstantShortValue
      {
         get { return this.m_ByteNum.ShortVal; }
         set
         {
            this.m_ByteNum.UIntVal = 0;
            this.m_ByteNum.ShortVal = value;
         }
      }

      public ushort ConstantUShortValue
      {
         get { return this.m_ByteNum.UShortVal; }
         set
         {
            this.m_ByteNum.UIntVal = 0;
            this.m_ByteNum.UShortVal = value;
         }
      }

      public float ConstantFloatValue
      {
         get { return this.m_ByteNum.FloatVal; }
         set { this.m_ByteNum.FloatVal = value; }
      }

      public double ConstantDoubleValue
      {
         get { return this.m_ByteNum.DoubleVal; }
         set { this.m_ByteNum.DoubleVal = value; }
      }

      /// <summary>
      /// Struct-like constants live in the shared object slot; the caller must know which kind was
      /// stored, since the setters do not record it.
      /// </summary>
      public S7DateTime ConstantDateTimeValue
      {
         get
         {
            return (S7DateTime) this.m_StructTypeConstantOrVar;
         }

         set
         {
            this.m_StructTypeConstantOrVar = value;
         }
      }

      public S7DateLTime ConstantDateLTimeValue
      {
         get
         {
            return (S7DateLTime) this.m_StructTypeConstantOrVar;
         }

         set
         {
            this.m_StructTypeConstantOrVar = value;
         }
      }

      public string ConstantStringValue
      {
         get
         {
            return (string ) this.m_StructTypeConstantOrVar;
         }

         set
         {
            this.m_StructTypeConstantOrVar = value;
         }
      }

      public byte[] ConstantStringArray
      {
         get
         {
            return (byte[] ) this.m_StructTypeConstantOrVar;
         }

         set
         {
            this.m_StructTypeConstantOrVar = value;
         }
      }

      #endregion

      /// <summary>
      /// Same value as LastOperandNonTerminal, the grammar symbol MakeIt dispatches on.
      /// </summary>
      public int LastTerminal => this.m_LastOperandNonTerminal;
      public bool Incremental
        {
            get { return m_Incremental; }
            set { m_Incremental = value;}
        }

        public int LineNumber { get; set; }

      /// <summary>
      /// Write-only; records whether the statement ended with a semicolon in the completion state
      /// of the base statement.
      /// </summary>
      public bool HasSemicolon
      {
         set {
             this.SetCompletionState(CompletionState.Semicolon, value);
         }
      }

      /// <summary>
      /// Head of a linked list of parameter assignments, walked through Next in MakeCallInfo,
      /// SetTemplateParameters and MakeStatementAllWrong.
      /// </summary>
      public ParserParameterAssignment Parameters { get; set; }

      /// <summary>
      /// Defaults to true; while true, each location creation also writes the new UId into the line
      /// number of the error logger's current input buffer, which requires m_ErrorLogger to be a
      /// ParserError.
      /// </summary>
      private bool m_Incremental = true;

      public CrossRefLocation? OperandXRefLocation
      {
         get { return m_OperandXRefLocation; }
         set { m_OperandXRefLocation = value; }
      }

      internal int LastOperandNonTerminal
      {
         get { return m_LastOperandNonTerminal; }
      }

      /// <summary>
      /// Set by MakeIt when the statement did not arrive with a syntax error.
      /// </summary>
      internal bool SyntaxCorrect { get; set; }

      /// <summary>
      /// Base constructor the others chain to; it only stores the incremental flag and line number.
      /// </summary>
      internal ParserStatementInfo (
        bool incremental,
        int lineno)
      {
         this.m_Incremental = incremental;
         this.LineNumber = lineno;
      }

      /// <summary>
      /// Starts with absolute access and -1 in the shared storage before the parser writes the real
      /// byte number or constant value.
      /// </summary>
      public ParserStatementInfo (
        ParserOperandClass operandSet,
        bool incremental,
        int lineno)
        : this (incremental, lineno)
      {
         this.Access = AwlAccess.ABS;
         this.m_ByteNum.IntVal = -1;
         this.OperandSet = operandSet;
      }

      /// <summary>
      /// Used when the statement must carry init info for a named-value operand.
      /// </summary>
      public ParserStatementInfo (
         ParserOperandClass operandSet,
         bool incremental,
         int lineno,
         IInitInfo initInfo)
         : this (operandSet, incremental, lineno)
      {
         this.m_InitInfo = initInfo;
      }

      public ParserStatementInfo ( ParserOperandClass operandSet )
         : this (operandSet, true, 0)
      {
      }

      public ParserStatementInfo(string[] token, IUIdProvider uIdProvider, Mnemonic mnemonic)
        : this(token, true, 0, uIdProvider, mnemonic)
      {
      }

      /// <summary>
      /// Builds the statement from raw tokens: the concatenated text is re-lexed into token XML,
      /// whose first child element is handed to SetUserTokens.
      /// </summary>
      public ParserStatementInfo (
         string[] token,
         bool incremental,
         int lineno,
         IUIdProvider uIdProvider,
         Mnemonic mnemonic
        ) : base (string.Concat (token))
      {
         int lexerror;
         // A new UId is drawn for the whole statement line before its tokens are lexed.
         string statementxml = Parser.GetUserTokensForStatementLine( uIdProvider.GetUId(), this.StatementLine, uIdProvider, false, out lexerror, mnemonic);
         XmlTextReader reader = global::Siemens.Automation.Basics.Xml.SecureXmlTextReader.Create (new StringReader (statementxml));
         // The two Read and MoveToContent pairs step from the start of the document onto the root
         // element and then onto its first child.
         reader.Read ();
         reader.MoveToContent ();
         reader.Read ();
         reader.MoveToContent ();
         // ReadOuterXml consumes the child element and leaves the reader on the node after it.
         this.SetUserTokens (reader.ReadOuterXml (), mnemonic);
         reader.MoveToContent ();
         // Only a single statement element followed by the closing Statements element is accepted;
         // anything else marks the statement as a syntax error.
         if (reader.NodeType != XmlNodeType.EndElement || !(reader.Name == "Statements"))
            this.Valid = TokenProperty.SYNTAX_ERROR;

         // Incremental mode and line number are assigned after lexing, so they do not affect the
         // token XML produced above.
         this.m_Incremental = incremental;
         this.LineNumber = lineno;
      }

      /// <summary>
      /// Parameterless form: accepts a wide set of operand classes, runs incrementally and uses
      /// line zero.
      /// </summary>
      public ParserStatementInfo ()
         : this (
         ParserOperandClass.BIT | ParserOperandClass.DIG | ParserOperandClass.COND |
         ParserOperandClass.TIM | ParserOperandClass.COUNT | ParserOperandClass.CBLOCK | ParserOperandClass.DBLOCK |
         ParserOperandClass.AR | ParserOperandClass.CONST_INT | ParserOperandClass.CONST_DINT |
         ParserOperandClass.CONST_HEXA_W | ParserOperandClass.CONST_HEXA_D | ParserOperandClass.CONST_AR |
         ParserOperandClass.CONST_BIT | ParserOperandClass.CONST_LOAD | ParserOperandClass.SBLOCK)
      {
      }

      /// <summary>
      /// Checks that the content of the statement is valid mnemonic, operands and 
      /// no illegal combination and generates an ident for the respective operand.
      /// </summary>
      /// <param name="identManager">Identifier manager for creating identifiers.</param>
      /// <param name="compileUnit">The network in which the statement is found</param>
      /// <param name="uidProvider">Provides unique identifiers to map identifiers in the
      /// xref manager with the areas in source document</param>
      /// <param name="doTypeCheck">Indicates if typechecks should be performed</param>
      /// <returns>True if the statement validates OK, otherwise False</returns>
      public bool MakeIt(
         IIdentManager identManager,
         ICompileUnit compileUnit,
         IUIdProvider uidProvider,
         bool doTypeCheck,
         TypeClass expectedType,
         Mnemonic mnemonic)
      {
         // CompileUnit is stored before the null check, so it is set even when identManager is
         // null and the method throws.
         this.CompileUnit = compileUnit;

         this.IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
         // A statement that arrives with a syntax error builds no label or operand and returns
         // false.
         if (this.Valid != TokenProperty.SYNTAX_ERROR)
         {
            this.SyntaxCorrect = true;
            this.ErrorLineNoValid = true;

            // CALL statements are typed as calls before any operand is built, independent of
            // whether the operand resolves.
            if (this.Operation == AwlOperator.CALL)
               this.StatementType = StatementType.CALL;

            // The provider is kept only for this call, so every helper below can draw fresh UIds
            // through GetOperandXRefLocation; it is cleared before the normal return.
            this.UIdProvider = uidProvider;
            bool ret = true;
            // The jump label, if any, is registered before the operand; MakeLabelTarget throws
            // when a label exists but compileUnit is null.
            this.MakeLabelTarget (identManager, compileUnit);

            // Selected once so the ANY and pointer cases render operand text in the chosen
            // mnemonic language.
            IStringUtilities stringUtilities = StringUtilities.GetMnemonicDependentUtilities(mnemonic);

            switch (this.m_LastOperandNonTerminal)
            {
               // An absolute access, or one without symbolic info, becomes an address ident; a
               // symbol goes through MakeSymbolicOperand, which reports failure only through
               // Valid, so CheckValidity still runs on that branch.
               case 504:
                  if (this.OperandAccess == AwlAccess.ABS || this.ParserIdentInfo == null)
                  {
                     ret = this.MakeSimpleAccessIdentForAbsolute(identManager, compileUnit, expectedType, mnemonic);
                     if (!ret || !doTypeCheck)
                        break;

                     ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  }
                  else
                  {
                     this.MakeSymbolicOperand(identManager, compileUnit, expectedType, mnemonic);
                     if (!doTypeCheck)
                        break;

                     ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  }

                  break;

               // These three symbols are handled exactly like the previous case.
               case 499:
               case 500:
               case 503:
                  if (this.OperandAccess == AwlAccess.ABS || this.ParserIdentInfo == null)
                  {
                     ret = this.MakeSimpleAccessIdentForAbsolute(identManager, compileUnit, expectedType, mnemonic);
                     if (!ret || !doTypeCheck)
                        break;

                     ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  }
                  else
                  {
                     this.MakeSymbolicOperand(identManager, compileUnit, expectedType, mnemonic);
                     if (!doTypeCheck)
                        break;

                     ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  }

                  break;

               // Builds a reference operand from the path elements of the symbolic info; no type
               // check runs, and the result is whether Operands[0] ends up set.
               case 494:
                  xref::CrossRefLocation? opXRefLoc =
                     this.GetOperandXRefLocation(compileUnit);
                  PathElement[] pathElements = this.m_ParserIdentInfo.GetPathElements(this.UId, identManager, opXRefLoc, this.m_ErrorLogger, mnemonic, out OperandScope scope);
                  if (pathElements != null)
                  {
                     this.Operands[0] = this.CreateReference(opXRefLoc.HasValue ? opXRefLoc.Value.UId : 0,identManager.IdentFactory.CreateReferenceOperand (opXRefLoc, pathElements, scope));
                  }

                  ret = this.Operands[0] != null;
                  break;

               // Named-value operand built from the init info passed to the four-argument
               // constructor; no validity check follows.
               case 506:
                  this.MakeSymbolicOperand(identManager, compileUnit, this.m_InitInfo);
                  break;

               // Non-jump instructions, or jumps without operand text, build a data operand; a
               // jump with operand text becomes a reference to a jump label.
               case 517:
                  if (!ParserOperationInfo.IsJump(this.Operation) ||
                     this.Operation == AwlOperator.UNDEFINED ||
                     this.OperandString == null)
                  {
                     // A DB number with a symbolic path means a DB-qualified path access such as a
                     // structured member of a numbered DB.
                     if (this.DbNo != 0)
                     {
                        ret = this.MakeComplexDBAccess(identManager, compileUnit, mnemonic);
                        if (!ret || !doTypeCheck)
                           break;

                        ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                     }
                     else
                     {
                        // Symbolic call target or operand, followed by the optional instance DB in
                        // Operands[1].
                        this.MakeSymbolicOperand(identManager, compileUnit, expectedType, mnemonic);
                        this.MakeInstanceDB(identManager, compileUnit, expectedType, mnemonic);

                        if (!doTypeCheck)
                           break;

                        this.HandleUC_Instruction (identManager);

                        //Create CallInfo, in case syntax checks OK.
                        if (this.Operands[0] != null)
                        {
                           // Call info is made only when an operand exists and the statement is a
                           // CALL or carries parameters, and only when type checks are on.
                           if (this.Operation == AwlOperator.CALL || this.Parameters != null)
                           {
                              this.MakeCallInfo(identManager, compileUnit, mnemonic);
                           }
                        }

                        // A syntax error set by MakeCallInfo or the symbolic lookup skips the
                        // validity check.
                        if (this.Valid == TokenProperty.SYNTAX_ERROR)
                           break;

                        ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                     }
                  }
                  else
                  {
                     // Jump target reference; OperandAccess is reset because a label has no memory
                     // access kind.
                     this.MakeLabelOperand(identManager, compileUnit);
                     this.OperandAccess = AwlAccess.UNDEFINED;
                  }

                  break;

               // Plain literal constant; ret is still true here, so the check depends only on
               // doTypeCheck.
               case 410:
                  this.MakeSimpleLiteralConstant(identManager, compileUnit);
                  if (!ret || !doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // Width of a time constant follows its type: TIME gives a DWORD with TIME format,
               // LTIME a QWORD with TIME format, and anything else is treated as an S5TIME WORD.
               case 15:
                  if(this.ConstantDataType==TypeClass.S7_TIME) {
                     this.ConstantFormat = Format.TIME;
                     this.OperandWidth = OperandWidth.DWORD;
                  } else if(this.ConstantDataType==TypeClass.S7_LTIME) {
                     this.ConstantFormat = Format.TIME;
                     this.OperandWidth = OperandWidth.QWORD;
                  } else {
                     this.ConstantFormat = Format.S5TIME;
                     this.OperandWidth = OperandWidth.WORD;
                  }
                  // Width and range are copied to the base statement before the constant is
                  // created so the validity check sees them.
                  this.Width = this.OperandWidth;
                  this.Range = this.OperandRange;
                  this.MakeSimpleLiteralConstant(identManager, compileUnit);
                  if (!ret || !doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // Date constant: only the format is forced; width and range stay as the parser set
               // them.
               case 16:
                  this.ConstantFormat = Format.DATE;
                  this.MakeSimpleLiteralConstant(identManager, compileUnit);
                  if (!ret || !doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // Time-of-day constant; the parser's width and range are copied to the base
               // statement first.
               case 17:
                  this.Width = this.OperandWidth;
                  this.Range = this.OperandRange;
                  this.ConstantFormat = Format.TOD;
                  this.MakeSimpleLiteralConstant(identManager, compileUnit);
                  if (!ret || !doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // Structured constants such as date-time values are built by MakeComplexConstant
               // from the shared object slot.
               case 18:
                  this.MakeComplexConstant(identManager, compileUnit);

                  if (!doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               case 19:
                  this.MakeComplexConstant (identManager, compileUnit);
                  if (!doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // String or character literal: the text is encoded into S7String by the common
               // parser utilities, with the wide encoder for WSTRING and WCHAR.
               case 409:
                  #region String
                  {
                     IParserUtilities parserUtilsService = this.IdentManager.WorkingContext.GetCommonService<IParserUtilities>();
                     bool encodingSuccess;
                     char invalidChar;

                     if (this.ConstantDataType == TypeClass.S7_WSTRING || this.ConstantDataType == TypeClass.S7_WCHAR)
                        this.S7String = parserUtilsService.ParseWString(this.ConstantStringValue, out encodingSuccess, out this.m_StrParseFailed, out invalidChar, out this.m_InvalidChar);
                     else
                        this.S7String = parserUtilsService.ParseString(this.ConstantStringValue, out encodingSuccess, out this.m_StrParseFailed, out invalidChar, out this.m_InvalidChar);

                     // An encoding failure on a dollar sign is logged as a parameter error naming
                     // that character; other failures are logged as an invalid WSTRING literal for
                     // WSTRING and as an invalid string literal for all other types.
                     if(!encodingSuccess)
                     {
                        if((invalidChar == '$'))
                           this.LogError (
                              this.UId,
                              BlockLogicError.INSTRUCTION_PARAMETER_ERROR, (IErrorLogger) this.ErrorObject, '$');
                        else if (this.ConstantDataType == TypeClass.S7_WSTRING)
                           this.LogError (
                              this.UId,
                              BlockLogicError.INVALID_WSTRING_LITERAL, (IErrorLogger) this.ErrorObject, this.ConstantStringValue);
                        else
                           this.LogError (
                              this.UId,
                              BlockLogicError.INVALID_STRING_LITERAL, (IErrorLogger) this.ErrorObject, this.ConstantStringValue);
                     }

                     // A failed string parse is tolerated only where the expected type is STRING
                     // or CHAR; otherwise the literal is treated as not encoded.
                     if (this.m_StrParseFailed
                        && expectedType != TypeClass.S7_STRING
                        && expectedType != TypeClass.S7_CHAR)
                     {
                        encodingSuccess = false;
                     }

                     if(encodingSuccess)
                     {
                        // An unlimited literal aimed at a non-string type is tried as a number of
                        // the expected type; on success it becomes a plain literal of that type
                        // and width.
                        if(((this.ConstantFormatFlags & FormatFlags.LIMITED_STRING) == 0)
                           && expectedType != TypeClass.S7_STRING)
                        {
                           ulong constVal;
                           OperandWidth localOperandWidth;

                           if(ParserUtilities.CastStringToExpectedType(this.S7String, out constVal, out localOperandWidth, expectedType) )
                           {
                              this.ConstantDataType = expectedType;
                              this.OperandWidth = localOperandWidth;
                              this.ConstantULIntValue = constVal;
                              this.MakeSimpleLiteralConstant(identManager, compileUnit);
                              if (!doTypeCheck)
                                 break;

                              ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                              // These breaks leave the whole switch, so a literal converted to a
                              // number skips the string-constant steps below.
                              break;
                           }
                        }
                        else if( ((this.ConstantFormatFlags & FormatFlags.LIMITED_STRING) != 0 )
                                 && this.ConstantDataType == TypeClass.S7_CHAR)
                        {
                           ulong constVal;
                           OperandWidth localOperandWidth;

                           if(ParserUtilities.CastStringToExpectedType(this.S7String, out constVal, out localOperandWidth, this.ConstantDataType ) )
                           {
                              this.OperandWidth = localOperandWidth;
                              this.ConstantULIntValue = constVal;
                              this.MakeSimpleLiteralConstant(identManager, compileUnit);
                              if (!doTypeCheck)
                                 break;

                              ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                              break;
                           }
                           else
                           {
                              encodingSuccess = false;
                              this.LogError (
                                this.UId,
                                BlockLogicError.INVALID_GRAMMAR_SYNTAX, (IErrorLogger) this.ErrorObject, this.ConstantStringValue);
                           }
                        }
                     }

                     // An invalid character is reported even when the literal was encoded.
                     if(this.m_InvalidChar)
                     {
                        this.LogError (
                           this.UId,
                           BlockLogicError.INVALID_CHAR, (IErrorLogger) this.ErrorObject, this.ConstantStringValue);
                     }

                     // A rejected literal marks the statement as a syntax error and creates no
                     // constant; an accepted one gets the format of its string or character type.
                     if (!encodingSuccess)
                     {
                        ret = false;
                        this.Valid = TokenProperty.SYNTAX_ERROR;
                     }
                     else
                     {
                        switch (this.ConstantDataType)
                        {
                           case TypeClass.S7_WSTRING:
                              this.ConstantFormat = Format.WSTRING;
                              break;
                           case TypeClass.S7_WCHAR:
                              this.ConstantFormat = Format.WCHAR;
                              break;
                           case TypeClass.S7_STRING:
                              this.ConstantFormat = Format.STRING;
                              break;
                           case TypeClass.S7_CHAR:
                              this.ConstantFormat = Format.CHAR;
                              break;
                        }

                        this.MakeComplexConstant(identManager, compileUnit);
                     }

                     if (!ret || !doTypeCheck)
                        break;

                     ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  }
                  #endregion

                  break;

               // Literal constant whose format was already set by the parser; ret is true here, so
               // only doTypeCheck decides the check.
               case 406:
                  this.MakeSimpleLiteralConstant(identManager, compileUnit);
                  if (!doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // Hexadecimal pointer constant; width and range are copied to the base statement
               // before it is created.
               case 21:
                  this.ConstantFormat = Format.HEX_PTR;
                  this.Width = this.OperandWidth;
                  this.Range = this.OperandRange;
                  this.MakeSimpleLiteralConstant(identManager, compileUnit);
                  if (!ret || !doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // Null-address operand; its success is the result and no validity check runs.
               case 407:
                  ret = this.CreateNullAddressIdent(
                       identManager,
                       compileUnit);
                  break;

               case 345:
                  if (this.AnyLength < 0 || this.AnyLength > 65535)
                     this.ErrorObject.yy_err_report((int)BlockLogicError.WRONG_ANY_OPERAND_LENGTH);
                  // An ANY length together with the S operation is reported as an error.
                  if (this.AnyLength != 0 && this.Operation == AwlOperator.S)
                     this.ErrorObject.yy_err_report((int)BlockLogicError.ANY_LEN_WITH_S);

                  // For REPL_BLK the operand is a bare integer that selects the variant: 1 changes
                  // the operation to REPL_BLK_1, 0 keeps REPL_BLK, and any other value is a syntax
                  // error. No operand ident is created and no check runs.
                  if (this.Operation == AwlOperator.REPL_BLK)
                  {
                     this.Range = OperandRange.UNDEFINED;
                     this.Width = OperandWidth.UNDEFINED;
                     this.OperandRange = OperandRange.UNDEFINED;
                     this.OperandWidth = OperandWidth.UNDEFINED;
                     this.Access = AwlAccess.UNDEFINED;
                     this.ConstantDataType = TypeClass.S7_INT;

                     if (this.ConstantUIntValue == 1)
                     {
                        this.Operation = AwlOperator.REPL_BLK_1;
                     }
                     else if (this.ConstantUIntValue != 0)
                     {
                        this.ErrorObject.yy_err_report((int)BlockLogicError.UNEXPECTED_RB_OPERAND_VALUE);
                        this.Valid = TokenProperty.SYNTAX_ERROR;
                     }

                     break;
                  }
                  else if (this.ConstantDataType == TypeClass.S7_ANY)
                  {
                     this.ConstantFormat = Format.ANY;
                     this.Width = OperandWidth.ANY;
                     this.OperandString = stringUtilities.GetAnyPointerString(this.AnyType, this.AnyLength, this.DbNo, this.Range, this.ConstantUIntValue);
                     if (expectedType == TypeClass.S7_ANY_POINTER)
                     {
                        this.ConstantDataType = TypeClass.S7_ANY_POINTER;
                     }
                     this.MakeComplexConstant(identManager, compileUnit);
                  }
                  else
                  {
                     this.MakeSimpleLiteralConstant(identManager, compileUnit);
                  }

                  if (!ret || !doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // Floating point constant: LREAL takes a QWORD, every other type a DWORD.
               case 344:
                  this.OperandWidth = this.ConstantDataType == TypeClass.S7_LREAL ? OperandWidth.QWORD : OperandWidth.DWORD;
                  this.Width = this.OperandWidth;
                  this.Range = this.OperandRange;
                  this.MakeSimpleLiteralConstant(identManager, compileUnit);
                  if (!ret || !doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // Width and range are copied to the base statement first; the FORMAT operations
               // widen a WORD constant to DWORD.
               case 447:
                  this.Range = this.OperandRange;
                  this.Width = this.OperandWidth;
                  if (this.Operation == AwlOperator.FORMAT ||
                        this.Operation == AwlOperator.FORMAT_ADR ||
                        this.Operation == AwlOperator.FORMAT_ARP)
                  {
                     if (this.ConstantDataType == TypeClass.S7_WORD)
                        this.ConstantDataType = TypeClass.S7_DWORD;
                  }

                  this.m_OperandFormat = this.ConstantFormat;
                  this.MakeSimpleLiteralConstant(identManager, compileUnit);
                  if (!ret || !doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // A label as operand; jump instructions skip the validity check, other instructions
               // are checked when type checks are on.
               case 391:
                  this.MakeLabelOperand(identManager, compileUnit);
                  this.OperandAccess = AwlAccess.UNDEFINED;

                  if (ParserOperationInfo.IsJump(this.Operation))
                     break;

                  if (!doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // Code block operand such as FC 5 or FB 3, followed by the optional instance DB.
               case 497:
                  ret = this.MakeSimpleCodeBlockOperand(identManager, compileUnit, mnemonic);

                  this.MakeInstanceDB(identManager, compileUnit, expectedType, mnemonic);

                  if (ret && doTypeCheck)
                  {
                     this.HandleUC_Instruction (identManager);
                  }

                  // Parameters alone make call info even with type checks off, while a
                  // parameterless CALL needs type checks.
                  if ((doTypeCheck && this.Operation == AwlOperator.CALL) || this.Parameters != null)
                  {
                     this.MakeCallInfo(identManager, compileUnit, mnemonic);
                  }

                  if (!ret || !doTypeCheck)
                     break;
                  if (this.Valid == TokenProperty.SYNTAX_ERROR)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // Data block operand; DI as an ANY argument is rejected inside
               // MakeSimpleDataBlockOperand.
               case 496:
                  ret = this.MakeSimpleDataBlockOperand(identManager, compileUnit, expectedType, mnemonic);

                  if (!ret || !doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               case 408:
                  {
                     // Pointer constants: ANY pointers and POINTER constants are complex
                     // constants; anything else is a 32-bit P# pointer.
                     if (this.ConstantDataType == TypeClass.S7_ANY)
                     {
                        this.ConstantFormat = Format.ANY;
                        this.Width = OperandWidth.ANY;
                        this.OperandWidth = OperandWidth.ANY;
                        this.OperandString = stringUtilities.GetAnyPointerString(this.AnyType, this.AnyLength, this.DbNo, this.Range, this.ConstantUIntValue);
                        if (expectedType == TypeClass.S7_ANY_POINTER)
                        {
                           this.ConstantDataType = TypeClass.S7_ANY_POINTER;
                        }
                        this.MakeComplexConstant(identManager, compileUnit);
                     }
                     else if (this.ConstantDataType == TypeClass.S7_POINTER)
                     {
                        // POINTER constant: its range is cleared and its text is built from DB
                        // number, range and pointer coding.
                        this.ConstantFormat = Format.P;
                        this.Range = OperandRange.EMPTY_ADDRESS;
                        this.OperandWidth = OperandWidth.POINTER;
                        this.Width = this.OperandWidth;

                        this.OperandString = stringUtilities.GetBitPointerString(this.DbNo, this.OperandRange, this.ConstantUIntValue);

                        this.MakeComplexConstant(identManager, compileUnit);
                     }
                     else
                     {
                        this.ConstantFormat = Format.P;
                        this.Range = OperandRange.EMPTY_ADDRESS;
                        this.Width = OperandWidth.DWORD;
                        this.OperandWidth = OperandWidth.DWORD;
                        // A symbol after P# becomes an address ident of that local or global
                        // variable; when it cannot be made, POINTER_NOT_FOUND is reported and the
                        // result is false.
                        if (this.ParserIdentInfo != null)
                        {
                           if (!this.MakeLocalOrGlobalPointer(this.ParserIdentInfo.Name, identManager, compileUnit))
                           {
                              this.ErrorObject.yy_err_report((int)BlockLogicError.POINTER_NOT_FOUND, this.ParserIdentInfo.Name);
                              ret = false;
                           }

                           this.OperandString = this.ParserIdentInfo.Name;
                        }
                        else
                        {
                           // The "Empty address" constant (0.0) has address value of "0" and DB number of "0"
                           this.OperandString = stringUtilities.GetBitPointerString(0, this.OperandRange, this.ConstantUIntValue);
                           this.MakeSimpleLiteralConstant(identManager, compileUnit);
                        }
                     }

                     if (!ret || !doTypeCheck)
                        break;
                     ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                     break;
                  }

               // Nothing to build for this symbol; only the validity check runs.
               case 501:
                  if (!doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);

                  break;

               // Periphery access, given symbolically with an optional bit modifier or as an
               // absolute I/Q address.
               case 298:

                  ret = this.MakeModifiedPeripheryAccess(
                       identManager,
                       compileUnit,
                       expectedType,
                       mnemonic);

                  if (!ret || !doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // Symbol accessed through a bit modifier.
               case 383:
                  this.MakeModifiedBitaddressAccess(identManager);
                  if (!doTypeCheck)
                     break;

                  ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                  break;

               // These two symbols need no operand and no check.
               case 353:
               case 502:
                  break;

               default:
                  // Statements without an operation fail when the parser logged any error for a
                  // present line.
                  if (this.Operation == AwlOperator.NONE)
                  {
                     if ((this.StatementLine != null || !string.IsNullOrEmpty(this.StatementLine)) &&
                          this.ErrorObject.yy_err_total_errors_found() > 0)
                     {
                        ret = false;
                        this.Valid = TokenProperty.SYNTAX_ERROR;
                        break;
                     }
                  }
                  else if ((this.Operation != AwlOperator.LABEL &&
                                this.Operation != AwlOperator.NETWORK))
                  {
                     if (doTypeCheck)
                     {
                        ret = this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
                     }
                  }

                  break;
            }

            // Memory-indirect access needs one more ident for the indirection; without a UId
            // provider it cannot be made and the call fails.
            if (ret && this.Access.IsMemoryIndirectAccess())
            {
               if (this.UIdProvider == null)
                  return false;

               this.CreateSpecialIndirectIdent(identManager);
            }

            // Clearing the provider makes later location requests fall back to the statement's own
            // UId.
            this.UIdProvider = null;
            return ret;
         }

         // Reached only for statements that arrived with a syntax error.
         return false;
      }

      /// <summary>
      /// Packs range, byte and bit into the bit-pointer coding kept in the constant value; it
      /// reports true in every case.
      /// </summary>
      public bool ConvertToPointerConstantInfo()
      {
         this.ConstantUIntValue = ParserUtilities.GetBitPointerCoding(
                                    this.OperandRange,
                                    this.ByteNum,
                                    this.BitNum);
         return true;
      }

      /// <summary>
      /// Same packing as the pointer form, but also retypes the constant as ANY; this form reports
      /// false in every case.
      /// </summary>
      public bool ConvertToAnyConstantInfo()
      {
         this.ConstantUIntValue = ParserUtilities.GetBitPointerCoding(
                                    this.OperandRange,
                                    this.ByteNum,
                                    this.BitNum);
         this.ConstantDataType = TypeClass.S7_ANY;
         return false;
      }

      /// <summary>
      /// Makes an address ident for a named variable. A leading '#' is stripped and means temporary
      /// scope, a leading quote means public scope. Examples: "#tmp" becomes tmp in temporary
      /// scope, and a quoted "Motor" becomes Motor in public scope.
      /// </summary>
      public bool MakeLocalOrGlobalPointer(string localSym,
                                           IIdentManager identManager,
                                           ICompileUnit compileUnit)
      {
         if (localSym == null)
            throw new ArgumentNullException("localSym");
         if (identManager == null)
            throw new ArgumentNullException("identManager");

         OperandScope scope = OperandScope.NORMAL;
         xref::CrossRefLocation? loc = this.GetOperandXRefLocation(compileUnit);
         if (localSym.StartsWith ("#"))
         {
            localSym = localSym.Remove (0, 1);
            scope = OperandScope.TEMPORARY;
         }
         else if (localSym.StartsWith ("\""))
         {
            scope = OperandScope.PUBLIC;
         }

         // Quotes are removed only when the name still starts with one, which covers a quoted name
         // after a stripped '#'; Replace removes every quote, not only the outer pair.
         if (localSym.StartsWith ("\""))
         {
            localSym = localSym.Replace ("\"", "");
         }

         // A name that becomes empty, such as "#" alone, gives no ident.
         if (String.IsNullOrEmpty (localSym))
         {
            return false;
         }

         IIdent ident = identManager.IdentFactory.CreateIdent (
                  loc,
                  localSym,
                  scope,
                  AccessModifier.NONE);
         // The address ident points at the variable ident through its RefId.
         IIdent idp = identManager.IdentFactory.CreateAddressIdent (loc, ident.RefId);

         // The reference is stored before the null test, so Operands[0] is replaced even when no
         // address ident was made.
         this.Operands[0] =
            new AwlReference(
               loc.HasValue ? loc.Value.UId : 0,
               idp);

         if (idp == null)
         {
            return false;
         }

         // A successful pointer drops the range, since the address comes from the variable.
         this.Range = OperandRange.UNDEFINED;

         return true;
      }

      /// <summary>
      /// Public access to the grammar symbol that MakeIt dispatches on; the parser sets it before
      /// MakeIt runs.
      /// </summary>
      public int SetLastOperandNonTerminal
      {
         get { return m_LastOperandNonTerminal; }
         set { m_LastOperandNonTerminal = value; }
      }

      /// <summary>
      /// Copies the operand of a separately parsed statement into this one: the absolute address
      /// and constant details when that statement has no symbolic info, or only its symbolic info
      /// when it has.
      /// </summary>
      public void ExtractOperandInfoFrom(ParserStatementInfo operandStatement)
      {
         if (operandStatement == null)
            throw new ArgumentNullException("operandStatement");

         if(operandStatement.ParserIdentInfo == null)
         {
            this.Operand = operandStatement.Operand;
            this.OperandRange = operandStatement.OperandRange;
            this.OperandWidth = operandStatement.OperandWidth;

            this.ByteNum = operandStatement.ByteNum;
            this.BitNum  = operandStatement.BitNum;
            this.DbNo    = operandStatement.DbNo;

            this.ConstantFormat   = operandStatement.ConstantFormat;
            this.ConstantDataType = operandStatement.ConstantDataType;

            // Only DATE_AND_TIME and STRING copy the shared object slot; every other type,
            // including DTL and WSTRING, copies only the 64-bit value.
            switch (this.ConstantDataType)
            {
               case TypeClass.S7_DATE_AND_TIME:
                  this.ConstantDateTimeValue = operandStatement.ConstantDateTimeValue;
                  break;
               case TypeClass.S7_STRING:
                  this.ConstantStringValue = operandStatement.ConstantStringValue;
                  break;
               default:
                  this.ConstantULIntValue = operandStatement.ConstantULIntValue;
                  break;
            }
         }
         else
         {
            this.ParserIdentInfo = operandStatement.ParserIdentInfo;
         }
         // Access kind and validity are copied in both cases.
         this.OperandAccess   = operandStatement.OperandAccess;
         this.Valid           = operandStatement.Valid;
      }

      /// <summary>
      /// Location of the first operand.
      /// </summary>
      private xref::CrossRefLocation? GetOperandXRefLocation(ICompileUnit compileUnit)
      {
         return this.GetOperandXRefLocation(compileUnit, 1);
      }

      /// <summary>
      /// An explicit location wins; otherwise a new location is made with a fresh UId from the
      /// provider, or with the statement's own UId when no provider is set. Each call with a
      /// provider consumes a new UId.
      /// </summary>
      private xref::CrossRefLocation? GetOperandXRefLocation(ICompileUnit compileUnit, int operandNumber)
      {
         if (m_OperandXRefLocation.HasValue)
         {
            if (m_Incremental)
            {
               ((ParserError)this.m_ErrorLogger).Input.yy_inp_cur_buf().yy_buf_lineno(this.m_OperandXRefLocation.Value.UId);
            }
            return m_OperandXRefLocation.GetValueOrDefault ();
         }
         else if(this.UIdProvider == null && this.UId == 0)
         {
            return null;
         }

         var loc = new xref::CrossRefLocation () { UId = this.UIdProvider?.GetUId() ?? this.UId };
         if (m_Incremental)
         {
            ((ParserError)this.m_ErrorLogger).Input.yy_inp_cur_buf().yy_buf_lineno(loc.UId);
         }

         loc.OperationId = (int) this.Operation;
         // A statement tied to a section takes its access kind from that section; otherwise it
         // comes from the usage table of the operation for the given operand number.
         if(this.AssignedToSection != Section.UND)
         {
            loc.AccessKind = ParserUtilities.GetParameterAccessKind(this.AssignedToSection);
         }
         else
         {
            loc.AccessKind = AwlTables.Usage(this.Operation, operandNumber);
         }

         // The location records its network, so compileUnit must not be null on this path.
         loc.NetId = compileUnit.RefID;

         return loc;
      }

      /// <summary>
      /// Makes the ident for an absolute address. Without a DB number it is an area access, an
      /// interface access or a default constant; with a DB number it is a global DB access. Bit
      /// numbers above 7 are rejected as a syntax error.
      /// </summary>
      private bool MakeSimpleAccessIdentForAbsolute(
         IIdentManager identManager,
         ICompileUnit compileUnit,
         TypeClass expectedType,
         Mnemonic mnemonic)
      {
         if (identManager == null)
            throw new ArgumentNullException("identManager");
         if (this.BitNum > 7)
         {
            this.Valid = TokenProperty.SYNTAX_ERROR;
            return false;
         }

         if (this.DbNo == 0)
         {
            #region No DB No

            // An empty address turns the operand into a default constant.
            if (this.m_OperandRange == OperandRange.EMPTY_ADDRESS)
            {
               MakeDefaultConstant(identManager, compileUnit, mnemonic);
            }
            else
            {
               xref::CrossRefLocation? loc = this.GetOperandXRefLocation(compileUnit);
               SimpleAccessModifier localAccessMod = SimpleAccessModifier.None;
               switch (this.OperandRange)
               {
                  case OperandRange.PI:
                     this.OperandRange = OperandRange.I;
                     localAccessMod = SimpleAccessModifier.Periphery;
                     break;
                  case OperandRange.PQ:
                     this.OperandRange = OperandRange.Q;
                     localAccessMod = SimpleAccessModifier.Periphery;
                     break;
               }

               // V and system variable areas become interface accesses at bit offset ByteNum * 8 +
               // BitNum, in the static and in-out area respectively; byte 3 bit 5 gives offset 29.
               if (this.OperandRange == OperandRange.V
                    || this.OperandRange == OperandRange.OPERANDAREA_SYSVARS)
               {
                  ParameterArea area = ParameterArea.NONE;
                  if (this.OperandRange == OperandRange.V)
                  {
                     area = ParameterArea.STATIC;
                  }
                  else if (this.OperandRange == OperandRange.OPERANDAREA_SYSVARS)
                  {
                     area = ParameterArea.IN_OUT;
                  }
                  this.Operands[0] =
                     this.CreateReference(
                           loc.HasValue ? loc.Value.UId : 0,
                           identManager.IdentFactory.CreateInterfaceAccess(loc, (this.ByteNum * 8u) + this.BitNum, this.OperandWidth, area));
               }
               else
               {
                  TypeClass idenType = TypeClass.S7_UNDEFINED;
                  uint bitAddr = 0;
                  // Timers and counters use their number directly as the address, other areas the
                  // bit offset; for example T 12 gives 12, M 4.2 gives 34.
                  if (this.OperandRange == OperandRange.T)
                  {
                     idenType = TypeClass.S7_TIMER;
                     bitAddr = this.ByteNum;
                  }
                  else if (this.OperandRange == OperandRange.Z)
                  {
                     idenType = TypeClass.S7_COUNTER;
                     bitAddr = this.ByteNum;
                  }
                  else
                  {
                     idenType = ParserUtilities.GetAccessType(this.OperandRange, expectedType, this.OperandWidth);
                     bitAddr = (this.ByteNum * 8u) + this.BitNum;
                  }

                  IIdent resultIdent = null;
                  // The typed overload is used only when tags may be created and the area is
                  // neither L nor DI; otherwise the width-based overload is used.
                  if (this.CreateTag == true && this.OperandRange != OperandRange.L && this.OperandRange != OperandRange.DI)
                  {
                     resultIdent = identManager.IdentFactory.CreateSimpleAccess(
                                 loc,
                                 this.OperandRange,
                                 bitAddr,
                                 idenType,
                                 localAccessMod,
                                 false);
                  }
                  else
                  {
                     resultIdent = identManager.IdentFactory.CreateSimpleAccess(
                                    loc,
                                    this.OperandRange,
                                    bitAddr,
                                    this.OperandWidth,
                                    localAccessMod);
                  }

                  this.Operands[0] = this.CreateReference(
                           loc.HasValue ? loc.Value.UId : 0,
                           resultIdent);
               }
            }
            #endregion
         }
         else
         {
            #region DBno
            xref::CrossRefLocation? loc = this.GetOperandXRefLocation(compileUnit);
            IIdent resultIdent = null;

            // With a location the DB access is registered at it; without one the base factory
            // creates it in the static area.
            if(loc != null)
               resultIdent = identManager.IdentFactory.CreateGlobalAccess( loc.Value,
                                                                     (int)this.DbNo,
                                                                     ((this.ByteNum * 8u) + this.BitNum),
                                                                     this.OperandWidth );
            else
               resultIdent = ((IBaseIdentFactory)identManager.IdentFactory).CreateGlobalAccess(
                                                                     (int)this.DbNo,
                                                                     ((this.ByteNum * 8u) + this.BitNum),
                                                                     this.OperandWidth,
                                                                     ParameterArea.STATIC);

            this.Operands[0] = this.CreateReference(
                     loc.HasValue ? loc.Value.UId : 0,
                     resultIdent );

            #endregion
         }

         return true;
      }

      /// <summary>
      /// Builds CallInfo for CALL, UC and CC statements and resolves each parameter assignment
      /// against the called block's interface. Call forms that cannot be handled here are checked
      /// and then made wholly invalid.
      /// </summary>
      private void MakeCallInfo(
         IIdentManager identManager,
         ICompileUnit compileUnit,
         Mnemonic mnemonic)
      {
         if (identManager == null)
            throw new ArgumentNullException("identManager");

         bool isSpecialEventHandling = false;
         // Timers, counters and interface accesses count as callable targets, like type operands
         // and instructions.
         bool isTimerOrCounter = STL.STLCallInfo.CallInfo.IsTimerOrCounter(this.Operands[0].Operand as ISimaticStorageExtended)
                                 || this.Operands[0].Operand is IInterfaceAccess;
         // A CALL of anything other than a type operand, timer or counter, or instruction cannot
         // be handled.
         if ( this.Operation == AwlOperator.CALL && !( this.Operands[0].Operand is ITypeOperand)
               && !isTimerOrCounter
               && !(this.Operands[0].Operand is IInstruction))
         {
            isSpecialEventHandling = true;
         }
         // Other operations than CALL, UC and CC, and a CALL whose target was renamed, also cannot
         // be handled.
         if ((this.Operation != AwlOperator.CALL ||
              (this.Operands[0].Operand.IdentState & IdentStates.NameChanged) ==
              IdentStates.NameChanged))
         {
            if (this.Operation != AwlOperator.UC &&
                this.Operation != AwlOperator.CC )
            {
               isSpecialEventHandling = true;
            }
         }

         // UC and CC are accepted only with absolute or word-indirect access.
         if (this.Operation == AwlOperator.UC || this.Operation == AwlOperator.CC)
         {
            if (this.Access != AwlAccess.ABS && ParserUtilities.IsWordIndirectAccess(this.Access) == false)
            {
               isSpecialEventHandling = true;
            }
         }

         // A CALL of a multi-instance interface access cannot be handled either.
         if (this.Operation == AwlOperator.CALL &&
             this.Operands[0].Operand is IInterfaceAccess &&
             ((this.Operands[0].Operand.IdentState & IdentStates.MultiInstance) == IdentStates.MultiInstance))
         {
            isSpecialEventHandling = true;
         }

         // The validity check runs first so its errors are reported before the statement and its
         // references are removed.
         if (isSpecialEventHandling)
         {
            this.CheckValidity (identManager, (ParserError) this.ErrorObject, false, mnemonic);
            this.MakeStatementAllWrong(identManager, compileUnit);
            return;
         }

         string functionName = null;
         ParserParameterAssignment assignment = this.Parameters;

         // nlen counts the parameter assignments in the linked list, including empty and template
         // ones.
         int nlen = 0;
         ParserParameterAssignment assignment2 = assignment;
         while (assignment2 != null)
         { nlen++;
         assignment2 = assignment2.Next;}

         // ByteNum is overwritten with the type id of an interface access or the block number of a
         // type operand, and used to build the absolute function name for messages.
         if (this.Operand.Operand is IInterfaceAccess)
         {
            this.ByteNum = (ushort)((IInterfaceAccess)Operand.Operand).Type.Rid;
         }
         else if (this.Operand.Operand is ITypeOperand)
         {
            this.ByteNum = (ushort)((ITypeOperand)Operand.Operand).Number;
         }
         functionName = StringUtilities.GetAbsString(0,
                        this.Range,
                        this.Width,
                        this.ByteNum,
                        0,
                        false,
                        mnemonic);

         // A valid target, or UC and CC regardless of validity, gets a full CallInfo; this
         // requires a UId provider.
         if (this.Operands[0].Operand.IsValid() ||
              this.Operation == AwlOperator.CC || this.Operation == AwlOperator.UC )
         {
            if (this.UIdProvider != null)
            {
               this.CallInfo = new CallInfo(
                  compileUnit,
                  this.Operands[0].Operand.Name,
                  functionName,
                  this.Operands[0].Operand,
                  this.IsCompile);
               ((ICallInfoInternal)this.CallInfo).ErrorObject = (IErrorLogger) this.ErrorObject;
               ((ICallInfoInternal)this.CallInfo).UidProvider = this.UIdProvider;

               // The instance DB is Operands[1] when given; otherwise the call target itself
               // serves as instance.
               if (this.Operands[1] != null)
               {
                  this.CallInfo.IDB = this.Operands[1].Operand;
                  this.CallInfo.IDB_UId = this.Operands[1].UId;
               }
               else if (this.Operands[0] != null)
               {
                  this.CallInfo.IDB = this.Operands[0].Operand;
                  this.CallInfo.IDB_UId = this.Operands[0].UId;
               }

               switch (this.Operation)
               {
                  // UC and CC get a special call info with a new UId and their parameter count;
                  // the method returns here without the parameter loop below.
                  case AwlOperator.CC:
                  case AwlOperator.UC:
                     {
                        CrossRefLocation loc = new CrossRefLocation();
                        loc.NetId = compileUnit.RefID;
                        loc.UId = this.UIdProvider.GetUId();
                        this.CallInfo.UId = loc.UId;
                        this.CallInfo.ParaNum = nlen;
                        if (!this.HandleSpecialCallInfo(
                           this.CallInfo,
                           assignment,
                           identManager,
                           compileUnit,
                           mnemonic))
                        {
                           this.MakeStatementAllWrong(identManager, compileUnit);
                           return;
                        }

                        if (this.CallInfo.Valid != TokenProperty.NO_ERROR)
                           this.Valid = this.CallInfo.Valid;

                        return;
                     }
                  default:
                     // For CALL of a block, timer, counter or instruction, the generic interface,
                     // template parameters and block interface are set, in this order, with one
                     // new UId.
                     if (this.Operands[0].Operand is ITypeOperand || isTimerOrCounter || this.Operands[0].Operand is IInstruction)
                     {
                        if (this.Operation == AwlOperator.CALL)
                        {
                           int uid = this.UIdProvider.GetUId();
                           ((ICallInfoInternal)this.CallInfo).SetGenericInterface(this.Operands, uid);
                           this.SetTemplateParameters();
                           this.CallInfo.UpdateLibraryParameterExpanded();
                           ((ICallInfoInternal)this.CallInfo).SetBlockInterfaceInfo(this.Operands, uid, false, null);
                           // An instance DB that was named but not resolved is kept in the source
                           // as an erroneous DB token, and the statement is marked as not ending
                           // with a semicolon.
                           if ((this.Operands[1] == null) && (this.InstanceDB != null) && (this.InstanceDB.Name != null))
                           {
                              TokenBase token = new TokenBase();
                              token.TokenNodeType = XmlTokenNodeType.ELEMENT;
                              token.Type = TokenType.DB;
                              token.Value = this.InstanceDB.Name;
                              token.UId = this.UIdProvider.GetUId();
                              token.TokenProp = TokenProperty.SYNTAX_ERROR;
                              if (this.TokenInfos == null)
                              {
                                 this.TokenInfos = new TokenList();
                              }

                              this.TokenInfos.AddToken(token);
                              this.SetCompletionState(CompletionState.Semicolon, false);
                           }

                           // An invalid block interface reports the target as not allowed and
                           // removes the statement.
                           if (this.CallInfo.BlockInterfaceInfo != null
                               && this.CallInfo.BlockInterfaceInfo.IsValid() == false )
                           {
                              this.ErrorObject.yy_err_report((int)BlockLogicError.INSTRUCTION_REG_STRICT, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand));
                              this.MakeStatementAllWrong(identManager, compileUnit);
                              return;
                           }
                        }
                     }

                     this.StatementType = StatementType.CALL;
                     break;
               }
            }
         }
         else
         {
            // An undefined callee is only a warning; an empty CallInfo keeps the parameter count
            // so the assignments can still be processed.
            this.ErrorObject.yy_err_report((int)BlockLogicError.UNDEFINED_FUNC_CALL, functionName);

            this.Valid = TokenProperty.WARNING;
            this.CallInfo = new CallInfo(compileUnit);
            this.CallInfo.ParaNum = nlen;
         }

         bool bOK = false;
         int modeIndex = 0;
         // Walks the assignments in order; modeIndex counts only non-template parameters and is
         // the position in the interface parameter list.
         while (assignment != null)
         {
            // This rejects the call when there is an interface list and the running parameter
            // index has reached or gone past its end.
            if ((this.CallInfo.BlockInterfaceInfo != null &&
                (this.CallInfo.BlockInterfaceInfo.BlockParameterInfos == null ||
                    this.CallInfo.BlockInterfaceInfo.BlockParameterInfos.Count <= modeIndex)) ||
                (this.CallInfo.GenericInterface != null &&
                (this.CallInfo.LibraryParameterExpanded == null ||
                    this.CallInfo.LibraryParameterExpanded.Length <= modeIndex)))
            {
               ErrorObject.yy_err_report((int)BlockLogicError.INSTRUCTION_PARAMETER_ERROR, assignment.FormalParameterName);
               MakeStatementAllWrong(identManager, compileUnit);
               return;
            }

            // Empty and template assignments are not matched against the interface.
            if (!assignment.IsEmptyAssignment &&
                 !assignment.IsTemplateParameter)
            {
               int iFormalAssignment =
                  assignment.FindParameter(this.CallInfo);

               // A formal name missing from the interface stops the walk with bOK false, which
               // removes the statement below.
               if (iFormalAssignment == -1)
               {
                  bOK = false;
                  this.ErrorObject.yy_err_report((int)BlockLogicError.INSTRUCTION_PARAMETER_ERROR, assignment.FormalParameterName);
                  break;
               }

               // The actual operand of a syntactically valid assignment is built and stored in the
               // call info; a failed store stops the walk.
               if (assignment.Valid != TokenProperty.SYNTAX_ERROR )
               {
                  assignment.ErrorObject = this.ErrorObject;
                  assignment.ParaNum = iFormalAssignment;

                  assignment.MakeOperand(
                     identManager,
                     compileUnit,
                     this.UIdProvider,
                     this.CallInfo,
                     mnemonic);
                  assignment.AssignInCallInfo(
                     this.CallInfo,
                     out bOK);

                  if (!bOK)
                     break;
               }

               // Add the actual invalid token in case the parameter is invalid
               if (assignment.Valid == TokenProperty.SYNTAX_ERROR ||
                   (assignment.StatementInfo != null && assignment.StatementInfo.Valid == TokenProperty.SYNTAX_ERROR))
               {
                  String actualInvalidString = assignment.InvalidActualString;
                  if (actualInvalidString == null && assignment.StatementInfo != null)
                  {
                     actualInvalidString = assignment.StatementInfo.OperandString;
                  }

                  // Append the comment to the end of the actual parameter which has syntax error
                  for (int i = 0; assignment.CommentList != null && i < assignment.CommentList.Count; i++)
                  {
                     if (i == 0)
                     {
                        actualInvalidString = actualInvalidString == null ?
                           "//" : actualInvalidString + "//";
                     }
                     actualInvalidString += assignment.CommentList[i].CommentString + " ";
                  }

                  if (actualInvalidString != null)
                  {
                     // The re-lexed statement is read the same way as in the token constructor:
                     // past the root onto its first child.
                     int tokenId;
                     TokenBase tokenInfo = new TokenBase();
                     XmlTextReader xmlReader = global::Siemens.Automation.Basics.Xml.SecureXmlTextReader.Create(
                        new StringReader(
                           Parser.GetUserTokensForStatementLine(UIdProvider.GetUId(),
                           actualInvalidString, this.UIdProvider, false, out tokenId, mnemonic)));

                     xmlReader.Read();
                     xmlReader.MoveToContent();
                     xmlReader.Read();
                     xmlReader.MoveToContent();
                     tokenInfo.ParseXML(xmlReader, mnemonic);

                     ((ICallInfoInternal)this.CallInfo).SetActualTokens(modeIndex + 1, tokenInfo.InnerElements);
                  }
               }
            }

            // Template parameters do not take a slot in the interface parameter list.
            if (!assignment.IsTemplateParameter)
            {
               modeIndex++;
            }

            assignment = assignment.Next;
         }

         // The walk ends early only through a break, so a remaining assignment with bOK false
         // means a rejected parameter.
         if (assignment != null && bOK == false)
         {
            this.MakeStatementAllWrong(identManager, compileUnit);
            return;
         }

         // Checks run last and the call info's validity, if not clean, becomes the statement's
         // validity.
         this.CheckCallParameters(mnemonic);
         if (this.CallInfo != null)
         {
            if (this.CallInfo.Valid != TokenProperty.NO_ERROR)
               this.Valid = this.CallInfo.Valid;
         }
      }

      /// <summary>
      /// Fills the template types and operations of a generic instruction from the template
      /// assignments of the call, then completes them with defaults and code-block specific values.
      /// </summary>
      private void SetTemplateParameters()
      {
         IInstruction genericInterface = this.CallInfo.GenericInterface;

         if (genericInterface == null)
         {
            return;
         }

         foreach (TemplateParameter templateParameter in genericInterface.TemplateParameterInfo)
         {
            if ((templateParameter.Type == TemplateType.DATATYPE) || (templateParameter.Type == TemplateType.CONDITION_DATATYPE))
            {
               for (ParserParameterAssignment assignment = this.Parameters; assignment != null; assignment = assignment.Next)
               {
                  // The value must be longer than two characters; its first and last characters
                  // are dropped after upper-casing, so a seven-character value keeps its middle
                  // five.
                  if (assignment.IsTemplateParameter && assignment.TemplateTypeValue != null && assignment.TemplateTypeValue.Length > 2)
                  {
                     string currentTypeValue = assignment.TemplateTypeValue.ToUpperInvariant();
                     currentTypeValue = currentTypeValue.Substring(1, currentTypeValue.Length - 2);
                     // Formal parameter names are matched without regard to case.
                     if (assignment.FormalParameterName.ToUpperInvariant() == templateParameter.Name.ToUpperInvariant())
                     {
                        if (templateParameter.Type == TemplateType.DATATYPE)
                        {
                           // A data type parameter takes the first library type whose upper-case
                           // name equals the trimmed value and whose type class is defined.
                           IList<ISplSwType> dataTypes = genericInterface.LibraryElementServices.GetTemplateParameterTypes(templateParameter.Name,
                                                                                      "Siemens.Simatic.IECPL");
                           foreach(ISplSwType dataType in dataTypes)
                           {
                              if ((dataType.Name.ToUpperInvariant()==currentTypeValue.Trim() ) && dataType.TypeClass != TypeClass.S7_UNDEFINED)
                              {
                                 this.CallInfo.TemplateType[templateParameter.Name] = dataType;
                                 break;
                              }
                           }
                        }
                        else if (templateParameter.Type ==
                                 TemplateType.CONDITION_DATATYPE)
                        {
                           // A condition parameter stores the value text itself as the template
                           // operation.
                           this.CallInfo.TemplateOperation[templateParameter.Name] = currentTypeValue;
                        }

                        break;
                     }
                  }
               }
            }
         }

         ((ICallInfoInternal)this.CallInfo).SetDefaultTemplateParameters ();

         // Without a symbolic name, a code block call is named from range and number, such as "FB
         // 12".
         string concreteSymbolicName = this.m_ParserIdentInfo != null ? this.m_ParserIdentInfo.Name : null;
         if (concreteSymbolicName == null)
         {
            if ( this.Range == OperandRange.FB
                 || this.Range == OperandRange.SFB
                 || this.Range == OperandRange.FC
                 || this.Range == OperandRange.SFC)
            {
               concreteSymbolicName = String.Format ("{0} {1}", this.Range.ToString (), this.ByteNum.ToString ());
            }
         }

         ((ICallInfoInternal)this.CallInfo).SetTemplateParametersForCodeBlock(concreteSymbolicName);
         // Runs after the explicit assignments and defaults, so it only fills types still left
         // undefined.
         this.SetUndefTemplateParameters();
      }

      /// <summary>
      /// Gives every data type template parameter a concrete type when any template type is still
      /// undefined or NONE, and records that it did so in m_IsSetUndefTemplateParameters.
      /// </summary>
      public void SetUndefTemplateParameters()
      {
         this.m_IsSetUndefTemplateParameters = false;
         if (this.CallInfo.GenericInterface == null
            || this.CallInfo.GenericInterface.TemplateParameterInfo.Length == 0)
         {
            return;
         }

         int undefCount = 0;
         foreach (var templateType in this.CallInfo.TemplateType.Values)
         {
            if (templateType.TypeClass == TypeClass.S7_UNDEFINED || templateType.TypeClass == TypeClass.NONE)
            {
               undefCount++;
            }
         }

         if (undefCount == 0)
         {
            return;
         }

         this.m_IsSetUndefTemplateParameters = true;
         string concreteTypeValue = null;
         string concreteSymbolicName = null;
         // A call info without its own template compiler uses the default compiler name.
         string currentTemplateCompiler = this.CallInfo.TemplateCompiler ?? "Siemens.Simatic.IECPL";

         foreach (TemplateParameter templateParameter in this.CallInfo.GenericInterface.TemplateParameterInfo)
         {
            if (templateParameter.Type == TemplateType.DATATYPE)
            {
               IList<ISplSwType> dataTypes;
               // The first parameter is looked up alone; later ones are looked up with the name
               // and type class of the previous pick, and fall back to the unconstrained lookup
               // when that gives nothing or only one undefined type.
               if (concreteSymbolicName == null)
               {
                  dataTypes = this.CallInfo.GenericInterface.LibraryElementServices.GetTemplateParameterTypes(templateParameter.Name, currentTemplateCompiler);
               }
               else
               {
                  dataTypes = this.CallInfo.GenericInterface.LibraryElementServices.GetTemplateParameterTypes(
                     templateParameter.Name,
                     concreteSymbolicName,
                     concreteTypeValue,
                     currentTemplateCompiler);
                  if (dataTypes.Count == 0 || (dataTypes.Count == 1 && dataTypes[0].TypeClass == TypeClass.S7_UNDEFINED))
                  {
                     dataTypes = this.CallInfo.GenericInterface.LibraryElementServices.GetTemplateParameterTypes(templateParameter.Name, currentTemplateCompiler);
                  }
               }

               // The first defined type is taken and becomes the context for the next parameter.
               foreach (ISplSwType dataType in dataTypes)
               {
                  if (dataType.TypeClass != TypeClass.S7_UNDEFINED)
                  {
                     concreteSymbolicName = templateParameter.Name;
                     concreteTypeValue = dataType.TypeClass.ToString();
                     this.CallInfo.TemplateType[concreteSymbolicName] = dataType;
                     break;
                  }
               }
            }
            else if (templateParameter.Type == TemplateType.CONDITION_DATATYPE)
            {
               // A condition parameter takes the first operation the library offers, if any.
               List<string> operations = this.CallInfo.GenericInterface.LibraryElementServices.GetTemplateOperations(templateParameter.Name, currentTemplateCompiler);
               if (operations != null && operations.Count > 0)
               {
                  this.CallInfo.TemplateOperation[templateParameter.Name] = operations[0]; 
               }
            }
         }
      }

      /// <summary>
      /// Checks the call's actual parameters by call kind: special call info checks each slot from
      /// 1 to ParaNum, a call without generic interface checks predefined and normal parameters,
      /// and a generic call checks with its template types.
      /// </summary>
      private void CheckCallParameters(Mnemonic mnemonic)
      {
         ICallInfoInternal callInfoInternal = (ICallInfoInternal)this.CallInfo; // Explicit convert to interface
         if (callInfoInternal.ParaNum == 0)
            return;
         if (callInfoInternal.IsSpecialCallInfo == true)
         {
            for (int modeIndex = 1; modeIndex <= callInfoInternal.ParaNum; modeIndex++)
               callInfoInternal.CheckParameterSpecialCallInfo(modeIndex);

            return;
         }
         else if (callInfoInternal.GenericInterface == null)
         {
            callInfoInternal.HandlePredefinedAssignment(mnemonic);
            callInfoInternal.CheckParameters();
            return;
         }

         // Types picked by SetUndefTemplateParameters were only guesses, so all template types are
         // reset to undefined before the type-driven check.
         if (this.m_IsSetUndefTemplateParameters)
         {
            var templateTypes = this.CallInfo.TemplateType;
            // Keys are copied into a list first so the loop that writes the values does not
            // enumerate the collection it changes.
            List<string> keys = new List<string>();
            foreach (var templateKey in this.CallInfo.TemplateType.Keys)
            {
               keys.Add(templateKey);
            }

            foreach (var key in keys)
            {
               templateTypes[key] = SplTypes.GetCompatibilityWrapperFactory()
                  .CreateType(TypeClass.S7_UNDEFINED, 0u, string.Empty);
            }

            this.CallInfo.TemplateType = templateTypes;
         }

         callInfoInternal.SetTemplateParameterWithCheckParameterType();
         callInfoInternal.UpdateLibraryParameterExpanded();
         callInfoInternal.CheckParameters();
      }

      /// <summary>
      /// Processes UC and CC parameters without an interface. It fails for plus PLCs and for blocks
      /// that are neither know-how protected nor system know-how protected; otherwise every
      /// assignment is built and stored with a 0-based index.
      /// </summary>
      private bool HandleSpecialCallInfo(
         ICallInfo callInfo,
         ParserParameterAssignment assignmentList,
         IIdentManager identManager,
         ICompileUnit compileUnit,
         Mnemonic mnemonic)
      {
         callInfo.IsSpecialCallInfo = true;
         // The static CompileUnit property is used here, not the compileUnit parameter.
         if (CompileUnit.Parent.PLC.IsPlusPLC)
         {
            return false;
         }
         var codeBlock = CompileUnit.Parent as IBlockInternal;
         if (codeBlock != null && (codeBlock.IsSystemKnowHowProtected == false) &&
            codeBlock.IsKnowHowProtected == false)
         {
            return false;
         }

         int ParaNum = 0;
         while (assignmentList != null)
         {
            assignmentList.ParaNum = ParaNum;

            assignmentList.MakeOperand(
               identManager,
               compileUnit,
               this.UIdProvider,
               callInfo,
               mnemonic);

            // The store result is not used; every assignment is processed.
            assignmentList.AssignInCallInfo(
               this.CallInfo,
               out bool bOK);

            assignmentList = assignmentList.Next;
            ParaNum++;
         }

         return true;
      }

      /// <summary>
      /// Marks the statement as a syntax error and deletes each cross-reference location it has
      /// registered: label, operand, the data type reference of an interface access, instance DB,
      /// call interface and parameters. The same location value is reused with the UId of each
      /// entry.
      /// </summary>
      public void MakeStatementAllWrong(
         IIdentManager identManager,
         ICompileUnit compileUnit)
      {
         xref::CrossRefLocation loc = new xref::CrossRefLocation();
         loc.NetId = compileUnit.RefID;

         this.Valid = TokenProperty.SYNTAX_ERROR;

         if (this.Label != null)
         {
            loc.UId = this.Label.UId;
            identManager.DeleteLocation(loc, this.Label.Operand.RefId);
         }

         if (this.Operand != null && this.Operand.Operand.RefId > 0)
         {
            loc.UId = this.Operand.UId;
            // Delete the dependent type reference of an interface access
            if (this.Operand.Operand is IInterfaceAccess)
            {
               IInterfaceAccess iInterfaceAccess = this.Operand.Operand as IInterfaceAccess;
                if (iInterfaceAccess.DataTypeReference != null)
                {
                   identManager.DeleteLocation(loc, iInterfaceAccess.DataTypeReference.RefId);
                }
            }

            identManager.DeleteLocation(loc, this.Operand.Operand.RefId);
         }

         if (this.Operands[1] != null)
         {
            loc.UId = this.Operands[1].UId;
            identManager.DeleteLocation(loc, this.Operands[1].Operand.RefId);
         }

         // A positive interface RefId is a registered reference and is deleted at the call UId; a
         // generic interface with a negative RefId deletes its own reference and is detached.
         if (this.CallInfo != null)
         {
            this.Valid = TokenProperty.SYNTAX_ERROR;

            int tmpRefId = 0;
            if (this.CallInfo.BlockInterfaceInfo != null)
            {
               tmpRefId = this.CallInfo.BlockInterfaceInfo.RefId;
            }
            else if (this.CallInfo.GenericInterface != null)
            {
               tmpRefId = this.CallInfo.GenericInterface.RefId;
            }

            loc.UId = this.CallInfo.UId;
            if(tmpRefId > 0)
            {
               identManager.DeleteLocation(loc, tmpRefId);
            }
            else if (this.CallInfo.GenericInterface != null &&  this.CallInfo.GenericInterface.RefId < 0)
            {
               this.CallInfo.GenericInterface.DeleteReference();
               this.CallInfo.GenericInterface = null;
            }
         }

         if (this.Parameters != null)
         {
            ParserParameterAssignment assignment = this.Parameters;
            while (assignment != null)
            {
               assignment.DeleteParameter(
                  identManager,
                  compileUnit);
               assignment = assignment.Next;
            }
         }

      }

      /// <summary>
      /// Makes the operand of a code or type block: an absolute FC, SFC, FB, SFB or UDT becomes a
      /// type operand with ByteNum as block number, and other absolute ranges leave Operands[0]
      /// unchanged. It returns true in every case.
      /// </summary>
      bool MakeSimpleCodeBlockOperand(
         IIdentManager identManager,
         ICompileUnit compileUnit,
         Mnemonic mnemonic)
      {
         bool ret = true;

         IIdent localIdent = null;

         if (this.OperandAccess == AwlAccess.ABS)
         {
            xref::CrossRefLocation? loc = this.GetOperandXRefLocation(compileUnit);

            switch (this.OperandRange)
            {
               case OperandRange.FC:
                  if (loc.HasValue)
                  {
                     localIdent = identManager.IdentFactory.CreateTypeOperand(
                                  new Nullable<xref::CrossRefLocation>(
                                     loc.Value),
                                  BlockClass.FC,
                                  (int) this.ByteNum,
                                  false);
                  }
                  else
                  {
                     localIdent = identManager.IdentFactory.CreateTypeOperand(
                                  null,
                                  BlockClass.FC,
                                  (int) this.ByteNum,
                                  false);
                  }

                  this.Operands[0] = this.CreateReference(
                              loc.HasValue ? loc.Value.UId : 0,
                              localIdent);
                  break;
               case OperandRange.SFC:
                  if (loc.HasValue)
                  {
                     localIdent = identManager.IdentFactory.CreateTypeOperand (
                                     new Nullable<xref::CrossRefLocation> (
                                        loc.Value),
                                     BlockClass.SFC,
                                     (int) this.ByteNum,
                                     false);
                  }
                  else
                  {
                     localIdent = identManager.IdentFactory.CreateTypeOperand (
                                     null,
                                     BlockClass.SFC,
                                     (int) this.ByteNum,
                                     false);
                  }

                  this.Operands[0] = this.CreateReference(
                              loc.HasValue ? loc.Value.UId : 0,
                              localIdent);
                  break;
               case OperandRange.FB:
                  if (loc.HasValue)
                  {
                     localIdent = identManager.IdentFactory.CreateTypeOperand (
                                     loc,
                                     BlockClass.FB,
                                     (int) this.ByteNum,
                                     false);
                  }
                  else
                  {
                     localIdent = identManager.IdentFactory.CreateTypeOperand (
                                     null,
                                     BlockClass.FB,
                                     (int) this.ByteNum,
                                     false);
                  }

                  this.Operands[0] = this.CreateReference(
                              loc.HasValue ? loc.Value.UId : 0,
                              localIdent);
                  break;
               case OperandRange.SFB:
                  if (loc.HasValue)
                  {
                     localIdent = identManager.IdentFactory.CreateTypeOperand (
                                     loc,
                                     BlockClass.SFB,
                                     (int) this.ByteNum,
                                     false);
                  }
                  else
                  {
                     localIdent = identManager.IdentFactory.CreateTypeOperand (
                                     null,
                                     BlockClass.SFB,
                                     (int) this.ByteNum,
                                     false);
                  }

                  this.Operands[0] = this.CreateReference(
                              loc.HasValue ? loc.Value.UId : 0,
                              localIdent);
                  break;
               case OperandRange.UDT:
                  if(loc.HasValue)
                  {
                     localIdent = identManager.IdentFactory.CreateTypeOperand (
                                    loc,
                                    BlockClass.TYPE_UDT,
                                    (int) this.ByteNum,
                                    false);
                  }
                  else
                  {
                     localIdent = identManager.IdentFactory.CreateTypeOperand (
                                    null,
                                    BlockClass.TYPE_UDT,
                                    (int) this.ByteNum,
                                    false);
                  }

                  this.Operands[0] = this.CreateReference(
                              loc.HasValue ? loc.Value.UId : 0,
                              localIdent);
                  break;
            }
         }
         else
         {
            // Indirect or symbolic block operands are built like data operands, with no expected
            // type.
            if (this.ParserIdentInfo == null)
            {
               this.MakeSimpleAccessIdentForAbsolute(identManager, compileUnit, TypeClass.S7_UNDEFINED, mnemonic);
            }
            else
            {
               this.MakeSymbolicOperand(identManager, compileUnit, TypeClass.S7_UNDEFINED, mnemonic);
            }
         }
         return ret;
      }

      /// <summary>
      /// Turns the instance DB named after a call target into Operands[1], at the location of the
      /// second operand.
      /// </summary>
      void MakeInstanceDB(IIdentManager identManager, ICompileUnit compileUnit, TypeClass expectedType, Mnemonic mnemonic)
      {
         if (this.InstanceDB != null)
         {
            // loc.Value throws when no location exists, so the statement needs a UId provider or a
            // UId here.
            xref::CrossRefLocation? loc = this.GetOperandXRefLocation(compileUnit, 2);
            IIdent localIdent =
                  this.InstanceDB.MakeInstanceDB(
                     loc.Value,
                     identManager,
                     this.UId,
                     this.m_ErrorLogger,
                     expectedType,
                     this.Operation,
                     mnemonic, CreateTag);

            // The comma-call completion state is set even when no instance ident could be made.
            this.SetCompletionState(CompletionState.CommaCall, true);
            if(localIdent != null)
               this.Operands[1] = this.CreateReference(loc.Value.UId, localIdent);
         }
      }

      /// <summary>
      /// Makes the operand of a data block, DB or UDB by number, or an indirect or symbolic data
      /// block operand.
      /// </summary>
      private bool MakeSimpleDataBlockOperand(
         IIdentManager identManager,
         ICompileUnit compileUnit,
         TypeClass expectedType,
         Mnemonic mnemonic)
      {
         if (identManager == null)
            throw new ArgumentNullException("identManager");
         bool ret = true;
         if (this.OperandAccess == AwlAccess.ABS)
         {
            // DI used as an ANY argument is rejected with an error naming it, such as "DI5".
            if (this.Range == OperandRange.DI &&
                  expectedType == TypeClass.S7_ANY)
            {
               m_ErrorLogger.LogError(UId, BlockLogicError.INSTRUCTION_PARAMETER_ERROR, "DI" + this.ByteNum.ToString());
               Valid = TokenProperty.SYNTAX_ERROR;
               return false;
            }

            // An O operation on a DI operand is rewritten to ON.
            if (this.Operation == AwlOperator.O && this.Range == OperandRange.DI)
            {
               this.Operation = AwlOperator.ON;
            }

            xref::CrossRefLocation? loc = this.GetOperandXRefLocation(compileUnit);
            IIdent id = null;
            if (loc.HasValue)
               id = identManager.IdentFactory.CreateTypeOperand(
                     new Nullable<xref::CrossRefLocation>(loc.Value),
                     this.Range == OperandRange.UDB ? BlockClass.TYPE_UDB : BlockClass.DB,
                     (int)this.ByteNum,
                     false);
            else
               id = identManager.IdentFactory.CreateTypeOperand(
                     null,
                     this.Range == OperandRange.UDB ? BlockClass.TYPE_UDB : BlockClass.DB,
                     (int)this.ByteNum,
                     false);

            this.Operands[0] = this.CreateReference(
                     loc.HasValue ? loc.Value.UId : 0,
                     id);
         }
         else
         {
            if (this.ParserIdentInfo == null)
            {
               this.MakeSimpleAccessIdentForAbsolute(identManager, compileUnit, TypeClass.S7_UNDEFINED, mnemonic);
            }
            else
            {
               this.MakeSymbolicOperand(identManager, compileUnit, expectedType, mnemonic);
            }
         }

         return ret;
      }

      /// <summary>
      /// A symbol whose bit is taken by an access modifier (grammar symbol 383), read as the symbolic
      /// periphery access reads its modifier (MakeModifiedPeripheryAccess), without the periphery.
      /// </summary>
      private void MakeModifiedBitaddressAccess(IIdentManager identManager)
      {
         if (identManager == null)
            throw new ArgumentNullException("identManager");
         AccessModifier accessModifier = AccessModifier.NONE;
         // Only a bit modifier may follow the symbol; any other component or a word modifier is a
         // syntax error and clears the operand.
         if (this.ParserIdentInfo.NextComponent != null)
         {
            bool bIsBit;
            OperandWidth operandWidth;
            ushort operand;
            String nextComponent = this.ParserIdentInfo.NextComponent.Name;
            if (!ParserUtilities.ParseBitAccessModifier(nextComponent, out bIsBit, out operandWidth, out operand) || !bIsBit)
            {
               this.ErrorObject.yy_err_report((int)BlockLogicError.ACCESSMODIFIER_SYNTAXERROR, nextComponent);
               this.Operands[0] = null;
               this.Valid = TokenProperty.SYNTAX_ERROR;
               return;
            }
            accessModifier = ParserUtilities.GetAccessModifier(operandWidth, operand);
         }
         // The access is made with no location and UId 0, so it has no cross-reference entry.
         this.Operands[0] =
            this.CreateReference(
               0,
               identManager.IdentFactory.CreateSimpleAccess(
                     null,
                     this.ParserIdentInfo.Name,
                     SimpleAccessModifier.None,
                     accessModifier));
      }

      /// <summary>
      /// Makes a periphery access. A symbol, optionally decoded from its status word name, may
      /// carry one bit modifier; an absolute address must be in I, Q, PI or PQ, and other areas are
      /// reported as wrong operand areas.
      /// </summary>
      private bool MakeModifiedPeripheryAccess(
         IIdentManager identManager,
         ICompileUnit compileUnit,
         TypeClass expectedType,
         Mnemonic mnemonic)
      {
         if (identManager == null)
            throw new ArgumentNullException("identManager");
         xref::CrossRefLocation? loc = this.GetOperandXRefLocation(compileUnit);

         if (this.ParserIdentInfo != null)
         {
            string pString;
            AccessModifier accessModifier = AccessModifier.NONE;
            if (this.ParserIdentInfo.IsSkz)
            {
               bool bIsAccummulator;
               pString = ParserUtilities.ParseSKZ(
                     this.ParserIdentInfo.Name,
                     out bIsAccummulator);
            }
            else
            {
               pString = this.ParserIdentInfo.Name;
            }

            if (this.ParserIdentInfo.NextComponent != null)
            {
               bool bIsBit;
               OperandWidth operandWidth;
               ushort operand;
               String nextComponent = this.ParserIdentInfo.NextComponent.Name;
               // More than one component after the symbol is rejected, naming the extra component.
               if (this.ParserIdentInfo.NextComponent.NextComponent != null)
               {
                  this.ErrorObject.yy_err_report((int)BlockLogicError.INSTRUCTION_PARAMETER_ERROR, this.ParserIdentInfo.NextComponent.NextComponent.Name);
                  this.Valid = TokenProperty.SYNTAX_ERROR;
                  return false;
               }

               // The component must parse as an access modifier and must address a bit; a word
               // modifier is an access modifier syntax error.
               if (ParserUtilities.ParseBitAccessModifier(
                     nextComponent,
                     out bIsBit,
                     out operandWidth,
                     out operand))
               {
                  if (bIsBit)
                  {
                     accessModifier = ParserUtilities.GetAccessModifier(operandWidth, operand);
                  }
                  else
                  {
                     this.ErrorObject.yy_err_report((int)BlockLogicError.ACCESSMODIFIER_SYNTAXERROR, nextComponent);
                     this.Operands[0] = null;
                     this.Valid = TokenProperty.SYNTAX_ERROR;
                     return false;
                  }
               }
               else
               {
                  this.ErrorObject.yy_err_report((int)BlockLogicError.INSTRUCTION_PARAMETER_ERROR, nextComponent);
                  this.Valid = TokenProperty.SYNTAX_ERROR;
                  return false;
               }
            }

            this.Operands[0] =
               this.CreateReference(
                  loc.HasValue ? loc.Value.UId : 0,
                  identManager.IdentFactory.CreateSimpleAccess(
                        loc,
                        pString,
                        SimpleAccessModifier.Periphery,
                        accessModifier));
         }
         else
         {
            if ((this.OperandRange == OperandRange.I) ||
                  (this.OperandRange == OperandRange.Q) ||
                  (this.OperandRange == OperandRange.PI) ||
                  (this.OperandRange == OperandRange.PQ))
            {
               // Tag creation chooses between the typed and the width-based overload, as for
               // ordinary absolute accesses.
               if (this.CreateTag == true)
               {
                  this.Operands[0] =
                  this.CreateReference(
                     loc.HasValue ? loc.Value.UId : 0,
                     identManager.IdentFactory.CreateSimpleAccess(
                           loc,
                           this.OperandRange,
                           (this.ByteNum * 8u) + this.BitNum,
                           ParserUtilities.GetAccessType(this.OperandRange,
                                                         expectedType,
                                                         this.OperandWidth),
                           SimpleAccessModifier.Periphery,
                           false));
               }
               else
               {
                  this.Operands[0] =
                  this.CreateReference(
                     loc.HasValue ? loc.Value.UId : 0,
                     identManager.IdentFactory.CreateSimpleAccess(
                           loc,
                           this.OperandRange,
                           (this.ByteNum * 8u) + this.BitNum,
                           this.OperandWidth,
                           SimpleAccessModifier.Periphery));
               }
            }
            else
            {
               this.ErrorObject.yy_err_report((int)BlockLogicError.INSTRUCTION_WRONG_OPERAND_AREA, "P", StringUtilities.GetAbsString(
                  this.DbNo,
                  this.OperandRange,
                  this.OperandWidth,
                  this.ByteNum,
                  this.BitNum, false, mnemonic));

               this.Valid = TokenProperty.SYNTAX_ERROR;
               return false;
            }
         }

         return true;
      }

      /// <summary>
      /// Makes the address ident that refers to nothing, with RefId 0 as target, and records its
      /// RefId on the statement.
      /// </summary>
      private bool CreateNullAddressIdent(
         IIdentManager identManager,
         ICompileUnit compileUnit)
      {
         var loc = this.GetOperandXRefLocation(compileUnit);

         var address = identManager.IdentFactory.CreateAddressIdent(loc, 0);

         if (address == null)
           return false;

         this.Operands[0] = this.CreateReference(loc.HasValue ? loc.Value.UId : 0, address);
         this.RefId = address.RefId;

         return true;
      }

      /// <summary>
      /// Registers a literal constant built from the shared value, string bytes, data type, format
      /// and flags.
      /// </summary>
      private void MakeSimpleLiteralConstant(
         IIdentManager identManager,
         ICompileUnit compileUnit)
      {
         if (identManager == null)
            throw new ArgumentNullException("identManager");
         xref::CrossRefLocation? loc = this.GetOperandXRefLocation(compileUnit);

         ParserInitInfo initInfo = new ParserInitInfo
         {
            StringVal = this.S7String,
            Value64 = this.ConstantULIntValue,
            DataType = this.ConstantDataType,
            ConstantFormat = this.m_OperandFormat
         };

         initInfo.ConstantFormatFlags = this.ConstantFormatFlags;

         // For REAL, LREAL, WCHAR and WSTRING the operand text is replaced by the value text of
         // the init info.
         if (initInfo.DataType == TypeClass.S7_REAL
         || initInfo.DataType == TypeClass.S7_LREAL
         || initInfo.DataType == TypeClass.S7_WCHAR
         || initInfo.DataType == TypeClass.S7_WSTRING)
         {
            this.OperandString = initInfo.ValueString;
         }

         IConstant ident =
            identManager.IdentFactory.CreateConstant(
               loc,
               this.OperandString,
               initInfo,
               initInfo.ConstantFormatFlags);

         // When the factory returns null, Operands[0] and RefId keep their previous values.
         if (ident != null)
         {
            this.Operands[0] = this.CreateReference(
                     loc.HasValue ? loc.Value.UId : 0,
                     ident);
            this.RefId = ident.RefId;
         }
      }

      /// <summary>
      /// Registers a structured constant; the switch fills only the init info member that matches
      /// the data type, and types not listed get just type, format and flags.
      /// </summary>
      private void MakeComplexConstant(
         IIdentManager identManager,
         ICompileUnit compileUnit)
      {
         if (identManager == null)
            throw new ArgumentNullException("identManager");
         xref::CrossRefLocation? loc = this.GetOperandXRefLocation(compileUnit);
         ParserInitInfo initInfo = new ParserInitInfo();

         initInfo.DataType = this.ConstantDataType;
         initInfo.ConstantFormat = this.m_OperandFormat;

         initInfo.ConstantFormatFlags = this.ConstantFormatFlags;

         switch (this.ConstantDataType)
         {
            case TypeClass.S7_ANY:
            case TypeClass.S7_ANY_POINTER:
               // The ANY value takes the pointer coding, DB number, type code and repeat count.
               S7Any anyval = new S7Any ();
               anyval.pointer_val.Ptr = this.ConstantUIntValue;
               anyval.pointer_val.DbNumber = this.DbNo;
               anyval.datatyp = (byte) this.AnyType;
               anyval.count = this.AnyLength;
               anyval.syntax_id = 16;
               initInfo.AnyVal = anyval;
               break;
            case TypeClass.S7_DATE_AND_TIME:
               initInfo.DateAndTimeVal = this.ConstantDateTimeValue;
               break;
            case TypeClass.S7_DTL:
               initInfo.DateAndLTimeVal = this.ConstantDateLTimeValue;
               break;
            case TypeClass.S7_LDT:
               initInfo.ULIntVal = this.ConstantULIntValue;
               break;
            case TypeClass.S7_POINTER:
               S7Pointer  ptr = new S7Pointer();
               ptr.DbNumber = this.DbNo;
               ptr.Ptr = this.ConstantUIntValue;
               initInfo.PointerVal = ptr;
               break;
            case TypeClass.S7_CHAR:
            case TypeClass.S7_STRING:
            case TypeClass.S7_WCHAR:
            case TypeClass.S7_WSTRING:
               // String constants carry the encoded bytes, both parse flags, and their source text
               // as operand text.
               initInfo.StringVal = this.S7String;
               initInfo.HasInvalidChar = this.m_InvalidChar;
               initInfo.StrEncodingFailed = this.m_StrParseFailed;
               this.OperandString = this.ConstantStringValue;
               break;
         }

         IConstant ident =
            identManager.IdentFactory.CreateConstant(
               loc,
               this.OperandString,
               initInfo,
               initInfo.ConstantFormatFlags);

         this.Operands[0] = this.CreateReference(
                  loc.HasValue ? loc.Value.UId : 0,
                  ident);
         // RefId is read without a null test, so the factory must return a constant here.
         this.RefId = ident.RefId;
      }

      /// <summary>
      /// Makes a DB-qualified path access by walking the symbolic components from the leftmost one.
      /// Status word names are decoded, access modifiers end the path, and array indexes are built
      /// as their own sub-statements.
      /// </summary>
      private bool MakeComplexDBAccess(
         IIdentManager identManager,
         ICompileUnit compileUnit,
         Mnemonic mnemonic)
      {
         if (identManager == null)
            throw new ArgumentNullException("identManager");
         if (this.m_ParserIdentInfo != null)
         {
            xref::CrossRefLocation? loc = this.GetOperandXRefLocation(compileUnit);

            List<string> components = new List<string>();
            List<int[]> indexIDs = new List<int[]>();
            AccessModifier accessModifier = AccessModifier.NONE;

            ParserIdentInfo identComponent = this.m_ParserIdentInfo;
            do
            {
               string farLeftComponent = identComponent.Name;

               if (identComponent.IsSkz == true)
               {
                  bool bAccu = false;
                  farLeftComponent = ParserUtilities.ParseSKZ(farLeftComponent, out bAccu);
                  // A component that names an accumulator cannot be part of a DB path.
                  if (bAccu == true)
                  {
                     m_ErrorLogger.LogError(
                           this.UId,
                           BlockLogicError.INSTRUCTION_PARAMETER_ERROR,
                           identComponent.Name
                        );

                     this.Valid = TokenProperty.SYNTAX_ERROR;
                     return false;
                  }
               }

               bool validAccessModifier = true;
               // The modifier is parsed from the component, and the flag tells whether it is the
               // last one; the modifier kept for the access is that of the last component.
               accessModifier = ParserUtilities.GetAccessModifier(
                     identComponent.IsSkz,
                     identComponent.NextComponent == null,
                     identComponent.Name,
                     out validAccessModifier);

               if (validAccessModifier == false)
               {
                  m_ErrorLogger.LogError(
                        UId,
                        BlockLogicError.ACCESSMODIFIER_SYNTAXERROR,
                        farLeftComponent
                     );

                  this.Valid = TokenProperty.SYNTAX_ERROR;
                  return false;
               }

               // Components that are access modifiers do not become path elements.
               if (accessModifier == AccessModifier.NONE)
               {
                  components.Add(farLeftComponent);
               }

               if (identComponent.Index != null)
               {
                  int[] indexeIds = new int[identComponent.Index.Length];
                  int indexeIdsCounter = 0;

                  xref::CrossRefLocation? indLoc =
                     ParserUtilities.GetIndexCrossRef(loc);

                  // Each index is compiled as its own statement at the index location with this
                  // statement's UId and error object; INT indexes are widened to DINT and no type
                  // check runs.
                  foreach (ParserStatementInfo index in identComponent.Index)
                  {
                     index.OperandXRefLocation = indLoc;
                     index.UId = loc.HasValue ? loc.Value.UId : 0;
                     index.ErrorObject = this.m_ErrObj;
                     if (index.ConstantDataType == TypeClass.S7_INT)
                     {
                        index.ConstantDataType = TypeClass.S7_DINT;
                     }
                     index.ConstantFormat = Format.INT;
                     // The sub-statement needs no compile unit or provider because its explicit
                     // location is used by GetOperandXRefLocation.
                     index.MakeIt (identManager, null, null, false, TypeClass.S7_UNDEFINED, mnemonic);
                     indexeIds[indexeIdsCounter++] = index.Operand.Operand.RefId;
                  }

                  indexIDs.Add(indexeIds);
               }
               else
               {
                  // A component without an index gets a null entry.
                  indexIDs.Add(null);
               }
               identComponent = identComponent.NextComponent;
            }
            while (identComponent != null);

            var pathElements = new List<PathElement>();
            // Path elements pair components and index lists by position; a component without
            // indexes gets null.
            for (int i = 0; i < components.Count; i++)
            {
               int[] indexes = null;
               if (indexIDs.Count > i)
               {
                  indexes = indexIDs[i];
               }
               pathElements.Add (new PathElement (components [i], indexes, 0));
            }

            IIdent ident =
               identManager.IdentFactory.CreateGlobalAccess (
                        loc,
                        (int)this.DbNo,
                        pathElements.ToArray (),
                        accessModifier);

            this.Operands[0] = this.CreateReference(
                     loc.HasValue ? loc.Value.UId : 0,
                     ident);
         }

         // Without symbolic info no operand is made, and the result is still true.
         return true;
      }

      /// <summary>
      /// Replaces an empty address with a constant: for the listed accesses a P# pointer with DB 0
      /// as DWORD, for all others the integer value as INT text.
      /// </summary>
      private void MakeDefaultConstant(
         IIdentManager identManager,
         ICompileUnit compileUnit,
         Mnemonic mnemonic)
      {
         if (identManager == null)
            throw new ArgumentNullException("identManager");
         switch (this.Access)
         {
            case AwlAccess.I_Z:
            case AwlAccess.O_Z:
            case AwlAccess.R_Z:
            case AwlAccess.S_Z:
               this.OperandString = StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetBitPointerString(0, this.OperandRange, this.ConstantUIntValue);
               this.m_OperandWidth = OperandWidth.DWORD;
               this.m_OperandFormat = Format.P;
               break;
            default:
               this.OperandString = this.ConstantIntValue.ToString();
               this.m_OperandFormat = Format.INT;
               break;
         }
         this.MakeSimpleLiteralConstant(identManager, compileUnit);
      }

      /// <summary>
      /// Makes a reference to a jump label from the operand text, at a new location with REFERENCE
      /// access kind.
      /// </summary>
      private void MakeLabelOperand(
         IIdentManager identManager,
         ICompileUnit compileUnit)
      {
         if (identManager == null)
            throw new ArgumentNullException("identManager");
         bool tmp;
         xref::CrossRefLocation loc = new xref::CrossRefLocation();
         if (this.UIdProvider != null)
            loc.UId = this.UIdProvider.GetUId();
         else
            loc.UId = UId;
         // Incremental mode ties the new UId to the current input line, as in
         // GetOperandXRefLocation.
         if (m_Incremental)
         {
            ((ParserError)this.m_ErrorLogger).Input.yy_inp_cur_buf().yy_buf_lineno(loc.UId);
         }
         loc.OperationId = (int)this.Operation;
         loc.AccessKind = CrossRefAccessKind.REFERENCE;
         loc.NetId = compileUnit.RefID;

         this.Operands[0] =
            this.CreateReference(loc.UId,
                identManager.IdentFactory.CreateIdent (
                     new Nullable<xref::CrossRefLocation> (loc),
                     ParserUtilities.ParseIdent (this.OperandString, out tmp),
                     OperandScope.LABEL,
                     AccessModifier.NONE));
         this.RefId = Operands[0].Operand.RefId;
      }

      /// <summary>
      /// Registers the label in front of the statement as a LABEL location with operation 0;
      /// nothing happens when there is no label text.
      /// </summary>
      private void MakeLabelTarget(
         IIdentManager identManager,
         ICompileUnit compileUnit)
      {
         if (identManager == null)
            throw new ArgumentNullException("identManager");
         bool tmp = true;
         if (string.IsNullOrEmpty(this.LabelString) == false)
         {
            if (compileUnit == null)
               throw new ArgumentNullException("compileUnit");

            xref::CrossRefLocation loc = new xref::CrossRefLocation();
            loc.OperationId = (int)0;
            loc.AccessKind = CrossRefAccessKind.LABEL;
            loc.NetId = compileUnit.RefID;

            if (this.UIdProvider != null)
               loc.UId = this.UIdProvider.GetUId();
            else
               loc.UId = UId;
            if (m_Incremental)
            {
               ((ParserError)this.m_ErrorLogger).Input.yy_inp_cur_buf().yy_buf_lineno(loc.UId);
            }
            this.Label =
               this.CreateReference(loc.UId,
                    identManager.IdentFactory.CreateIdent (
                        new Nullable<xref::CrossRefLocation> (loc),
                        ParserUtilities.ParseIdent (this.LabelString, out tmp),
                        OperandScope.LABEL,
                        AccessModifier.NONE));

            // RefId is set to the label ident; a later operand or constant may overwrite it.
            this.RefId = this.Label.Operand.RefId;
         }
      }

      /// <summary>
      /// Makes the ident of a symbolic operand. For CALL a built-in instruction of that name is
      /// tried first; otherwise the symbol is resolved by the parser ident info.
      /// </summary>
      private void MakeSymbolicOperand(
        IIdentManager identManager,
        ICompileUnit compileUnit,
        TypeClass expectedType,
        Mnemonic mnemonic)
      {
         xref::CrossRefLocation? loc = this.GetOperandXRefLocation(compileUnit);
         IIdent id = null;
         if (this.Operation == AwlOperator.CALL)
            id = identManager.IdentFactory.CreateTempBuiltInInstruction(this.m_ParserIdentInfo.Name);
         if (id == null)
            id = this.m_ParserIdentInfo.MakeOperand (
                  this.UId,
                  identManager,
                  loc,
                  this.m_ErrorLogger,
                  expectedType,
                  this.Operation,
                  mnemonic, this.CreateTag);
         this.Operands[0] = this.CreateReference(loc.HasValue ? loc.Value.UId : 0,
                        id);

         // A resolved but invalid ident is a warning; no ident at all is a syntax error.
         bool bIsDefinedSymbol = this.Operands[0] != null ? this.Operands[0].Operand.IsValid() : false;

         if (!bIsDefinedSymbol)
         {
            if (this.Operands[0] != null && !this.Operands[0].Operand.IsValid())
            {
               // The symbol is predefined but not valid
               this.Valid = TokenProperty.WARNING;
            }
            else
            {
               this.Valid = TokenProperty.SYNTAX_ERROR;
            }
         }

      }
      /// <summary>
      /// Same as the symbolic form, but the ident is a named value built from the given init info.
      /// </summary>
      private void MakeSymbolicOperand(
        IIdentManager identManager,
        ICompileUnit compileUnit,
        IInitInfo nvtInitInfo)
      {
         xref::CrossRefLocation? loc = this.GetOperandXRefLocation(compileUnit);
         IIdent id = this.MakeNamedValueOperand(identManager, loc, nvtInitInfo);

         this.Operands[0] = this.CreateReference(loc.HasValue ? loc.Value.UId : 0,
                        id);

         var isDefinedSymbol = this.Operands[0] != null ? Operands[0].Operand.IsValid() : false;

         if (!isDefinedSymbol)
         {
            if (this.Operands[0] != null && !this.Operands[0].Operand.IsValid())
            {
               // The symbol is predefined but not valid
               this.Valid = TokenProperty.WARNING;
            }
            else
            {
               this.Valid = TokenProperty.SYNTAX_ERROR;
            }
         }
      }

      /// <summary>
      /// Copies the path element names of the named value into a PathElement array and creates the
      /// named-value ident with its name and scope.
      /// </summary>
      internal IIdent MakeNamedValueOperand(IIdentManager identManager, xref::CrossRefLocation? xref, IInitInfo nvtInitInfo)
      {
         NamedValueAccess nvInfo = nvtInitInfo.NamedValueAccess;
         int pathElementCount = nvInfo.PathElements.Length;
         PathElement[] namedValuePath = new PathElement[pathElementCount];
         for(int i = 0; i < pathElementCount; i++)
         {
            namedValuePath[i].Element = nvInfo.PathElements[i];
         }
         return identManager.IdentFactory.CreateNamedValueIdent(xref,
               namedValuePath,
               nvInfo.NamedValueName,
               nvInfo.Scope);
      }

      /// <summary>
      /// After the null check it delegates to the single-argument AddComment.
      /// </summary>
      internal CommentItem AddComment(TokenBase info, bool writeToStatement)
      {
         if (info == null)
            throw new ArgumentNullException("info");

         return AddComment(info);
      }
   }
}
