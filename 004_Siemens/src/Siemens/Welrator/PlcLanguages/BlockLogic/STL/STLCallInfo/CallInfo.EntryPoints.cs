using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Xml;
using Siemens.Automation.DomainModel;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.ParameterMatching;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.CallUpdate;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
    /// <summary>
    /// The entry points the statements call to fill and check a call's parameters: they hand on to the parameter,
    /// user-token and special-call handling of the other parts of this class.
    /// </summary>
    public partial class CallInfo
    {
        /// <summary>
        /// The symbol information of the call as it was written (its parameters' original accesses), where one is
        /// kept; the code generator's symbol information reads it.
        /// </summary>
        public Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.SymbolInformation.ISymbolFunctionInformation SymbolFunctionInformation { get; set; }

        /// <summary>
        /// Fills the parameters from a stored call info token: each inner element is one parameter assignment. A
        /// special call info (jumps) takes its parameters as ident references and checks them at once.
        /// </summary>
        public void SetParameters(TokenBase callInfoToken, IUIdProvider uidProvider, Parser parser)
        {
            UidProvider = uidProvider;
            Parser = parser;
            if (IsSpecialCallInfo)
            {
                if (!HandleSpecialCallInfo(callInfoToken))
                {
                    Valid = TokenProperty.Incorrect;
                }
                return;
            }
            TokenBase[] assignments = callInfoToken?.InnerElements;
            if (assignments == null)
            {
                return;
            }
            foreach (TokenBase assignment in assignments)
            {
                SetParameter(assignment);
            }
        }

        /// <summary>
        /// Fills the parameters from the tokens the user wrote after the call ("(formal := actual, ...)"); true
        /// when every token was taken up.
        /// </summary>
        public bool CreateFromUserTokens(TokenList userTokens, Parser parser)
        {
            Parser = parser;
            CheckUserTokens(userTokens);
            return userTokens.Count == 0;
        }

        /// <summary>
        /// Checks every parameter (1-based); a failed check marks the call as not checked, as the user-token
        /// check does.
        /// </summary>
        public bool CheckParameters()
        {
            if (Para == null)
            {
                return true;
            }
            bool allValid = true;
            for (int num = 1; num <= Para.Length; num++)
            {
                bool valid = IsSpecialCallInfo ? CheckParameterSpecialCallInfo(num) : CheckParameter(num);
                allValid &= valid;
            }
            if (!allValid)
            {
                Valid = TokenProperty.UNKNOWN;
            }
            return allValid;
        }

        /// <summary>
        /// The template values the instruction library gives for a call of the named code block, stored on the
        /// instruction's usage at this call (where the template dictionaries read them).
        /// </summary>
        public void SetTemplateParametersForCodeBlock(string codeBlockName)
        {
            if (m_GenericInterface == null || CompileUnit == null)
            {
                return;
            }
            TemplateValuesSTL.SetTemplateValueForCodeBlock(m_GenericInterface, codeBlockName, BlockClass.Unknown, 0, CompileUnit.RefID, UId);
        }

        /// <summary>
        /// Keeps the given tokens as the actual tokens of parameter num (1-based).
        /// </summary>
        public void SetActualTokens(int num, TokenBase[] tokens)
        {
            if (Para == null || num < 1 || num > Para.Length)
            {
                return;
            }
            Para[num - 1].ActualTokens = tokens == null ? null : new List<TokenBase>(tokens);
        }

        /// <summary>
        /// The whole call info as XML: the call element, its template parameters and its parameters, as the Xml
        /// setter reads them back.
        /// </summary>
        public void GetXml(XmlWriter writer)
        {
            WriteCallInfoStart(writer);
            WriteTemplateParameter(writer);
            GetXmlParas(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The parameters as ParaExpression elements (FPNum, the expression's token property unless unknown), each
        /// with its comments and its operand (OpdAccess, RefId and UId), the way ParseActualXml reads them; false
        /// when a parameter has no operand.
        /// </summary>
        public bool GetXmlParas(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (Para == null)
                return true;
            bool allOperands = true;
            for (int num = 1; num <= Para.Length; num++)
            {
                writer.WriteStartElement("ParaExpression");
                writer.WriteAttributeString("FPNum", num.ToString());
                if (Para[num - 1].ExpressionProperty != TokenProperty.UNKNOWN)
                {
                    writer.WriteAttributeString("TokenProperty", ((int)Para[num - 1].ExpressionProperty).ToString());
                }
                // Comments are numbered as ParseActualXml counts the tokens: from 1, the operand taking one number.
                m_CurrentTokenNumber = 1;
                m_NextCommentNumber = 1;
                WriteComments(writer, num, false);
                var operand = Para[num - 1].Operand;
                if (operand != null && operand.Operand != null)
                {
                    writer.WriteStartElement("OpdAccess");
                    writer.WriteAttributeString("RefId", operand.Operand.RefId.ToString());
                    writer.WriteAttributeString("UId", operand.UId.ToString());
                    writer.WriteEndElement();
                    m_CurrentTokenNumber++;
                }
                else
                {
                    allOperands = false;
                }
                WriteComments(writer, num, true);
                writer.WriteEndElement();
            }
            return allOperands;
        }

        /// <summary>
        /// The parameter list as the user writes it after the call, "(formal := actual, ...)", in the form the
        /// user-token check reads; parameters without an actual are left out.
        /// </summary>
        public void GetSyntacticalText(StringBuilder statementBuilder)
        {
            if (Para == null)
                return;
            var assignments = new List<string>();
            for (int num = 1; num <= Para.Length; num++)
            {
                string actual = GetActParaOperandString(num);
                if (!string.IsNullOrEmpty(actual))
                {
                    assignments.Add(GetFormalParaSymbol(num) + " := " + actual);
                }
            }
            if (assignments.Count > 0)
            {
                statementBuilder.Append("(").Append(string.Join(", ", assignments)).Append(")");
            }
        }

        /// <summary>
        /// Moves the call to another version of its instruction: each actual parameter goes to the parameter of the
        /// same name of the new version, then the library carries over the values it maps from the old version.
        /// When used parameters are to be kept and the library would change them, the call stays as it was and
        /// the result is false; else the parameters the new version lacks are removed.
        /// </summary>
        public bool AdaptInstructionVersion(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction instruction, bool keepUsedParameters)
        {
            var oldInstruction = m_GenericInterface;
            var oldExpanded = m_LibraryParameterExpanded;
            Parameter[] oldPara = m_Para;
            m_GenericInterface = instruction;
            UpdateLibraryParameterExpanded();
            var dropped = new List<Parameter>();
            if (oldPara != null && oldExpanded != null && m_LibraryParameterExpanded != null)
            {
                m_Para = MoveParameters(oldPara, m_LibraryParameterExpanded.Length,
                    k => k < oldExpanded.Length ? Array.FindIndex(m_LibraryParameterExpanded, p => p.Name == oldExpanded[k].Name) : -1, dropped);
            }
            LibSpecificCallUpdate(oldInstruction, keepUsedParameters, out bool success);
            if (!success)
            {
                m_GenericInterface = oldInstruction;
                m_LibraryParameterExpanded = oldExpanded;
                m_Para = oldPara;
                return false;
            }
            foreach (Parameter parameter in dropped)
            {
                DeleteParameter(parameter);
            }
            return true;
        }

        /// <summary>
        /// The actual parameters moved to a list of newCount parameters: old parameter k (0-based) goes to the
        /// index newIndexOf gives it; those it gives none (-1) are added to dropped.
        /// </summary>
        private static Parameter[] MoveParameters(Parameter[] oldPara, int newCount, Func<int, int> newIndexOf, List<Parameter> dropped)
        {
            var para = new Parameter[newCount];
            for (int i = 0; i < para.Length; i++)
            {
                // New slots start as the ParaNum setter starts them.
                para[i].ExpressionProperty = para[i].OperandProperty = TokenProperty.VALID;
                para[i].Num = i + 1;
            }
            for (int k = 0; k < oldPara.Length; k++)
            {
                int index = newIndexOf(k);
                if (index >= 0 && index < para.Length)
                {
                    para[index] = oldPara[k];
                    para[index].Num = index + 1;
                }
                else
                {
                    dropped.Add(oldPara[k]);
                }
            }
            return para;
        }

        /// <summary>
        /// Adapts a block call, given as its stored CallInfo element, to the changed interface of the called block,
        /// as the FLD call update does for a call box. Only when the interface ident asks for an update: the call
        /// gets the callee's current interface at its location, each actual parameter moves to the parameter it
        /// matches there (by name, section or path; the statement names its parameters, so a new position needs
        /// nothing), access kinds follow changed directions and new parameters take their predefined values.
        /// An actual of a removed parameter goes only with keepOldAndForce or deleteActualParameterOnAdaption, and
        /// one that no longer fits its parameter's type stays only with keepOldAndForce; else the call stays as it
        /// was. True when the call now uses the new interface (Xml then gives the adapted call).
        /// </summary>
        public bool UpdateCallInfo(string xml, IUIdProvider uidProvider, bool keepOldAndForce, bool deleteActualParameterOnAdaption, Mnemonic mnemonic)
        {
            UidProvider = uidProvider;
            if (Parser == null && CompileUnit?.Parent != null)
            {
                // Comments of the parameters are read, and predefined values parsed, in the given mnemonic.
                Parser = (CompileUnit.Parent.GetLanguageService(typeof(ISTXCompileSyntaxCheck)) as ISyntaxCheckParserSupplier)?.GetParser(CompileUnit, mnemonic) as Parser;
            }
            // The Xml setter fills the parameters by their number, so the list first takes the stored ones.
            var stored = new SecureXmlDocument();
            stored.LoadXml(xml);
            int storedCount = 0;
            foreach (XmlNode paraExpression in stored.DocumentElement.SelectNodes("ParaExpression"))
            {
                storedCount = Math.Max(storedCount, int.Parse(paraExpression.Attributes["FPNum"].Value));
            }
            ParaNum = storedCount;
            Xml = xml;

            var oldBlockInterface = BlockInterfaceInfo as IBlockInterfaceInfoInternal;
            if (oldBlockInterface == null || !IdentRequiresCallUpdate.BlockInterfaceInfoIdentNeedsUpdate(oldBlockInterface))
            {
                return false;
            }
            // A callee that is gone or stale (no link, wrong symbol) leaves the call as it is.
            var typeOperand = IdentManager.Get(oldBlockInterface.TypeOperandRefId) as ITypeOperand;
            if (typeOperand == null || (long)typeOperand.IdentState == (long)IdentStates.NotExists
                || ((long)typeOperand.IdentState & (long)IdentStates.FOLLOW_ERROR) != 0)
            {
                return false;
            }

            CrossRefLocation location = IdentInfo.GetXRefLocationFromIdent(oldBlockInterface, CompileUnit.RefID, UId) ?? GetXRefLocation(UId, CompileUnit.RefID);
            var newBlockInterface = IdentManager.IdentFactory.CreateBlockInterfaceInfo(location, oldBlockInterface.TypeOperandRefId) as IBlockInterfaceInfoInternal;
            if (newBlockInterface == null || newBlockInterface.RefId == oldBlockInterface.RefId)
            {
                return false;
            }
            // A new interface that is invalid, of another block type or still in work is not taken.
            if (!newBlockInterface.IsValid() || BlockInterface_ParameterChanged(oldBlockInterface, newBlockInterface))
            {
                newBlockInterface.DeleteLocation(location.NetId, location.UId);
                return false;
            }

            IList<NewParaNumRelation> relations = GetOldParameterNumToNewParameterNumList(oldBlockInterface, newBlockInterface);
            Parameter[] oldPara = m_Para ?? new Parameter[0];
            var dropped = new List<Parameter>();
            Parameter[] para = MoveParameters(oldPara, newBlockInterface.BlockParameterInfos?.Count ?? 0,
                k => k < relations.Count ? relations[k].NewParaIndex : -1, dropped);
            bool refused = !keepOldAndForce && !deleteActualParameterOnAdaption
                && dropped.Any(parameter => parameter.Operand != null && parameter.Operand.Operand != null);

            SaveParameterXRefs();
            BlockInterfaceInfo = newBlockInterface;
            m_Para = para;
            if (ParameterCheck == null)
            {
                ParameterCheck = new AWLCheck();
            }
            for (int num = 1; num <= para.Length && !refused && !keepOldAndForce; num++)
            {
                refused = para[num - 1].Operand != null && para[num - 1].Operand.Operand != null && CheckParameterType(num, out var errors) != 0;
            }
            if (refused)
            {
                BlockInterfaceInfo = oldBlockInterface;
                m_Para = oldPara;
                RestoreParameterXRefs();
                newBlockInterface.DeleteLocation(location.NetId, location.UId);
                return false;
            }

            foreach (Parameter parameter in dropped)
            {
                DeleteParameter(parameter);
            }
            oldBlockInterface.DeleteLocation(location.NetId, location.UId);
            HandleAccessKind();
            HandlePredefinedAssignment(mnemonic);
            ClearParameterTempXRefs();
            return true;
        }
    }
}
