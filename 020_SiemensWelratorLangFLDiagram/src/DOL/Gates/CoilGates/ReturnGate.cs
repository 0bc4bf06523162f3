/*
 * Return coil that takes all its behaviour unchanged from ReturnBaseGate, including the one-to-one
 * son-to-pin mapping and the return-op body.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
	internal class ReturnGate : ReturnBaseGate
	{
		public ReturnGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}
	}
}
