/*
 * Turns a macro instruction or a call instruction into an ISystemCodeOperationCalculationInfo
 * built by the entity factory, and returns false when the instruction is filtered out or has no
 * known group. For a macro, the path is: filter by instruction type, gate and supported lookup id.
 * Then find the one group shared by the outputs that hold data members. Then build one operand per
 * input and output parameter, resolving each data member to identification setups through the
 * callables that own it. For a call, the database supplies the identification setup, the group and
 * the cardinality in one lookup. The supported-macro mapping is rebuilt from the extension plugins
 * on each query, and the class keeps no state besides its four injected dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using GateType = global::Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
    /// <summary>
    /// Stateless apart from the injected dependencies, so repeated queries for the same instruction
    /// build fresh, equal results unless the database or plugins answer differently.
    /// </summary>
    internal class SystemCodeOperationStructureParser : ISystemCodeOperationStructureParser
    {
        /// <summary>
        /// Answers the group, call-information and identification-setup lookups that decide whether
        /// an instruction yields a calculation at all.
        /// </summary>
        private readonly IScsParserDataBase m_SystemCodeDataBase;
        private readonly ICodedTree m_CodedTree;
        /// <summary>
        /// Enumerated on every mapping build, which happens at least twice per accepted macro: once
        /// in filtering and once when choosing the operation type.
        /// </summary>
        private readonly IEnumerable<IFunctionalSignatureExtensionPlugin> m_ExtensionPlugins;
        private readonly ISystemCodeEntityFactory m_SystemCodeEntityFactory;

        public SystemCodeOperationStructureParser(IScsParserDataBase systemCodeDataBase,
                                                  ICodedTree codedTree,
                                                  IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins,
                                                  ISystemCodeEntityFactory systemCodeEntityFactory)
        {
            m_SystemCodeDataBase = systemCodeDataBase ?? throw new ArgumentNullException(nameof(systemCodeDataBase));
            m_CodedTree = codedTree ?? throw new ArgumentNullException(nameof(codedTree));
            m_ExtensionPlugins = extensionPlugins ?? throw new ArgumentNullException(nameof(extensionPlugins));
            m_SystemCodeEntityFactory = systemCodeEntityFactory ?? throw new ArgumentNullException(nameof(systemCodeEntityFactory));
        }

        /// <summary>
        /// Returns true only when the macro passes filtering and at least one output value maps to
        /// a group; the out value stays null otherwise.
        /// </summary>
        public bool TryGetCalculationElement([NotNull] IMacroInstruction macroInstruction, [CanBeNull] IGenericInstruction optionalCurrentCall, out ISystemCodeOperationCalculationInfo systemCodeCalculation)
        {
            if (macroInstruction == null)
            {
                throw new ArgumentNullException(nameof(macroInstruction));
            }

            // A supplied current call must really be a call, because its called block and call
            // parameter are used later to resolve callables for block members.
            if (optionalCurrentCall != null && (optionalCurrentCall.IsCall == false))
            {
                throw new ArgumentOutOfRangeException(nameof(optionalCurrentCall));
            }

            // Assigned before the early returns so every false path hands back null.
            systemCodeCalculation = null;

            // Excludes non-macro gates, non-normal instructions, macros without a plugin mapping,
            // and macros whose parameters carry no data member at all.
            if (OutFilteredInstruction(macroInstruction))
            {
                return false;
            }

            // Materialised once because the outputs feed both the group lookup and the operand
            // list.
            IList<IInterfaceParameter> outputInterfaceParameters = macroInstruction.InterfaceParameters.Where(t => t.Section == InterfaceSection.Output).ToList();

            // Only outputs backed by a data member can have a group; constant or unset outputs are
            // ignored here.
            if (TryGetGroup(outputInterfaceParameters.Where(t => t.HasValue && t.Value.HasDataMember).Select(t => t.Value), out SystemElreViatemSignatureCodeGroup elreViatemSignatureCodeGroupOfMove))
            {
                systemCodeCalculation = GetSystemMacroOperationCalculationInfo(macroInstruction, optionalCurrentCall, outputInterfaceParameters, elreViatemSignatureCodeGroupOfMove);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Values without a group are skipped, and every found group must be equal. For example,
        /// outputs A→G1, B→none, C→G1 give G1, while C→G2 throws InvalidOperationException. Returns
        /// false when no value has a group.
        /// </summary>
        private bool TryGetGroup(IEnumerable<IInterfaceValue> outputValues, out SystemElreViatemSignatureCodeGroup elreViatemSignatureCodeGroupOfMove)
        {
            // The out parameter doubles as scratch storage for the database call, so it needs a
            // value before the loop.
            elreViatemSignatureCodeGroupOfMove = default(SystemElreViatemSignatureCodeGroup);
            SystemElreViatemSignatureCodeGroup? tmpElreViatemSignatureCodeGroupOfMove = null;
            foreach (var outputValue in outputValues)
            {
                if (m_SystemCodeDataBase.TryGetGroup(outputValue, out elreViatemSignatureCodeGroupOfMove))
                {
                    if (tmpElreViatemSignatureCodeGroupOfMove.HasValue && tmpElreViatemSignatureCodeGroupOfMove.Value != elreViatemSignatureCodeGroupOfMove)
                    {
                        throw new InvalidOperationException("Not all outputs have the same group!");
                    }

                    tmpElreViatemSignatureCodeGroupOfMove = elreViatemSignatureCodeGroupOfMove;
                }
            }

            // Reassigned because the last database call may have failed and left its own value in
            // the out parameter; the remembered group is authoritative.
            elreViatemSignatureCodeGroupOfMove = tmpElreViatemSignatureCodeGroupOfMove.GetValueOrDefault();
            return tmpElreViatemSignatureCodeGroupOfMove.HasValue;
        }

        /// <summary>
        /// The call overload needs no group agreement check: the database either knows the call and
        /// supplies setup, group and cardinality together, or the method returns false.
        /// </summary>
        public bool TryGetCalculationElement([NotNull] IGenericInstruction callGenericInstruction, out ISystemCodeOperationCalculationInfo systemCodeCalculation)
        {
            if (callGenericInstruction == null)
            {
                throw new ArgumentNullException(nameof(callGenericInstruction));
            }

            systemCodeCalculation = null;

            if (OutFilteredInstruction(callGenericInstruction))
            {
                return false;
            }

            // All three results come from one database lookup, so a call is accepted or rejected
            // as a whole.
            if (m_SystemCodeDataBase.TryGetCallInformation(callGenericInstruction, out IIdentificatorCalculationSetup identificationSetup, out SystemElreViatemSignatureCodeGroup elreViatemSignatureCodeGroupOfMove, out SafetySystemSignatureCallCardinalityRecognition callCardinalityRecognition))
            {
                systemCodeCalculation = GetSystemCodeCallOperationCalculationInfo(callGenericInstruction, elreViatemSignatureCodeGroupOfMove, identificationSetup, callCardinalityRecognition);
                return true;
            }

            return false;
        }

        private ISystemCodeOperationCalculationInfo GetSystemCodeCallOperationCalculationInfo(IGenericInstruction callGenericInstruction, SystemElreViatemSignatureCodeGroup elreViatemSignatureCodeGroupOfMove, IIdentificatorCalculationSetup identificationSetup, SafetySystemSignatureCallCardinalityRecognition callCardinalityRecognition)
        {
            // A call yields exactly one operand, built straight from the call's own identification
            // setup rather than from interface parameters.
            IList<ISystemCodeOperandCalculationInfo> operandCalculationInfos = new List<ISystemCodeOperandCalculationInfo>()
                                                                               {
                                                                                   m_SystemCodeEntityFactory.CreateSystemCodeOperandCalculationInfo(identificationSetup)
                                                                               };

            //building calculations
            var systemCodeOperationCalculationInfo = m_SystemCodeEntityFactory.CreateSystemCodeOperationCalculationInfo(elreViatemSignatureCodeGroupOfMove, systemCodeOperationType: SystemCodeOperationType.Call, srcType: TypeClass.UNKNOWN, destType: TypeClass.UNKNOWN, codeOperandCalculationInfos: operandCalculationInfos, macroInstruction: callGenericInstruction, callCardinalityRecognition: callCardinalityRecognition, relatedMacroInterfaceParameters: Enumerable.Empty<IInterfaceParameter>());

            // Built with type classes of UNKNOWN and no related interface parameters, since a call
            // carries no source or destination conversion types.
            return systemCodeOperationCalculationInfo;
        }

        /// <summary>
        /// Inputs come first in declaration order, followed by the outputs already selected, so
        /// operand positions follow that combined order.
        /// </summary>
        private ISystemCodeOperationCalculationInfo GetSystemMacroOperationCalculationInfo(IMacroInstruction macroInstruction, [CanBeNull] IGenericInstruction optionalCurrentCall, IEnumerable<IInterfaceParameter> outputInterfaceParameters, SystemElreViatemSignatureCodeGroup elreViatemSignatureCodeGroupOfMove)
        {
            var interfaceParameters = new List<IInterfaceParameter>(macroInstruction.InterfaceParameters.Where(t => t.Section == InterfaceSection.Input));
            interfaceParameters.AddRange(outputInterfaceParameters);

            // ToArray runs the lazy iterator now, so a missing identificator throws here and the
            // sequence is not re-evaluated by later consumers.
            IEnumerable<ISystemCodeOperandCalculationInfo> operandCalculationInfos = GetCodeOperandCalculationInfos(interfaceParameters, optionalCurrentCall).ToArray();

            ICompilerMacroInformation compilerMacroInformation = macroInstruction.Macro.CompilerMacroInformation;
            // The lookup id was confirmed during filtering against a mapping built for the same
            // block; if the plugins answered differently now, the indexer would throw
            // KeyNotFoundException.
            SystemCodeOperationType systemCodeOperationType = GetSupportedMacroTypeMapping(macroInstruction.ParentInstructionBlock)[compilerMacroInformation.LookupId];

            // Macros always pass Undefined cardinality; only the call path receives a recognised
            // cardinality from the database.
            ISystemCodeOperationCalculationInfo systemCodeOperationCalculationInfo = m_SystemCodeEntityFactory.CreateSystemCodeOperationCalculationInfo(elreViatemSignatureCodeGroupOfMove, systemCodeOperationType: systemCodeOperationType, srcType: compilerMacroInformation.SourceType, destType: compilerMacroInformation.DestinationType, codeOperandCalculationInfos: operandCalculationInfos, macroInstruction: macroInstruction,
                                                                                                                                     callCardinalityRecognition: SafetySystemSignatureCallCardinalityRecognition.Undefined, relatedMacroInterfaceParameters: SelectInterfaceParameters(systemCodeOperationType, interfaceParameters));
            return systemCodeOperationCalculationInfo;
        }

        /// <summary>
        /// Returns the full input-plus-output list for the two com-converter types and an empty
        /// sequence for every other operation type.
        /// </summary>
        private IEnumerable<IInterfaceParameter> SelectInterfaceParameters(SystemCodeOperationType systemCodeOperationType, List<IInterfaceParameter> interfaceParameters)
        {
            //only for the comConverter type the interfaceParameters are required.
            if ((systemCodeOperationType == SystemCodeOperationType.PlainComConverter) || (systemCodeOperationType == SystemCodeOperationType.CodedComConverter))
            {
                return interfaceParameters;
            }

            return Enumerable.Empty<IInterfaceParameter>();
        }

        /// <summary>
        /// Yields exactly one operand per parameter, in order, so operand positions match the
        /// parameter list. Unset values and non-constant values without a data member both become
        /// empty constants.
        /// </summary>
        private IEnumerable<ISystemCodeOperandCalculationInfo> GetCodeOperandCalculationInfos(IEnumerable<IInterfaceParameter> interfaceParameters, [CanBeNull] IGenericInstruction optionalCurrentCall)
        {
            if (interfaceParameters == null)
            {
                throw new ArgumentNullException(nameof(interfaceParameters));
            }

            foreach (IInterfaceParameter interfaceParameter in interfaceParameters)
            {
                if (interfaceParameter.HasValue)
                {
                    IInterfaceValue interfaceValue = interfaceParameter.Value;
                    if (interfaceValue.HasDataMember)
                    {
                        // Materialised so a missing setup surfaces before the operand is created.
                        IEnumerable<IIdentificatorCalculationSetup> operandCalculations = GetIdentificatorSetups(compileInterfaceMember: interfaceValue.CompileIntefaceMember, optionalCurrentCall: optionalCurrentCall).ToArray();

                        yield return m_SystemCodeEntityFactory.CreateSystemCodeOperandCalculationInfo(compileInterfaceMember: interfaceValue.CompileIntefaceMember, operandPartCalculationlInfos: operandCalculations);
                    }
                    else if (interfaceValue.ValueType == InterfaceValueType.Constant)
                    {
                        yield return m_SystemCodeEntityFactory.CreateSystemCodeOperandCalculationInfoForConstant(interfaceValue: interfaceValue);
                    }
                    else
                    {
                        yield return m_SystemCodeEntityFactory.CreateSystemCodeOperandCalculationInfoForEmptyConstant();
                    }
                }
                else
                {
                    yield return m_SystemCodeEntityFactory.CreateSystemCodeOperandCalculationInfoForEmptyConstant();
                }
            }
        }

        /// <summary>
        /// Lazy: the FailsafeException for a callable without a setup is raised only when the
        /// sequence is enumerated, which happens at the ToArray in the caller.
        /// </summary>
        private IEnumerable<IIdentificatorCalculationSetup> GetIdentificatorSetups([NotNull] ICompileInterfaceMember compileInterfaceMember, [CanBeNull] IGenericInstruction optionalCurrentCall)
        {
            IEnumerable<ICallable> callablesFrom = GetCallablesFrom(compileInterfaceMember, optionalCurrentCall);
            foreach (ICallable callable in callablesFrom)
            {
                if (m_SystemCodeDataBase.TryGetIdentificationSetup(callable: callable, identificationSetup: out IIdentificatorCalculationSetup identificatorCalculationSetup) == false)
                {
                    // The message names the block of the callable that has no identification
                    // setup.
                    throw new FailsafeException("No Identificator could be build for: " + callable.CodeBlock.Block.BlockName + ". This is prbly an KB error.");
                }

                yield return identificatorCalculationSetup;
            }
        }

        /// <summary>
        /// Recursion climbs multi-instance parents, so ancestor callables are yielded before the
        /// direct parent's own callable. A root member with a block can add up to two more: the
        /// instance data block's callable and the current call's callable.
        /// </summary>
        private IEnumerable<ICallable> GetCallablesFrom([NotNull] ICompileInterfaceMember compileInterfaceMember, [CanBeNull] IGenericInstruction optionalCurrentCall)
        {
            // For a nested member, the parent's callables are gathered first and the parent's own
            // evaluable callable is added after them.
            if (compileInterfaceMember.IsMemberOfMultiInstanceDeep)
            {
                foreach (ICallable callable in GetCallablesFrom(compileInterfaceMember.MultiInstanceParent, optionalCurrentCall))
                {
                    yield return callable;
                }

                yield return m_CodedTree.GetEvtalinbleFor<IBlockEvtalinble>(compileInterfaceMember.MultiInstanceParent).Callable;
            }

            // Only members with a block and no parent reach this branch; both checks below are
            // independent, so a member can yield two callables here.
            if (compileInterfaceMember.HasBlock && compileInterfaceMember.HasParent == false)
            {
                if (compileInterfaceMember.Block is IFInstanceDataBlock instanceDataBlock)
                {
                    yield return m_CodedTree.GetCallableFor(instanceDataBlock);
                }

                // When the member's block is the block being called, the callable comes from the
                // call parameter of the current call; without a current call this source is
                // skipped.
                if (optionalCurrentCall != null && compileInterfaceMember.Block.Equals(optionalCurrentCall.CalledBlock.Block))
                {
                    yield return optionalCurrentCall.CallParameter.Value.Callable;
                }
            }
        }

        /// <summary>
        /// Returns true to exclude, so any instruction that is not a call is rejected before the
        /// database is consulted.
        /// </summary>
        private bool OutFilteredInstruction([NotNull] IGenericInstruction callGenericInstruction)
        {
            if (callGenericInstruction.IsCall == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true to exclude. All() is true for an empty parameter list too, so a supported
        /// macro without parameters is filtered out as all-constant.
        /// </summary>
        private bool OutFilteredInstruction([NotNull] IMacroInstruction macroInstruction)
        {
            if (macroInstruction.Type == InstructionType.Normal && macroInstruction.GateType == GateType.MACRO)
            {
                if (IsSupportedMacro(macroInstruction))
                {
                    bool allParamtersAreConstants = macroInstruction.InterfaceParameters.All(t => t.HasValue == false || t.Value.HasDataMember == false);
                    return allParamtersAreConstants;
                }
            }

            return true;
        }

        /// <summary>
        /// Asks the same plugin-built mapping that later supplies the operation type, keyed by the
        /// macro's lookup id.
        /// </summary>
        private bool IsSupportedMacro(IMacroInstruction macroInstruction)
        {
            IFCompilerIntrinsicInstruction macro = macroInstruction.Macro;
            return GetSupportedMacroTypeMapping(macroInstruction.ParentInstructionBlock).ContainsKey(macro.CompilerMacroInformation.LookupId);
        }

        /// <summary>
        /// A new dictionary is filled from every extension of every plugin for the given block, so
        /// block-specific plugin answers are respected and nothing is cached.
        /// </summary>
        private IDictionary<MacroLookupIds, SystemCodeOperationType> GetSupportedMacroTypeMapping(IInstructionBlock instructionBlock)
        {
            IDictionary<MacroLookupIds, SystemCodeOperationType> supportedMacros = new Dictionary<MacroLookupIds, SystemCodeOperationType>();
            m_ExtensionPlugins.ForEach(t => t.CodedSystemSignatureExtensions.ForEach(e => e.GetSystemSignatureSupportedMacroTypeProviderPlugin().TryGetSupportedMacrotypeMapping(instructionBlock: instructionBlock).ForEach(m => AddSupportedMacro(supportedMacros, macroTypeMapping: m))));
            return supportedMacros;
        }

        private void AddSupportedMacro(IDictionary<MacroLookupIds, SystemCodeOperationType> supportedMacros, KeyValuePair<MacroLookupIds, SystemCodeOperationType> macroTypeMapping)
        {
            // The same key may be reported more than once only with the same operation type;
            // differing types throw FunctionalSignatureException naming the key and both values.
            if (supportedMacros.TryGetValue(macroTypeMapping.Key, out SystemCodeOperationType foundKeyValue) && (foundKeyValue != macroTypeMapping.Value))
            {
                throw new FunctionalSignatureException(string.Format("Two MacroTypeMappings with the same key '{0}' but different values occured : '{1}'/'{2}'", macroTypeMapping.Key, macroTypeMapping.Value, foundKeyValue));
            }

            // Indexer assignment rather than Add, so repeated identical mappings from several
            // plugins do not throw.
            supportedMacros[macroTypeMapping.Key] = macroTypeMapping.Value;
        }
    }
}
