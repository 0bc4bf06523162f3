/*
 * Coil gate without an operand that adds nothing to CoilWithoutOperandBaseGate, so all its
 * behaviour, including its son count, is inherited.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
	internal class SaveGate : CoilWithoutOperandBaseGate
	{
		public SaveGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}
	}
}
