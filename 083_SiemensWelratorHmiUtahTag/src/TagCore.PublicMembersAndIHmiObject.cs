using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Communication;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Tag base object.
    /// This is used for unifying the behavior of different <see cref="IHmiTag"/> implementations.
    /// </summary>
    public partial class TagCore
    {
        #region: Public properties and methods

        /// <summary>
        /// Calculates the byte- and bit count from data type.
        /// </summary>
        /// <param name="refTag">Reference tag</param>
        /// <param name="byteCount">Byte Count</param>
        /// <param name="bitCount">Bit Count</param>
        protected virtual void CalculateBitByteCount(IHmiTag refTag, IDataTypeInfoService dataTypeInfoService, ref int byteCount, ref int bitCount)
        {
            // Array children size themselves from the element type, so the service is swapped for
            // the base object's service when it is one. After the swap the service may be null if
            // the base object does not implement IDataTypeInfoService, and the switch below would
            // then throw.
            if (TagChildTypes.ArrayChild == this.TagChildType)
            {
                if (dataTypeInfoService is IHmiObject refHmiObject) 
                    dataTypeInfoService = refHmiObject.BaseHmiObject as IDataTypeInfoService;
            }
            // Byte and bit counts are written only in the branches that set them. Otherwise the
            // caller's ref values stay as passed in.
            switch ((InternalDataTypes)dataTypeInfoService.InternalDataType)
            {
                // Every string branch divides by refTag.ArrayCount for array children, so
                // ArrayCount must be nonzero there or a DivideByZeroException follows.
                case InternalDataTypes.StringStringLength:
                    // An array child gets one element's share of the total length plus its own
                    // header. For example, Length 40, ArrayCount 4 and AdditionalLength 2 give
                    // 40/4 + 2 = 12 bytes. The whole tag instead adds one header per element: 40 +
                    // 2*4 = 48.
                    if (TagChildTypes.ArrayChild == this.TagChildType)
                    {
                        // account for the STEP 7 STRING length byte
                        byteCount = ((refTag.Length / refTag.ArrayCount) + dataTypeInfoService.AdditionalLength);
                    }
                    else
                        byteCount = refTag.Length + (dataTypeInfoService.AdditionalLength * refTag.ArrayCount);
                    break;
                // Same split as the plain string case, with an extra alignment rule for odd
                // element lengths.
                case InternalDataTypes.UnicodeStringStringLength:
                    if (TagChildTypes.ArrayChild == this.TagChildType)
                    {
                        // account for the STEP 7 STRING length byte
                        byteCount = ((refTag.Length / refTag.ArrayCount) + dataTypeInfoService.AdditionalLength);

                        // The padding applies only when there is more than one element and each
                        // element's share is odd. For example, Length 12 and ArrayCount 4 give 3
                        // bytes per element, so with AdditionalLength 2 the result is 3 + 2 + 1 =
                        // 6. The S7 check reads this.hmiTag, not refTag.
                        if (refTag.ArrayCount > 1 && (refTag.Length / refTag.ArrayCount) % 2 != 0 && this.IsS7ClassicOrAbsoluteS7Plus(hmiTag))
                        {
                            // For absolute tag with S7 classic or absolute S7 Plus. We need to add 1 extra byte in both cases
                            // to make sure that the offset of each element in the array aligns with word boundary.
                            byteCount++;
                        }
                    }
                    else
                        byteCount = refTag.Length + (dataTypeInfoService.AdditionalLength * refTag.ArrayCount);
                    break;
                // Both terminated kinds share one rule: the length is doubled before the
                // per-element split. For example, Length 10, ArrayCount 2 and AdditionalLength 0
                // give 20/2 = 10 bytes per child.
                case InternalDataTypes.StringTerminated:
                case InternalDataTypes.UnicodeStringTerminated:
                    if (TagChildTypes.ArrayChild == this.TagChildType)
                        // account for the 2 terminator chars
                        byteCount = ((refTag.Length * 2) / refTag.ArrayCount) + dataTypeInfoService.AdditionalLength;
                    else
                        byteCount = refTag.Length * 2 + (dataTypeInfoService.AdditionalLength * refTag.ArrayCount);
                    break;
                // Date_And_Time takes the fixed byte count without the bit-access check that the
                // default case applies.
                case InternalDataTypes.Date_And_Time:
                    byteCount = dataTypeInfoService.ByteCount;
                    break;
                default:
                    byteCount = dataTypeInfoService.ByteCount;
                    // Bit access is assumed either when the type reports zero bytes or when the
                    // address offset size is 1. In both cases the tag is sized in bits and
                    // byteCount is forced to 0. This happens only if the service also exposes a
                    // bit count; otherwise byteCount keeps the type's value, which may be 0.
                    if ((byteCount == 0) || 
                        (AddressService != null && 1 == this.AddressService.GetAddressOffsetSize(this.hmiTag.Context, refTag.Address)))
                    {
                        // bit access -> bit count equals address offset
                        if (dataTypeInfoService is IDataTypeBitInfoService)
                        {
                            // Bit count comes from the data type, not from the address.
                            bitCount = ((IDataTypeBitInfoService)dataTypeInfoService).BitCount;
                            byteCount = 0;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Changes the address offsets.
        /// </summary>
        /// <param name="refTag">The <see cref="IHmiTag"/> which the offsets are referring to.</param>
        protected virtual bool ChangeAddressOffsets(IHmiTag refTag, int byteOffset, int bitOffset)
        {
            // Returns false whenever nothing was attempted: no reference tag, an empty connection,
            // no context or no address service.
            var changed = false;

            if (refTag != null)
            {
                // Offsets can only be shifted on a connected tag with a context and an address
                // service. Otherwise the call is silently a no-op.
                if (!refTag.Connection.IsEmpty && this.hmiTag.Context != null && this.AddressService != null)
                {
                    // Here refTag is the source and this tag is the target. The final false means
                    // the target is not treated as a structure element.
                    changed = this.AddressService.ChangeAddressOffsets(
                        this.hmiTag.Context, refTag, this.hmiTag, byteOffset, bitOffset, false);

                    // Symbolic addresses are rebuilt after the offset shift so the child symbol
                    // reflects the new offsets. The order matters: the rebuild reads the already
                    // shifted address.
                    if (refTag.AccessMode == AddressAccessMode.SymbolicAccess)
                    {
                        // Fix symbol file, it changed also for the children
                        this.AddressService.BuildChildAddressSymbol(refTag, this.hmiTag);
                    }
                }
            }
            return changed;
        }


        /// <summary>
        /// Changes the child address offsets of the tag.
        /// </summary>
        /// <param name="childTag">The <see cref="IHmiTag"/> which the offsets are referring to.</param>
        protected virtual bool ChangeChildAddressOffsets(IHmiTag childTag, int byteOffset, int bitOffset)
        {
            // Mirror of ChangeAddressOffsets with the roles reversed: this tag is the source and
            // childTag the target.
            var changed = false;

            if (childTag != null)
            {
                if (!childTag.Connection.IsEmpty && this.hmiTag.Context != null && this.AddressService != null)
                {
                    // Passing childTag.IsStructureElement lets the address service treat structure
                    // members differently from array elements.
                    changed = this.AddressService.ChangeAddressOffsets(
                        this.hmiTag.Context, this.hmiTag, childTag, byteOffset, bitOffset, childTag.IsStructureElement);

                    // The check uses this tag's access mode, not the child's, because the child
                    // symbol is derived from the parent.
                    if (this.hmiTag.AccessMode == AddressAccessMode.SymbolicAccess)
                    {
                        // Fix symbol file, it changed also for the children
                        this.AddressService.BuildChildAddressSymbol(this.hmiTag, childTag);
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Adjusts the length.
        /// </summary>
        /// <seealso cref="Siemens.Welrator.Hmi.Utah.Tag.TagCore.AdjustLength"/>
        public void AdjustLength()
        {
            // A string type flagged as external is treated as the migration case when computing
            // the length.
            bool calledFromMigration = false;
            IDataTypeInfoService dataTypeInfo = this.DataTypeInfoService;
            if (dataTypeInfo != null)
            {
                calledFromMigration = dataTypeInfo.IsExternalStringType();
            }

            this.hmiTag.Length = this.CalculateLength(this.DataTypeInfoService, calledFromMigration);
        }


        /// <summary>
        /// Saves the job numbers.
        /// </summary>
        /// <seealso cref="Siemens.Welrator.Hmi.Utah.Tag.TagCore.SavePreviousJobNumber"/>
        public void SavePreviousJobNumber()
        {
            // Keeps the job number from before a change so it can be compared later.
            this.previousJobNumber = this.hmiTag.JobNumber;
        }

        /// <summary>
        /// Forces the area pointer valid flag of the tag.
        /// </summary>
        public bool ForceAreaPointerValid()
        {
            // First the data type decides. If it does not allow an area pointer, the data type is
            // switched to the driver's area-pointer type and asked again.
            var validAreaPointer = false;
            if (null != this.DataTypeInfoService)
            { 
                validAreaPointer = this.DataTypeInfoService.AreaPointerValid;
            }

            if (!validAreaPointer)
            {
                // The driver name selects which area-pointer data type applies. The area name is
                // not used here.
                this.GetConnectionInfo(this.hmiTag.Connection, out string driverName, out string areaName);

                if (this.DataTypeManager is IHmiDataTypeManager dataTypeManager)
                {
                    var dataType = dataTypeManager.GetDataTypeAreaPointerValid(driverName);
                    // An empty handle means the driver offers no such type, and the current data
                    // type is kept.
                    if (!dataType.IsEmpty)
                    {
                        this.hmiTag.DataType = dataType;
                    }
                }
                // This re-reads the service because assigning DataType may have replaced it.
                if (null != this.DataTypeInfoService)
                {
                    validAreaPointer = this.DataTypeInfoService.AreaPointerValid;
                }
            }

            // A valid type is still not enough: for a connected tag the address must also qualify.
            // An unconnected tag keeps the type-based result.
            if (validAreaPointer)
            {
                if (!this.hmiTag.Connection.IsEmpty)
                {
                    validAreaPointer = this.AddressService.IsAddressAreaPointerValid(
                        this.hmiTag.Context, this.hmiTag.Address);

                if (!validAreaPointer)
                {
                        validAreaPointer = this.AddressService.IsAddressAreaPointerValid(
                            this.hmiTag.Context, this.hmiTag.Address);
                    }
                }
            }
            // The flag is always written back, so a prior true can be reset to false.
            this.hmiTag.AreaPointerValid = validAreaPointer;

            return validAreaPointer;
        }

        /// <summary>
        /// Handles project converted event.
        /// </summary>
        /// <seealso cref="Siemens.Welrator.Hmi.Utah.Tag.TagCore.HandleProjectConverted"/>
        public void HandleProjectConverted()
        {
            this.UpdateValidFlags();
        }


        /// <summary>
        /// Handles project migrated event.
        /// </summary>
        /// <seealso cref="Siemens.Welrator.Hmi.Utah.Tag.TagCore.HandleProjectMigrated"/>
        public void HandleProjectMigrated()
        {
            // Full re-evaluation runs only for tags marked for a hierarchy update. The mark is
            // cleared first so a re-entrant call does not repeat it.
            if (this.hmiTag.UpdateHierarchy)
            {
                this.hmiTag.UpdateHierarchy = false;
                // Update all flags of new family
                this.UpdateValidFlags();

                // Recalculate the length after the tag family changed
                this.hmiTag.Length = this.CalculateLength(this.DataTypeInfoService, true);

                // A tag with more than one element rebuilds array children; all others rebuild
                // structure children, even if they have none.
                if (1 < this.hmiTag.ArrayCount)
                {
                    // Fallback to "C1" to migrate array children
                    this.RecreateArrayChildren();
                }
                else
                {
                    // Fallback to "C1" to migrate structure children
                    this.RecreateStructureChildren();
                }

                // Added tag to referenced objects
                if (IsChildTag(this.hmiTag.Parent))
                {
                    // ParentHmiObject may resolve to null, in which case no reference is recorded.
                    var parent = this.ParentHmiObject;
                    if (null != parent)
                    {
                        // The child's handle is recorded as a forward reference of its parent.
                        parent.ForwardReferences.Add(this.hmiTag.Handle);
                    }
                }
            }
            else
            {
                // Tags that are not migrated only refresh an area-pointer flag that was already
                // set.
                if (this.hmiTag.AreaPointerValid)
                {
                    UpdateAreaPointerValid();
                }
            }
        }

        /// <summary>
        /// Starts the check whether the tag can be a power tag candidate.
        /// </summary>
        public void UpdatePowerTagState()
        {
            // If we are a child tag, our power tag flag is copied from our parent.
            var isPowerTag = IsChildTag(this.hmiTag.Parent);

            // ParentHmiObject is dereferenced without a null check, so the parent must resolve in
            // the current context.
            var tagParentHmiObject = this.ParentHmiObject.BaseHmiObject as IHmiTag;
            if (tagParentHmiObject != null)
            {
                // If our parent is a structure with a parent power tag, we are not also a power tag.
                if (TypeResolver.IsStructure(tagParentHmiObject.DataType.HmiType))
                {
                    // A child of a structure never inherits the power tag flag, even when it is a
                    // child tag.
                    isPowerTag = false;
                }
            }

            // Only when no inherited flag applies are references scanned, which may yield an
            // undefined result.
            this.hmiTag.IsPowerTag = isPowerTag ? BoolOrUndefined.True : this.StartCheckAllReferences4PowerTag(this.hmiTag);
        }

        /// <summary>
        /// Called when children are added.
        /// </summary>
        public virtual void OnChildrenAdded()
        {
            ((IHmiTagManagerInternal)this.hmiTag.Manager).OnChildrenAdded(this.hmiTag);
        }

        /// <summary>
        /// The child cache entries must be removed while the children still have their ids, which
        /// is why this happens before the model is dropped.
        /// </summary>
        private void DisposeChildModel()
        {
            if (null != this.childModel)
            {
                if (null != this.hmiTag)
                {
                    // A direct cast: the manager must be a TagManager or be null, or an
                    // InvalidCastException is thrown.
                    var tagManager = (TagManager)this.hmiTag.Manager;
                    if (null != tagManager)
                    {
                        // it could be that some children already dispose by them self (e.g. because the main struct child is deleted)
                        // -> remove this children from the temporary child cache of the manager (this must be done before Dispose
                        //    because we need the id)
                        foreach (var isChild in this.childModel)
                        {
                            // Entries that are not IHmiObject are skipped.
                            if (isChild is IHmiObject childObj)
                            {
                                // in work time we store only valid children into the ChildCache,
                                tagManager.RemoveFromTemporaryChildCache(childObj.Id);
                            }
                        }
                    }
                }

                // Disposing only drops the reference; the manager is not notified here.
                // OnChildrenRemoved notifies it before calling this.
                this.childModel = null;
            }
        }


        // Internal version to clear the child model even when the object not being deleted.
        internal void ClearChildModel()
        {
            if (null != this.childModel)
            {
                // Unlike DisposeChildModel, this leaves the temporary child cache untouched and
                // does notify the manager afterwards.
                this.childModel = null;
                // Call base OnChildrenRemoved to clean up tag manager
                ((IHmiTagManagerInternal)this.hmiTag.Manager).OnChildrenRemoved(this.hmiTag);
            }
        }


        /// <summary>
        /// Called when children are removed.
        /// </summary>
        public virtual void OnChildrenRemoved()
        {
            // Call base OnChildrenRemoved
            ((IHmiTagManagerInternal)this.hmiTag.Manager).OnChildrenRemoved(this.hmiTag);
            // if we are a structure, we need to properly dispose the child model
            this.DisposeChildModel();
        }

        /// <summary>
        /// Called when the a child of the tag was created.
        /// </summary>
        protected virtual void OnChildCreated(IHmiObject hmiObject)
        {
            ((IHmiTagManagerInternal)this.hmiTag.Manager).OnChildCreated(this.hmiTag, hmiObject);
        }

        /// <summary>
        /// Called when the a child of the tag was deleted.
        /// </summary>
        protected virtual void OnChildDeleted(IHmiObject hmiObject)
        {
            ((IHmiTagManagerInternal)this.hmiTag.Manager).OnChildDeleted(this.hmiTag, hmiObject);
        }

        /// <summary>
        /// Called when a child of the tag was changed.
        /// </summary>
        protected virtual void OnChildChanged()
        {
            ((IHmiTagManagerInternal)this.hmiTag.Manager).OnChildChanged(this.hmiTag);
        }


        /// <summary>
        /// Allows the tag an individual name for the tag.
        /// </summary>
        /// <param name="tagName">Tag name passed into the tag by the <see cref="TagManager"/></param>
        /// <returns>Tag name created by the tag.</returns>
        public virtual string GetName(string tagName)
        {
            return tagName;
        }

        /// <summary>
        /// Allows the tag to store an individual tag name.
        /// </summary>
        /// <param name="tagName">Tag name passed into the tag by the <see cref="TagManager"/></param>
        public virtual string SetName(string tagName)
        {
            return tagName;
        }

        /// <summary>
        /// Allows the tag an individual user friendly name for the tag.
        /// </summary>
        /// <param name="tagName">Tag name passed into the tag by the <see cref="TagManager"/></param>
        /// <returns>Tag name created by the tag.</returns>
        public string GetUserFriendlyName(string tagName)
        {
            // Only array and structure children derive their names from the parent. Other tags
            // keep the passed name. With no resolvable parent the passed name is also kept.
            switch (TagChildType)
            {
                // An array child is named as the parent name plus its sort index. For example,
                // parent Motor with SortIndex 3 gives "Motor[3]".
                case TagChildTypes.ArrayChild:
                    //get the parent name and add the array element
                    if (null != this.ParentHmiObject)
                        tagName = BuildArrayChildName(ParentHmiObject.UserFriendlyName, hmiTag.SortIndex);
                    break;
                case TagChildTypes.StructureChild:
                    //get the parent name and add the key name string
                    if (null != this.ParentHmiObject)
                        tagName = this.BuildStructureChildName(this.ParentHmiObject.UserFriendlyName);
                    break;
            }
            return tagName;
        }

        /// <summary>
        /// Allows the tag an individual technological name for the tag.
        /// </summary>
        /// <param name="tagName">Tag name passed into the tag by the <see cref="TagManager"/></param>
        /// <returns>Tag name created by the tag.</returns>
        public string GetTechnologicalName(string tagName)
        {
            switch (TagChildType)
            {
                // Both the array case and the structure case build on the parent's
                // technological name.
                case TagChildTypes.ArrayChild:
                    //get the parent name and add the array element
                    if (null != this.ParentHmiObject)
                        tagName = BuildArrayChildName(ParentHmiObject.TechnologicalName, hmiTag.SortIndex);
                    break;
                case TagChildTypes.StructureChild:
                    //get the parent name and add the key name string
                    if (null != this.ParentHmiObject)
                        tagName = this.BuildStructureChildName(this.ParentHmiObject.TechnologicalName);
                    break;
            }
            return tagName;
        }

        protected string BuildArrayChildName(string parentName, int index)
        {
            // The result has the form "Parent[2]". The index is written as is, with no offset
            // applied.
            return string.Format("{0}[{1}]", parentName, index);
        }

        protected string BuildStructureChildName(string parentName)
        {
            // The result has the form "Parent.Member", where the member is the structure entry
            // name.
            return string.Format("{0}.{1}", parentName, this.StructureEntryName);
        }

        /// <summary>
        /// Structure entry name accessor.
        /// </summary>
        protected string StructureEntryName
        {
            get
            {
                // A missing or empty stored name is filled lazily from the structure entry object
                // and persisted. If there is no entry object, the stored value, possibly null, is
                // returned.
                if (this.hmiTag.TagPersistObject.Name == null || hmiTag.TagPersistObject.Name.Length == 0)
                {
                    if (this.StructureEntryObject is IHmiObject structureEntryObject)
                    {
                        this.hmiTag.TagPersistObject.Name = structureEntryObject.Name;
                    }
                }
                return this.hmiTag.TagPersistObject.Name;
            }
        }

        /// <summary>
        /// Allows that the tag restricts changing the parent.
        /// </summary>
        /// <param name="tagParent">New parent</param>
        /// <returns>Handle of new parent</returns>
        public virtual HmiObjectHandle GetParent(HmiObjectHandle tagParent)
        {
            return tagParent;
        }

        /// <summary>
        /// Allows that the tag restricts changing the device.
        /// </summary>
        /// <param name="tagDevice">New device</param>
        /// <returns>Handle of new device</returns>
        public virtual IHmiObject GetDevice(IHmiObject tagDevice)
        { 
            return tagDevice;
        }

        /// <summary>
        /// Allows the tag the own definition to decide, whether or not the names are unique.
        /// </summary>
        /// <param name="parent">Parent</param>
        /// <param name="tagUniqueNames">True if names of tags must be unique, otherwise false.</param>
        /// <returns>True if names of tags must be unique, otherwise false.</returns>
        public virtual bool GetHasUniqueNames(HmiObjectHandle parent, bool tagUniqueNames)
        {
            // Names of child tags are never required to be unique because they are derived from
            // the parent.
            if (!IsChildTag(parent))
            {
                return tagUniqueNames;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Resets cached data after the state of the tag has changed.
        /// </summary>
        /// <param name="oldState">Old State</param>
        /// <param name="newState">New State</param>
        public virtual void StateHasChanged(IDictionary oldState, IDictionary newState)
        {
            // Both states must contain a TagPersistObject under "Properties", or the cast or
            // lookup fails.
            var oldTagPersistObject = (TagPersistObject)oldState["Properties"];
            var newTagPersistObject = (TagPersistObject)newState["Properties"];

            // We need to dispose child model since state changed.
            // After refresh the child model will be recreated.
            DisposeChildModel();

            // destroy cached NortaVel types from X modules
            this.dataTypeInfoService = null;
            // Cached type data is dropped so the next access reloads it from the new state.
            this.dataTypeObject = null;

            // Clear out the old state list
            this.modifiedProperties = null;

            this.structureEntryObject = null;

            int oldArrayCount = oldTagPersistObject.ArrayCount;
            int newArrayCount = newTagPersistObject.ArrayCount;
            // Children are adjusted and a structure change is raised only when the array count
            // differs. The old count is passed as the previous value.
            if (oldArrayCount != newArrayCount)
            {
                DoArrayCountChangedInternal(oldArrayCount, newArrayCount);

                this.hmiTag.BaseOnObjectChanged(AffectedCategories.Structure, "ArrayCount", oldArrayCount);
            }
        }

        /// <summary>
        /// Called after the tag has been renamed.
        /// </summary>
        /// <param name="oldName">Old Name</param>
        public virtual void OnObjectRenamed(string oldName)
        {
            // update all children names if any
            if (1 < this.hmiTag.ArrayCount && null != this.hmiTag.Manager)
            {
                // Children are loaded in SortIndex order and renamed from the new tag name. For
                // example, renaming to Pump turns the element with index 0 into "Pump[0]".
                var ms = TagChildSelector.Create(this.hmiTag.Handle, "SortIndex ASC");
                foreach (IHmiTag childTag in DAHelper.LoadObjects((IHmiObjectManagerDataAccess)this.hmiTag.Manager, ms, true))
                {
                    var newName = this.BuildArrayChildName(this.hmiTag.Name, childTag.SortIndex);

                    ((IHmiObject)childTag).Name = newName;
                }
            }
            // fire display name change event as the display name could have changed
            this.hmiTag.BaseOnObjectChanged(AffectedCategories.DisplayName, "DisplayName", this.hmiTag.DisplayName);
        }

        /// <summary>
        /// Called before the tag is moved.
        /// Destroy it's children if parent is changed.
        /// </summary>
        /// <param name="oldParent">Old Parent</param>
        /// <param name="newParent">New Parent</param>
        public virtual void DoMoving(HmiObjectHandle oldParent, HmiObjectHandle newParent)
        {
            // Children are torn down only when the parent actually changes and children exist.
            // DoMoved restores them under the same condition.
            if (oldParent != newParent &&
                0 != this.hmiTag.ChildCount)
            {
                OnChildrenRemoved();
            }
        }

        /// <summary>
        /// Called after the tag has been moved.
        /// Recreate children, if necessary
        /// </summary>
        /// <param name="oldParent">Old Parent</param>
        /// <param name="newParent">New Parent</param>
        public virtual void DoMoved(HmiObjectHandle oldParent, HmiObjectHandle newParent)
        {
            if (oldParent != newParent &&
                0 != this.hmiTag.ChildCount)
            {
                OnChildrenAdded();
            }
        }

        /// <summary>
        /// Expands the properties.
        /// </summary>
        public void ExpandProperties()
        {
            // ModifiedProperties is a '|' separated list. For example, "A|B" yields two entries. A
            // null or empty string leaves the previous collection as it was.
            var s = hmiTag.ModifiedProperties;

            if (null != s && s.Length > 0)
            {
                if (null != modifiedProperties)
                {
                    modifiedProperties.Clear();
                }
                else
                {
                    modifiedProperties = new StringCollection();
                }

                // Empty segments from doubled separators are kept as empty entries.
                var p = s.Split('|');
                for (var i = 0; i < p.Length; ++i)
                {
                    modifiedProperties.Add(p[i]);
                }
            }
        }

        /// <summary>
        /// Called after create event of the child.
        /// </summary>
        /// <param name="parentHmiObject">The parent of the newly created object.</param>
        /// <param name="initData">The data used to initialize the new object created.</param>
        /// <param name="childHmiObject">The newly created object.</param>
        public virtual void Create(IHmiObject parentHmiObject, IDictionary initData, IHmiObject childHmiObject)
        {
        }


        /// <summary>
        /// Gets the <see cref="IHmiObject"/> of the parent of the tag.
        /// </summary>
        public virtual IHmiObject ParentHmiObject
        {
            get
            {
                return hmiTag.Parent.GetHmiObject(hmiTag.Context);
            }
        }

        /// <summary>
        /// Merges the init data for setting the parent.
        /// </summary>
        /// <param name="initData">Initializing data.</param>
        /// <returns>Initializing data.</returns>
        public virtual IDictionary MergeChildInitData(IDictionary initData)
        {
            return initData;
        }


        /// <summary>
        /// Array elements exist only for more than one element. Out-of-range indexes and a missing
        /// model return null, and returnBase is not used.
        /// </summary>
        public virtual IHmiObject GetArrayElement(int index, bool returnBase)
        {
            IHmiObject element = null;
            var arrayNumFields = this.hmiTag.ArrayCount;

            if (arrayNumFields > 1)
            {
                if (index >= 0 && index < arrayNumFields && this.ChildModel != null)
                {
                    element = this.ChildModel[index] as IHmiObject;
                }
            }

            return element;
        }

        /// <summary>
        /// Unlike GetArrayElement, the index is not range checked, so an invalid index throws from
        /// the collection.
        /// </summary>
        public virtual IHmiObject GetStructureElement(int index, bool returnBase)
        {
            IHmiObject element = null;

            if (this.ChildModel != null)
            {
                element = this.ChildModel[index] as IHmiObject;
            }

            return element;
        }

        public bool HasChildrenInternal(Type hmiType)
        {
            var hasChildren = false;
            // For arrays the IsArray flag decides. For single tags a structure with a non-empty
            // model counts.
            if (TypeResolver.IsTag(hmiType))
            {
                if (hmiTag.ArrayCount > 1)
                {
                    hasChildren = hmiTag.IsArray;
                }
                else
                {
                    if (null != this.DataTypeInfoService && this.DataTypeInfoService.IsStructure() &&
                        (this.ChildModel?.Count ?? 0) > 0)
                    {
                        hasChildren = true;
                    }
                    else
                    {
                        // No childmodel, but if child count > 0 then we might be in the process of creating the model in
                        // the TagManager.
                        if (hmiTag.ChildCount > 0 && this.undoState != UndoOperation.None)
                        {
                            hasChildren = true;
                        }
                        else
                        {
                            hasChildren = false;
                        }
                    }
                }
            }

            return hasChildren;
        }

        /// <summary>
        /// Only the children already present in the model are prepared; no model is created for
        /// saving.
        /// </summary>
        public virtual void PrepareSave(IDictionary properties)
        {
            if (HasChildrenInternal(hmiTag.HmiType) && null != this.childModel)
            {
                var cnt = this.childModel.Count;
                for (var i = 0; i < cnt; i++)
                {
                    if (this.childModel[i] is IHmiTagInternal internalTag)
                    {
                        internalTag.PrepareSave(properties);
                    }
                }
            }
        }

        public virtual void RestoreFromSave(IDictionary properties)
        {
        }

        public virtual void PropagateModified(string key)
        {
            // key param is used by derived classes in the implementation of FileTag
            if (!TypeResolver.IsFolder(this.hmiTag.Parent.HmiType))
            {
                var parentHmiObject = this.ParentHmiObject;
                if (null != parentHmiObject && parentHmiObject.BaseHmiObject is IHmiTagInternal internalTag)
                {
                    internalTag.PropagateModified(key);
                }
            }
        }
        #endregion

        #region IHmiObject implementation

        /// <summary>
        /// Dynamic Internal creating property accessor.
        /// </summary>		
        public virtual bool Creating
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Dynamic Internal modified property accessor.
        /// </summary>
        public virtual bool Modified
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Dynamic Internal locked property accessor.
        /// </summary>
        public virtual bool Locked
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Dynamic Internal console read only property accessor.
        /// </summary>
        public virtual bool ReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Dynamic Internal created property accessor.
        /// </summary>
        public virtual bool Created
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Dynamic Internal deleted property accessor.
        /// </summary>
        public virtual bool Deleted
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Dynamic Internal destroyed property accessor.
        /// </summary>
        public virtual bool Destroyed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Dynamic Internal prototypeObject property accessor.
        /// </summary>
        public virtual bool Prototype
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Dynamic Internal removable property accessor.
        /// </summary>
        public virtual bool Removable
        {
            get
            {
                return false;
            }
        }

        public virtual bool Flushed
        {
            get
            {
                return true;
            }
        }

        public bool IsObjectValid(IDictionary invalidReasons, bool checkAll)
        {
            return true;
        }

        /// <summary>
        /// Dynamic Internal  property accessor.
        /// </summary>
        public virtual bool OverrideHmiObjectState
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
