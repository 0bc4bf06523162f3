/*
 * Base class for the ident factories below. It exposes the services of one dependency object as
 * protected properties and forwards ident creation to a callback given at construction.
 * GetPathElements turns a variable's symbol path into path elements, creating an ident for each
 * array index through that callback and writing any error into the passed result.
 * CheckIndexIdentsCanBeUsedAsIndex parses again the display text of an ident that contains index
 * idents. DeleteIdentOnError removes the cross-reference of a failed ident and clears it from the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Parser;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl
{
  internal class FactoryForIdentEOMBase
  {
    /// <summary>
    /// Callback that creates an ident from ident data and a location; GetPathElements calls it
    /// through TryCreateIdent once per index expression.
    /// </summary>
    private readonly Func<IIdentDataEOM, CrossRefLocation?, IIdentFactoryResult> m_TryCreateIdent;

    private FactoryForIdentsEOMDependency m_dependency;

    /// <summary>
    /// Both arguments are required; a null one throws ArgumentNullException before any field is
    /// set.
    /// </summary>
    public FactoryForIdentEOMBase(FactoryForIdentsEOMDependency dependency,
                                  Func<IIdentDataEOM, CrossRefLocation?, IIdentFactoryResult> tryCreateIdent)
    {
      if (tryCreateIdent == null)
        throw new ArgumentNullException(nameof(tryCreateIdent));

      if (dependency == null)
        throw new ArgumentNullException(nameof(dependency));

      m_dependency = dependency;
      m_TryCreateIdent = tryCreateIdent;
    }

    private FactoryForIdentsEOMDependency Dependency => m_dependency;

    protected VELVOTROInfo Target => Dependency.CodeBlock.PLC;

    protected IIdentManager IdentManager => Dependency.IdentManager;

    protected IBlockInterfaceInfoContainerCreation InterfaceCreator => Dependency.InterfaceCreator;

    protected IFactoryForIdentDataEOM FactoryForIdentDataEOM => Dependency.FactoryForIdentDataEOM;

    protected ICodeBlock CodeBlock => Dependency.CodeBlock;

    protected Func<string, ISplSwType> StringToOperandSoftwareTypeConverter =>
      Dependency.StringToOperandSoftwareTypeConverter;

    protected IIdentFactoryResult TryCreateIdent(IIdentDataEOM identData, CrossRefLocation? location)
    {
      return m_TryCreateIdent(identData, location);
    }

    protected ISyntaxCheck SyntaxCheck => Dependency.SyntaxCheck;

    protected Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal LibService => Dependency.LibService;

    protected LibraryElementNamespace LibraryNamespace => Dependency.LibraryNamespace;

    protected IParserAccess ParserAccess => Dependency.ParserAccess;

    protected SWImportOptions OPNSImportOptions => Dependency.OPNSImportOptions;

    protected IIdentInfo IdentInfo => Dependency.IdentInfo;

    /// <summary>
    /// Returns null when identData is null, when result has already failed or when there is no
    /// symbol path. It also returns null when an index ident fails, after writing the error into
    /// result, so callers check result before using the array.
    /// </summary>
    protected PathElement[] GetPathElements(IdentFactoryResult result, IIdentDataEOM? identData, CrossRefLocation? location)
    {
      IList<PathElement>? pathElements = null;

      if (identData != null && result.Success)
      {
        // A global variable's path takes precedence; the local variable's path is used only when
        // there is no global one.
        var symbolPath = identData.GlobalVariable?.SymbolPath ??
                         identData.LocalVariable?.SymbolPath;

        if (symbolPath != null)
        {
          pathElements = new List<PathElement>();

          // Index idents get a copy of the location with the access kind forced to BitAccess; a
          // missing location stays null.
          var loc = location == null ? default(CrossRefLocation?) :
                    new CrossRefLocation
                    {
                      AccessKind = CrossRefAccessKind.BitAccess,
                      LineNo = location.Value.LineNo,
                      Name = location.Value.Name,
                      NetId = location.Value.NetId,
                      OperationId = location.Value.OperationId,
                      UId = location.Value.UId,
                      Hidden = location.Value.Hidden
                    };

          foreach (var path in symbolPath)
          {
            int[]? indexes = null;

            //Create the indizes.
            if (path?.IndexData?.Any() == true)
            {
              // Each index expression becomes an ident whose RefId is stored in order, so a[i, j]
              // gives two RefIds. An element without index data keeps indexes null.
              indexes = new int[path.IndexData.Count()];

              var counter = 0;

              foreach (var identDataEOM in path.IndexData)
              {
                var identFactoryResult = TryCreateIdent(identDataEOM, loc);

                if (identFactoryResult.Success && identFactoryResult.Ident != null)
                {
                  indexes[counter] = identFactoryResult.Ident.RefId;
                }
                else
                {
                  // The first index that cannot be created aborts the whole path and keeps the
                  // failing inner result for diagnostics.
                  result.ErrorKind = ErrorKindIdentData.IndexIdentCanNotBeCreated;
                  result.InnerResult = identFactoryResult;
                  return null;
                }

                // An index whose data is not a constant, variable or expression is flagged on
                // result, but the loop still goes on.
                if (CouldUseIdentDataAsIndex(identDataEOM) == false)
                {
                  result.ErrorKind = ErrorKindIdentData.IndexIdentTypeCanNotBeUsed;
                  result.IdentDataError = identDataEOM;
                }

                counter++;
              }
            }

            // Having Deref and DerefArray set together is reported as an error and the element is
            // left out; a single flag, or none, is mapped and added.
            if ((path.DereferenceKind &
                 (DereferenceKindEOM.Deref | DereferenceKindEOM.DerefArray)) ==
                (DereferenceKindEOM.Deref | DereferenceKindEOM.DerefArray))
            {
              result.ErrorKind = ErrorKindIdentData.DerefAndDerefArrayCanNotBeUsedTogether;
            }
            else
            {
              pathElements.Add(
                new PathElement(path.Name, indexes,
                                DereferenceKindEOMMapper.GetDerefFlags(path.DereferenceKind)));
            }
          }
        }
      }

      return pathElements?.ToArray();
    }

    /// <summary>
    /// True for a constant, a local or global variable, or an expression; any other ident data is
    /// rejected.
    /// </summary>
    private static bool CouldUseIdentDataAsIndex(IIdentDataEOM indexData)
    {
      //Check if the index data is a symbol.
      if (indexData.Constant != null)
        return true;

      if (indexData.LocalVariable != null)
        return true;

      if (indexData.GlobalVariable != null)
        return true;

      //Check if the index data is an index expression.
      if (indexData.Expression != null)
        return true;

      return false;
    }

    /// <summary>
    /// Does nothing unless result holds an ident flagged ContainsIndexIdents. Otherwise the parsed
    /// operand replaces the ident, and text that is not a valid operand sets the error and removes
    /// the ident.
    /// </summary>
    protected void CheckIndexIdentsCanBeUsedAsIndex(IdentFactoryResult result, CrossRefLocation? location)
    {
      if (result?.Ident == null || !result.Ident.IdentState.HasFlag(IdentState.ContainsIndexIdents))
        return;

      //Only index operand can be used.
      var operand = result.Ident.Display();

      // An indexed ident already in error is removed before re-parsing, one that fails to parse
      // below once its error is set, so its reference does not linger.
      DeleteIdentOnError(result, location);

      //Look if there is an operand.
      if (ParserAccess.Operand(operand, location, out var ident))
      {
        result.Ident = ident;
      }
      else
      {
        result.ErrorKind = ErrorKindIdentData.IndexIdentTypeCanNotBeUsed;
        DeleteIdentOnError(result, location);
      }
    }

    /// <summary>
    /// Acts only when result reports an error and still holds an ident. A positive RefId with a
    /// location loses just that location, and a negative RefId loses its whole reference. RefId 0,
    /// or a positive RefId without a location, deletes nothing. Either way Ident is nulled.
    /// </summary>
    protected void DeleteIdentOnError(IdentFactoryResult result, CrossRefLocation? location)
    {
      if (result.Error && result.Ident != null)
      {
        if (location.HasValue && result.Ident.RefId > 0)
        {
          result.Ident.DeleteLocation(location.Value.NetId, location.Value.UId);
        }
        else if (result.Ident.RefId < 0)
        {
          result.Ident.DeleteReference();
        }

        result.Ident = null;
      }
    }

    /// <summary>
    /// Returns false for an undefined type class or an invalid width; width is assigned in both
    /// cases.
    /// </summary>
    protected bool ConvertOperandTypeToOperandWidth(string typeString, out OperandWidth width)
    {
      var returnValue = true;
      var datatype = StringToOperandSoftwareTypeConverter(typeString);
      width = IdentInfo.WidthFromType(datatype.TypeClass);
      if (datatype.TypeClass == TypeClass.Undefined || width == OperandWidth.Invalid)
        returnValue = false;
      return returnValue;
    }
  }
}
