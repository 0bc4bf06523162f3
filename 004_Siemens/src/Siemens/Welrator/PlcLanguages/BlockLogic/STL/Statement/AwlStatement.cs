using System;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
    /// <summary>
    /// Declaration of class AWLStatement for representation of AWL statements.
    /// </summary>
    public partial class AwlStatement : IAwlStatement, VelvoTroMigrationStlStatement, IEOMSTLStatement, IAwlStatementInternal, IDebugInfoSTLStatement
    {
        #region Private attributes

        private IReference m_LabelOp;
        private TokenProperty m_LabelProperty = TokenProperty.Valid;
        private TokenProperty m_OperandProperty = TokenProperty.Valid;
        private TokenProperty m_IDBProperty = TokenProperty.Valid;
        private AwlOperator m_Operation;
        private AwlAccess m_Access;
        private OperandWidth m_Width;
        /// <summary>
        /// 0xFFFF marks that no absolute byte number has been set.
        /// </summary>
        private ushort m_AbsoluteByteNumber = 0xFFFF; //UInt16.MaxValue
        /// <summary>
        /// 0xFFFF marks that no absolute bit number has been set.
        /// </summary>
        private ushort m_AbsoluteBitNumber = 0xFFFF; //UInt16.MaxValue
        private bool m_AbsoluteOperandIsPossibleForLocal = false;
        private int m_AbsoluteDbNo;
        private OperandRange m_AbsoluteRange;
        private OperandWidth m_AbsoluteWidth;
        private int m_NetID;
        private ICallInfo m_CallInfo;
        private readonly PEDictionary<int, ICommentItem> m_Comments = new PEDictionary<int, ICommentItem>();
        private int m_NextCommentNumber = 0;
        private int m_XRefInfo = 0;
        private IIdentManager m_IdentManager = null;
        /// <summary>
        /// One flag per CompletionState member; the enum has 13 members, so this length must grow
        /// with it.
        /// </summary>
        private readonly bool[] m_CompletionState = new bool[20];
        private ISyntaxCheckInternal m_SyntaxCheck = null;

        #endregion

        #region Public properties

        #region Token/Property

        public TokenProperty Valid { get; set; } = TokenProperty.Valid;

        #endregion

        #region IBaseStatement derived public properties

        public IReference[] Operands { get; set; } = new IReference[2];

        public string StatementLine { get; set; } = "";
        #endregion IBaseStatement public properties


        #region IEOMSTLStatement derived public Properties 

        /// <summary>
        /// Blank counts per NumBlCrIndex position; eleven slots.
        /// </summary>
        public int[] NumBLs { get; set; } = new int[11];

        /// <summary>
        /// Line break counts per NumBlCrIndex position; eleven slots, parallel to NumBLs.
        /// </summary>
        public int[] NumCRs { get; set; } = new int[11];


        IDebugInformationCollectionKeyProvider IDebugInfoSTLStatement.DIElement { get; set; }
        #endregion
        #endregion
        #region Constructors

        internal AwlStatement()
        { }

        /// <summary>
        /// Constructor
        /// Needed for recheck
        /// </summary>
        /// <param name="compileunit"></param>
        internal AwlStatement(ICompileUnit compileunit)
        {
            this.CompileUnit = compileunit;

            // Assumes the compile unit's parent is an IIECPLObject; any other parent fails the
            // cast.
            this.IdentManager = (IIdentManager)((IIECPLObject)compileunit.Parent).IdentManager;
        }

        /// <summary>
        /// Constructor
        /// Do not check syntax or semantic
        /// </summary>
        /// <param name="label">The statements label (optional)</param>
        /// <param name="operation">The statement operation</param>
        /// <param name="statAccess">The access type</param>
        /// <param name="statRange"></param>
        /// <param name="statWidth"></param>
        /// <param name="firstOperand">The first operand</param>
        /// <param name="secondOperand"></param>
        /// <param name="callInfo"></param>
        /// <param name="statementComments">
        /// Comments at different positions. Number of comments >= 0
        /// It is not allowed, that there are two comments with the same CommentPosition in one statement.
        /// </param>
        public AwlStatement(
            IReference label,
            AwlOperator operation,
            AwlAccess statAccess,
            OperandRange statRange,
            OperandWidth statWidth,
            IReference firstOperand,
            IReference secondOperand,
            ICallInfo callInfo,
            ICommentItem[] statementComments)
        {
            // A null label leaves the label property unset instead of assigning null.
            if (label != null) Label = label;
            m_Access = statAccess;
            Range = statRange;
            m_Width = statWidth;
            m_Operation = operation;
            Operands[0] = firstOperand;
            if (secondOperand != null) Operands[1] = secondOperand;
            m_CallInfo = callInfo;
            if (statementComments != null)
            {
                foreach (ICommentItem comment in statementComments)
                {
                    // Duplicate comment positions throw from Add, matching the rule that positions
                    // are unique per statement.
                    m_Comments.Add(comment.CommentPosition, comment);
                }
            }
        }

        /// <summary>
        /// Constructor
        /// Statement with only a statement line string inside.
        /// </summary>
        /// <param name="statStr">The statements line</param>
        internal AwlStatement(string statStr)
        {
            StatementLine = statStr;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="lineComment"></param>
        /// <param name="op"></param>
        public AwlStatement(ICommentItem[] lineComment,
            AwlOperator op)
        {
            // A null array is rejected, but an empty array is allowed and leaves the statement
            // without comments.
            if (lineComment == null)
                throw new System.ArgumentNullException("lineComment");

            foreach (ICommentItem comment in lineComment)
                m_Comments.Add(comment.CommentPosition, comment);

            m_Operation = op;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="op"></param>
        public AwlStatement(AwlOperator op)
        {
            m_Operation = op;
        }

        public override string ToString()
        {
            return String.Format("{0}, UId: {1}, Operation: {2}", GetType().ToString(), UId, Operation);
        }
        #endregion

        #region Public methods
        public bool ExportXml(System.Xml.XmlWriter writer, CompileUnitExportFlags flags)
        {
            // Exactly one of NodeOnly or ContentOnly must be set; ContentOnly takes precedence
            // when both are, and with neither an exception is thrown.
            if ((flags & CompileUnitExportFlags.NodeOnly) == CompileUnitExportFlags.NodeOnly || (flags & CompileUnitExportFlags.ContentOnly) == CompileUnitExportFlags.ContentOnly)
            {
                return GetXml(writer, (flags & CompileUnitExportFlags.ContentOnly) == CompileUnitExportFlags.ContentOnly);
            }
            else
            {
                throw new BlockLogicException("Unsupported flag configuration.");
            }
        }

        /// <summary>
        /// This method generates an xml fragment for all statement components (including argument list,
        /// comments and user tokens)
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="writeNode">Flag to indicate whether object node should be written before actual XML content</param>
        /// <returns></returns>
        private bool GetXml(XmlWriter writer, bool writeNode)
        {
            if (writer == null)
                throw new System.ArgumentNullException("writer");

            const bool bRet = true;
            if (writeNode)
            {
                writer.WriteStartElement("Statement");
                writer.WriteAttributeString("UId", this.UId.ToString());
                writer.WriteAttributeString("TokenProperty", ((int)this.Valid).ToString());
            }

            // Comments are keyed by the token number they follow, so numbering restarts at 1 on
            // every write and each emitted token advances it; writing tokens without the increment
            // would put comments in the wrong place.
            CurrentTokenNumber = m_NextCommentNumber = 1;

            // Write all comments before label
            WriteComments(writer);

            // label
            if (m_LabelOp != null)
            {
                writer.WriteStartElement("Label");

                writer.WriteStartElement("OpdAccess");
                if (m_LabelProperty != TokenProperty.Valid)
                    writer.WriteAttributeString("TokenProperty", ((int)m_LabelProperty).ToString());
                WriteNumBLsCRsAttributes(NumBlCrIndex.Label, writer);

                writer.WriteAttributeString("RefId", m_LabelOp.Operand.RefId.ToString());
                writer.WriteAttributeString("UId", m_LabelOp.UId.ToString());
                writer.WriteEndElement(); //OpdAccess

                // The label operand and the colon each count as one token position for comment
                // placement.
                CurrentTokenNumber++;

                WriteComments(writer);

                writer.WriteStartElement("Token");
                writer.WriteAttributeString("Kw", ":");
                WriteNumBLsCRsAttributes(NumBlCrIndex.Colon, writer);
                writer.WriteEndElement();
                CurrentTokenNumber++;


                writer.WriteEndElement(); //Label
            }

            WriteComments(writer);

            //Operation
            if (m_Operation == AwlOperator.None ||
                m_Operation == AwlOperator.BeginningOfUDT ||
                m_Operation == AwlOperator.EndOfUDT
                )
            {
                if (OperationToken != null)
                {
                    OperationToken.GetXml(writer);
                    CurrentTokenNumber++;
                }
            }
            else
            {
                writer.WriteStartElement("Token");

                WriteNumBLsCRsAttributes(NumBlCrIndex.StatementOperation, writer);
                writer.WriteAttributeString("Kw", ((int)m_Operation).ToString());
                writer.WriteAttributeString("DispName",
                    AwlTables.GetInstance(Mnemonic.Siemens).OperatorString(m_Operation));
                writer.WriteEndElement(); //Token
                CurrentTokenNumber++;

                // Write all comments after operation
                WriteComments(writer);

                //Write statement condition
                if ((int)StatementCondition >= 1 && (int)StatementCondition <= 24)
                {
                    // Operators 1 to 6 get their condition as a fixed Token, all others as a
                    // UserToken.
                    if ((int)m_Operation >= 1 && (int)m_Operation <= 6)
                    {
                        writer.WriteStartElement("Token");
                    }
                    else
                    {
                        writer.WriteStartElement("UserToken");
                    }
                    writer.WriteAttributeString("Type", "PartialKeyword");
                    writer.WriteAttributeString("DispName",
                        ParserUtilities.ChangeMnemonicKeyword(Mnemonic.Siemens, GetLeftOfOperand(Mnemonic.Siemens) + RightOfOpd));
                    WriteNumBLsCRsAttributes(NumBlCrIndex.Statement, writer);
                    writer.WriteEndElement(); //Token or UserToken
                    CurrentTokenNumber++;

                    // Write all comments after the statement condition
                    WriteComments(writer);
                }

                //Special handling for STW, AR2 and data block register tokens
                if (Operation == AwlOperator.STW ||
                    Operation == AwlOperator.STW_Z ||

                    Operation == AwlOperator.P_TO_B ||
                    Operation == AwlOperator.REV_DI ||

                    Operation == AwlOperator.DBLG ||
                    Operation == AwlOperator.DBNO ||
                    Operation == AwlOperator.DILG ||
                    Operation == AwlOperator.DINO
                    )
                {
                    writer.WriteStartElement("Token");
                    switch (Operation)
                    {
                        case AwlOperator.STW:
                        case AwlOperator.STW_Z:
                            {
                                writer.WriteAttributeString("Type", "PartialKeyword");
                                writer.WriteAttributeString("DispName", "STW");
                                break;
                            }
                        case AwlOperator.P_TO_B:
                            {
                                writer.WriteAttributeString("Type", "PartialKeyword");
                                writer.WriteAttributeString("DispName", "AR2");
                                break;
                            }
                        case AwlOperator.REV_DI:
                            {
                                writer.WriteAttributeString("Type", "PartialKeyword");
                                writer.WriteAttributeString("DispName", "AR2");
                                break;
                            }
                        case AwlOperator.DBLG:
                            {
                                writer.WriteAttributeString("Type", "PartialKeyword");
                                writer.WriteAttributeString("DispName", "DBLG");
                                break;
                            }
                        case AwlOperator.DBNO:
                            {
                                writer.WriteAttributeString("Type", "PartialKeyword");
                                writer.WriteAttributeString("DispName", "DBNO");
                                break;
                            }
                        case AwlOperator.DILG:
                            {
                                writer.WriteAttributeString("Type", "PartialKeyword");
                                writer.WriteAttributeString("DispName", "DILG");
                                break;
                            }
                        case AwlOperator.DINO:
                            {
                                writer.WriteAttributeString("Type", "PartialKeyword");
                                writer.WriteAttributeString("DispName", "DINO");
                                break;
                            }
                    }//switch (Operation)
                    WriteNumBLsCRsAttributes(NumBlCrIndex.Statement, writer);
                    writer.WriteEndElement();
                    CurrentTokenNumber++;
                }
                else if (Operation == AwlOperator.L_P_TO_B || Operation == AwlOperator.L_REV_DI)
                {
                    if (OperationToken == null)
                    {
                        writer.WriteStartElement("UserToken");
                        writer.WriteAttributeString("Type", "Constant");
                        writer.WriteAttributeString("DispName", Operation == AwlOperator.L_P_TO_B ? "0" : "1");
                        WriteNumBLsCRsAttributes(NumBlCrIndex.Operand, writer);
                        writer.WriteEndElement();
                        CurrentTokenNumber++;
                    }
                }
            }//else (all but stw)

            // Write all comments before first operand
            WriteComments(writer);

            // && binds tighter than ||, so a set Range completion flag writes the range token even
            // for a recheck statement, a null first operand or a label operand; the left brace
            // check below groups its operands differently.
            if (!IsCreatedFormRecheck &&
                Operands[0] != null &&
                !(Operands[0].Operand is ILabel) &&
                ((int)m_Access >= 4 && (int)m_Access <= 15) || m_CompletionState[(int)CompletionState.Range]
                )
            {
                // A bit access into the Area range writes no range token at all.
                if (Range != OperandRange.Area || m_Width != OperandWidth.Bit)
                {
                    writer.WriteStartElement("Token");
                    if (Range == OperandRange.TimerNumber ||
                        Range == OperandRange.CounterNumber)
                    {
                        writer.WriteAttributeString("Type", "ReservedWord");
                    }
                    else
                    {
                        writer.WriteAttributeString("Type", "PartialKeyword");
                    }

                    // Timer ranges with bit width are shown with an X suffix instead of the width
                    // string.
                    if ((Range == OperandRange.Timer || Range == OperandRange.ZTimer) &&
                        m_Width == OperandWidth.Bit)
                    {
                        writer.WriteAttributeString("DispName",
                                                    ParserUtilities.ChangeMnemonicKeyword(Mnemonic.Siemens,
                                                                                          AwlTables.GetInstance(
                                                                                              Mnemonic.Siemens).
                                                                                              RangeString(Range) + "X"));
                    }
                    else
                    {
                        writer.WriteAttributeString("DispName",
                                                    ParserUtilities.ChangeMnemonicKeyword(Mnemonic.Siemens,
                                                                                          AwlTables.GetInstance(
                                                                                              Mnemonic.Siemens).
                                                                                              RangeString(Range) +
                                                                                          AwlTables.WidthString(Width)));
                    }
                    WriteNumBLsCRsAttributes(NumBlCrIndex.Statement, writer);
                    writer.WriteEndElement(); // Token
                    CurrentTokenNumber++;

                    // Write all comments after the operation
                    WriteComments(writer);

                }//if no number
            }

            // The left brace is written for access kinds 4 to 15 on a non-label operand outside
            // recheck, or whenever the LeftAccessBrace flag was set while typing, so partly
            // entered lines keep their brace.
            if ((!IsCreatedFormRecheck &&
                    Operands[0] != null &&
                    !(Operands[0].Operand is ILabel) &&
                    ((int)m_Access >= 4 && (int)m_Access <= 15)) || m_CompletionState[(int)CompletionState.LeftAccessBrace])
            {
                writer.WriteStartElement("Token");
                writer.WriteAttributeString("Kw", "[");
                WriteNumBLsCRsAttributes(NumBlCrIndex.RangeBrace, writer);
                if (IndirectIdent != null)
                {
                    writer.WriteAttributeString("RefId", IndirectIdent.Operand.RefId.ToString());
                    writer.WriteAttributeString("UId", IndirectIdent.UId.ToString());
                }
                writer.WriteEndElement();
                CurrentTokenNumber++;
            }

            // Write all comments before first access token
            WriteComments(writer);

            // Access kinds 4 to 7 add an access keyword and a comma inside the brackets; kinds 8
            // to 15 get only the brackets.
            if ((!IsCreatedFormRecheck &&
                     (int)m_Access >= 4 && (int)m_Access <= 7) || m_CompletionState[(int)CompletionState.Access])
            {
                writer.WriteStartElement("Token");
                writer.WriteAttributeString("Type", "PartialKeyword");
                WriteNumBLsCRsAttributes(NumBlCrIndex.LeftAccessBrace, writer);
                writer.WriteAttributeString("DispName",
                    ParserUtilities.ChangeMnemonicKeyword(Mnemonic.Siemens, AwlTables.AccessString(m_Access)));
                writer.WriteEndElement(); // Token
                CurrentTokenNumber++;

                // Write all comments after the first access token
                WriteComments(writer);

                // For normal statements the comma always follows the access token; for a recheck
                // statement it appears only once the user has typed it.
                if (!IsCreatedFormRecheck || m_CompletionState[(int)CompletionState.Comma])
                {
                    writer.WriteStartElement("Token");
                    WriteNumBLsCRsAttributes(NumBlCrIndex.Comma, writer);
                    writer.WriteAttributeString("Kw", ",");
                    writer.WriteEndElement(); // Token
                    CurrentTokenNumber++;
                }

                // Write all comments after the comma
                WriteComments(writer);
            }

            if (Operands[0] != null && Operands[0].Operand != null)
            {
                writer.WriteStartElement("OpdAccess");
                if (m_OperandProperty != TokenProperty.Valid)
                    writer.WriteAttributeString("TokenProperty", ((int)m_OperandProperty).ToString());
                WriteNumBLsCRsAttributes(NumBlCrIndex.Operand, writer);
                var dispName = "";
                int refId = Operands[0].Operand.RefId;
                // An MCALL whose operand instruction has a negative RefId is written by display
                // name with RefId 0 instead of the negative id.
                if (m_Operation == AwlOperator.MCALL && refId < 0 &&
                    Operands[0].Operand is IInstruction)
                {
                    //Handle expanded MCALL
                    dispName = Operands[0].Operand.Display();
                    refId = 0;
                }
                writer.WriteAttributeString("RefId", refId.ToString());
                if (!string.IsNullOrEmpty(dispName))
                {
                    writer.WriteAttributeString("DispName", dispName);
                }
                writer.WriteAttributeString("UId", Operands[0].UId.ToString());
                WriteIdentInformation(writer, OperandIdentInfo);
                writer.WriteEndElement(); // OpdAccess

                // Write all comments after the operand
                WriteComments(writer);

                // As above, the set RightAccessBrace flag alone is enough to write the closing
                // brace, regardless of recheck state, label operand or access kind.
                if (!IsCreatedFormRecheck &&
                    !(Operands[0].Operand is ILabel) &&
                    ((int)m_Access >= 4 && (int)m_Access <= 15) || m_CompletionState[(int)CompletionState.RightAccessBrace])
                {
                    writer.WriteStartElement("Token");
                    WriteNumBLsCRsAttributes(NumBlCrIndex.RightAccessBrace, writer);
                    writer.WriteAttributeString("Kw", "]");
                    writer.WriteEndElement(); // Token
                    CurrentTokenNumber++;

                    // Write all comments after the first operand is

                    WriteComments(writer);
                }
            }
            else if (OperandToken != null)
            {
                OperandToken.GetXml(writer);
                CurrentTokenNumber++;
            }

            // The separating comma is written once the user has typed it, even before any second
            // operand exists.
            if (m_CompletionState[(int)CompletionState.IDBSeparationComma] || Operands[1] != null)
            {
                //write ','
                writer.WriteStartElement("Token");

                WriteNumBLsCRsAttributes(NumBlCrIndex.Comma, writer);

                writer.WriteAttributeString("Kw", ",");

                writer.WriteEndElement(); //Token

                CurrentTokenNumber++;
            }

            if (Operands[1] != null)
            {
                //operand
                writer.WriteStartElement("OpdAccess");
                if (m_IDBProperty != TokenProperty.Valid)
                    writer.WriteAttributeString("TokenProperty", ((int)this.m_IDBProperty).ToString());
                WriteNumBLsCRsAttributes(NumBlCrIndex.IDB, writer);
                // Assumes the second reference always carries an operand; a null Operand would
                // throw here.
                writer.WriteAttributeString("RefId", Operands[1].Operand.RefId.ToString());
                writer.WriteAttributeString("UId", Operands[1].UId.ToString());
                WriteIdentInformation(writer, IDBIdentInfo);
                writer.WriteEndElement();

                // Write all comments after delimiter

                WriteComments(writer);

            }

            if (m_CallInfo != null)
            {
                // The call info is inserted as ready-made XML and counts as a single token
                // position.
                writer.WriteRaw(m_CallInfo.Xml);
                CurrentTokenNumber++;
            }

            // Write all comments after second operand

            WriteComments(writer);

            WriteUserTokens(writer);

            // The final call with true flushes comments left after the last token.
            WriteComments(writer, true);

            if (writeNode)
            {
                writer.WriteEndElement(); // STATEMENT
            }

            return bRet;
        }

        /// <summary>
        /// Only checks its arguments; it reads nothing from the reader and always returns true with
        /// setToNext false.
        /// </summary>
        public bool SetXml(System.Xml.XmlReader reader,
            IBaseIdentManager identManager,
            ICompileUnit unit,
            out bool setToNext)
        {
            if (reader == null)
                throw new System.ArgumentNullException("reader");
            if (identManager == null)
                throw new System.ArgumentNullException("identManager");
            if (unit == null)
                throw new System.ArgumentNullException("unit");
            setToNext = false;
            return true;
        }


        /// <summary>
        /// Creates a CallInfo object to be associated with the target Call compile unit
        /// </summary>
        /// <returns></returns>
        public ICallInfo AddCallInfo()
        {
            m_CallInfo = new CallInfo(CompileUnit);
            return m_CallInfo;
        }

        /// <summary>
        /// Creates a reference from the passed parameters and returns it to caller
        /// </summary>
        /// <param name="uid">Uid of reference</param>
        /// <param name="operand">Ident of reference</param>
        /// <returns></returns>
        public IReference CreateReference(int uid, IIdent operand)
        {
            // A null ident gives a null reference instead of a reference without operand.
            return (operand == null)
            ? null
            : new AwlReference(uid, operand);
        }

    
        /// <summary>
        /// Check if the type is a number 
        /// that is one of the types SINT, USINT, INT, UINT,
        /// DINT, UDINT, REAL or LREAL
        /// </summary>
        /// <param name="operandType">The type to check</param>
        /// <returns>True iff type is one of the cases above</returns>
        public static bool IsNumberType(TypeClass operandType)
        {
            switch (operandType)
            { 
                case TypeClass.SInt:
                case TypeClass.USInt:
                case TypeClass.Int:
                case TypeClass.UInt:
                case TypeClass.Dint:
                case TypeClass.UDint:
                case TypeClass.Real:
                case TypeClass.LReal:
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Wrapper for Xml writing of all user tokens.
        /// </summary>
        /// <param name="writer">Xml writer object for writing.</param>
        private void WriteUserTokens(XmlWriter writer)
        {
            // The placement of the tokens within the xml may be corrupted
            // since the current token number is incremented by one after each given token.
            if (TokenInfos != null)
            {
                TokenInfos.Reset();
                while (!TokenInfos.EOF)
                {
                    TokenInfos.Current.GetXml(writer);
                    ++CurrentTokenNumber;
                    TokenInfos.Next();
                    // Write all comments after any token in the argument list (after argument or delimiter, e.g.)
                    WriteComments(writer);
                }
                // Resetting again leaves the token cursor at the start for the next reader.
                TokenInfos.Reset();
            }
        }

        private void WriteUserTokens(StringBuilder builder, Mnemonic mnemonic)
        {
            // The placement of the tokens within the builder may be corrupted
            // since the current token number is incremented by one after each given token.
            if (TokenInfos != null && TokenInfos.Count > 0)
            {
                TokenInfos.Reset();
                // For MCALL, a line break goes before the opening parenthesis and before a
                // separator that follows a comma, so each parameter is on its own line.
                var isCallNeedLineBreak = Operation == AwlOperator.MCALL;
                TokenBase previousToken = null;
                while (!TokenInfos.EOF)
                {
                    TokenBase current = TokenInfos.Current;
                    if (isCallNeedLineBreak)
                    {
                        if (current.Type == TokenType.Delimiter && current.Value == "(")
                        {
                            builder.Append("\r\n");
                        }
                        if (current.Type == TokenType.Separator && previousToken != null && previousToken.Type == TokenType.Delimiter && previousToken.Value == ",")
                        {
                            builder.Append("\r\n");
                        }
                    }
                    current.GetSyntacticalText(builder, false, IdentManager, mnemonic);
                    ++CurrentTokenNumber;
                    WriteComments(builder);
                    previousToken = TokenInfos.Current;
                    TokenInfos.Next();
                }
                TokenInfos.Reset();

                // A trailing semicolon written by the last token is removed from the text.
                int len = builder.Length;
                if (len > 0 && builder[(len - 1)] == ';')
                {
                    builder.Remove(len - 1, 1);
                }
            }
        }


        /// <summary>
        /// adds comments to collections
        /// </summary>
        /// <param name="dictID">The virtual number for the comments dictionary (the first comment has to be 0)</param>
        /// <param name="comment">The comment</param>
        /// <param name="commentPos">The position of the comment</param>
        /// <param name="numBls">Blanks before the comment</param>
        /// <param name="numCrs">Line breaks before the comment</param>
        /// <param name="commentType">The type of the comment</param>
        /// <param name="uid">The uid</param>
        public void AddComment(int dictID, string comment, int commentPos, int numBls,
            int numCrs, TokenType commentType, int uid)
        {
            var token = new CommentItem(dictID, comment, commentPos, numBls, numCrs, commentType, uid);
            AddComment(token);
        }
        
        internal CommentItem AddComment(TokenBase info)
        {
            CommentItem commentItem = null;

            if (info != null && info.IsComment())
            {
                // Comments without a UId get one from the provider; with no provider the UId stays
                // 0.
                if (info.UId == 0 && UIdProvider != null)
                {
                    info.UId = UIdProvider.GetUId();
                }

                // Make sure, it's a comment
                commentItem = STXSyntaxCheck.HandleComment(info, CurrentTokenNumber);
                int commentPos = commentItem.CommentPosition;

                // Make sure, that the comment positions are unique
                while (m_Comments.ContainsKey(commentPos))
                {
                    ++commentPos;
                }

                //Actually changing the CommentPosition may be considered as a interface violation
                //since this has to be unchangeable because of the key in the m_Comments dictionary.
                commentItem.CommentPosition = commentPos;

                // The key always matches the adjusted CommentPosition, so lookups by position find
                // the comment.
                m_Comments[commentItem.CommentPosition] = commentItem;
            }

            return commentItem;
        }


        /// <summary>
        /// Set completion state.
        /// </summary>
        /// <param name="state">the state.</param>
        /// <param name="isComplete">whether the state is complete.</param>
        internal void SetCompletionState(CompletionState state, bool isComplete)
        {
            m_CompletionState[(int)state] = isComplete;
        }

        /// <summary>
        /// Whether the state is complete.
        /// </summary>
        /// <param name="state">the state.</param>
        /// <returns>True if the state is complete. False if the state is incomplete.</returns>
        internal bool IsComplete(CompletionState state)
        {
            return m_CompletionState[(int)state];
        }

        /// <summary>
        /// Whether the state is complete.
        /// </summary>
        /// <param name="state">the state.</param>
        /// <returns>True if the state is complete. False if the state is incomplete.</returns>
        bool IEOMSTLStatement.IsComplete(CompletionState state)
        {
            return IsComplete(state);
        }

        /// <summary>
        /// Set one state complete. Execute thie method is equivalent to SetCompletionState(state, true).
        /// </summary>
        /// <param name="state">The state.</param>
        internal void SetCompletionState(CompletionState state)
        {
            SetCompletionState(state, true);
        }

        #endregion

        #region Internal methods

        internal static void WriteString(NumBl numBl, string s, StringBuilder builder)
        {
            WriteString((int)numBl, s, builder);
        }

        internal static void WriteString(int numBl, string s, StringBuilder builder)
        {
            if (builder == null)
                throw new ArgumentNullException("builder");
            if (s == null)
                throw new ArgumentNullException("s");

            // Right-aligns s in a field of numBl plus its length, giving exactly numBl leading
            // blanks; for numBl 3 and "L" the format is {0,4}, which yields "   L".
            builder.Append(String.Format("{0," + (numBl + s.Length) + "}", s));
        }
        #endregion

    }//end class AWLStatement
    #region Enumerations
    /// <summary>
    /// Indices into the completion flag array; the order fixes each slot, so members must only be
    /// appended and the array length kept in step.
    /// </summary>
    public enum CompletionState
    { 
        LeftOfOperator,
        Operation,
        RightOfOperator,
        Condition,
        Range,
        LeftAccessBrace,
        Access,
        Comma,
        Operand,
        RightAccessBrace,
        IDBSeparationComma,
        SecondOperand,
        CallInfo,
        // Members the PLC languages name that this copy lacked: the call's comma and instance DB
        // are the slots read above, the others follow the last one.
        CommaCall = IDBSeparationComma,
        IDB = SecondOperand,
        IndirectBracketClose = 13,
        IndirectBracketOpen = 14,
        IndirectComma = 15,
        IndirectRegister = 16,
        Label = 17,
        LabelColon = 18,
        Semicolon = 19,
    }
    #endregion

}
