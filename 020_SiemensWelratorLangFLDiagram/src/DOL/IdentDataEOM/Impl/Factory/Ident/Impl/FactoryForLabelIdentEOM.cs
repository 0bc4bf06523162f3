/*
 * Creates a label-scoped ident with normal slice access from the label name in the result's source
 * data.
 */
using System;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl
{
  internal class FactoryForLabelIdentEOM: FactoryForIdentEOMBase
  {
    public FactoryForLabelIdentEOM(FactoryForIdentsEOMDependency dependency, Func<IIdentDataEOM, CrossRefLocation?, IIdentFactoryResult> tryCreateIdent)
      : base(dependency, tryCreateIdent)
    {
    }

    public void TryCreateLabel(IdentFactoryResult result, CrossRefLocation? location)
    {
      // A null, empty or whitespace name fails before any ident is created; a null ident from the
      // factory is reported with the same LabelMissingName error.
      if (string.IsNullOrWhiteSpace(result?.IdentDataSource?.Label?.Name))
      {
        result.ErrorKind = ErrorKindIdentData.LabelMissingName;
        return;
      }

      var ident = IdentManager.IdentFactory.CreateIdent(xrefLocation: location,
                                                        name: result.IdentDataSource.Label.Name,
                                                        scope:OperandScope.ScopeLabel,
                                                        slice: AccessModifier.Normal);
      if (ident == null)
      {
        result.ErrorKind = ErrorKindIdentData.LabelMissingName;
        return;
      }

      result.Ident = ident;
    }
  }
}
