/*
 * Gathers the IDs of the objects, types, library GUIDs and named value types that a set of F-make
 * trees and a set of child collectors depend on, and stores them in the sets inherited from
 * UsedFObjectsCollectorBase. Collect first empties those sets, then walks the trees directly, and
 * then runs each child collector and merges its results. From the trees it takes the used UDTs,
 * the named value types referenced by UDT members, the F-modules with their module info and
 * channel infos, and the F-communications. Because the targets are sets, an object reached by
 * several trees or collectors is stored once.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Interface.Compiler;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
   internal sealed class AllUsedObjectsCollector : UsedFObjectsCollectorBase
   {
      #region Fields

      private readonly IEnumerable<IUsedObjectsCollector> m_UsedObjectsCollectors;
      private readonly IEnumerable<IPlainTree> m_FMakeTrees;

      #endregion

      /// <summary>
      /// Both sequences are stored as given and enumerated again on every Collect call; null for
      /// either throws ArgumentNullException.
      /// </summary>
      public AllUsedObjectsCollector(IEnumerable<IUsedObjectsCollector> usedObjectsCollectors, IEnumerable<IPlainTree> fMakeTrees)
      {
         m_UsedObjectsCollectors = usedObjectsCollectors ?? throw new ArgumentNullException(nameof(usedObjectsCollectors));
         m_FMakeTrees = fMakeTrees ?? throw new ArgumentNullException(nameof(fMakeTrees));
      }

      public override void Collect()
      {
         // Clearing first makes each Collect a fresh snapshot rather than an accumulation over
         // earlier calls.
         ClearCollectedObjects();

         CollectLocal();

         foreach (var usedObjectsCollector in m_UsedObjectsCollectors)
         {
            // Each child is made to collect anew before its sets are read, so the merged values
            // come from this run.
            usedObjectsCollector.Collect();
            usedObjectsCollector.UsedObjectIds.ForEach(t => UsedObjectIds.Add(t));
            usedObjectsCollector.UsedObjectIdsBlockNumberRelated.ForEach(t => UsedObjectIdsBlockNumberRelated.Add(t));
            usedObjectsCollector.UsedTypeIds.ForEach(t => UsedTypeIds.Add(t));
            // A library GUID key reported by several collectors is merged into one set; the inner
            // sets are copied, so the child collectors' own sets stay as they are.
            usedObjectsCollector.UsedLibraryGuids.ForEach(t =>
            {
               if (UsedLibraryGuids.TryGetValue(t.Key, out var existing))
               {
                  existing.UnionWith(t.Value);
               }
               else
               {
                  UsedLibraryGuids.Add(t.Key, new HashSet<Guid>(t.Value));
               }
            });
            usedObjectsCollector.UsedNvtIds.ForEach(t => UsedNvtIds.Add(t));
         }
      }

      private void CollectLocal()
      {
         // UDTs from all trees are added as core objects; a UDT used by several trees ends up once
         // because the target sets deduplicate.
         m_FMakeTrees.SelectMany(t => t.UsedUdts.Select(u => u.ExtractEncapsulatedCoreObject())).ForEach(t => AddRelevantObject(t));
         CollectAllNvtsInUsedUdts(m_FMakeTrees.SelectMany(t => t.UsedUdts));
         CollectRelevantModuleObjects();
         CollectRelevantFCommunicationObjects();
      }

      private void CollectAllNvtsInUsedUdts(IEnumerable<IUdt> allUsedUdts)
      {
         var usedDataMembers = allUsedUdts.SelectMany(t => t.TypeInterface.AllMembers);

         foreach (var usedDataMember in usedDataMembers)
         {
            // Members without type data, or whose type does not reference a named value type, are
            // skipped; TryGetNamedValueType can still return null, which is checked next.
            if (usedDataMember.TypeData != null && usedDataMember.TypeData.ReferencesNamedValueType)
            {
               var namedValueType = usedDataMember.TypeData.TryGetNamedValueType();
               if (namedValueType != null)
               {
                  AddRelevantNvt(namedValueType);
               }
            }
         }
      }

      private void CollectRelevantFCommunicationObjects()
      {
         // Distinct keeps an F-communication shared by several trees from being processed more
         // than once.
         var usedFCommunications = m_FMakeTrees.SelectMany(t => t.UsedFCommunications).Distinct();

         foreach (var usedFCommunication in usedFCommunications)
         {
            CollectRelevantFCommunicationObjectFor(usedFCommunication);
         }
      }

      private void CollectRelevantFCommunicationObjectFor(IFCommunication fCommunication)
      {
         AddRelevantObject(fCommunication.ExtractEncapsulatedCoreObject());
      }

      private void CollectRelevantModuleObjects()
      {
         foreach (var ctree in m_FMakeTrees)
         {
            foreach (UsedFModule module in ctree.UsedFModules)
            {
               CollectRelevantModuleObjectFor(module);
            }
         }
      }

      private void CollectRelevantModuleObjectFor(UsedFModule module)
      {
         var moduleCore = module.FModule.ExtractEncapsulatedCoreObject();
         AddRelevantObject(moduleCore);

         // Module info is an additional core object of the F-module; it and its channels are added
         // only when it passes IsValidNoRef.
         var moduleInfoCore = module.FModule.GetAdditionalCoreObject(AdditionalCoreObjects.FModuleInfo);

         if (moduleInfoCore.IsValidNoRef())
         {
            AddRelevantObject(moduleInfoCore);
            CollectRelevantChannelCoresFor(moduleInfoCore);
         }
      }

      private void CollectRelevantChannelCoresFor(ICoreObject moduleInfoCore)
      {
         // The linked-object list for the module-info-to-channel-info relation is disposed by the
         // using block once all channels are added.
         using (var channelCores = moduleInfoCore.GetLinkedObjects(FChannelInfo.InRelations.FModuleInfoToFChannelInfo))
         {
            foreach (var channelCore in channelCores)
            {
               AddRelevantObject(channelCore);
            }
         }
      }
   }
}
