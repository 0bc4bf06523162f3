/*
 * Return coil that differs from ReturnBaseGate in two places: its sons are shifted up by one pin,
 * and its body returns the operand of the compile pin's connection.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
	internal class ReturnValueGate : ReturnBaseGate
	{
		public ReturnValueGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		/// <summary>
		/// Son n maps to family pin n + 1, so son 0 lands on pin 1 and son 2 on pin 3.
		/// </summary>
		public override int GetFamilyPinNumber(int sonNumber)
		{
			int result;
			sonNumber = (result = sonNumber + 1);
			return result;
		}

		protected override void ParseBody(IFLDNode current, IFLDPlusFragment frag)
		{
			IFLDPartConnection con;
			current.Part.AccessHelper.TryGetConnection(this.PlusCompilePin(), out con);
			// Uses ReturnOperandOnly where the base gate uses ReturnOpOnly.
			PlusGenerator.PlusGenerator.ReturnOperandOnly(con, frag);
		}
	}
}
