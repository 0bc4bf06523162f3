using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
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
                var para = new Parameter[m_LibraryParameterExpanded.Length];
                for (int i = 0; i < para.Length; i++)
                {
                    // New slots start as the ParaNum setter starts them.
                    para[i].ExpressionProperty = para[i].OperandProperty = TokenProperty.VALID;
                    para[i].Num = i + 1;
                }
                for (int k = 0; k < oldExpanded.Length && k < oldPara.Length; k++)
                {
                    int index = Array.FindIndex(m_LibraryParameterExpanded, p => p.Name == oldExpanded[k].Name);
                    if (index >= 0)
                        para[index] = oldPara[k];
                    else
                        dropped.Add(oldPara[k]);
                }
                m_Para = para;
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
    }
}
