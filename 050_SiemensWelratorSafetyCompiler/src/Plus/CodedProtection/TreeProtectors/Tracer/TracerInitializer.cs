/*
 * Walks instruction blocks and inserts tracer instructions into them. For each block where neither
 * IsFob nor IsCover is set, it first prepends a macro that copies the block's tracer start
 * variable into its tracer variable, then visits the block. During the visit, BasicBlockInit
 * sections get one tracer addition per variable read first locally. When the block contains a jump
 * label, code-generating Gatein macros also get one appended right after them. Every visited
 * macro, and each addition inserted after such a macro, is passed to the tracer check value
 * creator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Tracer
{
    internal class TracerInitializer : TreeProtectorRecursiveVisitorBase<TracerVisitorData>
    {
        /// <summary>
        /// Supplies the init basic block that the prepended copy macro belongs to.
        /// </summary>
        private readonly IBasicBlockAdministration m_BasicBlockAdministration;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        private readonly ISupplementCachingFailsafeObjectFactory m_FomFactory;

        /// <summary>
        /// Fills tracer check values on each accepted macro and on each addition inserted after a
        /// Gatein macro.
        /// </summary>
        private readonly IValueCreator
            m_TracerCheckValueCreator;

        private IProtectionInstructionFactory InstructionFactory { get; }

        /// <summary>
        /// Null for the coded protection factory, instruction factory or tracer check value creator
        /// throws ArgumentNullException; the other dependencies are stored as given.
        /// </summary>
        public TracerInitializer(IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory,
            IProtectionInstructionFactory instructionFactory, IBasicBlockAdministration basicBlockAdministration, ISupplementCachingFailsafeObjectFactory fomFactory,
            IInterfaceValueFactory interfaceValueFactory, IValueCreator tracerCheckValueCreator)
        {
            if (failsafeCodedProtectionFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeCodedProtectionFactory));
            }

            if (instructionFactory == null)
            {
                throw new ArgumentNullException(nameof(instructionFactory));
            }

            if (tracerCheckValueCreator == null)
            {
                throw new ArgumentNullException(nameof(tracerCheckValueCreator));
            }

            InstructionFactory = instructionFactory;
            m_BasicBlockAdministration = basicBlockAdministration;
            m_InterfaceValueFactory = interfaceValueFactory;
            m_TracerCheckValueCreator = tracerCheckValueCreator;
            m_FomFactory = fomFactory;
        }

        /// <summary>
        /// Per-block entry point: throws on null, and leaves IsFob and IsCover blocks without a
        /// copy macro and unvisited.
        /// </summary>
        protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null)
            {
                throw new ArgumentNullException(nameof(instructionBlock));
            }

            var codedProtectionBlockExtension = m_FomFactory.Create<ICodedProtectionBlockExtension>(instructionBlock.Block);

            if (!codedProtectionBlockExtension.IsFob && !codedProtectionBlockExtension.IsCover)
            {
                // Inserted at index 0 before the visit begins, so the copy precedes every
                // instruction already in the block.
                InsertCopyTracerToTracerTemp(codedProtectionBlockExtension, instructionBlock);
                // The jump-label flag is read once per block and decides in Accept whether Gatein
                // macros get a tracer addition.
                var visitData = new TracerVisitorData(codedProtectionBlockExtension, instructionBlock, instructionBlock.ContainsJumpLabel);
                instructionBlock.Visit(this, visitData);
            }
        }

        /// <summary>
        /// Runs for each visited macro and returns true in every case.
        /// </summary>
        protected override bool Accept(TracerVisitorData block, IMacroInstruction macro)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            if (block.ContainsJumpLabel)
            {
                InsertTracerAddAfterMacroForStd2FConverter(macro);
            }

            WirePossibleTracerChecks(macro);

            return true;
        }

        protected override bool Accept(TracerVisitorData block, IInstructionSection section)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            if (section == null)
            {
                throw new ArgumentNullException(nameof(section));
            }


            // Only BasicBlockInit sections receive tracer additions; the base visitor's handling
            // then runs for every section.
            if (section.TreeSectionDefinition == TreeSectionNames.BasicBlockInit)
            {
                InsertTracerAddsFor(section.GetBasicBlock<IBasicBlock>(), section);
            }

            return base.Accept(block, section);
        }

        private void InsertCopyTracerToTracerTemp(ICodedProtectionBlockExtension block,
            IInstructionBlock instructionBlock)
        {
            var moveMacro = GetUncodedCopyMacro(instructionBlock);

            WireTracerStartVariable(block, moveMacro);

            instructionBlock.Insert(0, moveMacro);
        }

        /// <summary>
        /// Looks up the StartingTimestampToTracerTemp macro with TypeClass.NONE for both type
        /// arguments and creates it in the block's init basic block.
        /// </summary>
        private IMacroInstruction GetUncodedCopyMacro(IInstructionBlock instructionBlock)
        {
            var macroById = InstructionFactory.GetMacroById(instructionBlock.CodedTree.MacroTargetInformation, MacroLookupIds.StartingTimestampToTracerTemp, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.NONE, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.NONE);
            return InstructionFactory.CreateMacroInstruction(
                instructionBlock, macroById, m_BasicBlockAdministration.GetInitBasicBlock(instructionBlock));
        }

        /// <summary>
        /// Single throws unless the macro has exactly one Input and one Output interface parameter.
        /// </summary>
        private void WireTracerStartVariable(ICodedProtectionBlockExtension block, IMacroInstruction macroInstruction)
        {
            macroInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value =
                m_InterfaceValueFactory.CreateInterfaceValue(
                    block.TracerStartVariable, macroInstruction.CodedTree, false);

            macroInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value =
                m_InterfaceValueFactory.CreateInterfaceValue(block.TracerVariable,
                    macroInstruction.CodedTree, false);
        }

        private void WirePossibleTracerChecks(IMacroInstruction macro)
        {
            m_TracerCheckValueCreator.CreateValues(macro);
        }

        /// <summary>
        /// Appends the additions to the end of the section, one per distinct variable, in the order
        /// the query yields them.
        /// </summary>
        private void InsertTracerAddsFor(IBasicBlock basicBlock, IInstructionSection section)
        {
            var locallyFirstReadVariables = GetLocallyFirstReadVariables(basicBlock);
            foreach (var readVariable in locallyFirstReadVariables)
            {
                InsertTracerAddForInterfaceValue(basicBlock, readVariable, section);
            }
        }

        /// <summary>
        /// Expands each first-read variable into its elementary members, keeps those with a data
        /// member and removes members that compare equal as SameCompiled. For example, a read of a
        /// struct and a read of one of its fields both yield that field, which then gets only one
        /// addition.
        /// </summary>
        private IEnumerable<IInterfaceValue> GetLocallyFirstReadVariables(IBasicBlock basicBlock)
        {
            return basicBlock
                .UserVariableState.LocallyFirstReadVariables
                .SelectMany(t => t.AllContainedElementaryMembers)
                .Where(t => t.HasDataMember)
                .Distinct(ValueEqualityComparer<IInterfaceValue>.GetEqualityComparer(ValueEqualityCompareType.SameCompiled));
        }

        private void InsertTracerAddForInterfaceValue(IBasicBlock basicBlock, IInterfaceValue readVariable,
            IInstructionSection section)
        {
            var instructions = GetAddTracerCheckToVariableMacro(section.CodedTree, readVariable, basicBlock, section);
            section.Add(instructions);
        }

        /// <summary>
        /// Any macro that is not a code-generating Gatein macro returns at once.
        /// </summary>
        private void InsertTracerAddAfterMacroForStd2FConverter(IMacroInstruction macroInstruction)
        {
            if (macroInstruction.GateType != GateType.Gatein || macroInstruction.Type != InstructionType.CodeGeneratingMacro)
            {
                return;
            }

            // The addition goes into the macro's own parent directly after it and works on the
            // macro's Output1 value.
            var originalParent = macroInstruction.Parent;

            var tracerAddMacro = GetAddTracerCheckToVariableMacro(macroInstruction.CodedTree,
                macroInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Output1).Value,
                macroInstruction.GetBasicBlock<IBasicBlock>(), originalParent);
            originalParent.Insert(InsertionPosition.After, macroInstruction, tracerAddMacro);

            // Wired here in the same way Accept wires each visited macro.
            WirePossibleTracerChecks(tracerAddMacro);
        }

        /// <summary>
        /// Input1 and Output1 are both bound to the read variable, so the macro reads and writes
        /// that same variable.
        /// </summary>
        private IMacroInstruction GetAddTracerCheckToVariableMacro(ICodedTree codedTree, IInterfaceValue readVariable, IBasicBlock basicBlock,
            IInstructionCollection parent)
        {
            var tracerMoveMacro = GetTracerMoveMacro(codedTree, readVariable, basicBlock, parent);

            WireInputs(readVariable, tracerMoveMacro);
            WireOutputs(readVariable, tracerMoveMacro);

            return tracerMoveMacro;
        }

        private void WireInputs(IInterfaceValue readVariable, IMacroInstruction tracerMoveMacro)
        {
            tracerMoveMacro.InterfaceParameters.Single(InterfaceParameterDefinitions.Input1).Value = readVariable;
        }

        private void WireOutputs(IInterfaceValue readVariable, IMacroInstruction tracerMoveMacro)
        {
            tracerMoveMacro.InterfaceParameters.Single(InterfaceParameterDefinitions.Output1).Value = readVariable;
        }

        /// <summary>
        /// The variable's operand type is used for both type arguments, so the chosen Tracer
        /// Addition macro matches the variable's type; it is created in the given parent and basic
        /// block.
        /// </summary>
        private IMacroInstruction GetTracerMoveMacro(ICodedTree codedTree, IInterfaceValue readVariable, IBasicBlock basicBlock, IInstructionCollection parent)
        {
            TypeClass type = readVariable.CompileIntefaceMember.TypeData.OperandType;

            var macroById = InstructionFactory.GetMacroById(codedTree.MacroTargetInformation, MacroLookupIds.Tracer, MacroSelectorIds.Addition, type, type);

            return InstructionFactory.CreateMacroInstruction(parent, macroById, basicBlock);
        }
    }
}
