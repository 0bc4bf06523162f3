/*
 * Coil gate without an operand that, unlike McrGate, reports exactly one son for every node.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
	internal class McrOpenGate : CoilWithoutOperandBaseGate
	{
		public McrOpenGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		/// <summary>
		/// The size and part attributes are ignored, so the count stays one even for larger parts.
		/// </summary>
		public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
		{
			return 1;
		}
	}
}
