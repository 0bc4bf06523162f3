/*
 * Builds a dependency graph over MakeServiceItem entries: each item gets two-way Uses/UsedBy links
 * and a DependencyLevel that grows with depth below its users. SetupMakeTree must run first,
 * because it stores the collection that the address, integration and removal methods rely on.
 * CreateSubTree and TraverseDependencies walk the graph depth first while a shared parentPath list
 * holds the items on the current path. Level increases spread through UpdateDependencyLevel down
 * Uses links and up to the type a data block was generated from, and the path check stops that
 * spread from looping around cycles. m_ProcessedItems keeps growing across calls and is what the
 * public builders return.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef.Make
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Extensions;
  using Siemens.Welrator.Lang.Model.Blocks;
  using Siemens.Welrator.Lang.Model.Idents;
  using Siemens.Welrator.PlcLanguages.BlockLogic;

  internal class TreeBuilder
  {
    /// <summary>
    /// Items are added only after their dependencies have been traversed, so used items appear
    /// before the items that use them. Items whose subtype starts with FBT, SDT, SFB or SFC are
    /// never stored, so they are traversed again each time they are reached.
    /// </summary>
    private readonly List<MakeServiceItem> m_ProcessedItems;

    private MakeServiceCollection m_ItemCollection;

    internal TreeBuilder()
    {
      m_ProcessedItems = new List<MakeServiceItem>();
    }

    /// <summary>
    /// A null itemsToCheck selects every item. Each selected item that is not yet processed becomes
    /// a root at level 0 with an empty path, and items already reached as dependencies of an
    /// earlier root are skipped.
    /// </summary>
    internal List<MakeServiceItem> SetupMakeTree(MakeServiceCollection items, IList<ICoreObject> itemsToCheck = null, bool excludeSourceBlocksOfIDB = true, bool isLibraryUpload = false)
    {
      m_ItemCollection = items;
      foreach (MakeServiceItem makeServiceItem in m_ItemCollection)
      {
        if (itemsToCheck == null || itemsToCheck.Contains(makeServiceItem.Block))
        {
          if (!m_ProcessedItems.Contains(makeServiceItem))
          {
            IList<MakeServiceItem> parentPath = new List<MakeServiceItem>();
            CreateSubTree(makeServiceItem, null, 0, parentPath, excludeSourceBlocksOfIDB, isLibraryUpload);
          }
        }
      }

      return m_ProcessedItems;
    }

    private void CreateSubTree(MakeServiceItem usedObject, MakeServiceItem referencer, int newDependencyLevel, IList<MakeServiceItem> parentPath, bool excludeSourceBlocksOfIDB = true, bool isLibraryUpload = false)
    {
      IGeneralBlockSourceData generalBlockSourceData = null;
      // Source data is read only for code blocks, and with create: false, so no attribute set is
      // added; for other blocks it stays null and the normal path below is taken.
      if (usedObject.Block.IsTypeOf(CodeBlockData.FullName))
      {
        generalBlockSourceData = (IGeneralBlockSourceData)usedObject.Block.GetAttributeSet(typeof(IGeneralBlockSourceData), create: false);
      }

      // A code block whose language is NotSet still has its dependencies walked, always with
      // isLibraryUpload false. It always ends with level int.MinValue, but it is linked and stored
      // only when it had not been processed before. Its children get its previous level plus one,
      // because TraverseDependencies runs before the level is overwritten.
      if (generalBlockSourceData != null && generalBlockSourceData.BlockLanguage == Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage.NotSet)
      {
        if (NeedToProcessDependencies(usedObject))
        {
          TraverseDependencies(usedObject, parentPath, excludeSourceBlocksOfIDB, isLibraryUpload: false);
          LinkItems(referencer, usedObject);
          usedObject.DependencyLevel = int.MinValue;
          AddItemToProcessedList(usedObject);
          return;
        }

        usedObject.DependencyLevel = int.MinValue;
        return;
      }

      bool processDependencies = NeedToProcessDependencies(usedObject);
      if (processDependencies)
      {
        // The larger of the old and new level is kept; the returned value is not needed here
        // because children read the item's level directly.
        ReconcileDependencyLevel(usedObject, newDependencyLevel);
        // A data block is tied to the item it was generated from before its dependencies are
        // walked, so that type is pushed below the block first.
        if (usedObject.Block.IsTypeOf(DataBlockData.FullName))
        {
          ProcessTypeOfMakeItem(usedObject, parentPath);
        }

        TraverseDependencies(usedObject, parentPath, excludeSourceBlocksOfIDB, isLibraryUpload);
        LinkItems(referencer, usedObject);
        AddItemToProcessedList(usedObject);
        return;
      }

      // A root that is already processed or marked recursive has nothing to link to and keeps its
      // level.
      if (referencer == null)
      {
        return;
      }

      LinkItems(referencer, usedObject);
      // An item reached again along a deeper path is lowered in the tree. Example: an item at
      // level 1 reached from a user at level 2 gets level 3, and that increase spreads to
      // everything it uses.
      if (usedObject.DependencyLevel < newDependencyLevel)
      {
        UpdateDependencyLevel(usedObject, newDependencyLevel, parentPath);
      }
    }

    private bool NeedToProcessDependencies(MakeServiceItem currentItem)
    {
      bool alreadyProcessed = m_ProcessedItems.Contains(currentItem);
      bool recursionDetected = currentItem.RecursionDetected;
      // Non-short-circuit | evaluates both values; neither has side effects, so the result is the
      // same as with ||.
      return !(alreadyProcessed | recursionDetected);
    }

    /// <summary>
    /// Example: current level 2 and new level 1 keep 2 and return 2; current 1 and new 3 set and
    /// return 3.
    /// </summary>
    private int ReconcileDependencyLevel(MakeServiceItem currentItem, int newDependencyLevel)
    {
      if (currentItem.DependencyLevel < newDependencyLevel)
      {
        currentItem.DependencyLevel = newDependencyLevel;
      }
      else
      {
        newDependencyLevel = currentItem.DependencyLevel;
      }

      return newDependencyLevel;
    }

    /// <summary>
    /// Only the type's UsedBy list receives the data block; the block's Uses list is left alone,
    /// and GeneratedFrom records the relation instead. Example: a data block at level 2 with its
    /// type at 2 pushes the type to 3. The block is on the path during that call so that the path
    /// check can recognise it.
    /// </summary>
    private void ProcessTypeOfMakeItem(MakeServiceItem currentItem, IList<MakeServiceItem> parentPath)
    {
      MakeServiceItem typeOfDB = m_ItemCollection.GetTypeOfDB(currentItem);
      if (typeOfDB == null)
      {
        return;
      }

      if (!typeOfDB.UsedBy.Contains(currentItem))
      {
        typeOfDB.UsedBy.Add(currentItem);
      }

      currentItem.GeneratedFrom = typeOfDB;
      if (typeOfDB.DependencyLevel <= currentItem.DependencyLevel)
      {
        parentPath.Add(currentItem);
        UpdateDependencyLevel(typeOfDB, currentItem.DependencyLevel + 1, parentPath);
        parentPath.RemoveAt(parentPath.Count - 1);
      }
    }

    /// <summary>
    /// Blocks an update for an item already on the current path, which would be a cycle, unless the
    /// last path entry was generated from it, as when a data block raises its own type. It also
    /// blocks an item whose own generating type is on the path.
    /// </summary>
    private bool ShouldDependencyLevelBeUpdated(MakeServiceItem treeItem, IList<MakeServiceItem> parentPath)
    {
      if (parentPath.Contains(treeItem) && parentPath[parentPath.Count - 1].GeneratedFrom != treeItem)
      {
        return false;
      }

      if (treeItem.GeneratedFrom != null && parentPath.Contains(treeItem.GeneratedFrom))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// newLevel stays -1 unless the type is not already deeper than the user. It is also skipped
    /// when the user's level plus one is not positive, for example a level of int.MinValue set for
    /// NotSet code blocks, so those items never push their type.
    /// </summary>
    private void UpdateGeneratedFromDependencyLevel(MakeServiceItem userItem, IList<MakeServiceItem> parentPath)
    {
      if (userItem.GeneratedFrom == null)
      {
        return;
      }

      int newLevel = -1;
      if (userItem.GeneratedFrom.DependencyLevel <= userItem.DependencyLevel)
      {
        newLevel = userItem.DependencyLevel + 1;
      }

      if (newLevel > 0)
      {
        parentPath.Add(userItem);
        UpdateDependencyLevel(userItem.GeneratedFrom, newLevel, parentPath);
        parentPath.RemoveAt(parentPath.Count - 1);
      }
    }

    private void AddItemToProcessedList(MakeServiceItem currentItem)
    {
      if (!IsSystemObject(currentItem))
      {
        m_ProcessedItems.Add(currentItem);
      }
    }

    /// <summary>
    /// Only the first three characters of the uppercased subtype are compared, so "sfc46" counts,
    /// while subtypes shorter than three characters never count.
    /// </summary>
    private static bool IsSystemObject(MakeServiceItem currentItem)
    {
      string str = currentItem.Block.GetAttributeSet<ICoreAttributes>().Subtype.ToUpper(CultureInfo.InvariantCulture);
      if (str.Length > 2)
      {
        str = str.Substring(0, 3);
        if (str == "FBT" || str == "SDT" || str == "SFB" || str == "SFC")
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// The item stays on the path for the whole child walk and is popped afterwards, so sibling
    /// subtrees see the same path.
    /// </summary>
    private void TraverseDependencies(MakeServiceItem currentItem, IList<MakeServiceItem> parentPath, bool excludeSourceBlocksOfIDB = true, bool isLibraryUpload = false)
    {
      parentPath.Add(currentItem);
      List<MakeServiceItem> usedObjects = GetUsedObjects(currentItem, parentPath, excludeSourceBlocksOfIDB, isLibraryUpload);
      foreach (MakeServiceItem item in usedObjects)
      {
        CreateSubTree(item, currentItem, currentItem.DependencyLevel + 1, parentPath, excludeSourceBlocksOfIDB, isLibraryUpload);
      }

      parentPath.RemoveAt(parentPath.Count - 1);
    }

    private List<MakeServiceItem> GetUsedObjects(MakeServiceItem currentItem, IList<MakeServiceItem> parentPath, bool excludeSourceBlocksOfIDB = true, bool isLibraryUpload = false)
    {
      return m_ItemCollection.GetUsedObjects(currentItem, parentPath, excludeSourceBlocksOfIDB, isLibraryUpload);
    }

    /// <summary>
    /// Both directions are added only when missing, so repeated links leave a single entry; a null
    /// referencer (a root) links nothing.
    /// </summary>
    private static void LinkItems(MakeServiceItem referencer, MakeServiceItem usedObject)
    {
      if (referencer == null || usedObject == null)
      {
        return;
      }

      if (!referencer.Uses.Contains(usedObject))
      {
        referencer.Uses.Add(usedObject);
      }

      if (!usedObject.UsedBy.Contains(referencer))
      {
        usedObject.UsedBy.Add(referencer);
      }
    }

    /// <summary>
    /// Levels only ever increase, and the path check blocks cycles, so this recursion ends; a level
    /// that is already high enough stops the spread at once.
    /// </summary>
    private void UpdateDependencyLevel(MakeServiceItem treeItem, int dependencyLevel, IList<MakeServiceItem> parentPath)
    {
      if (ShouldDependencyLevelBeUpdated(treeItem, parentPath) && treeItem.DependencyLevel < dependencyLevel)
      {
        treeItem.DependencyLevel = dependencyLevel;
        UpdateGeneratedFromDependencyLevel(treeItem, parentPath);
        UpdateDependencyLevelOfUsedBlocks(treeItem, parentPath);
      }
    }

    private void UpdateDependencyLevelOfUsedBlocks(MakeServiceItem treeItem, IList<MakeServiceItem> parentPath)
    {
      parentPath.Add(treeItem);
      foreach (MakeServiceItem use in treeItem.Uses)
      {
        UpdateDependencyLevel(use, treeItem.DependencyLevel + 1, parentPath);
      }

      parentPath.RemoveAt(parentPath.Count - 1);
    }

    /// <summary>
    /// The old address is read before ResetAddress so that the collection can find and re-key the
    /// entry filed under it.
    /// </summary>
    internal void AdaptAddressInMakeTreeItems(IList<IIECPLObject> blocksWithChangedAddress)
    {
      foreach (IIECPLObject block in blocksWithChangedAddress)
      {
        if (m_ItemCollection.TryGetMakeServiceItem(block.CoreObject, out MakeServiceItem makeServiceItem))
        {
          string oldAddress = makeServiceItem.Address;
          makeServiceItem.ResetAddress();
          m_ItemCollection.RearrangeItemWithNewAddress(oldAddress, makeServiceItem);
        }
      }
    }

    /// <summary>
    /// New blocks without a core object are skipped. Each remaining block is built as its own root
    /// first, and only then linked to its existing users and placed one level below each of them.
    /// </summary>
    internal List<MakeServiceItem> IntegrateNewItemsToMakeTree(IList<IIECPLObject> newCreatedBlocks)
    {
      List<MakeServiceItem> newItems = new List<MakeServiceItem>();
      foreach (IIECPLObject newCreatedBlock in newCreatedBlocks)
      {
        if (newCreatedBlock.CoreObject != null)
        {
          MakeServiceItem makeServiceItem = m_ItemCollection.GetMakeServiceItem(newCreatedBlock.CoreObject);
          newItems.Add(makeServiceItem);
        }
      }

      foreach (MakeServiceItem item in newItems)
      {
        IList<MakeServiceItem> parentPath = new List<MakeServiceItem>();
        CreateSubTree(item, null, 0, parentPath);
      }

      foreach (MakeServiceItem newItem in newItems)
      {
        List<ICoreObject> users = GetUsers(newItem.Block);
        foreach (ICoreObject user in users)
        {
          if (m_ItemCollection.TryGetMakeServiceItem(user, out MakeServiceItem userItem))
          {
            // Users are linked through LinkItems, so a user already linked during CreateSubTree
            // does not get a second entry.
            LinkItems(userItem, newItem);
            IList<MakeServiceItem> userPath = new List<MakeServiceItem>
            {
              userItem
            };
            // The path holds just the user, so the spread stops if it would come back around to
            // that user.
            UpdateDependencyLevel(newItem, userItem.DependencyLevel + 1, userPath);
            continue;
          }

          // Every user found through the object relations must already have an item; if one is
          // missing, integration stops with an exception.
          throw new MakeServiceException("ReInitialize: using block is not available.");
        }
      }

      return m_ProcessedItems;
    }

    private List<ICoreObject> GetUsers(ICoreObject currentBlock)
    {
      List<ICoreObject> users = new List<ICoreObject>();
      using (ICoreObjectCollection typeOperands = currentBlock.GetLinkedObjects(TypeOperandData.InRelations.SWObjectData2TypeOperandData))
      {
        // When any type operand links to the block, the parents of those operands are the users,
        // and the instruction proxy search below is skipped.
        if (typeOperands.Count > 0)
        {
          {
            foreach (ICoreObject typeOperand in typeOperands)
            {
              users.Add(typeOperand.GetParent());
            }

            return users;
          }
        }
      }

      using (ICoreObjectCollection derivedObjects = currentBlock.GetLinkedObjects(TypeOperandData.InRelations.IsDerivedFrom))
      {
        foreach (ICoreObject derivedObject in derivedObjects)
        {
          // Otherwise, users are the parents of instructions that reference any instruction proxy
          // derived from the block.
          if (derivedObject.IsTypeOf(IECPLInstructionProxyData.FullName))
          {
            using (ICoreObjectCollection instructions = derivedObject.GetLinkedObjects(InstructionData.InRelations.InstructionProxyToInstruction))
            {
              foreach (ICoreObject instruction in instructions)
              {
                users.Add(instruction.GetParent());
              }

              continue;
            }
          }
        }
      }

      return users;
    }

    internal void RemoveItemsFromMakeTree(IList<IIECPLObject> deletedBlocks)
    {
      foreach (IIECPLObject deletedBlock in deletedBlocks)
      {
        // The key is the subtype followed by the number, for example subtype "FB" and number 12
        // give "FB12"; blocks with no item under that key are ignored.
        string itemAddress = string.Format("{0}{1}", deletedBlock.Subtype, deletedBlock.Number);
        if (m_ItemCollection.TryGetMakeItemByAddress(itemAddress, out MakeServiceItem makeServiceItem))
        {
          foreach (MakeServiceItem user in makeServiceItem.UsedBy)
          {
            user.Uses.Remove(makeServiceItem);
          }

          // Each used item loses its link to the removed block and has its level recomputed from
          // the users it still has.
          foreach (MakeServiceItem usedItem in makeServiceItem.Uses)
          {
            usedItem.UsedBy.Remove(makeServiceItem);
            UpdateDependencyLevelOfRemovedBlock(usedItem);
          }

          m_ItemCollection.Remove(makeServiceItem);
        }
      }
    }

    /// <summary>
    /// The level becomes one more than the deepest remaining user, for example users at 1 and 3
    /// give 4, or 0 when no user remains. Levels below are then pushed down only where they are
    /// lower, because UpdateDependencyLevel never decreases a level.
    /// </summary>
    private void UpdateDependencyLevelOfRemovedBlock(MakeServiceItem childItem)
    {
      if (childItem.UsedBy.Count > 0)
      {
        int maxLevel = childItem.UsedBy.Max((MakeServiceItem item) => item.DependencyLevel);
        childItem.DependencyLevel = maxLevel + 1;
        UpdateDependencyLevelOfUsedBlocks(childItem, new List<MakeServiceItem>());
      }
      else
      {
        childItem.DependencyLevel = 0;
        UpdateDependencyLevelOfUsedBlocks(childItem, new List<MakeServiceItem>());
      }
    }
  }
}
