/*
 * Keeps a tag in step with the objects it observes (its connection, acquisition cycle, limit
 * constant values, data type, structure and structure entries, analog limit messages, multiplex
 * entries and symbols): each handler reads the notification, updates the wrapped hmiTag and mostly
 * ends by republishing a tag property through BaseOnObjectChanged. The back-reference hooks keep a
 * loaded recipe-entry manager's cached tag references in step. They also recompute the tag's
 * IsPowerTag state. That state comes from a recursive walk over back references and over array or
 * structure children. The walk shares the idStack field, which each Start helper creates before a
 * walk and clears and nulls afterwards. EventFilter narrows the events offered for a tag according
 * to its array, structure and multiplexing shape.
 */
using System;
using System.Collections;
using System.IO;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Communication;
using Siemens.Welrator.Hmi.Utah.Recipe;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Class <c>TagCore</c> implememts the core of a tag.
    /// </summary>
    public partial class TagCore
    {
        #region handle changes of observed objects

        /// <summary>
        /// Updates tag on changed connection parameters.
        /// </summary>
        /// <remarks>Handles all observed properties of the connection except <c>Name</c>.</remarks>
        private void HandleConnectionChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
        {
            // Notifications without args or without a property name are ignored and
            // externalConnectionChange is not raised.
            if (args is null || args.PropertyName == null)
            {
                return;
            }

            // The flag stays raised while the property handlers below run; the finally block
            // lowers it again even if one of them throws.
            externalConnectionChange = true;
            try
            {
                // get old connection driver before processing the arguments
                string oldDriver = (((HmiObjectEventArgs)args).Object?.BaseHmiObject as IHmiConnection)?.Driver;

                switch (args.PropertyName)
                {
                    // A driver change decides whether the symbol must be reset, updates the access
                    // mode and then runs the CpuId handling as well; C# needs the explicit goto
                    // because switch sections cannot fall through.
                    case "Driver":
                        IHmiConnection baseConnection = null;
                        if (((HmiObjectEventArgs)args).Object != null)
                        {
                            baseConnection = ((HmiObjectEventArgs)args).Object.BaseHmiObject as IHmiConnection;
                        }
                        // If the connection cannot be resolved, the short-circuit skips
                        // ResetSymbolOnPlcChange and the symbol is always handled as a PLC change;
                        // otherwise the old driver value from the notification is compared with
                        // the new one.
                        if (baseConnection is null || ResetSymbolOnPlcChange((string)args.OldValue, baseConnection.Driver))
                        {
                            HandleSymbolOnChangedConnection(ValidationReason.PlcChange, oldDriver);
                        }
                        UpdateAccessModeOnChangedConnection(oldDriver);
                        goto case "CpuId";
                    case "CpuId":
                        // Prototype tags drop their connection instead of being revalidated, so
                        // they get no symbol handling on a CPU change.
                        if (hmiTag.Prototype)
                        {
                            hmiTag.Connection = HmiObjectHandle.Empty;
                        }
                        else
                        {
                            // The current handle is passed as both old and new connection, so the
                            // unchanged reference is processed again against the connection's new
                            // parameters.
                            DoConnectionChangedInternal(hmiTag.Connection, hmiTag.Connection);
                            HandleSymbolOnChangedConnection(ValidationReason.ConnectionChange, oldDriver);
                            // Only this branch republishes Connection with the Context category;
                            // the other connection properties use the overload without a category.
                            hmiTag.BaseOnObjectChanged(AffectedCategories.Context, "Connection", hmiTag.Connection);
                        }
                        break;
                    // Station and Partner revalidate the symbol as a connection change, but the
                    // connection processing itself is not run again.
                    case "Station":
                    case "Partner":
                        HandleSymbolOnChangedConnection(ValidationReason.ConnectionChange, oldDriver);
                        hmiTag.BaseOnObjectChanged("Connection", hmiTag.Connection);
                        break;
                    // The symbol is handled as a PLC change before the prototype check, so
                    // prototype tags get symbol handling here, unlike on a CpuId change.
                    case "CurrentState":
                        HandleSymbolOnChangedConnection(ValidationReason.PlcChange, oldDriver);
                        if (hmiTag.Prototype)
                        {
                            hmiTag.Connection = HmiObjectHandle.Empty;
                        }
                        else
                        {
                            DoConnectionChangedInternal(hmiTag.Connection, hmiTag.Connection);
                            hmiTag.BaseOnObjectChanged("Connection", hmiTag.Connection);
                        }
                        break;
                    // An Active change reprocesses and republishes the connection but leaves the
                    // symbol untouched.
                    case "Active":
                        DoConnectionChangedInternal(hmiTag.Connection, hmiTag.Connection);
                        hmiTag.BaseOnObjectChanged("Connection", hmiTag.Connection);
                        break;
                    default:
                        break;
                }
            }

            finally
            {
                externalConnectionChange = false;
            }
        }

        /// <summary>
        /// Deletes tag on delete of the connection.
        /// </summary>
        private void HandleConnectionDeleted(object sender, HmiObjectEventArgs args)
        {
            // Only prototype tags react to the deletion; a non-prototype tag keeps its connection
            // handle.
            if (hmiTag.Prototype)
            {
                hmiTag.Connection = HmiObjectHandle.Empty;
            }
        }
        /// <summary>
        /// Updates tag on changed cycle parameters.
        /// </summary>
        private void HandleCycleChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
        {
            // Every cycle notification republishes AcquisitionCycle, whatever the property and
            // however many notifications are still pending.
            hmiTag.BaseOnObjectChanged("AcquisitionCycle", hmiTag.AcquisitionCycle);
        }

        /// <summary>
        /// Updates tag on value condition condition changes.
        /// </summary>
        private void HandleConstValueChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
        {
            // Only changes of InternalValue count, and only from a sender that is an IHmiObject.
            if (sender is IHmiObject && args is not null && args.PropertyName == "InternalValue")
            {
                string limitIdentifier = string.Empty;
                HmiObjectHandle actualHconstValue = ((IHmiObject)sender).Handle;
                if (!actualHconstValue.IsEmpty)
                {
                    // The sender's handle is matched against the four limit references in this
                    // order and the first match wins, so a constant referenced by two limits is
                    // reported only for the earlier one.
                    if (actualHconstValue.Equals(hmiTag.LimitLow))
                    {
                        limitIdentifier = "LimitLow";
                    }
                    else if (actualHconstValue.Equals(hmiTag.LimitLowHigh))
                    {
                        limitIdentifier = "LimitLowHigh";
                    }
                    else if (actualHconstValue.Equals(hmiTag.LimitHighLow))
                    {
                        limitIdentifier = "LimitHighLow";
                    }
                    else if (actualHconstValue.Equals(hmiTag.LimitHigh))
                    {
                        limitIdentifier = "LimitHigh";

                    }
                    // A constant that none of the four limits references leaves the identifier
                    // empty, and nothing is republished or synchronized.
                    if (!string.IsNullOrEmpty(limitIdentifier))
                    {
                        hmiTag.BaseOnObjectChanged(AffectedCategories.Dependent, limitIdentifier, actualHconstValue);
                        // The matching message handle is read by name: the limit name plus
                        // "MessageHandle", for example "LimitHigh" gives "LimitHighMessageHandle".
                        // Limit property names and message handle property names must therefore
                        // stay paired.
                        SynchronizeAnalogMessage((HmiObjectHandle)((IPropertyAccess)hmiTag)[limitIdentifier + "MessageHandle"], actualHconstValue);
                    }
                }
            }
        }

        /// <summary>
        /// Updates tag on changed data type.
        /// </summary>
        private void HandleDataTypeChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
        {
            // Nothing happens while other notifications are pending. The flag updates run after
            // DoDataTypeChangedInternal so that they see the new data type.
            if (pendingNotifications == 0 && sender is IHmiObject)
            {
                DoDataTypeChangedInternal(hmiTag.DataType, ((IHmiObject)sender).Handle);
                CheckArrayCount();
                UpdateAreaPointerValid();
                UpdateIsArray();
                UpdateIsArrayElement();
                UpdateIsStructure();
                UpdateIsStructureElement();
                UpdateTrendBufferValid();
            }
        }

        /// <summary>
        /// Updates tag on changed structure definition.
        /// </summary>
        private void HandleStructureChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
        {
            // Every named property change republishes DataType, including properties the switch
            // does not handle.
            if (args is not null && args.PropertyName is not null)
            {
                switch (args.PropertyName)
                {
                    // A ByteCount change only adjusts the tag's length, while a DataType change of
                    // the structure rebuilds the child tags.
                    case "ByteCount":
                        AdjustLength();
                        break;
                    case "DataType":
                        RecreateStructureChildren();
                        break;
                    default:
                        break;
                }
                hmiTag.BaseOnObjectChanged(AffectedCategories.Dependent, "DataType", hmiTag.DataType);
            }
        }

        /// <summary>
        /// Updates tag on changes of the definition of its structure entry or its data type.
        /// </summary>
        /// <remarks>Handles all observed properties.</remarks>
        private void HandleStructureEntryChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
        {
            // Senders whose base object is not a structure entry are ignored further down, and
            // nothing is republished for them.
            if (sender is IHmiObject && args is not null && args.PropertyName is not null)
            {
                string changedMember = string.Empty;
                object oldValue = null;
                IHmiStructureEntry structureEntry = ((IHmiObject)sender).BaseHmiObject as IHmiStructureEntry;
                if (structureEntry is not null)
                {
                    switch (args.PropertyName)
                    {
                        case "ArrayCount":
                            // Array element tags keep their own count; only the tag for the whole
                            // entry takes ArrayCount. A count above 1 also removes any data log
                            // assignment.
                            if (!hmiTag.IsArrayElement)
                            {
                                hmiTag.ArrayCount = ((IHmiArray)structureEntry).ArrayCount;
                                if (hmiTag.ArrayCount > 1 && !hmiTag.DataLog.IsEmpty)
                                {
                                    hmiTag.DataLog = HmiObjectHandle.Empty;
                                }
                            }
                            break;
                        case "DataType":
                            // Multiplexed tags keep their own data type. The cached data type
                            // object and info service are cleared before the new type is assigned
                            // so that they are resolved again for it.
                            if (!hmiTag.UseMultiplexing)
                            {
                                dataTypeObject = null;
                                dataTypeInfoService = null;
                                hmiTag.DataType = structureEntry.DataType;
                                // Address is reported only when the parent resolves to a tag and
                                // ChangeAddressOffsets reports a change; the value passed along is
                                // the address read after the offsets were applied.
                                if (hmiTag.Parent.GetHmiBaseObject(hmiTag.Context) is IHmiTag parentTag &&
                                    ChangeAddressOffsets(parentTag, structureEntry.StructOffset, structureEntry.StructBitOffset))
                                {
                                    oldValue = hmiTag.Address;
                                    changedMember = "Address";
                                }
                            }
                            break;
                        case "Length":
                            if (TagChildTypes.ArrayElement == TagChildType)
                            {
                                // An array element gets an equal share of the entry length. For
                                // example, a length of 40 with an ArrayCount of 10 gives 4;
                                // integer division truncates, and a count of 0 raises
                                // DivideByZeroException.
                                hmiTag.Length = structureEntry.Length / ((IHmiArray)structureEntry).ArrayCount;
                            }
                            else
                            {
                                hmiTag.Length = structureEntry.Length;
                            }
                            break;
                        case "StructOffset":
                        case "StructBitOffset":
                        case "LocalId":
                            // Any change of the offsets or of LocalId recomputes the address
                            // relative to the parent tag, using the same rule as for a data type
                            // change.
                            if (hmiTag.Parent.GetHmiBaseObject(hmiTag.Context) is IHmiTag changedParentTag &&
                                ChangeAddressOffsets(changedParentTag, structureEntry.StructOffset, structureEntry.StructBitOffset))
                            {
                                oldValue = hmiTag.Address;
                                changedMember = "Address";
                            }
                            break;
                        case "StructIndex":
                            if (!hmiTag.IsArrayElement)
                            {
                                // Array elements keep their SortIndex, because it is their
                                // position in the array and is used to build their names.
                                hmiTag.SortIndex = structureEntry.StructIndex;
                            }
                            break;
                        case "Name":
                            if (TagChildType == TagChildTypes.ArrayElement)
                            {
                                // An array element's name is built from the entry name and its own
                                // SortIndex, so every element follows a rename of the entry.
                                hmiTag.Name = BuildArrayChildName(((IHmiObject)structureEntry).Name, hmiTag.SortIndex);
                            }
                            else
                            {
                                hmiTag.Name = ((IHmiObject)structureEntry).Name;
                            }
                            break;
                        default:
                            // Any other property is republished only if it is listed in
                            // changeableStructureEntryProperties, carrying the notification's old
                            // value.
                            if (changeableStructureEntryProperties.Contains(args.PropertyName))
                            {
                                oldValue = args.OldValue;
                                changedMember = args.PropertyName;
                            }
                            break;
                    }
                    // The child model caches of this tag and of all its ancestor tags are cleared
                    // before the notifications go out, for every property of the entry.
                    ClearParentChildModel(hmiTag);
                    if (!string.IsNullOrEmpty(changedMember))
                    {
                        hmiTag.BaseOnObjectChanged(AffectedCategories.Dependent, changedMember, oldValue);
                    }
                    // DataType is republished after every structure entry notification, even when
                    // no member changed.
                    hmiTag.BaseOnObjectChanged(AffectedCategories.Dependent, "DataType", hmiTag.DataType);
                }
            }
        }

        /// <summary>
        /// The method recurses to the topmost ancestor tag first, so caches are cleared from the
        /// root down to this tag; the climb stops at the first parent that is not an HmiTag.
        /// </summary>
        private void ClearParentChildModel(HmiTag hmiTag)
        {
            if (hmiTag.ParentHmiObject.BaseHmiObject is HmiTag parentHmitag)
            {
                ClearParentChildModel(parentHmitag);
            }
            hmiTag.TagCore.ClearChildModel();
        }

        /// <summary>
        /// ChildCount becomes the number of structure entries whose parent is the tag's structure
        /// data type, loaded in StructIndex order. A tag whose data type is not a structure, or a
        /// missing or empty collection, leaves ChildCount unchanged.
        /// </summary>
        private void HandleChildCountChanged()
        {
            if (DataTypeObject is IHmiStructure)
            {
                MemberSelector parentSelector = ParentSelector.Create(((IHmiStructure)DataTypeObject).Handle, "StructIndex ASC");
                IHmiObjectCollection children = ((IHmiObjectManagerCollections)StructureEntryManager).GetDynamicCollection(null, parentSelector, false);
                if (!(children is null) && 0 < children.Count)
                {
                    hmiTag.ChildCount = children.Count;
                    // If the context resolves this tag's handle to a different instance, that
                    // stored instance gets the same count so both instances agree.
                    if (hmiTag.Handle.GetHmiBaseObject(hmiTag.Context) is HmiTag hmiTagStored && hmiTagStored != hmiTag)
                    {
                        hmiTagStored.ChildCount = children.Count;
                    }
                }
            }
        }

        /// <summary>
        /// Handler for b-object change notifications.
        /// </summary>
        private void HandleAnalogMessageChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
        {
            // Only handled when no further notifications are pending and the sender has a
            // non-empty handle.
            if (sender is IHmiObject && pendingNotifications == 0 
                && args is not null && !(sender as IHmiObject).Handle.IsEmpty)
            {
                switch (args.PropertyName)
                {
                    // When a limit message's Limit changes, the tag's matching limit constant is
                    // replaced by the object that CreateUniqueObject returns for the current
                    // reference and the message's new limit, and the result is written back
                    // through the limit's property name.
                    case "Limit":
                        string analogLimitName = string.Empty;
                        var sen = (sender as IHmiObject).Handle;
                        if(sen.Equals(hmiTag.LimitLowMessageHandle))
                        {
                            analogLimitName = "LimitLow";
                        }
                        else if (sen.Equals(hmiTag.LimitLowHighMessageHandle))
                        {
                            analogLimitName = "LimitLowHigh";
                        }
                        else if (sen.Equals(hmiTag.LimitHighLowMessageHandle))
                        {
                            analogLimitName = "LimitHighLow";
                        }
                        else if (sen.Equals(hmiTag.LimitHighMessageHandle))
                        {
                            analogLimitName = "LimitHigh";
                        }

                        if (!string.IsNullOrEmpty(analogLimitName) 
                            && (sender as IHmiObject).BaseHmiObject is IHmiAnalogMessage analogMessage)
                        {
                            HmiObjectHandle originalValue = analogMessage.Limit;
                            HmiObjectHandle limitRef = (HmiObjectHandle)((IPropertyAccess)hmiTag)[analogLimitName];
                            INonReusabeHelper helper = new HmiConstValueNonReusableHelper(hmiTag.Context, hmiTag.Handle);                          
                            ((IPropertyAccess)hmiTag)[analogLimitName] = helper.CreateUniqueObject(limitRef, originalValue);
                        }
                        break;
                    // When a limit message's trigger tag changes, this tag unlinks the message:
                    // the matching handle is emptied and its message flag cleared, and a sender
                    // that matches no limit is ignored.
                    case "TriggerTag":
                        var handle = (sender as IHmiObject).Handle;
                        if (handle.Equals(hmiTag.LimitLowMessageHandle))
                        {
                            hmiTag.LimitLowMessageHandle = HmiObjectHandle.Empty;
                            hmiTag.LimitLowMessage = false;
                        }
                        else if(handle.Equals(hmiTag.LimitLowHighMessageHandle))
                        {
                            hmiTag.LimitLowHighMessageHandle = HmiObjectHandle.Empty;
                            hmiTag.LimitLowHighMessage = false;
                        }
                        else if(handle.Equals(hmiTag.LimitHighLowMessageHandle))
                        {
                            hmiTag.LimitHighLowMessageHandle = HmiObjectHandle.Empty;
                            hmiTag.LimitHighLowMessage = false;
                        }
                        else if (handle.Equals(hmiTag.LimitHighMessageHandle))
                        {
                            hmiTag.LimitHighMessageHandle = HmiObjectHandle.Empty;
                            hmiTag.LimitHighMessage = false; 
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void HandleMultiplexEntryChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
        {
            if (sender is IHmiObject && pendingNotifications == 0 && args is not null)
            {
                // Any property change of a multiplex entry republishes MultiplexTags in the
                // Context category, passing the tag's own handle.
                hmiTag.BaseOnObjectChanged(AffectedCategories.Context, "MultiplexTags", hmiTag.Handle);
            }
        }

        private void HandleSymbolChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
        {
            if (sender is IHmiSymbol symbol && args is not null)
            {
                switch (args.PropertyName)
                {
                    // A change of the drive parameter data type sets the tag's data type from the
                    // symbol, while an identifier change only republishes Symbol.
                    case "DriveParamDataType":
                        hmiTag.DataType = symbol.GetDataTypeHandle();
                        break;
                    case "DriveParamIdStr":
                        hmiTag.BaseOnObjectChanged(AffectedCategories.Dependent, "Symbol", hmiTag.Handle);
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion handle changes of observed objects

        #region Conversion

        /// <summary>
        /// Test, if the conversion to at least one of the allowed types is possible.
        /// </summary>
        /// <returns>True, if the conversion is possible.</returns>
        public virtual bool CanConvertTo(ITypeDescriptorContext destinationContext, IList applicableTypes)
        {
            #region Sanity Checks
            #endregion Sanity Checks

            bool canConvert = false;

            return (canConvert);
        } // CanConvertTo

        /// <summary>
        /// The conversion function.
        /// </summary>
        /// <param name="destinationContext">The type descriptor context.</param>
        /// <param name="applicableTypes">The list of allowed conversion types.</param>
        /// <returns>The new tag.</returns>
        public virtual HmiObjectHandle ConvertTo(ITypeDescriptorContext destinationContext, IList applicableTypes)
        {
            #region Sanity Checks
            #endregion Sanity Checks

            HmiObjectHandle handleConvertedObject = HmiObjectHandle.Empty;

            return (handleConvertedObject);
        } // ConvertTo

        public virtual HmiObjectHandle ConvertTo(ITypeDescriptorContext destContext, Type destType)
        {
            #region Sanity Checks
            #endregion Sanity Checks

            HmiObjectHandle handleConvertedObject = HmiObjectHandle.Empty;

            return (handleConvertedObject);
        } // ConvertTo

        public virtual HmiObjectHandle ConvertTo(ITypeDescriptorContext destContext, Type destType, bool destAlreadyExistMsg)
        {
            #region Sanity Checks
            #endregion Sanity Checks

            HmiObjectHandle handleConvertedObject = HmiObjectHandle.Empty;

            return (handleConvertedObject);
        } // ConvertTo

        #endregion Conversion

        /// <summary> Read/Write Undo State. </summary>
        public UndoOperation UndoState
        {
            // BackReferenceAdded and BackReferenceRemoved leave the power tag state alone while
            // this is anything other than NotActive.
            get { return undoState; }
            set { undoState = value; }
        }

        public virtual PropertyDescriptorCollection GetPropertyCollection(Attribute[] attributes)
        {
            return null;
        }

        public virtual EventDescriptorCollection EventFilter(Attribute[] attributes, EventDescriptorCollection proxyEvents)
        {
            // Filtering applies only to tags that are neither array elements, multiplexed nor
            // structures; all other tags get an empty collection.
            if (TagChildTypes.ArrayElement != TagChildType && !hmiTag.UseMultiplexing && !hmiTag.IsStructure)
            {
                // A tag without children keeps every proxy event, while an array of more than one
                // element gets no events on a smart device and otherwise only ChangeValue.
                if (hmiTag.ChildCount == 0)
                {
                    return proxyEvents;
                }
                if (hmiTag.ArrayCount > 1)
                {
                    if (IsSmartDevice)
                    {
                        return EventDescriptorCollection.Empty;
                    }
                    EventDescriptor[] events = new EventDescriptor[] { proxyEvents["ChangeValue"] };
                    // The collection's string indexer returns null when no event has that name;
                    // the method then falls through to the empty collection.
                    if (events[0] is not null)
                    {
                        return new EventDescriptorCollection(events);
                    }
                }
            }
            return EventDescriptorCollection.Empty;
        }

        public virtual void BackReferenceAdded(HmiObjectHandle handle)
        {
            // The recipe entry manager is fetched with DoNotCreate, so when it is not loaded the
            // recipe bookkeeping is skipped.
            var manager = ((IInternalContext)hmiTag.manager).ManagerHost.GetManager(Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.RecipeEntry, LoadOptions.DoNotCreate)
                          as IRecipeEntryManager;
            if (manager is not null)
            {
                // A recipe entry referrer is added to the manager's cached tag references, and a
                // referrer of any other type only triggers a tag change notification.
                if (handle.HmiType == Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.RecipeEntry)
                {
                    manager.AddCachedTagReference(hmiTag, handle);
                }
                else
                {
                    manager.NotifyTagChanged(hmiTag);
                }
            }
            // While either IoT configure type refers to the tag, Name is republished on every
            // added reference.
            if (((IHmiObjectReferencesEx)hmiTag.BackReferences).GetReferencesByType(Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.HmiIotMqttConfigure).Count > 0
              || ((IHmiObjectReferencesEx)hmiTag.BackReferences).GetReferencesByType(Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.HmiIotSimicasConfigure).Count > 0)
                {
                hmiTag.BaseOnObjectChanged("Name", hmiTag.Name);
            }
            // The power tag state is not recomputed during undo or redo, while a non-prototype tag
            // is still being created, outside the Device target, or for a tag without connection.
            if (undoState != UndoOperation.NotActive || (!hmiTag.Prototype && hmiTag.Creating)
                || ProjectTargets.Device != hmiTag.Context.ProjectTarget || hmiTag.Connection.IsEmpty)
            {
                return;
            }
            // An added referrer can only make the tag a power tag, so only that referrer is
            // checked. A tag that is already True is kept as it is unless it uses trigger
            // acquisition.
            if (BoolOrUndefined.True != hmiTag.IsPowerTag || AcquisitionModes.Trigger == hmiTag.AcquisitionTriggerMode)
            {
                hmiTag.IsPowerTag = StartCheckSingleReference4PowerTag(handle);
            }
            // For a child tag, the container's state is set to Undefined because its value depends
            // on its children.
            if (IsChildTag(hmiTag.Parent))
            {
                if (hmiTag.Container.GetHmiBaseObject(hmiTag.Context) is IHmiTag containerTag)
                {
                    containerTag.IsPowerTag = BoolOrUndefined.Undefined;
                }
            }
        }

        /// <summary>
        /// Mirrors BackReferenceAdded for a removed referrer, using the same recipe and IoT
        /// configure handling and the same conditions for skipping.
        /// </summary>
        public virtual void BackReferenceRemoved(HmiObjectHandle handle)
        {
            var manager = ((IInternalContext)hmiTag.manager).ManagerHost.GetManager(Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.RecipeEntry, LoadOptions.DoNotCreate)
                          as IRecipeEntryManager;
            if (manager is not null)
            {
                if (handle.HmiType == Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.RecipeEntry)
                {
                    manager.RemoveCachedTagReference(hmiTag, handle);
                }
                else
                {
                    manager.NotifyTagChanged(hmiTag);
                }
            }
            if (((IHmiObjectReferencesEx)hmiTag.BackReferences).GetReferencesByType(Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.HmiIotMqttConfigure).Count > 0
              || ((IHmiObjectReferencesEx)hmiTag.BackReferences).GetReferencesByType(Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.HmiIotSimicasConfigure).Count > 0)
            {
                hmiTag.BaseOnObjectChanged("Name", hmiTag.Name);
            }
            if (undoState != UndoOperation.NotActive || (!hmiTag.Prototype && hmiTag.Creating)
                || ProjectTargets.Device != hmiTag.Context.ProjectTarget || hmiTag.Connection.IsEmpty)
            {
                return;
            }
            // A tag that is False without trigger acquisition stays False when the removed
            // referrer alone is not True. In every other case, all remaining references are
            // checked, because one removed referrer cannot show whether another one still makes
            // the tag a power tag.
            if (hmiTag.IsPowerTag != BoolOrUndefined.False || AcquisitionModes.Trigger == hmiTag.AcquisitionTriggerMode
                    || BoolOrUndefined.True == StartCheckSingleReference4PowerTag(handle))
            {
                hmiTag.IsPowerTag = StartCheckAllReferences4PowerTag(hmiTag);
            }
            if (IsChildTag(hmiTag.Parent))
            {
                if (hmiTag.Container.GetHmiBaseObject(hmiTag.Context) is IHmiTag containerTag)
                {
                    containerTag.IsPowerTag = BoolOrUndefined.Undefined;
                }
            }
        }

        /// <summary>
        /// Each walk gets a fresh idStack, and the finally block clears and nulls it even on an
        /// exception, so visited ids never carry over from one walk to the next.
        /// </summary>
        private BoolOrUndefined StartCheckAllReferences4PowerTag(IHmiObject hmiObject)
        {
            BoolOrUndefined retVal = BoolOrUndefined.Undefined;
            try
            {
                idStack = new GuidList();
                retVal = CheckAllReferences4PowerTag(hmiObject);
            }
            finally
            {
                idStack.Clear();
                idStack = null;
            }
            return retVal;
        }

        /// <summary>
        /// Starts a walk for a single referrer, with the same fresh idStack handling as the walk
        /// over all references.
        /// </summary>
        private BoolOrUndefined StartCheckSingleReference4PowerTag(HmiObjectHandle handle)
        {
            BoolOrUndefined retVal = BoolOrUndefined.Undefined;
            try
            {
                idStack = new GuidList();
                retVal = CheckSingleReference4PowerTag(handle);
            }
            finally
            {
                idStack.Clear();
                idStack = null;
            }
            return retVal;
        }

        private BoolOrUndefined CheckAllReferences4PowerTag(IHmiObject hmiObject)
        {
            // The result starts as False, becomes True as soon as a reference or child proves it,
            // and is Undefined only when the object was already visited in this walk.
            BoolOrUndefined retVal = BoolOrUndefined.False;
            // avoid infinite recursion
            if (hmiObject is not null)
            {
                // idStack is kept sorted. BinarySearch returns the complement of the insertion
                // point for a missing id, for example -3, which ~pos turns into index 2. A found
                // id means a cycle, and the method returns Undefined.
                int pos = idStack.BinarySearch(hmiObject.Id);
                if (0 <= pos)
                {
                    return BoolOrUndefined.Undefined;
                }
                idStack.Insert(~pos, hmiObject.Id);

                bool assumeTruth = false;
                // A top-level tag with trigger acquisition is assumed to be a power tag; child
                // tags never get this assumption.
                if (Utah.Common.Base.TypeResolver.IsTag(hmiObject.HmiType)
                    && AcquisitionModes.Trigger == ((IHmiTag)hmiObject.BaseHmiObject).AcquisitionTriggerMode
                    && !IsChildTag(hmiObject.Parent))
                {
                    assumeTruth = true;
                }

                IHmiObjectReferences backrefs = hmiObject.BackReferences;
                if (backrefs is not null)
                {
                    int alarmRefsCnt = 0;
                    // The count comes from the reference collection, while alarmRefsCnt counts the
                    // analog and bit message referrers met in the loop below.
                    int allRefsCnt = ((IHmiObjectReferencesEx)backrefs).Count;
                    foreach (HmiObjectReferences.Reference backref in backrefs)
                    {
                        if (Utah.Common.Base.TypeResolver.IsAnalogMessage(backref.Handle.HmiType)
                            || Utah.Common.Base.TypeResolver.IsBitMessage(backref.Handle.HmiType))
                        {
                            ++alarmRefsCnt;
                        }
                        // restart for each reference
                        BoolOrUndefined portable = CheckSingleReference4PowerTag(backref.Handle);
                        if (BoolOrUndefined.Undefined != portable)
                        {
                            // Only defined results are merged: False is replaced by any defined
                            // result, so a single True referrer decides the result and ends the
                            // loop.
                            if (BoolOrUndefined.False == retVal
                                || BoolOrUndefined.Undefined == retVal && BoolOrUndefined.True == portable)
                            {
                                retVal = portable;
                            }
                            if (BoolOrUndefined.True == retVal)
                            {
                                break;
                            }
                        }
                    }
                    // If every referrer is an alarm message, for example 3 of 3, the trigger
                    // assumption is dropped. Without any references, 0 < 0 fails and the
                    // assumption stays.
                    if (0 < alarmRefsCnt && alarmRefsCnt == allRefsCnt)
                    {
                        assumeTruth = false;
                    }
                }

                if (assumeTruth)
                {
                    retVal = BoolOrUndefined.True;
                }

                // search children
                if (BoolOrUndefined.True != retVal
                    && Utah.Common.Base.TypeResolver.IsTag(hmiObject.HmiType))
                {
                    // Children are searched only while no True has been found and only for tags
                    // that are arrays of more than one element or structures. Each child is
                    // checked with its own references and children, sharing the same idStack, and
                    // the first True ends the search.
                    if (1 < ((IHmiTag)hmiObject.BaseHmiObject).ArrayCount
                        || ((IHmiTag)hmiObject.BaseHmiObject).IsStructure)
                    {
                        MemberSelector selector = TagChildSelector.Create(hmiObject.Handle, null);
                        foreach (IHmiObject child in DAHelper.LoadObjects((IHmiObjectManagerDataAccess)hmiTag.Manager, selector, true))
                        {
                            // restart for each child
                            BoolOrUndefined portable = CheckAllReferences4PowerTag(child);
                            if (BoolOrUndefined.Undefined != portable)
                            {
                                if (BoolOrUndefined.False == retVal
                                    || BoolOrUndefined.Undefined == retVal && BoolOrUndefined.True == portable)
                                {
                                    retVal = portable;
                                }
                                if (BoolOrUndefined.True == retVal)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return retVal;
        }
    }
}
