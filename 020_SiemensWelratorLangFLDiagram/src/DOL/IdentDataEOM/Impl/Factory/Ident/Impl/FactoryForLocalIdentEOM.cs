/*
 * Creates idents for local variable accesses from ident data, writing either an ident or an error
 * kind into a shared IdentFactoryResult. TryCreateLocalVariable tries the symbolic form first and
 * the absolute form only while the result is successful and still has no ident. Which form applies
 * depends on whether the local's SymbolPath has any elements. The symbolic form resolves path
 * elements through the base class, creates a local-scope ident and then checks the given bit
 * offset, type and indices against it. The absolute form needs a bit offset and a type and creates
 * an interface access in the PMA area.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl
{
   internal class FactoryForLocalIdentEOM : FactoryForIdentEOMBase
   {
      public FactoryForLocalIdentEOM
         (
         FactoryForIdentsEOMDependency dependency,
         System.Func
            <
               Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM,
               global::System.Nullable
                  <
                     Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation
                  >,
               Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult
            >
            tryCreateIdent
         )
         : base(dependency, tryCreateIdent)
      {
      }

      /// <summary>
      /// Handles locals whose SymbolPath has at least one element. Enumerable.Any throws if
      /// SymbolPath is null, so a local must always carry a path, even an empty one.
      /// </summary>
      void PRI_TryCreateLocalAccessSymbolic
         (
         IdentFactoryResult result,
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> location
         )
      {
         var localData
            = result?.IdentDataSource?.LocalVariable;
         if
            (
            localData != null
            && global::System.Linq.Enumerable.Any(localData.SymbolPath)
            )
         {
            // A symbolic local must state its access modifier, because its Value is passed on to
            // the ident factory below.
            if (localData.AccessModifier == null)
            {
               result
                  .ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal
                  .IdentDataEOM.Factory.ErrorKindIdentData
                  .LocalAccessModifierIsMissing;
               return;
            }

            // A symbolic access is described by its path alone, so a non-blank name given in
            // addition is rejected.
            if (false == string.IsNullOrWhiteSpace(localData.Name))
            {
               result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal
                  .IdentDataEOM.Factory.ErrorKindIdentData
                  .LocalAccessNameCanNotBeUsed;
               return;
            }

            // GetPathElements receives result and may record an error there, which is why
            // result.Success is checked before pathElements is used.
            var pathElements
               = this.GetPathElements(result, result.IdentDataSource, location);
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier
               accessModifier
               = localData.AccessModifier.Value;
            var operandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.Local;
            if (result.Success)
            {
               // A single element without indices and without dereference is a plain symbol and
               // goes to CreateIdent. For example, the path "a" uses CreateIdent, while "a.b",
               // "a[1]" or a dereferenced "a" go to CreateStorageFromStructurePath.
               if
                  (
                  pathElements.Length == 1
                  && (
                     pathElements[0].Indices == null
                     || false == global::System.Linq.Enumerable.Any(pathElements[0].Indices)
                     )
                  && pathElements[0].DerefFlagsValue
                     == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.DerefFlags.None
                  )
               {
                  result.Ident = this.IdentManager.IdentFactory.CreateIdent
                     (
                     location,
                     pathElements[0].Element,
                     operandScope,
                     accessModifier
                     );
               }
               else
               {
                  result.Ident = this.IdentManager.IdentFactory
                     .CreateStorageFromStructurePath
                        (
                        location,
                        global::System.Linq.Enumerable
                           .ToArray(pathElements),
                        operandScope,
                        accessModifier
                        );
               }
            }
            // The bit offset and type given in the data act as consistency checks against the
            // created ident. A mismatch, or an ident that doesn't expose the compared property,
            // sets an error, but result.Ident stays assigned. For example, BitOffset 16 against a
            // storage with AbsOffset 24 gives LocalAccessBitOffsetCanNotBeUsed.
            if (result.Success && result.Ident != null)
            {
               if (localData.BitOffset != null)
               {
                  if (result.Ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorageExtended)
                  {
                     if
                        (
                        ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorageExtended)result.Ident)
                        .AbsOffset
                        != localData.BitOffset.Value
                        )
                     {
                        result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.ErrorKindIdentData.LocalAccessBitOffsetCanNotBeUsed;
                     }
                  }
                  else
                  {
                     result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.ErrorKindIdentData.LocalAccessBitOffsetCanNotBeUsed;
                  }
               }

               if (localData.Type != null)
               {
                  if (result.Ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)
                  {
                     // Type names are compared case-insensitively with the invariant culture, so
                     // "int" matches "Int".
                     if
                        (
                        false == global::System.String.Equals
                           (
                           ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)result.Ident).Type.Name,
                           localData.Type,
                           global::System.StringComparison.InvariantCultureIgnoreCase
                           )
                        )
                     {
                        result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.ErrorKindIdentData.LocalAccessTypeCanNotBeUsed;
                     }
                  }
                  else
                  {
                     result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.ErrorKindIdentData.LocalAccessTypeCanNotBeUsed;
                  }
               }

               // Index checks run last, on the created ident, and regardless of whether the offset
               // or type checks set an error.
               this.CheckIndexIdentsCanBeUsedAsIndex(result, location);
            }
         }
      }

      /// <summary>
      /// Handles locals with an empty SymbolPath. Without a BitOffset nothing happens, leaving the
      /// result with no ident and no error.
      /// </summary>
      void PRI_TryCreateLocalAbsolute
         (
         IdentFactoryResult result,
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> location
         )
      {
         var localData
            = result?.IdentDataSource?.LocalVariable;
         if
            (
            localData != null
            && false == global::System.Linq.Enumerable.Any(localData.SymbolPath)
            )
         {
            if (localData.BitOffset != null)
            {
               if (string.IsNullOrWhiteSpace(localData.Type))
               {
                  result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.ErrorKindIdentData.LocalAccessTypeIsMissing;
                  return;
               }

               // A missing modifier is accepted. An explicit modifier other than Public is
               // rejected.
               if
                  (
                  localData.AccessModifier != null
                  && localData.AccessModifier.Value
                     != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier.Public
                  )
               {
                  result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.ErrorKindIdentData.LocalAccessModifierCanNotBeUsed;
                  return;
               }

               if (false == string.IsNullOrWhiteSpace(localData.Name))
               {
                  result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.ErrorKindIdentData.LocalAccessNameCanNotBeUsed;
                  return;
               }

               // An unknown type sets the error without returning. The creation below is guarded
               // by result.Success.
               if (!ConvertOperandTypeToOperandWidth(localData.Type, out var width))
               {
                  result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.ErrorKindIdentData.LocalAccessTypeCanNotBeUsed;
               }

               if (result.Success)
               {
                  // Absolute local access is always created in the local data area (PMA).
                  result.Ident = this.IdentManager.IdentFactory.CreateInterfaceAccess
                     (
                     location,
                     localData.BitOffset.Value,
                     width,
                     Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.PMA
                     );
               }
            }
         }
      }

      /// <summary>
      /// Each step runs only while the result is successful and has no ident, so an ident or an
      /// error produced earlier skips the remaining steps. If neither form applies, the result
      /// keeps no ident and no error.
      /// </summary>
      public void TryCreateLocalVariable
         (
         IdentFactoryResult result,
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> location
         )
      {
         if (result.Success && result.Ident == null)
         {
            PRI_TryCreateLocalAccessSymbolic(result, location);
         }

         if (result.Success && result.Ident == null)
         {
            PRI_TryCreateLocalAbsolute(result, location);
         }
      }
   }
}
