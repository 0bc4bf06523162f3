using System;

using System.Windows.Forms;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    /// <summary>
    /// Items are kept in pre-order: each item follows its parent, and its whole subtree is
    /// contiguous, so every range operation below relies on that layout.
    /// </summary>
    public class TreeItemList : ArrayList
    {
        System.Guid pmGlobCommon = System.Guid.Empty;

        public TreeItemList(System.Guid pnv, System.Guid pmGlobCommon)
        {
            this.pmGlobCommon = pmGlobCommon;
            // The root sits at index 0 with level -1000 so every real item can sort after it;
            // MappingTopLevelFolders never visits index 0.
            TreeItem root = new TreeItem(System.Guid.Empty, pmGlobCommon, pnv, 
                             -1000, System.Guid.Empty, "", "", 
                             "SimotionProject", null, null, null,
                             default(Siemens.Welrator.Hmi.Utah.Project.FolderEditorTypes));

            base.Add(root);
        }

        /// <summary>
        /// The TreeItem objects are ordered as how their actual parents are followed by themselves.
        /// </summary>
        /// <returns>Returns the actual item index. If the item is not added return -1</returns>
        public override int Add(object value)
        {
            if (value == null)
                return -1;

            // An exact full type name check rejects subclasses of TreeItem as well as foreign
            // types.
            if (value.GetType().FullName != "Siemens.Welrator.Hmi.Utah.TIA.Simotion.TreeItem")
                return -1;

            TreeItem item = value as TreeItem;

            if (item.ProjectID == System.Guid.Empty || item.ObjectID == System.Guid.Empty || item.ParentID == System.Guid.Empty || item.TypeID == System.Guid.Empty)
                return -1;

            // The item whose id equals pmGlobCommon is the root's parent id, so it is never added
            // as an item of its own.
            if (item.ObjectID == pmGlobCommon)
                return -1;

            // Duplicates are detected by ObjectID only, so a second instance with the same id is
            // refused.
            if (this.GetPos(item) != -1)
                return -1;

            // Scanning backwards finds the last sibling first, so a new item lands after the
            // existing siblings and their subtrees, or directly after the parent if no sibling
            // qualifies.
            for (int i = base.Count - 1; i >= 0; i--)
            {
                TreeItem witem = base[i] as TreeItem;

                if (item.ParentID == witem.ParentID)
                {
                    if (item.Level >= witem.Level)
                    {
                        int destindex = i;

                        if (HasDescendant(i))
                        {
                            System.Guid[] ancestors = { witem.ObjectID };
                            // Skips past the sibling's whole subtree so the new item is not
                            // inserted inside it.
                            destindex = GetLastDescendants(ref ancestors, i + 1);
                        }

                        this.Insert(destindex + 1, value);
                        return destindex + 1;
                    }
                }
                else if (item.ParentID == witem.ObjectID)
                {
                    this.Insert(i + 1, value);
                    return i + 1;
                }
            }

            // With no parent or sibling in the list, the item is appended at the end.
            return base.Add(value);
        }

        /// <summary>
        /// Also remove the descendants of the item
        /// </summary>
        /// <param name="index">The position where the item will be removed. Must be greater or equal to 0 and less than the number of the items</param>
        public override void RemoveAt(int index)
        {
            if (index >= base.Count || index < 0)
                throw new ArgumentException("Index is out of range", "index");

            TreeItem item = (TreeItem)base[index];
            
            int last = index;
         
            // Without a descendant, last stays at index and only the item itself is removed.
            if (HasDescendant(index))
            {
                System.Guid[] ancestors = { item.ObjectID };
                last = GetLastDescendants(ref ancestors, index + 1);
            }

            if (last > index)
                this.RemoveRange(index + 1, last - index);

            base.RemoveAt(index);
        }

        public TreeItem GetTreeItem(System.Guid objectId)
        {
            for (int i = 0; i < base.Count; i++)
                if (objectId == (base[i] as TreeItem).ObjectID)
                    return base[i] as TreeItem;

            return null;
        }

        public TreeItem GetTreeItemByHmiObjectId(System.Guid hmiObjectId)
        {
            if (hmiObjectId == System.Guid.Empty)
                return null;

            for (int i = 0; i < base.Count; i++)
                if (hmiObjectId == (base[i] as TreeItem).HmiObjectId)
                    return base[i] as TreeItem;

            return null;
        }

        public System.Guid GetTypeID(System.Guid objectId)
        {
            for (int i = 0; i < base.Count; i++)
                if (objectId == (base[i] as TreeItem).ObjectID)
                    return (base[i] as TreeItem).TypeID;

            return System.Guid.Empty;
        }

        public System.Guid GetProjectID(System.Guid objectId)
        {
            for (int i = 0; i < base.Count; i++)
                if (objectId == (base[i] as TreeItem).ObjectID)
                    return (base[i] as TreeItem).ProjectID;

            return System.Guid.Empty;
        }

        /// <summary>
        /// Search the position of specific object in the receiver list
        /// </summary>
        /// <param name="item">the object to search</param>
        /// <returns>The index of the object or -1 if the specific object not exist</returns>
        public int GetPos(TreeItem item)
        {
            for (int i = 0; i < base.Count; i++)
                if (item.ObjectID == (base[i] as TreeItem).ObjectID)
                    return i;

            return -1;
        }

        /// <summary>
        /// Remove a TreeItem and its descendants from the list
        /// </summary>
        /// <param name="objectId">The object id to remove</param>
        /// <returns>Returns true is the item is remove or false in error case</returns>
        public bool RemoveItem(System.Guid objectId)
        {
            // Goes through the overridden RemoveAt, so the descendants are removed too.
            for (int i = Count - 1; i >= 0; i--)
                if (objectId == (base[i] as TreeItem).ObjectID)
                {
                    this.RemoveAt(i);
                    return true;
                }

            return false;
        }

        /// <summary>
        /// Remove a TreeItem and its descendants from the list
        /// </summary>
        /// <param name="item">The item to remove</param>
        public void RemoveItem(TreeItem item)
        {
            RemoveItem(item.ObjectID);
        }

        /// <summary>
        /// Change the parents of the top level folders in the specified root item. Does not affect system folders
        /// </summary>
        /// <param name="root">The root where to search the folders</param>
        /// <param name="device">The new parent of all unlocked folders</param>
        public void MappingTopLevelFolders(System.Guid root, System.Guid device)
        {
            if (root == System.Guid.Empty || device == System.Guid.Empty || root == device)
                throw new ArgumentException("root or device is incorrect", "");

            // Iterates backwards; SetParent can move a folder before items not yet visited and
            // shift them, so after each move the walk starts again from the end (moved folders no
            // longer hang under root). A folder that cannot be re-parented is skipped silently.
            for (int i = base.Count - 1; i > 0; i--)
                if ((base[i] as TreeItem).IsUtahFolder && !(base[i] as TreeItem).IsDeviceFolder)
                    if ((base[i] as TreeItem).ParentID == root)
                        try
                        {
                            SetParent(i, device);
                            i = base.Count;
                        }
                        catch (ArgumentException)
                        { }
        }

        /// <summary>
        /// Mean to change the parent of an item develop in the collection.
        /// </summary>
        public int SetParent(int pos, System.Guid newParent)
        {
            if (pos >= base.Count || pos < 0)
                throw new ArgumentException("The item is out of range", "pos");


            TreeItem item = (TreeItem)base[pos];
            if (item.ParentID == newParent)
                return pos;

            // The parent id is changed before removal so that Add places the item under its new
            // parent.
            item.ParentID = newParent;
            int last = pos;
            System.Guid[] ancestors;

            if (HasDescendant(pos))
            {
                ancestors = new System.Guid[] { item.ObjectID };

                last = GetLastDescendants(ref ancestors, pos + 1);
            }

            // Only the item itself is taken out; its descendants stay at pos..last-1 and are moved
            // after it below.
            base.RemoveAt(pos);
            // Add works on the shortened list, so poz and last must be compared with the one-slot
            // shift in mind.
            int poz = this.Add(item);

            if (poz == pos)
                return pos;

            // Example: pos 2 with 3 descendants gives last 5; the item is re-added at poz 7, the
            // block 2..4 moves to follow it, and the item ends at 7-3=4.
            if (poz >= last)
            {
                this.Move(pos, poz + 1, last - pos);
                poz -= (last - pos);
            }
            else if (poz < pos)
            {
                this.Move(pos + 1, poz + 1, last - pos);
            }
            else
            {
                // A new position inside the old subtree means the new parent is one of the item's
                // own descendants.
                throw new ArgumentException("The new parent is not allowed. May be the new parent is a descendant of the item", "newParent");
            }

            return poz;
        }

        public TreeItem[] AllDevices
        {
            get
            {
                ArrayList devices = new ArrayList(3);

                for (int i = 0; i < base.Count; i++)
                    if ((base[i] as TreeItem).IsDeviceFolder)
                        devices.Add(base[i]);

                return (TreeItem[])devices.ToArray(typeof(TreeItem));
            }
        }

        public TreeItem GetSystemFolder(TreeItem device, string sourceHmiType)
        {
            int startIndex = 0;
            for(; startIndex < Count; startIndex++)
                if(base[startIndex] == device)
                    break;

            // A device that is missing or in last place has no following items to search.
            if(startIndex >= base.Count - 1)
                return null;


            // The search starts at the device and runs to the end of the list, so a match under a
            // later device can be returned.
            for(; startIndex < Count; startIndex++)
            {
                TreeItem itemList= base[startIndex] as TreeItem;
                if(itemList.SystemFolder)
                    if(itemList.SourceHmiType == sourceHmiType)
                        return itemList;
            }


            return null;
        }

        public TreeItem GetEnhancedSystemFolder(TreeItem device, string enhancedSourceHmiType)
        {
            int startIndex = 0;
            for (; startIndex < Count; startIndex++)
                if (base[startIndex] == device)
                    break;

            if (startIndex >= base.Count - 1)
                return null;


            for (; startIndex < Count; startIndex++)
            {
                TreeItem itemList = base[startIndex] as TreeItem;
                if ( itemList.EnhancedHmiType == enhancedSourceHmiType )
                    return itemList;
            }


            return null;
        }

        public TreeItem[] GetChildren(TreeItem parent)
        {
            int fromPos = GetPos(parent);
            // Leaf items return null, not an empty array.
            if (!HasDescendant(fromPos))
                return null;

            System.Guid[] ancestors = { parent.ObjectID };
            int toPos = GetLastDescendants(ref ancestors, fromPos + 1);

            ArrayList childrens = new ArrayList(10);

            // Only direct children are collected; deeper descendants within the range are skipped.
            if (toPos > fromPos)
            {
                for (int i = fromPos + 1; i <= toPos; i++)
                    if (parent.ObjectID == (base[i] as TreeItem).ParentID)
                        childrens.Add(base[i]);
            }

            return (TreeItem[])childrens.ToArray(typeof(TreeItem));
        }

        private void Move(int from, int to, int count)
        {
            if (from < 0 || to < 0 || from >= Count || to > Count)
                throw new ArgumentOutOfRangeException();
            // For a forward move the target must lie past the block, otherwise it would land
            // inside the range being moved.
            if (count < 0 || (from < to && to <= from + count))
                throw new ArgumentException();

            if (from == to)
                return;

            // Inserting copies after the block leaves the originals at from..from+count-1, so they
            // are removed afterwards.
            if (to > from + count)   // no overlap
            {
                for (int i = 0; i < count; i++)
                {
                    TreeItem o = (TreeItem)this[from + i];
                    this.Insert(to + i, o);
                }

                this.RemoveRange(from, count);
            }
            else   // overlap, insert at each iteration
            {
                // Each insert before the source block shifts that block right by one, so j
                // advances by two to reach the next original element.
                for (int j = 0, i = 0; i < count; i++)
                {
                    TreeItem o = (TreeItem)this[from + j];
                    this.Insert(to + i, o);
                    j++;
                    j++;
                }

                // After count inserts the originals sit at from+count onward.
                this.RemoveRange(from + count, count);
            }
        }

        /// <summary>
        /// Calculate the last descendant of the specific group from the specific point to the end
        /// </summary>
        /// <param name="ancestors">The array with id objects in the group to deal</param>
        /// <param name="actualIndex">The actual index</param>
        public int GetLastDescendants(ref System.Guid[] ancestors, int actualIndex)
        {
            // When the end of the list is reached, the subtree runs to the last index.
            if (actualIndex >= base.Count)
                return base.Count - 1;

            int last = actualIndex;                 //init   

            // The ancestor set grows as the walk goes deeper, so any item whose parent is already
            // in the group also counts as part of the subtree.
            if ((base[actualIndex] as TreeItem).CheckIsDescendant(ref ancestors))
            {
                System.Guid[] newAncestors = new System.Guid[ancestors.Length + 1];

                for (int i = 0; i < ancestors.Length; i++)
                    newAncestors[i] = ancestors[i];

                newAncestors[ancestors.Length] = (base[actualIndex] as TreeItem).ObjectID;

                ancestors = newAncestors;
                last = GetLastDescendants(ref ancestors, actualIndex + 1);
            }
            else
                last = actualIndex - 1;

            return last;
        }

        /// <summary>
        /// Check if the item with specific index has got children
        /// </summary>
        /// <param name="index">The index</param>
        public bool HasDescendant(int index)
        {
            // Only the next item is checked, which is enough because a child always directly
            // follows its parent or an earlier sibling's subtree.
            if (index == base.Count - 1)
                return false;

            return (base[index] as TreeItem).ObjectID == (base[index + 1] as TreeItem).ParentID;
        }

    }
}
