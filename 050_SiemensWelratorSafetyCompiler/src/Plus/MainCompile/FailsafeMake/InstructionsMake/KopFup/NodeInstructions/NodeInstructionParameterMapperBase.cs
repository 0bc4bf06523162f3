/*
 * Binds the input, in-out and output nodes connected to a node to the interface parameters of a
 * macro instruction, and hands each pairing to the value builder, which writes the value into the
 * instruction's coded tree. Map empties the list of wired parameters and then runs the subclass's
 * MapInternal, which decides which Map helpers run and in what order. Each helper claims its
 * parameter through GetNextItfParamter or GetNextItfParameter, and both add it to that shared
 * list. A connected node with no coded representation in the contact informations is skipped and
 * claims no parameter.
 */
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Entities;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
    using ValueHandling;

    internal abstract class NodeInstructionParameterMapperBase : INodeInstructionParameterMapper
    {
        /// <summary>
        /// Parameters claimed so far in the current Map run; the section lookup gets this list each
        /// time it runs.
        /// </summary>
        private readonly List<IInterfaceParameter> m_WiredInterfaces;

        /// <summary>
        /// The contactInformations argument is stored without a null check, so a null only fails
        /// later, when a Map helper calls HasCodedRepresantion on it.
        /// </summary>
        protected NodeInstructionParameterMapperBase(IFNode fNode, IMacroInstruction fInstruction, IValueBuilder valueBuilder, IContactInformations contactInformations)
        {
            if (fNode == null)
            {
                throw new ArgumentNullException("fNode");
            }


            if (fInstruction == null)
            {
                throw new ArgumentNullException("fInstruction");
            }


            if (valueBuilder == null)
            {
                throw new ArgumentNullException("valueBuilder");
            }


            this.FNode = fNode;
            this.Instruction = fInstruction;
            this.ValueBuilder = valueBuilder;
            this.ContactInformations = contactInformations;

            m_WiredInterfaces = new List<IInterfaceParameter>();
        }

        protected IFNode FNode
        {
            get;
        }

        protected IMacroInstruction Instruction
        {
            get;
        }

        protected IValueBuilder ValueBuilder
        {
            get;
        }

        protected IContactInformations ContactInformations
        {
            get;
        }

        public void Map()
        {
            // Clearing first keeps claims from an earlier Map call out of this run's parameter
            // lookups.
            m_WiredInterfaces.Clear();
            MapInternal();
        }

        protected abstract void MapInternal();

        protected virtual void MapInputs()
        {
            foreach (var inputNode in FNode.Connections.Inputs)
            {
                MapInput(inputNode);
            }
        }

        protected virtual void MapInOuts()
        {
            foreach (var inputNode in FNode.Connections.InOuts)
            {
                MapInOut(inputNode);
            }
        }


        /// <summary>
        /// Works only when the node reports a routable output. If the instruction has more than one
        /// output-like parameter, for example a RETURN plus one Output, the count is 2 and the node
        /// is bound to RETURN. With exactly one, MapAnySingleOutput takes it.
        /// </summary>
        protected void MapRoutableOutput()
        {
            if (NeedsRoutableOutputsMap())
            {
                if (ContainsMultipleOutputs(this.FNode))
                {
                    MapVkeAsEnoOutput(this.FNode);
                }
                else
                {
                    MapAnySingleOutput(this.FNode);
                }
            }
        }

        protected virtual bool NeedsRoutableOutputsMap()
        {
            return this.FNode.Connections.HasRoutableOutput;
        }

        protected virtual void MapOutputs()
        {
            foreach (var outputNode in FNode.Connections.Outputs)
            {
                MapOutput(outputNode);
            }
        }

        /// <summary>
        /// A skipped input claims nothing. If the first of two inputs has no coded representation,
        /// the second input takes the Input parameter with the lowest SectionIndex that the lookup
        /// returns.
        /// </summary>
        protected void MapInput(IFNode inputNode)
        {
            if (ContactInformations.HasCodedRepresantion(inputNode))
            {
                var buildInformations = this.ValueBuilder.CreateNewBuildInformations(inputNode, this.GetNextItfParamter(InterfaceSection.Input), this.Instruction);
                ValueBuilder.SetValueFromNodeInParamaterAsInput(buildInformations, this.Instruction.CodedTree);
            }
        }

        private void MapInOut(IFNode inputNode)
        {
            if (ContactInformations.HasCodedRepresantion(inputNode))
            {
                var buildInformations = this.ValueBuilder.CreateNewBuildInformations(inputNode, this.GetNextItfParamter(InterfaceSection.In_Out), this.Instruction);
                ValueBuilder.SetValueFromNodeInParamaterAsInput(buildInformations, this.Instruction.CodedTree);
            }
        }

        /// <summary>
        /// Same claiming rule as MapInput, but the value is written in the output direction.
        /// </summary>
        private void MapOutput(IFNode outputNode)
        {
            if (ContactInformations.HasCodedRepresantion(outputNode))
            {
                var buildInformations = this.ValueBuilder.CreateNewBuildInformations(outputNode, this.GetNextItfParamter(InterfaceSection.Output), this.Instruction);
                ValueBuilder.SetValueFromNodeInParamaterAsOutput(buildInformations, this.Instruction.CodedTree);
            }
        }

        protected void MapAnySingleOutput(IFNode outputNode)
        {
            // The Where query is lazy and is run again by Count and by Single.
            var outputs = this.Instruction.InterfaceParameters.Where(t => IsSeenAsOutput(outputNode, t));
            // Exactly one output-like parameter is required. Zero or several throw, and the
            // message gives the count.
            if (outputs.Count() != 1)
            {
                throw new InvalidOperationException(string.Format("MapAnySingleOutputs only supports one output type, but this instruction {0} has {1} outputs", this.Instruction.GateType, outputs.Count()));
            }


            var iparam = outputs.Single();
            // The parameter is claimed by its section and not taken directly as iparam. This goes
            // through the wired list and the lowest-index rule, and throws if nothing is left in
            // that section.
            var buildInformations = this.ValueBuilder.CreateNewBuildInformations(outputNode, this.GetNextItfParamter(iparam.Section), this.Instruction);
            ValueBuilder.SetValueFromNodeInParamaterAsOutput(buildInformations, this.Instruction.CodedTree);
        }


        private bool ContainsMultipleOutputs(IFNode outputNode)
        {
            return this.Instruction.InterfaceParameters.Count(t => IsSeenAsOutput(outputNode, t)) > 1;
        }

        /// <summary>
        /// RETURN and Output parameters always count as outputs. Parameters in the IEC timer output
        /// section count only when the node's gate type is rlo or AssignLogicalOperation.
        /// </summary>
        private static bool IsSeenAsOutput(IFNode outputNode, IInterfaceParameter t)
        {
            return t.Section == InterfaceSection.RETURN || t.Section == InterfaceSection.Output || (t.Section == InterfaceSection.Iec_timer_outputs && (outputNode.GateType == global::Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.rlo || outputNode.GateType == global::Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.AssignLogicalOperation));
        }
        
        private void MapVkeAsEnoOutput(IFNode fNode)
        {
            // Single throws unless the instruction has exactly one RETURN parameter.
            var output = this.Instruction.InterfaceParameters.Single(t => t.Section == InterfaceSection.RETURN);
            var buildInformations = this.ValueBuilder.CreateNewBuildInformations(fNode, this.GetNextItfParamter(output.Section), this.Instruction);
            ValueBuilder.SetValueFromNodeInParamaterAsOutput(buildInformations, this.Instruction.CodedTree);
        }

        /// <summary>
        /// Takes the parameter with the lowest SectionIndex among those the section filter yields
        /// for the wired list, and records it as wired. If the filter yields nothing, an
        /// InvalidOperationException names the section.
        /// </summary>
        protected IInterfaceParameter GetNextItfParamter(InterfaceSection interfaceSection)
        {
            // find item with lowest index every time
            var nextItfparameter = this.Instruction.InterfaceParameters.OfType<IInterfaceParameter>(InterfaceParameterDefinitions.BySectionNoWiredInterface(interfaceSection, this.m_WiredInterfaces))
                                       .OrderBy(t => t.SectionIndex).FirstOrDefault();
            if (nextItfparameter == null)
            {
                throw new InvalidOperationException(string.Format("Cannot get next free itf parameter, because no interface parameter is left on section {0}.", interfaceSection));
            }


            this.m_WiredInterfaces.Add(nextItfparameter);
            return nextItfparameter;
        }

        /// <summary>
        /// Looks up the parameter that matches a compile interface member instead of searching by
        /// section. The cast throws if the instruction is not an IGenericInstruction, and the
        /// result is added to the wired list without a null check.
        /// </summary>
        protected IInterfaceParameter GetNextItfParameter(ICompileInterfaceMember codedDataMember)
        {
            var nextItfparameter = ((IGenericInstruction)this.Instruction).GetInterfaceParameter(codedDataMember);
            this.m_WiredInterfaces.Add(nextItfparameter);
            return nextItfparameter;
        }
    }
}
