/*
 * Checks the operands and interfaces of call boxes, polymorphic instruction boxes, IEC
 * counter/timer boxes and calc boxes in a diagram net. Each problem is reported through
 * NetCheckErrorLogger, keyed by the UId of the part or operand. CheckCallBoxOperand works out the
 * callee's type class in one of three ways and then dispatches to the FB, FC or default ident
 * checks. Pin names come from the library parameter first; for call boxes, a numeric pin UId is
 * mapped onto the callee's 1-based parameter list instead. CheckPolymorphicPart validates
 * generated generic interfaces in stages, so that errors found in early stages suppress the later
 * invocation check.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeClasses;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.BaseConnect;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    /// <summary>
    /// Implementation of FLD net syntax check
    /// </summary>
    internal partial class FldNetCheck : NetCheckBase, IFLDNetCheck, INetCheckForFLDPossiblePinTypes
    {
        /// <summary>
        /// Get type of block (OB, FB and FC) from a call part by using the block IF ident.
        /// </summary>
        /// <param name="part">FLD call part</param>
        /// <returns>The type class of the callee</returns>
        private TypeClass GetBlockType(IFLDPart part)
        {
            // A part that is not a call, or a call that does not cast to IFLDCallPart, falls
            // through to TCL_UNDEFINED.
            if (part.IsCall)
            {
                if (part as IFLDCallPart is IFLDCallPart callPart)
                {
                    return IdentInfo.GetCalleeType(part.Net.Dependency.IdentManager, callPart.BlockIF);
                }
            }

            return TypeClass.TCL_UNDEFINED;
        }

        /// <summary>
        /// With PinDirection.None, no section is derived from the direction, and the section result
        /// is thrown away.
        /// </summary>
        private string GetPinName(IFLDPart part, IFLDPinInstance pin)
        {
            return GetPinName(part, pin, PinDirection.None, out _);
        }

        /// <summary>
        /// Priority order: the library parameter name; otherwise, for call box gates, the callee
        /// interface mapping; otherwise only the section is set from pinDir. In that last case the
        /// returned name stays empty.
        /// </summary>
        private string GetPinName(IFLDPart part, IFLDPinInstance pin, PinDirection pinDir, out Section pinSection)
        {
            pinSection = Section.NotSet;
            string pinName = "";
            if (pin.LibParameter != null)
            {
                if (pin.LibParameter != null)
                {
                    if (!string.IsNullOrEmpty(pin.LibParameter.Name))
                    {
                        pinName = pin.LibParameter.Name;
                    }

                    //add for unconnected pins the uids (for the syntheticPl code generation)
                    else if (pin.UId.Name == PinNames.Undefined)
                    {
                        // pinName is still empty here, so += just assigns the UId string; this
                        // gives an unnamed pin a distinct name.
                        pinName += pin.UId.ToString();
                    }
                    // The section comes from the library parameter even when no name could be
                    // taken from it.
                    pinSection = pin.LibParameter.Section;
                }
            }
            else if (part != null && part.Gate != null && part.GateFacade.FamilyFacade.FamilyType == FamilyType.CallBox)
            {
                // pinName is empty at this point, so GetPinNameCallboxs falls back to the pin UId
                // string whenever the callee interface exists.
                pinName = GetPinNameCallboxs(part.AsCallPart, pin, pinName, out pinSection);
            }
            else if (pinDir == PinDirection.In)//for block calls
            {
                // Without a library parameter or call box gate, only the section is derived from
                // the direction. In, InOut and Out map to InVar, InOut and Out; None leaves
                // NotSet.
                pinSection = Section.InVar;
            }
            else if (pinDir == PinDirection.InOut)
            {
                pinSection = Section.InOut;
            }
            else if (pinDir == PinDirection.Out)
            {
                pinSection = Section.Out;
            }

            return pinName;
        }

        /// <summary>
        /// Returns inputPinName unchanged, with section NotSet, when there is no call part or the
        /// callee has no block interface.
        /// </summary>
        private string GetPinNameCallboxs(IFLDCallPart callPart, IFLDPinInstance pin, string inputPinName, out Section pinSection)
        {
            pinSection = Section.NotSet;
            if (callPart == null)
            {
                return inputPinName;
            }
            IBlockInterfaceInfo caleeIf = callPart.BlockIF;
            string pinName = inputPinName;

            if (caleeIf == null)
            {
                return pinName;
            }

            if (string.IsNullOrEmpty(pinName))
            {
                // An empty name is replaced by the pin's UId string, which is then tried as a
                // parameter index.
                pinName = pin.UId.ToString();
            }

            short index;
            // A name that parses as a short is treated as a 1-based index into the callee's
            // parameters. For example, "3" with five parameters yields the name and section of
            // BlockParameterInfos[2]. "0", "6" or a non-numeric name keeps the name as is, with
            // section NotSet.
            if (short.TryParse(pinName, out index))
            {
                int pinCount = 0;
                if(caleeIf.BlockParameterInfos != null)
                    pinCount = caleeIf.BlockParameterInfos.Count;
                if (index > 0 && index <= pinCount)
                {
                    if(caleeIf.BlockParameterInfos != null)
                    {
                        pinName = caleeIf.BlockParameterInfos[index - 1].Name;
                        pinSection = caleeIf.BlockParameterInfos[index - 1].Section;
                    }
                }
            }
            
            return pinName;
        }

        private IMemberContainer GetInterfaceItemsOperandTypeForArray(IIdent ident, out string typeName)
        {
            // typeName is first taken from the ident itself and is kept when no array container is
            // found.
            typeName = IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null);
            
            IMemberContainer navItem;//get navItem of UDT and StructType
            bool childExist;
            // On failure, GetArrayTypeInfoFromIdent has set navItem to null, so null is returned
            // with the ident-based type name.
            if (!GetArrayTypeInfoFromIdent(ident, out navItem, out childExist))
            {
                return navItem;
            }

            // udt datatype -> var type, array etc.
            if(navItem != null)
            {
                // When a container exists, its TypeName replaces the ident-based name, e.g. the
                // element type of a UDT or struct array.
                typeName = navItem.TypeName;
            }
            return navItem;
        }

        private IMemberContainer GetUDTStructTypeInfoFromIdent(IIdent ident, bool isPlusTarget)
        {
            // Idents that do not implement the storage interface only yield a container on a plus
            // target, and only for a global or instance DB. In that case the STAT section of its
            // member data view is returned.
            if(!(ident is ISimaticStorage))
            {
                if(isPlusTarget)
                {
                    if (ident is IDBBlockInternal identDB)
                    {
                        var db = identDB.TypeOfDB;
                        if (db == DatablockType.GLOBAL ||
                            db == DatablockType.INSTANCE)
                        {
                            IMemberDataView navSiBase = identDB.GetMemberDataView();
                            // A missing or disposed data view, or one without children, gives
                            // null, as do all other DB kinds and non-DB idents.
                            if (navSiBase != null && !navSiBase.IsDisposed && navSiBase.Children != null)
                            {
                                var navItem = navSiBase.Children.GetBySection(Section.STAT);
                                if(navItem != null)
                                {
                                    return navItem;
                                }
                            }
                        }
                    }
                }
                return null;
            }
            return SyntaxChecker.GetInterfaceMember(ident);
        }

        /// <summary>
        /// Thin wrapper: navItem stays null when SyntaxChecker fails, while childExist is passed
        /// through from SyntaxChecker in both cases.
        /// </summary>
        private bool GetArrayTypeInfoFromIdent(IIdent ident, out IMemberContainer navItem, out bool childExist)
        {
            navItem = null;
            IMemberContainer navGroup;
            if (!SyntaxChecker.GetArrayTypeInfoFromIdent(ident, out navGroup, out childExist))
            {
                return false;
            }
            navItem = navGroup;
            return true;
        }

        private void CheckIecCounterTimerOperand(IFLDPart part)
        {
            // This Cd input pin is built only to give CheckOperand a pin and a UId; it is not part
            // of the net.
            var pin = new Pin(PinID.Get(PinNames.Cd), false)
            {
                Dir = PinDirection.In
            };

            if (part.AsCallPart.CodeBlock != null)
            {
                // A code block without an ident is reported as a null-ident error and is not
                // marked Visited; otherwise it is checked and then marked.
                if (part.AsCallPart.CodeBlock.Ident == null)
                {
                    GenerateErrorNullIdent(part.AsCallPart.CodeBlock, part.AsCallPart.CodeBlock.UId);
                }
                else
                {
                    var pinRef = part.AsCallPart.CodeBlock;
                    CheckOperand(pinRef, part, pin, pin.UId);
                    part.AsCallPart.CodeBlock.Visited = true;
                }
                    
            }

            // Only instruction parts go through the instance DB step. An existing DB is checked
            // and marked Visited; a missing one is reported as ident-not-found against the part
            // itself.
            if (part as IFLDInstructionPart is IFLDInstructionPart instPart && instPart.DataBlock != null)//test of existence for a block call
            {
                var pinRef = instPart.DataBlock;
                CheckOperand(pinRef, part, pin, pin.UId);
                pinRef.Visited = true;
            }
            else if (part as IFLDInstructionPart is IFLDInstructionPart netElem && netElem.DataBlock == null)
            {
                NetCheckErrorLogger.GenerateError(netElem.UId, BlockLogicError.BL_ERR_IDENT_NOT_FOUND);
            }
        }

        private void CheckCalcBox(IFLDPart part)
        {
            // A null part, or a part that is not a calc box, is silently skipped. A fresh
            // CheckCalcEquation is used on each call, and only a code other than BL_NO_ERROR is
            // logged, together with its parameters.
            var calcPart = part?.AsCalcPart;
            if (calcPart != null)
            {
                var calcCheck = new CheckCalcEquation();
                BlockLogicError errorCode;
                string[] errorParams;
                calcCheck.CheckEquation(calcPart, out errorCode, out errorParams);
                if(errorCode != BlockLogicError.BL_NO_ERROR)
                {
                    NetCheckErrorLogger.GenerateError(part.UId, errorCode, errorParams);
                }
            }
        }

        private void CheckCallBoxOperand(IFLDPart part)
        {
            // The call validity check runs for every part kind before the callee type is
            // determined.
            CheckIsCallValid(part);

            TypeClass calleeType;
            // For plain call parts, the callee type comes from the static type of the code block
            // ident, so AsCallPart.CodeBlock.Ident is assumed to be set here.
            if (!(part is IFLDInstructionPart))
            {
                //get the type of the block by looking for its static type
                calleeType = IdentInfo.TypeFromIdentForSyntaxCheck(part.AsCallPart.CodeBlock.Ident, IsPlusTarget);
           
                IWorkingContext workingContext = WorkingContext;
                // The failsafe classifier is loaded at runtime from the working context. If no
                // IClassifier comes back, or the ident does not resolve to a block through
                // ICodeBlockOperand, no caller authorization check is made.
                if (workingContext.DlcManager.Load("Siemens.Welrator.Safety.Tia.FClassifier.FailsafeClassifierService") is IClassifier classifier)
                {
                    var codeBlockId = part.AsCallPart.CodeBlock.Ident;
                    IBlock instructionBusinessLogicBlock = (IBlock)(codeBlockId as ICodeBlockOperand)?.GetBlockBL();
                    if (instructionBusinessLogicBlock != null)
                    {
                        ClassifierResult result = classifier.HasCallerAuthorizationToCall(Parent, instructionBusinessLogicBlock);
                        // A NOK result logs an authorization error. A mixed safety/standard result
                        // logs BL_ERR_CALL_SAFETY for a fail-safe callee ident and
                        // BL_ERR_CALL_STANDARD otherwise. Any other result logs nothing.
                        if (result == ClassifierResult.AuthorizationToCallNOK)
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_ERR_CALLER_AUTHORIZATION_NOK);
                        }
                        else if (result == ClassifierResult.SafetyAndStandardCallGeneratingWarning)
                        {
                            var errorType = codeBlockId.FailSafe ? BlockLogicError.BL_ERR_CALL_SAFETY : BlockLogicError.BL_ERR_CALL_STANDARD;
                            NetCheckErrorLogger.GenerateError(part.UId, errorType);
                        }
                    }
                }
            }
            else if(part.IsLREFCall && part.AsCallPart.BlockIF != null)
            {
                // LREF calls with a block interface take the callee type from that interface
                // through the ident manager, as GetBlockType does.
                calleeType = IdentInfo.GetCalleeType(part.Net.Dependency.IdentManager, part.AsCallPart.BlockIF);
            }
            //Call for polymorphic instructions
            else
            {
                // All other instruction parts are treated as polymorphic boxes.
                calleeType = DetermineInstanceOnPolymorphicBox(part);
            }

            switch (calleeType)
            {
                case TypeClass.TCL_FUNCTION_BLOCK:
                {
                    ISplSwType[] paramTypes = new ISplSwType[2];
                    // An FB instance operand may be an instance DB (plus target) or the TO
                    // variant, or else any DB. For a system FB below, the second accepted type is
                    // STRING instead of DB_ANY.
                    paramTypes[0] = IsPlusTarget ? GetSplType(TypeClass.TCL_INSTANCE_DB) : GetSplType(TypeClass.TCL_INSTANCE_DB_TO);
                    paramTypes[1] = GetSplType(TypeClass.TCL_DB_ANY);
                    CheckFBBlockOperand(part, paramTypes);
                }
                break;

                case TypeClass.TCL_SYSTEM_FUNCTION_BLOCK:
                {
                    ISplSwType[] paramTypes = new ISplSwType[2];
                    paramTypes[0] = IsPlusTarget ? GetSplType(TypeClass.TCL_INSTANCE_DB) : GetSplType(TypeClass.TCL_INSTANCE_DB_TO);
                    paramTypes[1] = GetSplType(TypeClass.TCL_STRING);
                    CheckFBBlockOperand(part, paramTypes);
                }
                break;

                case TypeClass.TCL_FUNCTION:
                case TypeClass.TCL_SYSTEM_FUNCTION:
                    // FCs and system FCs are checked with ident validation switched on, unlike the
                    // consistency pass.
                    CheckFCBlockOperand(part, true);
                    break;

                case TypeClass.TCL_ORGANIZATION_BLOCK:
                    // OBs cannot be called, so this always logs an error with the "Block_OB"
                    // parameter.
                    NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_ERR_ILLEGAL_CALL_ORG_BLOCK, "Block_OB");
                    break;

                default:
                {
                    // For any other type, only an attached data block ident is checked, by its
                    // display text. Without one, nothing is logged here.
                    var identCDB = part.AsCallPart?.DataBlock?.Ident;
                    if (identCDB != null)
                    {
                        CheckIdent(part.AsCallPart.DataBlock.UId, identCDB, identCDB.Display());
                    }
                }
                break;
            }//end if switch
        }

        private new bool CheckPolymorphicPart(IFLDPart part)
        {
            // Returns false for non-instruction parts, for an invalid generic interface, and
            // whenever an error was logged or no invocation fits. Returns true when an invocation
            // fits, and for parts that are always used as an instance.
            if (!(part is IFLDInstructionPart partInstruction))
            {
                return false;
            }

            if (partInstruction.GetTypeOfCodeGeneration() == TypeOfCodeGeneration.GeneratedInterFace)
            {
                
                bool hasError = false;
                IList<ISplSwType> paramTypeP = null;
                if (partInstruction.GenericInterface != null)
                {
                    // Only the second template parameter list (paramTypeP) is used from the seven
                    // outputs.
                    partInstruction.GetTemplateParameterLists(out _, out paramTypeP, out _, out _, out _, out _, out _);
                }
                else
                {
                    // A missing generic interface or parameter list throws PartException instead
                    // of logging a net error.
                    throw new PartException("GenericInterface is null.");
                }

                if (paramTypeP == null)
                {
                    throw new PartException("paramTypeP is null.");
                }
                //search for invalid data types
                for (int i = 0; i < paramTypeP.Count; i++)
                {
                    // Each VOID entry logs "no appropriate datatype". Each UNDEFINED entry logs a
                    // wrong-type error naming the first defined type in the list. Two UNDEFINED
                    // entries therefore log two errors.
                    if (paramTypeP[i].TypeClass == TypeClass.TCL_VOID)
                    {
                        NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_ERR_NO_APPROPRIATE_DATATYPE);
                        hasError = true;
                    }
                    else if (paramTypeP[i].TypeClass == TypeClass.TCL_UNDEFINED)
                    {
                        var nonUndefType = GetNonUndefTypeFromList(paramTypeP);
                        NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_ERR_MANDATORY_WAS_ASSIGNED_WITH_WRONG_TYPE, nonUndefType);
                        hasError = true;
                    }
                }

                // An invalid generic interface returns false after the type errors above, skipping
                // the cardinality and invocation checks.
                if (partInstruction.GenericInterface != null && !partInstruction.GenericInterface.IsValid())
                {
                    return false;
                }

                //check for multiple mandatory parameter
                if (!hasError && paramTypeP.Count == 2)
                {
                    // Because no UNDEFINED entry survives the loop above, index 0 always sets
                    // currentType, and index 1 always logs one of the two errors. For example,
                    // [Int, Real] gives multiple data types naming both types, and [Int, Int]
                    // gives appears multiple times.
                    TypeClass currentType = TypeClass.TCL_UNDEFINED;
                    for (int i = 0; i < paramTypeP.Count; i++)
                    {
                        if (currentType == TypeClass.TCL_UNDEFINED)
                        {
                            currentType = paramTypeP[i].TypeClass; //check the rest of the list for multiple occurences
                        }
                        else if (currentType != paramTypeP[i].TypeClass)
                        {
                            NetCheckErrorLogger.GenerateError(part.UId,
                                BlockLogicError.BL_ERR_MANDATORY_HAS_MULTIPLE_DATA_TYPES,
                                EnumConverter.ToString(currentType),
                                EnumConverter.ToString(paramTypeP[i].TypeClass));
                            hasError = true;
                            break;
                        }
                        else
                        {
                            NetCheckErrorLogger.GenerateError(part.UId,
                                BlockLogicError.BL_ERR_MANDATORY_APPEARS_MULTIPLE_TIMES);
                            hasError = true;
                            break;
                        }
                    }
                }

                //check cardinalities
                var genIntf = partInstruction.GenericInterface;
                // This loop runs even when earlier errors were found, so cardinality errors can be
                // logged alongside them.
                for (int i = 0; i < genIntf.TemplateParameterInfo.Length; i++)
                {
                    TemplateParameter tmplParam = genIntf.TemplateParameterInfo[i];

                    if (tmplParam.Type == TemplateType.Cardinality)
                    {
                        // A fixed required count (anything but -1) must match exactly, and the
                        // part's count must also lie within [Min, Max]. For example, Min 2, Max
                        // 32, no fixed count and a current count of 1 logs the cardinality error
                        // with 1.
                        int minParamCnt = partInstruction.GenericInterface.GetTemplateCardinality2(tmplParam.Name, "Siemens.Welrator.IECPL");
                        int currentParamCnt = partInstruction.PartAttributes.GetCardinality(tmplParam.Name);


                        if ((minParamCnt != -1 && currentParamCnt != minParamCnt) ||
                            (currentParamCnt < tmplParam.Min || currentParamCnt > tmplParam.Max))
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_ERR_TMPL_CARDINALITY_UNKNOWN, currentParamCnt);
                            hasError = true;
                        }
                    }
                }

                //check whether at least one invocation style could be selected
                if (!hasError)
                {
                    // The invocation check runs only when no earlier stage logged an error.
                    if (CheckMandatoryErrorMessageOnPart(part))
                    {
                        return true;
                    }
                    else
                    {
                        var interfaceName = genIntf != null
                            ? genIntf.Display()
                            : "";
                        ErrorInfo ei;
                        // An empty interface display name gives the generic no-fitting-invocation
                        // error with the language string; otherwise the overload error names the
                        // interface.
                        if (string.IsNullOrEmpty(interfaceName))
                        {
                            ei = new ErrorInfo(part.UId, BlockLogicError.BL_ERR_NO_FITTING_INVOCATION, m_LanguageString);
                        }
                        else
                        {
                            ei = new ErrorInfo(part.UId, BlockLogicError.BL_ERR_BASE_CONNECT_RESOLVE_OVERLOAD_FUNCTION_DECLARATION_COMPATIBLE_TYPE_NAMED, interfaceName);
                        }

                        NetCheckErrorLogger.GenerateError(ei);
                    }
                }

                return false;
            }
            else
            {
                // For instruction parts without a generated interface, an instance DB attached to
                // an instruction that needs none is reported with the DB type name. The method
                // still returns true.
                var needsInstance = partInstruction.GenericInterface.NeedsInstance();
                var instanceDb = GetInstanceDBBlock(part);
                if (!needsInstance && instanceDb != null)
                {
                    NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_ERR_SFC_INSTANCE_IN_CONNECTION_NOT_SUPPORTED, instanceDb.Type.Name);
                }

                return true;//its a use always as inst
            }
        }

        /// <summary>
        /// Performs a consistency check for parts.
        /// </summary>
        private void CheckConsistencyParts()
        {
            // Two passes: every non-null instruction part first, then call parts that are not
            // instruction parts.
            foreach (var part in from a in Net.Parts.Values where a?.AsInstructionPart != null select a.AsInstructionPart)
            {
                CheckConsistencyPolymorphicPart(part);
            }
            foreach (var part in from a in Net.Parts.Values where a?.AsInstructionPart is null && a?.AsCallPart != null select a.AsCallPart)
            {
                CheckConsistencyPartInstance(part);
            }
        }

        private void CheckConsistencyPartInstance(IFLDCallPart part)
        {
            TypeClass tcl = TypeClass.TCL_UNDEFINED;
            // Only plain call parts with a code block ident are typed; all others stay
            // TCL_UNDEFINED and are skipped.
            if (part?.CodeBlock?.Ident != null && part.AsInstructionPart == null)
            {
                tcl = IdentInfo.TypeFromIdentForSyntaxCheck(part.CodeBlock.Ident, IsPlusTarget);
            }

            if (tcl == TypeClass.TCL_FUNCTION || tcl == TypeClass.TCL_SYSTEM_FUNCTION)
            {
                // Only FC and system FC callees are checked here, without ident validation, since
                // CheckCallBoxOperand does that with validation.
                CheckFCBlockOperand(part, false);
            }
        }

        private void CheckConsistencyPolymorphicPart(IFLDInstructionPart polymorphicPart)
        {
            if (polymorphicPart == null)
            {
                return;
            }

            if (polymorphicPart.GetTypeOfCodeGeneration() == TypeOfCodeGeneration.GeneratedInterFace)
            {
                // Only generated-interface parts whose generic interface exists but is invalid are
                // passed to CheckIsCallValid; null parts are ignored.
                if (polymorphicPart.GenericInterface != null && !polymorphicPart.GenericInterface.IsValid())
                {
                    CheckIsCallValid(polymorphicPart);
                }
            }
        }

        private string GetNonUndefTypeFromList(IList<ISplSwType> listOfType)
        {
            //search non UDF type

            if (listOfType == null)
            {
                // A null list, or a list with no defined type, yields "Undef".
                return "Undef";
            }

            for (int i = 0; i < listOfType.Count; ++i)
            {
                // Returns the name of the first entry that is not UNDEFINED, NOT_DEFINED or VOID.
                // For example, [UNDEFINED, Int] gives the string for Int.
                if (listOfType[i].TypeClass != TypeClass.TCL_UNDEFINED &&
                    listOfType[i].TypeClass != TypeClass.TCL_NOT_DEFINED &&
                    listOfType[i].TypeClass != TypeClass.TCL_VOID)
                {
                    return EnumConverter.ToString(listOfType[i].TypeClass);
                }
            }

            return "Undef";
        }

        private void CheckFCBlockOperand(IFLDPart part, bool shouldBeCheckedIdentIsValid)
        {
            bool isUsingCall = part.IsCall;

            // Instruction parts are never treated as calls here, even when IsCall is set, so
            // nothing is checked for them.
            if (part as IFLDInstructionPart != null)
            {
                isUsingCall = false;
            }

            if (isUsingCall)
            {
                // The code block is marked Visited before the optional ident validation, so it is
                // marked even if validation logs an error.
                part.AsCallPart.CodeBlock.Visited = true;

                //check if the parameter is valid symbol failing to check would result in generation of invalid code,
                //resulting in undefined behaviour at the synthetical language converter and/or compiler

                if (shouldBeCheckedIdentIsValid)
                {
                    CheckIdent(part.UId, part.AsCallPart.CodeBlock.Ident, string.Empty, true, GateCheckExceptionRule.None, true);
                }

                // An FC takes no instance, so any attached data block is reported against the data
                // block's UId with its type name.
                if (part.AsCallPart.DataBlock != null)
                    NetCheckErrorLogger.GenerateError(part.AsCallPart.DataBlock.UId, BlockLogicError.BL_ERR_SFC_INSTANCE_IN_CONNECTION_NOT_SUPPORTED, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(part.AsCallPart.DataBlock.Ident, null));
            }
        }

    }
}
