/*
 * Extends IFLDBaseReference with a nullable cross-reference location, so callers must handle a
 * missing value.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDLabel : IFLDBaseReference
    {
        CrossRefLocation? TryGetExpectedXRefLocation();
    }
}
