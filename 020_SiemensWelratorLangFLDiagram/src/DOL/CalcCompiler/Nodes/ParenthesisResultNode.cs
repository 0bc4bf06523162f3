/*
 * Intermediate result node whose only behavior of its own is putting its class name in front of
 * the base Info text.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes
{
	internal class ParenthesisResultNode : IntermediateResultNode
	{
		public ParenthesisResultNode(TypeClass ot, CalcCompiler calcCompiler) : base(ot, calcCompiler)
		{
		}

		public override string Info()
		{
			return $"ParenthesisResultNode {base.Info()}";
		}
	}
}
