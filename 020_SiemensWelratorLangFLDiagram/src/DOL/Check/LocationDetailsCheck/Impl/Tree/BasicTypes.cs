/*
 * Maps an original cross-reference access kind to the kind to use, depending on whether a symbol
 * path is requested.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.Tree
{
  internal delegate CrossRefAccessKind GetBasicOrAndSymbolAccessKindType(CrossRefAccessKind origAccessKind, bool isSymbolPathRequested);
}
