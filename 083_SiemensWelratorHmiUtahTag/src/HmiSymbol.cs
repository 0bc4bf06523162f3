/*
 * Holds the symbol data attached to a tag: display text, an up-to-date flag and drive parameter
 * fields. Each setter writes only when the value differs, calling PrepareModification before the
 * write and OnObjectChanged with the old value after it. Properties copies the display and drive
 * fields to and from the persisted bag. The validation and read-only checks resolve the parent
 * tag, its address and its connection through Context and let IAddressService decide, giving a
 * fixed answer when something cannot be resolved. HandleSymbolChanged retypes SINAMICS Drive tags
 * through GetDataTypeHandle, which looks up the stored drive data type name.
 */
using System;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Communication;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    [NonReusableAttribute]
    [ExcludeFromAudit]
    public class HmiSymbol : HmiObject, IHmiSymbol 
    {
        /// <summary>
        /// Stored text, which DisplayValue returns as a fallback. Properties persists this field,
        /// never the text the symbol manager builds.
        /// </summary>
        private string displayValue;
        /// <summary>
        /// Starts true and is what IsSymbolValid(IHmiObject) reports. It is not among the values
        /// Properties writes here.
        /// </summary>
        bool isUpToDate;
        /// <summary>
        /// Initialised to empty, which DisplayValue takes to mean the symbol has no drive
        /// parameter.
        /// </summary>
        private string driveParamIdStr;
        /// <summary>
        /// Name that GetDataTypeHandle uses to filter the data types.
        /// </summary>
        private string driveParamDataType;
        private int driveParamCount;
        private int driveParamIndex;
        /// <summary>
        /// Written to Properties as a byte and cast back to DriveParamUsage on load.
        /// </summary>
        private DriveParamUsage driveParamUsageFlag;

        public HmiSymbol()
        {
            displayValue = "";
            isUpToDate = true;
            driveParamIdStr = "";
            driveParamDataType = "";
            driveParamCount = 0;
            driveParamIndex = 0;
            driveParamUsageFlag = DriveParamUsage.None;
        }

        #region IHmiSymbol
        [Browsable(true)]
        public string DisplayValue
        {
            get
            {
                // Only when a drive parameter id is set is the text built live by the symbol
                // manager. The stored value is used when there is no ISymbolManager or when it
                // returns null.
                if (DriveParamIdStr != string.Empty)
                {
                    //get changed value from dataAccess
                    var symbolManager = this.Manager as ISymbolManager;
                    if (symbolManager != null)
                    {
                        return symbolManager.BuildDriveParameterDisplayString(DriveParamIdStr, null) ?? displayValue;
                    }
                }
                return displayValue;
            }
            set
            {
                // Compares against the stored field, not the live text from the getter, so
                // assigning the current stored text raises no change notification.
                if (!this.displayValue.Equals(value))
                {
                    this.PrepareModification();
                    string displayValueOld = this.displayValue;
                    this.displayValue = value;
                    this.OnObjectChanged("DisplayValue", displayValueOld);
                }
            }
        }

        [NotScan]
        [Browsable(false)]
        public bool IsUpToDate
        {
            get
            {
                return isUpToDate;
            }
            set
            {
                if (isUpToDate != value)
                {
                    this.PrepareModification();
                    bool isUpToDateOld = isUpToDate;
                    isUpToDate = value;
                    this.OnObjectChanged("IsUpToDate", isUpToDateOld);
                }
            }
        }
        
        [Browsable(false)]
        public string DriveParamIdStr
        {
            get
            {
                return driveParamIdStr;
            }
            set
            {
                if (driveParamIdStr != value)
                {
                    this.PrepareModification();
                    string driveParamIdStrOld = driveParamIdStr;
                    driveParamIdStr = value;
                    this.OnObjectChanged("DriveParamIdStr", driveParamIdStrOld);
                }
            }
        }

        [Browsable(false)]
        public string DriveParamDataType
        {
            get
            {
                return driveParamDataType;
            }
            set
            {
                if (driveParamDataType != value)
                {
                    this.PrepareModification();
                    string driveParamDataTypeOld = driveParamDataType;
                    driveParamDataType = value;
                    this.OnObjectChanged("DriveParamDataType", driveParamDataTypeOld);
                }
            }
        }

        [Browsable(false)]
        public int DriveParamCount
        {
            get
            {
                return driveParamCount;
            }
            set
            {
                if (driveParamCount != value)
                {
                    this.PrepareModification();
                    int driveParamCountOld = driveParamCount;
                    driveParamCount = value;
                    this.OnObjectChanged("DriveParamCount", driveParamCountOld);
                }
            }
        }

        [Browsable(false)]
        public int DriveParamIndex
        {
            get
            {
                return driveParamIndex;
            }
            set
            {
                if (driveParamIndex != value)
                {
                    this.PrepareModification();
                    int driveParamIndexOld = driveParamIndex;
                    driveParamIndex = value;
                    this.OnObjectChanged("DriveParamIndex", driveParamIndexOld);
                }
            }
        }

        [Browsable(false)]
        public DriveParamUsage DriveParamUsageFlag
        {
            get
            {
                return driveParamUsageFlag;
            }
            set
            {
                if (driveParamUsageFlag != value)
                {
                    this.PrepareModification();
                    DriveParamUsage driveParamUsageFlgOld = driveParamUsageFlag;
                    driveParamUsageFlag = value;
                    this.OnObjectChanged("DriveParamUsageFlag", driveParamUsageFlgOld);
                }
            }
        }

        /// <summary>
        /// the function exposed by IHmiSymbol 
        /// </summary>
        /// <returns>new isvalid state</returns>
        public bool IsSymbolValid(IHmiObject parentObject)
        {
            // parentObject is ignored; the result is just the stored flag.
            return isUpToDate;
        }
        public bool IsSymbolValid(HmiObjectHandle parentTagHandle,ValidationReason reason)
        {
            bool isValid = true;
            // Only address and connection changes are checked; any other reason counts as valid.
            switch(reason)
            {
                case ValidationReason.AddressChanged:
                isValid = IsValidOnChangedAddress(parentTagHandle);
                break;
                case ValidationReason.ConnectionChanged:
                isValid = IsValidOnChangedConnection(parentTagHandle);
                break;
                default:
                isValid = true;
                break;
            }
            return isValid;
        }

        public bool IsStringLengthReadOnly(HmiObjectHandle parentTagHandle)
        {
            return IsStringLengthRO(parentTagHandle);
        }

        public bool IsArrayCountReadOnly(HmiObjectHandle parentTagHandle)
        {
            return IsArrayCountRO(parentTagHandle);
        }

        public void HandleSymbolChanged(IHmiObject parentObject)
        {
            // Parents that are not IHmiTag are left untouched.
            var parentTag = parentObject as IHmiTag;
            if (parentTag != null)
            {
                //if it is symbol tag and symbol contains drive param flag, need update data type to variant
                var conn = parentTag.Connection.GetHmiBaseObject(parentTag.Context) as IHmiConnection;
                // Applies only when the driver name is exactly "SINAMICS Drive" and the tag has a
                // symbol. If no data type matches, GetDataTypeHandle returns Empty, and Empty is
                // then assigned whenever it differs from the current type.
                if (conn != null && conn.Driver == "SINAMICS Drive" &&
                    parentTag.Symbol != HmiObjectHandle.Empty)
                {
                    HmiObjectHandle dataTypeHandle = this.GetDataTypeHandle();
                    // The handles are compared first, so an equal handle is not reassigned.
                    if (parentTag.DataType != dataTypeHandle)
                    {
                        parentTag.DataType = dataTypeHandle;
                    }
                }
            }
        }

        [NoCompare]
        [NotScan]
        [Browsable(false)]
        public bool TagUpdateState
        {
            get
            {
                // Constant false; there is no setter.
                return false;
            }
        }

        /// <summary>
        /// Returns Empty when there is no manager host or DataTypeManager. Otherwise it combines an
        /// ExcludeFilter, a NameFilter on driveParamDataType and the manager's "AsIdFilter" for the
        /// SINAMICS Drive driver, and returns the handle of the first object loaded, or Empty if
        /// none is loaded.
        /// </summary>
        public HmiObjectHandle GetDataTypeHandle()
        {
            string dataType = driveParamDataType;
            if (this.ManagerHost != null)
            {
                var dataTypeManager = this.ManagerHost[TypeResolver.DataType] as DataTypeManager;
                if (dataTypeManager != null)
                {
                    var memberSelectorFilter = dataTypeManager.GetMemberSelectorFilter("AsIdFilter", "SINAMICS Drive");
                    var nameFilter = new MemberSelector(new IMemberSelectorFilter[]{new ExcludeFilter(true, true, true),
                        new NameFilter(dataType),memberSelectorFilter});
                    var matchingDataTypes = DAHelper.LoadObjects(dataTypeManager, nameFilter, true);
                    if (matchingDataTypes.Count > 0)
                    {
                        return (matchingDataTypes[0] as IHmiObject).Handle;
                    }
                    else
                    {
                        return HmiObjectHandle.Empty;
                    }
                }
            }
            return HmiObjectHandle.Empty;
        }

        #endregion

        public object GetService(Type serviceType)
        {
            // Only IHmiSymbol is served; every other type yields null.
            if (serviceType == typeof(IHmiSymbol))
            {
                return this;
            }
            return null;
        }

        [NotScan]
        [Browsable(false)]
        public override IHmiPersistObject Properties
        {
            get
            {
                // Adds this class's fields on top of the base bag under fixed keys, which the
                // setter reads back.
                IHmiPersistObject properties = base.Properties;
                properties["DisplayValue"] = this.displayValue;
                properties["DriveParamIdStr"] = this.driveParamIdStr;
                properties["DriveParamDataType"] = this.driveParamDataType;
                properties["DriveParamCount"] = this.driveParamCount;
                properties["DriveParamIndex"] = this.driveParamIndex;
                properties["DriveParamUsageFlag"] = (byte)this.driveParamUsageFlag;
                return properties;
            }
            set
            {
                // The base values load first. The direct casts that follow expect every key the
                // getter writes to be present with the same type. FreeAdditionalProperties is
                // called on the bag last.
                base.Properties = value;
                this.displayValue = (string)value["DisplayValue"];
                this.driveParamIdStr = (string)value["DriveParamIdStr"];
                this.driveParamDataType = (string)value["DriveParamDataType"];
                this.driveParamCount = (int)value["DriveParamCount"];
                this.driveParamIndex = (int)value["DriveParamIndex"];
                this.driveParamUsageFlag = (DriveParamUsage)value["DriveParamUsageFlag"];

                value.FreeAdditionalProperties();
            }
        }

        #region Protected/Private 
        protected bool IsValidOnChangedAddress(HmiObjectHandle parentTagHandle)
        {
            // A handle that does not resolve to IHmiTagBase, or a missing address service, counts
            // as valid.
            IHmiTagBase tag = parentTagHandle.GetHmiBaseObject(this.Context) as IHmiTagBase;
            if (tag == null)
            {
                return true;
            }

            IAddressService addrService = this.Context.GetService(typeof(IAddressService)) as IAddressService;
            if (addrService == null)
            {
                return true;
            }

            IHmiAddress addr = tag.Address.GetHmiBaseObject(this.Context) as IHmiAddress;
            // Without an address object the connection's driver decides, and a missing connection
            // makes the symbol invalid. With an address, its PlcId decides. In both branches,
            // IsFullSymbol returning true makes the symbol invalid after an address change.
            if (addr == null)// no address,use connection,only support Symbol Full Qualified
            {
                //check if tag connection match
                IHmiConnection conn = tag.Connection.GetHmiBaseObject(this.Context) as IHmiConnection;
                if (conn == null)
                {
                    return false;
                }
                if (addrService.IsFullSymbol(conn.Driver))
                {
                    return false;
                }
                return true;
            }
            else//use address,support Address Full Qualified
            {
                if (addrService.IsFullSymbol(addr.PlcId))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// If the tag, its connection or the address service cannot be resolved, the symbol counts
        /// as valid.
        /// </summary>
        protected bool IsValidOnChangedConnection(HmiObjectHandle parentTagHandle)
        {
            IHmiTagBase tag = parentTagHandle.GetHmiBaseObject(this.Context) as IHmiTagBase;
            if (tag == null)
            {
                return true;
            }

            IHmiConnection conn = tag.Connection.GetHmiBaseObject(this.Context) as IHmiConnection;
            if (conn == null)
            {
                return true;
            }

            //check if this driver only support Symbol in Address
            IAddressService addrService = this.Context.GetService(typeof(IAddressService)) as IAddressService;
            if (addrService == null)
            {
                return true;
            }
            // Invalid only when DriverForceSymbolAddress is false for the connection's driver.
            if (!addrService.DriverForceSymbolAddress(conn.Driver))
            {//invalid only for those force in address driver
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resolves the tag as IHmiTag, not IHmiTagBase. If the tag, its address or the address
        /// service is missing, the answer is read-only (true); otherwise the address service
        /// decides by PlcId.
        /// </summary>
        protected bool IsStringLengthRO(HmiObjectHandle parentTagHandle)
        {
            IHmiTag tag = parentTagHandle.GetHmiBaseObject(this.Context) as IHmiTag;
            if (tag == null)
            {
                return true;
            }

            IHmiAddress addr = tag.Address.GetHmiBaseObject(this.Context) as IHmiAddress;
            if (addr == null)
            {
                return true;
            }

            IAddressService addrService = this.Context.GetService(typeof(IAddressService)) as IAddressService;
            if (addrService == null)
            {
                return true;
            }
            
            return addrService.IsSymbolStringLengthReadOnly(addr.PlcId);
        }

        /// <summary>
        /// Same resolution chain and read-only default as IsStringLengthRO, but the address service
        /// is asked about the array count instead.
        /// </summary>
        protected bool IsArrayCountRO(HmiObjectHandle parentTagHandle)
        {
            IHmiTag tag = parentTagHandle.GetHmiBaseObject(this.Context) as IHmiTag;
            if (tag == null)
            {
                return true;
            }

            IHmiAddress addr = tag.Address.GetHmiBaseObject(this.Context) as IHmiAddress;
            if (addr == null)
            {
                return true;
            }

            IAddressService addrService = this.Context.GetService(typeof(IAddressService)) as IAddressService;
            if (addrService == null)
            {
                return true;
            }

            return addrService.IsSymbolArrayCountReadOnly(addr.PlcId);
        }
        #endregion
    }
}
