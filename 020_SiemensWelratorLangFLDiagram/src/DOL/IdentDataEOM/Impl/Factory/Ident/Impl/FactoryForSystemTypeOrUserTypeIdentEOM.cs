/*
 * Creates an ident for ident data that names a user type or a system type. It then checks the
 * result by converting the created ident back into ident data and comparing it with the request.
 * The user form takes precedence when both are set, and name, block type and block number are read
 * from the same object through three interfaces. A mismatch in kind, resolution, block type or
 * block number sets an error kind, after which DeleteIdentOnError is called. If the ident can't be
 * converted back, an IdentDataEOMException is thrown.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl
{
   internal class FactoryForSystemTypeOrUserTypeIdentEOM : FactoryForIdentEOMBase
   {
      public FactoryForSystemTypeOrUserTypeIdentEOM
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

      public void TryCreateSystemTypeOrUserType
         (
         IdentFactoryResult result,
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> location
         )
      {
         // Runs only on a successful result that has no ident yet.
         if (result.Success && result.Ident == null)
         {
            var user = result?.IdentDataSource?.UserType;
            var system = result?.IdentDataSource?.SystemType;
            if (user != null || system != null)
            {
               // The ?? chains pick the user object whenever it is present. Each cast throws an
               // InvalidCastException if that object doesn't implement the interface.
               var nameData
                  = (Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.INameDataEOM)user
                  ?? (Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.INameDataEOM)system;

               var blockTypeData
                  = (Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IBlockTypeDataEOM)user
                  ?? (Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IBlockTypeDataEOM)system;

               var blockNumberData
                  = (Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IBlockNumberDataEOM)user
                  ?? (Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IBlockNumberDataEOM)system;

               if (global::System.String.IsNullOrWhiteSpace(nameData?.Name))
               {
                  result.ErrorKind
                     = user != null
                     ? Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.ErrorKindIdentData
                     .UserTypeNameIsMissing
                     : global::Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.ErrorKindIdentData
                     .SystemTypeNameIsMissing;
                  return;
               }

               // User types resolve in global scope; system types use the enum's default scope.
               var scope
                  = user != null
                  ? Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.Global
                  : default(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope);
               // The name becomes a single path element without indices or dereference.
               result.Ident = this.IdentManager.IdentFactory.CreateDataTypeBlockOrIdent
                  (
                  location,
                  new Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[]
                  {
                     new Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement
                        (
                        nameData.Name,
                        null,
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.DerefFlags.None
                        ),
                  },
                  scope
                  );

               if (result.Success && result.Ident != null)
               {
                  Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM identData;
                  // Converting the ident back shows what the name actually resolved to, user type
                  // or system type, so it can be compared with what was requested.
                  if
                     (
                     FactoryForIdentDataEOM.TryCreateIdentData
                        (result.Ident, out identData)
                     )
                  {
                     var userResolved = identData?.UserType;
                     var systemResolved = identData?.SystemType;
                     // A user type request that resolved to system type data is rejected before
                     // any other check.
                     if (user != null && systemResolved != null)
                     {
                        result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal
                           .IdentDataEOM.Factory.ErrorKindIdentData
                           .UserTypeHasBeenResolvedBySystemType;
                     }
                     else
                     {
                        // An unresolved user type is reported only when the ident is not
                        // ambiguous. An ambiguous ident is left without this error, so its
                        // IdentState carries the ambiguity instead.
                        if
                           (
                           user != null
                           && userResolved == null
                           && (
                              result.Ident == null
                              || result.Ident.IdentState
                                 != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.Ambiguous
                              )
                           )
                        {
                           result.ErrorKind
                              = Siemens.Welrator.Lang.FLDiagram.DOLInternal
                              .IdentDataEOM.Factory.ErrorKindIdentData
                              .UserTypeCanNotBeResolved;
                        }
                        else if
                           (
                           system != null
                           && systemResolved == null
                           )
                        {
                           result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal
                              .IdentDataEOM.Factory.ErrorKindIdentData
                              .SystemTypeCanNotBeResolved;
                        }
                        else
                        {
                           var resolved
                              = (Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IBlockTypeDataEOM)userResolved
                              ?? (Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IBlockTypeDataEOM)systemResolved;
                           var resolvedNumber
                              = (Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IBlockNumberDataEOM)userResolved
                              ?? (Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IBlockNumberDataEOM)systemResolved;

                           // The block type is compared only when the data specifies one. If the
                           // resolved data is null, resolved?.BlockType is null and the comparison
                           // counts as a mismatch.
                           if
                              (
                              blockTypeData.BlockType != null
                              && blockTypeData.BlockType.Value
                                 != resolved?.BlockType
                              )
                           {
                              result.ErrorKind = user != null
                                 ? Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory
                                 .ErrorKindIdentData.UserReferenceBlockTypeIsMissing
                                 : Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory
                                 .ErrorKindIdentData.SystemReferenceBlockTypeIsMissing;
                           }
                           else if (blockNumberData.BlockNumber != null)
                           {
                              if
                                 (
                                 blockNumberData.BlockNumber.Value
                                 != resolvedNumber?.BlockNumber
                                 )
                              {
                                 result.ErrorKind = user != null
                                    ? Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory
                                    .ErrorKindIdentData.UserReferenceBlockNumberIsMissing
                                    : Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory
                                    .ErrorKindIdentData.SystemReferenceBlockNumberIsMissing;
                              }
                           }
                        }
                     }

                     // Called after every verification outcome, whether or not an error kind was
                     // set.
                     this.DeleteIdentOnError(result, location);

                     // Returning here means the exception below is reached only when the ident
                     // can't be converted back to ident data.
                     return;
                  }
                  else
                  {
                     throw new Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM
                        .Exception.IdentDataEOMException
                        ("Can not create ident data for verification.");
                  }
               }
            }
         }
      }
   }
}
