/*
 * Holds the per-tag logic that the tag's property events call, for one HmiTag passed to the
 * constructor. The "Changing" handlers adjust or replace a proposed value before it is stored:
 * array count, limit, job number. The "Changed" handlers spread the effects of a stored value to
 * array children, the address, analog messages, the logging cycle and structure-entry overrides.
 * The handlers share the undoState gate and the modifiedProperties list, and most of them skip
 * validation while an undo runs or while a non-prototype tag is still being created. For external
 * string arrays, several handlers capture whether the array was continuous before the change, so
 * that TransformStringArrayChild can delete or convert the children afterwards.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Communication;
using Siemens.Welrator.Hmi.Utah.Cycles;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    public partial class TagCore
    {
        private int previousJobNumber;

        /// <summary>
        /// The tag this core works for, set once by the constructor; every handler reads and writes
        /// its properties directly.
        /// </summary>
        protected HmiTag hmiTag;

        private IAddressService addressService;
        private IHmiObjectManagerDataAccess dataTypeManager;

        private IHmiObjectManagerDataAccess multiplexEntryManager;

        private IHmiObjectManagerDataAccess structureEntryManager;

        private ISymbolManager symbolManager;

        protected IServiceProvider dataTypeInfoService;

        protected IHmiObject dataTypeObject;

        /// <summary>
        /// Cached entry object for the tag's structure entry; DoStructureEntryChanged sets it to
        /// null whenever the entry handle changes.
        /// </summary>
        protected IPropertyAccess structureEntryObject;

        private IHmiObject connectionObject;

        private bool connectionEventsAttached;

        /// <summary>
        /// Names of structure-entry properties this tag has overridden. It is null while the tag
        /// has no structure entry. InternalSetProperty adds a name the first time it is written,
        /// and from then on InternalGetProperty stops supplying the entry's value for that name.
        /// </summary>
        private IList modifiedProperties;
        private ICollectionModel childModel;

        /// <summary>
        /// Any value other than None makes the array-count and limit "Changing" handlers return at
        /// once, and makes the "Changed" handlers skip their validity updates.
        /// </summary>
        private UndoOperation undoState = UndoOperation.None;
        /// <summary>
        /// Static, so these constraint objects are shared by every TagCore instance rather than
        /// held per tag.
        /// </summary>
        private static IUserInputConstraints scalingConstraints;
        private static IUserInputConstraints jobNumberConstraints;
        private static IUserInputConstraints objectNameConstraints;
        private bool externalConnectionChange;
        private const string emptyMessageText = @"<text></text>";
        private const string FreePortConnectionName = "Free Serial Protocol";
        private bool inReferredObjectChanged = false;
        private IGuidList idStack;

        /// <summary>
        /// No null check is made, and every later handler dereferences hmiTag.
        /// </summary>
        public TagCore(HmiTag hmiTag)
        {
            this.hmiTag = hmiTag;
        }
        /// <summary>
        /// Releases the child model when the garbage collector finalizes this core, so it runs on
        /// the finalizer thread with no ordering against other objects.
        /// </summary>
        ~TagCore()
        {
            DisposeChildModel();
        }

        #region property access methods

        /// <summary>
        /// Supplies a value inherited from the structure entry only when all of these hold: the
        /// name is in changeableStructureEntryProperties, an entry object exists, the override list
        /// exists, and the name has not been overridden yet. In every other case it returns false
        /// with a null result, which tells the caller that no value is supplied here.
        /// </summary>
        public virtual bool InternalGetProperty(String propertyName, out Object result)
        {
            bool retVal = false;
            result = null;

            // ArrayCount is never inherited for a single child tag, so the caller's own value
            // applies.
            if (propertyName.Equals("ArrayCount") && TagChildTypes.Single == this.TagChildType)
            {
                return retVal;
            }

            if (changeableStructureEntryProperties.Contains(propertyName))
            {
                IPropertyAccess entryObject = StructureEntryObject;
                if (entryObject != null)
                {
                    if (modifiedProperties != null)
                    {
                        if (!(modifiedProperties.Contains(propertyName)))
                        {
                            // UseMultiplexing is reported as false rather than read from the
                            // entry.
                            if (propertyName.Equals("UseMultiplexing"))
                            {
                                result = false;
                            }
                            else
                            {
                                result = entryObject[propertyName];
                            }
                            retVal = true;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Records the first write of an entry-backed property as an override, so reads of that
        /// name no longer inherit from the entry. Returns false in every case, so the write itself
        /// is not taken over here.
        /// </summary>
        public virtual bool InternalSetProperty(String propertyName, Object newValue)
        {
            bool retVal = false;

            if (changeableStructureEntryProperties.Contains(propertyName))
            {
                if (modifiedProperties != null)
                {
                    if (!(modifiedProperties.Contains(propertyName)))
                    {
                        modifiedProperties.Add(propertyName);
                        // Re-run after every change to the list, as DoStructureEntryChanged also
                        // does at its end.
                        ModifiedProperties2HashTable();
                    }
                }
            }
            return retVal;
        }

        #endregion

        /// <summary>
        /// Tells the framework the hmiTag is in a state where it is ok to access, modify its child properties.
        /// </summary>
        public virtual bool PrepareModification
        {
            get { return true; }
        }

        /// <summary>
        /// Tells the framework it is ok to modify a back reference object.  The back reference may reside 
        /// in a different project.  
        /// </summary>
        public virtual bool ModifyBackReferences
        {
            get { return true; }
        }

        /// <summary>
        /// Called in HmiTagEventSource.ArrayCountChanging.
        /// </summary>
        /// <param name="oldValue">old ArrayCount value</param>
        /// <param name="newValue">Reference to new ArrayCount newValue, which may be changed within this function if the original value was invalid.</param>
        public void DoArrayCountChanging(int oldValue, ref int newValue)
        {
            // The proposed count is forced to 1 when the array is not valid, and a count below 1
            // becomes 1. Anything above the device- and driver-adjusted maximum is clamped to that
            // maximum, except for array-as-string types. Example: with a maximum of 5000, a
            // proposed 6000 becomes 5000, and a proposed 0 becomes 1 and returns early.
            if (undoState != UndoOperation.None || (!hmiTag.Prototype && hmiTag.Creating)) return;

            if (!IsArrayValid())
            {
                newValue = 1;
            }

            if (newValue < 1)
            {
                newValue = 1;
                return;
            }

            // 5000 is the default handed to GetMaxValue, and the device and driver adjustment may
            // lower or raise it in place.
            int maxValue = GetMaxValue("ArrayCount", 5000);
            AdjustDeviceAndDriverDependentMaxArrayCount(ref maxValue);
            if (newValue > maxValue)
            {
                //Allow arrays bigger than 5000 elements for external string!
                if (DataTypeInfoService?.ArrayAsString != true)
                {
                    newValue = maxValue;
                }
            }
        }

        /// <summary>
        /// Called in HmiTagEventSource.LimitChanging function.
        /// </summary>
        public void DoLimitChanging(HmiObjectHandle oldValue, ref HmiObjectHandle newValue)
        {
            // Acts only when the old limit is a constant-value object and the new limit is
            // something else, for example a tag. In that case the old constant object is deleted.
            // newValue itself is never changed; newLimitValue is local and only used to choose
            // which object to delete.
            if (undoState != UndoOperation.None || (!hmiTag.Prototype && hmiTag.Creating)) return;

            HmiObjectHandle newLimitValue = oldValue;
            if (TypeResolver.IsConstValue(newLimitValue.HmiType))
            {
                if (newValue != oldValue)
                {
                    newLimitValue = newValue;
                    if (!TypeResolver.IsConstValue(newLimitValue.HmiType))
                    {
                        newLimitValue = oldValue;
                        IHmiObject hmiObject = newLimitValue.GetHmiObject(hmiTag.Context);
                        if (hmiObject != null)
                        {
                            // Undeletable is cleared before Delete, the same pattern this class
                            // uses wherever it deletes objects.
                            hmiObject.Undeletable = false;
                            hmiObject.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called in HmiTagEventSource.JobNumberChanging function.
        /// </summary>
        public void DoJobNumberChanging(int oldValue, ref int newValue)
        {
            // Unlike the other Changing handlers, this one is not gated by undoState. The number
            // range 1 to 100 is reserved per device.
            if (!hmiTag.Prototype && hmiTag.Creating) return;

            // The old number is freed first, so the tag may get its own number back from the
            // search below. A number outside 1 to 100, such as 0 or 150, is neither freed nor
            // reserved.
            if (1 <= oldValue && 100 >= oldValue)
            {
                UniqueNumber.FreeDeviceSpecificUniqueNumber(this.hmiTag, "JobNumber", oldValue);
            }
            if (1 <= newValue && 100 >= newValue)
            {
                // The search may return a different number than proposed, and that result replaces
                // the value being stored.
                newValue = UniqueNumber.FindDeviceSpecificUniqueNumber(this.hmiTag, "JobNumber", newValue);
            }
        }

        /// <summary>
        /// For an external string type with more than one element, the tag's total Length is split
        /// evenly across its children, and then the address is readjusted without validation. The
        /// oldValue and newValue arguments are not used; the current hmiTag.Length is read instead.
        /// </summary>
        public void DoLengthChanged(int oldValue, int newValue)
        {
            if (DataTypeInfoService?.IsExternalStringType() == true && hmiTag.ArrayCount > 1)
            {
                MemberSelector selector = TagChildSelector.Create(this.hmiTag.Handle, "SortIndex ASC");
                IList childTags = DAHelper.LoadObjects(this.hmiTag.Manager, selector, true);

                // Integer division: Length 508 with ArrayCount 2 gives 254 per child, and 509
                // would also give 254.
                int fieldLength = hmiTag.Length / hmiTag.ArrayCount;
                foreach (object obj in childTags)
                {
                    if (obj is HmiTag childTag)
                    {
                        // Children whose core is an ArrayChildProxyCore are left unchanged.
                        if (!(childTag.TagCore is ArrayChildProxyCore))
                        {
                            childTag.Length = fieldLength;
                        }
                    }
                }
                AdjustAddress(false);
            }
        }

        #region do after property changed methods

        /// <summary>
        /// Called in HmiTagEventSource.ArrayCountChanged function.
        /// </summary>
        public void DoArrayCountChanged(int oldValue, int newValue)
        {
            // Computed with oldValue before anything else runs, because TransformStringArrayChild
            // compares the state before the change with the state after it.
            var wasExternalStringArrayContinuous = IsExternalStringArrayContinuous(hmiTag.AcquisitionTriggerMode, DataTypeInfoService?.IsExternalStringType(), oldValue);
            if (undoState == UndoOperation.None && (hmiTag.Prototype || !hmiTag.Creating))
            {
                UpdateAreaPointerValid();
                UpdateIsArray();
                UpdateTrendBufferValid();
            }
            // In an import project the internal array-count handling is skipped, but the
            // notification and child transformation below still run.
            if (!HmiObjectConstants.IsImportProject(hmiTag.Context))
            {
                DoArrayCountChangedInternal(oldValue, newValue);
            }
            if (oldValue != newValue)
            {
                // The old count is passed so that listeners of the iterator-related change can see
                // the previous value.
                hmiTag.BaseOnObjectChanged(AffectedCategories.IteratorRelated, "ArrayCount", oldValue);
            }

            TransformStringArrayChild(wasExternalStringArrayContinuous);
        }

        /// <summary>
        /// Called in HmiTagEventSource.DataTypeChanged function.
        /// </summary>
        public void DoDataTypeChanged(HmiObjectHandle oldValue, HmiObjectHandle newValue)
        {
            // Uses the old data type handle, because by now hmiTag already carries the new type,
            // and the pre-change continuity state must come from the old one.
            var wasExternalStringArrayContinuous = IsExternalStringArrayContinuous(hmiTag.AcquisitionTriggerMode, (oldValue.GetHmiBaseObject(hmiTag.Context) as IDataTypeInfoService)?.IsExternalStringType(), hmiTag.ArrayCount);

            DoDataTypeChangedInternal(oldValue, newValue);
            if (undoState == UndoOperation.None && (hmiTag.Prototype || !hmiTag.Creating))
            {
                CheckArrayCount();
                UpdateValidFlags();
            }

            TransformStringArrayChild(wasExternalStringArrayContinuous);

            // A top-level SYS_CAM structure tag, one that is not an array, an array element or a
            // structure element, is switched to PowerTag acquisition.
            if ((hmiTag.IsStructure && (hmiTag.DataType.GetHmiObject(hmiTag.Context) as IHmiStructure)?.Name == "SYS_CAM" && !hmiTag.IsArray && !hmiTag.IsArrayElement && !hmiTag.IsStructureElement))
            {
                hmiTag.AcquisitionTriggerMode = AcquisitionModes.PowerTag;
            }

        }

        /// <summary>
        /// Called in HmiTagEventSource.ConnectionChanged function.
        /// </summary>
        public void DoConnectionChanged(HmiObjectHandle oldValue, HmiObjectHandle newValue)
        {
            DoConnectionChangedInternal(oldValue, newValue);

            string newProtocol, oldProtocol, newId;

            // Only the protocols are compared; the third out value is overwritten by the second
            // call and not used.
            this.GetConnectionInfo(oldValue, out oldProtocol, out newId);

            this.GetConnectionInfo(newValue, out newProtocol, out newId);

            // When the PLC family changes in the way ResetSymbolOnPlcChange checks, the symbol is
            // invalidated with the SYMBOL_SET_INVALID_CPU reason for the new protocol.
            if (ResetSymbolOnPlcChange(oldProtocol, newProtocol))
            {
                HandleSymbolOnChangedConnection(ValidationReason.SYMBOL_SET_INVALID_CPU, newProtocol);
            }
        }

        /// <summary>
        /// Called in HmiTagEventSource.AddressChanged function.
        /// </summary>
        public void DoAddressChanged()
        {
            DoAddressChangedInternal();
            if (undoState == UndoOperation.None && (hmiTag.Prototype || !hmiTag.Creating))
            {
                CheckArrayCount();
                UpdateAreaPointerValid();
            }
        }

        /// <summary>
        /// Called in HmiTagEventSource.StartValueChanged function.
        /// </summary>
        public void DoStartValueChanged(String oldValue, String newValue)
        {
            // Structures do not push their start value to children.
            if (this.DataTypeInfoService?.IsStructure() == true) return;

            UpdateArrayChildProperty("StartValue", newValue);
        }

        /// <summary>
        /// Called in HmiTagEventSource.SymbolChanged function.
        /// </summary>
        public void DoSymbolChanged(HmiObjectHandle oldValue, HmiObjectHandle newValue)
        {
            // Removing a symbol clears the address only when the connection's protocol is not the
            // internal one and the address service disables address editing for that protocol.
            // Assigning a non-empty symbol lets the symbol object handle the change for this tag.
            if (newValue.IsEmpty && !oldValue.IsEmpty)
            {
                string info, protocol;
                GetConnectionInfo(hmiTag.Connection, out protocol, out info);
                if (DataTypeConstants.InternalAsId != protocol && (AddressService.DisableAddressEditing(protocol)))
                {
                    hmiTag.Address = HmiObjectHandle.Empty;
                }
            }
            else if (!newValue.IsEmpty)
            {
                if (newValue.GetHmiBaseObject(hmiTag.Context) is IHmiSymbol symbol)
                {
                    symbol.HandleSymbolChanged(hmiTag);
                }
            }
        }

        /// <summary>
        /// Called in HmiTagEventSource.LimitLowChanged function.
        /// </summary>
        public void DoLimitLowChanged(HmiObjectHandle oldValue, HmiObjectHandle newValue)
        {
            // A limit whose handle has no HmiType has been removed, so its message flag is
            // cleared. Otherwise the existing message is resynchronized with the new limit value.
            // The other three limit handlers follow the same pattern.
            if (null == newValue.HmiType)
            {
                if (hmiTag.LimitLowMessage)
                {
                    hmiTag.LimitLowMessage = false;
                }
            }
            else
            {
                SynchronizeAnalogMessage(hmiTag.LimitLowMessageHandle, hmiTag.LimitLow);
            }
        }

        /// <summary>
        /// Called in HmiTagEventSource.LimitLowMessageChanged function.
        /// </summary>
        public void DoLimitLowMessageChanged(bool oldValue, bool newValue)
        {
            // The handle returned by CreateAnalogMessage replaces the stored one. The final
            // argument is true for the two low-side limits (LimitLow, LimitLowHigh) and false for
            // the two high-side ones.
            hmiTag.LimitLowMessageHandle = CreateAnalogMessage(hmiTag.LimitLowMessageHandle, newValue, "LimitLowMessage", hmiTag.LimitLow, true);
        }

        /// <summary>
        /// Called in HmiTagEventSource.LimitLowHighChanged function.
        /// </summary>
        public void DoLimitLowHighChanged(HmiObjectHandle oldValue, HmiObjectHandle newValue)
        {
            if (null == newValue.HmiType)
            {
                if (hmiTag.LimitLowHighMessage)
                {
                    hmiTag.LimitLowHighMessage = false;
                }
            }
            else
            {
                SynchronizeAnalogMessage(hmiTag.LimitLowHighMessageHandle, hmiTag.LimitLowHigh);
            }
        }

        /// <summary>
        /// Called in HmiTagEventSource.LimitLowHighMessageChanged function.
        /// </summary>
        public void DoLimitLowHighMessageChanged(bool oldValue, bool newValue)
        {
            hmiTag.LimitLowHighMessageHandle = CreateAnalogMessage(hmiTag.LimitLowHighMessageHandle, newValue, "LimitLowHighMessage", hmiTag.LimitLowHigh, true);
        }

        /// <summary>
        /// Called in HmiTagEventSource.LimitHighLowChanged function.
        /// </summary>
        public void DoLimitHighLowChanged(HmiObjectHandle oldValue, HmiObjectHandle newValue)
        {
            if (null == newValue.HmiType)
            {
                if (hmiTag.LimitHighLowMessage)
                {
                    hmiTag.LimitHighLowMessage = false;
                }
            }
            else
            {
                SynchronizeAnalogMessage(hmiTag.LimitHighLowMessageHandle, hmiTag.LimitHighLow);
            }
        }

        /// <summary>
        /// Called in HmiTagEventSource.LimitHighLowMessageChanged function.
        /// </summary>
        public void DoLimitHighLowMessageChanged(bool oldValue, bool newValue)
        {
            hmiTag.LimitHighLowMessageHandle = CreateAnalogMessage(hmiTag.LimitHighLowMessageHandle, newValue, "LimitHighLowMessage", hmiTag.LimitHighLow, false);
        }

        /// <summary>
        /// Called in HmiTagEventSource.LimitHighChanged function.
        /// </summary>
        public void DoLimitHighChanged(HmiObjectHandle oldValue, HmiObjectHandle newValue)
        {
            if (null == newValue.HmiType)
            {
                if (hmiTag.LimitHighMessage)
                {
                    hmiTag.LimitHighMessage = false;
                }
            }
            else
            {
                SynchronizeAnalogMessage(hmiTag.LimitHighMessageHandle, hmiTag.LimitHigh);
            }
        }

        /// <summary>
        /// Called in HmiTagEventSource.LimitHighMessageChanged function.
        /// </summary>
        public void DoLimitHighMessageChanged(bool oldValue, bool newValue)
        {
            hmiTag.LimitHighMessageHandle = CreateAnalogMessage(hmiTag.LimitHighMessageHandle, newValue, "LimitHighMessage", hmiTag.LimitHigh, false);
        }


        /// <summary>
        /// Called in HmiTagEventSource.StructureEntryChanged function.
        /// </summary>
        public void DoStructureEntryChanged(HmiObjectHandle oldValue, HmiObjectHandle newValue)
        {
            // An existing override list is kept, not reset, when the tag moves from one non-empty
            // entry to another. It is dropped only when the entry becomes empty, and it is created
            // only when a first entry arrives.
            this.structureEntryObject = null;
            if (newValue.IsEmpty && modifiedProperties != null)
            {
                modifiedProperties.Clear();
                modifiedProperties = null;
            }
            else if ((!newValue.IsEmpty) && modifiedProperties == null)
            {
                modifiedProperties = new System.Collections.Specialized.StringCollection();
            }
            ModifiedProperties2HashTable();
        }

        /// <summary>
        /// Called in HmiTagEventSource.AcquisitionCycleChanged function.
        /// </summary>
        public void DoAcquisitionCycleChanged(HmiObjectHandle oldValue, HmiObjectHandle newValue)
        {
            UpdateChildProperty("AcquisitionCycle", newValue);
        }

        /// <summary>
        /// Called in HmiTagEventSource.AreaPointerValidChanged function.
        /// </summary>
        public void DoAreaPointerValidChanged(bool oldValue, bool newValue)
        {
            // Runs only on the false-to-true transition; clearing the flag does nothing here.
            if (newValue && !oldValue)
            {
                ForceAreaPointerValid();
            }
        }

        /// <summary>
        /// Called in HmiTagEventSource.UseMultiplexingChanged function.
        /// </summary>
        public void DoUseMultiplexingChanged(bool oldValue, bool newValue)
        {
            // Turning multiplexing on clears the connection, limits and start value, and sets
            // ArrayCount to 1. Turning it off restores these values only for a structure element:
            // the connection comes from the parent tag, and everything else comes from the
            // structure entry. Any other tag keeps its cleared values.
            if (newValue)
            {
                hmiTag.Connection = HmiObjectHandle.Empty;
                hmiTag.ArrayCount = 1;
                hmiTag.LimitLow = HmiObjectHandle.Empty;
                hmiTag.LimitLowHigh = HmiObjectHandle.Empty;
                hmiTag.LimitHighLow = HmiObjectHandle.Empty;
                hmiTag.LimitHigh = HmiObjectHandle.Empty;
                hmiTag.StartValue = string.Empty;
                // The mux data type is adjusted only when the manager implements the internal
                // multiplex interface.
                if (this.MultiplexEntryManager is IHmiMultiplexEntryManagerInternal)
                {
                    ((IHmiMultiplexEntryManagerInternal)(this.MultiplexEntryManager)).AdjustMuxDataType(hmiTag.Handle);
                }
            }
            else
            {
                if (hmiTag.IsStructureElement)
                {
                    IHmiStructureEntry structureEntry = hmiTag.StructureEntry.GetHmiBaseObject(hmiTag.Context) as IHmiStructureEntry;
                    hmiTag.Connection = ((IHmiTag)(hmiTag.ParentHmiObject.BaseHmiObject)).Connection;
                    // The direct casts require the structure entry to implement IHmiArray,
                    // IHmiTagProps and IHmiTagPropsBase.
                    hmiTag.ArrayCount = ((IHmiArray)structureEntry).ArrayCount;
                    hmiTag.LimitLow = ((IHmiTagProps)structureEntry).LimitLow;
                    hmiTag.LimitLowHigh = ((IHmiTagProps)structureEntry).LimitLowHigh;
                    hmiTag.LimitHighLow = ((IHmiTagProps)structureEntry).LimitHighLow;
                    hmiTag.LimitHigh = ((IHmiTagProps)structureEntry).LimitHigh;
                    hmiTag.StartValue = ((IHmiTagProps)structureEntry).StartValue;
                    hmiTag.DataType = ((IHmiTagPropsBase)structureEntry).DataType;
                }
            }
        }

        /// <summary>
        /// Called in HmiTagEventSource.AcquisitionTriggerModeChanged function.
        /// </summary>
        public void DoAcquisitionTriggerModeChanged(AcquisitionModes oldValue, AcquisitionModes newValue)
        {
            // Continuity is captured with the old trigger mode so that the child transformation at
            // the end can compare before and after.
            var wasExternalStringArrayContinuous = IsExternalStringArrayContinuous(oldValue, DataTypeInfoService?.IsExternalStringType(), hmiTag.ArrayCount);
            if (AcquisitionModes.PowerTag == newValue)
            {
                hmiTag.AcquisitionCycle = HmiObjectHandle.Empty;
            }
            else if ((AcquisitionModes.Cyclic == newValue) || (AcquisitionModes.ChangeDriven == newValue))
            {
                // Cyclic and change-driven modes need a cycle, so an empty one is filled from the
                // tag's prototype when a prototype exists.
                if (hmiTag.AcquisitionCycle.IsEmpty)
                {
                    IHmiTag prototype = hmiTag.Manager.GetHmiPrototype(hmiTag.Handle) as IHmiTag;
                    if (prototype != null)
                    {
                        hmiTag.AcquisitionCycle = prototype.AcquisitionCycle;
                    }
                }
            }
            // Switching into or out of ChangeDriven both set IsPowerTag to True.
            if ((AcquisitionModes.ChangeDriven == newValue) || (AcquisitionModes.ChangeDriven == oldValue))
            {
                hmiTag.IsPowerTag = BoolOrUndefined.True;
            }
            UpdateChildProperty("AcquisitionTriggerMode", newValue);

            TransformStringArrayChild(wasExternalStringArrayContinuous);
        }

        /// <summary>
        /// Called in HmiTagEventSource.DataLogChanged function.
        /// </summary>
        public void DoDataLogChanged(HmiObjectHandle oldValue, HmiObjectHandle newValue)
        {
            // Attaching a data log picks a logging cycle: the acquisition cycle itself when its
            // FullCycleTime is at least 5000, otherwise the object named "5 s" under the cycle's
            // parent. Example: a cycle with FullCycleTime 1000 leads to "5 s", and if that object
            // is not found, LoggingCycle is left unchanged. Detaching resets the logging cycle and
            // both value options to Constant with no tags.
            if (oldValue.IsEmpty && !newValue.IsEmpty)
            {
                HmiObjectHandle handle = hmiTag.AcquisitionCycle;
                if (!handle.IsEmpty)
                {
                    if (handle.GetHmiBaseObject(hmiTag.Context) is IHmiCycle cycle)
                    {
                        if (cycle.FullCycleTime >= 5000)
                        {
                            hmiTag.LoggingCycle = handle;
                        }
                        else
                        {
                            IHmiObjects objMngr = cycle.Manager;
                            if (objMngr != null)
                            {
                                IHmiObject defaultCycle = objMngr.GetHmiObject(cycle.Parent, "5 s");
                                if (defaultCycle != null)
                                {
                                    hmiTag.LoggingCycle = defaultCycle.Handle;
                                }
                            }
                        }
                    }
                }
            }
            else if (!oldValue.IsEmpty && newValue.IsEmpty)
            {
                hmiTag.LoggingCycle = HmiObjectHandle.Empty;
                hmiTag.UpperValueOption = ValueOptions.Constant;
                hmiTag.UpperValueTag = HmiObjectHandle.Empty;
                hmiTag.LowerValueOption = ValueOptions.Constant;
                hmiTag.LowerValueTag = HmiObjectHandle.Empty;
            }

            // The data log is pushed to the children for attach, detach and replace alike.
            UpdateChildProperty("DataLog", newValue);
        }

        public void DoAccessModeChanged(AddressAccessMode oldProperty, AddressAccessMode value)
        {
            UpdateChildProperty("AccessMode", value);
        }

        /// <summary>
        /// Runs after a change that can affect continuity. A tag that stops being a continuous
        /// external string array has its children loaded in SortIndex order and deleted, apart from
        /// those still referenced. While it is continuous, every child in ChildModel is converted
        /// to a tag, and this also happens when it was already continuous before the change.
        /// </summary>
        private void TransformStringArrayChild(bool oldIsExternalStringArrayContinuous)
        {
            if (hmiTag.ParentHmiObject.BaseHmiObject is IHmiTag)
            {
                // ArrayChildProxyCore is part of tag proxy
                return;
            }
            var isTrueStringArray = IsExternalStringArrayContinuous(hmiTag.AcquisitionTriggerMode, DataTypeInfoService?.IsExternalStringType(), hmiTag.ArrayCount);
            if (oldIsExternalStringArrayContinuous && !isTrueStringArray)
            {
                MemberSelector selector = TagChildSelector.Create(this.hmiTag.Handle, "SortIndex ASC");
                IList childTags = DAHelper.LoadObjects(this.hmiTag.Manager, selector, true);
                DeleteHmiObjectsWithoutBackReference(childTags);
            }
            else if (isTrueStringArray)
            {
                foreach (IHmiObject child in this.ChildModel)
                {
                    ConvertProxyToTag(child);
                }
            }
        }

        /// <summary>
        /// All three conditions must hold, and an unknown (null) external-string flag counts as
        /// false. Example: ChangeDriven with an external string type and count 2 gives true; the
        /// same with count 1 gives false.
        /// </summary>
        private bool IsExternalStringArrayContinuous(AcquisitionModes acquisitionModes, bool? isExternalStringType, int arrayCount)
        {
            return acquisitionModes == AcquisitionModes.ChangeDriven && (isExternalStringType ?? false) && arrayCount > 1;
        }

        /// <summary>
        /// A null or empty list returns before OnChildrenRemoved. Otherwise each object is deleted
        /// unless at least one of its back references resolves to an object state that is not
        /// marked Deleted. OnChildrenRemoved is then raised once, even if every object was kept.
        /// </summary>
        private void DeleteHmiObjectsWithoutBackReference(IList hmiObjects)
        {
            if (hmiObjects is null || hmiObjects.Count == 0)
            {
                return;
            }

            foreach (IHmiObject hmiObject in hmiObjects)
            {
                bool backReferenceFound = false;

                if (hmiObject is not null)
                {
                    var backRefs = (IHmiObjectReferencesEx)hmiObject.BackReferences;
                    if (backRefs?.Count > 0) // for tag proxy not all back references are registered (only regular tags are registered)
                    {
                        for (int j = 0; j < backRefs.Count; j++)
                        {
                            HmiObjectHandle backRef = backRefs[j];
                            if (backRef.GetHmiBaseObject(hmiObject.Context) is IHmiObjectState backtRefHmiState && !backtRefHmiState.Deleted)
                            {
                                backReferenceFound = true;
                                // One live reference is enough to keep the object, so the scan
                                // stops at the first one.
                                break;
                            }
                        }
                    }
                }

                if (!backReferenceFound)
                {
                    hmiObject.Undeletable = false;
                    hmiObject.Delete();
                }
            }

            OnChildrenRemoved();
        }

        #endregion
        /// <summary>
        /// Answers only the two data type info service types, by forwarding the request to
        /// DataTypeInfoService when it is itself an IServiceProvider; any other type, or a
        /// non-provider, yields null.
        /// </summary>
        public virtual object GetService(System.Type serviceType)
        {
            object retVal = null;
            if (serviceType == typeof(IDataTypeInfoService) || serviceType == typeof(IDataTypeBitInfoService))
            {
                IServiceProvider serviceProvider = DataTypeInfoService as IServiceProvider;
                if (serviceProvider != null)
                {
                    retVal = serviceProvider.GetService(serviceType);
                }
            }
            return retVal;
        }

        private bool IsSmartDevice
        {
            get
            {
                // Reads the device proxy's generator assembly name; only a string value starting
                // with the literal prefix, ignoring case, counts as a match.
                object res = GetDeviceProxyProperty("ES2RT_GeneratorAssembly", false);
                return res is string && res.ToString().StartsWith("Smart", System.StringComparison.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Gets the data type matching the given PLC; an enum type is kept when the internal data type does not change.
        /// </summary>
        private HmiObjectHandle AdjustDataType(string plcId, HmiObjectHandle oldDataTypeHandle)
        {
            HmiObjectHandle newDataTypeHandle = oldDataTypeHandle;
            // The initial assignment is replaced immediately, so the result always comes from
            // GetDataTypeOnDifferentPlc unless the enum rule below restores the old handle.
            newDataTypeHandle = GetDataTypeOnDifferentPlc(oldDataTypeHandle, plcId);
            if (oldDataTypeHandle != newDataTypeHandle)
            {
                if (TypeResolver.IsEnum(oldDataTypeHandle.HmiType))
                {
                    IDataTypeInfoService dtInfoService = newDataTypeHandle.GetHmiBaseObject(hmiTag.Context) as IDataTypeInfoService;
                    IDataTypeInfoService oldDtInfoService = oldDataTypeHandle.GetHmiBaseObject(hmiTag.Context) as IDataTypeInfoService;
                    // The enum is kept only if both handles resolve to data type info services;
                    // otherwise the mapped type is used.
                    if ((dtInfoService != null) && (oldDtInfoService != null) && (oldDtInfoService.InternalDataType == dtInfoService.InternalDataType))
                    {
                        // same internal data type: use the proper enum
                        newDataTypeHandle = oldDataTypeHandle;
                    }
                }
            }
            return newDataTypeHandle;
        }

        /// <summary>
        /// Without a connection, any address object is deleted and the access mode is reset. With a
        /// connection and an address service, the address is kept up to date unless the tag is a
        /// child and the service resets addresses for this PLC. It is first optionally validated,
        /// and otherwise adjusted. DoAddressChangedInternal runs whenever a connection exists, even
        /// without an address service.
        /// </summary>
        protected virtual void AdjustAddress(bool validate)
        {
            HmiObjectHandle addressHandle = hmiTag.Address;
            string oldCPU = string.Empty;
            string plcId, driver;
            GetConnectionInfo(hmiTag.Connection, out plcId, out driver);

            if (hmiTag.Connection.IsEmpty)
            {
                if (!addressHandle.IsEmpty)
                {
                    IHmiObject addressObject = addressHandle.GetHmiObject(hmiTag.Context);
                    if (addressObject != null)
                    {
                        addressObject.Undeletable = false;
                        addressObject.Delete();
                    }
                    hmiTag.Address = HmiObjectHandle.Empty;
                    hmiTag.AccessMode = AddressAccessMode.Any; // reset access mode back to "any"
                }
            }
            else
            {
                if (this.AddressService != null)
                {
                    if (TagChildType == TagChildTypes.None || !this.AddressService.ResetAddressOnPlcChange(plcId))
                    {
                        HmiObjectHandle newValidAddressHandle = HmiObjectHandle.Empty;
                        if (validate)
                        {
                            // The old address text is captured only when validate is true during
                            // an external connection change; otherwise oldCPU stays empty for the
                            // comparison further down.
                            if (externalConnectionChange)
                            {
                                if (!addressHandle.IsEmpty)
                                {
                                    IHmiAddress address = addressHandle.GetHmiBaseObject(hmiTag.Context) as IHmiAddress;
                                    if (address != null)
                                    {
                                        oldCPU = address.Address;
                                    }
                                }
                            }

                            newValidAddressHandle = AddressService.ValidateAddress(this.hmiTag, addressHandle);
                            if (!newValidAddressHandle.IsEmpty)
                            {
                                hmiTag.Address = newValidAddressHandle;
                            }
                        }
                        // Adjustment is the fallback whenever validation was skipped or returned
                        // an empty handle.
                        if (newValidAddressHandle.IsEmpty)
                        {
                            hmiTag.Address = AddressService.AdjustAddress(this.hmiTag, addressHandle, false);
                            if (externalConnectionChange)
                            {
                                IHmiAddress newAddress = hmiTag.Address.GetHmiBaseObject(hmiTag.Context) as IHmiAddress;
                                if (newAddress is not null)
                                {
                                    // During an external connection change, an informational
                                    // message is logged when the new address text differs from the
                                    // captured one.
                                    if (oldCPU != newAddress.Address)
                                    {
                                        ErrorService.AddMessage(this, OutputChannels.None, 0, MessageLevels.Information,
                                            new MultiLanguageString("CheckTag_CpuChanged",
                                                                    TypeResolver.Tag, hmiTag.Name),
                                                                    String.Empty, null, String.Empty, this.hmiTag.Handle, null);
                                    }
                                }
                            }
                        }
                    }
                }

                DoAddressChangedInternal();
            }
        }

        /// <summary>
        /// Returns the current Length unchanged when no data type info service is given; otherwise
        /// the length is derived from the internal data type.
        /// </summary>
        protected int CalculateLength(IDataTypeInfoService dataTypeInfoService, bool preserveLength)
        {
            int length = hmiTag.Length;
            if (dataTypeInfoService != null)
            {
                switch (dataTypeInfoService.InternalDataType)
                {
                    case (int)InternalDataTypes.Structure:
                        {
                            if (hmiTag.ArrayCount > 1 && hmiTag.IsStructureElement)
                            {
                                // Bits are rounded up to whole bytes: a BitCount of 17 gives (17 +
                                // 7) / 8 = 3.
                                length = (((IDataTypeBitInfoService)dataTypeInfoService).BitCount + 7)/*rounding*/ / 8;/*bit->byte*/
                            }
                            else
                            {
                                length = dataTypeInfoService.ByteCount;
                            }
                        }
                        break;
                    case (int)InternalDataTypes.ByteArray:
                    case (int)InternalDataTypes.CharArray:
                        {
                            // Byte arrays are capped by the type's ByteCount alone; char arrays
                            // are further capped by the proxy maximum times the array count, for
                            // example maximum 100 with 3 elements gives 300 if that is smaller.
                            int maxCount = dataTypeInfoService.ByteCount;
                            if (dataTypeInfoService.InternalDataType != (int)InternalDataTypes.ByteArray)
                            {
                                int maxLength = GetTagProxyMaxLength();
                                if ((maxLength * hmiTag.ArrayCount) < maxCount)
                                {
                                    maxCount = maxLength * hmiTag.ArrayCount;
                                }
                            }
                            // With preserveLength set, the current Length is kept as the base;
                            // otherwise a default of 10 is used, replaced by the external-string
                            // rule or by the device proxy's default Length when that lookup
                            // reports Ok.
                            if (!preserveLength)
                            {
                                length = 10;
                                IHmiObject proxy = hmiTag.Proxy;
                                if (dataTypeInfoService.IsExternalStringType())
                                {
                                    length = 254 * hmiTag.ArrayCount; // Default length for external STRING is 254 characters (does not depend on parameterization).
                                }
                                else if (proxy is IHmiDeviceProxy deviceProxy)
                                {
                                    try
                                    {
                                        Siemens.Welrator.Hmi.Utah.Common.Base.PropertyResults result;
                                        int lengthValue = (int)deviceProxy.GetDefaultValue("Length", out result);
                                        if (result == PropertyResults.Ok)
                                        {
                                            length = lengthValue;
                                        }
                                    }
                                    catch (OutOfMemoryException)
                                    {
                                        // Out-of-memory and stack-overflow exceptions are
                                        // rethrown. Any other SystemException, including an
                                        // InvalidCastException from unboxing the default value, is
                                        // only logged, and the default of 10 is kept.
                                        throw;
                                    }
                                    catch (StackOverflowException)
                                    {
                                        throw;
                                    }
                                    catch (System.SystemException e)
                                    {
                                        ErrorService.AddMessageToLogFile(this, e);
                                    }
                                }
                            }
                            // Non-structure tags with children rescale per child: length 20 with
                            // ChildCount 2 and ArrayCount 2 gives 20 / 2 * 2 = 20. Tags that are
                            // not structure elements and have no children multiply by the array
                            // count, for example 10 with 3 elements gives 30.
                            if (!hmiTag.IsStructure && !hmiTag.IsStructureElement && hmiTag.ChildCount > 0)
                            {
                                length = length / hmiTag.ChildCount * hmiTag.ArrayCount;
                            }
                            else if (!hmiTag.IsStructureElement)
                            {
                                length *= hmiTag.ArrayCount;
                            }
                            // Length can not be more than the maximum count
                            if (length < 1 || maxCount < length)
                            {
                                length = maxCount;
                            }
                        }
                        break;
                    case (int)InternalDataTypes.Raw:
                        {
                            // Raw types take their length from the structure entry; without an
                            // entry, the current Length is kept.
                            IPropertyAccess entryObject = StructureEntryObject;
                            if (entryObject != null)
                            {
                                length = (int)entryObject["Length"];
                            }
                        }
                        break;
                    default:
                        length = dataTypeInfoService.ByteCount;
                        break;
                }
            }
            return length;
        }
    }
}
