/*
 * Turns a list of AWL statements into MC7 code and into several other forms. Statements are
 * appended to the inherited StatementArray. Compile then patches each CALL statement's call info
 * and checks that every callee interface is valid and that each referenced member has offsets. It
 * runs the MC7 generator, which is loaded at runtime, stores the MC7 and local stack size, passes
 * the debug items on and undoes the patch. CreatePlusSequences hands the same statement list to
 * the Plus sequence builder instead. The other members write the list as XML, syntactic text or a
 * tab-separated listing, and run the cross-reference location check.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public class AwlStatementListCompiler : PlcLanguages.BlockLogic.BaseStatementListCompiler, PlcLanguages.BlockLogic.IAwlStatementCompilerInternal, IAwlStatementCompilerForDebugInfo
    {
        public AwlStatementListCompiler(ICompileUnitInternal compileUnit) : base(compileUnit)
        {
        }

        /// <summary>
        /// Creates an empty statement bound to this compile unit and appends it at the end, so
        /// statement order follows call order; the caller fills in operation and operands on the
        /// returned object.
        /// </summary>
        public IAwlStatement AppendNewStatement()
        {
            IAwlStatement statement = new BlockLogic.STL.Statement.AwlStatement(CompileUnit);
            StatementArray.Add(statement);
            return statement;
        }

        /// <summary>
        /// Appends a statement whose operation token is a user string token holding tokenValue
        /// unchanged; no operands are set and the statement is marked Warning rather than OK.
        /// </summary>
        public IAwlStatement AppendNewUserTokenStatement(string tokenValue)
        {
            TokenBase stringToken = new TokenBase();
            stringToken.TokenNodeType = XmlTokenNodeType.TOKEN_USER;
            stringToken.Type = TokenType.String;
            stringToken.Value = tokenValue;

            var awlStatement = new BlockLogic.STL.Statement.AwlStatement(CompileUnit);
            StatementArray.Add(awlStatement);

            awlStatement.OperationToken = stringToken;
            awlStatement.Valid = TokenProperty.Warning;
            return awlStatement;
        }

        /// <summary>
        /// Delegates to a new PatchCallInfoForInstructions; the statement must be an IAwlStatement
        /// or the cast throws InvalidCastException.
        /// </summary>
        public void PatchCallInfoForRegeneration(IStatement callStatement)
        {
            new STL.STLCallInfo.PatchCallInfoForInstructions(CompileUnit).PatchCallInfoForRegeneration((IAwlStatement)callStatement);
        }

        /// <summary>
        /// The PlusSequenceExceptions thrown below for a missing Plus code block or compile context
        /// are caught by this method's own handler, so those cases log BL_COMPILE_FAILED and return
        /// false instead of propagating; other exception types still propagate.
        /// </summary>
        public bool CreatePlusSequences()
        {
            try
            {
                var plusCodeBlock = CompileUnit.Parent as IPlusCodeBlock;
                if (plusCodeBlock == null)
                {
                    throw new PlusSequenceException("PlusSequence: a null reference occurred, the PlusCodeBlock does not refer to any object");
                }

                var compileContext = InternalUtilities.GetLanguageService<ICompileContext>(plusCodeBlock);
                if (compileContext == null)
                {
                    throw new PlusSequenceException("Could not retrieve compile context from plusCodeBlock!");
                }

                var plusSequence = PlusSequence.PlusSequence.CreateInstance(plusCodeBlock);
                // The debug value source bundles the context's operand reader, the debug-info
                // creator and this unit's Plus compiler, and is passed to Create together with the
                // statement list.
                var debugValueSource = new PlusSequence.DebugInfo.DebugValueSource(compileContext.GetService<IDebugOperandReader>(), compileContext.GetService<IDebugInfoCompilerService>().GetDebugInfoCreator(), CompileUnit.GetPlusCompiler());
                var isCreated = plusSequence.Create(StatementArray, CompileUnit, debugValueSource);
                // When creation fails, the Plus compiler's statements are cleared so no partial
                // sequence output is left behind.
                if (!isCreated)
                {
                    CompileUnit.GetPlusCompiler().ClearStatements();
                }
                return isCreated;
            }
            catch (PlusSequenceException)
            {
                CompileUnit.LogMessage("FeedbackBlocklogic", "BL_COMPILE_FAILED", default(DisplayStrategy), 0);
                return false;
            }
        }

        /// <summary>
        /// Library-scoped blocks are rejected with an exception before anything runs; Compile(true)
        /// then also empties the statement list afterwards, and a failure is additionally reported
        /// as BL_COMPILE_FAILED.
        /// </summary>
        public override bool Compile()
        {
            if (((IIecplWorkingContextScopeFacade)IecplUtilitiesFacade.Instance).IsScopeLibrary(CompileUnit.CoreObject))
            {
                throw new BlockLogicException("This method can not be called on block's with scope library.");
            }

            var compileSt = Compile(true);

            if (!compileSt)
            {
                ((ICompileUnit)CompileUnit).LogMessage("FeedbackBlocklogic", "BL_COMPILE_FAILED", default(DisplayStrategy), 0);
            }

            return compileSt;
        }

        /// <summary>
        /// Returns false without generating code when there is no compile unit or the pre-check
        /// fails; deleteStatementsAfterCompile decides whether StatementArray is emptied once MC7
        /// and debug information exist, so pass false to keep the statements.
        /// </summary>
        public bool Compile(bool deleteStatementsAfterCompile)
        {
            if (CompileUnit == null)
            {
                return false;
            }            

            STL.STLCallInfo.PatchCallInfoForInstructions patchCallInfo;
            // This patches CALL statements' call info in place, and the patch is undone after code
            // generation, or straight away when the check fails.
            if (!CheckOffsetsExistForIdentsInStatementList(out patchCallInfo))
            {
                patchCallInfo.UndoCallInfoPatch();
                return false;
            }

            // The generator is loaded by name at runtime; a missing or wrongly typed module raises
            // an exception rather than producing a false result.
            var gen = WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.CodeGenClassic.DOL.MC7Generator") as Lang.CodeGenClassic.DOLInternal.IMC7Generator;
            if (gen == null)
            {
                throw new BlockLogicException("The method AwlStatementListCompiler.Compile did not get the MC7Generator DLC.");
            }

            Lang.CodeGenClassic.DOLInternal.IStatementDIItem[] diArray;
            byte[] mc7;
            // The current MaxLStack goes in by ref and comes back holding the value the generator
            // computed.
            var maxStack = MaxLStack;

            // The generator reads the patched call info, so this call has to run before
            // UndoCallInfoPatch.
            bool bSuccess = gen.ExpandAWL2MC7(IdentManager, CompileUnit, StatementArray.ToArray(), out diArray, out mc7, ref maxStack);

            // Debug items reach the classic debug-info supplier only when the generator returned
            // some and the parent's compile context provides that service; otherwise they are
            // dropped without notice.
            if (diArray != null)
            {
                PlcLanguages.GraphBlockLogic.IClassicDISupplier dics = InternalUtilities.GetLanguageService<ICompileContext>(CompileUnit.Parent)?.GetService<PlcLanguages.GraphBlockLogic.IClassicDISupplier>();
                dics?.AddDIItemsForCompileUnit(CompileUnit, diArray);
            }

            patchCallInfo.UndoCallInfoPatch();

            // MC7 and MaxLStack are stored whatever bSuccess is, so a failed generation still
            // replaces earlier results.
            MC7 = mc7;
            MaxLStack = maxStack;

            // Only creators that implement the STL classic interface receive debug info; it reads
            // StatementArray, which is why clearing comes after this step.
            if (DebugUnitInformationCreator is Lang.FLDiagram.DebugInfo.IDebugInformationCreatorSTLClassicCompiler)
            {
                ((Lang.FLDiagram.DebugInfo.IDebugInformationCreatorSTLClassicCompiler)DebugUnitInformationCreator).CreateDebugInformationSTLClassic(diArray, StatementArray, mc7, DebugInformationCreatorFLDVersion.FLD1);
            }

            if (deleteStatementsAfterCompile)
            {
                StatementArray.Clear();
            }
            return bSuccess;
        }

        /// <summary>
        /// Writes a Statements element with a fixed Version attribute and one child per statement;
        /// every entry must be an AwlStatement or the foreach cast throws. Returns true whenever
        /// writer is not null.
        /// </summary>
        public override bool GetXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("Statements");
            writer.WriteAttributeString("Version", "14.0.0.0");

            foreach (STL.Statement.AwlStatement AWL in this.StatementArray)
            {
                AWL.GetXml(writer);
            }

            writer.WriteEndElement();    // Close "Statements"

            return true;
        }

        /// <summary>
        /// Each statement's symbolic line is followed by CRLF; 40 characters per statement is only
        /// the starting buffer size, so 10 statements start with room for 400.
        /// </summary>
        public string SyntacticalText
        {
            get
            {
                var createLabelName = new Lang.FLDiagram.DOL.CreateLabelNameForTempLabel(IdentManager);
                var mnem = GetCurrentMnemonic();
                var stringBuilder = new StringBuilder(StatementArray.Count * 40);
                foreach (STL.Statement.AwlStatement awlStat in StatementArray)
                {
                    awlStat.GetSyntacticalStatementLine(stringBuilder, createLabelName, false, mnem);
                    stringBuilder.Append("\r\n");
                }
                return stringBuilder.ToString();
            }
        }

        IAWLCheck m_AWLCheck;
        /// <summary>
        /// Created on first access and reused afterwards for the lifetime of this compiler.
        /// </summary>
        public IAWLCheck AWLCheck
        {
            get
            {
                if (m_AWLCheck == null)
                {
                    m_AWLCheck = new AWLCheck();
                }
                return m_AWLCheck;
            }
        }

        /// <summary>
        /// Same loop as SyntacticalText, but passes true to request absolute operands and appends
        /// no line break between statements.
        /// </summary>
        public string SyntacticalTextAbsolute
        {
            get
            {
                var createLabelName = new Lang.FLDiagram.DOL.CreateLabelNameForTempLabel(IdentManager);
                var mnem = GetCurrentMnemonic();
                var stringBuilder = new StringBuilder(StatementArray.Count * 40);
                foreach (STL.Statement.AwlStatement awlStat in StatementArray)
                {
                    awlStat.GetSyntacticalStatementLine(stringBuilder, createLabelName, true, mnem);
                }
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Appends a leading newline, then one tab-separated line per statement: 1-based index,
        /// label with colon, operation, left-of-operand text, operand string, right-of-operand
        /// text; null columns are formatted as empty.
        /// </summary>
        public void GetCode(StringBuilder wr)
        {
            if (wr == null)
            {
                throw new ArgumentNullException("wr");
            }

            wr.Append("\n");
            
            int index = 0;

            foreach (STL.Statement.AwlStatement stmt in StatementArray)
            {
                string operandString = null;
                string operationString = null;

                index++;

                // A missing first operand gives an empty operand column; otherwise the statement's
                // AbsOperandString is used.
                if (stmt.Operands[0] == null)
                    operandString = "";
                else if (stmt.Operands[0] != null)
                    operandString = stmt.AbsOperandString;
                else if (stmt.Operands[0] is IConstant)
                {
                    var constant = (IConstant)stmt.Operands[0];
                    operandString = constant.ConstantValue.ByteValue.ToString();
                }
                else if (stmt.Operands[0] is ISimpleAccess)
                {
                    var cas = (ISimpleAccess)stmt.Operands[0];
                    operandString = cas.Display();
                }

                var mnemonic = GetCurrentMnemonic();

                //compress the code
                if (stmt.Operation >= AwlOperator.BEU && stmt.Operation <= AwlOperator.BIDU)
                {
                    // For operations between BEU and BIDU in enum order, the left-of-operand text
                    // is joined onto the operation column and the fourth column is left empty, so
                    // such a line reads index, label, joined operation, empty, operand, right
                    // text.
                    operationString = stmt.GetLeftOfOperand(mnemonic) + stmt.GetOperationString(mnemonic);
                }

                wr.AppendFormat(
                                "{0}\t{1}\t{2}\t{3}\t{4}\t{5}\n"
                                , index
                                , (stmt.Label != null ? stmt.Label.Operand.Name + ":" : null)
                                , (operationString != null ? operationString : stmt.GetOperationString(mnemonic))
                                , (operationString != null ? null : stmt.GetLeftOfOperand(mnemonic))
                                , operandString
                                , stmt.RightOfOperand
                               );
            }
        }

        /// <summary>
        /// The debug views break the text after every semicolon, so a line holding several ';'
        /// becomes several lines.
        /// </summary>
        public string DebugOnlySyntacticalText
        {
            get
            {
                string syntacticalText = SyntacticalText;
                return syntacticalText?.Replace(";", ";\r\n");
            }
        }

        public string DebugOnlySyntacticalTextAbsolute
        {
            get
            {
                string syntacticalTextAbsolute = SyntacticalTextAbsolute;
                return syntacticalTextAbsolute?.Replace(";", ";\r\n");
            }
        }

        /// <summary>
        /// Forwards the debug-info interface to the inherited DebugUnitInformationCreator, the same
        /// property Compile consults.
        /// </summary>
        IDebugUnitInformationCreator IAwlStatementCompilerForDebugInfo.DebugUnitInformationCreator { get => DebugUnitInformationCreator; set => DebugUnitInformationCreator = value; }

        /// <summary>
        /// Patches every CALL statement's call info into patchCallInfo, which is assigned first so
        /// the caller can undo it on any result. Returns false when a CALL has missing or invalid
        /// call info or interface, when statement, call info, parameter or actual token is neither
        /// OK nor Error, or when a member lacks offsets. Early returns show no message, and invalid
        /// call info wins over missing offsets.
        /// </summary>
        private bool CheckOffsetsExistForIdentsInStatementList(out PlcLanguages.BlockLogic.STL.STLCallInfo.PatchCallInfoForInstructions patchCallInfo)
        {
            patchCallInfo = new PlcLanguages.BlockLogic.STL.STLCallInfo.PatchCallInfoForInstructions(CompileUnit);
            if (this.StatementArray != null)
            {
                var hasCallInfoInvalid = false;
                var hasOnlyIdentsWoutOffsets = false;
                foreach (BlockLogic.STL.Statement.AwlStatement statement in this.StatementArray)
                {
                    // We do not check constant and AWLStatistics for existance of an offset.

                    if (statement.Operation == PLInterface.AwlOperator.CALL)
                    {
                        // Patching comes before the checks below read statement.CallInfo, so they
                        // see the patched info.
                        patchCallInfo.PatchCallInfo(statement, ErrorLogger);
                        var callInfo = statement.CallInfo;

                        // workaround for 531372
                        if (callInfo == null)
                        {
                            // Each of these four call-info failures stops the scan of later
                            // statements at once.
                            hasCallInfoInvalid = true;
                            break;
                        }

                        if (callInfo.BlockInterfaceInfo == null)
                        {

                            hasCallInfoInvalid = true;
                            break;
                        }

                        if ((callInfo.Valid & PLInterface.TokenProperty.OK) != PLInterface.TokenProperty.OK)
                        {

                            hasCallInfoInvalid = true;
                            break;
                        }

                        if (!callInfo.BlockInterfaceInfo.IsValid())
                        {
                            hasCallInfoInvalid = true;
                            break;
                        }

                        if (statement.CallInfo != null)
                        {
                            if ((statement.Valid & PLInterface.TokenProperty.OK) != PLInterface.TokenProperty.OK)
                            {
                                return false;
                            }

                            var callInf = (STL.STLCallInfo.ICallInfoInternal)statement.CallInfo;
                            if ((callInf.Valid & PLInterface.TokenProperty.OK) != PLInterface.TokenProperty.OK)
                            {
                                return false;
                            }

                            if (callInf.GetParameterArray() != null)
                            {
                                foreach (STL.STLCallInfo.Parameter callParameter in callInf.GetParameterArray())
                                {
                                    // not looked up
                                    if ((callParameter.OperandProperty & PLInterface.TokenProperty.OK) == 0 &&
                                        (callParameter.OperandProperty & PLInterface.TokenProperty.Error) == 0)
                                    {
                                        return false;
                                    }

                                    if (callParameter.ActualTokens != null)
                                    {
                                        foreach (var actualToken in callParameter.ActualTokens)
                                        {
                                            if ((actualToken.TokenProp & PLInterface.TokenProperty.OK) == 0 &&
                                                (actualToken.TokenProp & PLInterface.TokenProperty.Error) == 0)
                                                return false;
                                        }
                                    }
                                }
                            }
                        }

                        // Workaround for PBT 511379 
                        if (!hasCallInfoInvalid)
                        {
                            // Every formal parameter of the callee needs a member with offsets;
                            // break leaves only this parameter loop, so the outer scan goes on
                            // with the flag set.
                            if (statement.CallInfo.BlockInterfaceInfo?.BlockParameterInfos != null)
                            {
                                foreach (var formPar in statement.CallInfo.BlockInterfaceInfo.BlockParameterInfos)
                                {
                                    IMember formalMember = formPar.GetMember();

                                    if (formalMember == null)
                                    {
                                        hasOnlyIdentsWoutOffsets = true;
                                        break;
                                    }

                                    if (!formalMember.MemberView.HasOffsets)
                                    {
                                        hasOnlyIdentsWoutOffsets = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (statement.Operands != null)
                    {
                        foreach (var op in statement.Operands)
                        {
                            // Only IGlobalAccess operands that have BaseAccessObjects must resolve
                            // to a member with offsets; other operands pass without a check.
                            if (op != null && op.Operand is IGlobalAccess)
                            {
                                var simatObj = (IGlobalAccess)op.Operand;
                                if (simatObj.BaseAccessObjects != null)
                                {
                                    IMember member = simatObj.GetMember();
                                    if (member == null)
                                    {
                                        // break ends only the operand loop; later statements are
                                        // still scanned and their CALLs still patched.
                                        hasOnlyIdentsWoutOffsets = true;
                                        break;
                                    }
                                    if (!member.MemberView.HasOffsets)
                                    {
                                        hasOnlyIdentsWoutOffsets = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (hasCallInfoInvalid)
                {
                    Lang.FLDiagram.DOL.NotifyFlag.NotifyTypeMessage.showMessageToUser(true, Lang.FLDiagram.DOL.NotifyFlag.NotifyTypeMessage.NotifyType, "Check BlockInterfaceInfo failed.");
                    return false;
                }
                else if (hasOnlyIdentsWoutOffsets)
                {
                    Lang.FLDiagram.DOL.NotifyFlag.NotifyTypeMessage.showMessageToUser(true, Lang.FLDiagram.DOL.NotifyFlag.NotifyTypeMessage.NotifyType, "Check IMemoryLayout of the BlockParameterInfo of the call parameters failed.");
                    return false;
                }
            }
            return true;
        }



        /// <summary>
        /// Builds an STL location content check for this compiler, its compile unit, parent, ident
        /// manager and reference ID, and runs CheckLocationDetails(true) on it.
        /// </summary>
        public void UpdateXRefLocations()
        {
            Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck.IFLDLocationContentCheckForCUC locCheck =
                new STL.STLXRef.STLLocationContentCheck(this, CompileUnit, CompileUnit.Parent, IdentManager, CompileUnit.RefID);
            locCheck.CheckLocationDetails(true);
        }
    }
}
