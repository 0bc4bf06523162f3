/*
 * Unary calculation node that replaces only the statement-building step of UnaryOpNode, asking the
 * fragment for an INV statement typed with the connection's output type and taking this node's
 * output and the converted operand as arguments.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes
{
	internal class InvOpNode : UnaryOpNode
	{
		public InvOpNode(CalcOps op, CalcCompiler calcCompiler) : base(op, calcCompiler)
		{
		}

		protected override IPlusStatement GenStatement(IFLDPlusFragment frag, IFLDPartConnection con, PlusOperator op, IReference in1)
		{
			return frag.GeneratesINV(CalcNode.OType(con), op, con, new object[]
			{
				Output,
				in1
			});
		}
	}
}
