/*
 * Strategy that picks one part out of a parts vector for a given vector type.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
    internal interface IPartSelectorStrategy
    {
        IFLDPart GetPart(FldPartsVectorType type, FldPartsVector fldParts);
    }
}
