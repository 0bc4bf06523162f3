/*
 * Compiles one function-diagram part into statements through an instruction compiler, wrapping the
 * call with implicit type conversions, EN/ENO handling and debug information. Generate is the
 * entry point: it collects pin actuals, reads input debug operands, adds conversions before the
 * call, appends the instruction, then adds output conversions and ENO logic after it. LREF gates
 * and a fixed set of named built-ins are compiled through an IInstruction object; gates that map
 * to an InstructionEnum value go through the enum overload instead. The pin-info list is shared
 * state: the pre-compile pass fills each CompilerReference, the call consumes those references in
 * list order, and the post-compile pass reads them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.VariantGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using SimaticStorageAccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    /// <summary>
    /// Holds no per-part state in fields; everything a single Generate call needs lives in locals
    /// and the per-pin info objects, so one helper can compile many parts in sequence.
    /// </summary>
    internal sealed class ICCompileHelper
    {
        /// <summary>
        /// Receives the final statement-emitting call in both the IInstruction and the
        /// InstructionEnum branches, and supplies fresh template-value containers.
        /// </summary>
        private readonly IInstructionCompiler m_InstructionCompiler;

        /// <summary>
        /// Decides which pins need conversion, supplies temporary idents for converted pins, emits
        /// the convert statements and the after-call ENO logic, and receives the output-convert
        /// count.
        /// </summary>
        private readonly ILADICImplicitConvertHelper m_implicitConverter;

        /// <summary>
        /// Used only to decide whether a pin section counts as an output.
        /// </summary>
        private readonly ICompilerUtility m_compilerUtility;

        /// <summary>
        /// The instruction compiler and the converter are required, and a null argument throws at
        /// construction.
        /// </summary>
        public ICCompileHelper(IInstructionCompiler instructionCompiler, ILADICImplicitConvertHelper implicitConverter, ICompilerUtility compilerUtility)
        {
            if (instructionCompiler == null)
            {
                throw new ArgumentNullException("instructionCompiler");
            }

            if (implicitConverter == null)
            {
                throw new ArgumentNullException("implicitConverter");
            }

            m_InstructionCompiler = instructionCompiler;
            m_implicitConverter = implicitConverter;
            m_compilerUtility = compilerUtility;
        }

        /// <summary>
        /// True for LREF gates and for any gate whose type GetIEnum maps to an InstructionEnum
        /// value; these are the two routes Generate can take without falling into its "no valid
        /// enum" exception.
        /// </summary>
        internal static bool IsReadyForIC(IFLDPart part)
        {
            if (part.Gate is IFLDLREFGate)
            {
                return true;
            }

            return GetIEnum(part.Gate) != InstructionEnum.None;
        }

        /// <summary>
        /// Decides whether a Serialize or Deserialize instruction may use the sequence that skips
        /// statement linking in Generate. It needs a display version of at least 2.1, a target that
        /// supports array-length coding in optimization info, and operands that pass
        /// SerializeDeserializeOperandsAllowed.
        /// </summary>
        internal static bool IsSerializeDeserializeSupportingSequence(IInstruction instruction, IOperand srcOperand, IOperand destOperand)
        {
            if (instruction == null)
            {
                return false;
            }

            // The name comparison ignores case, so "SERIALIZE" and "serialize" both pass; any
            // other instruction name returns false here.
            if (!instruction.Display().Equals("Serialize", StringComparison.InvariantCultureIgnoreCase) && !instruction.Display().Equals("Deserialize", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            ILibraryElementServicesInternal libraryElementServicesInternal = instruction.LibraryElementServices as ILibraryElementServicesInternal;
            // Without a library display version there is no number to compare, so the instruction
            // is treated as not supporting the sequence.
            if (string.IsNullOrEmpty(libraryElementServicesInternal?.DisplayVersion))
            {
                return false;
            }

            // The first character of the display version is dropped and the rest parsed as a
            // Version; if that remainder is not a valid version string the constructor throws.
            var instructionVersion = new Version(libraryElementServicesInternal.DisplayVersion.Substring(1));
            IBaseIdentManager identManager = instruction.IdentManager;
            // Any missing link in the chain leaves targetInfo null, and
            // IsTargetSupportingArrayLengthCodingInOptimizationInfo then returns false.
            VELVOTROInfo targetInfo = identManager?.ExternalContext?.ContextBL?.PLC;

            // Versions compare component by component: 2.1 and 2.1.5 pass, 2.0.9 does not.
            if (IsTargetSupportingArrayLengthCodingInOptimizationInfo(targetInfo) && instructionVersion >= new Version(2, 1))
            {
                // For Serialize the source is the unserialized value and the destination the
                // byte/word buffer; for Deserialize the roles swap, so the same check can serve
                // both.
                if (instruction.Display().Equals("Serialize", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!SerializeDeserializeOperandsAllowed(srcOperand, destOperand))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!SerializeDeserializeOperandsAllowed(destOperand, srcOperand))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the operand rules in a fixed order, returning at the first match; the byte-slice
        /// acceptance comes before the overlap check, so a byte slice is accepted even when it
        /// would count as overlapping.
        /// </summary>
        private static bool SerializeDeserializeOperandsAllowed(IOperand unserializedOperand, IOperand serializedOperand)
        {
            if (unserializedOperand == null || serializedOperand == null)
            {
                return false;
            }

            // A null pointer constant or a constant address with a zero storage id cannot serve as
            // either side of the sequence.
            if (IsOperandNULLConstant(unserializedOperand) || IsOperandNULLConstant(serializedOperand))
            {
                return false;
            }

            // A missing type becomes TypeClass.None so the next check rejects it rather than
            // dereferencing null later.
            TypeClass unserializedOperandTypeOfArray = ((unserializedOperand.Type == null) ? TypeClass.None : unserializedOperand.Type.TypeClass);
            TypeClass serializedOperandTypeOfArray = ((serializedOperand.Type == null) ? TypeClass.None : serializedOperand.Type.TypeClass);

            if (unserializedOperandTypeOfArray == TypeClass.None || serializedOperandTypeOfArray == TypeClass.None)
            {
                return false;
            }

            // Both operands are rejected when their own type class is Array; the serialized side
            // is instead required to be an array by its runtime id in IsArrayOfType below.
            if (unserializedOperandTypeOfArray == TypeClass.Array || serializedOperandTypeOfArray == TypeClass.Array)
            {
                return false;
            }

            if (unserializedOperandTypeOfArray == TypeClass.Bool || serializedOperandTypeOfArray == TypeClass.Bool)
            {
                return false;
            }

            // These exclusions apply only to the unserialized side: periphery access,
            // temporary-object area access and arrays with a variable-length dimension.
            if (IsPeripheryAccess(unserializedOperand) || IsTOAccess(unserializedOperand) || PlusExpandStaticUtilities.IsOneOfTheArraydimensionsOfVariableLength(unserializedOperand))
            {
                return false;
            }

            // The buffer must be an array of Byte or of Word by its runtime id; any other element
            // type rejects the pair.
            if (!IsArrayOfType(serializedOperand, TypeClass.Byte) && !IsArrayOfType(serializedOperand, TypeClass.Word))
            {
                return false;
            }

            if (IsByteSliceAccess(unserializedOperand))
            {
                return true;
            }

            // Rejects pairs where the unserialized value has the same byte or word granularity as
            // the buffer elements, as defined in IsAccessOverlapping.
            if (IsAccessOverlapping(unserializedOperand, serializedOperand))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only for constants with a type: a Pointer constant whose 64-bit value is zero, or a
        /// constant that is also an IAddress with storage ref id zero. Null or untyped operands
        /// return false.
        /// </summary>
        internal static bool IsOperandNULLConstant(IOperand operand)
        {
            return (operand != null && operand is IConstant && operand.Type != null && ((operand.Type.TypeClass == TypeClass.Pointer && ((IConstant)operand).ConstantValue.Value64 == 0L) || operand is IAddress && ((IAddress)operand).SimaticStorageRefID == 0));
        }

        /// <summary>
        /// Runs the whole compile for one part; statements are first collected in a local list and
        /// copied into the fragment's statement array inside the jump scope, so any EN jump
        /// brackets them.
        /// </summary>
        internal void Generate(ICCompileHelperContext iCCompileHelperContext)
        {
            if (iCCompileHelperContext == null)
            {
                throw new ArgumentNullException("iCCompileHelperContext");
            }

            IFLDPlusFragment plusFragment = iCCompileHelperContext.PlusFragment;
            IFLDPart part = iCCompileHelperContext.Part;
            IList<IPlusStatement> statements = new List<IPlusStatement>();
            IReference enIdent;
            IReference enoIdent;
            IReference abbCopyObjs = null;
            IList<IICCompileHelperPinInfo> pinInfos = new List<IICCompileHelperPinInfo>();
            // Pin infos are built in generic-interface order, skipping EN and ENO; that order is
            // what the instruction compiler receives as its actuals list.
            GetActuals(part.Gate, iCCompileHelperContext.ConnectionsInGenericInterfaceOrder, plusFragment, pinInfos);
            IList<IConvertibleOperand> visitedConvertibleOperands = new List<IConvertibleOperand>();
            IDictionary<IICCompileHelperPinInfo, IConvertibleOperand> pinToDebugInfo = new Dictionary<IICCompileHelperPinInfo, IConvertibleOperand>();
            // Input debug operands are created before any statements, so their source operands are
            // attached to the wires ahead of conversion.
            CreateDebugInfoForInputs(plusFragment, pinInfos, pinToDebugInfo);
            bool hasEnIn = HasEn(part, out enIdent, plusFragment);
            // ENO is generated only if HasEno says so and the part does not disable it; for
            // example a wired ENO on a part with DisableENO yields false.
            bool generateEno = HasEno(iCCompileHelperContext, out enoIdent) && !part.DisableENO;
            // From here on the EN reference is null, so every later call receives null for it;
            // only the boolean from HasEn is carried forward.
            enIdent = null;
            // When the context requires a jump for EN, EN is realized by the jump helper and not
            // passed to the instruction compiler, so generateEn and jumpMustBeGenerated are never
            // both true.
            bool jumpMustBeGenerated = hasEnIn && iCCompileHelperContext.JumpIsRequiredForENGeneration;
            bool generateEn = hasEnIn && !jumpMustBeGenerated;
            // The jump helper's disposable scope closes after the statements are added, so the
            // jump's target follows the whole instruction sequence.
            using (new JumpHelper(iCCompileHelperContext.IdentManager, iCCompileHelperContext.PlusFragment, part.UId).GenerateJumpInUsingBracket(jumpMustBeGenerated, true, true, true))
            {
                // A non-null result means the part is compiled through an IInstruction object: an
                // LREF gate's generic interface or one of the named temporary built-ins.
                IInstruction iInstruction = GetIInstruction(part);
                if (iInstruction != null)
                {
                    using (new TemporarySaveTemplateValuesInIInstructionIdent(iInstruction, part.Net.Dependency.CompileUnit.RefID, part.UId, part.Net.Dependency.CompileUnit, part.PartAttributes, part.PartAttributes.CompilerType))
                    {
                        // The templates expose the library parameter order after expansion; the
                        // pin list is reordered to match it before any compiler references are
                        // read.
                        IInstructionTemplates templates = part.Net.Dependency.BlockLogicExtractionInterface.CreateInstructionTemplates(part.Net.Dependency.OperandTypeConverter, iInstruction, part.UId, part.Net.Dependency.CompileUnit.RefID);
                        AddLibraryParameterInfoToPinInfo(pinInfos, templates.LibraryParameterInfosAfterExpand);
                        // Conversions that can fail are still handled with ENO logic when the gate
                        // asks for it, even if the part itself does not generate ENO.
                        bool canFailIConvIsPresentOrIsNotNecessary = generateEno || iCCompileHelperContext.Part.Gate.AlwaysGenerateEnoForCanFailImplicitConverts();
                        CheckImplicitConvertsPreCompile(iInstruction, statements, generateEn, enIdent, canFailIConvIsPresentOrIsNotNecessary, enoIdent, pinInfos, plusFragment, pinToDebugInfo);
                        // Read after the pre-compile pass, so converted input and output pins
                        // contribute their temporary references instead of the original actuals.
                        IList<IReference> plusActuals = GetCompileValueFromPinInfoList(pinInfos);
                        AppendInstruction(part, plusFragment, statements, enIdent, enoIdent, abbCopyObjs, generateEn, generateEno, plusActuals, iInstruction);
                        // This branch passes !DisableENO as isENORelevant, as does the enum
                        // branch.
                        CheckImplicitConvertsPostCompile(statements, generateEn, enIdent, generateEno, enoIdent, pinInfos, !part.DisableENO, plusFragment, visitedConvertibleOperands);
                        part.Gate.PostProcessInstructionCompilerStatementList(ref statements, part);
                    }
                }
                else
                {
                    // Enum route: template values come from the part attributes, and the gate type
                    // must map to an InstructionEnum value or the compile stops with an exception.
                    ITemplateValuesForInstructionCompiler templateValuesForInstructionCompiler = GetTemplateValuesFromPart(part);
                    InstructionEnum iEnum = GetIEnum(part.Gate);
                    if (iEnum == InstructionEnum.None)
                    {
                        throw new PlusGeneratorException(string.Format("Tried to call the instruction compiler using the 'InstructionEnum' way, but we did not find a valid enum value. FLD part type: {0}", part.GateFacade.GateType.ToString()));
                    }

                    // Unlike the IInstruction route, the plain generateEno flag is passed here,
                    // without the gate's can-fail override.
                    CheckImplicitConvertsPreCompile(null, statements, generateEn, enIdent, generateEno, enoIdent, pinInfos, plusFragment, pinToDebugInfo);
                    List<IReference> compilerReferences = GetCompileValueFromPinInfoList(pinInfos);
                    // The same pin-order-derived reference list is used as the actuals; the
                    // instance argument is still null here, as it is never assigned in this
                    // method.
                    m_InstructionCompiler.Append(statements, iEnum, generateEn, enIdent, generateEno, enoIdent, abbCopyObjs, templateValuesForInstructionCompiler, compilerReferences, part.UId);
                    CheckImplicitConvertsPostCompile(statements, generateEn, enIdent, generateEno, enoIdent, pinInfos, !part.DisableENO, plusFragment, visitedConvertibleOperands);
                    part.Gate.PostProcessInstructionCompilerStatementList(ref statements, part);
                }

                // Pre-compile converts, the instruction, ENO logic and output converts land in the
                // fragment in that order.
                plusFragment.Compiler.StatementArray.AddRange(statements);
            }

            // Combines the input debug operands with the output and in-out operands gathered after
            // the call; both the part status and statement linking use this combined list.
            List<IConvertibleOperand> operands = pinToDebugInfo.Values.ToList();
            operands.AddRange(visitedConvertibleOperands);
            CreatePartDebugInfo(part, plusFragment, operands, generateEno);
            CreateOperandDebugInfo(plusFragment, part);
            // Statements are linked to the debug operands except when the part is a
            // Serialize/Deserialize that qualifies for the special sequence.
            if (!CheckForSerializeDeserializeSupportingSequence(part))
            {
                ICRealStatementLinker.LinkStatements(operands, statements);
            }

            // Only the last statement of the fragment's array is handed over, and only if this
            // part added statements; a last entry that is not an IPlusStatement arrives as null.
            if (m_implicitConverter != null && statements.Count > 0)
            {
                m_implicitConverter.FreeUsedNatives(plusFragment.Compiler.StatementArray.Last() as IPlusStatement);
            }
        }

        /// <summary>
        /// Reads the first and third numbered input pins as source and destination; a missing wire
        /// or reference gives a null operand, which makes the check return false.
        /// </summary>
        private bool CheckForSerializeDeserializeSupportingSequence(IFLDPart part)
        {
            part.AccessHelper.TryGetWire(new NumberedPinID(PinNames.In, 1), out var wireSrc);
            part.AccessHelper.TryGetWire(new NumberedPinID(PinNames.In, 3), out var wireDest);
            IOperand srcOperand = wireSrc?.PlusGeneratorWireData()?.Reference?.Operand;
            IOperand destOperand = wireDest?.PlusGeneratorWireData()?.Reference?.Operand;
            if (IsSerializeDeserializeSupportingSequence(part.AsInstructionPart?.GenericInterface, srcOperand, destOperand))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only simple accesses can carry the peripheral modifier; any other operand kind is
        /// reported as not periphery.
        /// </summary>
        private static bool IsPeripheryAccess(IOperand operand)
        {
            if (!(operand is ISimpleAccess sp))
            {
                return false;
            }

            return sp.SimAccModifier == SimpleAccessModifier.Peripheral;
        }

        /// <summary>
        /// True only for extended storage accesses whose area is the temporary-object area.
        /// </summary>
        private static bool IsTOAccess(IOperand operand)
        {
            if (!(operand is ISimaticStorageExtended sp))
            {
                return false;
            }

            return sp.AccessedArea == ParameterArea.TemporaryObjects;
        }

        /// <summary>
        /// Decodes the operand's runtime id to see whether it is an array and compares the
        /// element's extended type; callers must ensure operand.Type is not null.
        /// </summary>
        private static bool IsArrayOfType(IOperand operand, TypeClass type)
        {
            RId2 rid = new RId2(operand.Type.Rid);
            if (rid.IsArray)
            {
                return rid.GetExtendedOperandType() == type;
            }

            return false;
        }

        /// <summary>
        /// Bit-slice modifiers form a contiguous range from Bit to Bit63, so one range check covers
        /// all of them.
        /// </summary>
        private static bool IsBitSliceAccess(IOperand operand)
        {
            if (operand is ISimaticStorage ss && ss.AccessModifier >= SimaticStorageAccessModifier.Bit && ss.AccessModifier <= SimaticStorageAccessModifier.Bit63)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Byte-slice modifiers run from Byte to Byte7 in the same way.
        /// </summary>
        private static bool IsByteSliceAccess(IOperand operand)
        {
            if (operand is ISimaticStorage ss && ss.AccessModifier >= SimaticStorageAccessModifier.Byte && ss.AccessModifier <= SimaticStorageAccessModifier.Byte7)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Treats the pair as overlapping when both sides work at the same granularity: a byte,
        /// byte array or bit slice against a byte buffer, or a word or word array against a word
        /// buffer.
        /// </summary>
        private static bool IsAccessOverlapping(IOperand unserializedOperand, IOperand serializedOperand)
        {
            TypeClass unserializedOperandTypeOfArray = ((unserializedOperand.Type == null) ? TypeClass.None : unserializedOperand.Type.TypeClass);

            // Example: a Byte value against an array of Byte overlaps; a Word value against an
            // array of Byte does not, and so passes this check.
            return (unserializedOperandTypeOfArray == TypeClass.Byte || IsArrayOfType(unserializedOperand, TypeClass.Byte) || IsBitSliceAccess(unserializedOperand)) && IsArrayOfType(serializedOperand, TypeClass.Byte)
                   || (unserializedOperandTypeOfArray == TypeClass.Word || IsArrayOfType(unserializedOperand, TypeClass.Word)) && IsArrayOfType(serializedOperand, TypeClass.Word);
        }

        /// <summary>
        /// A missing target or one without the internal feature set is reported as unsupported.
        /// </summary>
        private static bool IsTargetSupportingArrayLengthCodingInOptimizationInfo(VELVOTROInfo targetInfo)
        {
            var targetFeatureSet = targetInfo?.GetFeatureSet<IInternalFeatureSet>();
            if (targetFeatureSet == null)
            {
                return false;
            }

            return targetFeatureSet.IsLanguageFeatureSupported(LanguageFeature.ArrayLengthCodingInOptimizationInfo);
        }

        /// <summary>
        /// Adds operand debug info only for variant contact gates, and only for connections whose
        /// wire carries a Reference-typed actual operand.
        /// </summary>
        private static void CreateOperandDebugInfo(IFLDPlusFragment fragment, IFLDPart part)
        {
            if (part.Gate is VariantContactBaseGate)
            {
                foreach (IFLDPartConnection connection in part.AccessHelper.GetConnections())
                {
                    if (connection.Wire?.GetActualOperandType() == TypeClass.Reference)
                    {
                        fragment.DebugInfo.ReadOperand(connection.Wire).Attach(connection.Wire);
                    }
                }
            }
        }

        /// <summary>
        /// A fresh template container from the instruction compiler, filled from the part
        /// attributes when there are any; otherwise it is returned empty.
        /// </summary>
        private ITemplateValuesForInstructionCompiler GetTemplateValuesFromPart(IFLDPart part)
        {
            ITemplateValuesForInstructionCompiler result = m_InstructionCompiler.GetNewInstanceForTemplateValues();
            if (part.PartAttributes != null)
            {
                part.PartAttributes.AddTemplateValues(result);
            }

            return result;
        }

        /// <summary>
        /// Produces the actuals list in pin order, including null entries for unconnected pins, so
        /// positions keep matching the instruction's parameters.
        /// </summary>
        private static List<IReference> GetCompileValueFromPinInfoList(IList<IICCompileHelperPinInfo> pinsForCompile)
        {
            List<IReference> compilerReferences = new List<IReference>(pinsForCompile.Count);
            for (int index = 0; index < pinsForCompile.Count; index++)
            {
                compilerReferences.Add(pinsForCompile[index].CompilerReference);
            }

            return compilerReferences;
        }

        /// <summary>
        /// Matches pins to library parameters by case-insensitive name and swaps pins so each
        /// matched pin sits at its parameter's index. Example: pins [A,B,C] against parameters
        /// [c,a,b] first swap A with B giving [B,A,C], then B with C giving [C,A,B]. Duplicate
        /// lowercased parameter names make Dictionary.Add throw.
        /// </summary>
        private static void AddLibraryParameterInfoToPinInfo(IList<IICCompileHelperPinInfo> pinsForCompile, ILibraryParameterInfo[] libraryParameterInfos)
        {
            // With no parameter infos there is nothing to match, and the pin order stays as built.
            if (libraryParameterInfos.Length == 0)
            {
                return;
            }

            // One map finds a parameter by its lowercased name, the other gives that parameter's
            // position in the library order.
            Dictionary<string, ILibraryParameterInfo> requestedLibraryParameterInfos = new Dictionary<string, ILibraryParameterInfo>();
            Dictionary<ILibraryParameterInfo, int> requestedLibraryParameterInfoOrder = new Dictionary<ILibraryParameterInfo, int>();
            for (int i = 0; i < libraryParameterInfos.Length; i++)
            {
                requestedLibraryParameterInfoOrder.Add(libraryParameterInfos[i], i);
                requestedLibraryParameterInfos.Add(libraryParameterInfos[i].Name.ToLowerInvariant(), libraryParameterInfos[i]);
            }

            // Iterates over a snapshot because the swaps below modify the list during the loop.
            foreach (var pinInfo in pinsForCompile.ToArray())
            {
                ILibraryParameterInfo libraryParameterInfo;
                if (!requestedLibraryParameterInfos.TryGetValue(pinInfo.Connection.XMLKey.ToLowerInvariant(), out libraryParameterInfo))
                {
                    continue;
                }

                pinInfo.LibraryParameterInfo = libraryParameterInfo;

                // The target index comes from the library order and the current index from the
                // live list, which earlier swaps may already have changed.
                var posInPublicLibParamInfo = requestedLibraryParameterInfoOrder[libraryParameterInfo];
                var posInPinsForCompile = pinsForCompile.IndexOf(pinInfo);

                // The two remove/insert pairs overwrite each slot in turn, a swap that keeps the
                // list length unchanged.
                if (posInPublicLibParamInfo != posInPinsForCompile)
                {
                    var desiredPin = pinsForCompile[posInPublicLibParamInfo];
                    pinsForCompile.RemoveAt(posInPinsForCompile);
                    pinsForCompile.Insert(posInPinsForCompile, desiredPin);

                    pinsForCompile.RemoveAt(posInPublicLibParamInfo);
                    pinsForCompile.Insert(posInPublicLibParamInfo, pinInfo);
                }
            }
        }

        /// <summary>
        /// LREF gates use their generic interface; every other gate, or an LREF gate whose
        /// interface is null, falls back to the named temporary built-in lookup, which may return
        /// null.
        /// </summary>
        private IInstruction GetIInstruction(IFLDPart part)
        {
            IInstruction result = null;
            if (part.Gate is IFLDLREFGate)
            {
                result = part.AsInstructionPart.GenericInterface;
            }

            if (result == null)
            {
                result = GetTempInstruction(part.Gate.Name, part);
            }

            return result;
        }

        /// <summary>
        /// Walks the pins before the instruction call, setting each CompilerReference and emitting
        /// input converts into a local list, which is appended to statementList at the end so
        /// converts precede the call. Output pins only get a temporary here; their converts are
        /// emitted after the call.
        /// </summary>
        private void CheckImplicitConvertsPreCompile(IInstruction instruction, IList<IPlusStatement> statementList, bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent, IList<IICCompileHelperPinInfo> pinsForCompile, IFLDPlusFragment fragment, IDictionary<IICCompileHelperPinInfo, IConvertibleOperand> pinToDebugInfoMapping)
        {
            if (fragment == null)
            {
                throw new ArgumentNullException("fragment");
            }

            // Debug-info readers record into this list while the context is set; the context is
            // cleared again before returning.
            List<IPlusStatement> plusStatements = new List<IPlusStatement>();
            fragment.DebugInfo.SetICCompileContext(plusStatements);
            int cvOutCount = 0;
            foreach (IICCompileHelperPinInfo pinsForCompile2 in pinsForCompile)
            {
                // Reset every pass, so a flag left from an earlier compile of the same pin info
                // cannot leak through.
                pinsForCompile2.OperandIsImplicitlyConverted = false;
                IReference iReference = pinsForCompile2.ActualReference;
                // Unconnected pins keep a null compiler reference and get no debug finalization.
                if (iReference == null)
                {
                    pinsForCompile2.CompilerReference = iReference;
                    continue;
                }

                Section pinSectionFromTwoParts = pinsForCompile2.Section;
                IFLDWire wire = pinsForCompile2.Connection.Wire;
                AfterConvertCallback afterConvertCallback = null;
                if (pinToDebugInfoMapping.TryGetValue(pinsForCompile2, out var value))
                {
                    afterConvertCallback = value.AfterConvertCallback;
                }

                TypeClass opTypeClass = pinsForCompile2.Connection.Type.TypeClass;
                // The enum's zero value is normalized to None, so the checks below skip conversion
                // for untyped pins.
                if (opTypeClass == default(TypeClass))
                {
                    opTypeClass = TypeClass.None;
                }

                if (pinSectionFromTwoParts == Section.Input)
                {
                    if (opTypeClass != TypeClass.None && (iReference.Operand) == null)
                    {
                        throw new PlusGeneratorException("Operand can not be null");
                    }

                    // Converted inputs are routed through a temporary ident of the pin's type that
                    // carries the actual's UId, and the instruction reads the temporary.
                    if (opTypeClass != TypeClass.None && NeedsInputConversion((IOperand)iReference.Operand, opTypeClass))
                    {
                        bool variableIsTempIdent = true;
                        IReference iReference2 = m_implicitConverter.CompilerTempIdentProvider.GetTempRef(iReference.UId, TypeSystemUtilities.ToOperandSoftwareType(opTypeClass), variableIsTempIdent);
                        iReference2.UId = iReference.UId;
                        pinsForCompile2.CompilerReference = iReference2;
                        m_implicitConverter.GenerateImplicitInputConvert(plusStatements, generateEn, enIdent, generateEno, enoIdent, iReference, iReference2, opTypeClass, out var convert, wire, afterConvertCallback);
                        // Only a convert actually emitted marks the pin as converted; the
                        // temporary reference is used either way.
                        if (convert != null)
                        {
                            pinsForCompile2.OperandIsImplicitlyConverted = true;
                        }
                    }
                    else
                    {
                        pinsForCompile2.CompilerReference = iReference;
                        afterConvertCallback?.Invoke(ConvertCallbackData.ForNoConvert(iReference.Operand, iReference.Operand));
                    }
                }
                else if (m_compilerUtility.IsOutput(pinSectionFromTwoParts))
                {
                    // Typed output pins need an operand with a type, since its type class decides
                    // whether an output convert is needed.
                    if (opTypeClass != TypeClass.None && (iReference.Operand) == null)
                    {
                        throw new PlusGeneratorException("Operand can not be null");
                    }

                    // The temporary is requested with the temp-ident flag false, unlike inputs;
                    // the converted flag is set at once, because the convert itself is only
                    // generated after the call.
                    if (opTypeClass != TypeClass.None && NeedsOutputConversion(opTypeClass, ((IOperand)iReference.Operand).Type.TypeClass))
                    {
                        pinsForCompile2.OperandIsImplicitlyConverted = true;
                        IReference iReference3 = m_implicitConverter.CompilerTempIdentProvider.GetTempRef(iReference.UId, TypeSystemUtilities.ToOperandSoftwareType(opTypeClass), false);
                        iReference3.UId = iReference.UId;
                        pinsForCompile2.CompilerReference = iReference3;
                        // Counts output pins that will need a convert after the call; the total is
                        // handed to the converter below.
                        cvOutCount++;
                    }
                    else
                    {
                        pinsForCompile2.CompilerReference = iReference;
                    }
                }
                else
                {
                    // Sections that are neither input nor output pass their actual straight
                    // through; only in-out pins also report a no-convert to the debug callback.
                    if (pinSectionFromTwoParts == Section.InOut)
                    {
                        afterConvertCallback?.Invoke(ConvertCallbackData.ForNoConvert(iReference.Operand, iReference.Operand));
                    }

                    pinsForCompile2.CompilerReference = iReference;
                }

                // Finalizes the input debug operand after this pin's converts, so its RLO reflects
                // the converted value.
                value?.FinalizeConvertAndAttachRlo();
            }

            m_implicitConverter.OutputConverts = cvOutCount;
            fragment.DebugInfo.SetICCompileContext(null);
            statementList.AddRange(plusStatements);
        }

        /// <summary>
        /// Runs after the instruction: first applies the converter's ENO logic to the statements
        /// already built, then emits output converts from each temporary back to its actual and
        /// finalizes output and in-out debug operands.
        /// </summary>
        private void CheckImplicitConvertsPostCompile(IList<IPlusStatement> statementList, bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent, IList<IICCompileHelperPinInfo> pinsForCompile, bool isENORelevant, IFLDPlusFragment fragment, IList<IConvertibleOperand> debugInfoOperands)
        {
            List<IPlusStatement> statements = new List<IPlusStatement>();
            fragment.DebugInfo.SetICCompileContext(statements);
            // Zero stands for "no ENO reference" when passed to the ENO logic.
            int enoUId = 0;
            if (enoIdent != null)
            {
                enoUId = enoIdent.UId;
            }

            // Operates on statementList directly, before the output converts collected below are
            // appended.
            m_implicitConverter.AfterFunctionEnoLogic(statementList, generateEn, generateEno, isENORelevant, enoUId);
            foreach (IICCompileHelperPinInfo pinsForCompile2 in pinsForCompile)
            {
                IReference actualReference = pinsForCompile2.ActualReference;
                if (actualReference == null)
                {
                    continue;
                }

                IReference compilerReference = pinsForCompile2.CompilerReference;
                IFLDWire wire = pinsForCompile2.Connection.Wire;
                IConvertibleOperand convertibleOperand = null;
                AfterConvertCallback afterConvertCallback = null;
                TypeClass typeAsTypeClass = pinsForCompile2.Connection.Type.TypeClass;
                Section pinSectionFromTwoParts = pinsForCompile2.Section;
                // Output and in-out debug operands are read using the compiler reference's
                // operand, which for converted outputs is the temporary, not the user's variable.
                if (actualReference.Operand != null && (m_compilerUtility.IsOutput(pinSectionFromTwoParts) || pinSectionFromTwoParts == Section.InOut))
                {
                    convertibleOperand = fragment.DebugInfo.ReadOutConvertibleOperand(wire, pinsForCompile2.CompilerReference.Operand);
                    afterConvertCallback = convertibleOperand.AfterConvertCallback;
                }

                if (m_compilerUtility.IsOutput(pinSectionFromTwoParts))
                {
                    // The same conversion test as the pre-compile pass, so a pin that got a
                    // temporary there gets its convert here.
                    if (NeedsOutputConversion(typeAsTypeClass, ((IOperand)actualReference.Operand).Type.TypeClass))
                    {
                        m_implicitConverter.GenerateImplicitOutputConvert(statements, generateEn, enIdent, generateEno, enoIdent, compilerReference, actualReference, typeAsTypeClass, out var _, wire, afterConvertCallback);
                    }
                    else
                    {
                        afterConvertCallback?.Invoke(ConvertCallbackData.ForNoConvert(actualReference.Operand, actualReference.Operand));
                    }
                }
                else if (pinSectionFromTwoParts == Section.InOut && afterConvertCallback != null)
                {
                    // In-out pins never convert; they only report the unchanged operand to the
                    // debug callback.
                    afterConvertCallback(ConvertCallbackData.ForNoConvert(actualReference.Operand, actualReference.Operand));
                }

                if (convertibleOperand != null)
                {
                    convertibleOperand.FinalizeConvertAndAttachRlo();
                    // The destination is attached with the actual-pin-number meaning, and the
                    // operand is collected for Generate's linking and part status.
                    convertibleOperand.DestOperand.Attach(wire, UIdMeaning.ActualPinNumber);
                    debugInfoOperands.Add(convertibleOperand);
                }
            }

            fragment.DebugInfo.SetICCompileContext(null);
            statementList.AddRange(statements);
        }

        /// <summary>
        /// Both conversion tests defer entirely to the converter, so the pre- and post-compile
        /// passes cannot disagree about a pin.
        /// </summary>
        private bool NeedsInputConversion(IOperand srcOperand, TypeClass destOpType)
        {
            return m_implicitConverter.NeedsInputConversion(srcOperand, destOpType);
        }

        private bool NeedsOutputConversion(TypeClass srcOpType, TypeClass destOpType)
        {
            return m_implicitConverter.NeedsOutputConversion(srcOpType, destOpType);
        }

        /// <summary>
        /// Maps gate types to instruction-compiler enum values; every unlisted gate type yields
        /// None, which IsReadyForIC and Generate treat as "no enum route".
        /// </summary>
        private static InstructionEnum GetIEnum(IFLDGate gate)
        {
            switch (gate.Type)
            {
                case GateTypeInternal.Mod:
                    return InstructionEnum.Mod;

                case GateTypeInternal.Expt:
                    return InstructionEnum.Expt;

                case GateTypeInternal.Div:
                    return InstructionEnum.Div;

                case GateTypeInternal.Sub:
                    return InstructionEnum.Sub;

                case GateTypeInternal.Add:
                    return InstructionEnum.Add;

                case GateTypeInternal.Mul:
                    return InstructionEnum.Mul;

                case GateTypeInternal.Or:
                    return InstructionEnum.Or;

                case GateTypeInternal.Xor:
                    return InstructionEnum.Xor;

                case GateTypeInternal.And:
                    return InstructionEnum.And;

                case GateTypeInternal.Move:
                    return InstructionEnum.Move;

                case GateTypeInternal.Eq:
                    return InstructionEnum.Eq;

                case GateTypeInternal.Le:
                    return InstructionEnum.Le;

                case GateTypeInternal.Ge:
                    return InstructionEnum.Ge;

                case GateTypeInternal.Ne:
                    return InstructionEnum.Ne;

                case GateTypeInternal.Gt:
                    return InstructionEnum.Gt;

                case GateTypeInternal.Lt:
                    return InstructionEnum.Lt;

                case GateTypeInternal.Sin:
                    return InstructionEnum.Sin;

                case GateTypeInternal.Cos:
                    return InstructionEnum.Cos;

                case GateTypeInternal.Tan:
                    return InstructionEnum.Tan;

                case GateTypeInternal.Asin:
                    return InstructionEnum.Asin;

                case GateTypeInternal.Acos:
                    return InstructionEnum.Acos;

                case GateTypeInternal.Atan:
                    return InstructionEnum.Atan;

                case GateTypeInternal.Frac:
                    return InstructionEnum.Frac;

                case GateTypeInternal.Sqr:
                    return InstructionEnum.Sqr;

                case GateTypeInternal.Sqrt:
                    return InstructionEnum.Sqrt;

                case GateTypeInternal.Exp:
                    return InstructionEnum.Exp;

                case GateTypeInternal.Ln:
                    return InstructionEnum.Ln;

                case GateTypeInternal.Rr:
                    return InstructionEnum.Rr;

                case GateTypeInternal.Rl:
                    return InstructionEnum.Rl;

                case GateTypeInternal.Shl:
                    return InstructionEnum.Shl;

                case GateTypeInternal.Shr:
                    return InstructionEnum.Shr;

                case GateTypeInternal.Mux:
                    return InstructionEnum.Mux;

                case GateTypeInternal.Demux:
                    return InstructionEnum.Demux;

                case GateTypeInternal.Sel:
                    return InstructionEnum.Sel;

                case GateTypeInternal.Swap:
                    return InstructionEnum.Swap;

                // The gate and enum names differ in some cases, such as Normalize to Norm and
                // T_Add to AddT.
                case GateTypeInternal.Normalize:
                    return InstructionEnum.Norm;

                case GateTypeInternal.Scale:
                    return InstructionEnum.Scale;

                case GateTypeInternal.Round:
                    return InstructionEnum.Round;

                case GateTypeInternal.Trunc:
                    return InstructionEnum.Trunc;

                case GateTypeInternal.Convert:
                    return InstructionEnum.Convert;

                case GateTypeInternal.Ceil:
                    return InstructionEnum.Ceil;

                case GateTypeInternal.Floor:
                    return InstructionEnum.Floor;

                case GateTypeInternal.FillBlockI:
                    return InstructionEnum.FillBlockI;

                case GateTypeInternal.FillBlockU:
                    return InstructionEnum.FillBlockU;

                case GateTypeInternal.MoveBlockI:
                    return InstructionEnum.MoveBlockI;

                case GateTypeInternal.MoveBlockU:
                    return InstructionEnum.MoveBlockU;

                case GateTypeInternal.T_Add:
                    return InstructionEnum.AddT;

                case GateTypeInternal.T_Sub:
                    return InstructionEnum.SubT;

                case GateTypeInternal.T_Combine:
                    return InstructionEnum.Combine;

                case GateTypeInternal.T_Diff:
                    return InstructionEnum.Diff;

                case GateTypeInternal.Lower_Bound:
                    return InstructionEnum.LowerBound;

                case GateTypeInternal.Upper_Bound:
                    return InstructionEnum.UpperBound;

                case GateTypeInternal.Scatter:
                    return InstructionEnum.Scatter;

                case GateTypeInternal.Scatter_Blk:
                    return InstructionEnum.ScatterBlk;

                case GateTypeInternal.Gather:
                    return InstructionEnum.Gather;

                case GateTypeInternal.Gather_Blk:
                    return InstructionEnum.GatherBlk;

                case GateTypeInternal.EQ_TypeOfDB:
                    return InstructionEnum.EQTypeofDB;

                case GateTypeInternal.NE_TypeOfDB:
                    return InstructionEnum.NETypeofDB;

                case GateTypeInternal.AssignmentAttempt:
                    return InstructionEnum.AssignmentAttempt;

                default:
                    return InstructionEnum.None;
            }
        }

        /// <summary>
        /// Builds a compiler reference for the instruction itself from the part UId and genericIF,
        /// then passes it with the EN/ENO settings, instance, actuals, the part UId twice and the
        /// compile unit id to the instruction compiler.
        /// </summary>
        private void AppendInstruction(IFLDPart part, IFLDPlusFragment fragment, IList<IPlusStatement> pslist, IReference enIdent, IReference enoIdent, IReference instance, bool genEn, bool genEno, IList<IReference> actuals, IInstruction genericIF)
        {
            GenerateFlgSpecificConverts(part, actuals, genericIF, fragment.CreateMc7PlusUid);
            IReference enoIdent2 = part.Net.Dependency.BlockLogicExtractionInterface.CreateInstructionCompilerReference(part.UId, genericIF);
            m_InstructionCompiler.Append(pslist, enoIdent2, genEn, enIdent, genEno, enoIdent, instance, actuals, part.UId, part.UId, part.Net.Dependency.CompileUnit.RefID);
        }

        private void GenerateFlgSpecificConverts(IFLDPart part, IList<IReference> actuals, IInstruction genericIF, Func<int, int> mc7UidProvider)
        {
        }

        /// <summary>
        /// Only the listed gate names get a temporary built-in instruction, created under the
        /// uppercased name; for example "VariantGet" becomes "VARIANTGET". Any other name returns
        /// null.
        /// </summary>
        private IInstruction GetTempInstruction(string gateName, IFLDPart part)
        {
            switch (gateName)
            {
                case "VariantGet":
                case "VariantPut":
                case "CountOfElements":
                case "Runtime":
                case "EQ_Type":
                case "NE_Type":
                case "IS_NULL":
                case "EQ_ElemType":
                case "NE_ElemType":
                case "Lower_Bound":
                case "Upper_Bound":
                case "IS_ARRAY":
                case "NOT_NULL":
                    {
                        string functionName = gateName.ToUpperInvariant();
                        IBaseIdentFactory identFactory = part.Net.Dependency.IdentManager.IdentFactory;
                        return identFactory.CreateTempBuiltInInstruction(functionName);
                    }

                default:
                    return null;
            }
        }

        /// <summary>
        /// Rebuilds the pin list from scratch in the given connection order; a null connection
        /// collection leaves it empty rather than failing.
        /// </summary>
        private static void GetActuals(IFLDGate gate, ICollection<IFLDPartConnection> connectionsInGenericInterfaceOrder, IFLDCodeFragment fragment, IList<IICCompileHelperPinInfo> pinsForCompile)
        {
            if (fragment == null)
            {
                throw new ArgumentNullException("fragment");
            }

            if (pinsForCompile == null)
            {
                throw new ArgumentNullException("pinsForCompile");
            }

            pinsForCompile.Clear();
            if (connectionsInGenericInterfaceOrder == null)
            {
                return;
            }

            foreach (IFLDPartConnection item in connectionsInGenericInterfaceOrder)
            {
                IReference iReference = null;
                // Contact gates leave out their In2 and Record pins, so those never reach the
                // instruction compiler.
                if (gate is IFLDContactGate)
                {
                    if (item.Pin.UId.Name == PinNames.In2 || item.Pin.UId.Name == PinNames.Record)
                    {
                        continue;
                    }
                }

                // EN and ENO are handled separately through HasEn, HasEno and the ENO logic, so
                // they are never actuals.
                if (item.Pin.UId.Name == PinNames.En || item.Pin.UId.Name == PinNames.Eno)
                {
                    continue;
                }

                // A pin without a wire or wire reference still gets an entry, with a null actual,
                // to keep positions aligned with the interface.
                if (item.Wire != null && item.Wire.PlusGeneratorWireData().Reference != null)
                {
                    IFLDReference reference = item.Wire.PlusGeneratorWireData().Reference;
                    iReference = item.Net.Dependency.BlockLogicExtractionInterface.CreateInstructionCompilerReference(item.Wire.PlusGeneratorWireData().Reference.UId, reference.Operand);
                }

                IICCompileHelperPinInfo item2 = new ICCompileHelperPinInfo
                {
                    Connection = item,
                    ActualReference = iReference
                };
                pinsForCompile.Add(item2);
            }
        }

        /// <summary>
        /// EN counts as present unless its wire is the power rail; a present EN whose wire has no
        /// reference leaves enIdent null but still returns true.
        /// </summary>
        private bool HasEn(IFLDPart part, out IReference enIdent, IFLDPlusFragment fragment)
        {
            bool result = true;
            enIdent = null;
            part.AccessHelper.TryGetWire(PinNames.En, out var connection);
            if (PlusGenerator.IsPowerRailWire(connection, fragment))
            {
                result = false;
            }
            else
            {
                IFLDReference reference = connection.PlusGeneratorWireData().Reference;
                if (reference != null)
                {
                    enIdent = part.Net.Dependency.BlockLogicExtractionInterface.CreateInstructionCompilerReference(reference.UId, reference.Operand);
                }
            }

            return result;
        }

        /// <summary>
        /// A hardcoded setting in the context overrides the wiring; otherwise ENO counts only when
        /// its wire has at least two connections, the part's own ENO pin plus at least one
        /// consumer.
        /// </summary>
        private bool HasEno(ICCompileHelperContext iCCompileHelperContext, out IReference enoIdent)
        {
            bool result = true;
            enoIdent = null;
            iCCompileHelperContext.Part.AccessHelper.TryGetWire(PinNames.Eno, out var wire);
            if (iCCompileHelperContext.HardcodedENOGeneration.HasValue)
            {
                result = iCCompileHelperContext.HardcodedENOGeneration.Value;
            }
            else if (wire == null || wire.AccessHelper.ConnectionCount < 2)
            {
                result = false;
            }

            // The reference is resolved only when ENO is generated and a wire exists, so a
            // hardcoded true with no wire returns true with a null enoIdent.
            if (result && wire != null)
            {
                IFLDReference reference = wire.PlusGeneratorWireData().Reference;
                if (reference != null)
                {
                    enoIdent = reference.Net.Dependency.BlockLogicExtractionInterface.CreateInstructionCompilerReference(reference.UId, reference.Operand);
                }
            }

            return result;
        }

        /// <summary>
        /// Pre gates get their status from the current RLO and return early; other parts get a
        /// computed status only when ENO is not generated but an ENO pin exists and the part wants
        /// its RLO calculated.
        /// </summary>
        private static void CreatePartDebugInfo(IFLDPart part, IFLDPlusFragment fragment, IList<IConvertibleOperand> convertibleOperands, bool genEno)
        {
            IDebugOperand debugOperand = null;
            if (part.Gate is IFLDPreGate)
            {
                PartStatusAndRlo partStatusAndRlo = fragment.IcPartStatusCalculator.CalculatePreGate(part, fragment.DebugInfo.ReadRlo());
                // When the pre-gate calculation yields no status value, nothing is attached and
                // the fragment's RLO is left unchanged.
                if (partStatusAndRlo.PartStatusValue != null)
                {
                    partStatusAndRlo.PartStatusValue.Attach(part);
                    fragment.DebugRlo = partStatusAndRlo.RloAfterPart;
                }
                return;
            }
            bool hasEnoConnection = part.AccessHelper.TryGetConnection(PinNames.Eno, out var connection);
            if (!genEno && hasEnoConnection && part.ShouldRloBeCalculated())
            {
                debugOperand = fragment.IcPartStatusCalculator.CalculateStatus(part, convertibleOperands);
            }
            // The flag passed on is true when ENO is generated, when the part has no ENO pin, or
            // for S_Comp gates.
            bool genEno2 = genEno || !hasEnoConnection || ReadEnoForKnownGates(part);
            part.SetStatusAndRlo(debugOperand, fragment, genEno2);
        }

        /// <summary>
        /// LREF gates are judged by their inner gate, so an LREF wrapping S_Comp counts the same as
        /// S_Comp itself.
        /// </summary>
        private static bool ReadEnoForKnownGates(IFLDPart part)
        {
            if (part.Gate.Type == GateTypeInternal.LREFGate)
            {
                return ReadEnoForKnownGates(((IFLDLREFGate)(part.Gate)).InnerGate.Type);
            }

            return ReadEnoForKnownGates(part.Gate.Type);
        }

        private static bool ReadEnoForKnownGates(GateTypeInternal gateType)
        {
            return gateType == GateTypeInternal.S_Comp;
        }

        /// <summary>
        /// Creates one input debug operand per connected input or in-out pin and records the
        /// pin-to-operand mapping that the pre-compile pass uses for callbacks; adding the same pin
        /// twice would make the dictionary throw.
        /// </summary>
        private static void CreateDebugInfoForInputs(IFLDPlusFragment frag, IEnumerable<IICCompileHelperPinInfo> pinsForCompile, IDictionary<IICCompileHelperPinInfo, IConvertibleOperand> pinToDebugInfoMapping)
        {
            foreach (IICCompileHelperPinInfo pinsForCompile2 in pinsForCompile)
            {
                // Pins without an actual reference or operand get no debug operand and so no
                // callback later.
                if (pinsForCompile2.ActualReference == null || (pinsForCompile2.ActualReference.Operand) == null)
                {
                    continue;
                }

                PinDirection dir = pinsForCompile2.Connection.Pin.Dir;
                if (dir == PinDirection.Input || dir == PinDirection.InOut)
                {
                    IConvertibleOperand convertibleOperand = frag.DebugInfo.ReadInConvertibleOperand(pinsForCompile2.Connection.Wire);
                    // The source operand is attached with the Info meaning, while output
                    // destinations later use the actual-pin-number meaning.
                    pinToDebugInfoMapping.Add(pinsForCompile2, convertibleOperand);
                    convertibleOperand.SrcOperand.Attach(pinsForCompile2.Connection.Wire, UIdMeaning.Info);
                }
            }
        }
    }
}
