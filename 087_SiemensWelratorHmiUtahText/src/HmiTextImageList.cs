/*
 * Keeps a text or image list whose entries are range objects owned by a separate range manager,
 * and caches several views of those entries that are loaded lazily through member selectors. The
 * views are the sorted handle list, per-range-type handle lists, the entry count, the first
 * displayed entry, the largest range, the overlapping-range table, the allowed range types and the
 * negative-value flag. The internal Add/Remove/Update callbacks patch these caches when a single
 * range changes, instead of reloading them. The getters for the handle list, typed lists, count,
 * overlap table, allowed types and negative-value flag first call
 * ResetCachedParametersIfDeviceTypeChanged, which drops those caches when the device type differs
 * from the one last recorded. The class also writes itself to XML, measures the sizes of its
 * entries and forwards picture-area notifications to the images its entries reference.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Drawing.Drawing2D;
    using System.Drawing.Design;
    using System.Reflection;
    using Siemens.Welrator.Hmi.Utah.Common;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Base.Collections;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
    using Siemens.Welrator.Hmi.Utah.GraphX;
    using Siemens.Welrator.Hmi.Utah.SomaxFacade;
    using Siemens.Welrator.Hmi.Utah.Device;
    using System.Resources;
    using Siemens.Welrator.Utah.Base.Serialization.NewSerializer.Legacy_Interfaces;
    using Siemens.Welrator.Hmi.Utah.Common.Localize;
    using Siemens.Welrator.Hmi.Utah.Common.Globalization;
    using Siemens.Welrator.Hmi.Utah.Common.Services;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Logging;
    using Siemens.Welrator.Hmi.Utah.DiagnosisKernel.Options;

	/// <summary>
	/// Class of the HmiTextImageList
	/// </summary>
    public class HmiTextImageList : HmiObject, IHmiTextImageList, ISize
    {
        /// <summary>
        /// Count of ranges above which OverlappingRanges walks the selection with a query
        /// enumerator instead of loading it into one list; at 10000 ranges or fewer the list load
        /// is used.
        /// </summary>
        private const int MAX_LOAD_OBJECTS_LIMIT = 10000;

        /// <summary>
        /// Used to identify, whether this is a list of images or a list of strings
        /// </summary>
        protected ListType listType;

        /// <summary>
        /// TNothing or ReachOne;...
        /// </summary>
        private ListRange listRange;

        /// <summary>
        /// All concerned entries of the list.
        /// </summary>
        [NonSerialized]
        [UtahIgnore(HmiProperties.systemPersistence, HmiProperties.userPersistence, HmiProperties.pluginPersistence)]
        [NoCompare]
        protected IHmiObjectHandleList listEntries = null;

        /// <summary>
        /// All concerned filtered entries of the list.
        /// </summary>
        [NonSerialized]
        [UtahIgnore(HmiProperties.systemPersistence, HmiProperties.userPersistence, HmiProperties.pluginPersistence)]
        [NoCompare]
        private IDictionary typedListEntries = null;

        /// <summary>
        /// All concerned entries of the list.
        /// </summary>
        [NonSerialized]
        [UtahIgnore(HmiProperties.systemPersistence, HmiProperties.userPersistence, HmiProperties.pluginPersistence)]
        [NoCompare]
        private HmiTextImageRange displayedObjectsRange = null;

        /// <summary>
        /// number of entries
        /// </summary>
        [UtahIgnore(HmiProperties.systemPersistence, HmiProperties.userPersistence, HmiProperties.pluginPersistence)]
        [NoCompare]
        private int? entriesCount = null;

        /// <summary>
        /// overlapping ranges
        /// </summary>
        [UtahIgnore(HmiProperties.systemPersistence, HmiProperties.userPersistence, HmiProperties.pluginPersistence)]
        private Dictionary<Guid, HmiTextImageRange> overlappingRanges = null;

        /// <summary>
        /// is it allowed to use negative values for the current device settings
        /// </summary>
        private bool? negativeValueIsValid = null;


        /// <summary>
        /// old value of range
        /// </summary>
        private object oldListRange = null;

        /// <summary>
        /// allowed range types for current device settings
        /// </summary>
        private RangeTypeId[] allowedRangeTypes = null;

        /// <summary>
        /// largest range without default
        /// </summary>
        [NonSerialized]
        [UtahIgnore(HmiProperties.systemPersistence, HmiProperties.userPersistence, HmiProperties.pluginPersistence)]
        [NoCompare]
        private IHmiTextImageRange largestRange;

        /// <summary>
        /// manager for text/image ranges
        /// </summary>
        [NonSerialized]
        [NoCompare]
        [UtahIgnore(HmiProperties.systemPersistence, HmiProperties.userPersistence, HmiProperties.pluginPersistence)]
        private IHmiObjectManagerDataAccess rangeManagerDataAccess;

        /// <summary>
        /// manager for text/image ranges
        /// </summary>
        [NonSerialized]
        [NoCompare]
        [UtahIgnore(HmiProperties.systemPersistence, HmiProperties.userPersistence, HmiProperties.pluginPersistence)]
        private IHmiObjects rangeManager;

        /// <summary>
        /// manager for text objects
        /// </summary>
        [NonSerialized]
        [NoCompare]
        [UtahIgnore(HmiProperties.systemPersistence, HmiProperties.userPersistence, HmiProperties.pluginPersistence)]
        private IHmiObjects textManager;

        /// <summary>
        /// reference for device type service
        /// </summary>
        private IDeviceTypeService deviceTypeService = null;

        /// <summary>
        /// old device type
        /// </summary>
        private Type oldDeviceType = null;

        /// <summary>
        /// list of operator versions, that do not support negative values
        /// </summary>
        private string[] notSupportedNegativeValuesDeviceVersions = { "1.1", "1.0", "1.0-SP1-HSP1", "1.0-SP1-HSP2" };

        /// <summary>
        /// Is only a comment
        /// </summary>
		private string comment = string.Empty;

        #region Clear List through clearing handles on change
        /// <summary>
        /// update text list on change
        /// </summary>
        [NonSerialized]
        [UtahIgnore(HmiProperties.systemPersistence, HmiProperties.userPersistence, HmiProperties.pluginPersistence)]
        [NoCompare]
        protected bool updateList = true;
        #endregion

		#region Proxy methods
		/// <summary>
        /// Default c'tor of HmiTextImageList.
		/// </summary>
		public HmiTextImageList() { }
		#endregion
		//---------------------------------------------------------------------------
		//---------------------------------------------------------------------------
		#region interface IHmiTextGroup
        /// <summary>
		/// Is it a TextList or an ImageList?
		/// </summary>
		[Category("(General)")]
		[Description("Is it a TextList or an ImageList?")]
        [Editor(typeof(UIEnumComboEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(UIEnumTypeConverter))]
        [Browsable(false)]
        public ListType ListType
        {
            // Within this class listType is assigned only in the Properties setter, so the value
            // comes from persisted data and not from a public setter.
            get { return listType; }
        }

        /// <summary>
        /// What is the range of the values? -Infinite, 0..255...
        /// </summary>
        [Category("(General)")]
        [Description("What is the range of the values?")]
        [Editor(typeof(UIEnumComboEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(UIEnumTypeConverter))]
        public ListRange ListRange
        {
            get { return listRange; }

            set
            {
                // An equal value returns at once, so no modification is prepared and no change
                // notification is raised.
                if (listRange != value)
                {
                    // PrepareModification runs before the field is overwritten, and the previous
                    // value is captured on the next line so that OnObjectChanged receives it after
                    // the new value is in place.
                    PrepareModification();
                    ListRange oldListRange = listRange;
                    // GetAllowedRangeTypes notices this new value through its oldListRange field
                    // and recomputes its cached array on its next call.
                    listRange = value;
                    OnObjectChanged("ListRange", oldListRange);
                }
            }
        }

        /// <summary>
        /// Set the Comment for the textlist/image list
        /// </summary>
        [Category("Comment")]
        [Description("Describes the text/image list.")]
        [Editor(typeof(UIHmiTextEditor), typeof(UITypeEditor))]
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                // Only a value that differs from the stored comment is stored and announced, with
                // the same prepare-then-notify order that ListRange uses.
                if (!comment.Equals(value))
                {
                    PrepareModification();
                    object oldComment = comment;
                    comment = value;
                    OnObjectChanged("Comment", oldComment);
                }
            }
        }

        /// <summary>
        /// Sets the selector for getting the list entries depending on the device selection.
        /// </summary>
        /// <param name="sorterString">The sorter string.</param>
        /// <returns></returns>
        private MemberSelector GetListEntriesFilter(string sorterString)
        {
            // Returns null when no range manager can be obtained. Otherwise the selector asks the
            // range manager's type for objects of the current Device that pass a filter built from
            // this list's Handle, sorted by sorterString when one is given. The Add and Update
            // callbacks also use this selector to test single ranges with MatchesFilter.
            MemberSelector selector = null;

            if (RangeManager != null)
            {
                selector = Selector.Create(
                    true, false, true,
                    null,
                    Device,
                    RangeManager.HmiType,
                    null,
                    new IMemberSelectorFilter[] { Filter.Create(Handle) },
                    sorterString
                );
            }
            return selector;
        }

        /// <summary>
        /// A list of <see cref="HmiObjectHandle">HmiObjectHandles</see> to
        /// references of the ListEntries which belong to the list.
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        public IList ListEntries
        {
            get
            {
                // The device-type check runs only when a list is already cached, because there is
                // nothing to invalidate otherwise; it can set listEntries back to null, which
                // forces the reload below.
                if (listEntries != null)
                {
                    ResetCachedParametersIfDeviceTypeChanged();
                }

                // When the project target is Simulation the cache is bypassed, and the handles are
                // reloaded on every read.
                if ((listEntries == null) || (Context.ProjectTarget == ProjectTargets.Simulation))
                {
                    // Handles come back ordered by range type, then From, then To. DisplayedObject
                    // and OverlappingRanges use the same order.
                    IList keyList = DAHelper.LoadHandles(RangeManagerDataAccess, GetListEntriesFilter("RangeValue.RangeType ASC, RangeValue.From ASC, RangeValue.To ASC"));

                    // A plain IList result is wrapped in an HmiObjectHandleList, so the cache
                    // offers the handle-list Contains and Add members that AddToListEntries and
                    // UpdateListEntries call.
                    listEntries = keyList as IHmiObjectHandleList ?? new HmiObjectHandleList(keyList);
                }
                return listEntries;
            }
        }

        /// <summary>
        /// A list of <see cref="HmiObjectHandle">HmiObjectHandles</see> to
        /// references of the ListEntries which belong to the list filtered
        /// by RangeTypeId
        /// </summary>
        /// <returns></returns>
        public IList GetTypedListEntries(RangeTypeId rangeType)
        {
            // The device-type check only matters once the Hashtable exists; a device change
            // replaces it with null, and a new one is created below.
            if (typedListEntries != null)
            {
                ResetCachedParametersIfDeviceTypeChanged();
            }

            if (typedListEntries == null)
            {
                typedListEntries = new Hashtable();
            }

            // Each range type is cached under its enum name. A missing key or a null slot triggers
            // a load, so a type whose load produced no list is tried again on the next call.
            if (!typedListEntries.Contains(rangeType.ToString()) || typedListEntries[rangeType.ToString()] == null)
            {
                IMemberSelectorFilter rangeFilter = null;

                // Only Default, Default2 and NonDefault have a filter. For any other value
                // rangeFilter stays null, nothing is loaded, and the lookup at the end returns
                // null.
                switch (rangeType)
                {
                    case RangeTypeId.Default:
                        rangeFilter = new DefaultRangeValuesFilter();
                        break;

                    case RangeTypeId.Default2:
                        rangeFilter = new Default2RangeValuesFilter();
                        break;

                    case RangeTypeId.NonDefault:
                        rangeFilter = new NonDefaultRangeValuesFilter();
                        break;
                }

                if (rangeFilter != null)
                {
                    // The unsorted list selector and the range-type filter are combined into a new
                    // selector with the usual type/From/To sort, and only ids are loaded. They are
                    // then wrapped as handles of the text/image range type.
                    IList keyList = DAHelper.LoadIds(RangeManagerDataAccess, new MemberSelector(new IMemberSelectorFilter[] { GetListEntriesFilter(null), rangeFilter }, "RangeValue.RangeType ASC, RangeValue.From ASC, RangeValue.To ASC"));
                    if (keyList != null)
                    {
                        typedListEntries[rangeType.ToString()] = new HmiObjectHandleList(TypeResolver.TextImageRange, keyList);
                    }
                }
            }

            // Returns null when the load was skipped or returned no list; the `as` cast also
            // yields null for a slot that holds something other than an IList.
            return typedListEntries[rangeType.ToString()] as IList;
        }

        /// <summary>
        /// A list of <see cref="IHmiTextImageRange"/> - unsorted
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        public IList UnSortedListEntries
        {
            get 
            {
                // The ArrayList constructor copies the elements, so callers can reorder or change
                // the result without touching the cached handle list. The copy still starts in the
                // sorted load order of ListEntries.
                return new ArrayList(this.ListEntries);
            }
        }

        /// <summary>
        /// The <see cref="IHmiObject"/> which is used for display depending on the current project settings
        /// </summary>
        [Browsable(false)]
        public IHmiObject DisplayedObject
        {
            get
            {
                if (RangeManagerDataAccess != null)
                {
                    // A reload happens when nothing is cached or when the cached range's entry is
                    // marked Deleted. A cached range whose Entry is null is kept as it is.
                    if (displayedObjectsRange == null || (displayedObjectsRange.Entry != null && ((HmiObject)displayedObjectsRange.Entry).Deleted))
                    {
                        IList resultList;
                        // Fetches only the first range (start 0, count 1) in type/From/To order,
                        // which is the entry shown for the list.
                        resultList = RangeManagerDataAccess.LoadObjects(0, 1, 
                            GetListEntriesFilter("RangeValue.RangeType ASC, RangeValue.From ASC, RangeValue.To ASC"),
                            false, false, true);
                        if (resultList != null && resultList.Count > 0)
                        {
                            IHmiObject resultObject = resultList[0] as IHmiObject;
                            if (resultObject != null)
                            {
                                displayedObjectsRange = resultObject.BaseHmiObject as HmiTextImageRange;
                            }
                        }
                    }
                }

                // Yields the entry object of the cached range, not the range itself, and null when
                // no range could be loaded or no manager exists.
                return (displayedObjectsRange == null? null : displayedObjectsRange.Entry);
            }
        }

        /// <summary>
        /// Adds a member to the <see cref="IHmiTextImageList.ListEntries">entries</see> list of the object.
        /// </summary>
        /// <param name="hmiTextImageRange"></param>
        internal void AddToListEntries(HmiTextImageRange hmiTextImageRange)
        {
            // When updateList is false, as during Clear, the caches are left alone. The TextList
            // change notification at the end is still raised in every case.
            if (updateList && (hmiTextImageRange != null))
            {
                // The selector test only runs when something can change: a cached list that lacks
                // this handle, or a cached count that must be dropped. By C# precedence this reads
                // as (list cached and handle missing) or count cached.
                if (listEntries != null && !listEntries.Contains(hmiTextImageRange.Handle) || entriesCount != null)
                {
                    // check wether the new handle fits the current list entries filter
                    MemberSelector selector = GetListEntriesFilter(null);
                    // A range that the list selector would not load is left out, so ranges from
                    // other lists or devices do not enter this list's caches.
                    if (selector != null && selector.MatchesFilter(hmiTextImageRange))
                    {
                        // add only new handles to avoid double entries
                        if (listEntries != null && !listEntries.Contains(hmiTextImageRange.Handle))
                        {
                            listEntries.Add(hmiTextImageRange.Handle);
                        }

                        if (entriesCount != null)
                        {
                            // The count is cleared instead of incremented, so EntriesCount asks
                            // the manager again, or uses the handle list when one is cached.
                            entriesCount = null;
                        }
                    }
                }

                // The displayed range follows the smallest range value: when the cached one
                // compares greater than the new range, the new range takes its place. With no
                // cached displayed range nothing is set here, and DisplayedObject loads one later.
                if (displayedObjectsRange != null && displayedObjectsRange.RangeValue is IComparable && ((IComparable)displayedObjectsRange.RangeValue).CompareTo(hmiTextImageRange.RangeValue) > 0)
                {
                    displayedObjectsRange = hmiTextImageRange;
                }

                // The same rule applies the other way round for largestRange: a new range that
                // compares greater replaces it. A null cache stays null until GetLargestRange
                // queries it.
                if (largestRange != null && largestRange.RangeValue is IComparable && ((IComparable)largestRange.RangeValue).CompareTo(hmiTextImageRange.RangeValue) < 0)
                {
                    largestRange = hmiTextImageRange;
                }
            }
            OnObjectChanged("TextList", this);
        }

        /// <summary>
        /// Removes a member from the <see cref="IHmiTextImageList.ListEntries">entries</see> list of the object.
        /// </summary>
        /// <param name="hmiTextImageRange"></param>
        internal void RemoveFromListEntries(HmiTextImageRange hmiTextImageRange)
        {
            if (updateList && (hmiTextImageRange != null))
            {
                // The handle is removed only if it is present, and the cached count is dropped
                // whenever one exists.
                if ((listEntries != null && listEntries.Contains(hmiTextImageRange.Handle)) || entriesCount != null)
                {
                    if (listEntries != null && listEntries.Contains(hmiTextImageRange.Handle))
                    {
                        ((IList)listEntries).Remove(hmiTextImageRange.Handle);
                    }

                    if (entriesCount != null)
                    {
                        entriesCount = null;
                    }
                }

                // When the removed range is the cached displayed or largest range, that cache is
                // cleared instead of searching for a successor. The next DisplayedObject or
                // GetLargestRange call then reloads it from the manager.
                if (displayedObjectsRange != null && displayedObjectsRange.Id == hmiTextImageRange.Id)
                {
                    displayedObjectsRange = null;
                }

                if (largestRange != null && largestRange.Id == hmiTextImageRange.Id)
                {
                    largestRange = null;
                }
            }
            OnObjectChanged("TextList", this);
        }

        /// <summary>
        /// Updates members on the <see cref="IHmiTextImageList.ListEntries">entries</see> list of the object.
        /// </summary>
        /// <param name="hmiTextImageRange"></param>
        internal void UpdateListEntries(HmiTextImageRange hmiTextImageRange)
        {
            // Called for a range whose values changed. The range is tested against the list
            // selector again, then added to or removed from the cached handles, so a range that no
            // longer matches leaves the list. Unlike Add and Remove, this method raises no
            // TextList notification.
            if (updateList && (hmiTextImageRange != null))
            {
                if (listEntries != null)
                {
                    MemberSelector selector = GetListEntriesFilter(null);
                    if (selector != null)
                    {
                        if (selector.MatchesFilter(hmiTextImageRange))
                        {
                            // add only new handles to avoid double entries
                            if (!listEntries.Contains(hmiTextImageRange.Handle))
                            {
                                listEntries.Add(hmiTextImageRange.Handle);
                            }
                        }
                        else if (listEntries.Contains(hmiTextImageRange.Handle))
                        {
                            //Note: At this point one might create a new HmiObjectHandle for the listEntries which is obviously a valid handle,
                            //but is also tracked by the garbage collection as can be seen from the memory profiler.
                            ((IList)listEntries).Remove(hmiTextImageRange.Handle);
                        }
                    }
                }

                // The count is dropped on every update, whether or not the handle list was cached
                // or changed.
                if (entriesCount != null)
                {
                    entriesCount = null;
                }

                if (displayedObjectsRange != null)
                {
                    // If the changed range is the cached displayed range it may no longer be the
                    // first one, so the cache is cleared. Any other range replaces the cache only
                    // if it now compares smaller.
                    if (displayedObjectsRange.Id == hmiTextImageRange.Id)
                    {
                        displayedObjectsRange = null;
                    }
                    else if (displayedObjectsRange.RangeValue is IComparable && ((IComparable)displayedObjectsRange.RangeValue).CompareTo(hmiTextImageRange.RangeValue) > 0)
                    {
                        displayedObjectsRange = hmiTextImageRange;
                    }
                }

                if (largestRange != null)
                {
                    // The changed range clears largestRange when it is that range, because its
                    // value may have shrunk. Any other range replaces largestRange only if it now
                    // compares greater.
                    if (largestRange.Id == hmiTextImageRange.Id)
                    {
                        largestRange = null;
                    }
                    else if (largestRange.RangeValue is IComparable && ((IComparable)largestRange.RangeValue).CompareTo(hmiTextImageRange.RangeValue) < 0)
                    {
                        largestRange = hmiTextImageRange;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a member to the <see cref="IHmiTextImageList.GetTypedListEntries">filtered entries</see> list of the object.
        /// </summary>
        /// <param name="handleRange"></param>
        /// <param name="rangeType"></param>
        internal void AddToTypedListEntries(HmiObjectHandle handleRange, RangeTypeId rangeType)
        {
            // filtered list is already initialised
            if (typedListEntries != null && typedListEntries.Contains(rangeType.ToString()))
            {
                // Only a range type whose list GetTypedListEntries has already loaded is patched;
                // a type that is not loaded will load fresh later. The Contains check keeps
                // duplicates out.
                IHmiObjectHandleList typedList = typedListEntries[rangeType.ToString()] as IHmiObjectHandleList;
                if (typedList != null && !typedList.Contains(handleRange))
                {
                    typedList.Add(handleRange);
                }
            }
        }

        /// <summary>
        /// Removes a member from the <see cref="IHmiTextImageList.GetTypedListEntries">filtered entries</see> list of the object.
        /// </summary>
        /// <param name="handleRange"></param>
        /// <param name="rangeType"></param>
        internal void RemoveFromTypedListEntries(HmiObjectHandle handleRange, RangeTypeId rangeType)
        {
            // filtered list is already initialised
            if (typedListEntries != null && typedListEntries.Contains(rangeType.ToString()))
            {
                // As with adding, a typed list that is not loaded is skipped, and a handle that is
                // absent is ignored.
                IHmiObjectHandleList typedList = typedListEntries[rangeType.ToString()] as IHmiObjectHandleList;
                if (typedList != null && typedList.Contains(handleRange))
                {
                    ((IList)typedList).Remove(handleRange);
                }
            }
        }

        /// <summary>
        /// Updates members on the <see cref="IHmiTextImageList.GetTypedListEntries">filtered entries</see> list of the object.
        /// </summary>
        /// <param name="handleRange"></param>
        /// <param name="oldRangeType"></param>
        /// <param name="newRangeType"></param>
        internal void UpdateTypedListEntries(HmiObjectHandle handleRange, RangeTypeId oldRangeType, RangeTypeId newRangeType)
        {
            // filtered lists are already initialised
            if (typedListEntries != null)
            {
                // old typelist
                if (typedListEntries.Contains(oldRangeType.ToString()))
                {
                    // Moves the handle from the old type's list to the new type's list. Each side
                    // is changed only if that list is loaded. When the old and new types are
                    // equal, the handle is removed and then appended again at the end.
                    IHmiObjectHandleList typedList = typedListEntries[oldRangeType.ToString()] as IHmiObjectHandleList;
                    if (typedList != null && typedList.Contains(handleRange))
                    {
                        ((IList)typedList).Remove(handleRange);
                    }
                }

                // new typelist
                if (typedListEntries.Contains(newRangeType.ToString()))
                {
                    IHmiObjectHandleList typedList = typedListEntries[newRangeType.ToString()] as IHmiObjectHandleList;
                    if (typedList != null && !typedList.Contains(handleRange))
                    {
                        typedList.Add(handleRange);
                    }
                }
            }
        }

        /// <summary>
        /// How many members the text/image list includes
        /// </summary>
        [Browsable(false)]
        [NotScan]
        [NoCompare]
        public int EntriesCount
        {
            get
            {
                int retVal = 0;

                // The device-type check runs only when a count is cached; a device change clears
                // both the count and the handle list.
                if (entriesCount != null)
                {
                    ResetCachedParametersIfDeviceTypeChanged();
                }

                // A cached handle list takes priority over the stored count, so the result matches
                // ListEntries whenever it is loaded.
                if (listEntries != null)
                {
                    retVal = ((ICollection)listEntries).Count;
                }
                else
                {
                    if (entriesCount == null && RangeManagerDataAccess != null)
                    {
                        // The count is fetched once and kept until an Add/Remove/Update callback
                        // or a device-type change clears it. Without a manager the count stays
                        // null and the result is 0.
                        entriesCount = RangeManagerDataAccess.GetObjectCount(GetListEntriesFilter(null));
                    }

                    retVal = (entriesCount != null) ? entriesCount.Value : 0;
                }

                return retVal;
            }
            set
            {
            }
        }

        /// <summary>
        /// get overlapping ranges
        /// </summary>
        /// <value></value>
        [NotScan]
        public Dictionary<Guid, HmiTextImageRange> OverlappingRanges
        {
            get
            {
                // The table is built once and reused. OneRangeDeleted replaces it, OneRangeAdded
                // extends it, and ResetOverlappingRanges or a device-type change drops it.
                if (overlappingRanges != null)
                {
                    ResetCachedParametersIfDeviceTypeChanged();
                }

                if (overlappingRanges == null)
                {
                    // The empty dictionary is stored before loading, so a list with no ranges, no
                    // selector or no manager caches an empty table instead of querying again on
                    // each read.
                    overlappingRanges = new Dictionary<Guid, HmiTextImageRange>();

                    // BuildOverlappingRangeTable depends on this sort: ranges arrive grouped by
                    // type and, within a type, ordered by ascending From and then To, so only
                    // neighbouring ranges have to be compared.
                    MemberSelector selector = GetListEntriesFilter(
                        "RangeValue.RangeType ASC, RangeValue.From ASC, RangeValue.To ASC");
                    if (selector != null && RangeManagerDataAccess != null)
                    {
                        int countEntries = RangeManagerDataAccess.GetObjectCount(selector);
                        if (countEntries > 0)
                        {
                            HmiTextImageRange range = null;
                            HmiTextImageRange firstRange = null;
                            // maxEnd starts at int.MinValue so that a NonDefault first range sets
                            // it. During the walk it holds the largest To seen so far, which
                            // catches a long range that covers several later ones.
                            int maxEnd = int.MinValue;
                            if (countEntries > MAX_LOAD_OBJECTS_LIMIT)
                            {
                                // Large selections are walked one object at a time through the
                                // enumerator; both branches feed each object to the same scan with
                                // the same ref state.
                                HmiObjectQueryEnumerator hmiObjectQueryEnumerator = new HmiObjectQueryEnumerator(RangeManager, selector);
                                if (hmiObjectQueryEnumerator != null)
                                {
                                    while (hmiObjectQueryEnumerator.MoveNext())
                                    {
                                        BuildOverlappingRangeTable(hmiObjectQueryEnumerator.Current as IHmiObject, ref range, ref firstRange, ref maxEnd);
                                    }
                                }
                            }
                            else
                            {
                                // Smaller selections come from a single LoadObjects call. This
                                // local listEntries hides the field of the same name and does not
                                // touch the cached handle list.
                                IList listEntries = RangeManagerDataAccess.LoadObjects(0, 0, selector, true, false, true);
                                if (listEntries != null && listEntries.Count > 0)
                                {
                                    foreach (object objectRange in listEntries)
                                    {
                                        BuildOverlappingRangeTable(objectRange as IHmiObject, ref range, ref firstRange, ref maxEnd);
                                    }
                                }
                            }
                        }
                    }
                }

                return overlappingRanges;
            }
        }

        /// <summary>
        /// build overlapping range table
        /// </summary>
        /// <param name="iHmiObject"></param>
        /// <param name="range1"></param>
        /// <param name="range2"></param>
        /// <param name="maxEnd"></param>
        private void BuildOverlappingRangeTable(IHmiObject iHmiObject, ref HmiTextImageRange range1, ref HmiTextImageRange range2, ref int maxEnd)
        {
            // Compares each range with the previous range in the sorted walk; range1 holds the
            // previous range and range2 the current one. Example for NonDefault ranges 0..10,
            // 3..5, 8..12: the pair 0..10 and 3..5 overlaps because 10 >= 3, and maxEnd stays 10.
            // For the pair 3..5 and 8..12, 5 < 8, but maxEnd 10 >= 8, so both ranges are entered
            // in the table.
            if (iHmiObject != null)
            {
                if (range1 == null)
                {
                    // An object that is not a range leaves range1 null, so the next object is
                    // treated as the first one.
                    range1 = iHmiObject.BaseHmiObject as HmiTextImageRange;

                    if (range1 != null && range1.RangeValue.RangeType == RangeTypeId.NonDefault)
                    {
                        // maxEnd is seeded only from a NonDefault first range; for other types it
                        // keeps its incoming value until a later range raises it.
                        maxEnd = range1.RangeValue.To;
                    }
                }
                else
                {
                    range2 = iHmiObject.BaseHmiObject as HmiTextImageRange;

                    // If the current object is not a range, the block is skipped and range1 stays
                    // the last real range, which is then compared with the next object.
                    if (range1 != null && range2 != null)
                    {
                        bool overlap = false;
                        
                        // Ranges of different types never overlap. Two neighbouring ranges of the
                        // same non-NonDefault type, such as two Default ranges, count as
                        // overlapping without comparing values.
                        if (range1.RangeValue.RangeType == range2.RangeValue.RangeType)
                        {
                            if (range1.RangeValue.RangeType == RangeTypeId.NonDefault)
                            {
                                if (range1.RangeValue.To >= range2.RangeValue.From || maxEnd >= range2.RangeValue.From)
                                {
                                    overlap = true;
                                }
                            }
                            else
                            {
                                overlap = true;
                            }
                        }

                        if (overlap)
                        {
                            // Indexer assignment is used so that a range already entered by the
                            // previous pair is overwritten and not added twice.
                            overlappingRanges[range1.Id] = range1;
                            overlappingRanges[range2.Id] = range2;
                        }

                        // maxEnd grows from every later range's To, whatever its type.
                        if (maxEnd < range2.RangeValue.To)
                        {
                            maxEnd = range2.RangeValue.To;
                        }

                        range1 = range2;
                    }
                }
            }
        }

        /// <summary>
        /// check whether the negative value is valid for current device settings, validated by operator version
        /// </summary>
        /// <returns></returns>
        public bool IsNegativeValueValid()
        {
            // The device-type check runs only when a result is cached; a device change sets it
            // back to null, so it is computed again below.
            if (negativeValueIsValid != null)
            {
                ResetCachedParametersIfDeviceTypeChanged();
            }

            if (negativeValueIsValid == null)
            {
                // The result defaults to true and stays true when there is no device or no device
                // type info, or when the device's internal name is ModuleDevice.
                negativeValueIsValid = true;

                IHmiDevice hmiDevice = Device as IHmiDevice;
                if (hmiDevice != null)
                {
                    IDeviceTypeInfo deviceTypeInfo = hmiDevice.GetDeviceTypeInfo();
                    if (deviceTypeInfo != null)
                    {
                        if (deviceTypeInfo.InternalName != "ModuleDevice")
                        {
                            // The delivery version must equal a listed version exactly. For
                            // example, 1.0 gives false, while 1.0-SP1, which is not in the list,
                            // keeps true.
                            foreach (string notSupportedVersion in notSupportedNegativeValuesDeviceVersions)
                            {
                                if (deviceTypeInfo.DeliveryVersion == notSupportedVersion)
                                {
                                    negativeValueIsValid = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return (negativeValueIsValid == null)? false : (bool)negativeValueIsValid;
        }

        /// <summary>
        /// get allowed range types for current device settings
        /// </summary>
        /// <returns>an array of allowed range types for specified project and protocol</returns>
        public RangeTypeId[] GetAllowedRangeTypes()
        {
            // The cache is tied to ListRange: oldListRange holds the boxed value from the last
            // computation, and on the first call or after a ListRange change the cached array is
            // discarded.
            if (oldListRange == null || (ListRange)oldListRange != ListRange)
            {
                oldListRange = ListRange;
                allowedRangeTypes = null;
            }

            // The device-type check is needed only when an array survived the ListRange test
            // above.
            if(allowedRangeTypes != null)
            {
                ResetCachedParametersIfDeviceTypeChanged();
            }
            
            if(allowedRangeTypes == null)
            {
                bool containsDefaultRange = true;

                // rangeType was set to reach one => no defalt values
                if (ListRange == ListRange.ReachOne)
                {
                    // ReachOne lists get no Default ranges, so the result is reduced to
                    // NonDefault.
                    containsDefaultRange = false;
                }

                // check for filter settings for current Device => no defalt values
                if (containsDefaultRange)
                {
                    string filterString = null;

                    IHmiDevice hmiDevice = Device as IHmiDevice;
                    if (hmiDevice != null && RangeManager != null)
                    {
                        // The range manager supplies the proxy type it uses for this device type,
                        // and that type is searched by reflection for an InstanceFilter property.
                        Type proxyType = RangeManager.GetDeviceProxyType(((IHmiObject)hmiDevice).GetDeviceType());
                        if(null != proxyType)
                        {
                            PropertyInfo propertyInfo = proxyType.GetProperty("InstanceFilter");
                            if(null != propertyInfo)
                            {
                                // GetValue is called with a null target, so only a static property
                                // can supply a value here. A non-string value gives null and is
                                // ignored.
                                filterString = propertyInfo.GetValue(null, null) as string;
                                // The comparison with no_filter ignores case. Only a non-null
                                // string other than no_filter removes Default from the result.
                                if(filterString != null && string.Compare(filterString, "no_filter", true) == 0)
                                {
                                    filterString = null;
                                }
                            }
                        }
                    }

                    if(filterString != null)
                    {
                        containsDefaultRange = false;
                    }
                }

                // set allowed range types
                if (containsDefaultRange == true)
                {
                    // The result is either NonDefault plus Default or NonDefault alone; Default2
                    // is not offered by this method. Example: a ReachOne list, or a device proxy
                    // with a real InstanceFilter, gets only NonDefault.
                    allowedRangeTypes = new RangeTypeId[] { RangeTypeId.NonDefault, RangeTypeId.Default };
                }
                else
                {
                    allowedRangeTypes = new RangeTypeId[] { RangeTypeId.NonDefault };
                }
            }

            return allowedRangeTypes;
        }

        /// <summary>
        /// derange one entry of the list
        /// </summary>
        /// <param name="handleRange"></param>
        internal void OneRangeDeleted(HmiObjectHandle handleRange)
        {
            Dictionary<Guid, HmiTextImageRange> dictionaryAfterChange = null;
            Dictionary<Guid, HmiTextImageRange> dictionaryReferenced = new Dictionary<Guid, HmiTextImageRange>();
            Dictionary<Guid, HmiTextImageRange> dictionaryUnReferenced = new Dictionary<Guid, HmiTextImageRange>();

            // Reading OverlappingRanges builds the table first if it is not cached. The copy
            // allows the deleted range to be removed without changing the table that is still
            // stored.
            dictionaryAfterChange = new Dictionary<Guid, HmiTextImageRange>(OverlappingRanges);

            // current deleted member
            if (dictionaryAfterChange != null && dictionaryAfterChange.ContainsKey(handleRange.Id))
            {
                dictionaryAfterChange.Remove(handleRange.Id);
            }

            // Only ranges that were in the overlap table before are checked again; ranges that
            // never overlapped are not touched and get no notification.
            if (dictionaryAfterChange != null && dictionaryAfterChange.Count > 0)
            {
                SortedDictionary<string, HmiTextImageRange> sortedDictionary = new SortedDictionary<string, HmiTextImageRange>();

                foreach (KeyValuePair<Guid, HmiTextImageRange> keyValuePair in dictionaryAfterChange)
                {
                    // Remaining ranges are ordered by a string key made from their range text,
                    // with the Id appended so that ranges with equal text still get distinct keys.
                    // The walk therefore follows string order of the text, not numeric From order.
                    string key = keyValuePair.Value.RangeValue.Text + " Id: " + keyValuePair.Value.Id.ToString();
                    if (!sortedDictionary.ContainsKey(key))
                    {
                        sortedDictionary.Add(key, keyValuePair.Value);
                    }
                }

                HmiTextImageRange range1 = null;
                HmiTextImageRange range2 = null;
                // Here maxEnd is seeded from the first range's To whatever its type, unlike the
                // int.MinValue start used when the table is built.
                int maxEnd = 0;
                foreach (KeyValuePair<string, HmiTextImageRange> keyValuePair in sortedDictionary)
                {
                    if (range1 == null)
                    {
                        range1 = keyValuePair.Value;
                        if (range1 != null)
                        {
                            maxEnd = range1.RangeValue.To;
                        }
                        // A single remaining range has no partner, so it no longer overlaps
                        // anything and is marked for notification.
                        if (sortedDictionary.Count == 1)
                        {
                            // single entry - unreferenced
                            dictionaryUnReferenced.Add(range1.Id, range1);
                        }
                    }
                    else
                    {
                        range2 = keyValuePair.Value;

                        if (range1 != null && range2 != null)
                        {
                            bool overlap = false;
                            
                            // The overlap rule is the same as in BuildOverlappingRangeTable: same
                            // type required, NonDefault ranges compared by To against From or by
                            // the running maxEnd, and other same-type pairs always overlapping.
                            if (range1.RangeValue.RangeType == range2.RangeValue.RangeType)
                            {
                                if (range1.RangeValue.RangeType == RangeTypeId.NonDefault)
                                {
                                    if (range1.RangeValue.To >= range2.RangeValue.From || maxEnd >= range2.RangeValue.From)
                                    {
                                        overlap = true;
                                    }
                                }
                                else
                                {
                                    overlap = true;
                                }
                            }

                            if (overlap)
                            {
                                dictionaryReferenced[range1.Id] = range1;
                                dictionaryReferenced[range2.Id] = range2;
                                
                                // previously saved as unreferenced - remove
                                if (dictionaryUnReferenced.ContainsKey(range1.Id))
                                {
                                    // A range marked unreferenced by an earlier pair that now
                                    // overlaps as range1 is taken back out, so it is not notified.
                                    dictionaryUnReferenced.Remove(range1.Id);
                                }
                            }
                            else
                            {
                                // current not saved yet
                                if (!dictionaryReferenced.ContainsKey(range1.Id) && !dictionaryUnReferenced.ContainsKey(range1.Id))
                                {
                                    dictionaryUnReferenced.Add(range1.Id, range1);
                                }

                                if (!dictionaryUnReferenced.ContainsKey(range2.Id))
                                {
                                    dictionaryUnReferenced.Add(range2.Id, range2);
                                }
                            }

                            // set max end value
                            if (maxEnd < range2.RangeValue.To)
                            {
                                maxEnd = range2.RangeValue.To;
                            }

                            range1 = range2;
                        }
                    }
                }
            }

            // The referenced set becomes the new table. The deleted range is in neither set, so it
            // is dropped from the table and gets no notification from this method.
            overlappingRanges = dictionaryReferenced;

            foreach(HmiTextImageRange range in dictionaryUnReferenced.Values)
            {
                // Every range that left the overlap table gets OnStatusChanged, so it can refresh
                // whatever status it shows.
                range.OnStatusChanged();
            }
        }

        /// <summary>
        /// range changed
        /// </summary>
        /// <param name="changedHmiTextImageRange"></param>
        /// <param name="newValue"></param>
        public void OneRangeChanged(HmiTextImageRange changedHmiTextImageRange, IRange newValue)
        {
            //recalculate overlapping quality - deleted
            OneRangeDeleted(changedHmiTextImageRange.Handle);

            //recalculate overlapping quality - added
            OneRangeAdded(changedHmiTextImageRange, newValue);

            //OnObjectChanged of the current HmiTextImageRange was triggered in the setter
            OnObjectChanged("TextList", this);
        }

        /// <summary>
        /// add one entry to the list
        /// </summary>
        /// <param name="addedHmiTextImageRange"></param>
        /// <param name="newValue"></param>
        public void OneRangeAdded(HmiTextImageRange addedHmiTextImageRange, IRange newValue)
        {
            Dictionary<Guid, HmiTextImageRange> dicBefore = null;
            Dictionary<Guid, HmiTextImageRange> dicAfter = null;

            // Reading OverlappingRanges here also builds the table if needed, so overlappingRanges
            // is not null when it is indexed below.
            if (OverlappingRanges != null)
            {
                dicBefore = new Dictionary<Guid, HmiTextImageRange>(OverlappingRanges);
            }

            MemberSelector overlapSelector = GetListEntriesFilter(null);
            if(overlapSelector != null)
            {
                // The list selector is narrowed to ranges that OverlappingRangesFilter matches for
                // the added handle and newValue, so the overlap test runs in the manager's query
                // instead of in a scan.
                overlapSelector.AddFilter(new OverlappingRangesFilter(addedHmiTextImageRange.Handle, newValue));

                if (RangeManagerDataAccess != null)
                {
                    IList overlappingList = RangeManagerDataAccess.LoadObjects(0, 0, overlapSelector, true, false, true);
                    if (overlappingList != null && overlappingList.Count > 0)
                    {
                        // The added range is entered only when at least one overlapping range is
                        // found; it has no entry of its own otherwise.
                        overlappingRanges[addedHmiTextImageRange.Handle.Id] = addedHmiTextImageRange;

                        foreach (object hmiObject in overlappingList)
                        {
                            IHmiObject hmiObj = hmiObject as IHmiObject;
                            if (hmiObj != null)
                            {
                                HmiTextImageRange range = hmiObj.BaseHmiObject as HmiTextImageRange;
                                if (range != null && !overlappingRanges.ContainsKey(range.Id))
                                {
                                    overlappingRanges.Add(range.Id, range);
                                }
                            }
                        }
                    }
                }
            }

            if (OverlappingRanges != null)
            {
                dicAfter = new Dictionary<Guid, HmiTextImageRange>(OverlappingRanges);
            }

            if (dicBefore != null && dicBefore.Count > 0)
            {
                foreach (KeyValuePair<Guid, HmiTextImageRange> kv in dicBefore)
                {
                    // Ranges present in only one of the two snapshots get OnStatusChanged. Entries
                    // whose key equals this list's own Id are skipped.
                    if (Id != kv.Key && !dicAfter.ContainsKey(kv.Key))
                    {
                        HmiTextImageRange textImageRange = kv.Value;
                        if (textImageRange != null)
                        {
                            textImageRange.OnStatusChanged();
                        }
                    }
                }
            }

            if (dicAfter != null && dicAfter.Count > 0)
            {
                foreach (KeyValuePair<Guid, HmiTextImageRange> kv in dicAfter)
                {
                    // Since this method only adds entries, the newly overlapping ranges, including
                    // the added range itself, are the ones notified here.
                    if (Id != kv.Key && !dicBefore.ContainsKey(kv.Key))
                    {
                        HmiTextImageRange textImageRange = kv.Value;
                        if (textImageRange != null)
                        {
                            textImageRange.OnStatusChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// event entry changed
        /// </summary>
        public void OnEntryChanged()
        {
            // Raises the same TextList change notification that the Add, Remove and
            // OneRangeChanged paths raise.
            OnObjectChanged("TextList", this);
        }

        /// <summary>
        /// reset overlapping ranges
        /// </summary>
        internal void ResetOverlappingRanges()
        {
            // Only the overlap table is dropped; the next OverlappingRanges read rebuilds it from
            // the manager.
            overlappingRanges = null;
        }

        /// <summary>
        /// get largest range
        /// </summary>
        /// <param name="excludeId"></param>
        /// <returns>largest range</returns>
        internal IHmiTextImageRange GetLargestRange(Guid excludeId)
        {
            // Cached. The query sorts by range type descending, then To descending, then From
            // ascending, and takes the first hit, so the cached value comes from the type that
            // sorts last and has the greatest To.
            if (largestRange == null)
            {
                MemberSelector selector = GetListEntriesFilter(
                    "RangeValue.RangeType DESC, RangeValue.To DESC, RangeValue.From ASC");
                if (selector != null)
                {
                    // Guid.Empty means nothing is excluded. excludeId only affects a fresh load;
                    // once largestRange is cached it is returned as it is.
                    if(excludeId != Guid.Empty)
                    {
                        selector.AddFilter(new NotFilter(new IdFilter(excludeId)));
                    }

                    if (RangeManagerDataAccess != null)
                    {
                        IList resultList = RangeManagerDataAccess.LoadObjects(0, 1, selector, false, false, true);
                        if (resultList != null && resultList.Count > 0)
                        {
                            IHmiObject resultObject = resultList[0] as IHmiObject;
                            if (resultObject != null)
                            {
                                largestRange = resultObject.BaseHmiObject as HmiTextImageRange;
                            }
                        }
                    }
                }
            }

            return largestRange;
        }

        /// <summary>
        /// add range
        /// </summary>
        /// <param name="rangeType">range type</param>
        /// <param name="from">from value</param>
        /// <param name="to">to value</param>
        /// <param name="entryHandle">entry handle</param>
        /// <returns>range</returns>
        public IHmiTextImageRange AddRange(RangeTypeId rangeType, int from, int to, HmiObjectHandle entryHandle)
        {
            HmiTextImageRange range = null;
            // The range object is created by the range manager with this list's Handle passed in.
            IHmiObject textImageRange = RangeManager.CreateHmiObject(Handle);
            if (textImageRange != null)
            {
                range = textImageRange.BaseHmiObject as HmiTextImageRange;
                if (range != null)
                {
                    // For a message list with a text entry, a new text object is created and the
                    // source text table is copied into it, so the range gets its own text and does
                    // not share the caller's text.
                    if (listType == ListType.Message && entryHandle.HmiType == TypeResolver.TextObject)
                    {
                        range.EntryHandle = range.CreateTextObject();
                        IBaseText sourceText = entryHandle.GetHmiObject(TextManager) as IBaseText;
                        IBaseText targetText = range.EntryHandle.GetHmiObject(TextManager) as IBaseText;
                        if (sourceText != null && targetText != null)
                        {
                            targetText.CopyTextTable(sourceText);
                        }
                    }
                    else if (listType == ListType.Image && entryHandle.HmiType == TypeResolver.TextImage)
                    {
                        // For an image list with an image entry, the range refers to the given
                        // handle directly; no copy is made.
                        range.EntryHandle = entryHandle;
                    }

                    if (range.RangeValue != null)
                    {
                        // The range is set after the entry, using the caller's type and From/To
                        // values unchanged.
                        range.RangeValue.SetRange(rangeType, from, to);
                    }

                    // Any other mix of list type and entry type leaves EntryHandle empty at this
                    // point. A fresh text object is created so that the returned range has an
                    // entry.
                    if (range.EntryHandle == HmiObjectHandle.Empty)
                    {
                        range.EntryHandle = range.CreateTextObject();
                    }
                }
            }

            return range;
        }

        /// <summary>
        /// add text range
        /// </summary>
        /// <param name="rangeType">range type</param>
        /// <param name="from">from value</param>
        /// <param name="to">to value</param>
        /// <param name="text">text</param>
        /// <returns>range</returns>
        public IHmiTextImageRange AddTextRange(RangeTypeId rangeType, int from, int to, string text)
        {
            HmiTextImageRange range = null;

            // Only message lists accept text ranges; for any other list type no range is created
            // and null is returned.
            if (listType == ListType.Message)
            {
                IHmiObject textImageRange = RangeManager.CreateHmiObject(Handle);
                if (textImageRange != null)
                {
                    range = textImageRange.BaseHmiObject as HmiTextImageRange;
                    if (range != null)
                    {
                        // A new range may already carry an entry handle; a text object is created
                        // only when it does not.
                        if (range.EntryHandle == HmiObjectHandle.Empty)
                        {
                            range.EntryHandle = range.CreateTextObject();
                        }

                        IBaseText textObject = range.EntryHandle.GetHmiObject(TextManager) as IBaseText;
                        if (textObject != null)
                        {
                            // The text goes into the entry's text object only if the entry
                            // resolves to IBaseText through the text manager.
                            textObject.Text = text;
                        }

                        range.RangeValue.SetRange(rangeType, from, to);
                    }
                }
            }

            return range;
        }

        /// <summary>
        /// add image range
        /// </summary>
        /// <param name="rangeType">range type</param>
        /// <param name="from">from value</param>
        /// <param name="to">to value</param>
        /// <param name="imageHandle">image key</param>
        /// <returns>range</returns>
        public IHmiTextImageRange AddImageRange(RangeTypeId rangeType, int from, int to, HmiObjectHandle imageHandle)
        {
            HmiTextImageRange range = null;

            // Only image lists accept image ranges, and only when the handle's type is the image
            // type; otherwise null is returned.
            if (listType == ListType.Image && imageHandle.HmiType == TypeResolver.TextImage)
            {
                IHmiObject textImageRange = RangeManager.CreateHmiObject(Handle);
                if (textImageRange != null)
                {
                    range = textImageRange.BaseHmiObject as HmiTextImageRange;
                    if (range != null)
                    {
                        range.EntryHandle = imageHandle;
                        range.RangeValue.SetRange(rangeType, from, to);
                    }
                }
            }

            return range;
        }

        /// <summary>
        /// Removes all ranges
        /// </summary>
        public void Clear()
        {
            // updateList is switched off so that RemoveFromListEntries and the other callbacks,
            // which check it, leave listEntries alone while it is being enumerated here.
            updateList = false;
            try
            {
                if (listEntries != null)
                {
                    // Only ranges in the cached handle list are deleted; when ListEntries has not
                    // been loaded, nothing is deleted.
                    foreach (HmiObjectHandle hmiObjectHandle in listEntries)
                    {
                        IHmiObject hmiObject = hmiObjectHandle.GetHmiBaseObject(Context);
                        if (hmiObject != null)
                        {
                            hmiObject.Delete();
                        }
                    }
                }
            }
            finally
            {
                // The finally block empties the cached handles and turns updateList back on even
                // if a Delete throws.
                if (listEntries != null)
                {
                    ((IList)listEntries).Clear();
                }
                updateList = true;
            }
        }

        /// <summary>
        /// Writes this HmiTextImageList to the specified stream writer.
        /// <seealso cref="IHmiTextImageList.WriteXml"/>
        /// </summary>
        /// <param name="xmlTextWriter">The XmlTextWriter into which this 
        /// HmiTextImageList will be written.</param>
        /// <param name="imagePath">The path of the directory images of
		///     type HmiImage are stored into
		/// </param>
		public void WriteXml(XmlTextWriter xmlTextWriter, string imagePath)
        {
            // <ImageList|TextList Name=...
            //    ListRange=...
            // >
            xmlTextWriter.WriteStartElement(this.GetType().Name, null);

            // Name
            xmlTextWriter.WriteAttributeString("Name", this.Name);

            // ListRange
            TypeConverter converter = TypeDescriptor.GetProperties(this.GetType())["ListRange"].Converter;
            // The element name is the runtime type name, so a subclass writes its own element
            // name.
            string listRangeString;
            // The converter is the ListRange property's TypeConverter from TypeDescriptor, which
            // the property's attribute sets to UIEnumTypeConverter; plain ToString is used only
            // when no converter is returned.
            if (converter != null)
            {
                // Convert with TypeConverter
                listRangeString = converter.ConvertToString(this.ListRange);
            }
            else
            {
                // Convert invariant
                listRangeString = this.ListRange.ToString();
            }
            xmlTextWriter.WriteAttributeString("ListRange", listRangeString);

            //Comment
            xmlTextWriter.WriteAttributeString("Comment", Comment);

            // <ImageEntry.../TextEntry...>
            foreach (HmiObjectHandle entryHandle in ListEntries)
            {
                // Entries are written in ListEntries order, each range writing its own child
                // element inside the list element, and they are resolved through RangeManager.
                IHmiObject hmiObject = entryHandle.GetHmiObject(RangeManager);
                if (hmiObject != null)
                {
                    IHmiTextImageRange textImageRange = hmiObject.BaseHmiObject as IHmiTextImageRange;
                    if (textImageRange != null)
                    {
                        textImageRange.WriteXml(xmlTextWriter, imagePath);
                    }
                }
            }

            // closing identifier
            xmlTextWriter.WriteEndElement();
        }

		/// <summary>
		/// return maximum size of list entries 
		/// </summary>
		/// <param name="graphics">graphics</param>
		/// <returns>maximum size</returns>
		public System.Drawing.Size MaxSize(Graphics graphics)
			{
			// Width and height maxima are kept separately: entries of 40x10 and 20x30 give 40x30,
			// which no single entry has. An empty list gives 0x0.
			IList listEntries = this.ListEntries;
			
			int maxWidth = 0;
			int maxHeight = 0;

			foreach (HmiObjectHandle listEntryHandle in listEntries)
				{
				// Empty handles, unresolved objects and objects that are not ranges are skipped
				// and add nothing to the maxima.
				if (listEntryHandle != HmiObjectHandle.Empty) 
                    {
					IHmiObject hmiObject = listEntryHandle.GetHmiObject(this.Context);
					if (hmiObject != null)
						{
						HmiTextImageRange textImageRange = hmiObject.BaseHmiObject as HmiTextImageRange;
						if (textImageRange != null)
							{
							Size size = textImageRange.MaxSize(graphics);
							if (size.Width > maxWidth)
								{
								maxWidth = size.Width;
								}
							if (size.Height > maxHeight)
								{
								maxHeight = size.Height;
								}
							}
						}
					}
				}

			return new Size(maxWidth, maxHeight);
			}

		/// <summary>
		/// return current size of list entries 
		/// </summary>
		/// <param name="graphics">graphics</param>
		/// <returns>current size</returns>
		public System.Drawing.Size CurrentSize(Graphics graphics)
			{
			// Same scan as MaxSize, but each range reports its current size instead of its maximum
			// size.
			IList listEntries = this.ListEntries;
			
			int maxWidth = 0;
			int maxHeight = 0;

			foreach (HmiObjectHandle listEntryHandle in listEntries)
				{
				if (listEntryHandle != HmiObjectHandle.Empty) 
                    {
					IHmiObject hmiObject = listEntryHandle.GetHmiObject(this.Context);
					if (hmiObject != null)
						{
						HmiTextImageRange textImageRange = hmiObject.BaseHmiObject as HmiTextImageRange;
						if (textImageRange != null)
							{
							Size size = textImageRange.CurrentSize(graphics);
							if (size.Width > maxWidth)
								{
								maxWidth = size.Width;
								}
							if (size.Height > maxHeight)
								{
								maxHeight = size.Height;
								}
							}
						}
					}
				}

			return new Size(maxWidth, maxHeight);
			}

		/// <summary>
		/// return size of text for given language
		/// </summary>
		/// <param name="languageName">language</param>
		/// <param name="graphics">graphics</param>
		/// <returns>size</returns>
		public Size GetSize(string languageName, Graphics graphics)
			{
			// Same scan again, with each range measured for the given language, so the result is
			// the largest width and height across entries in that language.
			IList listEntries = this.ListEntries;

			int maxWidth = 0;
			int maxHeight = 0;

			foreach (HmiObjectHandle listEntryHandle in listEntries)
				{
				if (listEntryHandle != HmiObjectHandle.Empty) 
                    {
					IHmiObject hmiObject = listEntryHandle.GetHmiObject(this.Context);
					if (hmiObject != null)
						{
						HmiTextImageRange textImageRange = hmiObject.BaseHmiObject as HmiTextImageRange;
						if (textImageRange != null)
							{
							Size size = textImageRange.GetSize(languageName, graphics);
							if (size.Width > maxWidth)
								{
								maxWidth = size.Width;
								}
							if (size.Height > maxHeight)
								{
								maxHeight = size.Height;
								}
							}
						}
					}
				}

			return new Size(maxWidth, maxHeight);
			}

        /// <summary>
        /// Gets the info text.
        /// </summary>
        /// <returns>The info text.</returns>
        public override string GetInfoText()
        {
            ResourceManager resources = new ResourceManager(typeof(HmiTextImageList));
            string listEntries = "{0} entries.";
            if (resources != null)
            {
                // Any count other than 1, including 0, uses the plural Entries resource; both
                // resources are format strings that take the count as argument 0.
                if (this.EntriesCount != 1)
                {
                    listEntries = resources.GetString("Entries");
                }
                else
                {
                    listEntries = resources.GetString("Entry");
                }
            }

            TypeConverter converter = TypeDescriptor.GetConverter(typeof(ListRange));
            ResourceManager listRangeResources = new ResourceManager(typeof(ListRange));
            // ListRange is converted to its name, and that name is used as the key into the
            // ListRange enum's own resources to get the localized text.
            string listRange = converter.ConvertToString(ListRange);
            if (listRangeResources != null)
            {
                listRange = listRangeResources.GetString(listRange);
            }

            // The range text and the formatted count are joined with no separator. EntriesCount is
            // read again here and may query the manager when nothing is cached.
            return listRange + string.Format(listEntries, EntriesCount);
        }


        #endregion

        /// <summary>
        /// <see cref="IHmiObject" />.<see cref="IHmiObject.Properties" />
        /// </summary>
        [NotScan]
        public override IHmiPersistObject Properties
        {
            get
            {
                IHmiPersistObject properties = base.Properties;

                properties["ListType"] = this.listType;
                properties["ListRange"] = this.listRange;
                properties["Comment"] = this.comment;
                // EntriesCount is written to the bag, but the setter does not read it back; after
                // a load the count is derived again from the range manager.
                properties["EntriesCount"] = this.EntriesCount;

                return properties;
            }

            set
            {
                // The fields are assigned directly, with no PrepareModification or
                // OnObjectChanged, so loading persisted properties raises no change notification
                // for them.
                base.Properties = value;

                listType = (ListType)value["ListType"];
                listRange = (ListRange)value["ListRange"];
                comment = (string)value["Comment"];

                IHmiPersistObject properties = value;
                // FreeAdditionalProperties is called on the bag only after the base class and the
                // three fields have read from it.
                properties.FreeAdditionalProperties();
            }
        }

		/// <summary>
		/// Creates the receiving HmiObject.
		/// </summary>
		protected override void DoCreate()
			{
			// A prototype starts with a count of 0, so EntriesCount returns 0 without a query. Any
			// other object keeps null, so its first read asks the range manager.
			if (this.Prototype == true)
				{
				// Prototypes should contain all Members by default
				this.entriesCount = 0;
				}
			else
				{
				// All others should be read from the DB by default
				this.entriesCount = null;
				}
			}

        #region Edit (Copy/Cut/Paste, Undo/Redo)
        /// <summary>
        /// Copies the properties from a HmiObject.
        /// <see cref="Siemens.Welrator.Hmi.Utah.Common.Base.HmiObject.DoCopyProperties"/>
        /// </summary>
        /// <param name="source">The source HmiObject that holds the Properties to be copied.</param>
        /// <param name="initData">Initialization data.
        /// If there are no copy info we will copy only initialization data.
        /// In normal use case initData is null</param>
        protected override void DoCopyProperties(IHmiObject source, IDictionary initData)
			{
			// Copies through the property setters, so PrepareModification and OnObjectChanged run
			// for each value that differs. List type and entries are not copied by this method;
			// the base class handles the rest.
			HmiTextImageList srcHmiTextImageList = source as HmiTextImageList;
            if (srcHmiTextImageList != null)
            {
                this.ListRange = srcHmiTextImageList.ListRange;
                this.Comment = srcHmiTextImageList.Comment;
            }
            base.DoCopyProperties(source, initData);
            }
        #endregion

        /// <summary>
        /// Sorts the handle list of a list entry.
        /// </summary>
        /// <param name="handleList">The handle list of a list entry.</param>
        /// <param name="context">The context object.</param>
        /// <returns>Sorted handle list.</returns>
        protected override HmiObjectHandle[] FilterForwardReferencesForCompare(HmiObjectHandle[] handleList, IContext context)
        {
            // Each handle is resolved to its range; a handle that does not resolve to a range
            // yields a null key.
            IHmiTextImageRange[] ranges = new HmiTextImageRange[handleList.Length];

            for (int i = 0; i < handleList.Length; i++)
            {
                ranges[i] = (handleList[i].GetHmiBaseObject(context) as HmiTextImageRange);
            }

            // Array.Sort(keys, items) reorders handleList in place by the ranges' comparison, so
            // compare runs see the entries in value order instead of storage order. The same array
            // is returned.
            Array.Sort(ranges, handleList);

            return handleList;
        }

        /// <summary>
        /// Gets the <code></code> interface of <see cref="IHmiObjectManager"/>.
        /// </summary>
        internal IHmiObjectManagerDataAccess RangeManagerDataAccess
        {
            get
            {
                // A cached cast of RangeManager. While RangeManager is null, the field stays null
                // and the cast is tried again on the next read.
                if (rangeManagerDataAccess == null)
                {
                    rangeManagerDataAccess = (IHmiObjectManagerDataAccess)RangeManager;
                }

                return rangeManagerDataAccess;
            }
        }

		/// <summary>
		/// Retrieves the HmiTextImageRange manager without consulting the IManagerHost,
		/// and intelligently caches the retrieved IHmiObject as a private member field.
		/// </summary>
		internal IHmiObjects RangeManager
			{
			get
				{
				if (this.rangeManager == null)
					{
                    // The manager registered for TypeResolver.TextImageRange is looked up once
                    // through the context's IManagerHost service, and the result is kept.
                    IManagerHost managerHost = Context.GetService(typeof(IManagerHost)) as IManagerHost;
					this.rangeManager = managerHost[TypeResolver.TextImageRange];
					}
				return this.rangeManager;
				}
			}

		/// <summary>
		/// Retrieves the HmiTextGroup manager without consulting the IManagerHost,
		/// and intelligently caches the retrieved IHmiObject as a private member field.
		/// </summary>
		private IHmiObjects TextManager
			{
			get
				{
				if (this.textManager == null)
					{
                    // Lookup works as for RangeManager, but for the manager of
                    // TypeResolver.TextObject, which resolves the text objects behind message-list
                    // entries.
                    IManagerHost managerHost = Context.GetService(typeof(IManagerHost)) as IManagerHost;
					this.textManager = managerHost[TypeResolver.TextObject];
					}
				return this.textManager;
				}
			}

        /// <summary>
        /// get / init device type service
        /// </summary>
        private IDeviceTypeService GetDeviceTypeService
        {
            get
            {
                // The service is looked up lazily and cached; it stays null while Context is null.
                if (this.deviceTypeService == null && Context != null)
                {
                    this.deviceTypeService = Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
                }

                return deviceTypeService;
            }
        }

        /// <summary>
        /// reset cached parameters if device type changed
        /// </summary>
        private void ResetCachedParametersIfDeviceTypeChanged()
        {
            // The first call only records the device type and clears nothing. Example: type A is
            // recorded, caches fill, the device switches to B, and the next cached getter's call
            // sees B and clears the caches, so the data is reloaded.
            if (oldDeviceType == null)
            {
                IHmiDevice hmiDevice = Device as IHmiDevice;
                if (hmiDevice != null)
                {
                    oldDeviceType = hmiDevice.DeviceType;
                }
            }
            else if (listEntries != null ||
                     entriesCount != null ||
                     overlappingRanges != null ||
                     allowedRangeTypes != null ||
                     negativeValueIsValid != null ||
                     typedListEntries != null)
            {
                IHmiDevice hmiDevice = Device as IHmiDevice;
                if (hmiDevice != null)
                {
                    Type currentDeviceType = hmiDevice.DeviceType;
                    if (oldDeviceType != currentDeviceType)
                    {
                        // All six caches are cleared together. displayedObjectsRange and
                        // largestRange are not reset by this check.
                        oldDeviceType = currentDeviceType;
                        listEntries = null;
                        entriesCount = null;
                        overlappingRanges = null;
                        allowedRangeTypes = null;
                        negativeValueIsValid = null;
                        typedListEntries = null;
                    }
                }
                else
                {
                    // When the device is no longer an IHmiDevice, the recorded type is cleared, so
                    // the next call records a type again without clearing caches.
                    oldDeviceType = null;
                }
            }
        }

        /// <summary>
        /// The screen item is added.
        /// </summary>
        /// <param name="screenItem">The relevant screen item.</param>
        /// <param name="imageOrImageList">The image or ImageList.</param>
        public void RefObjectAddedToPictureArea(IHmiObject screenItem, HmiObjectHandle imageOrImageList)
        {
            // The passed image or image list is forwarded unchanged to every image entry.
            RefObjectAddedRemoved(screenItem, false, imageOrImageList);
        }

        /// <summary>
        /// The screen item is removed.
        /// </summary>
        /// <param name="screenItem">The relevant screen item.</param>
        public void RefObjectRemovedFromPictureArea(IHmiObject screenItem)
        {
            // For removals this list's own Handle is passed on as the image-or-list argument.
            RefObjectAddedRemoved(screenItem, true, this.Handle);
        }

        /// <summary>
        /// Get the biggest screen item, that references a subsequent Image.
        /// </summary>
        /// <param name="imageOrImageList">The subsequent Image (may be also ImageList).</param>
        /// <param name="size">Returns the relevant size.</param>
        /// <returns>The screen item.</returns>
        internal IHmiObject GetMaxPictureSizeScreenItem(HmiObjectHandle imageOrImageList, out Size size)
        {
            // Starts from Size.Empty and returns null when no screen item that references this
            // list supplies a larger picture size.
            size = Size.Empty;
            IHmiObject ret = null;

            IList pictureDataList = BackReferences.GetReferencingObjects(TypeResolver.ScreenItem, true);
            if (pictureDataList != null && pictureDataList.Count > 0)
            {
                IHmiScreenItem screenItemCandidate;
                foreach (object current in pictureDataList)
                {
                    HmiObject backRef = current as HmiObject;
                    // Only referencing objects that implement IPictureData and are not deleted are
                    // asked. Each reports a picture size for imageOrImageList and the screen item
                    // that produced it.
                    if (backRef is IPictureData && !backRef.Deleted)
                    {
                        Size candidate = ((IPictureData)backRef).GetPictureSize(imageOrImageList, out screenItemCandidate);
                        // A candidate wins when CompareSize ranks it above the best so far. The
                        // kept size then comes from CreateMaxSize of the candidate and the
                        // previous size, and the candidate's screen item is remembered.
                        if (HmiImage.CompareSize(candidate, size) > 0)
                        {
                            size = HmiImage.CreateMaxSize(candidate, size);
                            ret = screenItemCandidate;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Called when a screen item is added or rempved.
        /// </summary>
        /// <param name="screenItem">The relevant screen item.</param>
        /// <param name="removed">True, if the screen item is removed, otherwise false.</param>
        /// <param name="imageOrImageList">Parent ImageList. Null or an expected image.</param>
        private void RefObjectAddedRemoved(IHmiObject screenItem, bool removed, HmiObjectHandle imageOrImageList)
        {
            // Only image lists with at least one entry forward the notification. ListEntries is
            // read several times here, and in the simulation target each read reloads it.
            if ((ListType.Image == this.ListType) && (ListEntries != null && ListEntries.Count > 0))
            {
                foreach (HmiObjectHandle objHandle in ListEntries)
                {
                    HmiTextImageRange textImageRange = objHandle.GetHmiBaseObject(Context) as HmiTextImageRange;
                    // Only entries whose entry handle is of an image type are forwarded, and only
                    // when that handle resolves to an IHmiImage.
                    if (TypeResolver.IsTextImage(textImageRange.EntryHandle.HmiType))
                    {
                        IHmiImage image = textImageRange.EntryHandle.GetHmiBaseObject(Context) as IHmiImage;
                        if (null != image)
                        {
                            if (removed)
                            {
                                image.RefObjectRemovedFromPictureArea(screenItem);
                            }
                            else
                            {
                                image.RefObjectAddedToPictureArea(screenItem, imageOrImageList);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Is called, if the size of the limited picture area (GraphX, widget) might have changed.
        /// </summary>
        /// <param name="screenItem">The limited picture area used in GraphX.
        /// Might by the GraphX itself or a widget.</param>
        /// <param name="imageOrImageList">The aggregated image or ImageList.</param>
        public void RefObjectPictureAreaSizeChanged(IHmiObject screenItem, HmiObjectHandle imageOrImageList)
        {
            // Unlike add and remove, this has no list-type check: every entry whose entry handle
            // is an image type receives the size-change notification.
            foreach (HmiObjectHandle objHandle in ListEntries)
            {
                IHmiTextImageRange textImageRange = objHandle.GetHmiBaseObject(Context) as IHmiTextImageRange;
                if (TypeResolver.IsTextImage(textImageRange.EntryHandle.HmiType))
                {
                    IHmiImage image = textImageRange.EntryHandle.GetHmiBaseObject(Context) as IHmiImage;
                    if (null != image)
                    {
                        image.RefObjectPictureAreaSizeChanged(screenItem, imageOrImageList);
                    }
                }
            }
        }
    }
}
