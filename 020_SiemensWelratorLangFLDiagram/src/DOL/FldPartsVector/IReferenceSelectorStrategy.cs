/*
 * Strategy that picks a reference out of a parts vector by number rather than by vector type.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
    internal interface IReferenceSelectorStrategy
    {
        IFLDReference GetReference(int number, FldPartsVector fldParts);
    }
}
