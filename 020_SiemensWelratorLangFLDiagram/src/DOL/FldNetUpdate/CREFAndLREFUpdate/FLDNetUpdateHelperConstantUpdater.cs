/*
 * Callback shape for fitting a constant reference to a pin type at a cross-reference location; two
 * out flags report whether the element changed and whether to go on with the next pin type.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFAndLREFUpdate
{
	internal delegate void HandleConstantUpdateToCorrectType(
		IFLDReference reference,
		CrossRefLocation currentXRefLocation,
		TypeClass pinType,
		out bool continueWithNextPinType,
		out bool elementChanged);
}
