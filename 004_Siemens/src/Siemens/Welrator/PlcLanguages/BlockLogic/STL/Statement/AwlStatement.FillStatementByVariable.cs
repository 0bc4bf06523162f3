/*
 * Works out the range, width and access mode of an STL statement's first operand, and exposes the
 * statement's label, call info, comments, user tokens and XML through interface members.
 * FillStatementByVariable branches on the operand's scope. Label and call operands return early.
 * Other operands are sorted into pointer, address, simple access, constant, type operand or global
 * access, resolved through AwlTables, and then overridden according to the section that holds the
 * operand. OperandAccess and Access share the field m_Access, so the access chosen here is what
 * GetLeftOfOperand later reads. SetUserTokens reads the same Statement XML shape that UserTokens
 * writes.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.PLInterface;



using STL = Siemens.Welrator.PlcLanguages.BlockLogic.STL;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
	public partial class AwlStatement : IAwlStatement, IAwlStatementInternal, STL.PlcMigration.Interface.VelvoTroMigrationStlStatement, STL.EOM.Implementation.Interface.IEOMSTLStatement, IDebugInfoSTLStatement
	{
		#region Implementation of IAwlStatement

        #region Fill in fields for class "STL_Statement"
		/// <summary>
		/// Requires Operands to be non-empty, because Operands[0] is read on every path. Returns
		/// false only for a label used by a non-jump operation, or for a default-scope operand that
		/// is not an IInstruction. Every other path returns true, with both out values assigned.
		/// </summary>
		protected bool FillStatementByVariable(out OperandRange operandRange, out OperandWidth operandWidth)
		{
            // initilize the identmanager
            if (IdentManager == null)
            {   // cast to a real idenmanager. perhaps the operand is a dummy or others...
                // The as cast gives null when the operand's ident manager is not an IIdentManager,
                // so IdentManager can still be null after this step.
                IdentManager = Operands[0].Operand.IdentManager as IIdentManager;
            }
			bool bReturn = true;

			IGlobalAccess global = null;
			ISimpleAccess simpleAccess = null;
			ITypeOperand typeOp = null;
			IConstant iConstant = null;
			IAddress pointer = null;
			IAddress address = null;
			// secDB changes only in the LocalIn branch below. Left at Undef, it matches no case of
			// the final section switch, so the type-derived range and width are kept.
			Section secDB = Section.Undef;

			switch (Operands[0].Operand.Scope)
			{
				case OperandScope.Global:
				case OperandScope.LocalIn:
				case OperandScope.Module:
					// The section lookup is taken when a LocalIn operand is either not a constant,
					// or is an address even if it is also a constant. LocalIn constants that are
					// not addresses, and all Global and Module operands, go to the else branch.
					if (Operands[0].Operand.Scope == OperandScope.LocalIn &&
						((!(Operands[0].Operand is IConstant)) || (Operands[0].Operand is IAddress)))
					{
						ISimaticStorage tmpStorage = Operands[0].Operand as ISimaticStorage;
						// For a pointer whose target is LocalIn, the section comes from the
						// storage the pointer refers to, not from the operand's own storage.
						if ((Operands[0].Operand is IAddress) &&
                            (Operands[0].Operand as
                             IAddress).GetScopeOfPointerDestination() == OperandScope.LocalIn)
						{
							pointer = Operands[0].Operand as IAddress;
			                tmpStorage = pointer.GetSimaticStorage();
						}
						secDB = GetExternalMemberSectionFromIdent(tmpStorage);
					}
					else
					{
						// Each cast may be null. Later code checks them as a priority chain:
						// simple access first, then constant, then type operand, then global
						// access.
						simpleAccess = Operands[0].Operand as ISimpleAccess;
						global = Operands[0].Operand as IGlobalAccess;
						typeOp = Operands[0].Operand as ITypeOperand;
                        iConstant = Operands[0].Operand as IConstant;
						// Only addresses that point into global memory are kept. Other addresses
						// fall through to type-based classification.
						if ((Operands[0].Operand is IAddress) &&
							(Operands[0].Operand as IAddress).GetScopeOfPointerDestination() == OperandScope.Global)
						{
							address = Operands[0].Operand as IAddress;
						}
					}
					break;
				case OperandScope.Label:
				{
					// A label has no range, width or access. Note that m_Access is reset here for
					// jumps and non-jumps alike.
					operandRange = OperandRange.NoRange;
					operandWidth = OperandWidth.No_Width;
					m_Access = AwlAccess.NoAccess;

					// Check whether current operation is jump instruction
					if (ParserOperationInfo.IsJump(this.Operation))
					{
						// If it is Jump instruction, it is no call
						return true;
					}
					else
					{
						return false;
					}
				}
				default:
				{
		            // IsCall() checks only the existance of a call info -> therefore we have to check the callinfo for null as well
		            IInstruction tmpInstruction = Operands[0].Operand as IInstruction;
		            // In the default scope, only instructions can be calls. Any other operand ends
		            // classification with no range and no width.
		            if (tmpInstruction == null)
		            {
		                operandRange = OperandRange.NoRange;
		                operandWidth = OperandWidth.No_Width;
		                return false;
		            }

		            // A call with block interface info takes its range and width from the callee's
		            // type. Without that info, control breaks out with every cast local still null
		            // and goes to type-based classification.
		            if (this.CallInfo != null && (this.CallInfo.BlockInterfaceInfo != null))
					{
						TypeClass internalType = IdentInfo.GetCalleeType(this.IdentManager, this.CallInfo.BlockInterfaceInfo);
						operandRange = AwlTables.OperandRangeOf(internalType);
						operandWidth = AwlTables.OperandWidthOf(internalType);
						return true;
					}
					break;
				}
			}

			// A pointer or a global address is always treated as a constant double word.
			if (pointer != null || address != null)
			{
				operandRange = OperandRange.ConstRange;
				operandWidth = OperandWidth.DW;
				// Access is set only for a pointer when CompileUnit exists. A global address alone
				// leaves OperandAccess unchanged. The cast of CompileUnit.Parent throws if the
				// parent is not an IIECPLObject.
				if (pointer != null && CompileUnit != null)
				{
					if (((IIECPLObject)CompileUnit.Parent).Blocktype == BlockClass.FB &&
						pointer.GetSimaticStorage().Section != Section.Temporary)
					{
						OperandAccess = AwlAccess.ABEW;
					}
					else
					{
						OperandAccess = AwlAccess.ABW;
					}
				}
			}
			else
			{
				IOperand oTmpOp = Operands[0].Operand as IOperand;
                IDBBlock dbBlock = oTmpOp as IDBBlock;
                // currentType stays the default zero TypeClass value when the operand is not an
                // IOperand. The table lookups below then run with that value.
                TypeClass currentType = 0;
                if (dbBlock != null)
                {
                    currentType = TypeClass.Block;
                }
                else if (oTmpOp != null)
                {
                    currentType = oTmpOp.Type.TypeClass;
                }
                // An IAufDBBlock always gets the Dbblock range, whatever the table gives for its
                // type.
                OperandRange currentRange = oTmpOp is IAufDBBlock ? OperandRange.Dbblock : AwlTables.OperandRangeOf(currentType);
                OperandWidth currentWidth = AwlTables.OperandWidthOf(currentType);

                if (PlusExpandUtilities.IsDBAny(currentType))
                {
                    // DB ANY operands are compared as WW width.
                    if (Operation == AwlOperator.Comparison || Operation == AwlOperator.NotComparison)
                    {
                        currentWidth = OperandWidth.WW;
                    }
                }

                // Char and Date have no width. As constants they also lose their range, so the
                // no-range branch below treats them as constants.
                if (currentType == TypeClass.Char || currentType == TypeClass.Date)
				{
					operandWidth = OperandWidth.No_Width;
					currentWidth= OperandWidth.No_Width;

                    if (iConstant != null)
                    {
                        currentRange = OperandRange.NoRange;
                    }
                }
				// A LocalIn operand that is not a constant always gets LocalIn_, whatever range
				// the type lookup gave.
				if (Operands[0].Operand.Scope == OperandScope.LocalIn && (!(Operands[0].Operand is IConstant)))
				{
					currentRange = OperandRange.LocalIn_;
				}
				else if ((currentRange == OperandRange.NoRange) || (simpleAccess != null))
				{
					// Char and Date variable ranges keep their table values. Every other range is
					// refined by the first non-null access kind below.
					if ((currentRange != OperandRange.CharVarRange) && (currentRange != OperandRange.DateVarRange))
					{
                        if (simpleAccess != null)
						{
							currentRange = simpleAccess.Range;
                            // Only the by-value modifier changes the range. Any modifier other
                            // than eSTD and eByVal keeps simpleAccess.Range, and the width always
                            // comes from simpleAccess.
                            if(simpleAccess.SimAccModifier != SimpleAccessModifier.eSTD)
                            {
                                ISimpleAccess symbAcc = simpleAccess as ISimpleAccess;
                                if(symbAcc.SimAccModifier == SimpleAccessModifier.eByVal)
                                {
                                    currentRange = OperandRange.LocalVarRange;
                                }
                            }
                            currentWidth = simpleAccess.Width;
                        }
						// byte result of string constants in global addr list
						else if (iConstant != null)
						{
							currentRange = OperandRange.ConstRange;
							// S5TIME constants get their width from the length of the string value
							// minus two. For example, length 4 gives case 2 and width W, and
							// lengths 5 or 6 give DW. Lengths outside 2 to 6, or a null string,
							// keep the table width.
							if (currentType == TypeClass.S5TIME)
							{
                                var stringVal = iConstant.ConstantValue.StringVal;
                                if (stringVal != null)
                                {
                                    switch (stringVal.Length - 2)
                                    {
                                        case 0:
                                            currentWidth = OperandWidth.B;
                                            break;
                                        case 1:
                                            currentWidth = OperandWidth.B;
                                            break;
                                        case 2:
                                            currentWidth = OperandWidth.W;
                                            break;
                                        case 3:
                                        case 4:
                                            currentWidth = OperandWidth.DW;
                                            break;
                                    }
                                }
                            }
                            else if (currentType == TypeClass.String)
							{
                                // String constants subtract four. Lengths 4 and 6 give W and
                                // length 8 gives DW. Odd lengths such as 5 match no case and keep
                                // the table width.
                                var stringVal = iConstant.ConstantValue.StringVal;
                                if (stringVal != null)
                                {
                                    switch (stringVal.Length - 4)
                                    {
                                        case 0:
                                            currentWidth = OperandWidth.W;
                                            break;
                                        case 2:
                                            currentWidth = OperandWidth.W;
                                            break;
                                        case 4:
                                            currentWidth = OperandWidth.DW;
                                            break;
                                    }
                                }
                            }
                            else
							{
								currentWidth = iConstant.Width;
							}
						}

						else if (typeOp != null)
						{
							currentRange = OperandRange.DrbRange;
							currentWidth = OperandWidth.WW;
						}
                        else if (global != null)
						{
							currentRange = OperandRange.Dbblock;
							currentWidth = global.Width;
						}
					}
				}// global variables shall not be put in instance DB.
				// This override runs after the range branches above. It replaces the type, range
				// and width for any numeric global that has a data block number above zero.
				if (global != null &&
					global.DBNumber > 0 &&
					IsNumberType(currentType))
				{
					currentType = TypeClass.Int;
					currentRange = OperandRange.Dbblock;
					currentWidth = OperandWidth.W;
				}

                // ParentBlock must be an IIECPLObject, or this cast throws. PBType decides the
                // access mode and the default range below.
                TypeClass PBType = TypeSystemUtilities.BlockType2OperandType(((IIECPLObject)ParentBlock).Blocktype, false);

                // The out values are assigned here so that the section switch can overwrite only
                // operandRange. operandWidth is final from this point.
                operandRange = currentRange;
				operandWidth = currentWidth;
				switch (secDB)
				{
					case Section.Input:
					case Section.Output:
					case Section.InOut:
					case Section.Static:
					case Section.Return:

						// Inside a function or function block, every member of these sections uses
						// ABW access. Elsewhere, composite and special types get AB, InOut timers
						// and counters get ABW, and everything else gets ABEW.
						if (PBType == TypeClass.Function || PBType == TypeClass.FunctionBlock)
						{
							OperandAccess = AwlAccess.ABW;
						}
						else
						{
                            if(currentType == TypeClass.FunctionBlock ||
                                currentType == TypeClass.Array ||
                                currentType == TypeClass.Block ||
                                currentType == TypeClass.Any ||
                                currentType == TypeClass.Date ||
                                currentType == TypeClass.Char ||
                                currentType == TypeClass.Function ||
                                currentType == TypeClass.Struct ||
                                currentType == TypeClass.UDT ||
                                currentType == TypeClass.Date_And_Time ||
                                currentType == TypeClass.Variant)
                            {
                                OperandAccess = AwlAccess.AB;
                            }
                            else if (secDB == Section.InOut &&
                                (currentType == TypeClass.Timer || currentType == TypeClass.Counter))
                            {
                                OperandAccess = AwlAccess.ABW;
                            }
                            else
                            {
                                OperandAccess = AwlAccess.ABEW;
                            }
						}

						// The range depends on the type alone, except in the Block, UDT,
						// Date_And_Time and Variant case and the default case. Timer and
						// FunctionBlock share InstRange_T, and Counter and Function share
						// InstRange_Z.
						switch (currentType)
						{
							case TypeClass.Timer:
								operandRange = OperandRange.InstRange_T;
								break;
							case TypeClass.Counter:
								operandRange = OperandRange.InstRange_Z;
								break;
							case TypeClass.Char:
								operandRange = OperandRange.CharVarRange;
								break;
							case TypeClass.Date:
								operandRange = OperandRange.DateVarRange;
								break;
							case TypeClass.FunctionBlock:
								operandRange = OperandRange.InstRange_T;
								break;
							case TypeClass.Array:
								operandRange = OperandRange.InstRange_A;
								break;
							case TypeClass.Function:
								operandRange = OperandRange.InstRange_Z;
								break;
							case TypeClass.Struct:
								operandRange = OperandRange.InstRange_X;
								break;
                            case TypeClass.Any:
                                operandRange = OperandRange.InstRange_AnyType;
                                break;
							case TypeClass.Block:
                            case TypeClass.UDT:
                            case TypeClass.Date_And_Time:
                            case TypeClass.Variant:
                                // These types use InstRange only outside comparisons and when
                                // access is AB or ABEW. A comparison, or ABW access inside a
                                // function or function block, gives Dbblock.
                                if ((Operation != AwlOperator.Comparison && Operation != AwlOperator.NotComparison) &&
                                    (OperandAccess == AwlAccess.AB || OperandAccess == AwlAccess.ABEW))
                                {
                                    operandRange = OperandRange.InstRange;
                                }
                                else
                                {
                                    operandRange = OperandRange.Dbblock;
                                }
                                break;
							default:
								// A simple type in a function or function block gets DrbRange. In
								// any other block it gets InstRange.
								if (PBType == TypeClass.Function || PBType == TypeClass.FunctionBlock)
								{
									operandRange = OperandRange.DrbRange;
								}
                                else
								{
									operandRange = OperandRange.InstRange;
								}
								break;
						}

						break;
					// A temporary always gets LocalIn_ and ABW, whatever its type and the parent
					// block type.
					case Section.Temporary:
						operandRange = OperandRange.LocalIn_;
						OperandAccess = AwlAccess.ABW;
						break;
				}
			}

			return bReturn;
		}
        #endregion
        #endregion

        #region Legacy IAwlStatementInternal
		// The following members have been introduced to support AWL editor in the	parser branch.
		public bool BreakpointEnabled { get; set; }
		public IReference IndirectIdent { get; set; }
		public int UId { get; set; }
		#endregion

		#region IAwlStatement Members

		/// <summary>
		/// Throws on a null writer, then delegates with the second argument set to true.
		/// </summary>
		public bool GetXml(XmlWriter writer)
		{
			if (writer == null) throw new ArgumentNullException("writer");
			return GetXml(writer, true);
		}

        //IAwlStatement
        public IReference Label
        {
            get { return m_LabelOp; }
            set { m_LabelOp = (IReference)value; }
        }

        //IAwlStatement
        public AwlAccess OperandAccess
        {
            // OperandAccess and Access both read and write m_Access, so setting either changes
            // both.
            get { return m_Access; }
            set
            {
                m_Access = value;
            }
        }

        public void SetXRefInfo(int pXRef)
        {
            m_XRefInfo = pXRef;
        }

        public OperandWidth Width
        {
            get { return m_Width; }
            set
            {
                m_Width = value;
            }
        }

        public AwlAccess Access
        {
            get { return m_Access; }
            set
            {
                m_Access = value;
            }
        }

        public ICallInfo CallInfo
        {
            get { return m_CallInfo; }
            set
            {
                m_CallInfo = value;
            }
        }

        //IAwlStatement
        public string Xml
        {
            get
            {
                // The text is taken only after Flush, because XmlTextWriter buffers its output.
                // When GetXml reports failure the property returns null, not partial XML.
                StringWriter sw = new StringWriter();
                XmlTextWriter xmltw = new XmlTextWriter(sw);
                bool success = GetXml(xmltw);
                string returnValue = null;

                if (success)
                {
                    xmltw.Flush();
                    returnValue = sw.ToString();
                }

                return returnValue;
            }
        }

        public string GetSyntacticalStatementLine(bool absoluteTags, Mnemonic mnemonic)
        {
            // Needs CompileUnit, whose Parent must be an IIECPLObject with an IIdentManager, or
            // the casts throw. Each call builds a fresh temp-label name provider.
            CreateLabelNameForTempLabel tempLabelNameProvider = new CreateLabelNameForTempLabel((IIdentManager)((IIECPLObject)CompileUnit.Parent).IdentManager);
            StringBuilder sb = new StringBuilder(80);
            BuildSyntacticalStatementLine(sb, tempLabelNameProvider, absoluteTags, mnemonic);
            return sb.ToString();
        }

        public void GetSyntacticalStatementLine(StringBuilder builder, bool absoluteTags, Mnemonic mnemonic)
        {
            CreateLabelNameForTempLabel tempLabelNameProvider = new CreateLabelNameForTempLabel((IIdentManager)((IIECPLObject)CompileUnit.Parent).IdentManager);
            BuildSyntacticalStatementLine(builder, tempLabelNameProvider, absoluteTags, mnemonic);
        }

        /// <summary>
        /// Takes the provider from the caller, so one provider can be shared across many statement
        /// lines instead of being built for each line.
        /// </summary>
        internal void GetSyntacticalStatementLine(StringBuilder builder, CreateLabelNameForTempLabel tempLabelNameProvider, bool absoluteTags, Mnemonic mnemonic)
        {
            BuildSyntacticalStatementLine(builder, tempLabelNameProvider, absoluteTags, mnemonic);
        }
        #endregion

        #region Implementation of IAWLStatement
        /// <summary>
        /// Builds the text that goes before the operand. Conditions are checked before access, so a
        /// condition statement never gets a range prefix.
        /// </summary>
        public string GetLeftOfOperand(Mnemonic mnemonic)
        {
            // POPE and POPD without an operation token produce the literal digits 0 and 1.
            if (OperationToken == null)
            {
                switch (this.m_Operation)
                {
                    case AwlOperator.POPE:
                        {
                            return "0";
                        }
                    case AwlOperator.POPD:
                        {
                            return "1";
                        }
                }
            }

            switch (StatementCondition)
            {
                case Condition._if:
                case Condition.and_if:
                case Condition.itif:
                case Condition.or_if:
                case Condition.nil:
                case Condition.DB_No:
                case Condition.DB_No_Call:
                case Condition.DI_No:
                case Condition.DI_No_Call:
                case Condition.FB_UDT_No_Call:
                    {
                        return AwlTables.GetInstance(mnemonic).ConditionToString(StatementCondition);
                    }
            }

            // Access modes that have their own operand form get no prefix text.
            if (m_Access == AwlAccess.NoAccess || m_Access == AwlAccess.ABEW ||
                m_Access == AwlAccess.AB || m_Access == AwlAccess.ABW)
                return "";
            else
            {
                string ret = AwlTables.GetInstance(mnemonic).RangeString(Range)
                    + AwlTables.WidthString(m_Width);

                // The result is the range, then the width, then an opening bracket, followed by
                // the access text only when the access enum value is below 8.
                return ret + "[" + ((int)m_Access < 8 ? AwlTables.AccessString(m_Access) : "");
            }
        }

        public Condition StatementCondition { get; set; }

        public OperandRange Range { get; set; }
        #endregion

        #region Implementation of IAWLStatementInternal

        public ICommentItem[] Comments
        {
            get
            {
                // Returns a new array filled from m_Comments.Values, so editing the array does not
                // change the stored comments.
                ICommentItem[] returnvalue = new ICommentItem[m_Comments.Count];
                m_Comments.Values.CopyTo(returnvalue, 0);
                return returnvalue;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                // Items are added keyed by their CommentPosition, and existing entries are not
                // cleared first.
                foreach (ICommentItem pCommentItem in value)
                {
                    m_Comments.Add(pCommentItem.CommentPosition, pCommentItem);
                }
            }
        }

        public String UserTokens
        {
            get
            {
                // Writes a Statement element with a UId attribute and the XML of each token as
                // child content.
                StringWriter swOut = new StringWriter();
                XmlTextWriter xmlwOut = new XmlTextWriter(swOut);

                xmlwOut.WriteStartElement("Statement");
                xmlwOut.WriteAttributeString("UId", UId.ToString());
                if (TokenInfos != null)
                {
                    // The token cursor is reset before the walk and again after it, so reading
                    // this property leaves TokenInfos positioned at the start.
                    TokenInfos.Reset();
                    while (!TokenInfos.EOF)
                    {
                        TokenInfos.Current.GetXml(xmlwOut);
                        TokenInfos.Next();
                    }
                    TokenInfos.Reset();
                }

                xmlwOut.WriteEndElement();
                xmlwOut.Flush();
                xmlwOut.Close();
                return swOut.ToString();
            }
        }

        public void SetUserTokens(String value, Mnemonic mnemonic)
        {

            bool isOperatorFound = true;

            // Parses the format written by UserTokens. Int32.Parse throws FormatException when UId
            // is present but not numeric.
            XmlTextReader xmltrIn = SecureXmlTextReader.Create(new StringReader(value));
            xmltrIn.Read();
            xmltrIn.MoveToContent();
            if (xmltrIn.Name == "Statement")
            {
                //load UID
                if (xmltrIn["UId"] != null)
					UId = Int32.Parse(xmltrIn["UId"]);

                xmltrIn.Read();
                xmltrIn.MoveToContent();
            }
            // Parsed tokens are appended to any existing token list, not put in its place.
            if (TokenInfos == null)
            {
                TokenInfos = new TokenList();
            }

            // The loop ends at end of input or at the closing Statement element. Each ParseXML
            // must advance the reader, because nothing else in the loop moves it.
            while (!xmltrIn.EOF && xmltrIn.Name != "Statement")
            {
                TokenBase pToken;

                // LC and BC elements become comment items, and every other element becomes a plain
                // token.
                if (xmltrIn.Name == "LC" || xmltrIn.Name == "BC")
                {
                    pToken = new CommentItem();
                }
                else
                {
                    pToken = new TokenBase();
                }

                pToken.ParseXML(xmltrIn, mnemonic);

                // A single non-comment token is enough to rule out turning the statement into a
                // comment line.
                if (!pToken.IsComment())
                {
                    isOperatorFound = false;
                }

                TokenInfos.AddToken(pToken);
            }

            xmltrIn.Close();


            if (isOperatorFound)
            {
                // Count includes tokens that were in the list before this call, so an Empty
                // operation becomes COMMENTLINE whenever every newly parsed token is a comment and
                // the list is non-empty.
                if (TokenInfos.Count > 0 && this.m_Operation == AwlOperator.Empty)
                {
                    this.m_Operation = AwlOperator.COMMENTLINE;
                }
            }
        }
        #endregion

        #region Implementation of IAWLStatementSimatic
        //IAwlStatementSimatic
        public int CurrentTokenNumber { get; set; }
        #endregion

        #region IAWLStatement Members


        public string RightOfOperand
        {
            get { return RightOfOpd; }
        }

        /// <summary>
        /// Setting POP also sets Type to StatementType.POP. Other values leave Type as it was, even
        /// if it was POP before.
        /// </summary>
        public AwlOperator Operation { get { return m_Operation; } set { if (value == AwlOperator.POP) { Type = StatementType.POP; } m_Operation = value; } }
        #endregion
    }
}
