/*
 * Builds an interface value that pairs a user pin with a member obtained from the coded interface.
 * Build passes the subclass's appendix, the node type, the edit session and the node to
 * GetOrCreateVkeVariable. It then creates the pin and the value through the factory, and it never
 * reads the runtime group argument. Subclasses choose only the appendix and whether the node's
 * ident goes into the pin.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface.Factory;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    abstract class VkeValuBuildingStrategyBase : IInterfaceValueBuildingStrategy
    {
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        private readonly ICodedInterface m_CodedInterface;
        private readonly ICompileInterfaceEditSession m_InterfaceEditSession;

        protected VkeValuBuildingStrategyBase(TypeClass nodeType, IInterfaceValueFactory interfaceValueFactory, ICodedInterface codedInterface, IFNode fNode, ICompileInterfaceEditSession interfaceEditSession)
        {
            // No argument is checked here; VkeValueBuildingStrategy checks fNode, codedInterface
            // and interfaceValueFactory for null only after this constructor has stored them.
            this.NodeType = nodeType;
            this.m_InterfaceValueFactory = interfaceValueFactory;
            this.m_CodedInterface = codedInterface;
            this.m_InterfaceEditSession = interfaceEditSession;
            this.FNode = fNode;
        }

        /// <summary>
        /// Set only by the constructor and used both for the member request and for the user pin.
        /// </summary>
        private TypeClass NodeType
        {
            get;
            set;
        }

        protected IFNode FNode
        {
            get;
            private set;
        }

        public IInterfaceValue Build(ICodedTree codedTree, IFRuntimegroup runtimegroup)
        {
            ICompileInterfaceMember vkeMember;
            vkeMember = m_CodedInterface.GetOrCreateVkeVariable(this.VkeAppendix, this.NodeType, this.m_InterfaceEditSession, this.FNode);

            // The ident is used only when the subclass asks for it and the node has one; for
            // example, a node without an ident gets a pin with only the type, even when
            // UseIdentAsUserPin is true.
            if (this.UseIdentAsUserPin && this.FNode.HasIdent)
            {
                return this.m_InterfaceValueFactory.CreateInterfaceValue(this.m_InterfaceValueFactory.CreateUserPin(this.NodeType, this.FNode.Ident, this.FNode.XRefLocation), vkeMember, codedTree, true);
            }
            else
            {
                return this.m_InterfaceValueFactory.CreateInterfaceValue(this.m_InterfaceValueFactory.CreateUserPin(this.NodeType), vkeMember, codedTree, true);
            }
        }

        protected abstract string VkeAppendix
        {
            get;
        }

        protected abstract bool UseIdentAsUserPin
        {
            get;
        }
    }
}
