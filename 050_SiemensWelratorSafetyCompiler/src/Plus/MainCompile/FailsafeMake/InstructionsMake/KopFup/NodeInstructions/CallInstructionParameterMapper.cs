/*
 * Fills the interface parameters of a call instruction from a diagram node, for both user calls
 * and library calls. MapInternal runs the base class's input, in-out and output mappings around
 * steps of its own in a fixed order: call, inputs, in-outs, routable output, outputs, then the
 * library-only extras. The GetNextItfParamter requests for each section are therefore made in that
 * sequence. Values are built through the shared ValueBuilder into the instruction's coded tree,
 * and the library extras handle the instruction as an IGenericInstruction.
 */
using System.Linq;

using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling;

using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions
{
    class CallInstructionParameterMapper : NodeInstructionParameterMapperBase
    {
        public CallInstructionParameterMapper(IFNode fNode, IMacroInstruction fInstruction, IValueBuilder valueBuilder, IContactInformations contactInformations)
            : base(fNode, fInstruction, valueBuilder, contactInformations)
        {
        }

        protected override void MapInternal()
        {
            // A user call with a routable output throws here, so the later HasRoutableOutput
            // branch is reached only for calls that are not user calls.
            if (this.FNode.IsUserCall)
            {
                this.ValidateNoRoutableOutput();
            }
            this.MapCall();
            this.MapInputs();
            this.MapInOuts();
            if (this.FNode.Connections.HasRoutableOutput)
            {
                this.MapVkeForLibraryBlock();
            }
            this.MapOutputs();
            if (this.FNode.IsLibraryCall)
            {
                // Both extras run after every other mapping, and the coded pass only touches
                // in-outs that still have no value after MapInOuts.
                this.MapStandardInputsForSpecialBlocks();
                this.MapCodedsWhichHaveNoRepresenationInPlain();
            }
        }

        private void MapCall()
        {
            var buildInformation = this.ValueBuilder.CreateNewBuildInformations(this.FNode, this.GetNextItfParamter(InterfaceSection.Call), this.Instruction);
            this.ValueBuilder.SetValueFromNodeInParamaterAsCall(buildInformation, this.Instruction.CodedTree);
        }

        private void MapStandardInputsForSpecialBlocks()
        {
            var callInstruction = (IGenericInstruction)this.Instruction;
            foreach (var interfaceParameter in callInstruction.InterfaceParameters)
            {
                if (interfaceParameter.InterfaceType == InterfaceType.Input)
                {
                    var optionalParameterType = this.GetOptionalParameterType(callInstruction, interfaceParameter);
                    // Single throws InvalidOperationException when the node holds no optional
                    // parameter of that type, or more than one, so each input of such a block
                    // needs exactly one match.
                    var optionalParameter = this.FNode.GetOptionalParameters(optionalParameterType).Single();

                    // A new ExtendedStorageParameter is assigned to every input, replacing any
                    // earlier one, and it carries the optional parameter's display value.
                    interfaceParameter.ExtendedStorageParameter = ExtendedStorageParameter.CreateNew();
                    interfaceParameter.ExtendedStorageParameter.Value = optionalParameter.DisplayValue;
                }
            }
        }

        private OptionalParameterType GetOptionalParameterType(IGenericInstruction callInstruction, IInterfaceParameter interfaceParameter)
        {
            // The optional parameter type is looked up from the name of the coded data member that
            // belongs to this interface parameter.
            return OptionalParameterValueTypeMap.GetOptionalParameterTypeFor(callInstruction.GetCodedDataMember(interfaceParameter).Name);
        }

        private void MapCodedsWhichHaveNoRepresenationInPlain()
        {
            var callInstruction = (IGenericInstruction)this.Instruction;

            // The callable is read once before the loop, so every filled in-out refers to the same
            // callable.
            var callable = callInstruction.CallParameter.Value.Callable;
            foreach (var interfaceParameter in callInstruction.InterfaceParameters)
            {
                ICompileInterfaceMember interfaceMember;
                // Only in-outs that are still without a value and that have a coded data member
                // are set to refer to themselves; inputs, outputs and parameters that already have
                // a value are skipped.
                if (!interfaceParameter.HasValue && interfaceParameter.InterfaceType == InterfaceType.InputOutput &&
                    callInstruction.TryGetCodedDataMember(interfaceParameter, out interfaceMember))
                {
                    this.ValueBuilder.SetValueToItself(interfaceParameter, callable, interfaceMember, this.Instruction.CodedTree);
                }
            }
        }

        private void MapVkeForLibraryBlock()
        {
            var buildInformation = this.ValueBuilder.CreateNewBuildInformations(this.FNode, this.GetNextItfParamter(InterfaceSection.Output), this.Instruction);
            this.ValueBuilder.SetValueFromNodeInParamaterAsOutput(buildInformation, this.Instruction.CodedTree);
        }

        private void ValidateNoRoutableOutput()
        {
            if (this.FNode.Connections.HasRoutableOutput)
            {
                throw new System.InvalidOperationException("This call box is connected to an ENO!");
            }
        }
    }
}
