/*
 * Signature for a per-reference step that fixes a constant against one pin type. It reports
 * through two out flags whether to go on to the next pin type and whether anything changed.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType
{
    internal delegate void HandleConstantUpdateToCorrectType(IFLDReference reference, CrossRefLocation currentXRefLocation, TypeClass pinType, out bool continueWithNextPinType, out bool elementChanged);
}
