/*
 * Supplies fixed settings for the shared build in VkeValuBuildingStrategyBase. The appendix is
 * always the text TEMP, and the node's ident is always requested for the user pin, so a node with
 * an ident gets a pin that carries that ident and its location.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    class VkeTempValueBuildingStrategy : VkeValuBuildingStrategyBase
    {
        public VkeTempValueBuildingStrategy(TypeClass nodeType, IInterfaceValueFactory interfaceValueFactory, ICodedInterface codedInterface, IFNode fNode, ICompileInterfaceEditSession interfaceEditSession)
            : base(nodeType, interfaceValueFactory, codedInterface, fNode, interfaceEditSession)
        {
        }

        protected override bool UseIdentAsUserPin
        {
            get
            {
                // Always true here, unlike VkeValueBuildingStrategy, where the caller chooses the
                // value.
                return true;
            }
        }

        protected override string VkeAppendix
        {
            get
            {
                return "TEMP";
            }
        }
    }
}
