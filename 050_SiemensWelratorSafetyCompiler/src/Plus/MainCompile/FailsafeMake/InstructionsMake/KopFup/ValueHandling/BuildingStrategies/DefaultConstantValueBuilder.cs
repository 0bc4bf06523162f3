/*
 * Supplies the constant 0 for an input contact node, typed by a user pin made from the node's
 * source type; the constructor rejects a null node and any node that is not an input contact.
 */
using System;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    internal class DefaultConstantValueBuilder : IInterfaceValueBuildingStrategy
    {
        /// <summary>
        /// The same text is used whatever the source type, because the user pin carries the type.
        /// </summary>
        private const string DefaultValueForAllSourceTypes = "0";

        private readonly IFNode m_FNode;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;

        public DefaultConstantValueBuilder(IFNode fNode, IInterfaceValueFactory interfaceValueFactory)
        {
            if (fNode == null)
            {
                throw new ArgumentNullException("fNode");
            }

            if (!fNode.IsInputContact)
            {
                throw new ArgumentException("fNode must be an input contact!");
            }

            m_FNode = fNode;
            m_InterfaceValueFactory = interfaceValueFactory;
        }

        /// <summary>
        /// Ignores both arguments and creates a new user pin on each call.
        /// </summary>
        public IInterfaceValue Build(ICodedTree codedTree, IFRuntimegroup runtimegroup)
        {
            return m_InterfaceValueFactory.CreateInterfaceValueForConstant(m_InterfaceValueFactory.CreateUserPin(m_FNode.SrcType), DefaultValueForAllSourceTypes);
        }
    }
}
