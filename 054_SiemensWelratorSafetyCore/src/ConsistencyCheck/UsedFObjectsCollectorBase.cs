/*
 * Holds the sets of used object IDs, type IDs, library GUIDs and named value type IDs that a
 * used-objects collector fills, plus helpers that add to them. AddRelevantObject records an
 * object's ID and type ID. When the object belongs to a non-default software unit, it also records
 * that unit's core object. Derived classes implement Collect, and ClearCollectedObjects empties
 * all the sets in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
   internal abstract class UsedFObjectsCollectorBase : IUsedObjectsCollector
   {
      public HashSet<TypeId> UsedTypeIds { get; } = new HashSet<TypeId>();
      public HashSet<ObjectId> UsedObjectIds { get; } = new HashSet<ObjectId>();
      public HashSet<ObjectId> UsedObjectIdsBlockNumberRelated { get; } = new HashSet<ObjectId>();
      public Dictionary<Guid, HashSet<Guid>> UsedLibraryGuids { get; } = new Dictionary<Guid, HashSet<Guid>>();
      public HashSet<string> UsedNvtIds { get; } = new HashSet<string>();
      public abstract void Collect();

      /// <summary>
      /// The get-only properties keep the same instances, so clearing is seen by anyone already
      /// holding a reference to a set.
      /// </summary>
      protected virtual void ClearCollectedObjects()
      {
         UsedObjectIds.Clear();
         UsedObjectIdsBlockNumberRelated.Clear();
         UsedTypeIds.Clear();
         UsedLibraryGuids.Clear();
         UsedNvtIds.Clear();
      }

      protected virtual bool CollectUsedTags(IIdentManagerExternal identManager, IFBlock fBlock)
      {
         var hasNullIdentReferences = false;

         // Every simple-access ident contributes its tag and the tag's parent; the method returns
         // true if at least one ident has no tag reference.
         foreach (var simpleAccessIdent in identManager.GetIdentsByType(typeof(ISimpleAccess), true, IdentManagerConstants.DefaultIdentSearchMode).OfType<ISimpleAccess>())
         {
            var tag = simpleAccessIdent.TagRef;
            if (tag != null)
            {
               AddRelevantObject(tag);
               AddRelevantObject(tag.GetParent());
            }
            else
            {
               hasNullIdentReferences = true;
            }
         }

         return hasNullIdentReferences;
      }

      protected void AddRelevantObject(ICoreObject co)
      {
         AddToUsedObjects(co);

         // hint: proofreading, needed because Ident-Manager doesn't load all source files in FBD/LAD FBs

         var unit = Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnit.ServiceProvider.GetService<ISwUnitCodeElement>(co)?.Unit;

         // The default unit is skipped; for any other unit, its core object is fetched through
         // GetService and recorded as used.
         if (unit != null && !unit.IsDefaultUnit)
         {
            var theProgUnit = (ICoreObject) unit.GetService(typeof(ICoreObject));

            AddToUsedObjects(theProgUnit);
         }
      }

      protected void AddRelevantNvt(INamedValueType nvt)
      {
         if (nvt != null)
         {
            // For example, namespace "Lib" and name "Speed" give "Lib.Speed", while an empty or
            // null namespace gives just "Speed"; a null NVT is ignored.
            var nvtId = string.IsNullOrEmpty(nvt.Namespace) ? nvt.Name : nvt.Namespace + "." + nvt.Name;
            UsedNvtIds.Add(nvtId);
         }
      }

      private void AddToUsedObjects(ICoreObject co)
      {
         // Both the object ID and the ID of its object type are recorded, so the type set grows
         // alongside the object set.
         UsedObjectIds.Add(co.Id);
         UsedTypeIds.Add(co.GetObjectType().Id);
      }
   }
}
