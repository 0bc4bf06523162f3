/*
 * Keeps user-defined attributes (UDA) for interface members, keyed by member path, and moves such
 * add-on data across a change of external type versions. UDAPartManager finds or creates the UDA
 * extension part on demand and caches it. For an instance DB that part is slot 1 of the root
 * object's used parts; otherwise it comes from the root's extension parts. Attribute reads try
 * that local part first and then search the root's other UDA extension parts. RemappingDataHandler
 * first pulls matching data out of every add-on container and records it by access path, and
 * RestoreData later writes it back, so retrieval must come before restore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.NamedValueTypes;

// ATTENTION!!!!!
// Please note that UDA are only allowed for the non public part of the interface.
// All operations much be allowed / possible on the internal version of the model

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
   internal sealed class UDAPartManager : IAddOnDataContainer<Extensions.AttributeProperties>, IAddOnDataContainer
   {
      /// <summary>
      /// Every other member reaches the declaration, the root and the model through this manager,
      /// so a null one is rejected at once.
      /// </summary>
      public UDAPartManager(IStorageManager manager)
      {
         if (manager == null)
            throw new ArgumentNullException("manager");
         m_StorageManager = manager;
      }

      public IStorageManager StorageManager
      {
         get
         {
            return m_StorageManager;
         }
      }

      #region IAddOnDataContainer

      public string Identifier
      {
         get
         {
            return "UDA";
         }
      }

      public bool HasData
      {
         get
         {
            return HasAttributes;
         }
      }

      /// <summary>
      /// DataCount and Paths both go through Data, so with no UDA part they report 0 and an empty
      /// key set instead of failing.
      /// </summary>
      public int DataCount
      {
         get
         {
            return Data.Count;
         }
      }

      public IEnumerable<string> Paths
      {
         get
         {
            return Data.Keys;
         }
      }

      /// <summary>
      /// Built on first use from the declaration over all UDA view elements, with versioning checks
      /// left on, and then reused by FindMemberByPath and Lookup.
      /// </summary>
      IMemberStructuralView StructView
      {
         get
         {
            if (m_StructView == null)
            {
               m_StructView = StorageManager.Declaration.CreateStructuralView(ViewElements.AllUDA);
               m_StructView.DisableVersioningChecks = false;
            }
            return m_StructView;
         }
      }

      public IMember FindMemberByPath(string path)
      {
         return StructView.Find(new MemberID(path));
      }

      public IMember Lookup(AccessPath accessPath)
      {
         return Utilities.Lookup(StructView, accessPath);
      }

      /// <summary>
      /// When no part exists, this returns a fresh, unattached dictionary, so anything added to it
      /// is lost. Writers such as SetData create the part first so that their entries persist.
      /// </summary>
      public IDictionary<string, Extensions.AttributeProperties> Data
      {
         get
         {
            var udaPart = GetPart();
            return (udaPart != null) ? udaPart.AttributeProperties : new PEDictionary<string, Extensions.AttributeProperties>();
         }
      }

      public bool IsValidMember(IMember member)
      {
         return true; // UDA can be used for all struktural members
      }

      public void RemovePath(string path)
      {
         GetPart(false).RemoveAttributes(path);
      }

      /// <summary>
      /// The stored properties move from oldPath to newPath unchanged. The part is then marked
      /// dirty so that the rename is persisted along with the part.
      /// </summary>
      void IAddOnDataContainer.ReplaceMemberID(IMember member, string oldPath, string newPath)
      {
         Extensions.AttributeProperties props = Data[oldPath];
         Data.Remove(oldPath);
         Data.Add(newPath, props);
         GetPart(false).SetDirty(true);
      }

      void IAddOnDataContainer.ReplaceMemberIDWithIndices(IMember member, string oldPath, string newPath)
      {
         // UDA not supported
      }

      public string GetStartingPathWithoutIndices(string path)
      {
         return AddOnDataSupport.GetStartingPathWithoutIndices(path);
      }

      public IRemappingDataContainer CreateRemappingContainer()
      {
         return new RemappingDataContainer<Extensions.AttributeProperties>(this);
      }

      /// <summary>
      /// RemappingDataContainer.RestoreData writes into the container returned here, which is the
      /// storage manager's UDA manager at restore time, not the container the data was taken from.
      /// </summary>
      public IAddOnDataContainer<Extensions.AttributeProperties> GetCurrentContainer()
      {
         return StorageManager.UDAPartManager;
      }

      /// <summary>
      /// Returns a disposable that does nothing, so the DisableEventing using blocks in
      /// RemappingDataContainer have no effect for UDA.
      /// </summary>
      public IDisposable DisableEventing()
      {
         return OnDispose.DoNothing();
      }

      /// <summary>
      /// GetPart(true) runs first so that Data returns the part's own dictionary and the entry is
      /// kept. The key is the full MemberID string, whereas the attribute accessors below key by
      /// GetMemberPath, which keeps only the id path.
      /// </summary>
      public void SetData(IMember member, Extensions.AttributeProperties data)
      {
         if (member == null)
            throw new ArgumentNullException("member");
         var udaPart = GetPart(true);
         Data.Add(member.MemberID.ToString(), data);
         udaPart?.SetDirty(true);
      }

      #endregion

      public bool HasAttributes
      {
         get
         {
            var udaPart = GetPart(false);
            return (udaPart != null) && udaPart.HasAttributes;
         }
      }

      /// <summary>
      /// If the local part has no value, IterateExtensionParts walks the root's UDA extension
      /// parts, library blocks included, and skips the cached local part. The callback returns true
      /// on the first non-null value, which ends the walk. memberPath is passed by reference, so
      /// the walk hands each part its own storage path.
      /// </summary>
      public string GetAttributeValue(MemberID mid, string attributeName)
      {
         var memberPath = GetMemberPath(mid);
         var udaPart = GetPart(false);
         var attrValue = udaPart?.GetAttributeValue(memberPath, attributeName);
         // check for local version first then go down to the public version
         if (attrValue == null)
         {
            StorageManager.Root.IterateExtensionParts(ref memberPath, (UDAsExtensionPart extensionPart, string aStoragePath) =>
            {
               if (m_UDAPart == extensionPart)
                  return false;
               attrValue = extensionPart.GetAttributeValue(aStoragePath, attributeName);
               return attrValue != null;
            }, checkLibBlocks: true);
         }

         return attrValue;
      }

      /// <summary>
      /// Reads only the local part with no fallback, so it returns null when no part exists or the
      /// member has no such attribute there.
      /// </summary>
      public string GetLocalAttrValue(MemberID mid, string attributeName)
      {
         UDAsExtensionPart udaPart = GetPart(false);
         return udaPart?.GetAttributeValue(GetMemberPath(mid), attributeName);
      }

      /// <summary>
      /// Same lookup order as GetAttributeValue, but UdaType.UdtUnknown marks "not found": it is
      /// both the starting value when no local part exists and the value that keeps the walk going.
      /// </summary>
      public UdaType GetAttributeType(MemberID mid, string attributeName)
      {
         var memberPath = GetMemberPath(mid);
         var udaPart = GetPart(false);
         var attrType = udaPart?.GetAttributeType(memberPath, attributeName) ?? UdaType.UdtUnknown;
         // check for local version first then go down to the public version
         if (attrType == UdaType.UdtUnknown)
         {
            StorageManager.Root.IterateExtensionParts(ref memberPath, (UDAsExtensionPart extensionPart, string aStoragePath) =>
            {
               if (m_UDAPart == extensionPart)
                  return false;
               attrType = extensionPart.GetAttributeType(aStoragePath, attributeName);
               return attrType != UdaType.UdtUnknown;
            }, checkLibBlocks: true);
         }

         return attrType;
      }

      /// <summary>
      /// Returns null, not an empty dictionary, when no UDA part exists.
      /// </summary>
      public PEDictionary<string, string> GetAttributeValues(string memberPath)
      {
         var udaPart = GetPart(false);
         return udaPart?.GetAttributeValues(memberPath);
      }

      public PEDictionary<string, string> GetAttributeValues(MemberID memberID)
      {
         return GetAttributeValues(GetMemberPath(memberID));
      }

      public void SetAttributeValue(MemberID mid, UDA uda)
      {
         // This accessor creates the part, as SetData does, so the first write on a member makes
         // the part exist.
         var udaPart = GetPart(true);
         udaPart?.SetAttributeValue(GetMemberPath(mid), uda);
      }

      /// <summary>
      /// The removal methods call GetPart(false), so they never create the part and do nothing when
      /// it doesn't exist.
      /// </summary>
      public void RemoveAttribute(MemberID mid, string attributeName)
      {
         var udaPart = GetPart(false);
         udaPart?.RemoveAttribute(GetMemberPath(mid), attributeName);
      }

      public void RemoveAttributes(MemberID mid)
      {
         var udaPart = GetPart(false);
         udaPart?.RemoveAttributes(GetMemberPath(mid));
      }

      public void RemoveInvalidAttributes(MemberID mid, IList<string> validAttributes)
      {
         var udaPart = GetPart(false);
         udaPart?.RemoveInvalidAttributes(GetMemberPath(mid), validAttributes);
      }

      /// <summary>
      /// Only drops the cache; the next GetPart resolves the part again from the model.
      /// </summary>
      internal void UnloadUdaPart()
      {
         m_UDAPart = null;
      }

      /// <summary>
      /// Acts only when a part can be resolved and the given part is null. In that case all
      /// attributes are cleared and the cache is dropped. A non-null argument leaves everything
      /// unchanged.
      /// </summary>
      public void UndoRedo(UDAsExtensionPart udaExtensionPart)
      {
         var udaPart = GetPart(false);
         if (udaPart == null)
            return;

         if (udaExtensionPart == null)
         {
            udaPart.RemoveAllAttributes();
            m_UDAPart = null;
         }
      }

      /// <summary>
      /// Returns the cached part when there is one. For an instance DB the UDA part is looked up
      /// only when the real root object is exactly an InterfaceVersionRootData, and it is expected
      /// at index 1 of its parts. For example, with one part present and createIfNotExists true, a
      /// new part is linked under UsedParts and must land at index 1, otherwise an exception is
      /// thrown. If the root object is of another type, the cached value, which is null, is
      /// returned.
      /// </summary>
      UDAsExtensionPart GetPart(bool createIfNotExists = false)
      {
         if (m_UDAPart != null)
            return m_UDAPart;

         IDeclaration declaration = m_StorageManager.Declaration;
         if (declaration.IsInstanceDB)
         {
            ICoreObject rootModel = m_StorageManager.RealRootObject;
            if (rootModel.IsExactTypeOf(InterfaceVersionRootData.TypeId))
            {
               using (ICoreObjectCollection rootParts = InterfaceModelHelper.GetParts(rootModel))
               {
                  ICoreObject udaPartModel = null;
                  if (rootParts.Count >= 2)
                     udaPartModel = rootParts[1];

                  if (udaPartModel == null)
                  {
                     if (createIfNotExists)
                     {
                        udaPartModel = XmlPartFactory.Instance.CreateExtensionPart(m_StorageManager, InterfacePartKind.UDAsPart, true);
                        int index = rootModel.AddLink(InterfaceVersionRootData.UsedParts, udaPartModel);
                        if (index != 1)
                           throw new BlockInterfaceException(declaration?.ToString() + ": UDA part resides at the wrong location!");
                     }
                     else
                        return null;
                  }
                  m_UDAPart = (UDAsExtensionPart)(XmlPartBase.CreateInstance(m_StorageManager, udaPartModel));
               }
            }
            return m_UDAPart;
         }

         // Outside instance DBs the part comes from the root's extension parts with true passed
         // regardless of createIfNotExists; no root means null.
         IXmlPartRoot idbRoot = m_StorageManager.Root;
         if (idbRoot == null)
            return null;

         m_UDAPart = idbRoot.GetExtensionPart<UDAsExtensionPart>(true);
         return m_UDAPart;
      }

      internal void UndoUDAsPart()
      {
         m_UDAPart = null;
      }

      /// <summary>
      /// Attribute keys drop everything from the MemberID except its id path.
      /// </summary>
      static string GetMemberPath(MemberID memberID)
      {
         return memberID.OnlyIdPath().ToString();
      }

      IMemberStructuralView m_StructView;
      readonly IStorageManager m_StorageManager;
      UDAsExtensionPart m_UDAPart;
   }

   //////////////////////////////////////

   internal sealed class RemappingDataContainer<T> : IRemappingDataContainer
   {
      public RemappingDataContainer(IAddOnDataContainer<T> addOnDataContainer)
      {
         Container = addOnDataContainer;
      }

      IAddOnDataContainer<T> Container
      {
         get;
      }

      /// <summary>
      /// If no entries match, m_Data is left as it was. For each matched entry, the access path and
      /// value are recorded only when the member still resolves. The path is removed from the
      /// container in either case, so data for a member that no longer resolves is discarded here.
      /// </summary>
      public void GetNameDataMappingAndRemoveData(List<string> forPaths)
      {
         var data = new PEDictionary<string, T>();
         data.AddRange(AddOnDataSupport.GetDataByMatchingIdPaths(Container, forPaths));
         if (data.Count == 0)
            return;
         using (Container.DisableEventing())
         {
            m_Data = new List<KeyValuePair<AccessPath, T>>(data.Count);
            foreach (var item in data)
            {
               IMember m = Container.FindMemberByPath(item.Key);
               if (m != null)
                  m_Data.Add(Misc.MakePair(m.AccessPath, item.Value));
               Container.RemovePath(item.Key);
            }
         }
      }

      /// <summary>
      /// Each saved access path is resolved again in the current container. Entries whose member no
      /// longer resolves, or that IsValidMember rejects, are skipped. m_Data is not cleared
      /// afterwards.
      /// </summary>
      public void RestoreData()
      {
         if (m_Data == null || m_Data.Count == 0)
            return;

         var currContainer = Container.GetCurrentContainer();
         using (currContainer.DisableEventing())
         {
            foreach (var item in m_Data)
            {
               var m = currContainer.Lookup(item.Key);
               // restore data only for those structural members which are allowed to have UDA/Tmart
               if ((m != null) && currContainer.IsValidMember(m))
               {
                  currContainer.SetData(m, item.Value);
               }
            }
         }
      }

      List<KeyValuePair<AccessPath, T>> m_Data;
   }

   /////////////////////////////

   internal sealed class RemappingDataHandler
   {
      /// <summary>
      /// Private, so handlers come only from the static Retrieve methods. Each add-on container
      /// supplies at most one remapping container; null results are skipped, and an empty list
      /// makes NoData true.
      /// </summary>
      RemappingDataHandler(IStorageManager storageManager)
      {
         this.StorageManager = storageManager;
         m_AddOnData = new List<IRemappingDataContainer>();
         foreach (IAddOnDataContainer container in storageManager.AddOnDataContainers)
         {
            IRemappingDataContainer remappingContainer = container.CreateRemappingContainer();
            if (remappingContainer != null)
               m_AddOnData.Add(remappingContainer);
         }
      }

      IStorageManager StorageManager
      {
         get;
      }

      /// <summary>
      /// srcEpm is read only when sameRootVers is true and LibRef is null, because the ||
      /// short-circuits. With the same root version, nothing is remapped for a library type or when
      /// the change counts already match. If any usage section needs a free version element, the
      /// root's change count is raised before the handler is built, so the raise stays in place
      /// even if NoData makes this return null.
      /// </summary>
      public static RemappingDataHandler RetrieveDataToRemapByName(IStorageManager storageManager, IExternalType et, IXmlPartRoot newRoot, bool sameRootVers)
      {
         var srcEpm = sameRootVers ? et.SubPart : null;
         if (sameRootVers && ((et.LibRef != null) || (srcEpm.SubTypeVersChangeCount == newRoot.SubTypeVersChangeCount)))
            return null;

         if (et.Usages.Any(u => ModelHelper.NeedFreeVersionElement(u.Section)))
            storageManager.Root.SubTypeVersChangeCount++;
         var handler = new RemappingDataHandler(storageManager);

         if (handler.NoData)
            return null;
         var paths = ExternalsManagerUtilities.GetUsagePaths(et);
         if (sameRootVers)
         {
            // only interested in structured ext types on same root version to avoid remapping data unnecessarily
            var remapPaths = new List<string>();
            GetPathsToExtTypesWithDiffVers(
               srcEpm.ExternalTypeInstanceManager, newRoot.ExternalTypeInstanceManager,
               remapPaths,
               paths);
            paths = remapPaths; // just take over these paths for sameRootVers case
         } // else take all paths
         handler.RetrieveNameDataMappingAndRemoveData(paths);
         return handler;
      }

      /// <summary>
      /// Only external types with the same name in both managers are compared, and the first
      /// usage's section decides whether a type is skipped as no-copy. Example: A is version 2 here
      /// and version 1 there, so A's usage paths are added and A is not searched further. B has the
      /// same version on both sides, but its sub-part change counts are 3 and 4, so the search
      /// recurses into B's sub types with B's combined paths as parent paths.
      /// </summary>
      static void GetPathsToExtTypesWithDiffVers(IExternalTypeInstanceManager epm, IExternalTypeInstanceManager srcEpm, List<string> remapPaths, List<string> parentPaths = null)
      {
         if (epm.ExternalTypeCount == 0 || srcEpm.ExternalTypeCount == 0)
            return;
         foreach (var locRef in epm.ExternalTypes)
         {
            if (Utilities.InsideNoCopySection(locRef.Usages[0].Section))
               continue;
            var remRef = srcEpm.ExternalTypes.FirstOrDefault(a => ExternalsManagerUtilities.HasSameName(a, locRef));
            if (remRef != null)
            {
               if (!ExternalsManagerUtilities.HasSameVersion(locRef, remRef))
               {
                  foreach (string p in ExternalsManagerUtilities.CombineUsagePaths(locRef, parentPaths))
                     remapPaths.Add(p); // the usage path in the conversion template
                  continue;
               }
               var locSubPart = locRef.SubPart;
               var srcSubPart = remRef.SubPart;
               if ((locSubPart != null) && (srcSubPart != null) && locSubPart.SubTypeVersChangeCount != srcSubPart.SubTypeVersChangeCount)
                  GetPathsToExtTypesWithDiffVers(locSubPart.ExternalTypeInstanceManager,
                        srcSubPart.ExternalTypeInstanceManager, remapPaths,
                        ExternalsManagerUtilities.CombineUsagePaths(locRef, parentPaths));
            }
         }
      }

      /// <summary>
      /// Returns null when the source block was not replaced and the change counts are equal. When
      /// it was replaced, null is passed as the path list instead of a computed one.
      /// </summary>
      public static RemappingDataHandler RetrieveDataToRemapByName(StorageManager idbStorageManager, IXmlPartRoot srcRoot, bool sourceBlockReplaced)
      {
         var idbRoot = idbStorageManager.Root;
         if (!sourceBlockReplaced && (idbRoot.SubTypeVersChangeCount == srcRoot.SubTypeVersChangeCount))
            return null;
         var handler = new RemappingDataHandler(idbStorageManager);
         if (handler.NoData)
            return null;
         var paths = sourceBlockReplaced ? null : GetPathsToExtTypesWithDiffVers(idbRoot, srcRoot);
         handler.RetrieveNameDataMappingAndRemoveData(paths);
         return handler;
      }

      /// <summary>
      /// Library roots and equal change counts both give null, not an empty list. Otherwise the
      /// paths of external types whose versions differ are collected from the top level with no
      /// parent paths.
      /// </summary>
      static List<string> GetPathsToExtTypesWithDiffVers(IXmlPartRoot idbRoot, IXmlPartRoot srcRoot)
      {
         if (idbRoot.IsFromLib)
            return null; // other version paths not relevant as they don't support UDA
         if (idbRoot.SubTypeVersChangeCount == srcRoot.SubTypeVersChangeCount)
            return null; // both root versions have the same ext type versions
         var paths = new List<string>();
         GetPathsToExtTypesWithDiffVers(
            idbRoot.ExternalTypeInstanceManager, srcRoot.ExternalTypeInstanceManager,
            paths);
         return paths;
      }

      /// <summary>
      /// Every container removes its data within one declaration transaction, so the removals are
      /// grouped together.
      /// </summary>
      void RetrieveNameDataMappingAndRemoveData(List<string> idPaths)
      {
         using (StorageManager.Declaration.Transaction())
         {
            foreach (IRemappingDataContainer container in m_AddOnData)
               container.GetNameDataMappingAndRemoveData(idPaths);
         }
      }

      /// <summary>
      /// Needs an active block-interface transaction and opens a declaration transaction around all
      /// restores. Each container is removed only after its RestoreData returns. After a full run
      /// NoData is true and a second call does nothing; if a restore throws, that container stays
      /// at index 0.
      /// </summary>
      public void RestoreData()
      {
         using (BlockInterfaceContext.RequireTransaction())
         {
            using (StorageManager.Declaration.Transaction())
            {
               while (m_AddOnData.Count > 0)
               {
                  m_AddOnData[0].RestoreData();
                  m_AddOnData.RemoveAt(0);
               }
            }
         }
      }

      public bool NoData => (m_AddOnData.Count == 0);
      readonly List<IRemappingDataContainer> m_AddOnData;
   }
}
