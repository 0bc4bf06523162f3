/*
 * Builds the interface value for a call parameter that is wired to itself. It takes the source
 * type from the node, the coded data member and the call value from the generic instruction, and
 * the coded tree from the block that the instruction calls.
 */
using System;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    internal class DefaultCallValueBuildingStrategy: IInterfaceValueBuildingStrategy
    {
        private readonly IInterfaceValueBuildInformation m_BuildInformation;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;

        public DefaultCallValueBuildingStrategy(IInterfaceValueBuildInformation buildInformation, IInterfaceValueFactory interfaceValueFactory)
        {
            if (buildInformation == null)
            {
                throw new ArgumentNullException("buildInformation");
            }
            if (interfaceValueFactory == null)
            {
                throw new ArgumentNullException("interfaceValueFactory");
            }

            m_BuildInformation = buildInformation;
            m_InterfaceValueFactory = interfaceValueFactory;
        }

        /// <summary>
        /// Both arguments go unused; the coded tree comes from the called block, not from the
        /// caller.
        /// </summary>
        public IInterfaceValue Build(ICodedTree codedTree, IFRuntimegroup runtimegroup)
        {
            return m_InterfaceValueFactory.CreateInterfaceInstanceValueForWiredToItself(m_BuildInformation.FNode.SrcType, GenericInstruction.GetCodedDataMember(m_BuildInformation.Parameter), CallValue, GenericInstruction.CalledBlock.CodedTree);
        }

        private ICallValue CallValue
        {
            get { return GenericInstruction.CallParameter.Value; }
        }

        private IGenericInstruction GenericInstruction
        {
            // The cast runs on every access and throws InvalidCastException if the instruction is
            // not an IGenericInstruction.
            get { return (IGenericInstruction) m_BuildInformation.Instruction;}
        }
    }
}
