/*
 * Creates a reference operand for ident data that points to another ident's data. The path comes
 * from the referenced data through the base class GetPathElements. If that yields nothing, the
 * referenced global or local variable name forms a one-element path. The scope is Global when the
 * referenced data has a global variable, Local when it has a local variable, and otherwise the
 * enum's default. The operand is then created through the ident manager's factory.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl
{
   internal class FactoryForReferenceIdentEOM : FactoryForIdentEOMBase
   {
      public FactoryForReferenceIdentEOM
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
      /// Does nothing when the data is not a reference, including when result itself is null.
      /// </summary>
      public void TryCreateReference
         (
         IdentFactoryResult result,
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> location
         )
      {
         var refData
            = result?.IdentDataSource?.Reference;
         if (refData != null)
         {
            var referencedIdent
               = refData.ReferencedIdent;
            if (referencedIdent == null)
            {
               result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal
                  .IdentDataEOM.Factory.ErrorKindIdentData
                  .ReferenceReferencedIdentIsMissing;
               return;
            }

            var pathElements
               = this.GetPathElements(result, referencedIdent, location);
            if (result.Success)
            {
               // Fallback for references without a path. For example, a referenced global variable
               // named "Motor" becomes the path ["Motor"], with no indices and no dereference.
               if (pathElements == null || pathElements.Length == 0)
               {
                  // The global name wins. The local name is used only when there is no global
                  // variable or its name is null.
                  var name
                     = referencedIdent.GlobalVariable?.Name
                     ?? referencedIdent.LocalVariable?.Name;
                  if (false == string.IsNullOrWhiteSpace(name))
                  {
                     pathElements
                        = new Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[]
                     {
                        new Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement
                           (name, null, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.DerefFlags.None)
                     };
                  }
               }

               // Still empty after the fallback means there is neither a path nor a usable name,
               // so no operand is created.
               if (pathElements == null || pathElements.Length == 0)
               {
                  result.ErrorKind = Siemens.Welrator.Lang.FLDiagram.DOLInternal
                     .IdentDataEOM.Factory.ErrorKindIdentData
                     .ReferenceSymbolPathIsMissing;
                  return;
               }

               // Checked in the same order as the name, global first, so the scope matches the
               // variable the name was taken from.
               var scope
                  = referencedIdent.GlobalVariable != null
                  ? Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.Global
                  : referencedIdent.LocalVariable != null
                  ? Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.Local
                  : default(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope);

               result.Ident = this.IdentManager.IdentFactory.CreateReferenceOperand
                  (
                  location,
                  pathElements,
                  scope
                  );
            }
         }
      }
   }
}
