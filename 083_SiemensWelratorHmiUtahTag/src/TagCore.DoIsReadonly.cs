/*
 * Decides, from a tag's current settings, whether one named tag property should be treated as
 * read-only. DoIsReadonly turns the property name into an index and reads the connection's driver
 * name once. It then runs a switch of rules for that property, based on data type, connection,
 * access mode, scaling, limits, multiplexing, symbol and data log. Four later passes can only turn
 * a writable result into read-only: multiplexing, arrays with more than one element, child tags of
 * arrays or structures, and logging-related properties. The answer is read from hmiTag and from
 * the address and data type services.
 */
namespace Siemens.Welrator.Hmi.Utah.Tag
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using FrameworkInterfaces;
    using Siemens.Welrator.Hmi;
    using Siemens.Welrator.Hmi.Utah;
    using Siemens.Welrator.Hmi.Utah.Common;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;
    using Siemens.Welrator.Hmi.Utah.Common.Interfaces;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
    using Siemens.Welrator.Hmi.Utah.Communication;
    using Siemens.Welrator.Hmi.Utah.Communication.Interfaces;
    using Siemens.Welrator.Hmi.Utah.Cycles.Interfaces;
    using Siemens.Welrator.Hmi.Utah.Database.Interfaces;
    using Siemens.Welrator.Hmi.Utah.Device.Interfaces;
    using Siemens.Welrator.Hmi.Utah.Recipe.Interfaces;
    using Siemens.Welrator.Hmi.Utah.ScreenModules.Interfaces;
    using Siemens.Welrator.Hmi.Utah.Tag.Interfaces;
    using Siemens.Welrator.Hmi.Utah.Text.Interfaces;
    using Siemens.Welrator.Hmi.Utah.TableColumn.Interfaces;
    using Siemens.Welrator.Hmi.Utah.Curve.Interfaces;
    using Siemens.Welrator.Hmi.Utah.XYCurve.Interfaces;
    using Siemens.Welrator.Hmi.Utah.Project.Interfaces;
    using Siemens.Welrator.Hmi.Utah.Project.ProjectServices;

    public partial class TagCore
    {
        /// <summary>
        /// Returns true when the property must not be edited. Each rule is applied only while the
        /// result is still false, so later steps can lock a property but never unlock it. A
        /// property with no case in the first switch is decided only by the later passes.
        /// </summary>
        public virtual bool DoIsReadonly(string propertyName)
        {
            bool isReadOnly = false;
            // A negative index skips every rule below, so an unrecognised name is reported as
            // writable.
            TagPersistObject.PropertyIndex propertyIndex = TagPersistObject.PropertyNameToIndex(propertyName);

            // driverName is read once here because several cases compare it with a fixed driver
            // string.
            GetConnectionInfo(hmiTag.Connection, out string driverName, out string hmiName);

            if (0 <= propertyIndex)
            {
                IDataTypeInfoService dataTypeInfoService;
                switch (propertyIndex)
                {
                    // LinearScaling is locked when there is no data type. Otherwise it is locked
                    // when the data type info service does not allow scaling, or when the driver
                    // matches the fixed drive driver string.
                    case TagPersistObject.PropertyIndex.LinearScaling:
                        isReadOnly = hmiTag.DataType.IsEmpty;
                        if (!isReadOnly)
                        {
                            isReadOnly = !IsScalingAllowed(DataTypeInfoService) || driverName == "SINAMICS Drive";
                        }
                        break;
                    // The four scaling bounds need a data type and linear scaling switched on.
                    // Unlike LinearScaling itself, they have no driver check, so on that driver
                    // they follow only the scaling flag.
                    case TagPersistObject.PropertyIndex.ScalingASHigh:
                    case TagPersistObject.PropertyIndex.ScalingASLow:
                    case TagPersistObject.PropertyIndex.ScalingOSHigh:
                    case TagPersistObject.PropertyIndex.ScalingOSLow:
                        isReadOnly = hmiTag.DataType.IsEmpty || !hmiTag.LinearScaling;
                        if (!isReadOnly)
                        {
                            isReadOnly = !IsScalingAllowed(DataTypeInfoService);
                        }
                        break;
                    // All four limit values share one rule: there must be a data type, and
                    // IsLimitAllowed must accept it.
                    case TagPersistObject.PropertyIndex.LimitHigh:
                    case TagPersistObject.PropertyIndex.LimitHighLow:
                    case TagPersistObject.PropertyIndex.LimitLow:
                    case TagPersistObject.PropertyIndex.LimitLowHigh:
                        isReadOnly = hmiTag.DataType.IsEmpty;
                        if (!isReadOnly)
                        {
                            isReadOnly = !IsLimitAllowed(DataTypeInfoService);
                        }
                        break;
                    // A message handle is editable only when its matching limit has an HmiType set
                    // and analog messages are allowed. The next three cases repeat this for the
                    // other limits.
                    case TagPersistObject.PropertyIndex.LimitLowMessageHandle:
                        isReadOnly = hmiTag.LimitLow.HmiType == null || !IsAnalogMessageAllowed();
                        break;
                    case TagPersistObject.PropertyIndex.LimitLowHighMessageHandle:
                        isReadOnly = hmiTag.LimitLowHigh.HmiType == null || !IsAnalogMessageAllowed();
                        break;
                    case TagPersistObject.PropertyIndex.LimitHighLowMessageHandle:
                        isReadOnly = hmiTag.LimitHighLow.HmiType == null || !IsAnalogMessageAllowed();
                        break;
                    case TagPersistObject.PropertyIndex.LimitHighMessageHandle:
                        isReadOnly = hmiTag.LimitHigh.HmiType == null || !IsAnalogMessageAllowed();
                        break;
                    // StartValue stays writable only when the resolved data type is one of the
                    // numeric or bit types listed below. Any other internal type locks it, and so
                    // does a data type object that is not IHmiDataTypeInternal.
                    case TagPersistObject.PropertyIndex.StartValue:
                        isReadOnly = hmiTag.DataType.IsEmpty;
                        if (!isReadOnly)
                        {
                            if (hmiTag.DataType.GetHmiObject(hmiTag.Context) is IHmiDataTypeInternal dataTypeInternal)
                            {
                                // The internal data type is read through IDataTypeInfoService as a
                                // raw value and cast to the enum, so values with no case fall to
                                // the default branch and lock the property.
                                InternalDataTypes internalType = (InternalDataTypes)((IDataTypeInfoService)dataTypeInternal).InternalDataType;
                                switch (internalType)
                                {
                                    case InternalDataTypes.Boolean:
                                    case InternalDataTypes.Int8:
                                    case InternalDataTypes.Int16:
                                    case InternalDataTypes.Int32:
                                    case InternalDataTypes.Int64:
                                    case InternalDataTypes.UInt8:
                                    case InternalDataTypes.UInt16:
                                    case InternalDataTypes.UInt32:
                                    case InternalDataTypes.UInt64:
                                    case InternalDataTypes.Float:
                                    case InternalDataTypes.LReal:
                                    case InternalDataTypes.Byte:
                                    case InternalDataTypes.Number:
                                    case InternalDataTypes.Word:
                                    case InternalDataTypes.Int128:
                                        break;
                                    default:
                                        isReadOnly = true;
                                        break;
                                }
                            }
                            else
                            {
                                isReadOnly = true;
                            }
                        }
                        // The driver test runs after the type test, so even an allowed numeric
                        // type is locked on the fixed drive driver.
                        if (!isReadOnly && driverName == "SINAMICS Drive")
                        {
                            isReadOnly = true;
                        }
                        break;
                    // Address needs a connection and must not be a structure element. After that,
                    // the address service decides per driver whether address editing is off. When
                    // AddressService is null, Address stays writable.
                    case TagPersistObject.PropertyIndex.Address:
                        isReadOnly = hmiTag.Connection.IsEmpty || (hmiTag.AccessMode == AddressAccessMode.StructElement);
                        if (!isReadOnly)
                        {
                            if (!hmiTag.Connection.IsEmpty && AddressService != null)
                            {
                                isReadOnly = AddressService.DisableAddressEditing(driverName);
                            }
                        }
                        break;
                    // The trigger mode is locked with no connection, and also for structure tags.
                    case TagPersistObject.PropertyIndex.AcquisitionTriggerMode:
                        isReadOnly = hmiTag.Connection.IsEmpty || hmiTag.IsStructure;
                        break;
                    // The acquisition cycle is locked when the trigger mode is AllChanges, as well
                    // as when there is no connection.
                    case TagPersistObject.PropertyIndex.AcquisitionCycle:
                        isReadOnly = hmiTag.Connection.IsEmpty || hmiTag.AcquisitionTriggerMode == AcquisitionModes.AllChanges;
                        break;
                    // UseMultiplexing is locked when the data type does not resolve to an
                    // IDataTypeInfoService or is a structure, when the tag is a structure element,
                    // or on the fixed drive driver. The three checks run in that order, and each
                    // one can only set the result to true.
                    case TagPersistObject.PropertyIndex.UseMultiplexing:
                        dataTypeInfoService = hmiTag.DataType.GetHmiObject(hmiTag.Context) as IDataTypeInfoService;
                        if (dataTypeInfoService == null || dataTypeInfoService.IsStructure())
                        {
                            isReadOnly = true;
                        }
                        if (!isReadOnly)
                        {
                            if (hmiTag.IsStructureElement)
                            {
                                isReadOnly = true;
                            }
                        }
                        if (!isReadOnly && driverName == "SINAMICS Drive")
                        {
                            isReadOnly = true;
                        }
                        break;
                    // MultiplexIndex needs only a data type and multiplexing switched on.
                    // MultiplexArray and MultiplexTags below also lock on the fixed drive driver.
                    case TagPersistObject.PropertyIndex.MultiplexIndex:
                        isReadOnly = hmiTag.DataType.IsEmpty || !hmiTag.UseMultiplexing;
                        break;
                    case TagPersistObject.PropertyIndex.MultiplexArray:
                    case TagPersistObject.PropertyIndex.MultiplexTags:
                        isReadOnly = hmiTag.DataType.IsEmpty || !hmiTag.UseMultiplexing || driverName == "SINAMICS Drive";
                        break;
                    // The message text properties test whether the limit itself IsEmpty, while the
                    // message handle cases above test the limit's HmiType.
                    case TagPersistObject.PropertyIndex.LimitLowMessage:
                        isReadOnly = hmiTag.LimitLow.IsEmpty || !IsAnalogMessageAllowed();
                        break;
                    case TagPersistObject.PropertyIndex.LimitLowHighMessage:
                        isReadOnly = hmiTag.LimitLowHigh.IsEmpty || !IsAnalogMessageAllowed();
                        break;
                    case TagPersistObject.PropertyIndex.LimitHighLowMessage:
                        isReadOnly = hmiTag.LimitHighLow.IsEmpty || !IsAnalogMessageAllowed();
                        break;
                    case TagPersistObject.PropertyIndex.LimitHighMessage:
                        isReadOnly = hmiTag.LimitHigh.IsEmpty || !IsAnalogMessageAllowed();
                        break;
                    // ArrayCount goes through a chain of checks, and each one runs only while the
                    // result is still writable: data type and access mode, then the symbol's own
                    // verdict, then IsArrayValid, then the string kind. For example, an
                    // InternalString type with the internal AsId is locked; StandardStringLatin is
                    // always locked; non-string types pass. A tag bound to a data log is then
                    // locked as well.
                    case TagPersistObject.PropertyIndex.ArrayCount:
                        isReadOnly = hmiTag.DataType.IsEmpty || (hmiTag.AccessMode == AddressAccessMode.StructElement);
                        if (!isReadOnly)
                        {
                            if (hmiTag.Symbol.GetHmiBaseObject(hmiTag.Context) is IHmiSymbol symbol)
                            {
                                isReadOnly = symbol.IsArrayCountReadOnly(hmiTag.Handle);
                            }
                        }
                        if (!isReadOnly)
                        {
                            isReadOnly = !IsArrayValid();
                        }
                        if (!isReadOnly)
                        {
                            if (hmiTag.DataType.GetHmiObject(hmiTag.Context) is IDataTypeInfoService eSymbolInfoService)
                            {
                                InternalDataTypes itype = (InternalDataTypes)eSymbolInfoService.InternalDataType;
                                if (InternalDataTypes.InternalString == itype || InternalDataTypes.LString == itype)
                                {
                                    isReadOnly = eSymbolInfoService.AsId.Equals(DataTypeConstants.InternalAsId) || !eSymbolInfoService.IsExternalStringType();
                                }
                                else if (InternalDataTypes.StandardStringLatin == itype)
                                {
                                    isReadOnly = true;
                                }
                                else
                                {
                                    // This branch writes false, which is what the result already
                                    // holds at this point, so non-string types keep the outcome of
                                    // the earlier checks.
                                    isReadOnly = false;
                                }
                            }
                        }
                        if (!isReadOnly && hmiTag.DataLog != HmiObjectHandle.Empty)
                        {
                            isReadOnly = true;
                        }
                        break;
                    // Length can be edited only for the three string types. When the data type
                    // does not resolve to IDataTypeInfoService, the result of the symbol and
                    // access-mode checks stands.
                    case TagPersistObject.PropertyIndex.Length:
                        isReadOnly = hmiTag.DataType.IsEmpty || (hmiTag.AccessMode == AddressAccessMode.StructElement);
                        if (!isReadOnly)
                        {
                            if (hmiTag.Symbol.GetHmiBaseObject(hmiTag.Context) is IHmiSymbol symbol)
                            {
                                isReadOnly = symbol.IsStringLengthReadOnly(hmiTag.Handle);
                            }
                        }
                        if (!isReadOnly)
                        {
                            if (hmiTag.DataType.GetHmiObject(hmiTag.Context) is IDataTypeInfoService eSymbolInfoService)
                            {
                                InternalDataTypes itype = (InternalDataTypes)eSymbolInfoService.InternalDataType;
                                if (InternalDataTypes.InternalString == itype || InternalDataTypes.LString == itype || InternalDataTypes.StandardStringLatin == itype)
                                {
                                    isReadOnly = false;
                                }
                                else
                                {
                                    isReadOnly = true;
                                }
                            }
                        }
                        break;
                    // Symbol starts locked. It becomes writable only when the connection resolves
                    // to an IHmiConnection with a non-null Driver and the address service says
                    // that driver forces symbolic addressing. This case reads the driver from the
                    // connection object rather than from driverName.
                    case TagPersistObject.PropertyIndex.Symbol:
                        isReadOnly = true;
                        if (!hmiTag.Connection.IsEmpty)
                        {
                            if (hmiTag.Connection.GetHmiBaseObject(hmiTag.Context) is IHmiConnection connection)
                            {
                                string DriverName = connection.Driver;
                                if (DriverName != null && AddressService != null)
                                {
                                    isReadOnly = !AddressService.DriverForceSymbolAddress(DriverName);
                                }
                            }
                        }
                        break;
                    // Job assignment also needs a connection.
                    case TagPersistObject.PropertyIndex.JobNumber:
                        // Current functionality does not support job assignment on structure level
                        isReadOnly = hmiTag.Connection.IsEmpty || hmiTag.IsStructure;
                        break;
                    // Only structure tags lock their data log assignment here; the logging pass
                    // below can still lock it.
                    case TagPersistObject.PropertyIndex.DataLog:
                        isReadOnly = hmiTag.IsStructure;
                        break;
                    // AccessMode is never editable through this method.
                    case TagPersistObject.PropertyIndex.AccessMode:
                        isReadOnly = true;
                        break;
                    // When the connection does not resolve to an IHmiConnection, Connection and
                    // Name stay writable. Otherwise they lock for structure elements on the fixed
                    // S7 Plus driver string. An imported symbolic address locks them whatever the
                    // access mode.
                    case TagPersistObject.PropertyIndex.Connection:
                    case TagPersistObject.PropertyIndex.Name:
                        if (hmiTag.Connection.GetHmiBaseObject(hmiTag.Context) is IHmiConnection conn2)
                        {
                            isReadOnly = conn2.Driver == "WELRATOR S7 Plus" && hmiTag.AccessMode == AddressAccessMode.StructElement;
                            if (HasImportedS7PlusSymbolicAddress())
                            {
                                isReadOnly = true;
                            }
                        }
                        break;
                    case TagPersistObject.PropertyIndex.DataType:
                        isReadOnly = hmiTag.AccessMode == AddressAccessMode.StructElement;
                        break;
                }

                // With multiplexing on and a UseMultiplexing proxy property present, only names
                // listed in multiplexIndependentProperties stay writable. Matching is done on the
                // property name string, not on the index.
                if (!isReadOnly && hmiTag.UseMultiplexing)
                {
                    if (GetProxyProperty("UseMultiplexing", false) != null)
                    {
                        isReadOnly = !multiplexIndependentProperties.Contains(propertyName);
                    }
                }

                // This pass is applied only when ArrayCount is at least 2; a count of 0 or 1 skips
                // it. It locks every name found in arrayInvalidProperties.
                if (!isReadOnly && hmiTag.ArrayCount > 1)
                {
                    isReadOnly = arrayInvalidProperties.Contains(propertyName);
                }

                if (!isReadOnly)
                {
                    // For a child tag, only names in the independent list for its child type stay
                    // writable. A child type other than ArrayElement or StructElement leaves the
                    // result unchanged.
                    if (IsChildTag(hmiTag.Parent))
                    {
                        switch (TagChildType)
                        {
                            case TagChildTypes.ArrayElement:
                                isReadOnly = !arrayChildIndependentProperties.Contains(propertyName);
                                break;
                            case TagChildTypes.StructElement:
                                isReadOnly = !structureChildIndependentProperties.Contains(propertyName);
                                break;
                        }
                    }
                }

                if (!isReadOnly)
                {
                    // This pass covers only names listed in loggingIndependentProperties. If the
                    // data type does not resolve to IDataTypeInfoService, all such properties are
                    // locked.
                    if (loggingIndependentProperties.Contains(propertyName))
                    {
                        if (hmiTag.DataType.GetHmiObject(hmiTag.Context) is IDataTypeInfoService dataTypeInfo)
                        {
                            InternalDataTypes internalType = (InternalDataTypes)dataTypeInfo.InternalDataType;
                            // Structure, string and DateTime tags cannot have any logging property
                            // edited.
                            if (InternalDataTypes.Struct == internalType || InternalDataTypes.LString == internalType || InternalDataTypes.InternalString == internalType || InternalDataTypes.DateTime == internalType)
                            {
                                isReadOnly = true;
                            }
                            else if (hmiTag.DataLog.IsEmpty && TagPersistObject.PropertyIndex.DataLog != propertyIndex)
                            {
                                isReadOnly = true;
                            }
                            else if ((((InternalDataTypes.Boolean == internalType) || (InternalDataTypes.Byte == internalType) || (InternalDataTypes.Word == internalType) || (InternalDataTypes.Number == internalType))
                                      && (TagPersistObject.PropertyIndex.AcquisitionMode != propertyIndex) &&
                                         (TagPersistObject.PropertyIndex.LoggingCycle != propertyIndex) &&
                                         (TagPersistObject.PropertyIndex.DataLog != propertyIndex))
                                     || (TagPersistObject.PropertyIndex.LoggingCycle == propertyIndex && hmiTag.AcquisitionMode == AcquisitionModes.OnDemand))
                            {
                                // Control gets here in two cases: a Boolean, Byte, Word or Number
                                // tag with any logging property other than AcquisitionMode,
                                // LoggingCycle or DataLog, or LoggingCycle while acquisition is
                                // OnDemand. A Number type is locked only when its info reports
                                // IsSinged; the other three types are always locked. For example,
                                // on a Word tag ToleranceOption is locked, while AcquisitionMode
                                // goes on to the later branches.
                                if (InternalDataTypes.Number == internalType)
                                {
                                    // The sign check reads DataTypeObject, not the object resolved
                                    // from hmiTag.DataType above.
                                    if ((DataTypeObject as IHmiDataTypeInternal) is IDataTypeInfoService info && info.IsSinged())
                                    {
                                        isReadOnly = true;
                                    }
                                }
                                else
                                {
                                    isReadOnly = true;
                                }
                            }
                            else if (TagPersistObject.PropertyIndex.LoggingCycle == propertyIndex && hmiTag.AcquisitionMode == AcquisitionModes.AllChanges)
                            {
                                isReadOnly = true;
                            }
                            else
                            {
                                // The remaining logging properties are tolerance fields. Each one
                                // depends on the option chosen for its lower or upper bound.
                                ValueOptions lowerOption = hmiTag.LowerValueOption;
                                ValueOptions upperOption = hmiTag.UpperValueOption;
                                HmiObjectHandle lowerTag = hmiTag.LowerValueTag;
                                HmiObjectHandle upperTag = hmiTag.UpperValueTag;
                                string lowerConst = hmiTag.LowerValueConst;
                                string upperConst = hmiTag.UpperValueConst;
                                switch (propertyIndex)
                                {
                                    // ToleranceOption is locked only when neither bound has an
                                    // option. Setting either side leaves it writable.
                                    case TagPersistObject.PropertyIndex.ToleranceOption:
                                        if (ValueOptions.None == lowerOption && ValueOptions.None == upperOption)
                                        {
                                            isReadOnly = true;
                                        }
                                        break;
                                    // A bound's value field can be edited only when that side's
                                    // option selects that kind of value. For example, an upper
                                    // option of Const locks UpperValueTag and leaves
                                    // UpperValueConst writable.
                                    case TagPersistObject.PropertyIndex.UpperValueTag:
                                        if (ValueOptions.Tag != upperOption)
                                        {
                                            isReadOnly = true;
                                        }
                                        break;
                                    case TagPersistObject.PropertyIndex.UpperValueConst:
                                        if (ValueOptions.Const != upperOption)
                                        {
                                            isReadOnly = true;
                                        }
                                        break;
                                    case TagPersistObject.PropertyIndex.LowerValueTag:
                                        if (ValueOptions.Tag != lowerOption)
                                        {
                                            isReadOnly = true;
                                        }
                                        break;
                                    case TagPersistObject.PropertyIndex.LowerValueConst:
                                        if (ValueOptions.Const != lowerOption)
                                        {
                                            isReadOnly = true;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // A logging property cannot be edited on a tag whose data type does
                            // not resolve to IDataTypeInfoService.
                            isReadOnly = true;
                        }
                    }
                }
            }

            // Returns false when no rule matched, so a recognised property with no applicable
            // restriction stays editable.
            return isReadOnly;

        }
    }
}
