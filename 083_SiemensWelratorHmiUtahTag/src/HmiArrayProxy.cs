using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Communication;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Represents an array proxy.
    /// </summary>
    public partial class HmiArrayProxy : IHmiDataTypeInternal, IHmiObject, ICachedObject, IHmiDataType, IServiceProvider, IDataTypeInfoService, IDataTypeBitInfoService, ISortedObject, IUserInputConstraints
    {
        /// <summary>
        /// Stays null when the wrapped object does not implement IHmiDataTypeInternal. Every
        /// forwarding member then throws NullReferenceException on first use.
        /// </summary>
        private IHmiDataTypeInternal baseHmiObject;
        /// <summary>
        /// Supplies the element count. Address also casts it to IHmiTag to read the tag's address.
        /// </summary>
        private IHmiArray baseArrayObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="HmiArrayProxy"/> class.
        /// </summary>
        /// <param name="hmiDataType">Type of the HMI data.</param>
        /// <param name="hmiArray">The HMI array.</param>
        public HmiArrayProxy(IHmiObject hmiDataType, IHmiArray hmiArray)
        {
            // The "as" cast leaves baseHmiObject null when the data type does not implement
            // IHmiDataTypeInternal. Every member then throws a NullReferenceException on first
            // use.
            baseHmiObject = hmiDataType as IHmiDataTypeInternal;
            // The array object supplies the element count used to scale the byte, bit and element
            // counts.
            baseArrayObject = hmiArray;
        }

        #region IHmiObject Member

        /// <summary>
        /// Gets the base HMI object. The user cannot make any settings on this object.
        /// </summary>
        [NotScan, System.ComponentModel.Browsable(false)]
        public IHmiObject BaseHmiObject
        {
            get
            {
                return (IHmiObject)baseHmiObject;
            }
        }

        /// <summary>
        /// Return the <see cref="IContext"/> object this object belongs to. An object's context is where this object is valid.
        /// For hmi objects the context is the server, where the server object can be retrieved from the service provider:
        /// <code>
        /// void F(IHmiObject hmiObject)
        /// {
        /// IUManager um = (IUManager)hmiObject.Context.GetService(typeof(IUManger));
        /// }
        /// </code>
        /// </summary>
        /// <value>The context.</value>
        [System.ComponentModel.Browsable(false)]
        public IContext Context
        {
            get
            {
                return baseHmiObject.Context;
            }
        }

        /// <summary>
        /// Gets the manager host object. A manager host provides a <see cref="global::System.ComponentModel.Design.ComponentEventHandler"/>.
        /// A <see cref="IManagerHost"/> is also a <see cref="IServiceProvider"/>. To access an Objct's manager host,
        /// one could do the following:
        /// <code>
        /// void F(IHmiObject hmiObject)
        /// {
        /// IManagerHost ch = (IManagerHost)hmiObject.ManagerHost;
        /// }
        /// </code>
        /// </summary>
        /// <value>The client host.</value>
        [NotScan, System.ComponentModel.Browsable(false)]
        public IManagerHost ManagerHost
        {
            get
            {
                return baseHmiObject.ManagerHost;
            }
        }

        /// <summary>
        /// Gets the manager. This is the manager this object belongs to.
        /// </summary>
        /// <value>The manager.</value>
        [NotScan, System.ComponentModel.Browsable(false)]
        public IHmiObjects Manager
        {
            get
            {
                return baseHmiObject.Manager;
            }
        }

        /// <summary>
        /// Gets the type of the HMI.
        /// </summary>
        /// <value>The type of the HMI.</value>
        [System.ComponentModel.Browsable(false)]
        public global::System.Type HmiType
        {
            get
            {
                return baseHmiObject.HmiType;
            }
        }

        /// <summary>
        /// Hmi objects might have "subtypes" which are determined by the device a HmiObject
        /// resides in. The subtype defines that certain derived types of an hmi object may apply.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public global::System.Type SubType
        {
            get
            {
                return baseHmiObject.SubType;
            }
        }

        /// <summary>
        /// Gets the parent handle.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public HmiObjectHandle Parent
        {
            get
            {
                return baseHmiObject.Parent;
            }
        } // Parent

        /// <summary>
        /// Returns the cached object's id.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public System.Guid Id
        {
            get
            {
                return baseHmiObject.Id;
            }
        }

        /// <summary>
        /// Gets the handle.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public HmiObjectHandle Handle
        {
            get
            {
                return baseHmiObject.Handle;
            }
        }

        /// <summary>
        /// Gets the proxy.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public IHmiObject Proxy
        {
            get
            {
                // The proxy of a proxy is itself, so callers never wrap it twice.
                return this;
            }
        }

        /// <summary>
        /// Gets the proxy for a certain device type. 
        /// </summary>
        /// <param name="deviceType">The type of the device for which this proxy is to be created.</param>
        /// <returns>The proxy object.</returns>
        public IHmiObject GetProxy(global::System.Type deviceType)
        {
            return baseHmiObject.GetProxy(deviceType);
        }

        /// <summary>
        /// Gets the instances proxy.
        /// </summary>
        public IHmiObject InstanceProxy
        {
            get
            {
                return this as IHmiObject;
            }
        }

        /// <summary>
        /// Gets the device. If the referenced object is a device, the device itself is returned.
        /// </summary>
        /// <value>The device on which the object is configured.</value>
        public IHmiObject Device
        {
            get
            {
                return baseHmiObject.Device;
            }
        }

        /// <summary>
        /// Gets the type of the device object.
        /// </summary>
        public global::System.Type GetDeviceType()
        {
            return baseHmiObject.GetDeviceType();
        }

        /// <summary>
        /// Gets or sets the name of the HMI object.
        /// </summary>
        public string Name
        {
            get
            {
                return baseHmiObject.Name;
            }
            set
            {
                baseHmiObject.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the HMI object.
        /// </summary>
        public string InternalName
        {
            get
            {
                return baseHmiObject.InternalName;
            }
        }

        /// <summary>
        /// Gets the user friendly name to display this hmi object to the user.
        /// In case the object name for the user should be different than the stored name,
        /// this property should be overwritten. Currently the Name and the UserFriendlyName
        /// are the same. However in some cases, translating the Name to the UserFriendlyName
        /// is useful.
        /// </summary>
        public string UserFriendlyName
        {
            get
            {
                return baseHmiObject.UserFriendlyName;
            }
        }

        /// <summary>
        /// Gets the technological name to display this hmi object to the user.
        /// </summary>
        public string TechnologicalName
        {
            get
            {
                return baseHmiObject.TechnologicalName;
            }
        }

        /// <summary>
        /// Gets the full path name including the root.
        /// </summary>
        public string FullName
        {
            get
            {
                return baseHmiObject.FullName;
            }
        }

        /// <summary>
        /// Gets or sets the display name localized.
        /// </summary>
        /// <value>
        /// The display name localized.
        /// </value>
        public virtual string DisplayNameLocalized
        {
            get
            {
                return baseHmiObject.DisplayNameLocalized;
            }
            set
            {
                baseHmiObject.DisplayNameLocalized = value;
            }
        }

        /// <summary>
        /// Gets the back references.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public IHmiObjectReferences BackReferences
        {
            get
            {
                return baseHmiObject.BackReferences;
            }
        }

        /// <summary>
        /// Gets the forward references.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public IHmiObjectReferences ForwardReferences
        {
            get
            {
                return baseHmiObject.ForwardReferences;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IHmiObject"/> is undeletable.
        /// This flag should be honored by all tools, i.e. IxsaLor, STEP7 and NortaVel.
        /// </summary>
        /// <value><c>true</c> if undeletable; otherwise, <c>false</c>.</value>
        public bool Undeletable
        {
            get
            {
                return baseHmiObject.Undeletable;
            }
            set
            {
                baseHmiObject.Undeletable = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IHmiObject"/> is constant.
        /// </summary>
        /// <value><c>true</c> if constant; otherwise, <c>false</c>.</value>
        public bool Constant
        {
            get
            {
                return baseHmiObject.Constant;
            }
            set
            {
                baseHmiObject.Constant = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is internal and should be by default not visible within the treeview in an editor.
        /// </summary>
        public bool Internal
        {
            get
            {
                return baseHmiObject.Internal;
            }
            set
            {
                baseHmiObject.Internal = value;
            }
        }

        /// <summary>
        /// Gets or sets the creator id.
        /// </summary>
        public int CreatorId
        {
            get
            {
                return baseHmiObject.CreatorId;
            }
            set
            {
                baseHmiObject.CreatorId = value;
            }
        }

        /// <summary>
        /// Gets the creation time.
        /// </summary>
        /// <value>The creation time.</value>
        public System.DateTime CreateTime
        {
            get
            {
                return baseHmiObject.CreateTime;
            }
        }

        /// <summary>
        /// Gets the last modified.
        /// </summary>
        /// <value>The last modified.</value>
        public System.DateTime LastModified
        {
            get
            {
                return baseHmiObject.LastModified;
            }
        }

        /// <summary>
        /// Renames the specified object name.
        /// </summary>
        /// <param name="newName">New name of the object.</param>
        /// <param name="modifyName">if set to <c>true</c> modify the name if the new name is not valid or already exists.</param>
        /// <param name="takeOverOpenReferences">if set to <c>true</c> all open references are updated to the new name.</param>
        /// <returns>
        /// The new name.
        /// </returns>
        public string Rename(string newName, bool modifyName, bool takeOverOpenReferences)
        {
            return baseHmiObject.Rename(newName, modifyName, takeOverOpenReferences);
        }

        /// <summary>
        /// Renames the specified object name.
        /// </summary>
        /// <param name="newName">New name of the object.</param>
        /// <param name="modifyName">if set to <c>true</c> modify the name if the new name is not valid or already exists.</param>
        /// <returns>
        /// The new name.
        /// </returns>
        public string Rename(string newName, bool modifyName)
        {
            return baseHmiObject.Rename(newName, modifyName);
        }

        /// <summary>
        /// Core method to set a new name to the object. It doesn't take the ascendant object in charge, for the
        /// new name relationship in a different scope, while the scope might be not valid.
        /// Return the new name.
        /// </summary>
        /// <param name="newName">New name of the object.</param>
        /// <returns></returns>
        public string SetNameCore(string newName)
        {
            return baseHmiObject.SetNameCore(newName);
        }

        /// <summary>
        /// Marks this object for deletion.
        /// </summary>
        public void Delete()
        {
            baseHmiObject.Delete();
        }

        /// <summary>
        /// Marks this object as valid.
        /// </summary>
        public void UnDelete()
        {
            baseHmiObject.UnDelete();
        }

        /// <summary>
        /// Destroys this instance.
        /// </summary>
        public void Destroy()
        {
            baseHmiObject.Destroy();
        }

        /// <summary>
        /// Move the object into a new parent. The implement of derived class should check
        /// whether the new parent is valid and then accordingly change objects. So the user
        /// may not need to care about whether the new parent is sitable or not.
        /// </summary>
        /// <param name="newParent">New parent handle of the object.</param>
        public void Move(HmiObjectHandle newParent)
        {
            baseHmiObject.Move(newParent);
        }

        /// <summary>
        /// Moves the specified object to the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        public void Move(string path)
        {
            baseHmiObject.Move(path);
        }
        #endregion IHmiObject Member
        #region IDisposable Member

        /// <summary>
        /// Determines whether this instance is unflushed.
        /// </summary>
        /// <returns>
        /// true, if this instance is unflushed; otherwise, false.
        /// </returns>
        public bool IsUnflushed
        {
            get
            {
                return baseHmiObject.IsUnflushed;
            }
        }

        /// <summary>
        /// Used when the object's data is flushed to the server.
        /// This function will reset flags, build/release backreferences etc.
        /// </summary>
        public void ObjectFlushed()
        {
            baseHmiObject.ObjectFlushed();
        }

        /// <summary>
        /// Gets the persist object.
        /// </summary>
        /// <value>
        /// The persist object.
        /// </value>
        public IHmiPersistObject PersistObject
        {
            get
            {
                return baseHmiObject.PersistObject;
            }
        }

        #endregion IObject Member
        #region IHmiCopy Member
        /// <summary>
        /// Replaces this object's properties with the one from a source object.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="copier">The copier.</param>
        public void Replace(IHmiObject source, IReplacer copier)
        {
            baseHmiObject.Replace(source, copier);
        }
        #endregion IHmiCopy Member

        /// <summary>
        /// Gets the device number.
        /// </summary>
        [NotScan, System.ComponentModel.Browsable(false)]
        public int DeviceNumber
        {
            get
            {
                return baseHmiObject.DeviceNumber;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a container.
        /// </summary>
        [NotScan, System.ComponentModel.Browsable(false)]
        public bool IsContainer
        {
            get
            {
                return baseHmiObject.IsContainer;
            }
        }

        /// <summary>
        /// Gets the generator Assemblies of this object
        /// </summary>
        [NotScan, System.ComponentModel.Browsable(false)]
        public System.Collections.IList GeneratorAssemblies
        {
            get
            {
                return baseHmiObject.GeneratorAssemblies;
            }
        }

        /// <summary>
        /// Loads the children.
        /// </summary>
        public void LoadChildren()
        {
            baseHmiObject.LoadChildren();
        }

        /// <summary>
        /// Loads the children.
        /// </summary>
        /// <param name="childTypes"></param>
        public void LoadChildren(global::System.Type[] childTypes)
        {
            baseHmiObject.LoadChildren(childTypes);
        }

        /// <summary>
        /// Unloads the children.
        /// </summary>
        public void UnloadChildren()
        {
            baseHmiObject.UnloadChildren();
        }

        /// <summary>
        /// Unloads the children.
        /// </summary>
        /// <param name="childTypes"></param>
        public void UnloadChildren(System.Collections.IList childTypes)
        {
            baseHmiObject.UnloadChildren(childTypes);
        }

        /// <summary>
        /// Gets the sort index.
        /// </summary>
        /// <value>The sort index.</value>
        [NotScan, System.ComponentModel.Browsable(false)]
        public int SortIndex
        {
            get
            {
                // This cast assumes the element type also implements ISortedObject. Otherwise it
                // throws InvalidCastException.
                return ((ISortedObject)baseHmiObject).SortIndex;
            }
        }

        /// <summary>
        /// Returns an object that provides custom support to other objects.
        /// </summary>
        /// <param name="serviceType">one type of service to retrieve.</param>
        /// <returns>A reference to a service object; null if the service type not isn't supported.</returns>
        public object GetService(global::System.Type serviceType)
        {
            // If the element type returns itself as the service, this proxy is handed out instead,
            // so callers see the array scaling and not the bare element type.
            object service = baseHmiObject.GetService(serviceType);
            // The comparison is a reference comparison, because both operands are typed as
            // reference types.
            if (service != (IHmiDataType)baseHmiObject)
            {
                return service;
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Creates an instance of an ArrayProxy.
        /// </summary>
        /// <param name="hmiArray">The HMI array.</param>
        /// <returns>
        /// A new instance of an HmiArrayProxy.
        /// </returns>
        public IHmiObject GetArrayProxy(IHmiArray hmiArray)
        {
            // The proxy already wraps an array, so the hmiArray argument is ignored and this same
            // instance is returned.
            return this;
        }

        #region IHmiDataTypeInterface Member
        /// <summary>
        /// Gets the name of the localized.
        /// </summary>
        /// <value>The name of the localized.</value>
        public string LocalizedName
        {
            // The localized name is the plain Name of the element type. No separate localization
            // happens here.
            get { return Name; }
        }

        /// <summary>
        /// Get the "as" type identification.
        /// </summary>
        public string AsTypeId
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).AsTypeId;
            }
        }

        /// <summary>
        /// Gets the "as" identifier.
        /// </summary>
        public string AsId
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).AsId;
            }
        }

        /// <summary>
        /// Classifies a data type excluding special types. 
        /// </summary>
        public DataTypeClass TypeClass
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).TypeClass;
            }
        }

        /// <summary>
        /// How much bytes this type has.
        /// </summary>
        public int ByteCount
        {
            get
            {
                // The total byte size is the element size times the array length. A 2-byte element
                // with 10 entries gives 20.
                return ((IDataTypeInfoService)baseHmiObject).ByteCount * baseArrayObject.ArrayCount;
            }
        }

        /// <summary>
        /// Data type value on the internal interface.
        /// </summary>
        public int InternalDataType
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).InternalDataType;
            }
        }

        /// <summary>
        /// How many values are grouped in this type. 
        /// </summary>
        /// <returns>
        /// Returns count of elements. 1 for scalar types, >1 for array types.
        /// </returns>
        public int ArrayCount
        {
            get
            {
                // The counts multiply for nested arrays. An element type that is itself an array
                // of 3, wrapped in an array of 4, gives 12.
                return ((IDataTypeInfoService)baseHmiObject).ArrayCount * baseArrayObject.ArrayCount;
            }
        }

        /// <summary>
        /// Default start value for this type.
        /// </summary>
        public string DefaultStartValue
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).DefaultStartValue;
            }
        }

        /// <summary>
        /// Default Substitute Value for this type.
        /// </summary>
        public string DefaultSubstituteValue
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).DefaultSubstituteValue;
            }
        }

        /// <summary>
        /// Default lower limit lower level.
        /// </summary>
        public string DefaultLimitLow
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).DefaultLimitLow;
            }
        }

        /// <summary>
        /// Default lower limit upper level.
        /// </summary>
        public string DefaultLimitLowHigh
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).DefaultLimitLowHigh;
            }
        }

        /// <summary>
        /// Default upper limit lower level.
        /// </summary>
        public string DefaultLimitHighLow
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).DefaultLimitHighLow;
            }
        }

        /// <summary>
        /// Default upper limit upper level.
        /// </summary>
        public string DefaultLimitHigh
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).DefaultLimitHigh;
            }
        }

        /// <summary>
        /// Default linear scaling.
        /// </summary>
        public bool DefaultLinearScaling
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).DefaultLinearScaling;
            }
        }

        /// <summary>
        /// Default PLC specified scaling low value.
        /// </summary>
        public double DefaultScalingOSValueLow
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).DefaultScalingOSValueLow;
            }
        }

        /// <summary>
        /// Default PLC specified scaling high value.
        /// </summary>
        public double DefaultScalingOSValueHigh
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).DefaultScalingOSValueHigh;
            }
        }

        /// <summary>
        /// Default Engineering specified scaling low value.
        /// </summary>
        public double DefaultScalingASValueLow
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).DefaultScalingASValueLow;
            }
        }

        /// <summary>
        /// Default Engineering specified scaling high value.
        /// </summary>
        public double DefaultScalingASValueHigh
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).DefaultScalingASValueHigh;
            }
        }

        /// <summary>
        /// Returns if this type is valid in areapointers.
        /// </summary>
        public bool AreaPointerValid
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).AreaPointerValid;
            }
        }

        /// <summary>
        /// Returns the length for strings and byte types.
        /// </summary>
        public int AdditionalLength
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).AdditionalLength;
            }
        }

        /// <summary>
        /// Returns true if this type was optimized into a string. 
        /// </summary>
        public bool ArrayAsString
        {
            get
            {
                return ((IDataTypeInfoService)baseHmiObject).ArrayAsString;
            }
        }

        /// <summary>
        /// Special support for is array. Returns true if this type is always an array.
        /// </summary>
        public bool IsArray()
        {
            // An array of length 1 is an array only if its element type already is one.
            return ((IDataTypeInfoService)baseHmiObject).IsArray() || baseArrayObject.ArrayCount > 1;
        }

        /// <summary>
        /// Returns true if this type is a struct, array or date and time.
        /// </summary>
        public bool IsStructure()
        {
            return ((IDataTypeInfoService)baseHmiObject).IsStructure();
        }

        /// <summary>
        /// Returns true if this type is one of the data types of OS.
        /// </summary>
        public bool IsOSType()
        {
            return ((IDataTypeInfoService)baseHmiObject).IsOSType();
        }

        /// <summary>
        /// Returns true if this type is one of the data types of AS.
        /// </summary>
        public bool IsASType()
        {
            return ((IDataTypeInfoService)baseHmiObject).IsASType();
        }

        /// <summary>
        /// Returns true if data type is signed type: Short, Int, DInt, SInt, MicroFloat, Real, LongReal.
        /// </summary>
        public bool IsSinged()
        {
            return ((IDataTypeInfoService)baseHmiObject).IsSinged();
        }

        /// <summary>
        /// Validate the given squence of chars agains formation rules.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns></returns>
        public bool ValidateValue(object obj)
        {
            return ((IDataTypeInfoService)baseHmiObject).ValidateValue(obj);
        }

        /// <summary>
        /// Compares the two objects.
        /// </summary>
        /// <param name="obj1">The object1.</param>
        /// <param name="obj2">The second object.</param>
        /// <returns></returns>
        public int CompareTo(object obj1, object obj2)
        {
            return ((IDataTypeInfoService)baseHmiObject).CompareTo(obj1, obj2);
        }

        /// <summary>
        /// Determines whether the current type contains the specified type. The method return true
        /// if the type is directly assignable, or it can be widened to the specified type. This could
        /// be checked with a viarant bridge service. 
        /// If this type returns false for the specified type, but CanGetValueAsObject of the source
        /// type returns true for this type, a type converter is executed.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <returns></returns>
        public bool CanContain(IDataTypeInfoService dataType)
        {
            return ((IDataTypeInfoService)baseHmiObject).CanContain(dataType);
        }

        #endregion IHmiDataType Member
        #region IHmiDataTypeBitInterface Member

        /// <summary>
        /// Calculation of how many bits does the type have
        /// </summary>
        public int BitCount
        {
            get
            {
                // Bits scale linearly with the element count. A 16-bit element in an array of 4
                // gives 64.
                return ((IDataTypeBitInfoService)baseHmiObject).BitCount * baseArrayObject.ArrayCount;
            }
        }

        /// <summary>
        /// Get the next bit after given or default bit.
        /// </summary>
        /// <param name="bitNr">The bit nr.</param>
        /// <returns></returns>
        public int NextBit(int bitNr)
        {
            // Returns -1 at or beyond the highest bit, so walking past the end is detectable. The
            // upper bound is exclusive because there is no next bit after HighestBit.
            if (bitNr >= LowestBit() && bitNr < HighestBit())
            {
                bitNr = bitNr + 1;
                return bitNr;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Get the previous bit before given or default bit.
        /// </summary>
        /// <param name="bitNr">The bit nr.</param>
        /// <returns></returns>
        public int PrevBit(int bitNr)
        {
            // Returns -1 at or below the lowest bit. The lower bound is exclusive because there is
            // no previous bit before LowestBit.
            if (bitNr > LowestBit() && bitNr <= HighestBit())
            {
                bitNr = bitNr - 1;
                return bitNr;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Check if the type can compile with bitnr.
        /// </summary>
        /// <param name="bitNr">The bit nr.</param>
        /// <returns></returns>
        public bool ValidateBit(int bitNr)
        {
            return bitNr >= LowestBit() && bitNr <= HighestBit();
        }

        /// <summary>
        /// Return hardware address by bit number.
        /// </summary>
        /// <param name="bitNr"></param>
        /// <returns></returns>
        public string Address(int bitNr)
        {
            string address = bitNr.ToString();

            bool errBitAddress = false;

            string[] sections = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
            string asId = AsId;
            // Only these controller families get a formatted memory address. Any other AsId yields
            // the plain bit number.
            if (asId == "WELRATOR S7 300/400 MPI" || asId == "WELRATOR S7 Classic" || asId == "WELRATOR S7 Plus" || asId == "WELRATOR S7 200" || asId == "WELRATOR S7 200 SMART")
            {
                // This cast assumes the array object is also an IHmiTag. If it is not, the cast
                // throws.
                IHmiTag hmiTag = (IHmiTag)baseArrayObject;
                if (hmiTag.AccessMode == AddressAccessMode.Plc)
                {
                    IHmiAddress hmiAddress = (IHmiAddress)((IHmiTagBase)hmiTag).Address.GetHmiBaseObject(ManagerHost);
                    bool addressUnresolved = hmiAddress == null;

                    // The symbol object may already be deleted while its address is still shown.
                    if (hmiAddress == null && (hmiTag as HmiObject).Deleted && Context != null)
                    {
                        IAddressService svc = Context.GetService(typeof(IAddressService)) as IAddressService;
                        if (svc != null)
                        {
                            ((IHmiTagBase)hmiTag).Address = svc.AdjustAddress((IHmiObject)hmiTag, HmiObjectHandle.Empty, false);
                            hmiAddress = (IHmiAddress)((IHmiTagBase)hmiTag).Address.GetHmiBaseObject(ManagerHost);
                        }
                        addressUnresolved = hmiAddress == null;
                    }
                    // addressUnresolved is true whenever hmiAddress could not be resolved above.
                    if (!addressUnresolved)
                    {
                        // sections holds five entries. An address element list longer than five
                        // would index past the end of the array.
                        int nrOfSections = hmiAddress.AddressElementList.Count;

                        for (int n = 0; n < nrOfSections; n++)
                        {
                            // A null field value leaves its section as string.Empty, which the
                            // checks below read as "not set".
                            var fieldValue = ((VelvoTroAddressElement)hmiAddress.AddressElementList[n]).FieldValue;
                            if (fieldValue != null)
                                sections[n] = fieldValue.ToString();
                        }
                        int access = 0;
                        int datatype = 1;
                        int blockNumber = 2;
                        int bitaddr;
                        int www;

                        // The address element layout depends on the controller family. For the
                        // first three families the bit address is in section 3 and the trailing
                        // section is 4. For the 200 families they are sections 2 and 3.
                        if (AsId == "WELRATOR S7 300/400 MPI" || AsId == "WELRATOR S7 Classic" || AsId == "WELRATOR S7 Plus")
                        {
                            bitaddr = 3;
                            www = 4;
                        }
                        else
                        {
                            bitaddr = 2;
                            www = 3;
                        }

                        // A non-empty trailing section takes precedence, and the plain bit number
                        // is returned without computing a byte.bit address.
                        if (sections[www] != string.Empty)
                        {
                            address = bitNr.ToString();
                        }
                        else if (sections[bitaddr] != string.Empty)
                        {
                            // If the bit address section does not parse as an integer,
                            // errBitAddress is set. The final check then replaces whatever address
                            // was built with the plain bit number.
                            int integerAddr = 0;
                            errBitAddress = !int.TryParse(sections[bitaddr], out integerAddr);
                            if (!errBitAddress)
                            {
                                int addrMemoryByte;
                                int addrMemoryBit;
                                string dataType = sections[datatype];

                                // Only the 16-bit data types "Int" and "Word" are turned into
                                // byte.bit addresses. Every other data type falls back to the
                                // plain bit number.
                                bool isInt16S7 = (dataType == "Int" || dataType == "Word");
                                if (isInt16S7)
                                {
                                    addrMemoryByte = 0;
                                    addrMemoryBit = 0;
                                    // Worked example for 16-bit types: bitNr 21 gives modb = 1, so
                                    // the byte offset grows by 2 and the bit within the word
                                    // becomes 21 - 16 = 5.
                                    int modb = bitNr / 16;
                                    // Each whole 16-bit element before the requested bit moves the
                                    // byte address on by two. Base 10 with bitNr 37 gives modb = 2
                                    // and byte 14 before the in-word adjustment.
                                    addrMemoryByte = integerAddr + (modb * 2);                                   // 2 byte per following modb - add the offset
                                    int bitInWord = bitNr - (modb * 16);
                                    // Bits 0 to 7 of a 16-bit word sit in the second byte and bits
                                    // 8 to 15 in the first. With a base address of 10, bit 5 maps
                                    // to byte 11, bit 5, and bit 12 maps to byte 10, bit 4.
                                    if (bitInWord < 8)
                                    {
                                        addrMemoryByte += 1;
                                        addrMemoryBit = bitInWord;
                                    }
                                    else
                                    {
                                        addrMemoryBit = bitInWord - 8;
                                    }
                                    switch (sections[access])
                                    {
                                        // "DB2" is kept as the access text itself, but it still
                                        // needs a block number section. Without one the address
                                        // falls back to the bit number.
                                        case "DB2":
                                            if (sections[blockNumber] == string.Empty)
                                            {
                                                errBitAddress = true; break;
                                            }
                                            address = string.Concat(sections[access], " DBX ", addrMemoryByte.ToString(), ".", addrMemoryBit.ToString());
                                            break;
                                        // For "DB" the block number section is written into the
                                        // address, e.g. "DB 5 DBX 11.5". An empty block number is
                                        // treated as an error.
                                        case "DB":
                                            if (sections[blockNumber] == string.Empty)
                                            {
                                                errBitAddress = true; break;
                                            }
                                            address = string.Concat("DB ", sections[blockNumber], " DBX ", addrMemoryByte.ToString(), ".", addrMemoryBit.ToString());
                                            break;
                                        case "M":
                                            // For "M" on the MPI family a block number must be
                                            // absent. On the 200 families the access text is used
                                            // as the prefix. For any other family the address
                                            // keeps its initial value, the plain bit number.
                                            if (AsId == "WELRATOR S7 300/400 MPI")
                                            {
                                                if (sections[blockNumber] != string.Empty)
                                                {
                                                    errBitAddress = true; break;
                                                }
                                                address = string.Concat("M ", addrMemoryByte.ToString(), ".", addrMemoryBit.ToString());
                                            }
                                            else if (AsId == "WELRATOR S7 200" || AsId == "WELRATOR S7 200 SMART")
                                            {
                                                address = string.Concat(sections[access], " ", addrMemoryByte.ToString(), ".", addrMemoryBit.ToString());
                                            }
                                            break;
                                        case "V":
                                            address = string.Concat(sections[access], " ", addrMemoryByte.ToString(), ".", addrMemoryBit.ToString());
                                            break;
                                        // bitNr still holds the requested bit number here, so
                                        // this fallback returns the plain bit number.
                                        default:
                                            address = bitNr.ToString();
                                            break;
                                    }
                                }
                                else
                                {
                                    address = bitNr.ToString();
                                }
                            }
                        }
                        else
                        {
                            errBitAddress = true;
                        }
                    }
                }
                else // No plc address
                {
                    // Without a controller address, the bit is shown relative to the tag's display
                    // name, e.g. "Tag_1.x5".
                    address = ((IHmiObject)hmiTag).DisplayNameLocalized + ".x" + address;
                }
            }
            else
            {
                address = bitNr.ToString();
            }
            // Any error found while building the address discards the partial result. The plain
            // bit number is returned instead.
            if (errBitAddress)
            {
                address = bitNr.ToString();
            }
            return address;

        }

        /// <summary>
        /// The very least significant bit of the type.
        /// </summary>
        public int MostLeftBit()
        {
            // The leftmost bit is treated as the lowest bit number, so the two methods always
            // agree.
            return LowestBit();
        }

        /// <summary>
        /// The very most significant bit of the type.
        /// </summary>
        public int MostRightBit()
        {
            // The rightmost bit includes the array extension applied in HighestBit.
            return HighestBit();
        }

        /// <summary>
        /// All bit numbers of the data type in a sequence.
        /// </summary>
        public int[] BitNumbers()
        {
            // This assumes the range LowestBit to HighestBit holds exactly BitCount consecutive
            // numbers. If it held fewer, NextBit would return -1 and the remaining entries would
            // become -1 or fail further.
            int count = BitCount;
            int nextbit = LowestBit();
            int[] bitNumbers = new int[count];
            for (int n = 0; n < count; n++)
            {
                bitNumbers[n] = nextbit;
                nextbit = NextBit(nextbit);
            }
            return bitNumbers;
        }

        /// <summary>
        /// Returns the default bit nr for a given data type
        /// </summary>
        public int LowestBit()
        {
            return ((IDataTypeBitInfoService)baseHmiObject).LowestBit();
        }

        /// <summary>
        /// Returns the max. bit nr for a given data type
        /// </summary>
        public int HighestBit()
        {
            int arrayCount = baseArrayObject.ArrayCount;
            int highestBit = ((IDataTypeBitInfoService)baseHmiObject).HighestBit();
            // For an array count of 0 or 1 the element's own highest bit is used unchanged.
            if (arrayCount > 1)
            {
                // The bit range of the element type is extended across all elements. For example,
                // an element with bits 0 to 15 in an array of 4 gives HighestBit 15 + 16 * 3 = 63.
                highestBit += ((IDataTypeBitInfoService)baseHmiObject).BitCount * (arrayCount - 1);
            }

            return highestBit;
        }

        /// <summary>
        /// Which order do the bits belong to.
        /// </summary>
        /// <returns></returns>
        public EndianOrder BitOrder()
        {
            return ((IDataTypeBitInfoService)baseHmiObject).BitOrder();
        }

        /// <summary>
        /// Which order do the bytes belong to.
        /// </summary>
        /// <returns></returns>
        public EndianOrder ByteOrder()
        {
            return ((IDataTypeBitInfoService)baseHmiObject).ByteOrder();
        }

        /// <summary>
        /// Which order do the double words belong to.
        /// </summary>
        /// <returns></returns>
        public EndianOrder WordOrder()
        {
            return ((IDataTypeBitInfoService)baseHmiObject).WordOrder();
        }

        #endregion IHmiDataTypeBitInterface Member

        #region IUserInputContraints members

        /// <summary>
        /// Indicates what type of value should be entered.
        /// If the returned type is different than the type of this constraint object,
        /// then a converter must exist for converting to this type, otherwise
        /// an exception will be thrown when this constraint object is set in HmiInputField.
        /// If the object implementing this interface is not an enumeration or addres space,
        /// minValue and maxValue have to be set to integers to enable the IO Field to check
        /// the range of the input data.
        /// </summary>
        /// <param name="minValue">the minV value allowed</param>
        /// <param name="maxValue">the max value allowed</param>
        /// <returns>
        /// the type of value that should be entered.
        /// </returns>
        public global::System.Type CompatibleType(out object minValue, out object maxValue)
        {
            // When the array is optimized into a string, input is accepted as any string. The
            // minimum and maximum are set to "0" because no numeric range applies.
            if (ArrayAsString && ArrayCount > 1)
            {
                minValue = "0";
                maxValue = "0";
                return typeof(System.String);
            }
            else
                return ((IUserInputConstraints)baseHmiObject).CompatibleType(out minValue, out maxValue);
        }

        /// <summary>
        /// Gets the dead characters. Dead characters are those which shall not appear in input.
        /// </summary>
        public char[] DeadCharacters
        {
            get
            {
                return ((IUserInputConstraints)baseHmiObject).DeadCharacters;
            }
        }

        /// <summary>
        /// This method may be called when the user has entered a value. In here class
        /// specific constraints may be checked. An example would be that a value must
        /// be odd or a power of three. This method is only called after all other constraints
        /// are met.
        /// </summary>
        /// <param name="prevValue">The previous value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="userMessage">The user message.</param>
        /// <returns></returns>
        public bool MatchAdvancedConstraints(string prevValue, string newValue, out string userMessage)
        {
            // For string-optimized arrays, every non-null input passes and no message is produced.
            if (ArrayAsString && ArrayCount > 1)
            {
                userMessage = null;
                return newValue != null;
            }
            else
                return ((IUserInputConstraints)baseHmiObject).MatchAdvancedConstraints(prevValue, newValue, out userMessage);
        }

        /// <summary>
        /// Gets the maximum length. This is normally infinitly (-1) or a nonzero number
        /// to limit the number of characters to be accepted.
        /// </summary>
        /// <returns>-1 if infinit, positive numbers to limit</returns>
        public int MaxLength
        {
            get
            {
                return ((IUserInputConstraints)baseHmiObject).MaxLength;
            }
        }

        /// <summary>
        /// Input for array types never allows decimal places, whatever the element type specifies.
        /// </summary>
        int IUserInputConstraints.DecimalPlaces { get { return 0; } }
        #endregion

        /// <summary>
        /// Gets a value indicating whether to suppress the "thousands separator".
        /// </summary>
        /// <value>
        ///   <c>True</c> if the "thousands separator" is to be suppressed, <c>False</c> otherwise.
        /// </value>
        public virtual bool SuppressThousandsSeparator { get { return false; } }
    }
}
