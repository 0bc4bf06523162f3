/*
 * Coil base gate whose input connection is written into the Plus fragment by
 * PlusGenerator.GenerateInputStatement.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
	internal class NoMidlineCoilGate : CoilBaseGate
	{
		public NoMidlineCoilGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		/// <summary>
		/// Hands the connection and fragment to the generator unchanged and adds no coil-specific
		/// handling.
		/// </summary>
		protected override void ParseInputCon(IFLDPartConnection con, IFLDPlusFragment frag)
		{
			PlusGenerator.PlusGenerator.GenerateInputStatement(con, frag);
		}
	}
}
