/*
 * Coil gate that adds a placement rule on top of NoMidlineCoilGate's checks: a node under a Tab
 * parent must be that parent's last child.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
	internal class MustBeLastCoil : NoMidlineCoilGate
	{
		public MustBeLastCoil(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		public override ErrorMessage CheckNode(IFLDNode current)
		{
			ErrorMessage errorMessage = base.CheckNode(current);
			// Any base error is returned first, so the position rule is checked only when the base
			// check passes and the parent is a Tab. A node without a parent, or one that is the
			// parent's Last, passes.
			if (errorMessage == null && current.Parent != null && current.Parent.GateType == GateTypeInternal.Tab && current != current.Parent.Last)
			{
				// Error 33 carries the gate types of the node and of its Tab parent as arguments.
				return new ErrorMessage(null, 33, new string[]
				{
					current.GateType.ToString(),
					current.Parent.GateType.ToString()
				});
			}
			return errorMessage;
		}
	}
}
