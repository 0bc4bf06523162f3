/*
 * Takes the appendix from the node's path number and lets the caller choose, at construction,
 * whether the node's ident goes into the user pin. The null checks run after the base constructor
 * has stored the values, but a null still ends construction with ArgumentNullException.
 */
using System;

using System.Globalization;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    class VkeValueBuildingStrategy : VkeValuBuildingStrategyBase
    {
        public VkeValueBuildingStrategy(IFNode fNode, ICodedInterface codedInterface, IInterfaceValueFactory interfaceValueFactory, ICompileInterfaceEditSession interfaceEditSession, TypeClass nodeType, bool useIdentAsUserPin)
            : base(nodeType, interfaceValueFactory, codedInterface, fNode, interfaceEditSession)
        {
            if (fNode == null)
            {
                throw new ArgumentNullException("fNode");
            }
            if (codedInterface == null)
            {
                throw new ArgumentNullException("codedInterface");
            }
            if (interfaceValueFactory == null)
            {
                throw new ArgumentNullException("interfaceValueFactory");
            }
            // A get-only override, so the choice stays fixed for the lifetime of the strategy.
            this.UseIdentAsUserPin = useIdentAsUserPin;
        }

        protected override bool UseIdentAsUserPin
        {
            get;
        }

        protected override string VkeAppendix
        {
            get
            {
                // Formatted with the invariant culture so the text does not change with the
                // locale; for example, a path number of 12 gives the appendix 12.
                return this.FNode.PathNumber.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
