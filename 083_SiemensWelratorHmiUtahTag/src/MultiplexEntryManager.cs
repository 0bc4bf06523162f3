/*
 * Manages multiplex entries of HMI tags: it gives copied entries a list index, resets the list
 * index of certain entries once after loading, and recomputes a multiplexing tag's data type from
 * its entries. LoadFromDatabaseFinished sets completeMigration when entries matching a list index
 * of 0 exist. InitializeDataAccess consumes that flag once and sets such entries under flagged
 * tags to -1. AdjustMuxDataType takes the family of the lowest-indexed entry's tag and folds all
 * entry types of that family into one type through GetMuxDataType and GetNumericBiggerDataType. It
 * then writes the matching PLC data type back to the parent tag. The static family arrays define
 * both membership and, by position, priority.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// GetDataTypeFamily only returns None, NumericFamily, StringFamily or DateTimeFamily, and
    /// AdjustMuxDataType turns None into NumericFamily; GetFamilyMembers and
    /// GetFamilyMembersAsDictionary return null for the remaining values.
    /// </summary>
    public enum MuxFamily
    {
        None,
        NumericFamily,
        StringFamily,
        DateTimeFamily,
        Generic,
        Text,
        Unknown
    }

	[UtahManager]
	[UtahLocal]
	public class MultiplexEntryManager : HmiObjectManager, IHmiMultiplexEntryManagerInternal
	{
        /// <summary>
        /// Set by LoadFromDatabaseFinished when entries matching a list index of 0 exist, then read
        /// and cleared by InitializeDataAccess, so the list-index reset runs at most once per time
        /// the flag is set.
        /// </summary>
        bool completeMigration = false;
        /// <summary>
        /// Cache behind the DataTypeManager property; stays null until a manager is resolved from
        /// ManagerHost.
        /// </summary>
        IHmiDataTypeManager dataTypeManager = null;

		#region ctor

        public MultiplexEntryManager()
			: base (TypeResolver.MultiplexEntry)
		{}

		#endregion
		#region IHmiObjectManager member
        public override IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, CopyOptions options, IDictionary initData, Guid id, ICopier copier)
        {
            if (source != null && TypeResolver.IsMultiplexEntry(source.HmiType))
            {
                // A list index the caller already put into initData is kept as given; only a null
                // dictionary or one without the "listIndex" key leads to computing one here.
                if (   initData == null                            // Paste
                    || !initData.Contains("listIndex") )           // PasteSpecial
                {
                    switch (GetCopyScenario(source, copier))
                    {
                        case CopyScenarios.Paste:
                        case CopyScenarios.DuplicateInProject:
                        case CopyScenarios.PasteSpecial:
                            bool reuseListIndex = true;
                            // Copy to clipboard sets values to -1
                            IHmiMultiplexEntry target = source as IHmiMultiplexEntry;
                            // reuseListIndex stays true, which leads to a new index below, unless
                            // the source holds a real index (not -1) that no entry under the
                            // target parent uses yet; then initData is left without a listIndex.
                            if (target != null && target.ListIndex != -1)
                            {
                                MemberSelector pSel = ParentSelector.Create(parent, null);
                                pSel.AddFilter(new ListIndexFilter(target.ListIndex, CompareOperator.Equal));

                                if (0 == this.GetObjectCount(pSel))
                                {
                                    reuseListIndex = false;
                                }
                            }
                            if (reuseListIndex)
                            {
                                // select last ListIndex #0 #1 #2 #3 #Empty =>  Empty @ListIndex=3
                                int nextListIndex = 0;
                                // Sorting by ListIndex descending makes the first loaded entry the
                                // one with the highest index.
                                MemberSelector selLast = ParentSelector.Create(parent, "ListIndex DESC");
                                IList list = DAHelper.LoadObjects(this, selLast, 1, true);
                                if (list != null && list.Count > 0)
                                {
                                    IHmiMultiplexEntry last = list[0] as IHmiMultiplexEntry;
                                    if (last != null)
                                    {
                                        int topMuxListIndex = last.ListIndex + 1;
                                        // Example: entries 0, 1 and 2 give last.ListIndex 2 and
                                        // nextListIndex 3. If the highest entry holds -1,
                                        // topMuxListIndex is 0, so the count 1 is used instead.
                                        // With no entries under the parent, nextListIndex stays 0.
                                        nextListIndex = list.Count > topMuxListIndex
                                            ? list.Count
                                            : topMuxListIndex;
                                    }
                                }
                                if (initData == null)
                                {
                                    // A new ListDictionary is needed so the computed index can
                                    // reach the base copy when the caller passed no init data.
                                    initData = new ListDictionary();
                                }
                                initData["listIndex"] = nextListIndex;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            // Every path, including non-multiplex sources and other copy scenarios, ends in the
            // base copy; initData is only changed in the cases handled above.
            return base.CopyHmiObject(source, parent, name, options, initData, id, copier);
        }
        protected override void InitializeDataAccess()
        {
            base.InitializeDataAccess();
            if (completeMigration)
            {
                // The flag is cleared before any work, so the reset is not repeated later even
                // when no tag data access or no matching tags are found.
                completeMigration = false;
                // If there are invalid MuxEntries, remove them.
                IHmiObjectManagerDataAccess da = ManagerHost[TypeResolver.Tag] as IHmiObjectManagerDataAccess;
                if (da != null)
                {
                    // All tags that use multiplexing.
                    MemberSelector sel = new MemberSelector(
                        new ExcludeFilter(true, true, true),
                        new TagFlagFilter(1, 1),
                        "SortIndex ASC");
                    // Only ids are loaded; they feed MuxTagIdFilter below, which matches entries
                    // by the Id of their HmiTag.
                    IList idStack = DAHelper.LoadIds(da, sel);
                    if (idStack != null && 0 < idStack.Count)
                    {
                        // All Mux entries of these tags.
                        sel = new MemberSelector(
                            new IMemberSelectorFilter[]
                            {
                                new ExcludeFilter(true, true, true),
                                new ListIndexFilter(0, CompareOperator.Equal),
                                new MuxTagIdFilter(idStack)
                            },
                            null);
                        IList muxStack = DAHelper.LoadObjects(this, sel, true);

                        if (muxStack != null && 0 < muxStack.Count)
                        {
                            // Each matched entry gets ListIndex -1, the value CopyHmiObject treats
                            // as having no index.
                            foreach (IHmiMultiplexEntry mux in muxStack)
                            {
                                if (mux != null)
                                {
                                    mux.ListIndex = -1;
                                }
                            }
                        }
                    }
                }
            }
        }
        protected override void LoadFromDatabaseFinished()
        {
            base.LoadFromDatabaseFinished();
            // The flag is only ever turned on here, never off, and the count query is skipped
            // while it is already set.
            if (!completeMigration)
            {
                MemberSelector sel = new MemberSelector(
                    new ExcludeFilter(true, true, true),
                    new ListIndexFilter(0, CompareOperator.Equal),
                    null);
                // Any entry matching a list index of 0 arms the reset for InitializeDataAccess;
                // the count itself is not kept.
                if (0 < this.GetObjectCount(sel))
                {
                    completeMigration = true;
                }
            }
        }
		public override IMemberSelectorFilter GetMemberSelectorFilter(string type, object[] parameters)
		{
			IMemberSelectorFilter filter = null;

			// Only the type name "ListIndexFilter" with exactly two parameters is recognized; any
			// other request yields null.
			if ("ListIndexFilter".Equals(type)
                && parameters != null
				&& 2 == parameters.Length)
			{
				// Both parameters pass through Convert.ToInt32, so any convertible value such as a
				// string or long is accepted; a null parameter becomes 0, and an inconvertible one
				// throws. The second value is cast to CompareOperator without a range check.
				int index = Convert.ToInt32(parameters[0]);
                CompareOperator comparer = (CompareOperator)Convert.ToInt32(parameters[1]);
				filter = new ListIndexFilter(index, comparer);
			}
			return filter;
		}
        #endregion

        #region  IHmiMultiplexEntryManagerInternal member
        /// <summary>
        /// Recomputes the parent tag's data type from the tags its multiplex entries refer to and
        /// writes it back only when it differs.
        /// </summary>
        public void AdjustMuxDataType(HmiObjectHandle parentHandle)
        {
            // Nothing happens for an empty handle, a parent that is not a tag, a tag without
            // multiplexing, or a deleted tag.
            if (parentHandle.IsEmpty)
            {
                return;
            }
            IHmiTag parentHmiTag = parentHandle.GetHmiBaseObject(Context) as IHmiTag;
            if (parentHmiTag == null || !parentHmiTag.UseMultiplexing)
            {
                return;
            }

            // exit if the parent is deleted!
            if (((IHmiObjectState)parentHmiTag).Deleted)
            {
                return;
            }
            HmiObjectHandle muxTag = HmiObjectHandle.Empty;
            MemberSelector sel = ParentSelector.Create(parentHandle, "ListIndex ASC");
            // Children come sorted by ListIndex ascending, so entryList[0] is the entry with the
            // lowest list index, and its tag decides the family.
            IList entryList = ((IInternalObjectAccess)parentHmiTag).GetChildren(this.HmiType, sel, true, true);
            if (entryList != null && 0 < entryList.Count)
            {
                IHmiMultiplexEntry mux = (entryList[0] is IHmiObject)
                    ? (((IHmiObject)entryList[0]).BaseHmiObject as IHmiMultiplexEntry)
                    : null;
                if (mux != null)
                {
                    muxTag = mux.HmiTag;
                }
            }
            // default start
            MuxFamily newMuxFamily = MuxFamily.None;
            // SInt with NumericFamily is the result base when there are no entries, the first
            // entry has no tag or type info, or its type fits no family.
            int newMuxDataType = (int)InternalDataTypes.SInt;
                
            if (!muxTag.IsEmpty)
            {
                IDataTypeInfoService dataTypeInfo = GetDataTypeInfoService(muxTag);
                if (dataTypeInfo != null)
                {
                    // not empty
                    newMuxFamily = this.GetDataTypeFamily(dataTypeInfo);
                    // When the first entry's type fits no family, the SInt default is kept and the
                    // family falls back to NumericFamily below.
                    if (newMuxFamily != MuxFamily.None)
                    {
                        newMuxDataType = dataTypeInfo.InternalDataType;
                    }
                }
            }
            if (newMuxFamily == MuxFamily.None)
            {
                newMuxFamily = MuxFamily.NumericFamily;
            }
            if (entryList != null)
            {
                // Entries whose family differs from the chosen one are skipped, so with mixed
                // numeric and string entries only the first entry's family counts. The first entry
                // is visited again; for numeric and string families this leaves the type
                // unchanged, because GetMuxDataType keeps equal types.
                foreach (IHmiObject child in entryList)
                {
                    IHmiMultiplexEntry hmiChild = (child != null)
                        ? (child.BaseHmiObject as IHmiMultiplexEntry)
                        : null;
                    IDataTypeInfoService childDataInfo = GetDataTypeInfoService(hmiChild.HmiTag);
                    if (hmiChild != null && childDataInfo != null)
                    {
                        MuxFamily childFamily = this.GetDataTypeFamily(childDataInfo);
                        if (newMuxFamily == childFamily)
                        {
                            // Example: entries SInt, Int, UInt. The first sets SInt. Int wins on
                            // width (16 over 8, both signed). Int against UInt has equal width and
                            // mixed sign, so UInt is picked and widened to DInt.
                            newMuxDataType = GetMuxDataType(newMuxFamily, newMuxDataType, childDataInfo.InternalDataType);
                        }
                    }
                }
            }

            IDataTypeInfoService parentDataTypeInfo = GetDataTypeInfoService(parentHandle);
            // Date is mapped to UDInt before the comparison, so this path never sets the parent to
            // Date.
            newMuxDataType = AdjustToInternalDatatype(newMuxDataType);
            // The parent is only written when it has type info, its current type differs, and a
            // data type manager can be resolved.
            if (parentDataTypeInfo != null
                && parentDataTypeInfo.InternalDataType != newMuxDataType
                && this.DataTypeManager != null)
            {
                // The data type is looked up on the PLC side by its internal number; when none
                // matches, the handle is empty and the parent keeps its type.
                HmiObjectHandle dataTypeHandle = this.DataTypeManager.GetDataTypeOnPlc
                    (newMuxDataType, DataTypeConstants.InternalAsId);
                if (!dataTypeHandle.IsEmpty)
                {
                    ((IHmiTagPropsBase)parentHmiTag).DataType = dataTypeHandle;
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Only Date changes, to UDInt; TimeOfDay and all other values pass through unchanged.
        /// </summary>
        int AdjustToInternalDatatype(int originalDataType)
        {
            int adjustedDataType = originalDataType;

            switch (originalDataType)
            {
                case (int)InternalDataTypes.Date:
                    adjustedDataType = (int)InternalDataTypes.UDInt;
                    break;
                default:
                    break;
            }

            return adjustedDataType;
        }
        /// <summary>
        /// Accepts either an object that is itself an IServiceProvider or an HmiObjectHandle
        /// resolved through Context. Any other input, null included, yields null, as does a
        /// provider that lacks the service.
        /// </summary>
        IDataTypeInfoService GetDataTypeInfoService(object obj)
        {
            System.IServiceProvider serviceProvider = null;
            if (obj is System.IServiceProvider)
            {
                serviceProvider = obj as System.IServiceProvider;
            }
            else if (obj is HmiObjectHandle)
            {
                serviceProvider = ((HmiObjectHandle)obj).GetHmiObject(Context) as System.IServiceProvider;
            }
            return serviceProvider != null 
                 ? (serviceProvider.GetService(typeof(IDataTypeInfoService))) as IDataTypeInfoService
                 : null;
        }
        /// <summary>
        /// Resolved from ManagerHost on first use and cached; a null result is not cached, so the
        /// lookup is retried on the next access.
        /// </summary>
        private IHmiDataTypeManager DataTypeManager
        {
            get
            {
                if (dataTypeManager == null && ManagerHost != null)
                {
                    dataTypeManager = ManagerHost[TypeResolver.DataType] as IHmiDataTypeManager;
                }
                return dataTypeManager;
            }
        }

        /// <summary>
        /// Array position is the priority GetMuxDataType uses for non-numeric families. These
        /// arrays must stay above the sets and dictionaries below, because static field
        /// initializers run in textual order. DateTime is in all three arrays and TimeOfDay in two;
        /// since GetDataTypeFamily tests the numeric set first, by internal type alone both
        /// classify as numeric.
        /// </summary>
        static readonly InternalDataTypes[] NumericFamilyTypes = 
        { InternalDataTypes.Bool, InternalDataTypes.SInt, InternalDataTypes.USInt, InternalDataTypes.Int,
          InternalDataTypes.UInt, InternalDataTypes.DInt, InternalDataTypes.UDInt, InternalDataTypes.LInt,
          InternalDataTypes.ULInt, InternalDataTypes.Real, InternalDataTypes.LReal, InternalDataTypes.TimeOfDay,
          InternalDataTypes.Date, InternalDataTypes.DateTime };

        /// <summary>
        /// String comes before WString, so folding those two in the string family yields WString.
        /// </summary>
        static readonly InternalDataTypes[] StringFamilyTypes = 
        { InternalDataTypes.String, InternalDataTypes.WString, InternalDataTypes.DateTime };

        /// <summary>
        /// GetMuxDataType does not use this order: any fold in the DateTime family returns Time.
        /// </summary>
        static readonly InternalDataTypes[] DateTimeFamilyTypes = 
        { InternalDataTypes.TimeOfDay, InternalDataTypes.DTL, InternalDataTypes.Time, InternalDataTypes.DateTime };

        /// <summary>
        /// GetFamilyMembers hands out these same static instances, so they are shared by every
        /// caller.
        /// </summary>
        internal static readonly HashSet<InternalDataTypes> NumericFamily  = new HashSet<InternalDataTypes>(NumericFamilyTypes);
        internal static readonly HashSet<InternalDataTypes> StringFamily = new HashSet<InternalDataTypes>(StringFamilyTypes);
        internal static readonly HashSet<InternalDataTypes> DateTimeFamily = new HashSet<InternalDataTypes>(DateTimeFamilyTypes);

        public HashSet<InternalDataTypes> GetFamilyMembers(MuxFamily family)
        {
            HashSet <InternalDataTypes> retValue = null;
            switch (family)
            {
                case MuxFamily.NumericFamily:
                    retValue = NumericFamily;
                    break;
                case MuxFamily.StringFamily:
                    retValue = StringFamily;
                    break;
                case MuxFamily.DateTimeFamily:
                    retValue = DateTimeFamily;
                    break;
            }
            return retValue;
        }

        static readonly IDictionary<InternalDataTypes, int> NumericFamilyAsDictionary = InitDictionary(NumericFamilyTypes);
        static readonly IDictionary<InternalDataTypes, int> StringFamilyAsDictionary = InitDictionary(StringFamilyTypes);
        static readonly IDictionary<InternalDataTypes, int> DateTimeFamilyAsDictionary = InitDictionary(DateTimeFamilyTypes);

        /// <summary>
        /// Initialize the priority dictionary.
        /// </summary>
        /// <param name="dataTypes">Array with ordered DataTypes.</param>
        /// <returns>The Initialized Dictionary.</returns>
        static IDictionary<InternalDataTypes, int> InitDictionary(InternalDataTypes[] dataTypes)
        {
            // Each type maps to its array index; for StringFamilyTypes, String is 0, WString 1 and
            // DateTime 2. A repeated type would keep its last index.
            IDictionary<InternalDataTypes, int> retValue = new Dictionary<InternalDataTypes, int>(dataTypes.Length);
            int order = 0;
            foreach (InternalDataTypes dataType in dataTypes)
            {
                retValue[dataType] = order++;
            }
            return retValue;
        }        
        /// <summary>
        /// Same family mapping as GetFamilyMembers but returning the position dictionaries; a null
        /// result makes GetMuxDataType keep the current type.
        /// </summary>
        private IDictionary<InternalDataTypes, int> GetFamilyMembersAsDictionary(MuxFamily family)
        {
            IDictionary<InternalDataTypes, int> retValue = null;
            switch (family)
            {
                case MuxFamily.NumericFamily:
                    retValue = NumericFamilyAsDictionary;
                    break;
                case MuxFamily.StringFamily:
                    retValue = StringFamilyAsDictionary;
                    break;
                case MuxFamily.DateTimeFamily:
                    retValue = DateTimeFamilyAsDictionary;
                    break;
            }
            return retValue;
        }

        /// <summary>
        /// dataType must be non-null. The case-insensitive AsTypeId check for "time of day" runs
        /// first and overrides the numeric set; after it, the sets are tested in numeric, string,
        /// date-time order, and only types found in none of them give None.
        /// </summary>
        public MuxFamily GetDataTypeFamily(IDataTypeInfoService dataType)
        {
            MuxFamily retValue = MuxFamily.None;
            if (string.Compare(dataType.AsTypeId, "time of day", true) == 0)
            {
                retValue = MuxFamily.DateTimeFamily;
            }
            else
            if (NumericFamily.Contains((InternalDataTypes)dataType.InternalDataType))
            {
                retValue = MuxFamily.NumericFamily;
            }
            else
            if (StringFamily.Contains((InternalDataTypes)dataType.InternalDataType))
            {
                retValue = MuxFamily.StringFamily;
            }
            else
            if (DateTimeFamily.Contains((InternalDataTypes)dataType.InternalDataType))
            {
                retValue = MuxFamily.DateTimeFamily;
            }
            return retValue;
        }
        /// <summary>
        /// Gives the biggest Datatype within the given family.
        /// </summary>
        /// <param name="muxFamily">The appointed Family.</param>
        /// <param name="currentDataType">The DataType to compare.</param>
        /// <param name="newDataType">The new DataType to compare with.</param>
        /// <returns>The biggest Datatype within the given family.</returns>
        int GetMuxDataType(MuxFamily muxFamily, int currentDataType, int newDataType)
        {
            // For the DateTime family the result is Time, whatever the two inputs are.
            if (MuxFamily.DateTimeFamily == muxFamily)
            {
                currentDataType = (int)InternalDataTypes.Time;
            }
            else
            if (currentDataType != newDataType)
            {
                IDictionary<InternalDataTypes, int> familyDictionary = this.GetFamilyMembersAsDictionary(muxFamily);

                int currentValue, newValue;

                // If either type is missing from the family's dictionary, the current type is
                // returned unchanged.
                if (familyDictionary != null
                    && familyDictionary.TryGetValue((InternalDataTypes)currentDataType, out currentValue)
                    && familyDictionary.TryGetValue((InternalDataTypes)newDataType, out newValue))
                {
                    if (MuxFamily.NumericFamily == muxFamily)
                    {
                        currentDataType = GetNumericBiggerDataType(currentDataType, newDataType);
                    }
                    else
                    {
                        // Non-numeric families keep the type with the higher array position.
                        if (newValue > currentValue)
                        {
                            currentDataType = newDataType;
                        }
                    }
                }
            }
            return currentDataType;
        }

        /// <summary>
        /// Returns the bigger type.
        /// </summary>
        /// <param name="dataTypeA">DataType A to compare.</param>
        /// <param name="dataTypeB">DataType B to compare.</param>
        /// <returns>The GetNumericBiggerDataType as InternalDataType</returns>
        int GetNumericBiggerDataType(int dataTypeA, int dataTypeB)
        { 
            // Types that are equal before or after conversion return at once; TimeOfDay against
            // Date gives UDInt.
            if (dataTypeA == dataTypeB)
            {
                return dataTypeA;
            }
            // Non-numeric types become -1 here, which then has bit count -1 and counts as unsigned
            // below.
            dataTypeA = ConvertToInternalDatatype(dataTypeA);
            dataTypeB = ConvertToInternalDatatype(dataTypeB);
            if (dataTypeA == dataTypeB)
            {
                return dataTypeA;
            }
            bool hasSignA = HasNumericSign(dataTypeA);
            bool hasSignB = HasNumericSign(dataTypeB);
            int bitCountA = this.GetNumericBitCount(dataTypeA);
            int bitCountB = this.GetNumericBitCount(dataTypeB);
            int resultType = -1;
            // With different widths the wider type is chosen and returned directly if both share a
            // sign, e.g. SInt against DInt gives DInt. With mixed sign it goes on to the widening
            // switch: SInt against UDInt picks UDInt, which becomes LReal, while USInt against Int
            // keeps Int.
            if (bitCountA != bitCountB)
            {
                // different size so the one with more bits wins.
                resultType = (bitCountB > bitCountA) ? dataTypeB : dataTypeA;
                if (hasSignA == hasSignB)
                {
                    return resultType;
                }
                // else
                // In this case the result is widened below.
            }
            else
            {
                // With equal widths and mixed sign the unsigned type is picked and then widened,
                // e.g. Int against UInt gives DInt; with the same sign the larger enum value wins,
                // as for Real against DInt.
                if (hasSignA != hasSignB)
                {
                    resultType = !hasSignB ? dataTypeB : dataTypeA;
                }
                else
                {
                    resultType = Math.Max(dataTypeA, dataTypeB);
                }
            }
            // Unsigned results are widened to a type that can hold them: USInt to Int (e.g. Bool
            // against USInt), UInt to DInt, UDInt and ULInt to LReal. Int, DInt and all other
            // values pass through.
            switch (resultType)
            {
                case (int)InternalDataTypes.USInt:
                    resultType = (int)InternalDataTypes.Int;
                    break;
                case (int)InternalDataTypes.UInt:
                    resultType = (int)InternalDataTypes.DInt;
                    break;
                case (int)InternalDataTypes.UDInt:
                case (int)InternalDataTypes.ULInt:
                    resultType = (int)InternalDataTypes.LReal; 
                    break;
                case (int)InternalDataTypes.Int:
                case (int)InternalDataTypes.DInt:
                    break;
            }
            return resultType;
        }

        /// <summary>
        /// Converts to internal datatype.
        /// </summary>
        /// <param name="originalDataType">Original DataType.</param>
        /// <returns>Converted internal DataType.</returns>
        int ConvertToInternalDatatype(int originalDataType)
        {
            // Time of day and date are handled as UDInt.
            int convertedDataType = -1;
            switch (originalDataType)
            {
                case (int)InternalDataTypes.Bool:
                case (int)InternalDataTypes.SInt:
                case (int)InternalDataTypes.USInt:
                case (int)InternalDataTypes.Int:
                case (int)InternalDataTypes.UInt:
                case (int)InternalDataTypes.DInt:
                case (int)InternalDataTypes.UDInt:
                case (int)InternalDataTypes.Real:
                case (int)InternalDataTypes.LReal:
                case (int)InternalDataTypes.LInt:
                case (int)InternalDataTypes.ULInt:
                    convertedDataType = originalDataType;
                    break;
                case (int)InternalDataTypes.TimeOfDay:
                case (int)InternalDataTypes.Date: 
                    convertedDataType = (int)InternalDataTypes.UDInt;
                    break;
            }
            return convertedDataType;
        }
        /// <summary>
        /// Determines whether the internalDataType has a numeric sign.
        /// </summary>
        /// <param name="internalDataType">Given internal DataType.</param>
        /// <returns>Bool if DataType has a sign or not.</returns>
        bool HasNumericSign(int internalDataType)
        {
            // Bool counts as signed; any type not listed, including -1 from
            // ConvertToInternalDatatype, counts as unsigned.
            bool hasSign = false;
            switch (internalDataType)
            {
                case (int)InternalDataTypes.USInt:
                case (int)InternalDataTypes.UInt:
                case (int)InternalDataTypes.UDInt:
                case (int)InternalDataTypes.ULInt:
                    hasSign = false;
                    break;
                case (int)InternalDataTypes.Bool:
                case (int)InternalDataTypes.SInt:
                case (int)InternalDataTypes.Int:
                case (int)InternalDataTypes.DInt:
                case (int)InternalDataTypes.Real:
                case (int)InternalDataTypes.LReal:
                case (int)InternalDataTypes.LInt:
                    hasSign = true;
                    break;
            }
            return hasSign;
        }
        /// <summary>
        /// Number of Bits within a datatype.
        /// </summary>
        /// <param name="internalDataType">Given DataType.</param>
        /// <returns>Number of Bits.</returns>
        int GetNumericBitCount(int internalDataType)
        {
            // Bool counts as 1 bit. String, WString and any unlisted type give -1, which is below
            // every numeric width and so loses the width comparison.
            int retValue = -1;
            switch (internalDataType)
            {
                case (int)InternalDataTypes.Bool:
                    retValue = 1;
                    break;
                case (int)InternalDataTypes.SInt:
                case (int)InternalDataTypes.USInt:
                    retValue = 8;
                    break;
                case (int)InternalDataTypes.Int:
                case (int)InternalDataTypes.UInt:
                    retValue = 16;
                    break;
                case (int)InternalDataTypes.DInt:
                case (int)InternalDataTypes.UDInt:
                case (int)InternalDataTypes.Real:
                case (int)InternalDataTypes.TimeOfDay:
                case (int)InternalDataTypes.Date:
                    retValue = 32;
                    break;
                case (int)InternalDataTypes.LReal:
                case (int)InternalDataTypes.LInt:
                case (int)InternalDataTypes.ULInt:
                    retValue = 64;
                    break;
                case (int)InternalDataTypes.String:
                case (int)InternalDataTypes.WString:
                    break;
            }
            return retValue;
        }
        #endregion
	}
}
