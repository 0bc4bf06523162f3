using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Communication;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Proxy for a sub-element of a structured tag. Until ConvertTo creates a real child tag
    /// (baseHmiChild), properties outside ChildProperties are read from the parent tag, and the
    /// address is derived from the parent's address plus offsets.
    /// </summary>
    public abstract class ChildProxyCore : TagCore, IHmiAddressBase
    {
        /// <summary>
        /// The parent hmi tag of this child proxy.
        /// </summary>
        protected IHmiTag parentHmiTag = null;

        /// <summary>
        /// The back-up hmi tag of this child proxy during moldify.
        /// </summary>
        protected HmiTag baseHmiChild = null;

        /// <summary>
        /// Flag for hook/unhooking events.
        /// </summary>
        protected bool parentEventsAttached = false;

        /// <summary>
        /// Flag for hook/unhooking events.
        /// </summary>
        protected bool baseChildEventsAttached = false;

        /// <summary>
        /// To store current changed properties which are related to the parent tag.
        /// So that it can be restored after update parent tag.
        /// </summary>
        protected IList modifiedProperties = null;

        /// <summary>
        /// Initially constructed to remember the call to ConvertTo for reentrance protection from AddressChanged.
        /// </summary>
        private bool inConvertTo = false;

        /// <summary>
        /// Cache the current address.
        /// </summary>
        protected string addressString = null;

        /// <summary>
        /// get the plc identifier for dropdown set of range identifier
        /// </summary>
        private string plcId;

        /// <summary>
        /// get cpu identifier for dropdown set of range identifier
        /// </summary>
        private string cpuId;

        /// <summary>
        /// get the dataType name for Dropdown set of rangeidentifer
        /// </summary>
        private string dataTypeName;

        /// <summary>
        /// restore a temporary address element dataType list changed in the DoIsValid method
        /// in order to keep the original object unmodified until the ActiveEditValue command is triggered 
        /// </summary>
        private IList addressElementList;

        /// <summary>
        /// restore a temporary multiplex list changed in the DoIsValid method
        /// in order to keep the original object unmodified until the ActiveEditValue command is triggered 
        /// </summary>
        private IList multiplexList;

        /// <summary>
        /// flag to record whether the address is valid
        /// </summary>
        private bool validAddress;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="hmiTag">the instance of tag.</param>
        public ChildProxyCore(HmiTag hmiTag)
            : base(hmiTag)
        {
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~ChildProxyCore()
        {
            // The finalizer detaches the handlers from the parent and the child; otherwise their
            // event lists would keep delegates to this proxy.
            this.UnHookEvents();
        }

        /// <summary>
        /// Creation.
        /// </summary>
        /// <param name="parentHmiObject">underlying parent object.</param>
        /// <param name="initData">dictionary.</param>
        /// <param name="childHmiObject">underlying child object.</param>
        public override void Create(IHmiObject parentHmiObject, IDictionary initData, IHmiObject childHmiObject)
        {
            if (parentHmiObject != null)
            {
                // parentHmiTag stays null when the parent's base object is not an IHmiTag. Members
                // that use it without a check, such as GetParent and GetDevice, then fail.
                this.parentHmiTag = parentHmiObject.BaseHmiObject as IHmiTag;
                this.hmiTag.manager = parentHmiObject.Manager as IInternalHmiObjectManager;
            }
            if (childHmiObject != null)
            {
                // A given child means the proxy wraps an existing real tag. Without one, the proxy
                // gets a fresh Id below, and that Id is later passed to CreateHmiObject in
                // ConvertTo.
                this.baseHmiChild = childHmiObject.BaseHmiObject as HmiTag;
            }
            else
            {
                this.hmiTag.TagPersistObject.Id = Guid.NewGuid();
            }
            if (initData != null)
            {
                this.hmiTag.TagPersistObject.Initialize(initData);
            }
            // Hooking comes last, so handlers attach only after the parent and child references
            // are set. Otherwise HookEvents would find nothing to subscribe to.
            this.hmiTag.Undeletable = false;
            this.HookEvents();
        }

        /// <summary>
        /// Retrieve the parent object of the base object.
        /// </summary>
        public override IHmiObject ParentHmiObject
        {
            get { return this.parentHmiTag; }
        }

        /// <summary>
        /// Merge init-data caller and additional data.
        /// </summary>
        /// <param name="initData">additional dictionary.</param>
        /// <returns>result.</returns>
        public override IDictionary MergeChildInitData(IDictionary initData)
        {
            // Keys taken from the proxy's own child properties win. A key from initData is added
            // only when it is not already present.
            IDictionary merged = MergeChildInitData();
            if (initData != null)
            {
                if (merged == null)
                {
                    merged = new ListDictionary();
                }
                foreach (object key in initData.Keys)
                {
                    if (!merged.Contains(key))
                    {
                        merged[key] = initData[key];
                    }
                }
            }
            // Make sure, no address param passed!!!!!!
            if ((merged != null) && merged.Contains("Address"))
            {
                // The caller's data never carries "Address". The child's address is always derived
                // from the parent through AdjustAddressOffset, never passed in.
                merged.Remove("Address");
            }
            return merged;
        }

        #region Derived

        /// <summary>
        /// Indicates whether the object is in creation state.
        /// </summary>
        public override bool Creating
        {
            // A proxy always reports itself as existing, unmodified, unlocked and non-removable,
            // whatever the state of the parent or the child.
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the object is modified.
        /// </summary>
        public override bool Modified
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates, whether the object is locked.
        /// </summary>
        public override bool Locked
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the object is read-only.
        /// </summary>
        public override bool ReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the underlying HMI object is fully realized.
        /// </summary>
        public override bool Created
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates whether the object is deleted (can be undeleted).
        /// </summary>
        public override bool Deleted
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the object is destroyed/irrevocably deleted internally.
        /// </summary>
        public override bool Destroyed
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the object is derived from a prototype.
        /// </summary>
        public override bool Prototype
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the object can be deleted.
        /// </summary>
        public override bool Removable
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the object is up-to-date with the logic runtime.
        /// </summary>
        public override bool Flushed
        {
            get { return true; }
        }

        /// <summary>
        /// Get Name.
        /// </summary>
        /// <param name="tagName">tagname.</param>
        /// <returns>result.</returns>
        public override string GetName(string tagName)
        {
            if (this.baseHmiChild != null)
            {
                // Once a real child exists, its name replaces the name passed in.
                return this.baseHmiChild.Name;
            }
            else
            {
                return tagName;
            }
        }

        /// <summary>
        /// Set name.
        /// </summary>
        /// <param name="tagName">tagname.</param>
        /// <returns>result.</returns>
        public override string SetName(string tagName)
        {
            if (this.baseHmiChild != null)
            {
                this.baseHmiChild.Name = tagName;
            }
            return tagName;
        }

        /// <summary>
        /// Get parent.
        /// </summary>
        /// <param name="tagParent">tagparent.</param>
        /// <returns>result.</returns>
        public override HmiObjectHandle GetParent(HmiObjectHandle tagParent)
        {
            // This assumes parentHmiTag is set. It throws when Create received no parent.
            return this.parentHmiTag.Handle;
        }

        /// <summary>
        /// Respond to a dynamic retrieval request eminating from a dependent.
        /// </summary>
        /// <param name="tagDevice">tagdevice.</param>
        /// <returns>result.</returns>
        public override IHmiObject GetDevice(IHmiObject tagDevice)
        {
            return this.parentHmiTag.Device;
        }

        /// <summary>
        /// Release all allocated resources.
        /// </summary>
        public virtual void Dispose()
        {
            this.UnHookEvents();
        }
        #endregion Derived

        #region to support IHmiTypeConvertTo process, and IContextContainer
        /// <summary>
        /// Determines whether the object can be converted to the specified type.
        /// </summary>
        /// <param name="destContext">destContext.</param>
        /// <param name="applicableTypes">list of applicable types.</param>
        /// <returns>result.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext destContext, IList applicableTypes)
        {
            // Run-time does not call it.
            // Design-time does not know this type, so we allow convert-to tag.
            bool converted = true;
            // A null list means no constraint, so conversion is allowed. A non-null list needs at
            // least one tag type; an empty list yields false.
            if (applicableTypes != null)
            {
                converted = false;
                for (int j = 0; j < applicableTypes.Count; j++)
                {
                    if (TypeResolver.IsTag(applicableTypes[j] as Type))
                    {
                        converted = true;
                        break;
                    }
                }
            }
            return converted;
        }

        /// <summary>
        /// Converts to applicableTypes.
        /// </summary>
        /// <param name="destContext">destContext.</param>
        /// <param name="applicableTypes">applicableTypes.</param>
        /// <returns>result.</returns>
        public override HmiObjectHandle ConvertTo(ITypeDescriptorContext destContext, IList applicableTypes)
        {
            Type destType = TypeResolver.Tag;
            if (applicableTypes != null)
            {
                // If no entry is a tag type, destType ends as the last entry, cast with "as". A
                // non-Type entry therefore leaves it null.
                for (int j = 0; j < applicableTypes.Count; j++)
                {
                    destType = applicableTypes[j] as Type;
                    if (TypeResolver.IsTag(destType))
                    {
                        break;
                    }
                }
            }
            return ConvertTo(destContext, destType);
        }

        /// <summary>
        /// Converts to destType.
        /// </summary>
        /// <param name="destContext">destContext.</param>
        /// <param name="destType">destType.</param>
        /// <returns>handle.</returns>
        public override HmiObjectHandle ConvertTo(ITypeDescriptorContext destContext, Type destType)
        {
            HmiObjectHandle handle = HmiObjectHandle.Empty;
            // The guard stops re-entry while a conversion is under way, for example from address
            // change events, and skips creation once a child already exists.
            if ((this.baseHmiChild == null) && !this.inConvertTo)
            {
                // Handlers are removed before creation so that events raised while building the
                // child do not reach HandleObjectChanged.
                this.UnHookEvents();
                this.inConvertTo = true;
                //
                // For cross-ref-conversion on sub-element, use the parent structure instance!
                //
                if ((this.parentHmiTag != null) && (((IHmiTagInternal)this.parentHmiTag).CoreType != TagCoreTypes.Undefined))
                {
                    ((IHmiTypeConvertTo)this.parentHmiTag).ConvertTo(destContext, destType);
                    // This returns early with the proxy's own handle, after re-hooking events and
                    // resetting inConvertTo.
                    this.HookEvents();
                    this.inConvertTo = false;
                    return this.hmiTag.Handle;
                }
                else
                {
                    // Name and init data are taken before the child exists. At this point GetName
                    // returns the proxy's own name, and the merged data excludes "Address".
                    string innerName = this.GetName(this.hmiTag.Name);
                    IDictionary initData = this.MergeChildInitData();
                    // Undo is turned off both for the copy and through the UndoControl event, so
                    // that creating the child is not recorded as a separate user step.
                    CopyOptions copyOptions = CopyOptions.DisableUndo;
                    // Event dispatch service is not available on server (fast designer)
                    IEventManager manager = this.hmiTag.Context.GetService(typeof(IEventManager)) as IEventManager;
                    if (manager != null)
                    {
                        // This is paired with the "false" event below; both are sent only when an
                        // event manager is available.
                        manager["UndoControl"].Targets.Invoke(this, new UndoControlEventArgs(true));
                    }
                    // The proxy's Id is passed in for the new child. The resulting Id is then
                    // removed from the manager's temporary child cache, which makes the child a
                    // permanent object.
                    this.baseHmiChild = this.hmiTag.Manager.CreateHmiObject(this.hmiTag.Parent, innerName, initData, copyOptions, this.hmiTag.Id) as HmiTag;
                    if (this.baseHmiChild != null)
                    {
                        Guid originalId = this.baseHmiChild.Id;
                        ((TagManager)this.hmiTag.Manager).RemoveFromTemporaryChildCache(originalId);

                        // If the offset cannot be derived from the parent, the child gets an empty
                        // address rather than a wrong one.
                        if (!this.baseHmiChild.AdjustAddressOffset(this.parentHmiTag))
                        {
                            this.baseHmiChild.Address = HmiObjectHandle.Empty;
                        }
                        this.baseHmiChild.HandleProjectConverted();
                        //when convert from group element to simple tag,
                        //the StartValue will be conveted by the AdjustAddressOffset() functioon inside tag core ------BEGIN
                        if (this.baseHmiChild.IsStructureElement)
                        {
                            // StartValue is restored from the data captured before creation,
                            // because AdjustAddressOffset may convert it for structure elements.
                            // If initData has no "StartValue", the indexer throws.
                            string originalStartvalue = initData["StartValue"] as string;
                            if (originalStartvalue != null && this.baseHmiChild.StartValue != originalStartvalue)
                            {
                                this.baseHmiChild.StartValue = originalStartvalue;
                            }
                        }
                        //when convert from group element to simple tag,
                        //the StartValue will be conveted by the AdjustAddressOffset() functioon inside tag core ------END
                    }
                    if (manager != null)
                    {
                        manager["UndoControl"].Targets.Invoke(this, new UndoControlEventArgs(false));
                    }
                    
                    // The parent is told about the new real child so that it can track it as a
                    // referred object.
                    if (this.parentHmiTag is IModificationSupport modificationSupport)
                    {
                        modificationSupport.ReferredObjectAdded(this.hmiTag, this.baseHmiChild);
                    }
                    // HookEvents now also attaches to the new child, because
                    // baseChildEventsAttached is still false.
                    this.OnChildChanged();
                    this.HookEvents();
                    this.inConvertTo = false;
                }
            }
            if (this.baseHmiChild != null)
            {
                handle = this.baseHmiChild.Handle;
            }
            // Returns HmiObjectHandle.Empty when no child exists and creation was skipped or
            // failed.
            return handle;
        }

        /// <summary>
        /// Change address for child proxies.
        /// </summary>
        /// <param name="refTag">hmitag.</param>
        /// <param name="byteOffset">byte offset.</param>
        /// <param name="bitOffset">bit offset.</param>
        /// <returns>result.</returns>
        protected override bool ChangeAddressOffsets(IHmiTag refTag, int byteOffset, int bitOffset)
        {
            bool result = false;
            if ((refTag != null) && (this.hmiTag.Context != null) && (this.AddressService != null))
            {
                // Make sure, the address was defined by build format syntax!!
                addressString = this.AddressService.BuildFormatSyntaxString(this.hmiTag.Context, refTag, this.hmiTag, byteOffset, bitOffset,out this.addressElementList, out this.multiplexList);

                // With symbolic access no address string is kept, whatever the format service
                // built.
                if (refTag.AccessMode == AddressAccessMode.Symbolic)
                {
                    addressString = string.Empty;
                }

                // An empty result for a non-symbolic parent counts as success. The element lists
                // are cleared, and the parent's resource text for an undefined address is shown
                // instead.
                if (string.IsNullOrEmpty(this.addressString) && refTag.AccessMode != AddressAccessMode.Symbolic)
                {
                    this.addressElementList = null;
                    this.multiplexList = null;
                    validAddress = (string.Empty == this.addressString);
                    if (refTag.BaseHmiObject is IHmiObjectResources)
                    {
                        IHmiObjectResources objectResource = refTag.BaseHmiObject as IHmiObjectResources;
                        this.addressString = objectResource.GetUndefinedString("Address");
                    }
                    result = true;
                }
                else
                {
                    // Otherwise success means that the build produced an element list. In the
                    // symbolic case this is the only test.
                    result = (this.addressElementList != null);
                }
            }
            return result;
        }
        #endregion to support IHmiTypeConvertTo process, and IContextContainer

        #region to support IHmiTag
        /// <summary>
        /// Defines, whether the tag has a external parent.
        /// </summary>
        /// <param name="newParent">newparent.</param>
        /// <returns>result.</returns>
        public override bool IsChildTag(HmiObjectHandle newParent)
        {
            return true;
        }

        /// <summary>
        /// Analyze the core type.
        /// </summary>
        public override TagCoreTypes CoreType
        {
            get { return TagCoreTypes.Reference; }
        }

        /// <summary>
        /// Return the address string.
        /// </summary>
        /// <returns>result.</returns>
        public override string GetAddressString()
        {
            // Null means "not yet computed". It is reset to null whenever the parent's Address or
            // DataType changes.
            if (this.addressString == null)
            {
                this.AdjustAddressOffset(this.parentHmiTag);
            }
            return this.addressString;
        }

        /// <summary>
        /// Prepare the object for a modification session.
        /// </summary>
        /// <param name="properties">the properties to be modified.</param>
        public override void PrepareSave(IDictionary properties)
        {
            // Only child properties that were actually changed through InternalSetProperty are
            // saved. They go under the proxy's UserFriendlyName as a nested dictionary.
            if (properties == null)
            {
                return;
            }
            if ((this.modifiedProperties == null) || (0 >= this.modifiedProperties.Count))
            {
                return;
            }
            string key = this.hmiTag.UserFriendlyName;
            IList childProperties = this.ChildProperties;
            if ((childProperties != null) && (0 < childProperties.Count))
            {
                IDictionary childDict = new ListDictionary();
                foreach (string key1 in childProperties)
                {
                    if (this.modifiedProperties.Contains(key1))
                    {
                        childDict[key1] = this.hmiTag.TagPersistObject.GetPropertyInternal(key1);
                    }
                }
                // An empty nested dictionary is never stored, so RestoreFromSave sees either no
                // entry or at least one value.
                if (0 < childDict.Count)
                {
                    properties[key] = childDict;
                }
            }
        }

        /// <summary>
        /// Restore all values.
        /// </summary>
        /// <param name="properties">the properties to be modified.</param>
        public override void RestoreFromSave(IDictionary properties)
        {
            if (properties == null)
            {
                return;
            }
            string key = this.hmiTag.UserFriendlyName;
            IDictionary childDict = properties[key] as IDictionary;
            IList childProperties = this.ChildProperties;
            if ((childDict != null) && (0 < childDict.Count) && (childProperties != null) && (0 < childProperties.Count))
            {
                foreach (string key1 in childProperties)
                {
                    if (childDict.Contains(key1))
                    {
                        // Restored values are marked modified again, so a later PrepareSave
                        // includes them.
                        this.hmiTag.TagPersistObject.SetPropertyInternal(key1, childDict[key1], false);
                        if (this.modifiedProperties == null)
                        {
                            this.modifiedProperties = new ArrayList();
                        }
                        if (!this.modifiedProperties.Contains(key1))
                        {
                            this.modifiedProperties.Add(key1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Look up an implementation of the specified interface using the 'this' pointer!
        /// </summary>
        /// <param name="serviceType">Type to look for an implementation!</param>
        /// <returns>The implementation or null!</returns>
        public override object GetService(Type serviceType)
        {
            object result = null;
            if (serviceType == typeof(IHmiAddressBase))
            {
                // The lists are prepared before the proxy is handed out as IHmiAddressBase, so
                // callers find populated element lists.
                this.InitHmiAddressBase();
                result = this;
            }
            else
            {
                result = base.GetService(serviceType);
            }
            return result;
        }
        #endregion to support IHmiTag

        #region to support IHmiAddressBase
        /// <summary>
        /// Get/ set string address of current tag.
        /// </summary>
        /// <value>see object summary description.</value>
        public string Address
        {
            get { return this.GetAddressString(); }
            // The address-base values come from the parent and the connection; setting any of them
            // throws.
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Get/ set PLC id.
        /// </summary>
        /// <value>see object summary description.</value>
        public string PlcId
        {
            get { return this.plcId; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Get/ set CPU id.
        /// </summary>
        /// <value>see object summary description.</value>
        public string CpuId
        {
            get { return this.cpuId; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Get/ set the data type of current tag.
        /// </summary>
        /// <value>see object summary description.</value>
        public string DataType
        {
            get { return this.dataTypeName; }
            set { throw new NotSupportedException(); }
        }

        public IList AddressElementList
        {
            get
            {
                return this.addressElementList;
            }
            set
            {
                throw new NotSupportedException();
            }
        }


        public IList MultiplexList
        {
            get
            {
                return this.multiplexList;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Check whether numeric value is valid or not.
        /// </summary>
        /// <param name="elementIndex">element index.</param>
        /// <param name="plcAddressElement">plc address element.</param>
        /// <returns>result.</returns>
        public bool CheckNumericValueValid(int elementIndex, VelvoTroAddressElement plcAddressElement)
        {
            // Always true, so in DoIsValid only each element's ValidFlag decides the per-element
            // check.
            return true;
        }

        /// <summary>
        /// Initialize stuff.
        /// </summary>
        protected void InitHmiAddressBase()
        {
            this.InitConnectionInfos();
            // Existing lists are kept. They are rebuilt only after a parent Address change has
            // cleared them.
            if (this.addressElementList == null)
            {
                // This needs parentHmiTag to be non-null. The elements are cloned, so changes made
                // during validation do not change the parent address's lists.
                HmiObjectHandle handle = this.parentHmiTag.Address;
                IHmiAddress hmiAddress = handle.GetHmiObject(this.hmiTag.Context) as IHmiAddress;
                if (hmiAddress != null)
                {
                    if (hmiAddress.AddressElementList != null)
                    {
                        this.addressElementList = new ArrayList();
                        foreach (ICloneable item in hmiAddress.AddressElementList)
                        {
                            this.addressElementList.Add(item.Clone());
                        }
                    }
                    if (hmiAddress.MultiplexList != null)
                    {
                        this.multiplexList = new ArrayList();
                        foreach (ICloneable item in hmiAddress.MultiplexList)
                        {
                            this.multiplexList.Add(item.Clone());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initialize stuff.
        /// </summary>
        protected void InitConnectionInfos()
        {
            // Fallbacks are "Default" for the CPU and empty strings for the PLC and the data type.
            // An empty plcId or dataTypeName later skips the range-format lookup in DoIsValid.
            this.cpuId = "Default";
            this.plcId = string.Empty;
            this.dataTypeName = string.Empty;
            HmiObjectHandle handle = this.hmiTag.Connection;
            IDataTypeInfoService dataTypeInfoService;
            if (!handle.IsEmpty)
            {
                IHmiObject driverObject = handle.GetHmiObject(this.hmiTag.Context);
                if ((driverObject != null) && (driverObject.BaseHmiObject is IHmiConnection))
                {
                    IHmiConnection hmiConn = driverObject.BaseHmiObject as IHmiConnection;
                    if (hmiConn != null)
                    {
                        this.plcId = hmiConn.Driver;
                        if (hmiConn.ConnParams != null)
                        {
                            this.cpuId = hmiConn.ConnParams.PlcCPU;
                        }
                    }
                }
            }
            dataTypeInfoService = this.DataTypeInfoService;
            if (dataTypeInfoService != null)
            {
                // A data type name is set only for REF type classes; for other classes it stays
                // empty.
                if (DataTypeClass.REF == dataTypeInfoService.TypeClass)
                {
                    this.dataTypeName = dataTypeInfoService.AsTypeId;
                }
            }
        }
        #endregion to support IHmiAddressBase

        #region Optional Derived
        /// <summary>
        /// Get information text.
        /// </summary>
        /// <returns>result.</returns>
        public override string GetInfoText()
        {
            return this.GetAddressString();
        }

        /// <summary>
        /// Call object's ReadOnly(propertyName).
        /// </summary>
        /// <param name="propertyName">propertyName.</param>
        public override bool DoIsReadonly(string propertyName)
        {
            // The proxy shows its address as "AddressString", so "Address" is looked up under that
            // name. Every non-child property is read-only.
            if ("Address" == propertyName)
            {
                propertyName = "AddressString";
            }
            return this.IsChildProperty(propertyName) ? base.DoIsReadonly(propertyName) : true;
        }

        /// <summary>
        /// Call object's IsValid(propertyName).
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="valueToValidate">The value to Validate.</param>
        /// <param name="bReasonRequested">The flag inidcated if the reason is requested.</param>
        /// <param name="invalidReason">The reason why the value is not accepted.</param>
        /// <param name="scenario">ValidationScenario parameter to respond to SetObjectProperties.</param>
        /// <returns>The flag indicating whether the valueToValidate is valid.</returns>
        public override bool DoIsValid(string propertyName, object valueToValidate, bool bReasonRequested, out MultiLanguageStringData invalidReason, ValidationScenario scenario)
        {
            bool retValue = true;
            invalidReason = null;
            if (("Address" == propertyName) || ("AddressString" == propertyName))
            {
                // With no connection, or when the last build gave an empty non-symbolic address,
                // any address is accepted.
                if (this.hmiTag.Connection.IsEmpty || this.validAddress)
                {
                    retValue = true;
                }
                else
                {
                    // A null or empty element list is invalid. Each element must then pass its
                    // ValidFlag before the range check runs.
                    retValue = (this.addressElementList != null) && (0 < this.addressElementList.Count);
                    // Check every element first.
                    if (retValue)
                    {
                        for (int i = 0; i < this.addressElementList.Count; i++)
                        {
                            VelvoTroAddressElement plcAddressElement = this.addressElementList[i] as VelvoTroAddressElement;
                            if (plcAddressElement != null)
                            {
                                if (!plcAddressElement.ValidFlag || !this.CheckNumericValueValid(i, plcAddressElement))
                                {
                                    retValue = false;
                                    break;
                                }
                            }
                        }
                    }
                    // complex check must be last.
                    if (retValue)
                    {
                        StringCollection rangeIdList = new StringCollection();
                        for (int i = 0; i < this.addressElementList.Count; i++)
                        {
                            VelvoTroAddressElement plcAddressElement = this.addressElementList[i] as VelvoTroAddressElement;
                            // A null or empty RangeId is sent to the range lookup as "Null", one
                            // entry per element in order. For example, ids ("DB", "") become
                            // ("DB", "Null").
                            if ((null == plcAddressElement.RangeId) || (plcAddressElement.RangeId == ""))
                            {
                                rangeIdList.Add("Null");
                            }
                            else
                            {
                                rangeIdList.Add(plcAddressElement.RangeId);
                            }
                        }
                        // The range lookup runs only when plcId and dataTypeName are both known.
                        // Otherwise the element checks alone decide.
                        if (!string.IsNullOrEmpty(this.plcId) && this.cpuId != null && !string.IsNullOrEmpty(this.dataTypeName))
                        {
                            // only pass when a record exists
                            retValue = (null != this.AddressService.FindRangeFormat(this.plcId, this.cpuId, this.dataTypeName, rangeIdList));
                        }
                    }
                }
            }
            else if (this.IsChildProperty(propertyName))
            {
                // Properties that are neither address nor child properties fall through as valid.
                retValue = base.DoIsValid(propertyName, valueToValidate, bReasonRequested, out invalidReason, scenario);
            }
            return retValue;
        }

        /// <summary>
        /// Hook events.
        /// </summary>
        protected virtual void HookEvents()
        {
            // Each flag is set only after subscribing succeeds, so a repeated call never adds a
            // second handler. A missing parent or child is retried on the next call.
            if (!this.parentEventsAttached)
            {
                IHmiObjectEvents hmiObjectEvents = this.parentHmiTag as IHmiObjectEvents;
                if (hmiObjectEvents != null)
                {
                    hmiObjectEvents.ObjectChangedEvent += new ObjectChangedEventHandler(this.HandleObjectChanged);
                    hmiObjectEvents.ObjectRenamedEvent += new ObjectRenamedEventHandler(this.HandleObjectRenamed);
                    this.parentEventsAttached = true;
                }
            }
            if (!this.baseChildEventsAttached)
            {
                IHmiObjectEvents hmiObjectEvents = this.baseHmiChild as IHmiObjectEvents;
                if (hmiObjectEvents != null)
                {
                    hmiObjectEvents.ObjectChangedEvent += new ObjectChangedEventHandler(this.HandleObjectChanged);
                    hmiObjectEvents.ObjectRenamedEvent += new ObjectRenamedEventHandler(this.HandleObjectRenamed);
                    this.baseChildEventsAttached = true;
                }
            }
        }

        /// <summary>
        /// Unhook events.
        /// </summary>
        protected virtual void UnHookEvents()
        {
            if (this.parentEventsAttached)
            {
                IHmiObjectEvents hmiObjectEvents = this.parentHmiTag as IHmiObjectEvents;
                if (hmiObjectEvents != null)
                {
                    // Removal uses new delegates of the same target and method, which match the
                    // ones added in HookEvents.
                    hmiObjectEvents.ObjectChangedEvent -= new ObjectChangedEventHandler(this.HandleObjectChanged);
                    hmiObjectEvents.ObjectRenamedEvent -= new ObjectRenamedEventHandler(this.HandleObjectRenamed);
                    this.parentEventsAttached = false;
                }
            }
            if (this.baseChildEventsAttached)
            {
                IHmiObjectEvents hmiObjectEvents = this.baseHmiChild as IHmiObjectEvents;
                if (hmiObjectEvents != null)
                {
                    hmiObjectEvents.ObjectChangedEvent -= new ObjectChangedEventHandler(this.HandleObjectChanged);
                    hmiObjectEvents.ObjectRenamedEvent -= new ObjectRenamedEventHandler(this.HandleObjectRenamed);
                    this.baseChildEventsAttached = false;
                }
            }
        }

        /// <summary>
        /// Call back function when parent object changed.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="args">event argument.</param>
        protected virtual void HandleObjectChanged(object sender, ObjectChangedEventArgs args)
        {
            if ((args != null) && (args.PropertyName != null))
            {
                string key = args.PropertyName;
                // A change on the real child, identified as any HmiTag other than the parent, is
                // copied into the proxy's own store for child properties only. Address properties
                // are not overwritten this way.
                if (this.IsChildProperty(key) && (sender != this.parentHmiTag) && (sender is HmiTag))
                {
                    //
                    // Update local value from resource changes e.g. wwwprj-files. We don't want
                    // to change our address properties.
                    //    
                    object newValue = ((HmiTag)sender).TagPersistObject.GetPropertyInternal(key);
                    this.hmiTag.TagPersistObject.SetPropertyInternal(key, newValue, false);
                }
                else if (sender == this.parentHmiTag)
                {
                    // Order matters here. Connection info is refreshed before the lists are
                    // cleared and AdjustAddressOffset rebuilds the address from the parent.
                    if ("Address".Equals(key))
                    {
                        // Reset address string and fire "Address" event.
                        this.addressString = null;
                        this.InitConnectionInfos();
                        this.addressElementList = null;
                        this.multiplexList = null;
                        this.AdjustAddressOffset(this.parentHmiTag);
                        // Listeners are notified under the proxy's property name instead of the
                        // parent's.
                        key = "AddressString"; // Note: our proxy property is called like this...
                    }
                    else if ("DataType".Equals(key))
                    {
                        // The cached type info is dropped so that InitConnectionInfos reads the
                        // new data type from the parent.
                        this.dataTypeInfoService = null;
                        this.dataTypeObject = null;
                        this.addressString = null;
                        this.InitConnectionInfos();
                        this.AdjustAddressOffset(this.parentHmiTag);
                    }
                }
                // Every change with a property name is forwarded, including changes that were not
                // copied above.
                this.hmiTag.BaseOnObjectChanged(AffectedCategories.TagValue, key, args.OldValue);
            }
        }

        /// <summary>
        /// Call back function when some properties of tag rename argument such as the name of child tag changed.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="args">event argument.</param>
        protected virtual void HandleObjectRenamed(object sender, ObjectRenamedEventArgs args)
        {
        }

        /// <summary>
        /// Indicates whether the object will be changed for a configuration task.
        /// </summary>
        public override bool PrepareModification
        {
            get { return false; }
        }

        /// <summary>
        /// Get child properties.
        /// </summary>
        protected virtual IList ChildProperties
        {
            get { return null; }
        }

        /// <summary>
        /// Return true if the property name is a child property.
        /// </summary>
        /// <param name="propertyName">propertyName.</param>
        /// <returns>result.</returns>
        protected virtual bool IsChildProperty(string propertyName)
        {
            return false;
        }

        /// <summary>
        /// Merge child init data.
        /// </summary>
        /// <returns>result.</returns>
        protected IDictionary MergeChildInitData()
        {
            IDictionary merged = null;
            IList childProperties = this.ChildProperties;
            if ((childProperties != null) && (0 < childProperties.Count))
            {
                if (merged == null)
                {
                    merged = new ListDictionary();
                }
                foreach (string key in childProperties)
                {
                    // "Address" is always skipped, so a converted child never inherits the proxy's
                    // address and must derive it from the parent.
                    if (!ChildProxyCore.forcedChildProperties.Contains(key))
                    {
                        merged[key] = this.hmiTag.TagPersistObject.GetPropertyInternal(key);
                    }
                }
            }
            return TagCore.CreateMergedInitData(this.parentHmiTag, merged);
        }

        /// <summary>
        /// Use this method as InternalProperty modifyer.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="result">The value of the property.</param>
        /// <returns>Continue processing (property will not be set).</returns>
        public override bool InternalGetProperty(string propertyName, out object result)
        {
            bool bResult = false;
            result = null;
            // Once a real child exists, every property read goes to it. Before that, only
            // non-child properties go to the parent. A false result leaves the value to the
            // proxy's own store.
            if (this.baseHmiChild != null)
            {
                result = this.baseHmiChild.TagPersistObject.GetPropertyInternal(propertyName);
                bResult = true;
            }
            else if (!this.IsChildProperty(propertyName) && (this.parentHmiTag is HmiTag))
            {
                result = ((HmiTag)this.parentHmiTag).TagPersistObject.GetPropertyInternal(propertyName);
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Use this method as InternalProperty modifyer.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="newValue">The value of the property.</param>
        /// <returns>Continue processing (property will not be set).</returns>
        public override bool InternalSetProperty(string propertyName, object newValue)
        {
            bool bResult = false;
            if (this.baseHmiChild != null)
            {
                // Property will be read in HandleObjectChanged()!!!!
                this.baseHmiChild.TagPersistObject.SetPropertyInternal(propertyName, newValue, false);
            }
            else
            {
                if (!this.IsChildProperty(propertyName))
                {
                    // Writes to non-child properties report true and change nothing here.
                    bResult = true;
                }
                else
                {
                    // Child property writes are recorded once each, so PrepareSave can keep them
                    // across a parent update.
                    this.PropagateModified(this.hmiTag.UserFriendlyName);
                    if (this.modifiedProperties == null)
                    {
                        this.modifiedProperties = new ArrayList();
                    }
                    if (!this.modifiedProperties.Contains(propertyName))
                    {
                        this.modifiedProperties.Add(propertyName);
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Back-references are not modified by the child proxy.
        /// </summary>
        public override bool ModifyBackReferences
        {
            get { return false; }
        }

        /// <summary>
        /// Return all events which can be converted to a different type.
        /// </summary>
        /// <param name="attributes">attributes.</param>
        /// <param name="proxyEvents">proxyEvents.</param>
        /// <returns>attributes.</returns>
        public override EventDescriptorCollection EventFilter(Attribute[] attributes, EventDescriptorCollection proxyEvents)
        {
            return EventDescriptorCollection.Empty;
        }

        /// <summary>
        /// BackReferenceAdded.
        /// </summary>
        /// <param name="handle">HmiObjectHandle.</param>
        public override void BackReferenceAdded(HmiObjectHandle handle)
        {
            if (this.baseHmiChild == null)
            {
                // A back-reference forces creation of a real child, because a proxy alone cannot
                // hold one.
                this.ConvertTo(null, TypeResolver.Tag);
                if (this.baseHmiChild != null) // != null can happen while deserialize for example!
                {
                    this.baseHmiChild.BackReferences.Add(handle);
                    IHmiObjectReferencesDatabaseSupport backRefDBSupport = this.hmiTag.BackReferences as IHmiObjectReferencesDatabaseSupport;
                    if (backRefDBSupport != null)
                    {
                        if (backRefDBSupport.InsertedReferences != null)
                        {
                            // Both lists are cleared, so the reference added to the child is not
                            // also written to the database through the proxy.
                            backRefDBSupport.InsertedReferences.Clear(); // Do not propagate to hmi-database!
                        }
                        if (backRefDBSupport.DeletedReferences != null)
                        {
                            backRefDBSupport.DeletedReferences.Clear(); // Do not propagate to hmi-database!
                        }
                    }
                }
            }
        }

        /// <summary>
        /// List of child properties, which always will be taken on conversions.
        /// </summary>
        private static IList forcedChildProperties = new string[] { "Address" }; 
        #endregion Optional Derived
    }
}
