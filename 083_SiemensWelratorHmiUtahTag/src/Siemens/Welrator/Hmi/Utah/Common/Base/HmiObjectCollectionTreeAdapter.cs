/*
 * Presents a filtered object collection as a flattened tree, in which each parent that has
 * children is followed in the results by its child collection. Every load, count, index and
 * contains call first replaces a null selector and then asks ResultHasNoHierarchy whether plain
 * base behavior is enough. Only when it is not do they take the tree paths, which build on a clone
 * of the selector restricted to non-deleted parents with a positive child count. The hasHierarchy
 * flag is recomputed whenever the member selector changes, through an event subscription that the
 * connected flag keeps single. ResultHasNoHierarchy also switches UseHierarchy according to the
 * filter text and remembers the earlier value in the oldUseHierarchy fields, so calls with
 * different filters affect each other through that shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Siemens.Welrator.Hmi.Utah.Tag;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
    public class HmiObjectCollectionTreeAdapter : HmiObjectCollectionAdapter
    {
        #region Internal

        #region Types
        private enum LoadReturnTypes
        {
            Id,
            Handle,
            Object
        }
        #endregion
        #region Hierarchy Overridden functions
        #region Access functions
        /// <summary>
        /// Create HmiObjectCollectionTreeAdapter
        /// </summary>
        /// <param name="manager">Manager calling this TreeAdapter</param>
        /// <param name="eventFilter">Member selector for event filtering (may be empty)</param>
        /// <param name="memberSelector">Member selector for data access (may be empty)</param>
        public HmiObjectCollectionTreeAdapter(
            IHmiObjectManagerDataAccess manager, 
            IHmiObjectCollectionEventFilter eventFilter, 
            IHmiObjectMemberSelector memberSelector) : base(manager, eventFilter, memberSelector) 
        {
            objectIndexCache = null;
            // Subscribe first so that later selector changes keep hasHierarchy current; the direct
            // call then sets the initial value, since no change event has fired yet.
            ConnectToMemberSelector(true);
            HandleMemberSelectorChanged(this, null);
        }

        /// <summary>
        /// Use this method to get/set the Filter for this Collection.
        /// Possible filters are definded in InterfaceManager/Classes.
        /// </summary>
        public override IHmiObjectMemberSelector MemberSelector
        {
            get
            {
                return base.MemberSelector;
            }

            set
            {
                // Unhooking from the old selector comes first; otherwise connected would still be
                // true, the connect call below would skip subscribing to the new selector, and the
                // old one would keep notifying this adapter.
                ConnectToMemberSelector(false);
                base.MemberSelector = value;
                ConnectToMemberSelector(true);
                HandleMemberSelectorChanged(this, null);
            }
        }

        private void HandleMemberSelectorChanged(
            object sender,
            MemberSelectorChangedEventArgs args)
        {
            // True only when the selector holds a filter registered under ParentFilter's full type
            // name.
            hasHierarchy = (null != MemberSelector.GetFilter(typeof(ParentFilter).FullName));
        }

        private void ConnectToMemberSelector(
            bool connect)
        {
            // The XOR acts only when the requested state differs from the current one, so repeated
            // connects add no duplicate handler and disconnecting while unconnected does nothing.
            if (connected ^ connect)
            {
                if (connect)
                {
                    MemberSelector.MemberSelectorChanged += new MemberSelectorChangedEventHandler(HandleMemberSelectorChanged);
                }
                else
                {
                    // Removing through a fresh delegate works because delegates compare equal by
                    // target and method.
                    MemberSelector.MemberSelectorChanged -= new MemberSelectorChangedEventHandler(HandleMemberSelectorChanged);
                }

                connected = connect;
            }
        }
        #endregion //Access functions

        #region Virtual functions
        /// <summary>
        /// When set, oldUseHierarchy holds the UseHierarchy value that was saved before
        /// ResultHasNoHierarchy switched hierarchy off.
        /// </summary>
        internal bool oldUseHierarchyValid;
        internal bool oldUseHierarchy;

        /// <summary>
        /// Overloaded method. Should only be called by the HmiObjectManager
        /// since the 'CacheDirty'-flag will not be set.
        /// Internal functionality like other HmiObjectCollection methods
        /// works correctly.
        /// Any manager class that handles its own caching may call this method.
        /// If not used properly this method might lead to old behavior.
        /// This includes crashes !!!
        /// </summary>
        public override void InvalidateCache()
        {
            base.InvalidateCache();

            if (null != objectIndexCache)
            {
                objectIndexCache.Clear();
            }
        }

        public override IList LoadObjects(int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool returnBase, ContainerLoadOptions loadOptions, bool storeToResultsCache)
        {
            CheckMemberSelector(ref memberSelector);

            // if no hierarchy in result possible -> use normal loading
            if (ResultHasNoHierarchy(memberSelector))
            {
                return base.LoadObjects(startIndex, count, memberSelector, returnBase, loadOptions, storeToResultsCache);
            }

            // The tree path ignores returnBase, loadOptions and storeToResultsCache; LoadList
            // passes false for returnBase and loadChildren and true for storing to the results
            // cache.
            return LoadTree(startIndex, count, memberSelector, LoadReturnTypes.Object);
        }
        public override IList LoadObjects(int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool returnBase, bool loadChildren, bool storeToResultsCache)
        {
            CheckMemberSelector(ref memberSelector);

            // if no hierarchy in result possible -> use normal loading
            if (ResultHasNoHierarchy(memberSelector))
            {
                return base.LoadObjects(startIndex, count, memberSelector, returnBase, loadChildren, storeToResultsCache);
            }

            return LoadTree(startIndex, count, memberSelector, LoadReturnTypes.Object);
        }

        public override IList LoadHandles(int startIndex, 
                                            int count, 
                                            IHmiObjectMemberSelector memberSelector, bool storeToResultsCache)
        {
            CheckMemberSelector(ref memberSelector);

            // if no hierarchy in result possible -> use normal loading
            if (ResultHasNoHierarchy(memberSelector))
            {
                return base.LoadHandles(startIndex, count, memberSelector, storeToResultsCache);
            }

            return LoadTree(startIndex, count, memberSelector, LoadReturnTypes.Handle);
        }

        public override IList LoadIds(int startIndex, 
            int count, 
            IHmiObjectMemberSelector memberSelector, bool storeToResultsCache)
        {
            CheckMemberSelector(ref memberSelector);

            // if no hierarchy in result possible -> use normal loading
            if (ResultHasNoHierarchy(memberSelector))
            {
                return base.LoadIds(startIndex, count, memberSelector, storeToResultsCache);
            }

            return LoadTree(startIndex, count, memberSelector, LoadReturnTypes.Id);
        }

        public override int GetObjectCount(
            IHmiObjectMemberSelector memberSelector)
        {
            CheckMemberSelector(ref memberSelector);

            // if no hierarchy in result possible -> use normal loading
            if (ResultHasNoHierarchy(memberSelector))
            {
                return base.GetObjectCount(memberSelector);
            }
            IHmiObjectMemberSelector parentCountFilter = CreateFilterForParentsWithChildren(memberSelector);
            // The total is the main count plus each qualifying parent's direct ChildCount; for
            // example, 5 matching tags, two of which have 3 and 4 children, give 12.
            int count = base.GetObjectCount(memberSelector);
            IList objs = DAHelper.LoadObjects(this.Manager, parentCountFilter);
            if (objs != null && 0 < objs.Count)
            {
                foreach (object o in objs)
                {
                    IHmiTagInternal tag = ((IHmiObject)o).BaseHmiObject as IHmiTagInternal;
                    if (tag != null)
                    {
                        count += tag.ChildCount;
                    }
                }
            }

            return count;
        }

        public override int IndexOfObject(
            IHmiObjectMemberSelector memberSelector,
            Guid id)
        {
            CheckMemberSelector(ref memberSelector);
            // An empty id returns -1 before any lookup.
            if (Guid.Empty == id)
            {
                return -1;
            }

            int mainIndex = -1;
            int foundListIndex = -1;
            // if no hierarchy in result possible -> use normal loading
            if (ResultHasNoHierarchy(memberSelector))
            {
                mainIndex = base.IndexOfObject(memberSelector, id);
            }
            else if(IndexOfSubObject(memberSelector, id, ref foundListIndex))
            {
                mainIndex = foundListIndex;
            }

            return mainIndex;
        }

        public override bool ContainsObject(
            IHmiObjectMemberSelector memberSelector,
            Guid id)
        {
            CheckMemberSelector(ref memberSelector);

            // if no hierarchy in result possible -> use normal loading
            if (ResultHasNoHierarchy(memberSelector))
            {
                return base.ContainsObject(memberSelector, id);
            }

            IHmiObjectMemberSelector parentCountFilter = CreateFilterForParentsWithChildren(memberSelector);
            // The main level is searched first; parents are loaded only when the id is not found
            // there.
            bool found = base.ContainsObject(memberSelector, id);

            if (!found)
            {
                IList parents = DAHelper.LoadObjects(this.Manager, parentCountFilter);
                if (parents != null)
                {
                    foreach (IHmiObject parent in parents)
                    {
                        IHmiObjectMemberSelector subFilter = CreateSubFilter(memberSelector, parent.Handle);
                        // The recursive call goes through ContainsObject with a selector that also
                        // carries a ParentFilter, so it repeats the hierarchy check and can
                        // descend into grandchildren.
                        found = ContainsObject(subFilter, id);
                        if (found)
                        {
                            break;
                        }
                    }
                }
            }

            return found;
        }
        #endregion //Virtual functions

        #region Helper methods

        private void CheckMemberSelector(ref IHmiObjectMemberSelector memberSelector)
        {
            if (memberSelector == null)
            {
                // A null selector becomes a fresh one, so later code can read FilterString and
                // call Clone on it.
                memberSelector = Selector.Create();
            }
        }

        private string CheckedMainFilter(string mainFilter)
        {
            if ((
                    (null == mainFilter) || 
                    (string.Empty == mainFilter) || 
                    (-1 == mainFilter.ToUpper().IndexOf("PARENT.ID"))
                ) &&
                (-1 != mainFilter.ToUpper().IndexOf("LIKE")) &&
                (Manager is IHmiObjects) && 
                (null != childHmiType) 
                )
            {
                int childObjectType = childHmiType.FullName.GetHashCode();

                if ((-1 != childObjectType) && 
                    (-1 == mainFilter.ToUpper().IndexOf("Parent.HmiType")))
                {
                    StringBuilder sb = new StringBuilder();

                    if ((null != mainFilter) && (string.Empty != mainFilter))
                    {
                        sb.Append("(");
                        sb.Append(mainFilter);
                        sb.Append(") AND ");
                    }
                    else
                    {
                        sb.Append(mainFilter);
                    }

                    sb.Append("NOT Parent.HmiType");
                    sb.Append("='");
                    sb.Append(childObjectType);
                    sb.Append("'");
                    mainFilter = sb.ToString();
                }
            }

            return mainFilter;
        }

        private IHmiObjectMemberSelector CreateSubFilter(
            IHmiObjectMemberSelector mainFilter,
            HmiObjectHandle parentId)
        {
            IHmiObjectMemberSelector selector;
            if (mainFilter == null)
            {
                selector = Selector.Create();
            }
            else
            {
                // Cloning leaves the caller's selector unchanged when the parent filter is added.
                selector = (IHmiObjectMemberSelector) mainFilter.Clone();
            }

            selector.AddFilter(new ParentFilter(parentId));

            // Deleted-object exclusion is inherited from the adapter's own selector; it can only
            // be switched on here, never off.
            if (MemberSelector.ExcludeDeleted)
            {
                selector.ExcludeDeleted = true;
            }

            return selector;
        }

        // Currently not supported, use Tag.SortIndex asc for childs as defined in TagManager
        private string CreateSubSorter(string mainSorter, Guid parentId)
        {
            return "SortIndex ASC";
        }

        private IHmiObjectMemberSelector CreateFilterForParentsWithChildren(IHmiObjectMemberSelector oldSelector)
        {
            IHmiObjectMemberSelector selector;
            if (oldSelector == null)
            {
                selector = new MemberSelector();
            }
            else
            {
                selector = (IHmiObjectMemberSelector) oldSelector.Clone();
            }

            // Parents with children are the non-deleted objects that match the old selector's
            // filters and have ChildCount > 0.
            selector.ExcludeDeleted = true;
            selector.AddFilter(new ChildCountFilter(0, CompareOperator.GreaterThan));

            return selector;
        }

        private bool ResultHasNoHierarchy(
            IHmiObjectMemberSelector memberSelector)
        {
            // collection has no Hierarchy at all
            if (!HasHierarchy)
            {
                // Without a ParentFilter the base results are always used, and UseHierarchy and
                // its saved value are left alone.
                return true;
            }

            // get current filter condition
            string currentTagFilter = memberSelector.FilterString;

            // if the result has no array elements or struct elements
            // then it must not have subCollections.
            // This is just an optimization to get the normal collection.
            if (ContainsNoArrayElements(currentTagFilter) &&
                ContainsNoStructureElements(currentTagFilter))
            {
                // The earlier UseHierarchy is saved only on the first of consecutive flat-filter
                // calls, so a run of such calls keeps the value from before the run.
                if (!oldUseHierarchyValid)
                {
                    oldUseHierarchy = UseHierarchy;
                }
                oldUseHierarchyValid = true;
                UseHierarchy = false;
            }
            else
            {
                // Hierarchy is restored only if this method switched it off and it was on before;
                // the saved marker is then cleared.
                if (oldUseHierarchyValid && 
                    !UseHierarchy && 
                    oldUseHierarchy)
                {
                    this.UseHierarchy = oldUseHierarchy;
                }

                oldUseHierarchyValid = false;
            }

            // now return wether to use the normal Collection methods
            // which results only in the main result or the sub-collections also
            if (!UseHierarchy)
            {
                return true;
            }

            // A non-null Model must implement IHmiObjectHierarchyExt; AddSubCollections false on
            // it selects the flat base behavior.
            if(null != this.Model 
                && !((IHmiObjectHierarchyExt)this.Model).AddSubCollections)
            {
                return true;
            }

            if (ContainsAreaPointerValid(currentTagFilter))
            {
                // use base implementation, because with the hierarchy implementation 
                // we would not get bases having children
                return true;
            }

            return false;
        }

        private bool ContainsAreaPointerValid(
            string oldFilter)
        {
            // Matches text such as "AreaPointerValid = 1" or "AreaPointerValid='1'"; it is an
            // unanchored substring test on the filter text and ignores the operators around it.
            Regex r = new Regex(@"AreaPointerValid\s*=\s*'?1'?");

            if (r.Match(oldFilter).Success)
            {
                return true;
            }

            return false;
        }

        private bool ContainsNoArrayElements(string oldFilter)
        {
            // Matches text such as "IsArrayElement=0" or "IsArrayElement = '0'"; like the other
            // checks, it looks only at the text and not at how the condition is combined.
            Regex r = new Regex(@"IsArrayElement\s*=\s*'?0'?");

            if (r.Match(oldFilter).Success)
            {
                return true;
            }

            return false;
        }

        private bool ContainsNoStructureElements(
            string oldFilter)
        {
            Regex r = new Regex(@"IsStructureElement\s*=\s*'?0'?");

            if (r.Match(oldFilter).Success)
            {
                return true;
            }

            return false;
        }

        private bool ContainsName(string oldFilter)
        {
            Regex r = new Regex(@"Name\s*(=|LIKE)\s*'.*?'?");

            if (r.Match(oldFilter).Success)
            {
                return true;
            }

            return false;
        }

        private IList LoadTree(
            int startIndex,
            int count,
            IHmiObjectMemberSelector memberSelector,
            LoadReturnTypes returnType)
        {
            IList results = null;

            int oldCount = count;
            // fullCount is the tree count from GetObjectCount, so a window can extend into child
            // entries.
            int fullCount = GetObjectCount(memberSelector);

            if (fullCount != -1)
            {
                // Load Full collection
                if (count == 0 || count == -1)
                {
                    // A count of 0 or -1 means everything; with fullCount 0 this makes count 0 and
                    // end 0, which gives an empty list.
                    count = fullCount;
                }

                int end = count == 0 ? 0 : startIndex + count;

                if (end == 0)
                {
                    results = CreateEmptyList(returnType);
                }

                // adjust count
                if (null == results)
                {
                    // The count is clipped to what remains after startIndex; for example,
                    // fullCount 12, startIndex 10 and count 5 give count 2, while startIndex 15
                    // gives 0 and an empty list.
                    count = (0 != count)
                                ? Math.Max(0, Math.Min(count, fullCount - startIndex))
                                : Math.Max(0, fullCount - startIndex);
                    if (count == 0)
                    {
                        results = CreateEmptyList(returnType);
                    }
                }

                if (null == results)
                {
                    results = new ArrayList();

                    // integer cache for recursion
                    int mainIndex = -1;
                    int foundCount = 0;

                    // oldCount is passed on so that LoadSubTree can tell a request for everything
                    // (0 or -1) from a limited one and stop early only for the latter.
                    LoadSubTree(startIndex,
                                count,
                                oldCount,
                                memberSelector,
                                returnType,
                                ref results,
                                ref mainIndex,
                                ref foundCount);
                }
            }
            else
            {
                results = CreateEmptyList(returnType);
            }

            return results;
        }

        private IList CreateEmptyList(LoadReturnTypes returnType)
        {
            IList results = null;

            // Each case returns a zero-length array of the matching element type; arrays are
            // fixed-size, so callers cannot Add to these lists.
            switch (returnType)
            {
                case LoadReturnTypes.Id:
                    results = new Guid[0];
                    break;

                case LoadReturnTypes.Handle:
                    results = new HmiObjectHandle[0];
                    break;

                case LoadReturnTypes.Object:
                    results = new HmiObject[0];
                    break;
            }

            return results;
        }

        /// <summary>
        /// Get object id from several types
        /// </summary>
        /// <param name="obj">Object to get id from, can be of variable type</param>
        /// <returns>Id of object or empty Guid</returns>
        private Guid GetId(object obj)
        {
            Guid id = Guid.Empty;

            if (obj is Guid)
            {
                id = (Guid)obj;
            }
            else if (obj is HmiObjectHandle)
            {
                id = ((HmiObjectHandle)obj).Id;
            }
            else if (obj is IHmiObject)
            {
                id = ((IHmiObject)obj).Id;
            }

            // Any other type yields Guid.Empty, which makes LoadSubTree stop.
            return id;
        }

        /// <summary>
        /// Loads objects of specified return type
        /// </summary>
        /// <returns>List containing Objects or Handles</returns>
        private IList LoadList(
            int startIndex,
            int count,
            IHmiObjectMemberSelector memberSelector, bool returnBase, bool loadChildren, LoadReturnTypes returnType, bool storeToResultsCache)
        {
            IList results = null;

            switch (returnType)
            {
                case LoadReturnTypes.Id:
                    results = base.LoadIds(startIndex, count, memberSelector, storeToResultsCache);
                    break;

                case LoadReturnTypes.Handle:
                    results = base.LoadHandles(startIndex, count, memberSelector, storeToResultsCache);
                    break;

                case LoadReturnTypes.Object:
                    results = base.LoadObjects(startIndex, count, memberSelector, returnBase, loadChildren, storeToResultsCache);
                    break;
            }

            return results;
        }

        private void LoadSubTree(
            int startIndex, int searchCount, int orgCount,
            IHmiObjectMemberSelector memberSelector,
            LoadReturnTypes returnType,
            ref IList results,
            ref int mainIndex, ref int foundCount)
        {
            // nothing more to do
            if (null == results)
            {
                return;
            }

            // check if loaded category objects have children
            IHmiObjectMemberSelector parentCountFilter = CreateFilterForParentsWithChildren(memberSelector);

            // Both lists are loaded with start 0 and count 0, and the window is then applied below
            // by counting mainIndex.
            IList resultsWithHandles = this.LoadList(0, 0, memberSelector, false, false,
                                                     returnType, true);
            IList resultsWithChildren = this.LoadList(0, 0, parentCountFilter, false, false,
                                                      LoadReturnTypes.Id, true);

            if (resultsWithHandles != null)
            {
                foreach (object obj in resultsWithHandles)
                {
                    Guid id = GetId(obj);
                    if (Guid.Empty == id)
                    {
                        // The first item without an id ends the whole walk and leaves the results
                        // partly filled.
                        return;
                    }

                    // mainIndex counts only main-level items, whereas foundCount also counts
                    // children; so with startIndex 0 and searchCount 3, a first item with a
                    // 4-child collection gives foundCount 5 and a limited request stops after
                    // [item0, coll].
                    mainIndex++;

                    if (mainIndex >= startIndex && mainIndex < (startIndex + searchCount))
                    {
                        results.Add(obj);
                        foundCount++;
                    }

                    // Child collections are attached only for parents inside the window and are
                    // added as a single list entry right after their parent.
                    if (resultsWithChildren != null && resultsWithChildren.Contains(id) &&
                        mainIndex >= startIndex && mainIndex < (startIndex + searchCount))
                    {
                        // Manager must implement IHmiObjects here, or the cast throws
                        // InvalidCastException.
                        IHmiBaseInfo x = ((IHmiObjects)Manager).GetHmiObject(id, true) as IHmiBaseInfo;
                        if ((x != null) && (x.HasChildren(childHmiType)))
                        {
                            IHmiObjectCollection coll = x.GetChildCollection(null, childHmiType);
                            if (null != coll)
                            {
                                results.Add(coll);
                                foundCount += coll.Count;
                            }
                        }
                    }

                    // The walk stops early only when the caller asked for a specific count.
                    if (foundCount >= searchCount && -1 != orgCount && 0 != orgCount)
                    {
                        return;
                    }
                }
            }
        }

        private bool IndexOfSubObject(
            IHmiObjectMemberSelector memberSelector, Guid id, ref int mainIndex)
        {
            IHmiObjectMemberSelector parentCountFilter = CreateFilterForParentsWithChildren(memberSelector);

            // When no parent has children, a hit at subIndex s moves mainIndex to mainIndex + s +
            // 1; so from -1 a hit at 4 gives 4, and inside a recursion whose parent sits at p, the
            // first child gives p + 1. A miss still falls through to the full walk.
            if (0 >= base.GetObjectCount(parentCountFilter))
            {
                int subIndex = base.IndexOfObject(memberSelector, id);
                if (-1 < subIndex)
                {
                    mainIndex += (subIndex + 1);
                    return true;
                }
            }

            IList foundObjs = DAHelper.LoadObjects(this.Manager, memberSelector);

            if(foundObjs != null)
            {
                foreach(IHmiObject o in foundObjs)
                {
                    // Each visited object takes the next position, and a parent's children are
                    // searched immediately after it, so their positions follow the parent's.
                    mainIndex++;

                    if(o.Id == id)
                    {
                        return true;
                    }

                    if(o.BaseHmiObject is IHmiTagInternal && 0 < ((IHmiTagInternal)o.BaseHmiObject).ChildCount)
                    {
                        // The sub filter starts from null, so the recursion keeps only the
                        // ParentFilter and the adapter's ExcludeDeleted setting, not the caller's
                        // other conditions.
                        IHmiObjectMemberSelector sub_filter = this.CreateSubFilter(null, o.Handle);
                        CreateSubSorter(string.Empty, o.Id);

                        if(IndexOfSubObject(sub_filter, id, ref mainIndex))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// The key joins filter, sorter and id without separators, with "null" for an empty id; for
        /// example, filter "A", sorter "B" and an empty id give "ABnull".
        /// </summary>
        private object MakeObjectIndexCacheKey(IHmiObjectMemberSelector memberSelector, Guid id)
        {
            string filter = memberSelector != null ? memberSelector.FilterString : null;
            string sorter = memberSelector != null ? memberSelector.Sorter : null;

            StringBuilder key = new StringBuilder(200);
            key.AppendFormat("{0}{1}{2}", filter ?? "", sorter ?? "", id == Guid.Empty ? "null" : id.ToString());
            return key.ToString();
        }

        #endregion //Helper methods

        #endregion //Hierarchy Overridden functions

        #endregion //Internal

        #region Implementation

        #region Fields
        /// <summary>
        /// Connection to the MemberSelector in order to indicate, if a chage
        /// fires an invalidation.
        /// </summary>
        private bool connected;
        /// <summary>
        /// HashTable for caching objectIndex
        /// </summary>
        private IDictionary objectIndexCache;
        /// <summary>
        /// Set by HandleMemberSelectorChanged, returned by HasHierarchy and checked first in
        /// ResultHasNoHierarchy.
        /// </summary>
        private bool hasHierarchy;
        #endregion

        public override int GetHierarchyLevel(HmiObjectHandle rootHandle, IHmiObject o)
        {
            // Objects that are not of the child type, or whose manager is not IHmiObjects, report
            // level 1.
            int result = 1;
            if (null != o && Manager is IHmiObjects && null != childHmiType && o.HmiType == childHmiType)
            {
                IHmiTagInternal child = o.BaseHmiObject as IHmiTagInternal;
                IHmiObject parent = child != null ? child.ParentHmiObject : null;

                // Each step moves one ancestor up and adds one level while that ancestor exists;
                // for example, a child whose parent is of the child type and whose grandparent is
                // not gives 2. If the chain ends before the root or a non-child type is reached,
                // the base result replaces the count.
                while (null != parent && parent.Handle != rootHandle && parent.HmiType == childHmiType)
                {
                    child = parent.BaseHmiObject as IHmiTagInternal;
                    parent = child != null ? child.ParentHmiObject : null;

                    if (null != parent)
                    {
                        result++;
                    }
                    else
                    {
                        result = base.GetHierarchyLevel(rootHandle, o);
                        break;
                    }

                    // Once the level passes 99 the walk stops and reports 10.
                    if (result > 99)
                    {
                        result = 10;
                        break;
                    }
                }
            }

            return result;
        }

        public override object GetParent(HmiObjectHandle rootHandle, IHmiObject o)
        {
            if (null != o && Manager is IHmiObjects && null != childHmiType && o.HmiType == childHmiType)
            {
                HmiObjectHandle parentHandle = o.Parent;

                // The tag's own parent's base object is returned only when the parent handle is
                // non-empty, is not the root and is of the child type; in that case the result may
                // be null if no parent object is available, and in every other case the base
                // answer is used.
                if (!parentHandle.IsEmpty && parentHandle != rootHandle && parentHandle.HmiType == childHmiType)
                {
                    IHmiTagInternal child = o.BaseHmiObject as IHmiTagInternal;
                    IHmiObject parent = child != null ? child.ParentHmiObject : null;
                    if (null != parent)
                    {
                        parent = parent.BaseHmiObject;
                    }
                    return parent;
                }
            }

            return base.GetParent(rootHandle, o);
        }

        public override bool HasHierarchy
        {
            get { return hasHierarchy; }
        }
        #endregion Implementation
    }
}
