/*
 * Renames named value type identifiers by overriding the lookup, rename, cache-update and merge
 * hooks of the base rename support. A type is found by joining its name parts with dots and
 * looking it up in the symbolic dictionary, including referenced libraries. Cache updates cover
 * the type together with every ident that depends on it. A merge first merges the two types, then
 * moves each dependent named value that has locations to the new type, either by dispatching a
 * type-reference update or by merging it into a value of the same name that already exists there.
 */
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Rename
{
   /// <summary>
   /// Handles the renaming for identifier of type <see cref="INamedValueTypeIdent"/> which have to patched with
   /// known how protection.
   /// </summary>
   internal class IdentManagerNamedValueTypeRenameSupport : IdentManagerRenameSupportBase
   {
      public IdentManagerNamedValueTypeRenameSupport(IBaseIdentManagerPrivate identManager, IIdentSymbolProviderPrivate symbolProvider) : base(identManager, symbolProvider)
      {
      }

      protected override IIdent FindIdent(IList<string> nameParts)
      {
         return FindNamedValueTypeIdent(nameParts);
      }

      protected override string GetFullyQualifiedName(IList<string> nameParts)
      {
         // Joins the parts with dots, e.g. ["Motor", "State"] becomes "Motor.State".
         return string.Join('.'.ToString(), nameParts);
      }

      protected override void UpdateSymbolCache(IIdent currentIdent)
      {
         // Dependents are resolved by ID, so IDs that no longer resolve are dropped before the
         // cache update.
         var dependendIdents = GetIdentsDependentOnGivenIdent((IIdentPrivate) currentIdent);
         // Union removes duplicates, so the current ident appears only once even if it also shows
         // up as its own dependent.
         IdentSymbolProvider.UpdateSymbolCache(new List<IIdent>() { currentIdent}.Union(dependendIdents).ToList(), true);
      }

      protected override void RenameIdent(IIdent identToRename, IList<string> newNameParts)
      {
         string fullyQualifiedName = GetFullyQualifiedName(newNameParts);

         // In an active know-how-protected block, a rename that would collide with existing named
         // values returns without renaming this ident.
         if (DoesRenameLeadToNamedValueMergeForKhpBlock(identToRename, newNameParts))
         {
            //Do not rename CsPartner in this scenario. Other Named value types identifiers with valid protection signatures will be renamed/merged.
            return;
         }

         ((IIdentRenameSupport) identToRename).RenameIdent(fullyQualifiedName);
      }

      protected override void HandleMergeOfIdents(IIdent sourceIdent, IIdent targetIdent, IList<string> newNamedValueTypeName)
      {
         // The types are merged before their dependents are processed, so the dependents are
         // attached against the already merged target.
         MergeIdents(sourceIdent, targetIdent);
         HandleDependentIdentsOfNamedValueType(sourceIdent, targetIdent, newNamedValueTypeName);
      }

      private INamedValueTypeIdent FindNamedValueTypeIdent(IList<string> nameParts)
      {
         var nvtFullName = String.Join('.'.ToString(), nameParts);
         return GetNamedValueTypeIdent(nvtFullName);
      }

      private INamedValueTypeIdent GetNamedValueTypeIdent(string fullyQualifiedNvtName)
      {
         var symbolKey = GetNamedValueTypeSymbolKey(fullyQualifiedNvtName, IdentManager);
         return IdentManager.IdentDictionaryFacade.GetFromSymbolicDictionary(symbolKey, IdentSearchMode.WithReferencedLibs) as INamedValueTypeIdent;
      }

      private ISymbolicDictionaryKey GetNamedValueTypeSymbolKey(string fullyQualifiedNvtName,
         IBaseIdentManagerPrivate baseIdentManagerPrivate)
      {
         return baseIdentManagerPrivate.SymbolKeyFactory.CreateFromNamedValueType(fullyQualifiedNvtName);
      }

      private IEnumerable<IIdent> GetIdentsDependentOnGivenIdent(IIdentPrivate ident)
      {
         var idents = new List<IIdent>();
         // A null dependency list is treated as empty, so an ident with no recorded dependents
         // yields an empty result.
         var dependentIdentIds = ident.IdentRefIDs_ThatAreDependendOn_ThisIdent ?? new List<int>();
         foreach (var dependentIdentId in dependentIdentIds)
         {
            // IDs that do not resolve to an ident are skipped without error.
            var i = IdentManager.Get(dependentIdentId);
            if (i != null)
            {
               idents.Add(i);
            }
         }

         return idents;
      }

      private void HandleDependentIdentsOfNamedValueType(IIdent namedValueTypeIdent, IIdent targetNamedValueTypeIdent, IList<string> newNamedValueTypeName)
      {
         //readout dependencies
         var dependentIdentIds = ((IIdentPrivate) namedValueTypeIdent).IdentRefIDs_ThatAreDependendOn_ThisIdent ?? new List<int>();
         foreach (var dependentIdentId in dependentIdentIds)
         {
            var dependentIdentPrivate = (IIdentPrivate) IdentManager.IdentDictionaryFacade.Get(dependentIdentId);
            // Any dependent that is not a named value throws, which stops processing of the
            // remaining dependents.
            if (!(dependentIdentPrivate is INamedValueIdent dependentNamedValueIdent))
            {
               throw new InvalidOperationException($"Support is not available for dependent ident of type : {dependentIdentPrivate.GetType()}");
            }

            // Dependents without locations are left untouched and are not renamed or merged.
            if (dependentNamedValueIdent.Locations.Any())
            {
               //no orphan -> rename dependent Ident
               var newFullyNamedValueTypeName = string.Join('.'.ToString(), newNamedValueTypeName);
               // The key pairs the new type name with the dependent's own name, e.g. new type
               // ["T2"] and value "Red" look up "Red" under "T2".
               var symbolKey = GetNamedValueSymbolKey(newFullyNamedValueTypeName, dependentNamedValueIdent.Name, IdentManager);
               var existingTargetIdent = IdentManager.IdentDictionaryFacade.GetFromSymbolicDictionary(symbolKey, IdentSearchMode.WithReferencedLibs);
               // With no clash, the dependent keeps its identity and is only re-pointed to the
               // target type through the event below.
               if (existingTargetIdent == null)
               {
                  UpdateSymbolCache(dependentNamedValueIdent);

                  var basePrivateIdentManager = (IIdentManagerPrivate) IdentManager;
                  // A separate dispatcher collects the events raised by the dependent's
                  // adaptation, and they are appended to the active dispatcher afterwards.
                  var eventDispatcher = basePrivateIdentManager.CreateNewDispatcher();
                  // The target type is recorded as updated with a changed type reference before
                  // the dependent reacts to it.
                  basePrivateIdentManager.ActiveEventDispatcher.AddChangedIdent(targetNamedValueTypeIdent, NotificationType.UPDATED,
                     ExtendedIdentChangeTypes.Core_UpdateTypeRef | ExtendedIdentChangeTypes.Core_Updated);
                  //trigger event on dependent ident
                  dependentIdentPrivate.AdaptTriggeredByEventInternal(targetNamedValueTypeIdent, basePrivateIdentManager.ActiveEventDispatcher, eventDispatcher);
                  basePrivateIdentManager.ActiveEventDispatcher.AppendEvents(eventDispatcher);
               }
               else
               {
                  //merge dependent Idents
                  MergeIdents(dependentNamedValueIdent, existingTargetIdent);
               }
            }
         }
      }

      private bool DoesRenameLeadToNamedValueMergeForKhpBlock(IIdent identToRename, IList<string> newNameParts)
      {
         //special case for CsPartner.
         //CsPartner is used to identify kh-protecte data blocks. This identifier must not be
         //renamed in case of a Nvt rename. Nvt rename is handled by an explicit nvt rename job.
         var currentBlock = IdentManager.Context.Block.BlockBl;
         // Without a current block, or with protection inactive, the check below is skipped and
         // the rename always proceeds.
         var isKhdbWithVersionControl = currentBlock != null && currentBlock.IsKnowHowProtectionActive(false);
         if (isKhdbWithVersionControl)
         {
            // Returns true as soon as one dependent named value has a counterpart of the same name
            // under the new type name.
            return GetIdentsDependentOnGivenIdent((IIdentPrivate) identToRename).Where(ident => ident is INamedValueIdent).Any(dependentNamedValueIdent =>
            {
               var symbolKey = GetNamedValueSymbolKey(String.Join('.'.ToString(), newNameParts),
                  dependentNamedValueIdent.Name, IdentManager);
               var foundIdent = IdentManager.IdentDictionaryFacade.GetFromSymbolicDictionary(symbolKey, IdentSearchMode.WithReferencedLibs);
               return foundIdent != null;
            });
         }

         // Outside an active know-how-protected block this method never blocks a rename.
         return false;
      }
   }
}
