/*
 * Deletes a root object together with the parts it reaches through the UsedParts relation, as one
 * batch. Run creates a collector, walks the tree from the root, then deletes everything it
 * collected in a single call. A part used by several versions is tracked with a counter that rises
 * each time the walk reaches it again. It is collected only once that counter equals its number of
 * UsedByVersions links. Root parts that are still used from outside are unlinked and released
 * instead. Root parts whose block is being deleted go to the optional deferred set.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Collections.Generic;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  internal sealed class DeletePartCollector
  {
    /// <summary>
    /// Collected objects in walk order; index 0 is the starting root.
    /// </summary>
    private readonly List<ICoreObject> m_ToDelete;
    /// <summary>
    /// Parts seen but not yet reached by all of their users, mapped to their counters.
    /// </summary>
    private PEDictionary<ICoreObject, DeletePartCollector.UsedByVersionCount> m_CheckVersionData;
    private readonly PEHashSet<ICoreObject> m_DeferredToDelete;

    public static void Run(ICoreObject root, PEHashSet<ICoreObject> deferredToDeleteParts = null)
    {
      DeletePartCollector deletePartCollector = new DeletePartCollector(deferredToDeleteParts);
      deletePartCollector.TraverseUsedPartsToDelete(root);
      deletePartCollector.DeleteCollectedParts();
    }

    private DeletePartCollector(PEHashSet<ICoreObject> deferredToDeleteParts)
    {
      this.m_DeferredToDelete = deferredToDeleteParts;
      this.m_ToDelete = new List<ICoreObject>(8);
      this.m_CheckVersionData = new PEDictionary<ICoreObject, DeletePartCollector.UsedByVersionCount>();
    }

    private void DeleteCollectedParts()
    {
      // The tracking map is not read after the walk. Parts still in it were not reached by all of
      // their version users and are left in place.
      this.m_CheckVersionData = (PEDictionary<ICoreObject, DeletePartCollector.UsedByVersionCount>) null;
      if (this.m_ToDelete.Count == 0)
        return;
      // One batch delete through the context of the first entry, which is the starting root.
      this.m_ToDelete[0].Context.DeleteObjects(this.m_ToDelete.ToArray());
    }

    private void TraverseUsedPartsToDelete(ICoreObject root)
    {
      this.m_ToDelete.Add(root);
      foreach (ICoreObject linkedObject in root.EnumerateLinkedObjects(InterfaceVersionRootData.UsedParts, false))
      {
        if (linkedObject != null)
        {
          bool isRootPart = linkedObject.IsExactTypeOf(InterfaceVersionRootData.TypeId);
          if (!this.PartAlreadyFoundInTree(linkedObject, isRootPart))
          {
            // A root part still in use is marked as found with DoNotDeleteRoot, so later
            // encounters skip it. It is unlinked from this root and released rather than walked.
            if (isRootPart && DeletePartCollector.RootPartIsInUseFromOutside(linkedObject))
            {
              this.m_CheckVersionData.Add(linkedObject, DeletePartCollector.UsedByVersionCount.DoNotDeleteRoot);
              root.RemoveLink(InterfaceVersionRootData.UsedParts, linkedObject);
              VersionElementWorkflowHandler.Instance.ReleaseVersionElement(linkedObject);
            }
            else
            {
              int linkCount = linkedObject.GetLinkCount(InterfaceVersionRootData.UsedByVersions);
              // A single UsedByVersions link means only this version uses the part, so it goes
              // straight to deletion. Otherwise counting starts at 1 for this encounter.
              if (linkCount == 1)
                this.DeletePart(root, linkedObject, isRootPart);
              else
                this.m_CheckVersionData.Add(linkedObject, new DeletePartCollector.UsedByVersionCount(linkCount));
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns true if the part is already tracked, and counts this encounter. When the count
    /// reaches its total, the part leaves the map and is collected. For example, with 3 users the
    /// counter goes 1, 2, 3, and the third encounter collects it. A root part whose linked block is
    /// being deleted goes to the deferred set instead; otherwise the walk recurses into it.
    /// </summary>
    private bool PartAlreadyFoundInTree(ICoreObject part, bool isRootPart)
    {
      DeletePartCollector.UsedByVersionCount count;
      if (!this.m_CheckVersionData.TryGetValue(part, out count))
        return false;
      ++count.Count;
      if (count.CanBeDeleted)
      {
        this.m_CheckVersionData.Remove(part);
        if (isRootPart)
        {
          if (part.EnumerateLinkedObjects(InterfaceVersionRootData.VersionElementToBlock, false).Any<ICoreObject>(block2 => block2.IsDeleting))
            this.m_DeferredToDelete?.Add(part);
          else
            this.TraverseUsedPartsToDelete(part);
        }
        else
          this.m_ToDelete.Add(part);
      }
      return true;
    }

    /// <summary>
    /// A linked block that is not being deleted counts as outside use, as does any live
    /// ident-manager or snapshot usage. Library blocks are checked only when there is no linked
    /// block.
    /// </summary>
    private static bool RootPartIsInUseFromOutside(ICoreObject part)
    {
      ICoreObject linkedObject = part.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
      if (linkedObject != null && !linkedObject.IsDeleting || DeletePartCollector.HasAnyUsages(part, InterfaceVersionRootData.UsedByIdentManager) || DeletePartCollector.HasAnyUsages(part, InterfaceVersionRootData.UsedBySnapshotData))
        return true;
      if (linkedObject == null)
      {
        IEnumerable<ICoreObject> coreObjects = part.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks, false);
        return coreObjects.Any<ICoreObject>(co => !co.IsDeleting);
      }
      return false;
    }

    private void DeletePart(ICoreObject root, ICoreObject part, bool isRootPart)
    {
      if (isRootPart)
      {
        ICoreObject linkedBlock = InterfaceModelHelper.GetLinkedBlock(part);
        if (linkedBlock == null || !linkedBlock.IsDeleting)
        {
          this.TraverseUsedPartsToDelete(part);
        }
        else
        {
          // Without a deferred set, the part is unlinked and released instead of being deleted.
          if (this.m_DeferredToDelete != null)
          {
            this.m_DeferredToDelete.Add(part);
            return;
          }
          root.RemoveLink(InterfaceVersionRootData.UsedParts, part);
          VersionElementWorkflowHandler.Instance.ReleaseVersionElement(part);
        }
      }
      else
        this.m_ToDelete.Add(part);
    }

    private static bool HasAnyUsages(ICoreObject root, Siemens.Automation.ObjectFrame.Meta.RelationId relation)
    {
      foreach (ICoreObject coreObject in root.EnumerateLinkedObjects(relation, false))
      {
        // Objects that are being deleted or already deleted do not count as usages.
        if (!coreObject.IsDeleting && !coreObject.IsDeleted)
          return true;
      }
      return false;
    }

    private sealed class UsedByVersionCount
    {
      /// <summary>
      /// A total of 0 never equals Count, which starts at 1 and only rises, so the marked root is
      /// never collected.
      /// </summary>
      public static readonly DeletePartCollector.UsedByVersionCount DoNotDeleteRoot = new DeletePartCollector.UsedByVersionCount(0);
      private readonly uint m_UsedCount;
      public uint Count;

      public bool CanBeDeleted
      {
        get
        {
          // Both fields are uint; the int casts do not change the equality result.
          return (int) this.m_UsedCount == (int) this.Count;
        }
      }

      public UsedByVersionCount(int usedCount)
      {
        this.m_UsedCount = (uint) usedCount;
        this.Count = 1U;
      }
    }
  }
}
