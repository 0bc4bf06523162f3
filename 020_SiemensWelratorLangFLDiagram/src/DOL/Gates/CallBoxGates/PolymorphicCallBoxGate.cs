/*
 * Turns a polymorphic instruction part into a call statement for two code generators. GenerateCall
 * walks the callee's formal parameters in block-interface order and builds one actual reference
 * per parameter: a wired operand, a default constant, a symbol-info pointer, or null. It then
 * builds the call statement, fills in the callee and instance operands, and copies the actuals
 * into the call info by one-based index. Temporary idents it created are released against the
 * finished statement. ClassicParse decides the access-violation flag, checks the instruction,
 * delegates to ParseCallCommon and then decorates the resulting call info with UId mappings and
 * EN/ENO flags.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates
{
    internal class PolymorphicCallBoxGate : CallBoxGate, IFLDPolymorphicCallBoxGate
    {
        /// <summary>
        /// Backing store for EquivInstructionGate, set by the constructor or the property setter.
        /// </summary>
        private IFLDGate m_EquivPartGate;

        public PolymorphicCallBoxGate(IFLDFamily family, GateTypeInternal type, IFLDGate equivInstructionGate)
            : base(family, type)
        {
            EquivInstructionGate = equivInstructionGate;
        }

        /// <summary>
        /// Outer gate that owns this gate.
        /// </summary>
        public IFLDLREFGate OuterGate { get; set; }

        /// <summary>
        /// Gate of the instruction on which the polymorphic represents.
        /// </summary>
        public IFLDGate EquivInstructionGate
        {
            get { return m_EquivPartGate; }
            set { m_EquivPartGate = value; }
        }

        /// <inheritdoc/>
        public override IFLDPartConnection GetFirstInputConnection(TargetType targetType, IFLDPart part)
        {
            // Unlike the other gate methods, a null part is rejected here with an exception rather
            // than a null result.
            if (part == null)
            {
                throw new System.ArgumentNullException("part");
            }

            IFLDPartConnection toReturn;
            // The EN pin, when present, is the first connection and is skipped: [EN, IN1] yields
            // IN1, [EN] alone yields null, [IN1, IN2] yields IN1, and no connections yields null.
            if (part.AccessHelper.ConnectionsCount == 0)
            {
                toReturn = null;
            }
            else if (part.Connections.Values[0].Pin.UId.Equals(PinNames.EN))
            {
                if (part.AccessHelper.ConnectionsCount >= 2)
                {
                    toReturn = part.Connections.Values[1];
                }
                else
                {
                    toReturn = null;
                }
            }
            else
            {
                toReturn = part.Connections.Values[0];
            }
            return toReturn;
        }

        /// <inheritdoc/>
        public override string ConvertXmlPiname(string xmlParamName)
        {
            // Parameter names are passed through unchanged, with no mapping applied.
            return xmlParamName;
        }

        /// <inheritdoc/>
        public override Tree.SanityCheck.Impl.Interfaces.INodeCheck GetSanityCheckForNode(Tree.SanityCheck.Impl.Interfaces.ICheckImplFactory factory)
        {
            if (factory == null)
            {
                throw new System.ArgumentNullException("factory");
            }
            // Node checks for this gate come from the factory's polymorphic-call-box entry.
            return factory.GetPolymorphicCallBoxGateCheck();
        }

        /// <inheritdoc/>
        public override Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement GenerateCall(
            IFLDPlusFragment frag, 
            CodeGenPlus.DOLExternal.MC7plus.PlusOperator op, 
            IFLDPartConnection con, 
            IFLDReference callee, 
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo blockBlockInterfaceInfo, 
            IFLDReference iDB)
        {
            // Missing connection, fragment or interface info makes the method return null without
            // generating anything.
            if (con == null)
            {
                return null;
            }

            if (frag == null)
            {
                return null;
            }

            if (blockBlockInterfaceInfo == null)
            {
                return null;
            }

            // The connection's part is used as a PolymorphicPart for the rest of the method.
            PolymorphicPart part = con.Part as NetElement.PolymorphicPart;

            // Holds one entry per formal parameter in interface order, with null for parameters
            // that get no actual; entry k later becomes call index k+1.
            List<IReference> arrRef = new List<IReference>();
            // Created lazily by the first parameter that needs a compiler temp, then shared by all
            // later parameters and freed after the call statement exists.
            Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ICompilerTempIdentProvider compIProvider = null;

            IFLDWire wire;
            part.AccessHelper.TryGetWire(PinNames.ENO, out wire);
            Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent enableReference = null;
            // Only under the old compile rules, and only when the ENO wire carries a native ident,
            // does this suppress creation of the enable-save bit below.
            bool generateTmpWire = !Net.NewCompileRules() && wire != null
                    && wire.PlusGeneratorWireData().Reference != null
                    && wire.PlusGeneratorWireData().Reference.Ident is INativeIdent;

            int parCount = blockBlockInterfaceInfo.BlockParameterInfos.Count;

            var allFormalPars = blockBlockInterfaceInfo.BlockParameterInfos;
            IList<IIdent> lstTempIDLessConst = new List<IIdent>();

            IPlusCodeBlock callingBlockInterface =
                part.CompileUnit.Parent as IPlusCodeBlock;

            // Symbol information is wanted when the calling code block has a positive count for
            // either symbol info or symbol info path.
            bool symbolInfoRequested = callingBlockInterface != null &&
                ((callingBlockInterface.SymbolInformationRequested > 0)
                 || (callingBlockInterface.SymbolInformationPathRequested > 0));

            foreach (IBlockParameterInfo formalPara in allFormalPars)
            {
                IReference newActual = null;
                // The generic name is preferred; the plain name is used when the generic name is
                // null or empty.
                string paraName = formalPara.GenericName;
                if (string.IsNullOrEmpty(paraName))
                {
                    paraName = formalPara.Name;
                }

                bool isTemporaryParameter = false;

                // A null mapping means no pin for this parameter name, so the parameter has no
                // wired actual.
                IFLDPartConnectionInternalUId map = part.LGate.GetLREFCallPinID(paraName);
                bool actualParameterDefined = map != null;

                IFLDReference paramReference = null;

                if (actualParameterDefined)
                {
                    // Also reports whether the operand is a temporary net value, which decides the
                    // bit capture below.
                    paramReference = frag.GetOperandReferenceFromPart(part,
                                                                      map.PinNumber.Value,
                                                                      out isTemporaryParameter);

                    newActual = part.Net.Dependency.BlockLogicExtractionInterface
                        .CreateAwlReference(paramReference.UId, paramReference.Operand);
                }

                // True only when the formal has a default and the wired reference is absent or has
                // no operand, so an unconnected pin falls to the default branch.
                bool canUseDefault = CanUseDefaultValue(paramReference, formalPara);

                if (actualParameterDefined && newActual != null && !canUseDefault)
                {
                    IFLDPartConnection datCon;
                    part.AccessHelper.TryGetConnection(map, out datCon);

                    // For PARAMETER-typed pins the actual becomes a temp constant holding the
                    // member's call-parameter index, with UId reset to 0; an index of -1 throws.
                    if (datCon.Pin.LibParameter.Type.TypeClass == Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.PARAMETER)
                    {
                        var paraNumber = ((ISimaticStorage)(newActual.Operand as IInterfaceAccess)).GetMember().GetCallParameterIndex();
                        if (paraNumber == -1)
                        {
                            throw new PolymorphicPartException("wrong paraNumber for " + blockBlockInterfaceInfo.Display() + paraName);
                        }
                        else
                        {
                            if (compIProvider == null)
                            {
                                compIProvider =
                                    part.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Enabled);
                            }

                            newActual.Operand =
                                (IIdent)compIProvider.CreateTempConstant((ulong)paraNumber, formalPara.Type.TypeClass);
                            newActual.UId = 0;
                        }
                    }

                    // Under the old rules a temporary operand is captured into a fresh compiler
                    // bit. The first such parameter also saves the connection's result into
                    // enableReference unless generateTmpWire holds. That saved bit is reloaded by
                    // the C operation after the loop.
                    if (isTemporaryParameter && !Net.NewCompileRules())
                    {
                        if (enableReference == null && !generateTmpWire)
                        {
                            enableReference = part.Net.TempIdentContainer.NextAvailableCompilerBit();
                            frag.Generates(PlusOperator.I, con, enableReference);
                        }

                        frag.Generates(PlusOperator.NET_OUT, con, paramReference);
                        IIdent bitRef = part.Net.TempIdentContainer.NextAvailableCompilerBit();
                        frag.Generates(PlusOperator.I, con, bitRef);
                        newActual.Operand = bitRef;
                    }
                }
                else
                {
                    // skip intermediate var identInfo if default para
                    string str = GetDefaultValue(formalPara);

                    // A default of "NIL" counts as no default and falls through to the symbol-info
                    // check.
                    if (formalPara.HasDefault && "NIL" != str)
                    {
                        // The constant is recorded so its lifetime is ended after the call
                        // statement.
                        IIdent idwceIdent = part.Net.Dependency.IdentInfo.GetConstant(
                            part.IdentManager, formalPara.Type.TypeClass, str);

                        lstTempIDLessConst.Add(idwceIdent);
                        // Input parameters receive the constant directly. Other sections get a
                        // WCHAR native temp, filled from the constant by a BYTE-typed MOVE_STRING
                        // that reuses the temp's UId.
                        if (formalPara.Section == Welrator.Lang.BlockInterface.DOLExternal.Section.Input)
                        {
                            newActual = idwceIdent.ToReference(0);
                        }
                        else
                        {
                            if (compIProvider == null)
                            {
                                compIProvider =
                                    part.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Enabled);
                            }

                            newActual = compIProvider.GetNativeIdent(TypeClass.WCHAR).ToReference(0);

                            frag.GeneratesWithType(TypeClass.BYTE, PlusOperator.MOVE_STRING, con,
                                newActual,
                                idwceIdent.ToReference(newActual.UId));
                        }
                    }
                    else if (symbolInfoRequested)
                    {

                        // Symbol-info pointers apply only when the formal's member exposes
                        // IParameterAttributesInternal. SymbolInfoRequired wins over
                        // SymbolInfoPathRequired, and each reads its TEMP pointer index from the
                        // calling block's memory layout.
                        IMember formParaMember = formalPara.GetMember();
                        if (formParaMember != null)
                        {
                            IParameterAttributesInternal formalParaAttrs =
                                 (IParameterAttributesInternal)formParaMember.GetService(typeof(IParameterAttributesInternal));

                            if (formalParaAttrs != null)
                            {
                                var blockMemoryLayout = callingBlockInterface.BlockInterface.BlockMemoryLayout;

                                if (formalParaAttrs.SymbolInfoRequired)
                                {
                                    int tempVarIndex = blockMemoryLayout.SymbolInfoPointer;
                                    if (compIProvider == null)
                                    {
                                        compIProvider =
                                           part.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Enabled);
                                    }

                                    var newldd = compIProvider.GetTempPtrRef(
                                        0,
                                        Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.TEMP,
                                        tempVarIndex);

                                    // An actual that already exists keeps its UId and only takes
                                    // the pointer operand; otherwise a new reference is built from
                                    // the pointer.
                                    if (newActual != null)
                                    {
                                        newActual.Operand = newldd.Operand;
                                    }
                                    else
                                    {
                                        newActual = part.Net.Dependency.BlockLogicExtractionInterface
                                            .CreateAwlReference(newldd.UId, newldd.Operand);
                                    }
                                }
                                else if (formalParaAttrs.SymbolInfoPathRequired)
                                {
                                    int tempVarIndex = blockMemoryLayout.SymbolInfoPathPointer;
                                    if (compIProvider == null)
                                    {
                                        compIProvider =
                                           part.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Enabled);
                                    }

                                    var newldd = compIProvider.GetTempPtrRef(
                                        0,
                                        Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.TEMP,
                                        tempVarIndex);

                                    if (newActual != null)
                                    {
                                        newActual.Operand = newldd.Operand;
                                    }
                                    else
                                    {
                                        newActual = part.Net.Dependency.BlockLogicExtractionInterface
                                            .CreateAwlReference(newldd.UId, newldd.Operand);
                                    }
                                }
                            }
                        }
                    }
                }

                // Always adds exactly one entry per formal parameter, even null, so list positions
                // stay aligned with parameter order.
                arrRef.Add(newActual);
            }

            // Reloads the result saved before the first captured temporary parameter, so the call
            // sees the original enable state.
            if (enableReference != null)
            {
                frag.Generates(PlusOperator.C, con, enableReference);
            }

            // The instance operand is passed as null when no instance reference was given.
            IPlusStatement res = GenerateCallStatement(
                frag,
                op,
                con,
                blockBlockInterfaceInfo,
                iDB?.Operand,
                part);

            // An instruction whose generic interface is named HTA is always marked as having ENO
            // connected.
            if (part.GenericInterface != null && part.GenericInterface.Name == "HTA")
            {
                res.CallInfo.ENOConnected = true;
            }

            // Operand slot 1 takes the callee; slot 2 takes the instance only when a callee is
            // also present.
            if (callee != null)
            {
                res.SetOperand(1, frag.CreateMc7PlusUid(callee.UId),
                               (IIdent)callee.Operand);
            }

            if (callee != null && iDB != null)
            {
                res.SetOperand(2, frag.CreateMc7PlusUid(iDB.UId),
                               (IIdent)iDB.Operand);
            }

            int i = 0;

            // A count of int.MaxValue is rejected with an exception before the copy loop runs.
            if (parCount == int.MaxValue)
            {
                throw new PolymorphicPartException("paramCount");
            }

            // The index is incremented before use, so actuals are one-based: for [a, null, c] the
            // loop calls SetActPara(1, a), skips 2, then SetActPara(3, c). An actual without an
            // operand sets only its formal UId.
            while (i < parCount)
            {
                var actualMem = arrRef[i++];
                if (actualMem != null)
                {
                    if (actualMem.Operand != null)
                    {
                        res.CallInfo.SetActPara(i, actualMem);
                    }
                    else
                    {
                        res.CallInfo.SetFormalUId(i, actualMem.UId);
                    }
                }
            }

            // Default constants created above get an end-of-lifetime marker on the finished
            // statement.
            foreach (IIdent id in lstTempIDLessConst)
            {
                res.AddEndLifetime(id);
            }

            if (compIProvider != null)
            {
                // Natives are released only after every actual has been attached to the statement.
                compIProvider.FreeUsedNatives(res);
            }

            return res;
        }

        /// <summary>
        /// Example: a formal with a default and a reference whose operand is null gives true; the
        /// same formal with a wired operand, or a formal without a default, gives false.
        /// </summary>
        private static bool CanUseDefaultValue(IFLDReference paramReference, IBlockParameterInfo formalParameter)
        {
            if (formalParameter == null)
            {
                return false;
            }

            if (formalParameter.HasDefault)
            {
                return paramReference?.Operand == null;
            }

            return false;
        }

        /// <summary>
        /// Returns the default value string that should be used for this parameter.
        /// </summary>
        /// <param name="param">The parameter for which the default should be returned.</param>
        /// <returns>The default value.</returns>
        public virtual string GetDefaultValue(IBlockParameterInfo param)
        {
            if (param == null)
            {
                throw new System.ArgumentNullException("param");
            }

            // The base version returns the parameter's own default value unchanged.
            return param.DefaultValue;
        }

        /// <inheritdoc/>
        public override ClassicGenerator.ErrorMessage ClassicParse(IFLDNode current, ClassicGenerator.ClassicGenerator genr)
        {
            ClassicGenerator.ErrorMessage errText = null;
            int nSon = current.CountSons();
            // The parameter length comes from the virtual hook; by default it is the son count
            // minus one.
            int paramLen = GetParamLen(nSon);
            IFLDNode first = null;
            bool cfbAccessViolation = false;

            var instructionPart = current.Part.AsInstructionPart;
            var calleeIdent = instructionPart.CreateBlockInterfaceIdent();

            // Null when the instruction part is not a PolymorphicPart or has no code block or
            // ident.
            var containingBlock = (instructionPart as Welrator.Lang.FLDiagram.DOL.NetElement.PolymorphicPart)?.CodeBlock?.Ident;

            var identInfo = current.Tree.Net.Dependency.IdentInfo;
            // The violation flag is cleared for timer or counter callees and for a containing FC
            // block, and set in every other case, including a null callee ident.
            if (calleeIdent != null &&
                (identInfo.GetCalleeType(current.Tree.Net.Dependency.IdentManager, calleeIdent) ==
                 Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TIMER
                 || identInfo.GetCalleeType(current.Tree.Net.Dependency.IdentManager, calleeIdent) ==
                 Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.COUNTER))
            {
                cfbAccessViolation = false;
            }
            else if (containingBlock is IFCBlock)
            {
                cfbAccessViolation = false;
            }
            else
            {
                cfbAccessViolation = true;
            }

            IInstruction inst = instructionPart.GenericInterface;
            if (inst == null || !inst.IsValid())
            {
                // A missing or invalid instruction stops parsing with error code 32 on the part's
                // UId.
                return new ClassicGenerator.ErrorMessage(current.Part.UId, null, 32, "Instruction");
            }

            // The hook decides which son is the current node and which is the first formal
            // parameter.
            IFLDNode currentNode = GetFirstFormalParam(current, out first);
            // EN is passed as true only when the part's EN value is present and true.
            errText = genr.ParseCallCommon(current, first, cfbAccessViolation, containingBlock, calleeIdent, errText, paramLen, currentNode, instructionPart.EN.HasValue && instructionPart.EN.Value, out IStatement stmt);
            if (stmt != null)
            {
                var callInfo = ((IBaseStatement)stmt).CallInfo;
                if (instructionPart != null)
                {
                    // The decorator maps both the call info UId and the first operand's UId back
                    // to the instruction part's UId.
                    callInfo.GenericInterface =
                    new ClassicGenerator.InstructionDecorator.InstructionDecoratorUIdMapper((Welrator.Lang.IdentManager.DOLInternal.Ident.IInstructionInternal)inst)
                    .AddUIdMapping(callInfo.UId, instructionPart.UId)
                    .AddUIdMapping(((IBaseStatement)stmt).Operands[0].UId, instructionPart.UId);

                    // EN and ENO flags default to false when the part leaves them unset.
                    callInfo.HasEN = instructionPart.EN.GetValueOrDefault();
                    callInfo.HasENO = instructionPart.ENO.GetValueOrDefault();
                }
            }
            return errText;
        }

        /// <summary>
        /// Gets the first formal parameter and the current node. In the middle of TextLAD operation box and the
        /// classic operation box, the first formal parameter is the first node. In classic LAD and FBD, the first
        /// formal parameter is the second node.
        /// </summary>
        /// <param name="current">The current node.</param>
        /// <param name="firstFormalParam">The first formal param of the node.</param>
        /// <returns>The current node.</returns>
        protected virtual IFLDNode GetFirstFormalParam(IFLDNode current, out IFLDNode firstFormalParam)
        {
            // Default layout for classic LAD and FBD: the first son is returned as the current
            // node, and its right neighbour is the first formal parameter.
            var first = current.First;
            firstFormalParam = first.Right;
            return first;
        }

        protected virtual int GetParamLen(int nSon)
        {
            // Default excludes one son from the parameter count, matching the first-son layout
            // above.
            return nSon - 1;
        }
    }
}
