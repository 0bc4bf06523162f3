/*
 * Keeps a tag's child tags consistent when its address, connection, data type or array count
 * changes. Most handlers load the children through a selector sorted by SortIndex and give each
 * one new byte and bit offsets. Array elements and plain children get index times element size.
 * Members of a non-array structure tag get the offsets stored in their structure entry. The
 * offsets go to ChangeChildAddressOffsets. Data type and array count changes may also delete
 * children, create array children named by BuildArrayChildName, or build one child per structure
 * entry through UpdateChild, then set ChildCount and raise OnChildrenAdded or OnChildrenRemoved.
 */
namespace Siemens.Welrator.Hmi.Utah.Tag
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Globalization;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
    using Siemens.Welrator.Hmi.Utah.Communication;

    public partial class TagCore
    {
        /// <summary>
        /// Runs the same offset pass as DoAddressChangedInternal, but takes the element size
        /// straight from DataTypeObject without the string, wide-character and char padding
        /// adjustments. Nothing happens without a manager, without stored children, or when
        /// AddressService or the type info is missing.
        /// </summary>
        public void DoAdjustChildAddressInternal()
        {
            IDataTypeInfoService dataTypeInfoService;
            if (this.hmiTag.Manager != null)
            {
                // Children come back in ascending SortIndex order, but each offset below is
                // computed from the child's own SortIndex, not from its position in the loop.
                var ms = TagChildSelector.Create(this.hmiTag.Handle, "SortIndex ASC");
                var childTags = DAHelper.LoadObjects(this.hmiTag.Manager, ms, true);
                if (childTags.Count > 0)
                {
                    dataTypeInfoService = DataTypeObject as IDataTypeInfoService;
                    if (AddressService != null && dataTypeInfoService != null)
                    {
                        var byteOffset = 0;
                        var bitOffset = 0;
                        var bitOffsetSum = 0;
                        // byteCount is the element stride for byte addressing, for example 4 bytes
                        // per element puts the child with SortIndex 2 at byte offset 8.
                        var byteCount = dataTypeInfoService.ByteCount;
                        if (dataTypeInfoService is IDataTypeBitInfoService)
                        {
                            // Structures get a bit stride of zero even when they expose bit info,
                            // so bit addressing never spreads structure children apart; a type
                            // with BitCount 1 puts the child with SortIndex 3 at bit 3.
                            bitOffsetSum = dataTypeInfoService is IHmiStructure ? 0 : ((IDataTypeBitInfoService)dataTypeInfoService).BitCount;
                        }

                        foreach (IHmiTag child in childTags)
                        {
                            // Every child of an array tag (ArrayCount > 1), and any child without
                            // a structure entry, is placed by index; only members of a non-array
                            // structure tag use offsets stored in their entry.
                            if (child.StructureEntry.IsEmpty || hmiTag.ArrayCount > 1)
                            {
                                var i = child.SortIndex;
                                // Bit addressing is chosen when the type has no byte size or the
                                // address service reports an offset size of 1 for the child's
                                // address; exactly one of the two offsets is then non-zero.
                                if (byteCount == 0 || (AddressService != null && 1 == AddressService.GetAddressOffsetSize(hmiTag.Context, child.Address)))
                                {
                                    bitOffset = bitOffsetSum * i;
                                    byteOffset = 0;
                                }
                                else
                                {
                                    bitOffset = 0;
                                    byteOffset = byteCount * i;
                                }
                            }
                            else
                            {
                                // If the entry handle does not resolve to an IHmiStructureEntry,
                                // the offsets keep the values from the previous child, or zero for
                                // the first child.
                                var structEntry = child.StructureEntry.GetHmiBaseObject(hmiTag.Context) as IHmiStructureEntry;
                                if (structEntry != null)
                                {
                                    byteOffset = structEntry.StructOffset;
                                    bitOffset = structEntry.StructBitOffset;
                                }
                            }

                            ChangeChildAddressOffsets(child, byteOffset, bitOffset);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes child offsets after the tag's address changes and after array children are
        /// recreated on a data type change. It runs only when ChildCount is positive. Unlike
        /// DoAdjustChildAddressInternal, it resolves the type from hmiTag.DataType and corrects the
        /// element size for strings and chars before the pass.
        /// </summary>
        private void DoAddressChangedInternal()
        {
            if (0 < hmiTag.ChildCount && hmiTag.Manager != null)
            {
                var ms = TagChildSelector.Create(hmiTag.Handle, "SortIndex ASC");
                var childTags = DAHelper.LoadObjects(hmiTag.Manager, ms, true);
                if (childTags.Count > 0)
                {
                    var dataTypeInfoService = hmiTag.DataType.GetHmiObject(hmiTag.Context) as IDataTypeInfoService;
                    if (AddressService != null && dataTypeInfoService != null)
                    {
                        var byteOffset = 0;
                        var bitOffset = 0;
                        var bitOffsetSum = 0;
                        var byteCount = dataTypeInfoService.ByteCount;
                        if (dataTypeInfoService.IsExternalStringType())
                        {
                            // External string types take their element size from the tag's total
                            // Length split over the elements, for example Length 40 with
                            // ArrayCount 4 gives 10 bytes.
                            byteCount = hmiTag.Length / hmiTag.ArrayCount;
                        }

                        if (dataTypeInfoService.InternalDataType == (int)InternalDataTypes.WString || dataTypeInfoService.InternalDataType == (int)InternalDataTypes.WElement)
                        {
                            // Wide strings and wide elements use two bytes per character, so 10
                            // becomes 20.
                            byteCount *= 2;
                        }

                        if (dataTypeInfoService.IsExternalStringType())
                        {
                            // AdditionalLength is added after the doubling, so the extra bytes are
                            // not doubled: 10 wide characters give 20 plus AdditionalLength.
                            byteCount += dataTypeInfoService.AdditionalLength;
                        }

                        if (dataTypeInfoService is IDataTypeBitInfoService)
                        {
                            bitOffsetSum = dataTypeInfoService is IHmiStructure ? 0 : ((IDataTypeBitInfoService)dataTypeInfoService).BitCount;
                        }

                        // Char arrays on connections accepted by IsS7ClassicOrAbsoluteS7Plus get
                        // one pad byte when the per-element length is odd. For example, Length 15
                        // and ArrayCount 3 give 5 per element, so byteCount grows by one.
                        if (dataTypeInfoService.InternalDataType == (int)InternalDataTypes.Char &&
                            hmiTag.ArrayCount > 1 &&
                            hmiTag.Length / hmiTag.ArrayCount % 2 != 0 &&
                            IsS7ClassicOrAbsoluteS7Plus(hmiTag))
                        {
                            byteCount++;
                        }

                        foreach (IHmiTag child in childTags)
                        {
                            if (child.StructureEntry.IsEmpty || hmiTag.ArrayCount > 1)
                            {
                                var i = child.SortIndex;
                                if (byteCount == 0 || (AddressService != null && 1 == AddressService.GetAddressOffsetSize(hmiTag.Context, child.Address)))
                                {
                                    bitOffset = bitOffsetSum * i;
                                    byteOffset = 0;
                                }
                                else
                                {
                                    bitOffset = 0;
                                    byteOffset = byteCount * i;
                                }
                            }
                            else
                            {
                                if (child.StructureEntry.GetHmiBaseObject(hmiTag.Context) is IHmiStructureEntry structEntry)
                                {
                                    byteOffset = structEntry.StructOffset;
                                    bitOffset  = structEntry.StructBitOffset;
                                }
                            }

                            ChangeChildAddressOffsets(child, byteOffset, bitOffset);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to a new connection handle. For prototype tags, the changed and deleted event
        /// handlers move from the old connection object to the new one. It then pushes the
        /// connection to the children, clears connection-bound values on disconnect, resets the
        /// address on a PLC change during creation, adapts the data type, and updates the access
        /// mode when the PLC id changes.
        /// </summary>
        private void DoConnectionChangedInternal(HmiObjectHandle oldConnection, HmiObjectHandle newConnection)
        {
            if (hmiTag.Prototype && oldConnection != newConnection)
            {
                // The old subscription is dropped first, and connectionObject is cleared even when
                // the object no longer exposes events, so the block below always resolves the new
                // connection.
                if (connectionEventsAttached)
                {
                    if (connectionObject is IHmiObjectEvents connectionEvents)
                    {
                        connectionEvents.ObjectChangedEvent -= HandleConnectionChanged;
                        connectionEvents.ObjectDeletedEvent -= HandleConnectionDeleted;
                        connectionEventsAttached            =  false;
                    }

                    connectionObject = null;
                }

                // Reached after a detach or when nothing was attached; if the new connection
                // object does not implement IHmiObjectEvents, the flag stays false and no handlers
                // are attached.
                if (!connectionEventsAttached)
                {
                    connectionObject = hmiTag.Connection.GetHmiObject(hmiTag.Context);
                    if (connectionObject is IHmiObjectEvents connectionEvents)
                    {
                        connectionEvents.ObjectChangedEvent += HandleConnectionChanged;
                        connectionEvents.ObjectDeletedEvent += HandleConnectionDeleted;
                        connectionEventsAttached            =  true;
                    }
                }
            }

            // Children receive the new connection before any of the tag's own properties change
            // below.
            UpdateChildProperty("Connection", newConnection);
            if (newConnection.IsEmpty)
            {
                hmiTag.Symbol = HmiObjectHandle.Empty;
                // With no connection, the symbol is dropped, and job numbers from 1 to 100
                // inclusive are reset to 0; other job numbers are kept.
                if (1 <= hmiTag.JobNumber && 100 >= hmiTag.JobNumber)
                {
                    hmiTag.JobNumber = 0;
                }
            }

            // Only the PLC id of each connection is compared; the second out value is discarded.
            GetConnectionInfo(oldConnection, out var oldPlcId, out _);
            GetConnectionInfo(newConnection, out var newPlcId, out _);

            if (oldPlcId != newPlcId)
            {
                // The address is cleared only when the address service asks for it for the new PLC
                // and the tag is in the CreateObject undo state; other states keep the address.
                if (AddressService.ResetAddressOnPlcChange(newPlcId) && undoState == UndoOperation.CreateObject)
                {
                    hmiTag.Address = HmiObjectHandle.Empty;
                }
            }

            var oldDataType = hmiTag.DataType;
            var dataType = AdjustDataType(newPlcId, oldDataType);
            // When AdjustDataType keeps the same type, the address is adjusted here; otherwise
            // only the new type is stored and AdjustAddress is not called in this method.
            if (oldDataType.Equals(dataType))
            {
                AdjustAddress(true);
            }
            else
            {
                hmiTag.DataType = dataType;
            }

            // Access mode is set after the data type so that it reflects the final state of the
            // tag.
            if (oldPlcId != newPlcId)
            {
                UpdateAccessModeOnChangedConnection(newPlcId);
            }
        }

        /// <summary>
        /// Picks the access mode for a new PLC id. An imported symbolic S7 Plus address always
        /// stays Symbolic. Otherwise "Internal" gives ReadOnly and the drive id gives Symbolic. Any
        /// other id, null included, gives Absolute.
        /// </summary>
        private void UpdateAccessModeOnChangedConnection(string newPlcId)
        {
            AddressAccessMode newAccessMode;
            if (HasImportedS7PlusSymbolicAddress())
            {
                newAccessMode = AddressAccessMode.Symbolic;
            }
            else
            {
                newAccessMode = "Internal".Equals(newPlcId) ? AddressAccessMode.ReadOnly :
                    "SINAMICS Drive".Equals(newPlcId) ? AddressAccessMode.Symbolic : AddressAccessMode.Absolute;
            }

            hmiTag.AccessMode = newAccessMode;
        }

        /// <summary>
        /// Reacts to a new data type. The largest part runs only in the CreateObject undo state: it
        /// adjusts the address, length, array count, symbol, data log, start value, limits,
        /// multiplex entries and acquisition mode for the new type. Afterwards, array children or
        /// structure children are rebuilt or removed to match the new type; if the new type cannot
        /// be resolved, only old structure children are removed.
        /// </summary>
        private void DoDataTypeChangedInternal(HmiObjectHandle oldDataType, HmiObjectHandle newDataType)
        {
            // Cleared first so that the DataTypeInfoService read below works from the new type
            // rather than from values held for the old one.
            dataTypeInfoService = null;
            dataTypeObject = null;

            var dataTypeInfo = DataTypeInfoService;
            if (dataTypeInfo != null)
            {
                // if the DataType was changed by the user, internal DataTypes need some special handling
                if (this.undoState == UndoOperation.CreateObject)
                {
                    // System types carry no job number, so it is reset.
                    if (dataTypeInfo.InternalDataType == (int)InternalDataTypes.System)
                    {
                        hmiTag.JobNumber = 0;
                    }

                    // Length and ArrayCount are captured before the array count is forced to 1
                    // below; the string/array conversions later swap one for the other.
                    var oldLen = hmiTag.Length;
                    var oldArrayCount = hmiTag.ArrayCount;
                    switch ((InternalDataTypes)dataTypeInfo.InternalDataType)
                    {
                        case InternalDataTypes.Char:
                        case InternalDataTypes.WString:
                        case InternalDataTypes.WChar:
                            // Non-external char and string types are always scalar, so an array
                            // count is dropped to 1.
                            if (!dataTypeInfo.IsExternalStringType())
                            {
                                hmiTag.ArrayCount = 1;
                            }

                            break;
                    }

                    var dataType     = oldDataType.GetHmiObject(hmiTag.Context) as IDataTypeInfoService;
                    // A full address adjustment happens only when the old type is known, belongs
                    // to a different address space, and that space is not the internal one; for
                    // example, switching from an internal type passes false.
                    var asIdDiffs = dataType != null && dataType.AsId != dataTypeInfo.AsId && dataType.AsId != DataTypeConstants.InternalAsId;
                    if (asIdDiffs)
                    {
                        AdjustAddress(true);
                    }
                    else
                    {
                        AdjustAddress(false);
                    }

                    // sizeChanged marks a switch between two char-like types, or from an unknown
                    // type. arrayToConvert marks a scalar string becoming an array of the same
                    // address space. arrayByteSizeToStringSize marks an array of a non-string type
                    // becoming a string.
                    bool sizeChanged  = false;
                    bool arrayToConvert = false;
                    bool arrayByteSizeToStringSize = false;

                    switch ((InternalDataTypes)dataTypeInfo.InternalDataType)
                    {
                        case InternalDataTypes.Char:
                        case InternalDataTypes.WString:
                        case InternalDataTypes.WChar:
                            if (dataType != null)
                            {
                                switch ((InternalDataTypes)dataType.InternalDataType)
                                {
                                    case InternalDataTypes.Char:
                                    case InternalDataTypes.WString:
                                    case InternalDataTypes.WChar:
                                        sizeChanged = true;
                                        break;

                                    default:
                                        if (dataTypeInfo.AsId == dataType.AsId && 1 < oldArrayCount && AddressService != null)
                                        {
                                            // The address service decides whether the old array of
                                            // elements can become a string of the new type; only
                                            // arrays with more than one element are candidates.
                                            if (AddressService.ShouldConvertArrayToString(dataType.AsId, dataType.AsTypeId, dataTypeInfo.AsTypeId))
                                            {
                                                arrayByteSizeToStringSize = true;
                                            }
                                        }

                                        break;
                                }
                            }
                            else
                            {
                                sizeChanged = true;
                            }

                            break;

                        default:
                            if (dataType != null)
                            {
                                switch ((InternalDataTypes)dataType.InternalDataType)
                                {
                                    case InternalDataTypes.Char:
                                    case InternalDataTypes.WString:
                                    case InternalDataTypes.WChar:
                                        if (dataTypeInfo.AsId == dataType.AsId && 1 == oldArrayCount && AddressService != null && AddressService.ShouldConvertStringToArray(dataType.AsId, dataType.AsTypeId, dataTypeInfo.AsTypeId))
                                        {
                                            arrayToConvert = true;
                                        }

                                        break;
                                }
                            }

                            break;
                    }

                    // For an array-to-string conversion, the element count becomes the string
                    // length, for example an array of 10 bytes becomes a string of Length 10.
                    // Structure elements keep the computed length instead.
                    if (arrayByteSizeToStringSize && !hmiTag.IsStructureElement)
                    {
                        hmiTag.Length = oldArrayCount;
                    }
                    else
                    {
                        hmiTag.Length = CalculateLength(dataTypeInfo, sizeChanged);
                    }

                    if (arrayToConvert && !hmiTag.IsStructureElement)
                    {
                        // For the reverse conversion, the old string length becomes the element
                        // count, so a string of Length 10 becomes 10 elements.
                        hmiTag.ArrayCount = oldLen;
                    }

                    // After a string/array conversion the symbol is always kept. Otherwise it is
                    // cleared when the symbol is not in a tag update and either the old type is
                    // unknown or ResetSymbolOnPlcChange asks for it.
                    if (!arrayToConvert && !arrayByteSizeToStringSize)
                    {
                        var symbolHndl = hmiTag.Symbol;
                        if (symbolHndl.GetHmiBaseObject(hmiTag.Context) is IHmiSymbol symbol && !symbol.TagUpdateState)
                        {
                            if (dataType == null || dataTypeInfo == null || ResetSymbolOnPlcChange(dataType.AsId, dataTypeInfo.AsId))
                            {
                                hmiTag.Symbol = HmiObjectHandle.Empty;
                            }
                        }
                    }

                    // Runs after Length and ArrayCount have both reached their new values.
                    CheckArrayCount();
                    switch ((InternalDataTypes)dataTypeInfo.InternalDataType)
                    {
                        case InternalDataTypes.Char:
                        case InternalDataTypes.WString:
                        case InternalDataTypes.Bool:
                        case InternalDataTypes.System:
                            // These types cannot keep a data log, so any assigned log is detached.
                            var logHndl = hmiTag.DataLog;
                            if (!logHndl.IsEmpty)
                            {
                                hmiTag.DataLog = HmiObjectHandle.Empty;
                            }

                            break;
                    }

                    // A null start value is treated as empty, so the checks below never see null.
                    var value   = hmiTag.StartValue != null ? hmiTag.StartValue : string.Empty;
                    switch ((InternalDataTypes)dataTypeInfo.InternalDataType)
                    {
                        case InternalDataTypes.Char:
                        case InternalDataTypes.WString:
                        case InternalDataTypes.WChar:
                            // add a StartValue which is compatible to the new type
                            hmiTag.StartValue = string.Empty;
                            break;

                        case InternalDataTypes.Date:
                        case InternalDataTypes.Time:
                        case InternalDataTypes.Time_of_day:
                            // A date or time start value that parses in invariant culture is kept;
                            // anything else, including empty, is replaced by a fixed default
                            // formatted in invariant culture.
                            if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time))
                            {
                                hmiTag.StartValue = DateTime.Parse("01.01.2000 12:00:00", CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                            }

                            break;

                        default:
                            // An empty start value is kept for all other types; a non-empty one
                            // survives only if the new type validates it.
                            if (!string.IsNullOrEmpty(value))
                            {
                                if (!dataTypeInfo.ValidateValue(value))
                                {
                                    hmiTag.StartValue = string.Empty;
                                }
                            }

                            break;
                    }

                    // When the new type allows no limits, all four limit handles are cleared
                    // together.
                    if (!IsLimitAllowed(dataTypeInfo))
                    {
                        hmiTag.LimitLow = HmiObjectHandle.Empty;
                        hmiTag.LimitLowHigh = HmiObjectHandle.Empty;
                        hmiTag.LimitHighLow = HmiObjectHandle.Empty;
                        hmiTag.LimitHigh = HmiObjectHandle.Empty;
                    }

                    // Multiplex entries that reference this tag make their parent re-derive its
                    // data type. This happens only when the manager implements the internal
                    // interface.
                    if (hmiTag.BackReferences != null && MultiplexEntryManager is IHmiMultiplexEntryManagerInternal)
                    {
                        foreach (HmiObjectReferences.Reference reference in hmiTag.BackReferences)
                        {
                            if (reference != null && reference.Handle.HmiType.IsMultiplexEntry())
                            {
                                if ((reference.Handle.GetHmiBaseObject(hmiTag.Context) is IHmiObject multiplexEntry))
                                {
                                    ((IHmiMultiplexEntryManagerInternal)MultiplexEntryManager).AdjustMuxDataType(multiplexEntry.Parent);
                                }
                            }
                        }
                    }

                    // Structure tags are switched to cyclic and on-demand acquisition.
                    if (newDataType.HmiType.IsStructure())
                    {
                        hmiTag.AcquisitionTriggerMode = AcquisitionModes.CyclicAndOnDemand;
                    }
                }

                // This part runs in every undo state. Array children are rebuilt only during
                // CreateObject: the count is set, the new type is pushed to the children, and
                // their offsets are recomputed.
                if (hmiTag.ArrayCount > 1)
                {
                    // recreate array childs
                    if (undoState == UndoOperation.CreateObject)
                    {
                        hmiTag.ChildCount = hmiTag.ArrayCount;
                        UpdateChildProperty("DataType", newDataType);
                        DoAddressChangedInternal();
                    }
                }
                else if (hmiTag.Manager != null)
                {
                    // first delete array childs if necessary
                    if (oldDataType.HmiType.IsStructure())
                    {
                        // Children are created with undeletable set, so the flag is cleared before
                        // each Delete; ChildCount is zeroed before the deletions.
                        hmiTag.ChildCount = 0;
                        // remove all children
                        var ms = TagChildSelector.Create(hmiTag.Handle, "SortIndex ASC");
                        var childObjs = DAHelper.LoadObjects(hmiTag.Manager, ms, true);
                        foreach (IHmiObject childObj in childObjs)
                        {
                            childObj.Undeletable = false;
                            childObj.Delete();
                        }

                        OnChildrenRemoved();
                    }

                    // A scalar structure type gets one child per structure entry.
                    if (dataTypeInfo.IsStructure())
                    {
                        UpdateStructureEntries();
                    }
                }
            }
            else
            {
                // first delete array childs if necessary
                if (hmiTag.Manager != null && oldDataType.HmiType.IsStructure())
                {
                    // With the new type unresolved, structure children of the old type are still
                    // removed, but nothing new is created.
                    hmiTag.ChildCount = 0;
                    // remove all children
                    var ms = TagChildSelector.Create(hmiTag.Handle, "SortIndex ASC");
                    var childObjs = DAHelper.LoadObjects(hmiTag.Manager, ms, true);
                    foreach (IHmiObject childObj in childObjs)
                    {
                        childObj.Undeletable = false;
                        childObj.Delete();
                    }

                    OnChildrenRemoved();
                }
            }
        }

        /// <summary>
        /// Reacts to a new array count after AdjustLength. A structure that becomes an array first
        /// loses its member children. Counts of 1 or less count as 0 array children. Growing adds
        /// children for the new indices; shrinking deletes those at or above the new count. An
        /// array that becomes a scalar structure gets its member children back.
        /// </summary>
        private void DoArrayCountChangedInternal(int oldCount, int newCount)
        {
            AdjustLength();
            if (DataTypeObject is IDataTypeInfoService dataTypeInfoService && this.hmiTag.Manager != null)
            {
                // Member children of a scalar structure are removed before array elements are
                // added, so the two kinds never coexist.
                if (dataTypeInfoService.IsStructure() && 1 >= oldCount && 1 < newCount)
                {
                    hmiTag.ChildCount = 0;
                    // remove all children
                    var ms = TagChildSelector.Create(hmiTag.Handle, "SortIndex ASC");
                    var childObjs = DAHelper.LoadObjects(hmiTag.Manager, ms, true);
                    foreach (IHmiObject childObj in childObjs)
                    {
                        childObj.Undeletable = false;
                        childObj.Delete();
                    }

                    OnChildrenRemoved();
                }

                // For example, going from 1 to 3 becomes 0 to 3 and creates indices 0, 1 and 2;
                // going from 3 to 1 becomes 3 to 0 and deletes every child.
                newCount = 1 < newCount ? newCount : 0;
                oldCount = 1 < oldCount ? oldCount : 0;
                if (oldCount < newCount)
                {
                    var byteOffset = 0;
                    var bitOffset = 0;
                    var bitLength = 0;
                    var byteCount = dataTypeInfoService.ByteCount;
                    // A bit stride is used only for types without a byte size.
                    if (byteCount == 0 && dataTypeInfoService is IDataTypeBitInfoService)
                    {
                        bitLength = ((IDataTypeBitInfoService)dataTypeInfoService).BitCount;
                    }

                    var isExternalStringtType = dataTypeInfoService.IsExternalStringType();
                    // Each child's Length: the tag's total Length for external strings, otherwise
                    // CalculateLength with sizeChanged set.
                    var byteSize = isExternalStringtType ? hmiTag.Length : CalculateLength(dataTypeInfoService, true);
                    if ((int)InternalDataTypes.String == dataTypeInfoService.InternalDataType || isExternalStringtType)
                    {
                        // String elements split the total length over the elements, and that share
                        // is also the byte stride, for example Length 40 over 4 elements gives 10.
                        byteSize = (isExternalStringtType ? hmiTag.Length : byteSize) / hmiTag.ArrayCount;
                        byteCount = byteSize;
                    }
                    else if (dataTypeInfoService.IsExternalStringType())
                    {
                        byteCount = byteSize;
                    }

                    for (var sortIdx = oldCount; sortIdx < newCount; sortIdx++)
                    {
                        var name = BuildArrayChildName(this.hmiTag.Name, sortIdx);
                        // Because byteCount is fixed for the whole loop, only one of the two
                        // offsets ever grows; the other stays zero.
                        if (byteCount == 0)
                        {
                            bitOffset = bitLength * sortIdx;
                        }
                        else
                        {
                            byteOffset = byteCount * sortIdx;
                        }

                        // Each new element is undeletable and gets the per-element length;
                        // elements of a structure array also get ChildCount equal to the number of
                        // structure entries of the type.
                        IDictionary values = new ListDictionary();
                        values.Add("SortIndex", sortIdx);
                        values.Add("undeletable", true);
                        values.Add("Length", byteSize);
                        if (this.hmiTag.DataType.HmiType.IsStructure())
                        {
                            if (this.StructureEntryManager is IHmiObjectManagerCollections objColMgr)
                            {
                                var ms = ParentSelector.Create(this.hmiTag.DataType, "StructIndex ASC");
                                var col = objColMgr.GetDynamicCollection(null, ms, false);
                                values.Add("ChildCount", col.Count);
                            }
                        }

                        // When a child model exists, the child returned by UpdateChild is used, or
                        // one is built with CreateArrayChild when none is returned; it gets its
                        // offsets and joins the model.
                        var childObj = UpdateChild(this.hmiTag, name, sortIdx, values, byteOffset, bitOffset);
                        if (this.childModel != null)
                        {
                            var child = childObj != null ? childObj : this.CreateArrayChild(byteSize, sortIdx);
                            ChangeChildAddressOffsets(child as IHmiTag, byteOffset, bitOffset);
                            AddChildToModel(child);
                        }
                    }

                    // ChildCount is set after all children exist; OnChildrenAdded fires only when
                    // the tag had no array children before.
                    hmiTag.ChildCount = newCount;
                    if (oldCount == 0)
                    {
                        OnChildrenAdded();
                    }
                }
                else
                {
                    hmiTag.ChildCount = newCount;

                    // remove superfluous children
                    var ms = TagChildSelector.Create(hmiTag.Handle, "SortIndex ASC");
                    // The filter keeps SortIndex greater than newCount - 1, that is every index
                    // from newCount up; a newCount of 0 gives -1 and selects all children.
                    ms.AddFilter(new SortIndexFilter(newCount - 1, CompareOperator.GreaterThan));
                    var childObjs = DAHelper.LoadObjects(hmiTag.Manager, ms, true);
                    foreach (IHmiObject childObj in childObjs)
                    {
                        var childId = childObj.Id;
                        ((TagManager)hmiTag.Manager).RemoveFromTemporaryChildCache(childId);
                        childObj.Undeletable = false;
                        childObj.Delete();
                    }

                    // OnChildrenRemoved fires only when the last array children go away, not for a
                    // partial shrink.
                    if (0 == newCount && 0 != oldCount)
                    {
                        OnChildrenRemoved();
                    }
                    if (this.childModel != null) 
                    {
                        // The child model is discarded on any shrink, including one that keeps
                        // some children.
                        this.ClearChildModel(); 
                    }
                }

                // An array of a structure that becomes scalar gets its member children again,
                // after the array children were deleted above.
                if (dataTypeInfoService.IsStructure() && 1 < oldCount && 1 >= newCount)
                {
                    UpdateStructureEntries();
                }
            }
        }

        /// <summary>
        /// Rebuilds one child per array element from the base object of the tag's type, using the
        /// same index-times-stride offsets as DoArrayCountChangedInternal. Each child is passed to
        /// UpdateChild with -1 instead of its index. Afterwards ChildCount and OnChildrenAdded are
        /// updated. It does nothing for scalar tags or tags without a manager.
        /// </summary>
        private void RecreateArrayChildren()
        {
            int arrayCnt = hmiTag.ArrayCount;
            if (1 < arrayCnt && hmiTag.Manager != null && DataTypeInfoService is IHmiObject)
            {
                IDataTypeInfoService dataType = ((IHmiObject)DataTypeInfoService).BaseHmiObject as IDataTypeInfoService;
                if (dataType != null)
                {
                    var byteOffset = 0;
                    var bitOffset = 0;
                    var bitLength = 0;
                    var byteCount = dataType.ByteCount;
                    if (byteCount == 0 && dataType is IDataTypeBitInfoService)
                    {
                        bitLength = ((IDataTypeBitInfoService)dataType).BitCount;
                    }

                    for (var sortIdx = 0; sortIdx < arrayCnt; sortIdx++)
                    {
                        // Both offsets are reset each iteration, so only the one chosen below is
                        // non-zero.
                        byteOffset = 0;
                        bitOffset = 0;
                        var name = BuildArrayChildName(this.hmiTag.Name, sortIdx);
                        if (byteCount == 0)
                        {
                            bitOffset = bitLength * sortIdx;
                        }
                        else
                        {
                            byteOffset = byteCount * sortIdx;
                        }

                        IDictionary values = new ListDictionary();
                        values.Add("SortIndex", sortIdx);
                        values.Add("undeletable", true);
                        UpdateChild(this.hmiTag, name, -1, values, byteOffset, bitOffset);
                    }
                }

                hmiTag.ChildCount = arrayCnt;
                OnChildrenAdded();
            }
        }

        /// <summary>
        /// Rebuilds member children only when the current type resolves and is a structure;
        /// otherwise nothing changes.
        /// </summary>
        private void RecreateStructureChildren()
        {
            IDataTypeInfoService dataType = DataTypeInfoService;
            if (dataType != null && dataType.IsStructure())
            {
                UpdateStructureEntries();
            }
        }

        /// <summary>
        /// Creates one child per structure entry, read in StructIndex order through the structure
        /// entry manager. Entries that do not resolve to an IHmiStructureEntry are skipped, but
        /// ChildCount still uses the full entry count. Nothing happens when the collection is null
        /// or empty.
        /// </summary>
        private void UpdateStructureEntries()
        {
            if (DataTypeObject is IHmiStructure structure)
            {
                var dynamicSelector = ParentSelector.Create(structure.Handle, "StructIndex ASC");
                if (this.StructureEntryManager is IHmiObjectManagerCollections objColMgr)
                {
                    var structEntryCol = objColMgr.GetDynamicCollection(null, dynamicSelector, false);
                    if (structEntryCol != null && 0 < structEntryCol.Count)
                    {
                        foreach (IHmiObject obj in structEntryCol)
                        {
                            if (obj?.BaseHmiObject is IHmiStructureEntry structEntry)
                            {
                                CreateStructureEntry(structEntry);
                            }
                        }

                        // Dropping the model makes the next model access build it again from the
                        // new children.
                        this.childModel = null; // to force a new model creation
                        hmiTag.ChildCount = structEntryCol.Count;
                        // When the handle resolves to a different HmiTag object than hmiTag, that
                        // base tag gets the same model reset and child count, so both stay
                        // consistent.
                        if (hmiTag.Handle.GetHmiBaseObject(hmiTag.Context) is HmiTag baseTag && baseTag != hmiTag)
                        {
                            baseTag.TagCore.childModel = null;
                            baseTag.ChildCount = structEntryCol.Count;
                        }

                        OnChildrenAdded();
                    }
                }
            }
        }

        /// <summary>
        /// Builds or updates one member child by copying the entry's type, limits, scaling, length,
        /// start value and index, plus this tag's connection. A nested structure member gets
        /// ChildCount from its own entry count. An array member gets its ArrayCount. Offsets come
        /// from the entry. A null entry returns null.
        /// </summary>
        private IHmiObject CreateStructureEntry(IHmiStructureEntry structEntry)
        {
            if (structEntry != null)
            {
                IDictionary values = new ListDictionary();
                values.Add("ArrayCount", structEntry.ArrayCount);
                values.Add("Connection", hmiTag.Connection);
                values.Add("DataType", structEntry.DataType);
                values.Add("LimitHigh", structEntry.LimitHigh);
                values.Add("LimitHighLow", structEntry.LimitHighLow);
                values.Add("LimitLowHigh", structEntry.LimitLowHigh);
                values.Add("LimitLow", structEntry.LimitLow);
                values.Add("LinearScaling", structEntry.LinearScaling);
                values.Add("Length", structEntry.Length);
                values.Add("ScalingASHigh", structEntry.ScalingASHigh);
                values.Add("ScalingASLow", structEntry.ScalingASLow);
                values.Add("ScalingOSHigh", structEntry.ScalingOSHigh);
                values.Add("ScalingOSLow", structEntry.ScalingOSLow);
                values.Add("StartValue", structEntry.StartValue);
                values.Add("SortIndex", structEntry.StructIndex);
                values.Add("StructureEntry", structEntry.Handle);
                values.Add("undeletable", true);
                // open for stucts with arrays and structs in structs
                if (structEntry.DataType.HmiType.IsStructure() && this.StructureEntryManager is IHmiObjectManagerCollections objColMgr)
                {
                    var ms = ParentSelector.Create(structEntry.DataType, "StructIndex ASC");
                    var col = objColMgr.GetDynamicCollection(null, ms, false);
                    values.Add("ChildCount", col.Count);
                }
                else if (1 < structEntry.ArrayCount)
                {
                    values.Add("ChildCount", structEntry.ArrayCount);
                }

                // The child is named after the structure entry, not by BuildArrayChildName, and -1
                // is passed in place of a sort index.
                return UpdateChild(hmiTag, structEntry.Name, -1, values, structEntry.StructOffset, structEntry.StructBitOffset);
            }

            return null;
        }
    }

}
