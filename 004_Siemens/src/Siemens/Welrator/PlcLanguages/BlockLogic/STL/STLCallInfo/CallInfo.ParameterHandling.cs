/*
 * Resolves and records the actual parameters of an STL block or instruction call, and writes the
 * call's template parameters and CallInfo header as XML. A call's target comes from
 * CreateMultiInstruction (multi-instance operands) or GenericInterface, and
 * CreateBlockInterfaceFromInstruction turns the generic instruction plus the chosen template
 * values into a block interface. SetParameter then parses each parameter assignment's tokens into
 * Para, an array indexed 0-based while parameter numbers are 1-based. HandlePredefinedAssignment,
 * HandleMandatory, HandleAccessKind and CheckParameterType complete and check those entries
 * afterwards. The XRef save, restore and clear helpers keep each operand's cross-reference
 * location stable across deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Error;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.PLInterface;
using IInstruction = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction;
using IOperand = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using TemplateTypeKind = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
    public partial class CallInfo : ICallInfo, ICallInfoInternal, ICallInfoRegenerate, ICallInfoUpload
    {
        #region create instruction (coming from ocat file)

        /// <summary>
        /// Builds an instruction for a multi-instance call from the first operand, so op must hold
        /// at least one entry. Only timer or counter operands and operands of structure or UDT type
        /// qualify, and null means the operand does not name an instruction.
        /// </summary>
        private IInstruction CreateMultiInstruction(IReference[] op, int uId)
        {
            var simaticOperand = op[0].Operand as ISimaticStorageExtended;
            if (simaticOperand == null)
                return null;
            var isTimerOrCounter = IsTimerOrCounter(simaticOperand);
            if (!isTimerOrCounter && simaticOperand.Type.TypeClass != TypeClass.Structure &&
                simaticOperand.Type.TypeClass != TypeClass.UDT)
                return null; 
            // Operands whose type Rid has this value in its top byte yield no instruction.
            if ((byte) (simaticOperand.Type.Rid >> 24) == 147)
                return null; 
            var refLocation = GetXRefLocation(uId, CompileUnit.RefID);
            // The current generic interface gets the call's XRef location before any name
            // comparison, so a match returns it already updated.
            GenericInterface?.UpdateLocation(refLocation);
            var name = simaticOperand.Type.Name.ToUpperInvariant();
            // For timers and counters, only the part before the first underscore is compared, so a
            // type name "AB_CD" is matched as "AB".
            var indexOf = name.IndexOf('_');
            if (isTimerOrCounter && indexOf != -1)
            {
                name = name.Substring(0, indexOf);
            }
            if (GenericInterface != null && name == GenericInterface.Name.ToUpperInvariant())
                return GenericInterface;
            // A new ident is only looked up for Static or InOut operands, and it is created with
            // fixed access in DB scope.
            if (simaticOperand.Section == Section.Static || simaticOperand.Section == Section.InOut)
            {
                var ident = this.IdentManager.IdentFactory.CreateIdent(refLocation, name,
                    OperandScope.DB, AccessModifier.Fixed);
                if (ident is IInstruction)
                    return ident as IInstruction;
                // An ident that is not an instruction loses the location that CreateIdent
                // registered for it, so no stray cross-reference stays behind.
                ident?.DeleteLocation(refLocation.NetId, refLocation.UId);
            }
            return null;

        }

        #endregion create instruction (coming from ocat file)

        #region create block interface info from instruction

        /// <summary>
        /// Requires GenericInterface to be set. Pin names and values are gathered in parallel
        /// lists, so index k of a name list pairs with index k of its value list, and template
        /// parameters with no chosen value are left out.
        /// </summary>
        private IBlockInterfaceInfo CreateBlockInterfaceFromInstruction()
        {
            List<string> templTypePinNames = new List<string>();
            List<ISplSwType> templTypeValues = new List<ISplSwType>();
            IList<string> templOperPinNames = new List<string>();
            IList<string> templOperValues = new List<string>();
            foreach (var tpInfo in GenericInterface.TemplateParameterInfo)
            {
                switch (tpInfo.Type)
                {
                    case TemplateTypeKind.Type:
                    {
                        // A type template pin without an entry in TemplateType is skipped, so
                        // neither list grows and the pairs stay aligned.
                        if (!TemplateType.TryGetValue(tpInfo.Name, out var type))
                        {
                            continue;
                        }

                        templTypePinNames.Add(tpInfo.Name);
                        var globalType = TemplateType[tpInfo.Name];
                        // A stored type whose class is still Unknown is resolved again through the
                        // generic interface by its name.
                        if (globalType.TypeClass == TypeClass.Unknown)
                        {
                            globalType = GenericInterface.GetSoftwareType(type.Name);
                        }

                        templTypeValues.Add(globalType);
                        break;
                    }
                    case TemplateTypeKind.Operation:
                    {
                        if (TemplateOperation.TryGetValue(tpInfo.Name, out var oper))
                        {
                            templOperPinNames.Add(tpInfo.Name);
                            templOperValues.Add(oper);
                        }

                        break;
                    }
                }
            }

            // When no template compiler is set, the default compiler name is passed.
            return this.IdentManager.IdentFactory.CreateBlockInterfaceInfo(GenericInterface, templTypePinNames,
                templTypeValues, templOperPinNames, templOperValues, this.TemplateCompiler ?? "Siemens.Simatic.IECPL");
        }

        #endregion create block interface info from instruction

        #region check/save indexes safely

        /// <summary>
        /// Guards every 1-based access to BlockInterfaceInfo.BlockParameterInfos and returns false
        /// when the interface or its list is missing. With 2 entries, paraNum 2 passes and paraNum
        /// 3 fails.
        /// </summary>
        private bool IsBlockParameterInfo(int paraNum)
        {
            // paraNum is 1-based, so paraNum=3 needs at least 3 entries.
            return BlockInterfaceInfo != null && BlockInterfaceInfo.BlockParameterInfos != null && BlockInterfaceInfo.BlockParameterInfos.Count > paraNum - 1;
        }

        /// <summary>
        /// Library parameters only count while a generic interface is present, even if
        /// LibraryParameterExpanded is filled.
        /// </summary>
        private bool IsLibraryParameterExpanded(int paraNum)
        {
            // paraNum is 1-based, as in IsBlockParameterInfo.
            return GenericInterface != null && LibraryParameterExpanded != null &&
                   LibraryParameterExpanded.Length > paraNum - 1;
        }

        #endregion check/save indexes safely

        #region static utility methods

        /// <summary>
        /// Returns true only for timer, counter or array-range type classes whose type name
        /// differs, ignoring case, from the class name. A type of class T named "T" gives false,
        /// while the same class under any other name gives true. A null operand gives false.
        /// </summary>
        public static bool IsTimerOrCounter(IOperand i)
        {
            if (i == null)
            {
                return false;
            }

            var type = i.Type.TypeClass;
            switch (type)
            {
                case TypeClass.Z:
                case TypeClass.T:
                case TypeClass.ARRAY_RANGE_IN_USE:
                case TypeClass.ARRAY_RANGE_FREE_1:
                case TypeClass.ARRAY_RANGE_FREE_2:
                case TypeClass.ARRAY_RANGE_FREE_3:
                case TypeClass.ARRAY_RANGE_FREE_4:
                case TypeClass.ARRAY_RANGE_FREE_5:
                case TypeClass.ARRAY_RANGE_FREE_6:
                {
                    if (i.Type.TypeClass.ToString().ToUpperInvariant() != i.Type.Name.ToUpperInvariant())
                        return true;
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Saves the XRef-Information of the actual parameter operands in order to restore if deleted.
        /// </summary>
        private void SaveParameterXRefs()
        {
            if (Para == null)
                return;

            // For each parameter, only the first location in the current compile unit with the
            // operand's own UId is kept, and operands without a resolved ident are skipped.
            for (var i = 0; i < Para.Length; i++)
            {
                if (Para[i].Operand == null || Para[i].Operand.Operand == null)
                    continue;
                foreach (var xref in Para[i].Operand.Operand.Locations)
                {
                    if (xref.UId != Para[i].Operand.UId || xref.NetId != CompileUnit.RefID)
                        continue;
                    Para[i].Operand.TempXRefLocation = xref;
                    break;
                }
            }
        }

        /// <summary>
        /// For each actual parameter with a temporary XRef and a matching XRef of its own,
        /// the temporary XRef is written back if it differs, and then cleared.
        /// </summary>
        private void RestoreParameterXRefs()
        {
            // Pairs with SaveParameterXRefs. Parameters that were not saved keep their current
            // locations untouched.
            if (Para == null)
                return;

            for (var i = 0; i < Para.Length; i++)
            {
                var para = Para[i].Operand;
                if (para == null)
                {
                    continue;
                }

                if (!para.TempXRefLocation.HasValue)
                {
                    continue;
                }

                // Only the first location in this compile unit with the operand's UId is compared.
                // If none exists, the saved value stays set until ClearParameterTempXRefs runs.
                var refs = para.Operand.Locations.Where(xRef =>
                    xRef.NetId == CompileUnit.RefID && xRef.UId == para.UId);
                foreach (var xRef in refs)
                {
                    if (!para.TempXRefLocation.Equals(xRef))
                    {
                        para.Operand.UpdateLocation(para.TempXRefLocation.Value);
                    }

                    para.TempXRefLocation = null;
                    break;
                }
            }
        }

        /// <summary>
        /// Clear all the parameter references that have a temporary XRef.
        /// </summary>
        private void ClearParameterTempXRefs()
        {
            if (Para == null)
                return;

            // Drops saved locations without writing them back, for parameters that have an
            // operand.
            foreach (var para in Para)
            {
                if (para.Operand != null)
                    para.Operand.TempXRefLocation = null;
            }
        }

        #endregion static utility methods

        #region comments

        /// <summary>
        /// Stores a comment token for the 1-based parameter paraNum at the current token position.
        /// Plain tokens are copied into a new CommentItem, while existing comment items are reused
        /// with their position moved to m_CurrentTokenNumber.
        /// </summary>
        protected void SaveComment(TokenBase item, int paraNum)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            ICommentItem commentItem = null; 
            if (!(item is ICommentItem))
                commentItem = new CommentItem(0, item.Value, m_CurrentTokenNumber, item.NumBLs, item.NumCRs, item.Type, item.UId);
            else
            {
                commentItem = item as ICommentItem;
                commentItem.CommentPosition = m_CurrentTokenNumber;
            }
            SetActParaComment(paraNum, commentItem);
        }

        /// <summary>
        /// Writes the stored comments of the 1-based parameter paraNum whose keys run from
        /// m_NextCommentNumber up to the current token number. With writeToEnd, it also writes
        /// every remaining key up to the highest one, and then the comments that follow the
        /// parameter.
        /// </summary>
        protected void WriteComments(XmlWriter writer, int paraNum, bool writeToEnd)
        {
            Dictionary<int, ICommentItem> paraComment = Para[paraNum - 1].Comment;
            if (paraComment == null)
                return;
            // m_NextCommentNumber is advanced as keys are consumed, so the next call resumes where
            // this one stopped rather than writing comments twice.
            int commentNumber = m_NextCommentNumber;
            int currentTokenNumber = m_CurrentTokenNumber;
            int highestCommentNumber = 0;
            if (writeToEnd)
                foreach (int key in paraComment.Keys)
                    if (highestCommentNumber < key)
                        highestCommentNumber = key;

            // GetComment raises m_CurrentTokenNumber for each key found, so the bound grows while
            // comments are consecutive. Starting at 3 with the bound at 3 and keys 3 and 4
            // present, key 3 raises the bound to 4 and key 4 is written as well.
            while ((commentNumber <= m_CurrentTokenNumber) || (writeToEnd && (commentNumber <= highestCommentNumber)))
            {
                var comment = GetComment(paraComment, commentNumber);
                // Only comments placed before tokens are written in this loop, and trailing
                // comments are left for the pass below.
                if ((comment != null) && (comment.Type == TokenType.Comment))
                {
                    comment.GetXml(writer);
                }
                m_NextCommentNumber = ++commentNumber;
            }

            if (!writeToEnd)
                return;

            // This pass visits every key again, but only CommentFollowing items are written here.
            foreach (var i in paraComment.Keys)
            {
                var comment = GetComment(paraComment, i);
                if ((comment != null) && (comment.Type == TokenType.CommentFollowing))
                {
                    comment.GetXml(writer);
                }
            }
        }

        /// <summary>
        /// Returns the comment at the given position, if any, and increments m_CurrentTokenNumber for it.
        /// </summary>
        private CommentItem GetComment(Dictionary<int, ICommentItem> paraComment, int pos)
        {
            // A missing key leaves the token counter unchanged. A found entry always advances it,
            // even when the stored item is not a CommentItem and null is returned.
            if ((paraComment == null) || !paraComment.ContainsKey(pos))
                return null;
            m_CurrentTokenNumber++;
            return paraComment[pos] as CommentItem;
        }

        #endregion

        #region write xml

        /// <summary>
        /// Writes nothing when there is no generic interface. Template values are only written when
        /// the generic interface has a negative RefId, while the private compiler element is
        /// written whenever a non-default compiler is set.
        /// </summary>
        protected void WriteTemplateParameter(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            if (m_GenericInterface == null)
                return;

            if (m_GenericInterface.RefId < 0)
            {
                // cnt counts the type parameters written so far that have a known position.
                int cnt = 0;
                for (int i = 0; i < m_GenericInterface.TemplateParameterInfo.Length; i++)
                {
                    var tp = m_GenericInterface.TemplateParameterInfo[i];
                    switch (tp.Type)
                    {
                        case TemplateTypeKind.Type:
                            {
                                // Parameters without a chosen value are skipped, and this continue
                                // moves on to the next template parameter.
                                if (!TemplateType.ContainsKey(tp.Name))
                                    continue;

                                // The linking word goes between the first and second positioned
                                // type parameters. With two positioned types, the first is
                                // written, cnt becomes 1, and the linking token comes just before
                                // the second.
                                if (tp.Pos != TemplatePos.Unknown && cnt == 1)
                                    WriteLinkingWord(writer);

                                writer.WriteStartElement("TemplateParameter");
                                writer.WriteAttributeString(m_XmlType, m_XmlType);
                                writer.WriteAttributeString(m_XmlName, tp.Name);
                                writer.WriteAttributeString("Value", TemplateType[tp.Name].Name);
                                writer.WriteEndElement();

                                if (tp.Pos != TemplatePos.Unknown)
                                    cnt++;
                                break;
                            }
                        // Cardinality values are written as their string form, and parameters
                        // without one are skipped like types.
                        case TemplateTypeKind.Number:
                            {
                                if (!TemplateCardinality.ContainsKey(tp.Name))
                                    continue;

                                writer.WriteStartElement("TemplateParameter");
                                writer.WriteAttributeString(m_XmlType, "Cardinality");
                                writer.WriteAttributeString(m_XmlName, tp.Name);
                                writer.WriteAttributeString("Value", TemplateCardinality[tp.Name].ToString());
                                writer.WriteEndElement();
                                break;
                            }
                        case TemplateTypeKind.Operation:
                            {
                                if (!TemplateOperation.ContainsKey(tp.Name))
                                    continue;

                                writer.WriteStartElement("TemplateParameter");
                                writer.WriteAttributeString(m_XmlType, "Operation");
                                writer.WriteAttributeString(m_XmlName, tp.Name);
                                writer.WriteAttributeString("Value", TemplateOperation[tp.Name]);
                                writer.WriteEndElement();
                                break;
                            }
                    }
                }
            }

            var compiler = this.TemplateCompiler;
            // The default compiler name is implied, so only another, non-empty compiler gets its
            // own element.
            if (string.IsNullOrEmpty(compiler) == false && compiler != "Siemens.Simatic.IECPL")
            {
                writer.WriteStartElement("TemplateParameter");
                writer.WriteAttributeString(m_XmlType, "PRIVATE_COMPILER");
                writer.WriteAttributeString(m_XmlName, "compiler_type");
                writer.WriteAttributeString("Value", compiler);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Emits a LinkingWord token. Its display text is "TO" without a generic interface and the
        /// library's fill word otherwise, which requires the generic interface to implement
        /// IInstructionInternal.
        /// </summary>
        private void WriteLinkingWord(XmlWriter writer)
        {
            string linkingWord = "TO";

            if (m_GenericInterface != null)
                linkingWord = ((IInstructionInternal)m_GenericInterface).LibraryElementServices.GetFillWord();

            writer.WriteStartElement("Token");
            writer.WriteAttributeString(m_XmlType, "LinkingWord");
            writer.WriteAttributeString("DispName", linkingWord);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Opens a CallInfo element and writes its attributes but never closes it, so the caller
        /// must write the end element after the parameters.
        /// </summary>
        protected void WriteCallInfoStart(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("CallInfo");

            if (m_BlockInterfaceInfo != null && m_GenericInterface != null)
            {
                // Negative RefIds mark temporary references, and they are deleted repeatedly until
                // the ident manager no longer returns them, so no copy of them is left after
                // writing.
                if (m_BlockInterfaceInfo.TypeOperandRefId < 0)
                {
                    while (this.IdentManager.Get(m_BlockInterfaceInfo.TypeOperandRefId) != null)
                    {
                        this.IdentManager.DeleteReference(m_BlockInterfaceInfo.TypeOperandRefId);
                    }
                }

                if (m_BlockInterfaceInfo.RefId < 0)
                {
                    while (this.IdentManager.Get(m_BlockInterfaceInfo.RefId) != null)
                    {
                        this.IdentManager.DeleteReference(m_BlockInterfaceInfo.RefId);
                    }
                }
            }

            string name = "";
            // A generic interface with a negative RefId is written by display name with RefId
            // falling back to the block interface. With RefId -5, DispName holds its display text
            // and RefId takes BlockInterfaceInfo.RefId, or 0 if there is none.
            int refId = m_GenericInterface != null ? m_GenericInterface.RefId : 0;

            if (refId < 0)
            {
                name = m_GenericInterface.Display();
                refId = 0;
            }

            if (refId == 0)
                refId = m_BlockInterfaceInfo != null ? m_BlockInterfaceInfo.RefId : 0;

            writer.WriteAttributeString("RefId", refId.ToString());

            if (!string.IsNullOrEmpty(name))
            {
                writer.WriteAttributeString("DispName", name);
            }

            writer.WriteAttributeString("UId", UId.ToString());
            // The token property is only written when the call is not valid, as its integer value.
            if (m_CallTokenProperty != TokenProperty.Valid)
            {
                writer.WriteAttributeString("TokenProperty", ((int)m_CallTokenProperty).ToString());
            }
        }

        #endregion write xml

        #region save temporal parameter infos
        /// <summary>
        /// Handles one parameter assignment whose RefNumber is the 1-based parameter number. Its
        /// inner tokens end up parsed into the matching Para entry and are always appended to that
        /// entry's ActualTokens, comments included.
        /// </summary>
        private void SetParameter(TokenBase paraAssignment)
        {
            int refNumber = paraAssignment.RefNumber;
            SetFormalUId(refNumber, paraAssignment.UId);
            var tokenList = paraAssignment.InnerElements;
            if ((tokenList == null) || (tokenList.Length == 0))
                return;
            var innerTokens = new TokenList(tokenList);
            // For a parameter number that neither the block interface nor the library parameters
            // know, resolved references among the tokens lose their locations, unless only errors
            // are logged, and nothing is stored.
            if (!IsBlockParameterInfo(refNumber) && !IsLibraryParameterExpanded(refNumber))
            {
                while (!innerTokens.EOF)
                {
                    if ((innerTokens.Current.TokenNodeType == XmlTokenNodeType.Invalid) && !this.LogOnlyError)
                    {
                        DeleteParameter(innerTokens.Current.RefNumber, innerTokens.Current.UId);
                    }
                    innerTokens.Next();
                }
                return;
            }
            // From here on, refNumber is the 0-based index into Para.
            refNumber--;
            this.Para[refNumber].OperandProperty = TokenProperty.Valid;
            bool error = false;
            // Once a nested parse reports an error, the remaining non-comment tokens are ignored,
            // while comments are still collected.
            while (!innerTokens.EOF)
            {
                if (innerTokens.Current.IsComment() == true)
                {
                    AddComment(innerTokens, refNumber + 1);
                }
                else if (!error)
                {
                    // Tokens of node type Invalid already carry a resolved reference. The first
                    // one becomes the operand, and any later one is turned into a plain token with
                    // an error.
                    if (innerTokens.Current.TokenNodeType == XmlTokenNodeType.Invalid)
                    {
                        if (this.Para[refNumber].Operand == null)
                            this.Para[refNumber].Operand = new AwlReference(innerTokens.Current.UId, this.IdentManager.Get(innerTokens.Current.RefNumber));
                        else
                            this.ChangeCallTokenToUserToken(innerTokens.Current);
                    }
                    else
                    {
                        // Only the first unresolved token starts operand parsing, and every later
                        // token is reported as not allowed here and marks the parameter Incorrect.
                        if ((this.Para[refNumber].Operand == null) && (this.Para[refNumber].OperandProperty == TokenProperty.Valid))
                        {
                            SetParameter(refNumber, innerTokens, out error);
                        }
                        else
                        {
                            // A token without a UId gets one before logging, so the error can be
                            // tied to it.
                            if ((innerTokens.Current.UId == 0) && (UidProvider != null))
                                innerTokens.Current.UId = UidProvider.GetUId();
                            LogError(innerTokens.Current.UId, BlockLogicError.InstructionNotAllowedHere, innerTokens.Current.Value);
                            this.Para[refNumber].OperandProperty = TokenProperty.Incorrect;
                        }
                    }
                }
                innerTokens.Next();
            }
            // The list is read again from the start, because the nested parse may have removed
            // tokens and changed node types.
            innerTokens.Reset();
            while (!innerTokens.EOF)
            {
                this.Para[refNumber].ActualTokens.Add(innerTokens.Current);
                innerTokens.Next();
            }
        }

        /// <summary>
        /// Demotes a resolved reference token to plain text holding its identifier string, logs it
        /// as not allowed here, and removes its location in this compile unit from the ident
        /// manager.
        /// </summary>
        private void ChangeCallTokenToUserToken(TokenBase token)
        {
            token.Value = GetLexicalIdentString(this.IdentManager.Get(token.RefNumber));
            LogError(token.UId, BlockLogicError.InstructionNotAllowedHere, token.Value);
            token.TokenNodeType = XmlTokenNodeType.Unknown;
            CrossRefLocation refLocation = new CrossRefLocation();
            refLocation.NetId = CompileUnit.RefID;
            refLocation.UId = token.UId;
            this.IdentManager.DeleteLocation(refLocation, token.RefNumber);
        }

        /// <summary>
        /// Parses the operand of the 0-based parameter paraIndex from the token list. It does
        /// nothing if Para is missing, too short or already holds an operand. errorLogged reports
        /// whether an error was logged.
        /// </summary>
        private void SetParameter(int paraIndex, TokenList tokenList, out bool errorLogged)
        {
            errorLogged = false;
            if (Para == null || Para.Length <= paraIndex || Para[paraIndex].Operand != null)
                return;
            Para[paraIndex].OperandProperty = TokenProperty.Valid;
            var oGen = new OperandGenerator(this.Parser, ErrorObject, this.IdentManager, UidProvider, CompileUnit.RefID, Para[paraIndex].FormalUId);
            AwlOperator tmpOpr = AwlOperator.Unknown;
            // The formal parameter lookups are 1-based, while paraIndex is 0-based.
            oGen.ExpectedType = GetFormalSWType(paraIndex + 1).TypeClass;
            oGen.AssignedToSection = GetFormalSection(paraIndex + 1);
            TokenBase tmpToken = null;
            oGen.LogOnlyError = LogOnlyError;
            int paramCnt;
            Para[paraIndex].Operand = oGen.GetOperand(ref tmpOpr, tokenList, out tmpToken, out paramCnt, out errorLogged, AwlAccess.UNDEF);
            // A negative paramCnt or an operand without an ident counts as a failed call and marks
            // the parameter IncorrectCall.
            if ((paramCnt >= 0) && (Para[paraIndex].Operand != null) && (Para[paraIndex].Operand.Operand != null))
            {
                // Removes paramCnt minus CurrentIndex tokens at the current position, stopping
                // early if the list empties. The current token is then marked Invalid, like a
                // resolved reference.
                for (int i = paramCnt - tokenList.CurrentIndex; (i > 0) && (tokenList.Count > 0); i--)
                {
                    tokenList.RemoveCurrent();
                }
                tokenList.Current.TokenNodeType = XmlTokenNodeType.Invalid;
                // For an operand that is not valid, every later non-comment token is logged as not
                // allowed here, and the call's Valid is set to Incorrect.
                if (Para[paraIndex].Operand.Operand.IsValid() == false)
                {
                    for (int i = tokenList.CurrentIndex + 1; i < tokenList.Count; ++i)
                    {
                        if (tokenList[i].IsComment())
                            AddComment(tokenList, paraIndex + 1);
                        else
                        {
                            if ((tokenList[i].UId == 0) && (UidProvider != null))
                                tokenList[i].UId = UidProvider.GetUId();
                            LogError(tokenList[i].UId, BlockLogicError.InstructionNotAllowedHere, tokenList[i].Value);
                            Para[paraIndex].OperandProperty = TokenProperty.Incorrect;
                            this.Valid = Para[paraIndex].OperandProperty;
                            errorLogged = true;
                        }
                    }
                    return;
                }
            }
            else
            {
                Para[paraIndex].OperandProperty = TokenProperty.IncorrectCall;
            }
        }
        #endregion save Temporal parameter infos

        #region inital predefined assignment

        /// <summary>
        /// Fills parameters that still have no operand from the predefined assignment of their
        /// interface member. The text is tokenized with the given mnemonic set and parsed like a
        /// user assignment. It does nothing in log-only mode, without a parser or without block
        /// parameter infos.
        /// </summary>
        public void HandlePredefinedAssignment(Mnemonic mnemonic)
        {
            if (LogOnlyError || this.Parser == null || BlockInterfaceInfo == null || BlockInterfaceInfo.BlockParameterInfos == null)
                return;

            for (int i = 0; i < BlockInterfaceInfo.BlockParameterInfos.Count; i++)
            {
                // Indexing m_Para with the block interface's count assumes m_Para has at least
                // that many entries.
                if (this.m_Para[i].Operand == null || this.m_Para[i].Operand.Operand == null)
                {
                    IBlockParameterInfo blockParameter = BlockInterfaceInfo.BlockParameterInfos[i];
                    Public.BlockInterface.IMember member = blockParameter.GetMember();
                    if (member != null)
                    {
                        string predefinedAssignment = member.GetPredefinedAssignment();
                        if (predefinedAssignment != null)
                        {
                            string[] tokens;
                            TokenType[] tokenTypes;
                            ParserUtilities.StringToTokenArray(mnemonic, predefinedAssignment, out tokens, out tokenTypes);
                            if (tokens != null && tokens.Length > 0)
                            {
                                TokenList opTokens = new TokenList();
                                for (int j = 0; j < tokens.Length; j++)
                                {
                                    TokenBase newToken = new TokenBase();
                                    // New tokens are marked Unknown so SetParameter parses them
                                    // instead of treating them as resolved references.
                                    newToken.TokenNodeType = XmlTokenNodeType.Unknown;
                                    newToken.Value = tokens[j];
                                    newToken.Type = tokenTypes[j];
                                    opTokens.AddToken(newToken);
                                }

                                // Errors from a predefined assignment are not propagated to the
                                // caller.
                                bool dummy = false;
                                this.SetParameter(i, opTokens, out dummy);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region initial mandatory check
        /// <summary>
        /// Handles an unassigned 1-based parameter that is required. A required library parameter
        /// always counts, while a required block parameter only counts on Plus PLCs. It returns
        /// false only when the MandatoryWithInstruction error was logged.
        /// </summary>
        private bool HandleMandatory(int paraNum)
        {
            bool isPLCPlus = ((ITargetInfoProvider)CompileUnit.Parent).PLC.IsPlusPLC;
            if ((IsLibraryParameterExpanded(paraNum) && LibraryParameterExpanded[paraNum - 1].IsRequired) ||
                (isPLCPlus && IsBlockParameterInfo(paraNum) && m_BlockInterfaceInfo.BlockParameterInfos[paraNum - 1].IsRequired))
            {
                SetFormalUId(paraNum);
                this.m_Para[paraNum - 1].ExpressionProperty = TokenProperty.MissingMandatory;
                // On Plus PLCs, or for instructions that need no instance, a missing mandatory
                // parameter is a hard error. Otherwise it is logged as not assigned and processing
                // continues.
                if (isPLCPlus || (GenericInterface != null && !GenericInterface.NeedsInstance()))
                {
                    LogError(this.m_Para[paraNum - 1].FormalUId, BlockLogicError.MandatoryWithInstruction);
                    return false;
                }
                LogError(this.m_Para[paraNum - 1].FormalUId, BlockLogicError.ParameterNotAssigned, GetFormalParaSymbol(paraNum));
                return true;
            }
            return true;
        }
        #endregion

        #region accesskind

        /// <summary>
        /// Makes the cross-reference access kind of each assigned operand match its formal section:
        /// Input is Read, Output is Write and InOut is WriteRef. Sections come from the block
        /// interface, or from the library parameters when there is none.
        /// </summary>
        public void HandleAccessKind()
        {
            Section[] sectionList = null;
            if (BlockInterfaceInfo != null && BlockInterfaceInfo.BlockParameterInfos != null)
            {
                sectionList = new Section[BlockInterfaceInfo.BlockParameterInfos.Count];
                for (int i = 0; i < BlockInterfaceInfo.BlockParameterInfos.Count; ++i)
                {
                    sectionList[i] = BlockInterfaceInfo.BlockParameterInfos[i].Section;
                }
            }
            else if (GenericInterface != null && LibraryParameterExpanded != null)
            {
                sectionList = new Section[LibraryParameterExpanded.Length];
                for (int i = 0; i < LibraryParameterExpanded.Length; ++i)
                {
                    sectionList[i] = LibraryParameterExpanded[i].Section;
                }
            }

            if ((sectionList == null) || (this.m_Para == null))
                return;

            // Parameters beyond m_Para are skipped, as are unassigned ones and sections without an
            // access-kind mapping.
            for (int i = 0; i < sectionList.Length; i++)
            {
                if (i >= this.m_Para.Length)
                    break;
                var para = this.m_Para[i].Operand;
                if ((para == null) || (para.Operand == null))
                    continue;
                CrossRefAccessKind requiredAccessKind;
                switch (sectionList[i])
                {
                    case Section.Input:
                        requiredAccessKind = CrossRefAccessKind.Read;
                        break;
                    case Section.Output:
                        requiredAccessKind = CrossRefAccessKind.Write;
                        break;
                    case Section.InOut:
                        requiredAccessKind = CrossRefAccessKind.WriteRef;
                        break;
                    default:
                        continue;
                }
                // Only the first location of this call in the compile unit with a differing kind
                // is rewritten, keeping all its other fields.
                var refs = para.Operand.Locations.Where(x => x.NetId == CompileUnit.RefID && x.UId == para.UId && x.AccessKind != requiredAccessKind);
                foreach (var xref in refs)
                {
                    CrossRefLocation changed = new CrossRefLocation(requiredAccessKind, xref.LineNo, xref.Name, xref.NetId,
                        xref.OperationId, xref.UId, xref.Hidden);
                    para.Operand.UpdateLocation(changed);
                    break;
                }
            }
        }
        #endregion accesskind

        #region mandatory  check

        /// <summary>
        /// num is the 1-based parameter number. The checker's result is returned as an error code,
        /// and warnings become 0 when ignoreWarnings is set.
        /// </summary>
        internal int CheckParameterType(int num, out List<ErrorInfo> errorInfoList, bool ignoreWarnings = true)
        {
            var error = ParameterCheck.CheckParameterType(this, num, Para[num - 1].Operand, out errorInfoList);
            if (ignoreWarnings && IsWarning(error))
                return 0;
            return error;
        }

        /// <summary>
        /// The fixed code 3 and the two listed BlockLogicError values are treated as warnings.
        /// </summary>
        private bool IsWarning(int error)
        {
            switch (error)
            {
                case 3:
                case (int)BlockLogicError.HasNoPercentAbsUncheckable:
                case (int)BlockLogicError.RealAccessWithSizedType:
                    return true;
            }

            return false;
        }

        #endregion
    }
}
