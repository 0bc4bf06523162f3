/*
 * Coil gate without an operand whose nodes take no sons.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
	internal class McrGate : CoilWithoutOperandBaseGate
	{
		public McrGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		/// <summary>
		/// Returns zero whatever size and part attributes are passed in, so this node never gets
		/// children.
		/// </summary>
		public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
		{
			return 0;
		}
	}
}
