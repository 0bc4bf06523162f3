/*
 * Shared rename flow for idents, with lookup, naming, cache update and the actual rename left to
 * subclasses. PerformRename opens one ident-manager transaction and renames each requested symbol
 * in turn. If the target name already belongs to another ident, the two are merged instead.
 * Afterwards the active event dispatcher's changed and merged idents are turned into per-net
 * operand update records. Those records are returned together with the success flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IncrementalChangeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.NamedValueTypes;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.SubsystemInterfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.UnitCode;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.UnitVersions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Rename;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Rename;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Rename
{
   internal abstract class IdentManagerRenameSupportBase : IIdentManagerRenameSupport
   {
      protected readonly IBaseIdentManagerPrivate IdentManager;
      protected readonly IIdentSymbolProviderPrivate IdentSymbolProvider;

      protected IdentManagerRenameSupportBase(IBaseIdentManagerPrivate identManager, IIdentSymbolProviderPrivate symbolProvider)
      {
         IdentManager = identManager ?? throw new ArgumentNullException("identManager");
         IdentSymbolProvider = symbolProvider ?? throw new ArgumentNullException("symbolProvider");
      }

      /// <summary>
      /// Returns null when no ident matches the name parts. The private PerformRename treats a null
      /// for the old name as an error and a null for the new name as "target free".
      /// </summary>
      protected abstract IIdent FindIdent(IList<string> nameParts);
      protected abstract string GetFullyQualifiedName(IList<string> nameParts);
      /// <summary>
      /// Called just before RenameIdent, so an implementation still sees the ident under its old
      /// name.
      /// </summary>
      protected abstract void UpdateSymbolCache(IIdent currentIdent);
      protected abstract void RenameIdent(IIdent identToRename, IList<string> newNameParts);

      /// <summary>
      /// All renames and the later reading of the event dispatcher share one transaction, so the
      /// dispatcher reflects every rename in the batch.
      /// </summary>
      public IdentManagerRenameResult PerformRename(List<RenameSymbolContext> renameSymbolContexts)
      {
         using (IdentManager.Transaction())
         {
            // The private PerformRename either returns true or throws, so the flag ends up true
            // for any non-empty list. It stays false only when the list is empty.
            bool result = false;
            foreach (var context in renameSymbolContexts)
            {
               var currentNameParts = context.ReferencedSymbol.NameParts.ToList();
               var newNameParts = NamespaceUtilities.SplitNamespaceToParts(context.NewEntityName);
               
               result |= PerformRename(currentNameParts, newNameParts);
            }

            // Keys are network ids. Each value lists the operand updates that network needs after
            // the renames.
            Dictionary<int, List<OperandUpdateInfo>> netToOperandUpdateInfo = new Dictionary<int, List<OperandUpdateInfo>>();
            TransformToOperandUpdateInfo(netToOperandUpdateInfo);
            IdentManagerRenameResult renameResult = new IdentManagerRenameResult(result, netToOperandUpdateInfo);
            return renameResult;
         }
      }

      /// <summary>
      /// Returns true both for an actual rename and for the cases where nothing is done. Any
      /// failure surfaces as an exception.
      /// </summary>
      private bool PerformRename(IList<string> oldNameParts, IList<string> newNameParts)
      {
         var identToRename = FindIdent(oldNameParts);

         if (identToRename == null)
         {
            throw new ArgumentException("currentIdent is null, which is not expected.");
         }

         var activeBlock = IdentManager.Context.Block.BlockBl;
         var blockHasKnowHowProtection = activeBlock != null && activeBlock.IsKnowHowProtectionActive(false);
         // Idents are checked and adapted before the target lookup below, so the lookup runs
         // against the adapted state. Under know-how protection this step is skipped.
         CheckAndAdaptIdents(blockHasKnowHowProtection);

         var existingTargetIdent = FindIdent(newNameParts);
         if (identToRename == existingTargetIdent)
         {
            // Rename same ident, hence nothing to do
            // => Success
            return true;
         }
         // When the target name is taken and the block is know-how protected, no merge happens,
         // yet the method still reports success.
         if (existingTargetIdent != null)
         {
            if (blockHasKnowHowProtection == false)
            {
               HandleMergeOfIdents(identToRename, existingTargetIdent, newNameParts);
            }
         }
         else
         {
            // The cache hook runs before the rename so it still works with the old name.
            UpdateSymbolCache(identToRename);
            RenameIdent(identToRename, newNameParts);
         }

         return true;
      }

      protected virtual void HandleMergeOfIdents(IIdent sourceIdent, IIdent targetIdent, IList<string> newNameParts)
      {
         MergeIdents(sourceIdent, targetIdent);
      }

      /// <summary>
      /// Overload taking a single new name string. It relies on the ident also implementing
      /// IIdentRenameSupport, otherwise the cast throws InvalidCastException.
      /// </summary>
      protected void RenameIdent(IIdent identRenameSupport, string newIdentName)
      {
         var identRenameSupportPrivate = (IIdentRenameSupport)identRenameSupport;
         identRenameSupportPrivate.RenameIdent(newIdentName);
      }

      protected ISymbolicDictionaryKey GetNamedValueSymbolKey(string fullyQualifiedNvtName, string namedValueName, IBaseIdentManagerPrivate baseIdentManagerPrivate)
      {
         return baseIdentManagerPrivate.SymbolKeyFactory.CreateFromNamedValue(fullyQualifiedNvtName, namedValueName);
      }

      /// <summary>
      /// The merge is recorded on the active event dispatcher before it is performed. That
      /// recording is what HandleMergedIdents later reads. Note that the manager receives the
      /// target first and the source second.
      /// </summary>
      protected void MergeIdents(IIdent sourceIdent, IIdent targetIdent)
      {
         if (sourceIdent == null || targetIdent == null)
         {
            throw new ArgumentNullException("Source or target ident is null.");
         }

         var imPrivate = (IIdentManagerPrivate)IdentManager;
         imPrivate.ActiveEventDispatcher.AddMergedIdents(sourceIdent, targetIdent, NotificationType.Modified);
         imPrivate.MergeIdents(targetIdent, sourceIdent);
      }

      /// <summary>
      /// Adaptation is called only when the check returns at least one result.
      /// </summary>
      private void CheckAndAdaptIdents(bool isKnowHowProtectionActive)
      {
         if (isKnowHowProtectionActive)
         {
            return;
         }

         var imExternal = (IIdentManagerExternal)IdentManager;
         IList<IdentCheckResult> identCheckResults = imExternal.CheckIdents();
         if (identCheckResults.Any())
         {
            imExternal.AdaptIdents(identCheckResults);
         }
      }

      /// <summary>
      /// Changed idents are processed before merged ones. Within each network's list, modification
      /// entries therefore come before merge entries.
      /// </summary>
      private void TransformToOperandUpdateInfo(Dictionary<int, List<OperandUpdateInfo>> result)
      {
         var eventDispatcher = ((IIdentManagerPrivate) IdentManager).ActiveEventDispatcher;

         HandleChangedIdents(eventDispatcher, result);
         HandleMergedIdents(eventDispatcher, result);
      }

      /// <summary>
      /// For every merged entry, one IdentsMerged update is built for each deleted ident id, each
      /// pointing at the surviving target id and flagged as a name change. The whole set is
      /// appended once to every distinct network where the dictionary key ident is referenced. For
      /// example, locations in nets 3, 3 and 5 with two deleted ids give net 3 and net 5 two
      /// entries each.
      /// </summary>
      private static void HandleMergedIdents(IIdentEventDispatcher eventDispatcher, Dictionary<int, List<OperandUpdateInfo>> result)
      {
         foreach (KeyValuePair<IIdent, MergedIdentsAndOverallChangeType> pair in eventDispatcher.MergedIdents)
         {
            var targetIdentId = pair.Value.MergedIdents.TargetIdentRefId;
            List<OperandUpdateInfo> mergeOperandUpdateInfos = new List<OperandUpdateInfo>();

            foreach (var deletedId in pair.Value.MergedIdents.DeletedIdentRefId)
            {
               var mergeOperandUpdateInfo = new OperandUpdateInfo(SyntaxCheckReason.IdentsMerged, deletedId, targetIdentId, IdentChangeTypes.Name, ExtendedIdentChangeTypes.Name); // merged idents will lead to another rename
               mergeOperandUpdateInfos.Add(mergeOperandUpdateInfo);
            }

            // Guards against adding the same updates twice when an ident appears several times in
            // one network.
            List<int> processedNetIds = new List<int>();
            var crossRefInfo = (IIdentXRefInfo) pair.Key;

            foreach (var location in crossRefInfo.Locations)
            {
               if (!processedNetIds.Contains(location.NetId))
               {
                  List<OperandUpdateInfo> listToAddUpdateInfoTo;
                  if (!result.TryGetValue(location.NetId, out listToAddUpdateInfoTo))
                  {
                     listToAddUpdateInfoTo = new List<OperandUpdateInfo>();
                     result[location.NetId] = listToAddUpdateInfoTo;
                  }

                  listToAddUpdateInfoTo.AddRange(mergeOperandUpdateInfos);
                  processedNetIds.Add(location.NetId);
               }
            }
         }
      }

      /// <summary>
      /// For every changed ident, a single IdentModified update is built carrying that ident's
      /// changes of interest. It is added once per distinct network that references the ident. If
      /// the ident has no locations, no network receives it.
      /// </summary>
      private static void HandleChangedIdents(IIdentEventDispatcher eventDispatcher, Dictionary<int, List<OperandUpdateInfo>> result)
      {
         foreach (KeyValuePair<IIdent, OverallChangeType> pair in eventDispatcher.ChangedIdents)
         {
            var updatedIdent = pair.Key.RefId;
            var operandUpdateInfo = new OperandUpdateInfo(SyntaxCheckReason.IdentModified, updatedIdent, pair.Value.ChangesOfInterest, pair.Value.ExtendedChangesOfInterest);

            List<int> processedNetIds = new List<int>();
            var crossRefInfo = (IIdentXRefInfo) pair.Key;

            foreach (var location in crossRefInfo.Locations)
            {
               if (!processedNetIds.Contains(location.NetId))
               {
                  List<OperandUpdateInfo> operandUpdateInfos;
                  if (!result.TryGetValue(location.NetId, out operandUpdateInfos))
                  {
                     operandUpdateInfos = new List<OperandUpdateInfo>();
                     result[location.NetId] = operandUpdateInfos;
                  }

                  operandUpdateInfos.Add(operandUpdateInfo);
                  processedNetIds.Add(location.NetId);
               }
            }
         }
      }
   }
}
