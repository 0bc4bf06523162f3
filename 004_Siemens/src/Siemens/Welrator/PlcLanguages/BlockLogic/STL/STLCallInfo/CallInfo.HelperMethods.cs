/*
 * Part of the call-information class: it answers questions about a call's actual parameters,
 * reacts to a changed block interface, and reads and writes the call as XML. Actual parameters
 * live in the Para array (also reached as m_Para). Accessors take a 1-based number, throw for
 * values below 1, and use index num - 1. The call's state is kept in m_CallTokenProperty through
 * Valid; interface-change handling, multi-instance resolution and the XML setter all write it.
 * Constant and alarm parameters are rebuilt through IdentManager and CompileUnit, so both must be
 * set before UpdateConstantType or UpdateConstToAlarm runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using System.Xml;

using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.ProDiagSv.Helpers;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.NamedValueTypes.TypeInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.OutXml;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;
using Siemens.Welrator.PlcLanguages.BlockLogic.PerformanceTuning;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Factory;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Callee;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Common.LanguageModel;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.Internal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.ParameterMatching;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
    public partial class CallInfo : ICallInfo, ICallInfoInternal, ICallInfoRegenerate, ICallInfoUpload
    {
        /// <summary>
        /// True when the callee needs an instance. With a block interface, that means its type
        /// operand's class is Fb, StructOfFb, Method or BlockFB. With only a generic instruction,
        /// it means the instruction reports NeedsInstance. An unresolved type operand, or neither
        /// interface being set, gives false.
        /// </summary>
        public bool IsFB
        {
            get
            {
                // BlockInterfaceInfo takes precedence; GenericInterface is consulted only when no
                // block interface is set.
                if (BlockInterfaceInfo != null)
                {
                    ITypeOperand iTypeOperandCallee =
                        IdentManager.Get(BlockInterfaceInfo.TypeOperandRefId) as ITypeOperand;
                    if (iTypeOperandCallee == null)
                        return false;
                    //this is atype operand
                    if (iTypeOperandCallee.Type.TypeClass == TypeClass.Fb ||
                        iTypeOperandCallee.Type.TypeClass == TypeClass.StructOfFb ||
                         iTypeOperandCallee.Type.TypeClass == TypeClass.Method ||
                        iTypeOperandCallee.Type.TypeClass == TypeClass.BlockFB)
                        return true;
                }
                else if (GenericInterface != null)
                {
                    if (GenericInterface.NeedsInstance())
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Set an actualparameter
        /// </summary>
        /// <param name="num">actual parameternumber, parameternumber has to be at least 1</param>
        /// <param name="parameter">actual parameter in string representation, must be a valid operand</param>
        /// <returns>true: operand set, false otherwise. App could have problems</returns>
        public bool SetActParaOperandString(int num, string parameter)
        {
            return false;
        }

        /// <summary>
        /// returns the absolute operand string of the parameter
        /// </summary>
        /// <param name="num">actual parameternumber, parameternumber has to be at least 1</param> 
        /// <returns>null, if the absolute operand string could not be created</returns>
        public string GetActParaAbsOperandString(int num)
        {
            // Numbers below 1 are a caller error and throw. Numbers above the parameter count are
            // not an error and yield null below.
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }

            // Parameters with no operand reference also yield null, as does a call without any
            // parameter array.
            if ((Para == null) || (Para.Length < num) || (Para[num - 1].Operand == null))
            {
                return null;
            }
            IIdent ident = Para[num - 1].Operand.Operand;

            // Simple accesses give their absolute string directly. Interface accesses fall back to
            // their relative Display text when that string is empty. Any other ident goes through
            // the mnemonic-dependent lexical form.
            if (ident is ISimpleAccess)
            {
                return (ident as ISimpleAccess).AbsDispString;
            }
            if (ident is IInterfaceAccess)
            {
                if (!string.IsNullOrEmpty((ident as IInterfaceAccess).AbsDispString))
                {
                    return (ident as IInterfaceAccess).AbsDispString;
                }
                else
                {
                    // Sometimes, the absolute string cannot be computed, if the compiler knows some values already (for instance, a constant)
                    // Fall back to relative operand string
                    return ((ident as IInterfaceAccess) as IIdent).Display();
                }
            }
            return GetLexicalIdentString(ident);
        }

        /// <summary>
        /// The formatting utilities are chosen by GetCurrentMnemonic, so the result depends on the
        /// call's current mnemonic setting.
        /// </summary>
        private string GetLexicalIdentString(IIdent ident)
        {
            return StringUtilities.GetMnemonicDependentUtilities(GetCurrentMnemonic()).GetLexicalIdentString(ident);
        }

        #region Block Interface Handling

        /// <summary>
        /// @brief Block Interface was modified. Process the minor version handling for modified parameters.
        /// </summary>
        /// <param name="newBlockI">The new block interface we want to switch to</param>
        /// <returns>Return value</returns>
        /// <remarks></remarks>
        public bool BlockInterface_ParameterChanged(IIdent oldCallee, IBlockInterfaceInfo newBlockI)
        {
            // Returns true when the change was settled here, either by logging an error or by
            // leaving it to the frontend. Returns false for unusable input and when none of the
            // checks below applies. The callee is looked up again through the old interface's
            // TypeOperandRefId, so its current block type and state are used.
            IBlockInterfaceInfoInternal oldBlockInterface = oldCallee as IBlockInterfaceInfoInternal;

            if (oldBlockInterface == null)
                return false;
            if (newBlockI == null)
                return false;

            ITypeOperand newCallee = IdentManager.Get(oldBlockInterface.TypeOperandRefId) as ITypeOperand;


            if (newCallee == null)
            {
                return false;
            }
            // A changed block type, or a callee flagged ErrorBlockMissing, makes the call
            // unavailable. Valid is only downgraded from Valid, so an earlier error state is kept.
            if (newCallee.BlockType != oldBlockInterface.BlockType || ((newCallee.IdentState & IdentStates.ErrorBlockMissing) != 0))
            {
                LogError(UId, BlockLogicError.BLS_E_BLOCK_NOT_AVAIL_CHANGED_BLOCK, "", newCallee.Display());
                if (Valid == TokenProperty.Valid)
                    Valid = TokenProperty.ErrBlockNotAvail;
                return true;

            }


            // When the old callee is erased or its POU or VISU is being processed, the call is
            // flagged only if the new interface still resolves to the very same type operand.
            // Otherwise the checks continue.
            if (((oldBlockInterface.IdentState & IdentStates.POU_Erased_O) > 0)
                || ((oldBlockInterface.IdentState & IdentStates.POU_In_Process_I) > 0)
                || ((oldBlockInterface.IdentState & IdentStates.VISU_In_Process_I) > 0))
            {

                ITypeOperand newBlockICallee = IdentManager.Get(newBlockI.TypeOperandRefId) as ITypeOperand;
                if (newCallee == newBlockICallee)
                {
                    // called fct/fb is same
                    LogError(UId, BlockLogicError.BLS_E_BLOCK_NOT_AVAIL_SAME_BLOCK);
                    if (Valid == TokenProperty.Valid)
                        Valid = TokenProperty.ErrBlockNotAvail;


                    return true;
                }

            }


            // When both the old and the new interface are newly created idents, nothing is changed
            // here and the change is reported as handled.
            if ((oldBlockInterface.IdentState & IdentStates.NewIdent_O) > 0)
            {
                if ((newBlockI.IdentState & IdentStates.NewIdent_O) > 0)
                {
                    // updates are done by the frontend
                    return true;
                }

            }


            return false;

        }


        #endregion

        #region Uploader

        /// <summary>
        /// Reading writes the call through GetXml into a string. Writing parses a CallInfo element
        /// and restores the token property, UId, template parameters, callee and actual parameters.
        /// </summary>
        public virtual string Xml
        {
            get
            {
                var stringWriter = new System.IO.StringWriter();
                XmlWriter xmlWriter = new XmlTextWriter(stringWriter);
                GetXml(xmlWriter);
                // Flush pushes buffered output into the StringWriter before its text is taken.
                xmlWriter.Flush();
                return stringWriter.ToString();
            }
            set
            {
                var stringReader = new System.IO.StringReader(value);
                // If the root is not a CallInfo element, nothing is changed and the reader is just
                // closed.
                XmlReader reader = SecureXmlTextReader.Create(stringReader);

                reader.Read();
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && reader.Name == nameof(CallInfo))
                {
                    // RefId is required; int.Parse throws when the attribute is missing or not a
                    // number.
                    int refId = int.Parse(reader["RefId"]);

                    // A missing TokenProperty attribute resets the state to Valid. Parsing ignores
                    // case but throws on an unknown name.
                    if (reader["TokenProperty"] != null)
                    {
                        m_CallTokenProperty = (TokenProperty)Enum.Parse(typeof(TokenProperty), reader["TokenProperty"], true);
                    }
                    else
                    {
                        m_CallTokenProperty = TokenProperty.Valid;
                    }
                    if (reader["UId"] != null)
                    {
                        UId = int.Parse(reader["UId"]);
                    }

                    // An empty CallInfo element has neither template nor actual parameters.
                    bool emptyCallInfo = reader.IsEmptyElement;

                    // Check for template parameters: they come first (a linking word may stand
                    // between them), the reader then stands on the first actual parameter.
                    while (!emptyCallInfo)
                    {
                        reader.Read();
                        reader.MoveToContent();
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "TemplateParameter")
                        {
                            // A type template parameter is recognised by an attribute named by
                            // m_XmlType whose value is that same string. Its type is built from
                            // Value through GetSplType with class IecVoid.
                            if (reader[m_XmlType] == m_XmlType)
                            {
                                TemplateType.Add(reader[m_XmlName], GetSplType(0, TypeClass.IecVoid, reader["Value"]));
                            }
                            else if (reader[m_XmlType] == "Cardinality")
                            {
                                // Cardinality values must fit in a byte, or byte.Parse throws.
                                TemplateCardinality.Add(reader[m_XmlName], byte.Parse(reader["Value"]));
                            }
                            else if (reader[m_XmlType] == "Operation")
                            {
                                TemplateOperation.Add(reader[m_XmlName], reader["Value"]);
                            }
                            else if (reader[m_XmlType] == "PRIVATE_COMPILER")
                            {
                                TemplateCompiler = reader["Value"];
                            }
                        }
                        else if (reader.Name != "Token")
                        {
                            break;
                        }
                    }

                    // The callee is resolved through the owning block's IdentManager. When it is
                    // not a block interface, it is kept as a generic instruction together with its
                    // id in m_LRefId.
                    IIdent ident = (m_Block as IIECPLObject).IdentManager.Get(refId);
                    BlockInterfaceInfo = ident as IBlockInterfaceInfo;

                    if (BlockInterfaceInfo == null)
                    {
                        m_GenericInterface = ident as IInstruction;
                        m_LRefId = refId;
                    }

                    // An empty CallInfo element leaves the parameters unchanged.
                    if (!emptyCallInfo)
                    {
                        ParseActualXml(reader);
                    }
                }
                reader.Close();
            }
        }

        public ICompileUnit CompileUnit { get; set; }
        public int UId
        {
            get;
            set;
        }

        /// <summary>
        /// Collects the DictID of each comment item of a parameter and returns them sorted
        /// ascending; for example, items with ids 7 and 3 give [3, 7]. Null is returned for a
        /// number beyond the parameters or for a parameter without comment.
        /// </summary>
        public int[] GetActParaDictIDs(int num)
        {
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }

            if ((Para == null) || (Para.Length < num))
            {
                return null;
            }
            var comment = Para[num - 1].Comment;
            if (comment == null)
            {
                return null;
            }
            var commentKeys = new int[comment.Count];
            int i = 0;
            foreach (var commentItem in comment.Values)
            {
                commentKeys[i++] = commentItem.DictID;
            }
            Array.Sort(commentKeys);
            return commentKeys;
        }

        public string GetFormalParaCommentString(int num)
        {
            ICommentItem[] commentItems = GetActParaComment(num);
            if (commentItems != null && commentItems.Length > 1)
            {
                return commentItems[0].CommentString;
            }
            return "";
        }

        /// <summary>
        /// Returns 0 instead of throwing when there are no parameters or the number exceeds their
        /// count.
        /// </summary>
        public int GetUId(int num)
        {
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }

            if ((Para == null) || (Para.Length < num))
            {
                return 0;
            }
            return Para[num - 1].FormalUId;
        }

        /// <summary>
        /// Token Property of associated parse tree token. Since skeleton context does not provide a parse tree,
        /// this is the only place where the token property can be stored
        /// </summary>
        public TokenProperty Valid
        {
            get
            {
                return m_CallTokenProperty;
            }
            set
            {
                m_CallTokenProperty = value;
            }
        }

        /// <summary>
        /// @brief This diagram element needs a lifetime beginning
        /// </summary>
        /// <remarks></remarks>
        public IList<IIdent> LifetimeStarts { get { return m_LifetimeStarts; } }
        /// <summary>
        /// @brief Contains the mnemonics/programming language of a call info
        /// </summary>
        public ProgrammingLanguage ProgrammingLanguage { get { return m_ProgrammingLanguage; } }
        #endregion // Uploader

        #region CallInfo Helper methods

        /// <summary>
        /// @brief Handle call infos, which need special handling and do not fit into the general
        /// handling for handling CallInfo special cases
        /// </summary>
        /// <param name="callInfoToken">Token holding the special CallInfo's call parameter</param>
        /// <returns>Returns TRUE if OK otherwise FALSE</returns>
        /// <remarks></remarks>
        private bool HandleSpecialCallInfo(TokenBase callInfoToken)
        {
            // ParaNum counts every inner element, including parameter tokens without an operand,
            // which are skipped below.
            bool bRet = true;
            if ((callInfoToken != null) && (callInfoToken.InnerElements != null))
            {
                // Store number of parameters of operator
                ParaNum = callInfoToken.InnerElements.Length;

                // The first inner element of each parameter token is wrapped as the actual operand
                // at that parameter's RefNumber and then checked. A failed check makes the result
                // false, but the remaining parameters are still set.
                foreach (TokenBase callInfoParaToken in callInfoToken.InnerElements)
                {
                    if ((callInfoParaToken.InnerElements != null) && (callInfoParaToken.InnerElements.Length > 0))
                    {
                        TokenBase parToken = callInfoParaToken.InnerElements[0];
                        IReference reference = new AwlReference(parToken.UId, IdentManager.Get(parToken.RefNumber));
                        SetActPara(callInfoParaToken.RefNumber, reference); // some parameters need special handling
                        bool bPara_OK = CheckParameterSpecialCallInfo(callInfoParaToken.RefNumber);
                        if (bPara_OK == false)
                        {
                            bRet = false;
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// @brief This method is used for create error message.
        /// </summary>
        /// <param name="uid">The UID of error token. If zero then no error message created.</param>
        /// <param name="yy_err_num">Error code.</param>
        /// <param name="yy_err_args">Error message arguments.</param>
        /// <remarks></remarks>
        private void LogError(int uid, BlockLogicError yy_err_num, params object[] yy_err_args)
        {
            // Without an ErrorObject, the error is dropped.
            if (ErrorObject != null)
            {
                ErrorObject.LogError(uid, yy_err_num, yy_err_args);
            }
        }
        /// <summary>
        /// Maps old parameter numbers to new ones by matching the two interfaces, then makes the
        /// new numbers unique. If either interface is null, it returns an empty list rather than
        /// null.
        /// </summary>
        private static IList<NewParaNumRelation> GetOldParameterNumToNewParameterNumList(IBlockInterfaceInfoInternal oldBlockInterfaceInfo, IBlockInterfaceInfoInternal newBlockInterfaceInfo)
        {
            IList<NewParaNumRelation> oldParameterNumToNewParameterNumList = null;
            if (oldBlockInterfaceInfo != null && newBlockInterfaceInfo != null)
            {
                oldParameterNumToNewParameterNumList = ParameterMatchingHelper.GetListOfNewParaNums(oldBlockInterfaceInfo, newBlockInterfaceInfo);
                ParameterMatchingHelper.EnsureUniqueNewParaNums(oldParameterNumToNewParameterNumList);
            }
            return oldParameterNumToNewParameterNumList ?? new List<NewParaNumRelation>();
        }

        /// <summary>
        /// Same mapping as the interface overload, built from library parameter infos; null input
        /// also gives an empty list.
        /// </summary>
        private static IList<NewParaNumRelation> GetOldParameterNumToNewParameterNumList(
            ILibraryParameterInfo[] oldLibraryParameterInfo, ILibraryParameterInfo[] newLibraryParameterInfo)
        {
            IList<NewParaNumRelation> oldParameterNumToNewParameterNumList = null;
            if (oldLibraryParameterInfo != null && newLibraryParameterInfo != null)
            {
                oldParameterNumToNewParameterNumList = ParameterMatchingHelper.GetListOfNewParaNums(oldLibraryParameterInfo, newLibraryParameterInfo);
                ParameterMatchingHelper.EnsureUniqueNewParaNums(oldParameterNumToNewParameterNumList);
            }
            return oldParameterNumToNewParameterNumList ?? new List<NewParaNumRelation>();
        }

        /// <summary>
        /// Re-parses a local constant actual parameter so that its type fits the formal parameter,
        /// and replaces the operand when the parser yields a different ident. When
        /// constantDeletionList is given, the old use is queued as (location, (old RefId, new
        /// RefId)) instead of being deleted at once.
        /// </summary>
        private void UpdateConstantType(int num, List<System.Tuple<CrossRefLocation, System.Tuple<int,int>>> constantDeletionList)
        {

            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }

            // Only constants whose scope is neither Global nor Constant are retyped; empty
            // parameters and other operands are left alone.
            IReference iRef = Para[num - 1].Operand;
            if (iRef == null || !(iRef.Operand is IConstant) ||
                iRef.Operand.Scope == OperandScope.Global ||
                iRef.Operand.Scope == OperandScope.Constant)
            {
                return;
            }

            IConstant constant = iRef.Operand as IConstant;


            TypeClass paramType = GetFormalSWType(num).TypeClass;
            // For MOVE with a template reference, a parameter flagged as template reference target
            // takes the type class of its corresponding source argument instead of its formal
            // type.
            if (GenericInterface != null && GenericInterface.Display().Equals("MOVE", StringComparison.InvariantCultureIgnoreCase) && LibraryParameterExpanded[num - 1].TemplateReferenceType != null)
            {
                var dataTypeConditions = ((IInstructionInternal)GenericInterface).GetDataTypeConditions(CompileUnit.RefID,UId,LibraryParameterExpanded[num - 1].TemplateReferenceType).ToList();

                if (dataTypeConditions.Contains(DataTypeConditions.TemplateReferenceTarget))
                {
                    // In case of a target, get the corresponding source argument data type
                    var iCorresponding =
                        CompilerUtility.FindCorrespondingParameterForEqualType(num, this,
                            DataTypeConditions.TemplateReferenceTarget);

                    IReference correspondingReference = GetActPara(iCorresponding);

                    if (correspondingReference != null && correspondingReference.Operand != null &&
                        correspondingReference.Operand is IOperand)
                    {
                        paramType = ((correspondingReference.Operand as IOperand).Type.TypeClass);
                    }
                }
            }

            IIdent newTypedConstant = null;


            if (ParserUtilities.IsConstTypeUpdateNeccessary(paramType, constant)
                   )

            {
                // Without a cross-reference location for this use of the constant, no re-parse
                // happens.
                CrossRefLocation? xRefLoc = IdentInfo.GetXRefLocationFromIdent(constant, CompileUnit.RefID, iRef.UId);

                if (xRefLoc != null)
                {
                    ISyntaxCheckParserSupplier xsyntax = CompileUnit.Parent.GetLanguageService(typeof(IFLGCompileSyntaxCheck)) as ISyntaxCheckParserSupplier;
                    Parser parser = xsyntax.GetParser(CompileUnit, GetCurrentMnemonic()) as Parser;


                    // The parser must be locked for this use; an already locked parser raises
                    // BlockLogicException.
                    if (parser.Lock() == false)
                    {
                        throw new BlockLogicException("Parser already in use.");
                    }
                    parser.CompileUnit = CompileUnit;
                    parser.IdentManager = IdentManager;

                    int[] par;
                    string opStr;
                    // Real constants are written with 15 significant digits and a dot separator,
                    // and '.0' is appended when no dot is present; for example, the value 2
                    // becomes "2.0".
                    if (constant.Type.TypeClass == TypeClass.Real)
                    {
                        opStr = constant.ConstantValue.LRealVal.ToString("G15").Replace(',', '.');
                        if (opStr.Contains(".") == false)
                        {
                            opStr += ".0";
                        }
                    }
                    else
                        opStr = constant.Display();
                    if (constant.ConstantValue != null)
                    {

                        // A null pointer value, or the text P#0.0 on a type other than Pointee, is
                        // parsed as NULL instead.
                        if (constant.ConstantValue.NullPointer || (opStr.Equals("P#0.0", StringComparison.InvariantCultureIgnoreCase)
                            && constant.Type.TypeClass != TypeClass.Pointee))
                            opStr = "NULL";
                    }
                    parser.Operand(opStr,
                                   out newTypedConstant, out par, xRefLoc, (paramType));

                    // Only a different RefId counts as a replacement; when the parser returns the
                    // same constant, the reference stays as it is.
                    if (newTypedConstant != null && constant.RefId != newTypedConstant.RefId)
                    {
                        if (constantDeletionList == null)
                        {
                            constant.DeleteLocation(CompileUnit.RefID, iRef.UId);
                        }
                        else
                        {
                            constantDeletionList.Add(new System.Tuple<CrossRefLocation, Tuple<int, int>>(xRefLoc.Value, new Tuple<int,int>(constant.RefId ,  newTypedConstant.RefId)));
                        }

                        iRef.Operand = newTypedConstant;

                    }
                    parser.Unlock();

                }
            }

        }

        /// <summary>
        /// True when an alarm-typed formal parameter needs a fresh alarm ident. That is the case
        /// when its actual operand is empty, is an invalid alarm, or is a non-alarm constant while
        /// the formal type is not Pointer. Formal types that are not alarm types give false.
        /// </summary>
        private bool IsUpdateConstToAlarm(int num)
        {

            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }

            TypeClass paramType = GetFormalSWType(num).TypeClass;

            if (!ParserUtilities.IsAlarmType(paramType))
            {
                return false;
            }

            if (m_Para[num - 1].Operand == null)
                return true;

            if ((m_Para[num - 1].Operand.Operand is IAlarm) && (!m_Para[num - 1].Operand.Operand.IsValid()))
            {
                return true;
            }
            //constants not convertible to alarm types should be removed from Actual Parameters
            if ((m_Para[num - 1].Operand != null) && ((paramType != TypeClass.Pointer) && !(m_Para[num - 1].Operand.Operand is IAlarm) && (m_Para[num - 1].Operand.Operand is IConstant)))
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// Replaces the actual parameter with a newly created alarm ident. This happens only when
        /// IsUpdateConstToAlarm holds, the call is an FB call with an IDB, and LogOnlyError is off.
        /// </summary>
        private void UpdateConstToAlarm(int num)
        {
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }

            if (!IsUpdateConstToAlarm(num))
            {
                return;
            }

            if (IsFB == false || LogOnlyError || IDB == null)
            {
                return;
            }
            //
            //Delete any existing ident
            //
            if (m_Para[num - 1].Operand != null && m_Para[num - 1].Operand.Operand != null)
            {
                m_Para[num - 1].Operand.Operand.DeleteLocation(CompileUnit.RefID, m_Para[num - 1].Operand.UId);
                m_Para[num - 1].Operand = null;
                m_Para[num - 1].ActualTokens = null;
                m_Para[num - 1].OperandProperty = TokenProperty.ErrValueNotAvail;
            }


            // A fresh UId from UidProvider gives the alarm its own cross-reference location, built
            // with NOP_0 and the access kind of the formal section.
            CrossRefLocation xrefLocation = OperandGenerator.GetOperandXRefLocation(AwlOperator.NOP_0,ParserUtilities.GetParameterAccessKind(GetFormalSection(num)),CompileUnit.RefID, UidProvider.GetUId());
            IIdent alarmIdent = this.IdentManager.IdentFactory.CreateAlarmIdent(xrefLocation, IDB as IDBBlock, GetFormalParaSymbol(num));

            if (alarmIdent != null)
            {
                // An invalid alarm ident is discarded by deleting its location, leaving the
                // parameter empty and in error.
                if (alarmIdent.IsValid())
                {
                    SetActPara(num, new AwlReference(xrefLocation.UId, alarmIdent));
                    m_Para[num - 1].OperandProperty = TokenProperty.Valid;
                }
                else
                    alarmIdent.DeleteLocation(CompileUnit.RefID, xrefLocation.UId);
            }
        }

        /// <summary>
        /// Resolves the data type of the interface access in op[0] to an FB block, first by global
        /// name, else by creating an ident from the type name. It then rebinds DataTypeReference
        /// and removes the access's locations from the previous type. Operands that are not
        /// interface accesses are ignored.
        /// </summary>
        private void CreateMultiFBIdent(IReference[] op)
        {
            IInterfaceAccess iacc = op[0].Operand as IInterfaceAccess;


            if (iacc == null)
                return;

            CrossRefLocation xref = GetXRefLocation(op[0].UId, CompileUnit.RefID);
            OperandGenerator.UpdateMultiInstanceXRefLocation(xref, op[0].Operand);
            string typeName = iacc.Type.Name;
            //in case type name is in the form of "\"DB35\"" parse out '"' first
            if (typeName.StartsWith("\"") && typeName.EndsWith("\"") && (typeName.Length > 2))
                typeName = typeName.Substring(1, typeName.Length - 2);

            //try to find a operand with name of an instance DB
            IIdent iFoundIdent = null;
            // FindIdentByName returns 0 when no valid global ident has that name.
            int nUID = IdentManager.FindIdentByName(typeName, OperandScope.Global, IdentSearchMode.OnlyValidIdents);
            if (nUID != 0)
            {
                iFoundIdent = IdentManager.Get(nUID);
            }

            if (iFoundIdent == null)
            {
                //neither the callee nor a symbol, last try, its a fb ident (copied by user)

                iFoundIdent = this.IdentManager.IdentFactory.CreateIdent(xref, typeName, OperandScope.Global, AccessModifier.Public);

                // A created ident that is not an FB block has its location dropped and marks the
                // call ErrValueNotAvail; multiFB is then null.
                if (iFoundIdent != null && !(iFoundIdent is IFBBlock))
                {
                    iFoundIdent.DeleteLocation(CompileUnit.RefID, op[0].UId);
                    Valid = TokenProperty.ErrValueNotAvail;
                }
            }

            IFBBlock multiFB = iFoundIdent as IFBBlock;

            IIdent iOldDataTypeReference = iacc.DataTypeReference;
            // DataTypeReference is assigned even when multiFB is null, which clears the link.
            iacc.DataTypeReference = (ITypeOperand)multiFB;

            // UpdateLocation is tried first; AddLocation runs only when no existing location was
            // updated.
            if (multiFB != null && !iacc.DataTypeReference.UpdateLocation(xref))
            {
                iacc.DataTypeReference.AddLocation(xref);
            }

            // When the type changed or was cleared, each location of the access is removed from
            // the previous type, iterating over a copy of the location list.
            if (iOldDataTypeReference != null && (multiFB == null || iOldDataTypeReference.RefId != multiFB.RefId))
            {
                List<CrossRefLocation> locationList = new List<CrossRefLocation>(iacc.Locations);
                foreach (CrossRefLocation loc in locationList)
                {
                    iOldDataTypeReference.DeleteLocation(loc.NetId, loc.UId);
                }
            }
        }


        #endregion CallInfo Helper methods

    }
}
