/*
 * Inserts the propagation macro for a call just before the call's InnerCall section, but only when
 * the callee is a coded callable whose block has a propagation-local member. Otherwise PlaceMacro
 * returns without changing anything. When it goes ahead, the base class builds a compatible
 * instruction under the InnerCall section's parent. The instruction's Local parameter is bound to
 * the callee's propagation-local variable and its Input1 to the output parameter the base class
 * returned. GetCallSection throws if the macro is not directly inside an InnerCall section.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.Propagation;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using System;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal class CallPropagationInserter : PropagationInserterBase, IPropagationMacroInserter
    {
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

        public CallPropagationInserter(IProtectionInstructionFactory instructionFactory,
                                       ICodedProtectionValueFactory valueCreatorFactory,
                                       IInterfaceValueFactory interfaceValueFactory,
                                       ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory)
            : base(instructionFactory, valueCreatorFactory)
        {
            m_InterfaceValueFactory = interfaceValueFactory ?? throw new ArgumentNullException(nameof(interfaceValueFactory));
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
        }

        public bool WantToPlaceMacro(IPropagationMacro propagation)
        {
            return propagation.PropagationType == PropagationType.CallMacro;
        }

        public void PlaceMacro(IMacroInstruction macro, IPropagationMacro propagation, IPropagationCreatorData data)
        {
            // The order of the tests matters: HasCallable is checked before Callable is read, and
            // IsCoded before BlockHasPropagationVariable, which reads Callable again.
            if (!data.CurrentCall.CallParameter.Value.HasCallable ||
                !data.CurrentCall.CallParameter.Value.Callable.IsCoded ||
                !BlockHasPropagationVariable(data))
            {
                return;
            }
            // Throws rather than returning null, so a changed call structure stops protection here
            // instead of inserting at a wrong place.
            var propagationSection = GetCallSection(macro);
            var propagationInstruction = GetCompatiblePropagationMacro(macro,
                                                                       propagationSection.Parent,
                                                                       propagation,
                                                                       propagation.PropagationMacro,
                                                                       macro.GetBasicBlock<IBasicBlock>(),
                                                                       out var outputParameter);
            // Inserted into the parent next to the InnerCall section at the position
            // InsertionPosition.BeforeNewLine.
            propagationSection.Parent.Insert(InsertionPosition.BeforeNewLine, propagationSection, propagationInstruction);

            ConnectPLocal(propagationInstruction, data.CurrentCall);
            ConnectCall(propagationInstruction, outputParameter);
        }

        private static IInstructionSection GetCallSection(IMacroInstruction macro)
        {
            // Fails both when the parent is not an instruction section and when it is a section of
            // another kind.
            if (!(macro.Parent is IInstructionSection parentSection && parentSection.TreeSectionDefinition == TreeSectionNames.InnerCall))
            {
                throw new FCodedProtectionException("The call structure has changed. Section cannot be found!");
            }
            return parentSection;
        }

        /// <summary>
        /// Checks if the block has a propagation variable
        /// If block has a propagation variable, it should have a propagation input at call
        /// </summary>
        private bool BlockHasPropagationVariable(IPropagationCreatorData data)
        {
            // For a multi-instance callable, the member is looked up among the multi instance's
            // children; otherwise it is looked up in the data block's compile interface, with a
            // presence check before the read.
            var memberToConnect = data.CurrentCall.CallParameter.Value.Callable;
            ICompileInterfaceMember pLocal = null;
            if (memberToConnect.HasMultiInstance)
            {
                pLocal = memberToConnect.MultiInstance.GetChildByNameOrDefault(CodedProtectionId.PropagationLocalName);
            }
            else if (memberToConnect.DataBlock.CompileInterface.HasCompileInterfaceMember(CodedProtectionId.PropagationLocalName))
            {
                pLocal = memberToConnect.DataBlock.CompileInterface.GetCompileInterfaceMember(CodedProtectionId.PropagationLocalName);
            }

            return pLocal != null;
        }

        private void ConnectPLocal(IMacroInstruction propagationInstruction, IGenericInstruction callInstruction)
        {
            var callBlock = callInstruction.CallParameter.Value.Callable;

            // The variable comes from the callee code block's extension, not from the member found
            // by BlockHasPropagationVariable.
            var pLocal = m_SupplementCachingFailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(callBlock.CodeBlock.Block).PropagationLocalVariable;

            // Single throws unless exactly one Local parameter exists; the value is created for
            // the callable in the call instruction's coded tree.
            propagationInstruction.AllParameters.Single(PropagationParameterDefinitions.Local).Value =
                m_InterfaceValueFactory.CreateInstanceValueForStandard(callBlock, pLocal, callInstruction.CodedTree);
        }

        private static void ConnectCall(IMacroInstruction instruction, IInterfaceParameter interfaceParameter)
        {
            // Input1 receives the value of the output parameter that GetCompatiblePropagationMacro
            // returned.
            instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input1).Value = interfaceParameter.Value;
        }
    }
}
