/*
 * Shared base for return coils. Through MustBeLastCoil, such a coil must be the last child of a
 * Tab parent. It accepts as many sons as the size it is given, allows NOP sons for Plus, and
 * writes its Plus body as a return operation on the compile pin's connection.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
	internal class ReturnBaseGate : MustBeLastCoil, IFLDReturnBaseGate, IFLDGate
	{
		public ReturnBaseGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
		{
			return size;
		}

		protected override void ParseBody(IFLDNode current, IFLDPlusFragment frag)
		{
			IFLDPartConnection con;
			// The connection found on the Plus compile pin is passed on to ReturnOpOnly.
			current.Part.AccessHelper.TryGetConnection(this.PlusCompilePin(), out con);
			PlusGenerator.PlusGenerator.ReturnOpOnly(con, frag);
		}

		public override bool AllowedNopSonsForPlus()
		{
			return true;
		}

		/// <summary>
		/// Sons map one-to-one onto family pins, so son 0 is pin 0 and son 2 is pin 2.
		/// </summary>
		public override int GetFamilyPinNumber(int sonNumber)
		{
			return sonNumber;
		}
	}
}
