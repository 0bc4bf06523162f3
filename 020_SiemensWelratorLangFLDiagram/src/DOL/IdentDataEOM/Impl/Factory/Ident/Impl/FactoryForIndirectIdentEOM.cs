/*
 * Builds an indirect DB-access ident from the IndirectAccess part of the result's source data. The
 * bit offset, the type and the accessed symbol are checked in that order, and the first missing
 * one sets its own error and stops. The type is then converted to an operand width and the
 * accessed symbol's path to path elements. The ident is created, and its index idents checked,
 * only if the result still succeeds.
 */
using System;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl
{
  internal class FactoryForIndirectIdentEOM: FactoryForIdentEOMBase
  {
    public FactoryForIndirectIdentEOM(FactoryForIdentsEOMDependency dependency, Func<IIdentDataEOM, CrossRefLocation?, IIdentFactoryResult> tryCreateIdent)
      : base(dependency, tryCreateIdent)
    {
    }

    /// <summary>
    /// Does nothing when result, its source data or its indirect access data is null.
    /// </summary>
    public void TryCreateIndirectAccess(IdentFactoryResult result, CrossRefLocation? location)
    {
      var indirectAccessData = result?.IdentDataSource?.IndirectAccess;

      if (indirectAccessData != null)
      {
        if (indirectAccessData.BitOffset == null)
        {
          result.ErrorKind = ErrorKindIdentData.IndirectDBAccessBitOffsetIsMissing;
          return;
        }

        if (string.IsNullOrWhiteSpace(indirectAccessData.Type))
        {
          result.ErrorKind = ErrorKindIdentData.IndirectDBAccessTypeIsMissing;
          return;
        }

        if (indirectAccessData.AccessedSymbol == null)
        {
          result.ErrorKind = ErrorKindIdentData.IndirectDBAccessedSymbolIsMissing;
          return;
        }

        var bitOffset = indirectAccessData.BitOffset.Value;

        // A type that cannot be converted sets an error but does not return, so the path elements
        // are still built before result.Success is checked.
        if (!ConvertOperandTypeToOperandWidth(indirectAccessData.Type, out OperandWidth width))
          result.ErrorKind = ErrorKindIdentData.IndirectDBAccessTypeCanNotBeUsed;

        var pathElements = GetPathElements(result, indirectAccessData.AccessedSymbol, location);

        if (result.Success)
        {
          result.Ident = IdentManager.IdentFactory.CreateIndirectDBAccess(location, pathElements,
                                                                          bitOffset, width);

          CheckIndexIdentsCanBeUsedAsIndex(result, location);
        }
      }
    }
  }
}
