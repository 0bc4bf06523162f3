/*
 * CoilGate that adds no behaviour of its own and only adds the IFLDResetIECTimerCoilGate interface
 * to what CoilGate already provides.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
	internal class ResetIECTimerCoilGate : CoilGate, IFLDResetIECTimerCoilGate, IFLDCoilGate, IFLDGate
	{
		public ResetIECTimerCoilGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}
	}
}
