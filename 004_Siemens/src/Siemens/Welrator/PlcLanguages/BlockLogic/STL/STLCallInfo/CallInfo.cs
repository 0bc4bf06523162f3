/*
 * Holds the state behind one call instruction: the actual parameters in Para, the callee's
 * interface (either a block interface or a generic library instruction), the template type and
 * operation bindings, the instance data block and the idents whose lifetime starts at this call.
 * SetGenericInterface and SetBlockInterfaceInfo resolve the callee from the first operand
 * reference and keep its cross-reference location up to date.
 * SetTemplateParameterWithCheckParameterType binds each template type, either from the type of an
 * actual operand or by trying library candidates against CheckParameterType. Formal-parameter
 * queries look at BlockInterfaceInfo first and then at LibraryParameterExpanded, and every public
 * numbered accessor takes a 1-based number. ParseActualXml fills Para and the Valid flag from
 * serialized XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.BlockHandling.DOLInterface.Types;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.Linearization;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.ToolingServices;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.CrossReference;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.Process.CaseandCall;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.MC7plus.DOLExternal.ConstantConversion;
using Siemens.Welrator.Lang.MC7plus.DOLInternal.ConstantConversion;
using Siemens.Welrator.Lang.Platform.DOLExternal.CompilerInterface;
using Siemens.Welrator.Lang.Platform.DOLInternal.CompilerInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.Common.DOLInterface;
using Siemens.Welrator.PlcLanguages.Common.DOLInternal;
using Siemens.Welrator.PlcLanguages.Common.DOLInternal.Util;
using Siemens.Welrator.PlcLanguages.CompatibilityChecks;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.BaseFramework;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using DataSection = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using TemplateValue = Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.CallInfoTemplateValuesDictionary<string, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType>;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
    public partial class CallInfo : ICallInfo, ICallInfoInternal, ICallInfoRegenerate, ICallInfoUpload
    {
        /// <summary>
        /// Returns true when TemplateType for tP was changed. If tP is bound to a non-Void type,
        /// swTypes is scanned for the same type class; each match sets typeName/typeValue, so the
        /// last match wins. If nothing matches, the binding is reset to a new Void type. A missing,
        /// Void or Undef binding, including one just reset, is then resolved: exactly one non-Void
        /// candidate binds to it, two or more bind Void, and zero leaves it unchanged. Example:
        /// bound Bool, candidates {DateTime, Void}: no match, reset to Void, one non-Void
        /// candidate, so it binds DateTime and typeValue becomes its class name.
        /// </summary>
        private bool CheckandChangeTemplateType(TemplateParameter tP, IList<ISplSwType> swTypes, ref string typeName, ref string typeValue)
        {
            ISplSwType tSwType = null;
            bool fResult = false;
            if (TemplateType.TryGetValue(tP.Name, out tSwType) && tSwType.TypeClass != TypeClass.Void)
            {
                bool fAssignedTemplateInSwTypes = false;

                foreach (ISplSwType swType in swTypes)
                {
                    if (swType.TypeClass == tSwType.TypeClass)
                    {
                        fAssignedTemplateInSwTypes = true;
                        typeName = tP.Name;
                        typeValue = swType.TypeClass.ToString();
                    }
                }

                if (!fAssignedTemplateInSwTypes)
                {
                    tSwType = GetSplType(0, TypeClass.Void, TypeClass.Void.ToString());//create new type in case the followings don't succeed 
                    TemplateType[tP.Name] = tSwType;
                    fResult = true;
                }
            }
            // tSwType is reassigned at the reset above, so this branch also runs right after a
            // binding was cleared.
            if (tSwType == null || tSwType.TypeClass == TypeClass.Void || tSwType.TypeClass == TypeClass.Undef)
            {
                IList<ISplSwType> notVoidSwTypes = (from swType in swTypes where swType.TypeClass != TypeClass.Void select swType).ToList();

                // With two or more candidates the binding is ambiguous, so it is set to Void and
                // typeName is left as the caller passed it.
                if (notVoidSwTypes.Count == 1)//should not be 0
                {
                    //default setting
                    ISplSwType defaultSwType = notVoidSwTypes[0];
                    typeName = tP.Name;
                    typeValue = defaultSwType.TypeClass.ToString();
                    TemplateType[typeName] = defaultSwType;
                    fResult = true;
                }
                else if (notVoidSwTypes.Count >= 2)
                {
                    TemplateType[tP.Name] = GetSplType(0, TypeClass.Void, TypeClass.Void.ToString());
                    typeValue = TypeClass.Void.ToString();
                    fResult = true;
                }
            }
            return fResult;
        }

        /// <summary>
        /// Asks the library for tP's allowed types, narrowed by another template's binding
        /// (typeName = typeValue). If that gives nothing or only a single Void, it falls back to
        /// tP's unnarrowed list. The default compiler name is used whenever TemplateCompiler is
        /// null.
        /// </summary>
        private IList<ISplSwType> FindCorrespondingTemplatetypeValues(TemplateParameter tP, string typeName, string typeValue)
        {
            IList<ISplSwType> swTypes = GenericInterface.LibraryElementServices.GetTemplateParameterTypes(tP.Name, typeName, typeValue, TemplateCompiler ?? "Siemens.Simatic.IECPL");
            if (swTypes.Count() == 0 || (swTypes.Count() == 1 && swTypes[0].TypeClass == TypeClass.Void))
            {
                swTypes = GenericInterface.LibraryElementServices.GetTemplateParameterTypes(tP.Name, TemplateCompiler ?? "Siemens.Simatic.IECPL");
            }
            return swTypes;
        }

        /// <summary>
        /// Binds tP's operation to the first name the library offers and returns true. With a null
        /// or empty list TemplateOperation is left untouched and false is returned.
        /// </summary>
        private bool CheckAndChangeTemplateOperation(TemplateParameter tP)
        {
            //set the first to default
            List<string> tNames;
            tNames = GenericInterface.LibraryElementServices.GetTemplateOperations(tP.Name, TemplateCompiler == null ? "Siemens.Simatic.IECPL" : TemplateCompiler);
            if (tNames != null && tNames.Count > 0)
            {
                TemplateOperation[tP.Name] = tNames[0];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing and returns false unless a generic interface with template parameters and
        /// an expanded parameter list exist, and at least one current binding is Void or Undef.
        /// result is reset for each Type-kind template parameter, so the return value reflects only
        /// the last one processed.
        /// </summary>
        public bool SetTemplateParameterWithCheckParameterType()
        {
            bool result = false;
            if (GenericInterface == null || GenericInterface.TemplateParameterInfo.Length == 0)
            {
                return false;
            }

            if (LibraryParameterExpanded == null)
            {
                return false;
            }

            bool overrideTemplateType = false;
            foreach (KeyValuePair<string, ISplSwType> template in TemplateType)
            {
                if (TypeClass.Void == template.Value.TypeClass
                    ||  TypeClass.Undef == template.Value.TypeClass)
                {
                    overrideTemplateType = true;
                    break;
                }
            }
            if (!overrideTemplateType)
            {
                return false;
            }

            // Carries the binding made for one template parameter into the library query for the
            // next, so later templates are narrowed by earlier ones.
            string tempTypeName = null;
            string tempTypeValue = null;

            foreach (TemplateParameter tP in GenericInterface.TemplateParameterInfo)
            {
                if (tP.Type == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType.Type)
                {                    
                    IList<ISplSwType> swTypes = null;
                    result = false;

                    if (tempTypeName != null)
                    {
                        swTypes = GenericInterface.LibraryElementServices.GetTemplateParameterTypes(tP.Name, tempTypeName, tempTypeValue, TemplateCompiler ?? "Siemens.Simatic.IECPL");
                    }

                    // With no earlier binding, or when the narrowed query yields only Void, the
                    // unnarrowed candidate list is used instead.
                    if (swTypes == null || (swTypes.Count == 1 && swTypes[0].TypeClass == TypeClass.Void))
                    {
                        swTypes = GenericInterface.LibraryElementServices.GetTemplateParameterTypes(tP.Name, TemplateCompiler ?? "Siemens.Simatic.IECPL");
                    }                    

                    //LibraryParameterInfo expanded contains the original formal parameter information
                    ILibraryParameterInfo[] expandedParams = LibraryParameterExpanded;
                    // Indexes in LibraryParameterExpanded line up with Para, so paramIndex + 1 is
                    // the 1-based parameter number CheckParameterType expects.
                    for (int paramIndex = 0; paramIndex < expandedParams.Length; paramIndex++)
                    {
                        ILibraryParameterInfo param = expandedParams[paramIndex];
                        //check whether the parameter's type is a template
                        if (param.TemplateReferenceType == tP.Name)
                        {
                            //check whether the actual parameter with the template has been assigned, continue if not
                            if (Para != null && paramIndex < Para.Length && Para[paramIndex].Operand != null
                                && Para[paramIndex].Operand.Operand != null && Para[paramIndex].Operand.Operand is IOperand)
                            {
                                ISplSwType type = (Para[paramIndex].Operand.Operand as IOperand).Type;

                                //if the type of the actual parameter is valid and can be bound to the template, 
                                //assign it to the template                               
                                if (type.TypeClass != TypeClass.Void && swTypes != null && swTypes.Contains(type))
                                {
                                    result = true;
                                    tempTypeName = tP.Name;
                                    tempTypeValue = type.Name;//can be type class name too
                                    TemplateType[tempTypeName] = type;
                                    break;
                                }
                                else//the type of actual parameter is undefined, try to binding according the overload functions
                                {
                                    // Otherwise each non-Void candidate is tried in order. It is
                                    // bound, the expanded parameters are rebuilt so the formal
                                    // type reflects it, and it is kept when CheckParameterType
                                    // reports 0 errors for this parameter. If none passes,
                                    // TemplateType keeps the last candidate tried.
                                    if (swTypes != null)
                                    {
                                        for (Int32 i = 0; i < swTypes.Count; i++)
                                        {
                                            if (swTypes[i].TypeClass != TypeClass.Void)
                                            {
                                                TemplateType[tP.Name] = swTypes[i];
                                                UpdateLibraryParameterExpanded();
                                                List<ErrorInfo> Errors = null;
                                                if (CheckParameterType(paramIndex + 1, out Errors, true) == 0)
                                                {
                                                    result = true;
                                                    //save for update current template, then no need check 
                                                    tempTypeName = tP.Name;
                                                    tempTypeValue = swTypes[i].Name;//can be type class name too
                                                    break;
                                                }   
                                            } 
                                        }
                                    }                                      
                                    // Stops at the first parameter that produced a binding.
                                    // Otherwise the next parameter referring to the same template
                                    // gets its chance.
                                    if (result)
                                    {
                                        break;
                                    }   
                                }
                            }
                        }  //end if
                    }  //end for
                }  //end if
            }

            return result;
        }


        /// <summary>
        /// Builds the location of a call expression at uid within network netID. Name stays null
        /// here; SetGenericInterface copies it from an existing location when there is one.
        /// </summary>
        public static CrossRefLocation GetXRefLocation(int uid, int netID)
        {
            return new CrossRefLocation()
            {
                UId = uid,
                Name = null,
                OperationId = (int)AwlOperator.CallExpression,
                AccessKind = AwlTables.Usage(AwlOperator.CallExpression, 1),
                NetId = netID,
            }; 
        }
        public void SetGenericInterface(IReference[] op, int uID)
        {
            // Template value operands are stored before the null and empty checks, so they are
            // updated even when no interface can be resolved.
            SetTemplateValuesOperands(op);
            if (op == null)
            {
                return;
            }
            if (op.Length == 0)
            {//should not happen except library is missed partly
                return;
            }
            IInstruction genericinstruction = null;
            // CompileUnit.RefID serves as the network id of the location.
            var crossRef = GetXRefLocation(uID, CompileUnit.RefID);
            UId = uID;
            // can't get standard(gloabl in ECPD_Template mode) or caller defined instruction by symbol, using expression directly
            if (op[0].Operand is IInstruction)
            {//e.g. token table access
                crossRef.Hidden = true;
                genericinstruction = op[0].Operand as IInstruction;              
            }
            else if (op[0].Operand is ISimaticStorageExtended)
            {//symbol
                crossRef.Hidden = false;
                // Need to convert this ident to Instruction, because Generic interface is always of type IInstruction
                var Extop = op[0].Operand as ISimaticStorageExtended; 
                // A symbol is turned into an instruction. Afterwards the symbol's own locations
                // are removed from its data type reference, and that reference is cleared.
                genericinstruction = CreateMultiInstruction(op, uID); //update references
				//Remove location of typeoperands
				if (genericinstruction != null && Extop.DataTypeReference != null)
				{
					// The loop runs over a copy of Extop.Locations, not over the live collection.
					var references = new List<CrossRefLocation>(Extop.Locations);
					foreach (var loc in references)
					{
						(Extop.DataTypeReference as IIdent).DeleteLocation(loc.NetId, loc.UId);
					}
					Extop.DataTypeReference = null;
				}
            }
            // If the first operand is neither an instruction nor an extended storage,
            // GenericInterface becomes null here.
            GenericInterface = genericinstruction;
            
            if (GenericInterface != null)
            {
                // A location for this net and uid is added when none exists. Otherwise the
                // existing name is kept and the location is rewritten only if another field
                // differs.
                var newLoc=  IdentInfo.GetXRefLocationFromIdent(GenericInterface, crossRef.NetId, crossRef.UId);
                if (newLoc == null)
                {
                    GenericInterface.AddLocation(crossRef);
                }
                else
                {
                    crossRef.Name = newLoc.Value.Name;
                    if (!newLoc.Value.Equals(crossRef))
                    {
                        GenericInterface.UpdateLocation(crossRef);
                    }
                }
            }           
        }

        /// <summary>
        /// Chooses the callee interface from three sources: a code block operand's RefId; for a
        /// multi-instance call (Instance or Static section) without a generic interface, the
        /// instance's data type reference; or, with a generic interface and compile set, the
        /// instruction itself. With a generic interface and compile false, only the code-block case
        /// yields a value, so BlockInterfaceInfo can end up null.
        /// </summary>
        public void SetBlockInterfaceInfo(IReference[] op, int uID, bool compile, IIdent oldCallee)
        {
            if (op == null)
            {
                return;
            }
            if (op.Length == 0)
            {//should not happen except library is missed partly
                return;
            }

            IBlockInterfaceInfo callinterface = null;
            CrossRefLocation crossRef = GetXRefLocation(uID, CompileUnit.RefID);
            UId = uID;
            if (op[0].Operand is ICodeBlockOperand)
            { //e.g. FC is global defined and named FC
                callinterface = this.IdentManager.IdentFactory.CreateBlockInterfaceInfo(crossRef, (op[0].Operand as IIdent).RefId);
            }
            else if (GenericInterface == null)
            {
                IInterfaceAccess callFBIdent = op[0].Operand as IInterfaceAccess;
                if (callFBIdent != null)
                {
                    // Instance and Static sections mark a call through an instance held inside the
                    // calling block.
                    if (callFBIdent.Section == DataSection.Instance || callFBIdent.Section == DataSection.Static)//instance
                    {
                        CreateMultiFBIdent(op); //update references
						if (callFBIdent.DataTypeReference != null)
						{
							callinterface = this.IdentManager.IdentFactory.CreateBlockInterfaceInfo(crossRef, callFBIdent.DataTypeReference.RefId);
						}
						else
						{
							var oldIdent = oldCallee as IBlockInterfaceInfo;
							// When the instance has no data type reference, the old callee's
							// type-operand location at the first operand's UId is removed so it no
							// longer shows as referenced.
							if ((oldCallee is IBlockInterfaceInfo) && oldIdent.TypeOperandRefId != 0)
							{
								(IdentManager as IIdentManagerExternal).DeleteLocation(GetXRefLocation(op[0].UId, CompileUnit.RefID), oldIdent.TypeOperandRefId);
							}
						}
                    }
                }
            }

            if (GenericInterface != null)
            {
                if (compile)
                {
                    callinterface = CreateBlockInterfaceFromInstruction();
                }
            }

            if (GenericInterface == null)
            {
                //checking in CrossRef
                if (BlockInterface_ParameterChanged(oldCallee, callinterface))
                {
                    if (oldCallee != null && oldCallee.RefId != callinterface.RefId)
                    {
                        (IdentManager as IIdentManagerExternal).DeleteLocation(crossRef, callinterface.RefId);
                    }
                    callinterface = oldCallee as IBlockInterfaceInfo;
                }
            }
            BlockInterfaceInfo = callinterface;           
        }

        /// <summary>
        /// paraNum is 1-based. A number past the end of Para, or a null Para, is silently ignored.
        /// </summary>
        public void SetFormalUId(int paraNum, int uid)
        {
            if (paraNum < 1)
            {
                throw new ArgumentOutOfRangeException("paraNum", "num must be greater or equal to 1");
            }
            if (Para == null || Para.Length < paraNum)
            {
                return;
            }
            Para[paraNum - 1].FormalUId = uid;
        }

        /// <summary>
        /// Assigns a fresh uid only when the slot has none (value &lt;= 0) and a provider exists.
        /// Existing positive uids are kept.
        /// </summary>
        private void SetFormalUId(int paraNum)
        {
            if (paraNum < 1)
            {
                throw new ArgumentOutOfRangeException("paraNum", "num must be greater or equal to 1");
            }
            if (Para == null || Para.Length < paraNum)
            {
                return;
            }
            if (Para[paraNum - 1].FormalUId <= 0 && UidProvider != null)
            {
                SetFormalUId(paraNum, UidProvider.GetUId());
            }
        }


        /// <summary>
        /// The Used flag keeps an ident from being appended twice. An ident already marked Used is
        /// skipped. The list is created on first use.
        /// </summary>
        public void AddStartLifetime(IIdent ident)
        {
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            if (ident.Used)
            {
                return;
            }
            if (LifetimeStarts == null)
            {
                m_LifetimeStarts = new List<IIdent>();
            }
            ident.Used = true;
            LifetimeStarts.Add(ident);
        }

        /// <summary>
        /// Returns false when the 1-based slot does not exist. For a special call info, only a
        /// DateTime or LDateTime constant counts as valid. Any other operand is stored with
        /// OperandProperty INVALID, and that state is copied into the call's Valid. For ordinary
        /// calls the operand is stored and its ExpressionProperty is marked VALID.
        /// </summary>
        public bool SetActPara(int num, IReference parameter)
        {
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            if (Para == null || Para.Length < num)
            {
                return false;
            }
            if (parameter.Operand != null)
            {
                AddStartLifetime(parameter.Operand);
            }
            if ((IsSpecialCallInfo))
            {
                TokenProperty OperandProperty;
                if (parameter.Operand is IConstant)
                {
                    IConstant someConstant = parameter.Operand as IConstant;
                    if ((someConstant.Type.TypeClass != TypeClass.DateTime) && (someConstant.Type.TypeClass != TypeClass.LDateTime))
                        OperandProperty = TokenProperty.INVALID;
                    else
                        OperandProperty = TokenProperty.VALID;
                }
                else
                    OperandProperty = TokenProperty.INVALID;

                Para[num - 1].Operand = parameter;
                Para[num - 1].OperandProperty = OperandProperty; 

                if (OperandProperty != TokenProperty.VALID)
                    Valid = OperandProperty;
            }
            else
            {
                Para[num - 1].Operand = parameter;
                Para[num - 1].ExpressionProperty = TokenProperty.VALID;
            }
            return true;
        }

        /// <summary>
        /// Comments are keyed by position within the parameter. A taken position moves the item to
        /// the next free one. Example: positions 2 and 3 in use, an item asking for 2 is stored at
        /// 4 and its CommentPosition is updated to match.
        /// </summary>
        public bool SetActParaComment(int num, ICommentItem commentItem)
        {
            if (commentItem == null)
            {
                throw new ArgumentNullException("commentItem");
            }
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }
            if (Para[num - 1].Comment == null)
            {
                Para[num - 1].Comment = new Dictionary<int, ICommentItem>();
            }
            int commentPos = commentItem.CommentPosition;
            while (Para[num - 1].Comment.ContainsKey(commentPos))
            {
                commentPos++;
            }
            commentItem.CommentPosition = commentPos;
            Para[num - 1].Comment[commentItem.CommentPosition] = commentItem;
            return true;
        }

        /// <summary>
        /// Returns the enum text of the section, which is the default section when the number is
        /// unknown.
        /// </summary>
        public string GetFormalSectionString(int num)
        {
            return GetFormalSection(num).ToString();
        }

        /// <summary>
        /// Prefers the block interface's GenericName, then its Name, then the expanded library
        /// parameter name. An unknown number gives an empty string.
        /// </summary>
        public string GetFormalParaSymbol(int num)
        {
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }

            if (IsBlockParameterInfo(num))
            {
                string name = m_BlockInterfaceInfo.BlockParameterInfos[num - 1].GenericName;
                if (string.IsNullOrEmpty(name))
                {
                    name = m_BlockInterfaceInfo.BlockParameterInfos[num - 1].Name;
                }
                return name;
            }
            else if (IsLibraryParameterExpanded(num))
            {
                return LibraryParameterExpanded[num - 1].Name;
            }
            return "";
        }

        /// <summary>
        /// With a generic interface and no Para yet, the expanded library parameters are rebuilt
        /// when they are missing or the template types have changed, before m_Para is read again.
        /// </summary>
        public int ParaNum {
            get
            {
                if (m_Para == null && m_GenericInterface != null)
                {
                    if (m_LibraryParameterExpanded == null || m_templateType.IsChanged)
                    {
                        this.UpdateLibraryParameterExpanded();
                    }
                }
                
                if (m_Para == null)
                {
                    return 0;
                }
                return m_Para.Length;
            }
            // Resizes Para only when the length changes. When shrinking, and unless LogOnlyError
            // is set, the cross-references of the dropped operands are deleted. Example: 3 to 2
            // deletes slot 3's reference; 2 to 4 keeps the first two and adds two fresh slots with
            // Num 3 and 4.
            set
            {
                if (m_Para == null || m_Para.Length != value)
                {
                    if (m_Para != null && (!LogOnlyError))
                    {
                        for (int i = value; i < m_Para.Length; i++)
                        {
                            if (m_Para[i].Operand != null && m_Para[i].Operand.Operand != null)
                            {
                                DeleteParameter(m_Para[i].Operand.Operand.RefId, m_Para[i].Operand.UId);
                            }
                        }
                    }
                    var newPara = new Parameter[value];
                    for (int i = 0; i < newPara.Length ; i++)
                    {
                        // Parameter is assigned field by field inside a fresh array, so it is a
                        // value type. Defaults are written first, and retained slots then
                        // overwrite them with their old Num and properties.
                        newPara[i].ExpressionProperty = newPara[i].OperandProperty = TokenProperty.VALID;
                        newPara[i].Num = i + 1;
                        if (m_Para != null && i < m_Para.Length)
                        {
                            newPara[i] = m_Para[i];
                        }
                    }

                    m_Para = newPara;
                }
            }
        }
        public IIdent IDB
        {
            get
            {
                return this.m_IDB;
            }
            set
            {
                this.m_IDB = value;
            }
        }
        public int IDB_UId
        {
            get
            {
                return this.m_IDB_UId;
            }
            set
            {
                this.m_IDB_UId = value;
            }
        }
        /// <summary>
        /// A local instance is shown by name. Any other instance is cast to IDBBlock, and that cast
        /// throws if it is of another kind.
        /// </summary>
        public string IDBAbsOperandString
        {
            get
            {
                if (m_IDB == null)
                {
                    return null;
                }
                if (m_IDB.Scope == OperandScope.Local) 
                {
                    return m_IDB.Name;
                }
                return ((IDBBlock)m_IDB).AbsDispString;
            }
        }   

        public bool HasInstance
        {
            get
            {
                return m_GlobalInstance;
            }
        }

        /// <summary>
        /// Requires m_IDB to be set, because it is dereferenced without a check.
        /// </summary>
        public string IDBOperandString
        {
            get
            {
                return m_IDB.Name;
            }
        }
        /// <summary>
        /// Returns the actual operand's display text, or an empty string for an unknown or
        /// unassigned slot.
        /// </summary>
        public string GetActParaOperandString(int num)
        {
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }
            if (Para != null && Para.Length > num - 1 && Para[num - 1].Operand != null && Para[num - 1].Operand.Operand != null)
            {
                return Para[num - 1].Operand.Operand.Display();
            }
            return "";
        }
        /// <summary>
        /// Checks the number and then returns null for every valid number.
        /// </summary>
        public ITypeInfo GetFormalTypeInfo(int num)
        {
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }
            return null;
        }

        /// <summary>
        /// Reads until the CallInfo end element. A ParaExpression selects the slot (FPNum, 1-based)
        /// and sets its ExpressionProperty, or UNKNOWN when the attribute is missing. LC/BC items
        /// become comments of that slot. An OpdAccess with a nonzero RefId is resolved through the
        /// block's ident manager and stored with its UId. Any other node is skipped and counts as
        /// failure. A null reader skips the loop and counts as success.
        /// </summary>
        public bool ParseActualXml(XmlReader reader)
        {
            bool retValue = true;
            int ExpressionNumber = -1;
            if (reader != null)
            {
                while (!(reader.Name == "CallInfo" && reader.NodeType == XmlNodeType.EndElement))
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "ParaExpression")
                    {
                        m_CurrentTokenNumber = 1; //token after this one is actual parameter and it's first token has number 1
                        ExpressionNumber = int.Parse(reader["FPNum"]);
                        if (reader["TokenProperty"] != null)
                            Para[ExpressionNumber - 1].ExpressionProperty = (TokenProperty)Enum.Parse(typeof(TokenProperty), reader["TokenProperty"], true);
                        else
                            Para[ExpressionNumber - 1].ExpressionProperty = TokenProperty.UNKNOWN;

                        //in Syntax Check Phase, E_mark is invalid if the E_Mark is the actual parameter of the function,
                        // at same way, System variable is invalid if it is the actual parameter of the function
                        //so it need to save when parse AwlExpression, while, after Call Instruction(all the parameter type)
                        //are decided by Platform Dynamic Type System, these variables are set agin to valid
                        if ((Para[ExpressionNumber - 1].ExpressionProperty != TokenProperty.VALID) && Valid == TokenProperty.VALID)
                            Valid = Para[ExpressionNumber - 1].ExpressionProperty;

                        reader.Read();
                        reader.MoveToContent();
                    }
                    else if (reader.Name == "LC" || reader.Name == "BC")
                    {
                        CommentItem comment = new CommentItem();
                        comment.ParseXML(reader, Parser.Mnemonic);
                        // ExpressionNumber is -1 when the comment lies outside a ParaExpression.
                        SaveComment(comment, ExpressionNumber);
                        m_CurrentTokenNumber++;
                    }
                    else if (reader.NodeType == XmlNodeType.Element && reader.Name == "OpdAccess")
                    {
                        String actpara_refid = reader["RefId"];
                        int refid = int.Parse(actpara_refid);
                        if (refid != 0)
                        {
                            IOperand opd = ((m_Block as IIECPLObject).IdentManager.Get(refid) as IOperand);
                            // An OpdAccess outside a ParaExpression has no slot to fill and counts
                            // as failure.
                            if (ExpressionNumber != -1)
                            {
                                Para[ExpressionNumber - 1].Operand = new AwlReference(int.Parse(reader["UId"]), opd as IIdent);
                            }
                            else
                            {
                                retValue = false;
                            }
                        }
                        else
                        {
                            retValue = false;
                        }
                        reader.Read();
                        reader.MoveToContent();
                        m_CurrentTokenNumber++;
                    }
                    else if (reader.Name == "ParaExpression" && reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.Read();
                        reader.MoveToContent();
                        // Cleared so later items are not attached to the parameter just closed.
                        ExpressionNumber = -1;
                    }
                    else
                    {
                        reader.Read();
                        reader.MoveToContent();
                        retValue = false;
                    }
                }
            }
            // Success sets Valid to VALID, replacing any value copied from an expression property
            // in the loop. Failure downgrades only a VALID state to UNKNOWN.
            if (retValue) 
                Valid = TokenProperty.VALID;
            else if (Valid == TokenProperty.VALID)
                Valid = TokenProperty.UNKNOWN;
            return retValue;

        }


        /// <summary>
        /// Looks at the block interface first and then at the expanded library parameters. An
        /// unknown number gives default(DataSection).
        /// </summary>
        public DataSection GetFormalSection(int num)
        {
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }

            if (IsBlockParameterInfo(num))
            {
                return BlockInterfaceInfo.BlockParameterInfos[num - 1].Section;
            }
            else if (IsLibraryParameterExpanded(num))
            {
                return LibraryParameterExpanded[num - 1].Section;
            }
            return default(DataSection);
        }

        /// <summary>
        /// True only when the formal parameter's type class is Bool. The section is not checked.
        /// </summary>
        public bool GetActParaBoolIn(int num)
        {
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }

            if (IsBlockParameterInfo(num))
            {
                return BlockInterfaceInfo.BlockParameterInfos[num - 1].Type.TypeClass == TypeClass.Bool;
            }
            else if (IsLibraryParameterExpanded(num))
            {
                return LibraryParameterExpanded[num - 1].Type.TypeClass == TypeClass.Bool;
            }
            return false;
        }

        /// <summary>
        /// An unknown number yields a new undefined type rather than null.
        /// </summary>
        public ISplSwType GetFormalSWType(int num)
        {
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }

            if (IsBlockParameterInfo(num))
            {
                return this.BlockInterfaceInfo.BlockParameterInfos[num - 1].Type;
            }
            else if (IsLibraryParameterExpanded(num))
            {
                return LibraryParameterExpanded[num - 1].Type;
            }

            return TypeSystemUtilities.CreateUndefOperandSoftwareType();
        }
        
        /// <summary>
        /// Returns the Para array itself, which may be null, so callers see live entries.
        /// </summary>
        public IEnumerable<Parameter> GetActParams()
        {
            return Para;
        }
        public IReference GetActPara(int num)
        {
            if (num < 1)
            {
                throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            }
            if (Para != null && Para.Length > num - 1)
            {
                return Para[num - 1].Operand;
            }
            return null;
        }

        /// <summary>
        /// Maps a library syntax-check formal number (1-based) to a 0-based Para index by comparing
        /// formal names. Returns -1 when state is missing or no name matches.
        /// </summary>
        private int GetActParaNum(ILibElementSpecificSyntaxCheckData paraNum)
        {
            if (GenericInterface == null || Para == null)
            {
                return -1;
            }

            string formalName = GenericInterface.LibraryParameterInfo[paraNum.FormalParamNum - 1].Name;
            for (int i = 0; i < Para.Length; i++)
            {               

                if (this.GetFormalParaSymbol(i + 1) == formalName)
                {
                    return i;
                }
            }
            return -1;
        }

        #region ICallInfoInternal メンバ

        public IIdent Callee
        {
            get
            {
                return m_Callee;
            }
            set
            {
                m_Callee = value;
            }
        }

        #endregion

        public bool HasEN
        {
            get
            {
                return m_EN;
            }
            set
            {
                m_EN = value;
            }
        }

        #region ICallInfo2 メンバ

        /// <summary>
        /// When true, SetActPara accepts only DateTime and LDateTime constants as valid operands.
        /// </summary>
        public bool IsSpecialCallInfo
        {
            get
            {
                return m_IsSpecialCallInfo;
            }
            set
            {
                m_IsSpecialCallInfo = value;
            }
        }

        #endregion
    }
}
