/*
 * Expands the parameter passing of a block call issued from a function block into copy-in and
 * copy-out statements, with optional debug-info callbacks. ExpandCallFromFB settles the callee's
 * effective type class, runs the matching instance-init routine, and then hands every parameter
 * pair to ExpandCallParameter. ExpandCallParameter walks the formal/actual pairs by index and sets
 * per-parameter context: the context UID, the convert callback, the language element id and the
 * debug callbacks. ExpandCallSequence then converts each pair, picks a numbered copy sequence from
 * the caller and callee block classes and expands it. The remaining helpers build the formal call
 * slot, handle string/char, date-time and slice conversions, and dispatch an actual operand to its
 * expander by operand kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Platform.DOLExternal.Processors;
using Siemens.Welrator.Lang.Platform.DOLExternal.Processors.Read_At_Compile_Time;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.CodeWriter;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.Processors.DIGeneration;
using Siemens.Welrator.Lang.Platform.DOLExternal.Processors.HelperClasses;
using Siemens.Welrator.Lang.prj.MC7bApp.MC7bBlockBuild;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.Diagnostics;
using Siemens.Welrator.PlcLanguages.IdentManager.Ident;
using Siemens.Welrator.PlcLanguages.IdentManager.Workflow;
using Siemens.Welrator.PlcLanguages.Interpreter;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLRegEx;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.Constants.Types.Range;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.MatrixType;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using DebugRequest = Siemens.Welrator.PlcLanguages.Compiler.DebugRequestFlags;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.PlcLanguages.Constants.Types;
using static Siemens.Welrator.PlcLanguages.Utilities.Logger;
using Siemens.Welrator.Lang.Platform.DOLExternal.Configuration;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSafety;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.Platform.DOLInternal.Processors.HelperClasses;
using Siemens.Welrator.Lang.Platform.DOLInternal.Transporters;
using Siemens.Welrator.Lang.Platform.DOLInternal.Processors.HelperClasses.Reference.Expand;
using Siemens.Welrator.Lang.API.BlockLogicInterface.ErrorMessage;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using TypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Expands every parameter of one call, pairing formal and actual parameters by position.
        /// For each pair it sets up per-parameter state, calls ExpandCallSequence, then tears that
        /// state down in reverse order. Each ExpandCallSequence call therefore sees only the
        /// callbacks, context UID and convert callback of its own parameter.
        /// </summary>
        private void ExpandCallParameter(Types.DOLExternal.TypeSystem.BlockClass callerType, Types.DOLExternal.TypeSystem.BlockClass calleeType,
          List<UIdValuePair<FormalAccessInfo>> formalparameters, List<UIdValuePair<ActualAccessInfo>> actualparameters,
          ICallExpandImplicitConvertHelper convertHelper, ICallParameterConvertResultCollector callParameterConvertResultCollector,
          ICallInfo callInfo)
        {
            // The caller's callback stack is set aside and a fresh one used, so only this call's
            // parameter callbacks are visible during expansion; the saved stack is put back after
            // the loop.
            var oldExpandCallbacks = m_ExpandCallbacks;
            m_ExpandCallbacks = new Stack<IPlusExpandCallback>();
            // The count comes from the formal list while the actual list is indexed with the same
            // i, so actualparameters must hold at least as many entries, in the same order.
            for (var i = 0; i < formalparameters.Count; i++)
            {
                var aUidValuePair = actualparameters[i];
                var fUidValuePair = formalparameters[i];

                // An element id of 1 or more marks a parameter tied to a language element. Only
                // such parameters push a context UID and get a convert callback and element id;
                // the matching block at the end of the iteration undoes exactly these three
                // settings.
                if (aUidValuePair.ElementId >= 1) 
                {
                    ContextUIds.Push(GetNextDebugInfoUid(aUidValuePair.CompileUnitId, aUidValuePair.ElementId));
                    m_ParameterConvertCallback = callParameterConvertResultCollector.CreateConvertCallback(aUidValuePair.ElementId);
                    m_ParameterLanguageElementId = aUidValuePair.ElementId;
                }

                // For LAD calls debug info is dropped for a parameter whose block parameter asks
                // for ReadOnlyWriteEnabled; a missing block parameter (null) still gets debug
                // info.
                var needsDebugInfo = DIManager.IsDebuggingEnabled;
                if (needsDebugInfo && callInfo.ProgrammingLanguage == BlockHandling.DOLExternal.ProgrammingLanguage.LAD)
                {
                    // GetActPara is indexed from one, hence i + 1 for the zero-based loop index.
                    var blockParameter = callInfo.GetActPara(i + 1);
                    needsDebugInfo = blockParameter == null || blockParameter.DebugRequest != DebugRequest.ReadOnlyWriteEnabled;
                }

                if (needsDebugInfo)
                {
                    // Two callbacks are pushed: the regular-access one first, then the
                    // call-parameter one on top. The two Pop calls after expansion must stay in
                    // step with these two pushes.
                    m_ExpandCallbacks.Push(new RegularAccessExpandDiCallback(m_DebugOperandReader,
                        new Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.LanguageElement[] {
                             new Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.LanguageElement(fUidValuePair.CompileUnitId, aUidValuePair.ElementId) }));

                    var diExpCallback = CallParameterExpandDiCallbackFactory.CreateCallBack(
                        fUidValuePair.Value.Section, fUidValuePair.CompileUnitId, fUidValuePair.ElementId, aUidValuePair.ElementId,
                        m_DebugOperandReader, m_DebugInfoCreator, m_CallExpandDiActions);
                    m_ExpandCallbacks.Push(diExpCallback);
                }

                // An L-stack overflow during expansion is tagged with this parameter's element id
                // and compile unit, then rethrown with a bare throw so its original stack trace is
                // kept.
                try
                {
                    ExpandCallSequence(callerType, calleeType, fUidValuePair, aUidValuePair, convertHelper, callInfo);
                }
                catch (LStackExceededExpectedException x)
                {
                    x.UID = aUidValuePair.ElementId;
                    x.NetID = fUidValuePair.CompileUnitId;
                    throw;
                }

                // Pops both callbacks pushed above, under the same needsDebugInfo condition that
                // pushed them.
                if (needsDebugInfo)
                {
                    m_ExpandCallbacks.Pop();
                    m_ExpandCallbacks.Pop();
                }
                if (aUidValuePair.ElementId >= 1)
                {
                    ContextUIds.Pop();
                    m_ParameterConvertCallback = null;
                    m_ParameterLanguageElementId = 0;
                }
            }
            // Restores the callback stack that was active before this call.
            m_ExpandCallbacks = oldExpandCallbacks;
        }

        /// <summary>
        /// Expands a call made from a function block and returns the old-call-style flag from
        /// whichever init routine ran. It returns false when the resolved type class matches none
        /// of the three branches; the parameters are still expanded in that case. The caller block
        /// class passed on is always FB.
        /// </summary>
        private bool ExpandCallFromFB(IPlusStatement plusStatement, List<UIdValuePair<FormalAccessInfo>> formalparameters,
          List<UIdValuePair<ActualAccessInfo>> actualparameters, ICallExpandImplicitConvertHelper convertHelper,
          ICallParameterConvertResultCollector callParameterConvertResultCollector)
        {
            bool isOldCallStyle = false;
            ICallInfo callInfo = plusStatement.CallInfo;
            IIdent callee = callInfo.IDB;
            bool isFcCall = false;
            bool isNotBeingProtected = false;
            // The cast throws InvalidCastException if the looked-up ident is not an ITypeOperand.
            ITypeOperand iecInstance = (ITypeOperand)this.IdentManager.Get(callInfo.BlockInterfaceInfo.TypeOperandRefId);
            TypeClass typeClass = iecInstance.Type.TypeClass;
            IInterfaceAccess interfaceAccess = null;
            // The interface access is searched in order: the statement's second operand, then the
            // instance DB ident, then the callee. The first non-null match wins.
            if (((IBaseStatement)plusStatement).Operands.Length > 1 && ((IBaseStatement)plusStatement).Operands[1] != null)
                interfaceAccess = ((IBaseStatement)plusStatement).Operands[1].Operand as IInterfaceAccess;

            if (interfaceAccess == null)
                interfaceAccess = callee as IInterfaceAccess;  

            if (interfaceAccess == null)
                interfaceAccess = callInfo.Callee as IInterfaceAccess; // Call FROM FB parameter

            // An interface access overrides the instance's type class. For the pointer-only kind
            // the result depends on the instance type. IEC_2004_FB_INSTANCE_POINTER becomes
            // IEC_2004_FB_STATIC and FB_INSTANCE_POINTER becomes IEC_2004_FB_INSTANCE; any other
            // instance type leaves typeClass unchanged.
            if (interfaceAccess != null)
            {
                if (interfaceAccess.Type.TypeClass == TypeClass.IEC_2004_FB_STATIC)
                    typeClass = TypeClass.IEC_2004_FB_STATIC;
                else if (interfaceAccess.Type.TypeClass == TypeClass.IEC_2004_FB_INSTANCE)
                    typeClass = TypeClass.IEC_2004_FB_INSTANCE;
                else if (interfaceAccess.Type.TypeClass == TypeClass.IEC_2004_FB_INSTANCE_POINTER_ONLY)
                {
                    if (iecInstance.Type.TypeClass == TypeClass.IEC_2004_FB_INSTANCE_POINTER)
                        typeClass = TypeClass.IEC_2004_FB_STATIC;
                    else if (iecInstance.Type.TypeClass == TypeClass.FB_INSTANCE_POINTER)
                        typeClass = TypeClass.IEC_2004_FB_INSTANCE;
                }
            }
            
            // The flag is computed from the type class after the override and only feeds
            // IsCallGlobal below.
            if (typeClass == TypeClass.C7_FC_CALL || typeClass == TypeClass.IEC_2004_FB_INSTANCE || typeClass == TypeClass.FB_INSTANCE_POINTER)
                isNotBeingProtected = true;

            bool call_IDB_isGlobal = IsCallGlobal(iecInstance, isNotBeingProtected);
            // FC pointer, FC and SFC calls share one init routine and are the only cases that set
            // isFcCall.
            if (typeClass == TypeClass.FC_POINTER || typeClass == TypeClass.C7_FC_CALL || typeClass == TypeClass.C7_SFC_CALL)
            {
                isOldCallStyle = ExpandInitFCGlobal(plusStatement, iecInstance, call_IDB_isGlobal);
                isFcCall = true;
            }
            else if (typeClass == TypeClass.IEC_2004_FB_STATIC || typeClass == TypeClass.IEC_2004_FB_INSTANCE)
            {
                isOldCallStyle = ExpandInitFBFBMulti(plusStatement, iecInstance, call_IDB_isGlobal);
            }
            else if (typeClass == TypeClass.FB_INSTANCE_POINTER || typeClass == TypeClass.IEC_2004_FB_INSTANCE_POINTER)
            {
                // Pointer-based FB calls need an explicit instance DB ident. A global access or DB
                // block goes through the global init, and any other ident is treated as a local
                // instance DB.
                if ((object)callee == null)
                    throw new PlusExpandException("Instance DB can not be null");
                if ((object) callee is IDBBlock || (object) callee is IGlobalAccess)
                {
                    isOldCallStyle = ExpandInitFBGlobal(plusStatement, iecInstance, callee, call_IDB_isGlobal);
                }
                else
                {
                    isOldCallStyle = ExpandInitFBFBLocalIDB(plusStatement, iecInstance, call_IDB_isGlobal);
                }
            }
            // InitPtr takes the current CopyIn value after the init routine has run and before any
            // parameter copy-in statements are added.
            ExpandedLinkList.InitPtr = ExpandedLinkList.CopyIn;
            // The callee block class is derived from the resolved type class, so the override
            // above decides which sequence table ExpandCallSequence uses.
            ExpandCallParameter(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB, BlockUtilities.OperandTypeToBlockType(typeClass),
                formalparameters, actualparameters, convertHelper, callParameterConvertResultCollector, callInfo);
            // ContainsFcCall is only ever set to true here and never cleared by this method.
            if (isFcCall)
            {
                ContainsFcCall = true;
            }
            return isOldCallStyle;
        }

        /// <summary>
        /// Expands one formal/actual pair. Copy-in conversions may first replace the actual access.
        /// A sequence number is then chosen from the caller/callee block classes and the actual and
        /// formal matrix types, and expanded. Copy-out conversions follow, then
        /// test-and-commissioning copies are registered. Expansion-local idents are released at the
        /// end of every parameter, so temporaries do not carry over to the next one.
        /// </summary>
        private void ExpandCallSequence(Types.DOLExternal.TypeSystem.BlockClass callerType, Types.DOLExternal.TypeSystem.BlockClass calleeType,
          UIdValuePair<FormalAccessInfo> formalParameterEx, UIdValuePair<ActualAccessInfo> actualParameter,
          ICallExpandImplicitConvertHelper impliciter, ICallInfo callInfo)
        {
            var access = actualParameter.Value;
            var formalParameter = formalParameterEx.Value;
            bool doOriginalCopies = true;
            // For string/char copies the conversion helper can take over the whole copy. When it
            // returns true, doOriginalCopies becomes false and the sequence and copy-out steps are
            // skipped.
            bool isStringCharCopy = PlusExpandUtilities.IsStringCharCopy(formalParameter, actualParameter.Value);

            if (isStringCharCopy)
            {
                doOriginalCopies = !(DoStringCopyInConversions(formalParameter, actualParameter.Value, impliciter, out access));
            }
            else
            {
                // The special copy-in conversion may replace access through its out parameter; the
                // original actual value is still used later for array bounds and copy-out.
                DoSpecialCopyInConverts(formalParameter, access, out access, impliciter);
            }

            if (doOriginalCopies)
            {
                // Stays -1 when calleeType matches none of the cases below, and -1 is then passed
                // as is to ExpandSequence.
                int sequenceNumber = -1;
                // Each callee class has two tables: a caller of FC uses the FC_ table, and any
                // other caller class uses the FB_ table.
                switch (calleeType)
                {
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB:
                        {
                            if (callerType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC)
                            {
                                sequenceNumber = PlusExpandSequences.GetSequenceFC_FB(access.ActualMatrixType, formalParameter.FormalMatrixType);
                            }
                            else
                            {
                                sequenceNumber = PlusExpandSequences.GetSequenceFB_FB(access.ActualMatrixType, formalParameter.FormalMatrixType);
                            }
                        }break;

                    // SFC_TYPE callees share the FC tables with FC callees.
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC:
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.SFC_TYPE:
                        {
                            if (callerType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC)
                            {
                                sequenceNumber = PlusExpandSequences.GetSequenceFC_FC(access.ActualMatrixType, formalParameter.FormalMatrixType);
                            }
                            else
                            {
                                sequenceNumber = PlusExpandSequences.GetSequenceFB_FC(access.ActualMatrixType, formalParameter.FormalMatrixType);
                            }
                        }break;

                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.SFB:
                        {
                            if (callerType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC)
                            {
                                sequenceNumber = PlusExpandSequences.GetSequenceFC_SFB(access.ActualMatrixType, formalParameter.FormalMatrixType);
                            }
                            else
                            {
                                sequenceNumber = PlusExpandSequences.GetSequenceFB_SFB(access.ActualMatrixType, formalParameter.FormalMatrixType);
                            }
                        }break;

                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.SFC:
                        {
                            if (callerType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC)
                            {
                                sequenceNumber = PlusExpandSequences.GetSequenceFC_SFC(access.ActualMatrixType, formalParameter.FormalMatrixType);
                            }
                            else
                            {
                                sequenceNumber = PlusExpandSequences.GetSequenceFB_SFC(access.ActualMatrixType, formalParameter.FormalMatrixType);
                            }
                        }break;
                }

                // An ANY-typed library parameter with an array actual is forced to sequence 1001,
                // replacing the table result. A null GenericInterface makes the comparison false.
                // SingleOrDefault throws if two library parameters share the formal's name.
                if (callInfo != null)
                {
                    if (callInfo.GenericInterface?.LibraryParameterInfo.SingleOrDefault(a => a.Name == formalParameter.BlockParameterInfo.Name)?.Type.TypeClass == TypeClass.ANY)
                    {
                        if (access?.Operand?.Type.TypeClass == TypeClass.ARRAY) {
                            sequenceNumber = 1001;
                        }
                    }
                }
                ExpandSequence(sequenceNumber, formalParameter, access, impliciter, callerType, calleeType, callInfo);
                // Array bounds are generated from the unconverted actual value, not from the
                // possibly replaced access.
                GenerateDynamicArrayBounds(formalParameter, actualParameter.Value);

                // For string/char copies that copy out, the converted access is converted back
                // into the original actual. All other parameters go through the special copy-out
                // conversion.
                if (isStringCharCopy && formalParameter.DoCopyOut)
                {
                    DoCharInStringCopyOutCopies(formalParameter, actualParameter.Value, access, impliciter);
                }
                else
                {
                    DoSpecialCopyOutConverts(formalParameter, actualParameter.Value, access, impliciter);
                }
            }

            // Parameters not yet watched get copy-in and copy-out TCS entries. This runs even when
            // doOriginalCopies was false. For an already-watched parameter, any saved debug-info
            // ident for the operand is dropped instead.
            if (!m_AlreadyWatchedParameters.Contains(formalParameter.BlockParameterInfo))
            {
                AddCopyInTCS(formalParameter.Section, actualParameter.Value);
                AddCopyOutTCS(formalParameter.Section, actualParameter.Value);
            }
            else if (access.Operand != null && DIManager.GetSavedDIIdent(access.Operand.RefId) != null)
            {
                DIManager.RemoveSavedDIIdent(access.Operand.RefId);
            }
            ReleaseExpandLocalIdents();
        }

        /// <summary>
        /// Builds the ident for the formal parameter's slot from its native range. LOCAL gives an
        /// indirect pointer into the parameter area at the formal's offset, CALL gives a call
        /// pointer, and any other range gives a call slot in that range.
        /// </summary>
        private IIdent GetFormalAcccess(FormalAccessInfo formalAccess)
        {
            IIdent formalIdent = null;
            switch (formalAccess.NativeRange)

            {
                case Location.LOCAL:
                    formalIdent = NewLocalPtrCallInstIndirectConstOffset(formalAccess.ParameterArea, formalAccess.Offset, formalAccess.IsByteBool);
                    break;
                case Location.CALL:
                    formalIdent = NewCallPointer(formalAccess.NativeLocation);
                    break;
                default:
                    formalIdent = NewCallSlot(formalAccess.NativeRange, formalAccess.NativeLocation);
                    break;
            }
            return formalIdent;
        }

        /// <summary>
        /// Adds copy-in and copy-out conversions between a string/char formal slot and the actual
        /// parameter. It returns false only in the date-time case, where the copy is fully handled
        /// here and the caller must skip its own sequence and copy-out.
        /// </summary>
        private bool DoStringCopyInConversions(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter,
          ICallExpandImplicitConvertHelper impliciter, out ActualAccessInfo newActPara)
        {
            bool doOriginalCopies = true;
            IIdent callsSlot = null;
            newActPara = actualParameter;

            // A CALL-range DATE_TIME or DATE_AND_TIME formal gets a temporary local of its wrapper
            // type, initialised with two constant moves. For DATE_TIME the temp sits at data
            // offset 24 and a BOOL 1 is written at its start, then a BOOL 0 at AbsOffset + 8, each
            // taken from a CLOCK constant of BYTE width. DATE_AND_TIME uses offset 48, BYTE moves,
            // a CLOCK_EXT constant of LONG width, and the second write at AbsOffset + 16.
            if (formalParameter.NativeRange == Location.CALL)
            {
                if (formalParameter.Type == TypeClass.DATE_TIME || formalParameter.Type == TypeClass.DATE_AND_TIME)
                {
                    bool isClock = (formalParameter.Type == TypeClass.DATE_TIME);
                    var clockWrapper = SplTypes.GetCompatibilityWrapperFactory().CreateType(formalParameter.Type, 0u, string.Empty);
                    int dataOffset = isClock ? 24 : 48;
                    int actSubOffset = isClock ? 8 : 16;
                    var actTC = isClock ? TypeClass.CLOCK : TypeClass.CLOCK_EXT;
                    var actOW = isClock ? OperandWidth.BYTE : OperandWidth.LONG;
                    var clockTC = isClock ? TypeClass.BOOL : TypeClass.BYTE;
                    callsSlot = NewTempLocal(formalParameter.ParameterArea, clockWrapper, dataOffset);
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(clockTC, callsSlot, NewNativeConstant(actTC, actOW, 1)));
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(clockTC, NewTempLocalOffset(isClock ? TypeClass.BOOL : TypeClass.BYTE, (int)((IInterfaceAccess)callsSlot).AbsOffset + actSubOffset, formalParameter.IsTypeSafe), NewNativeConstant(actTC, actOW, 0)));
                    // The temp replaces the actual parameter for the caller, while the copy-in
                    // conversion below still reads from the original actualParameter.
                    newActPara = ParamManager.GetActualInfos(callsSlot, true);
                    doOriginalCopies = false;
                }
            }

            // Without the date-time temp, the slot is the formal's own call slot.
            if (callsSlot == null)
            {
                callsSlot = GetFormalAcccess(formalParameter);
            }

            IIdent actParaIdent = actualParameter.Operand;
            // Copy-in converts from the actual type into the slot; copy-out passes the same pair
            // with source and target swapped, so data flows from the slot back to the actual.
            if (formalParameter.DoCopyIn)
            {
                CreateConvert(formalParameter.BlockParameterInfo, actualParameter, formalParameter.Type, ref callsSlot, actualParameter.Type, ref actParaIdent, InsertPos.CopyIn, impliciter);
            }

            if (doOriginalCopies)
            {
                if (formalParameter.DoCopyOut)
                {
                    CreateConvert(formalParameter.BlockParameterInfo, actualParameter, actualParameter.Type, ref actParaIdent, formalParameter.Type, ref callsSlot, InsertPos.CopyOut, impliciter);
                }
            }
            return doOriginalCopies;
        }

        /// <summary>
        /// Converts the value in the replacement access back into the original actual operand at
        /// copy-out. This is the reverse of the string/char copy-in conversion.
        /// </summary>
        private void DoCharInStringCopyOutCopies(FormalAccessInfo formalParameter,
            ActualAccessInfo oldActualParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
        {
            IIdent actParaIdent = oldActualParameter.Operand;
            IIdent callsSlot = actualParameter.Operand;
            CreateConvert(formalParameter.BlockParameterInfo, oldActualParameter, oldActualParameter.Type, ref actParaIdent, actualParameter.Type, ref callsSlot, InsertPos.CopyOut, impliciter);
        }

        /// <summary>
        /// Rewrites an actual that needs a slice sequence so that it addresses the slice's start.
        /// It returns true whenever a slice sequence is needed, even if the operand is none of the
        /// three handled kinds; in that case newActPara stays equal to srcInfo.
        /// </summary>
        private bool DoSliceAnyConversion(ActualAccessInfo srcInfo, out ActualAccessInfo newActPara)
        {
            newActPara = srcInfo;
            bool retVal = false;
            if (PlusExpandUtilities.IsSliceSequenceNeeded(srcInfo.Operand))
            {
                if (srcInfo.Operand is IGlobalAccess || srcInfo.Operand is ISimpleAccess || srcInfo.Operand is IInterfaceAccess)
                {
                    IIdent tmpIdentAccess = null;
                    TypeClass outSpecificAccessTC = TypeClass.UNKNOWN;
                    int outByteOffset = 0, outByteRelOffset = 0, outBitRelOffset = 0;

                    // Array accesses keep their operand and record the slice start as a relative
                    // bit offset. For example, a byte-relative offset of 2 and a bit-relative
                    // offset of 3 give 2 * 8 + 3 = 19.
                    if (PlusExpandUtilities.NeedsArrayAccessSequence(srcInfo.Operand))
                    {
                        /* Array access -> compile as pointer */
                        newActPara = ParamManager.GetActualInfos(srcInfo.Operand, false);
                        PlusExpandUtilities.GetSliceBeginAddress(((ISimaticStorage)(newActPara.Operand)).AccessModifier, (uint)(newActPara.VariableType.TypeToBitSize()), out outSpecificAccessTC, out outByteOffset, out outByteRelOffset, out outBitRelOffset);
                        newActPara.RelSliceBitOffset = outByteRelOffset * 8 + outBitRelOffset;
                    }
                    else
                    {
                        if(PlusExpandUtilities.NeedsReferenceSequence(srcInfo.Operand))
                        {
                            // Slices reached through a reference sequence are not handled and
                            // raise NotImplementedException.
                            throw new System.NotImplementedException("Dereference handling for SliceAnyConversion missing.");
                        }

                        // Global, simple and TEMP operands get a new temporary access with the
                        // slice's access width. It is placed at the operand offset plus the
                        // byte-relative offset times 8 plus the bit-relative offset, so no
                        // relative slice offset is stored.
                        if (srcInfo.Operand is IGlobalAccess)
                        {
                            IGlobalAccess globalAccess = srcInfo.Operand as IGlobalAccess;
                            PlusExpandUtilities.GetSliceBeginAddress(((ISimaticStorage)(srcInfo.Operand)).AccessModifier, (uint)(srcInfo.VariableType.TypeToBitSize()), out outSpecificAccessTC, out outByteOffset, out outByteRelOffset, out outBitRelOffset);
                            tmpIdentAccess = NewTempGlobal(globalAccess.DBNumber, globalAccess.AccessedArea, PlusExpandUtilities.TypeToWidth(outSpecificAccessTC), srcInfo.GetOffset() + outByteRelOffset * 8 + outBitRelOffset);
                            newActPara = ParamManager.GetActualInfos(tmpIdentAccess, false);
                        }
                        else if (srcInfo.Operand is ISimpleAccess)
                        {
                            ISimpleAccess simpleAccess = srcInfo.Operand as ISimpleAccess;
                            PlusExpandUtilities.GetSliceBeginAddress(((ISimaticStorage)(srcInfo.Operand)).AccessModifier, (uint)(srcInfo.VariableType.TypeToBitSize()), out outSpecificAccessTC, out outByteOffset, out outByteRelOffset, out outBitRelOffset);
                            tmpIdentAccess = NewTempSimple(simpleAccess.Range, PlusExpandUtilities.TypeToWidth(outSpecificAccessTC), (uint)(srcInfo.GetOffset() + outByteRelOffset * 8 + outBitRelOffset), simpleAccess.SimAccModifier);
                            newActPara = ParamManager.GetActualInfos(tmpIdentAccess, false);
                        }
                        else if (((ISimaticStorage)(srcInfo.Operand)).Section == Section.TEMP)
                        {
                            PlusExpandUtilities.GetSliceBeginAddress(((ISimaticStorage)(srcInfo.Operand)).AccessModifier, (uint)(srcInfo.VariableType.TypeToBitSize()), out outSpecificAccessTC, out outByteOffset, out outByteRelOffset, out outBitRelOffset);
                            tmpIdentAccess = NewTempLocalOffset(outSpecificAccessTC, srcInfo.GetOffset() + outByteRelOffset * 8 + outBitRelOffset, srcInfo.IsTypeSafe);
                            newActPara = ParamManager.GetActualInfos(tmpIdentAccess, false);
                        }
                        else
                        {
                            // Any other operand keeps its access and carries the slice start in
                            // RelSliceBitOffset, as in the array case.
                            newActPara = ParamManager.GetActualInfos(srcInfo.Operand, false);
                            PlusExpandUtilities.GetSliceBeginAddress(((ISimaticStorage)(newActPara.Operand)).AccessModifier, (uint)(srcInfo.VariableType.TypeToBitSize()), out outSpecificAccessTC, out  outByteOffset, out  outByteRelOffset, out  outBitRelOffset);
                            newActPara.RelSliceBitOffset = outByteRelOffset * 8 + outBitRelOffset;
                        }
                    }
                }
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Expands an actual operand with the expander for its kind and returns the resulting
        /// ident. The checks run in order, so an operand that implements several interfaces is
        /// handled by the first match, with IReferenceOperand first. The reference expander
        /// receives neither isWrite, dereference nor checkGrantSize.
        /// </summary>
        private IIdent ExpandAccess(ActualAccessInfo actualParameter, InsertPos insertPos, bool usePtrCopyInOut, bool isWrite, bool isTcs = false, bool dereference = true, bool checkGrantSize = false)
        {
            IIdent actParaIdent = null;
            if (actualParameter.Operand is IReferenceOperand)
            {
                actParaIdent = ExpandRef(actualParameter, insertPos, usePtrCopyInOut, isTcs);
            }
            else if (actualParameter.Operand is IGlobalAccess || actualParameter.Operand is ISimpleAccess)
            {
                actParaIdent = ExpandGlobal(isWrite, checkGrantSize, false, isTcs, actualParameter, insertPos, usePtrCopyInOut, dereference: dereference);
            }
            else if (actualParameter.Operand is IInterfaceAccess)
            {
                actParaIdent = ExpandParameter(actualParameter, false, isWrite, isTcs, insertPos, usePtrCopyInOut, checkGrantSize, false, dereference: dereference);
            }
            else if (actualParameter.Operand is IIndirectDBAccess)
            {
                actParaIdent = ExpandIndirectDBAccess(isWrite, actualParameter, usePtrCopyInOut, insertPos, dereference, checkGrantSize);
            }

            // When no kind matched or the expander returned null, the unexpanded operand is used
            // as is.
            if (actParaIdent == null)
                actParaIdent = actualParameter.Operand;

            return actParaIdent;
        }
    }
}
