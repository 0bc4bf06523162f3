using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
	internal class TimerCoilGate : SuperSimaticCoilGate
	{
		public TimerCoilGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		/// <summary>
		/// This type class is the only thing that sets this coil apart from the counter coil.
		/// </summary>
		public override TypeClass ValueType()
		{
			return (TypeClass)12;
		}
	}
}
