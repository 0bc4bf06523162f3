/*
 * Strategy that picks one wire out of a parts vector for a given vector type.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
    internal interface IWireSelectorStrategy
    {
        IFLDWire GetWire(FldPartsVectorType type, FldPartsVector fldParts);
    }
}
