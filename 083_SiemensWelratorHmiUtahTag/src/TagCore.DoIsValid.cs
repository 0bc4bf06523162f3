/*
 * Decides whether a proposed value may be assigned to one named property of the tag, and can also
 * return a localized reason when it may not. A value that is an object handle first goes through a
 * generic check: it must not point at the tag itself, the target must not be deleted or destroyed,
 * and a connection must still have a device. If that passes, the property name is mapped to an
 * index and a per-property switch applies rules for value type, range, data type compatibility,
 * arrays, multiplexing, drivers and limit ordering, recording a reason code next to each verdict.
 * Some cases hand the decision to IPropertyValid.IsValid on the referenced object. At the end, a
 * failed check with a reason requested and a reason code set is turned into a
 * MultiLanguageStringData.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Communication;
using Siemens.Welrator.Hmi.Utah.Cycles;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    public partial class TagCore
    {
        /// <summary>
        /// Returns true when valueToValidate is acceptable for propertyName. bReasonRequested
        /// controls whether invalidReason is filled; otherwise it stays null, except where a
        /// delegated IsValid call or the export branch sets it. The scenario flags change the
        /// Address and Symbol cases only. Unknown property names and properties without a case
        /// pass, unless the generic handle check at the top already failed.
        /// </summary>
        public virtual bool DoIsValid(string propertyName, object valueToValidate, bool bReasonRequested, out MultiLanguageStringData invalidReason, ValidationScenario scenario)
        {
            // Starts as true so that a value that is not a handle, or a property without a case,
            // passes unless a rule below clears it.
            bool bValid = true;
            invalidReason = null;
            // The reason code and its format parameters are only read in the final block, and only
            // when bValid ends up false. That is why many cases set a reason before a check that
            // may still pass.
            TagInvalidReason eReason = TagInvalidReason.Unspecified;
            object[] invalidReasonParameters = null;

            // Stays Empty when the value is not a handle, so the cases that accept an empty handle
            // also accept such values as "unassigned".
            HmiObjectHandle hValueToValidate = HmiObjectHandle.Empty;
            // Set only for a non-empty handle that is not the tag itself. It stays null otherwise,
            // and many cases break early on null with the verdict from their first type check.
            IHmiObject oWrapper = null;

            if (valueToValidate is HmiObjectHandle)
            {
                hValueToValidate = (HmiObjectHandle)valueToValidate;

                // empty handles are always valid (to unassign a property, e.g. "Connection")
                if (false == hValueToValidate.IsEmpty)
                {
                    // cannot refer to this tag as its own limit
                    if (hValueToValidate == this.hmiTag.Handle)
                    {
                        bValid = false;
                        eReason = TagInvalidReason.OwnObject;
                    }

                    else
                    {
                        // The handle is resolved in the tag's own Context; every later cast
                        // (IHmiObjectState, IHmiConnection, IServiceProvider, BaseHmiObject) works
                        // on this wrapper.
                        oWrapper = hValueToValidate.GetHmiObject(this.hmiTag.Context);

                        // Only objects that report state are checked for deletion; other wrappers
                        // keep bValid true here. The reason is set even when the object still
                        // exists, which has no effect unless bValid is false.
                        if ((oWrapper as IHmiObjectState) != null)
                        {
                            // cannot reference an object that does not exist any more
                            bValid = ((false == (oWrapper as IHmiObjectState).Deleted) && (false == (oWrapper as IHmiObjectState).Destroyed));
                            eReason = TagInvalidReason.ObjectNoLongerExists;
                        }

                        // Runs only if the existence check passed. A connection whose Device is
                        // null is treated as no longer existing and gets the same reason code.
                        if ((true == bValid) && (oWrapper as IHmiConnection) != null)
                        {
                            // cannot reference an object currently being deleted (base object decreases ref count initially)
                            bValid = (null != oWrapper.Device);
                            eReason = TagInvalidReason.ObjectNoLongerExists;
                        }
                    }
                }
            }

            // for other invalid values we use IPropertyValid
            if (true == bValid)
            {
                // get corresponding index
                TagPersistObject.PropertyIndex eIndex = TagPersistObject.PropertyNameToIndex(propertyName);
                // A negative index means the name is not a persisted tag property. In that case no
                // property rule runs and the result stays true.
                if (0 <= eIndex)
                {
                    switch (eIndex)
                    {
                        // All four limit properties take an empty handle, a tag handle or a
                        // constant value handle. Tag limits then need a compatible data type and a
                        // scalar, non-multiplexed tag. Constant limits must be valid for the data
                        // type and must not cross the opposite limit.
                        case TagPersistObject.PropertyIndex.LimitHigh:
                        case TagPersistObject.PropertyIndex.LimitHighLow:
                        case TagPersistObject.PropertyIndex.LimitLow:
                        case TagPersistObject.PropertyIndex.LimitLowHigh:
                            bValid = (hValueToValidate.IsEmpty || TypeResolver.IsTag(hValueToValidate.HmiType) || TypeResolver.IsConstValue(hValueToValidate.HmiType));
                            eReason = TagInvalidReason.IncompatibleParameters;

                            // When a data type service exists, IsLimitAllowed decides whether this
                            // tag's data type takes limits at all. Unassigning (empty handle)
                            // skips that check, and a rejection keeps the IncompatibleParameters
                            // reason.
                            if ((null != DataTypeInfoService) && (false == hValueToValidate.IsEmpty) && (false == IsLimitAllowed(DataTypeInfoService)))
                            {
                                bValid = false;
                            }
                            
                            // Leaves the limit case with the reason from the type or
                            // IsLimitAllowed check.
                            if (false == bValid) break;

                            // Tag branch. GetProxyProperty is read with "ConstantLimitsOnly" and
                            // true as arguments. A true result rejects any tag limit with the
                            // ConstantLimitsOnly reason before data types are compared.
                            if( TypeResolver.IsTag(hValueToValidate.HmiType) )
                            {
                                bValid = false == (bool)GetProxyProperty("ConstantLimitsOnly", true);  // not allowed to assign tag
                                eReason = TagInvalidReason.ConstantLimitsOnly;
                                if (false == bValid) break;
                                
                                // Reset to false so that a missing data type service on either
                                // side counts as a data type mismatch rather than a pass.
                                bValid = false;
                                if ((null != DataTypeInfoService) && (oWrapper as IServiceProvider != null))
                                {
                                    // conversion is allowed if the internal data type of the referenced object can be converted to the type used by the tag proxy
                                    IDataTypeInfoService tagInfoService = ((IServiceProvider)oWrapper).GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;

                                    if (null != tagInfoService)
                                    {
                                        // data type of tag proxy
                                        int memberCompatibility = DataTypeInfoService.InternalDataType;

                                        // data type of reference object
                                        int tagCompatibility = tagInfoService.InternalDataType;

                                        InternalDataTypes proxyCompatibility = (InternalDataTypes)memberCompatibility;

                                        // Date-and-time and string proxies accept either of those
                                        // two types from the referenced tag. Every other type
                                        // needs equal codes. For example, a DString proxy with a
                                        // DDateAndTime tag passes, while a DInt16 proxy with a
                                        // DInt32 tag fails.
                                        if (proxyCompatibility == InternalDataTypes.DDateAndTime || proxyCompatibility == InternalDataTypes.DString)
                                        {
                                            bValid = (InternalDataTypes.DDateAndTime == (InternalDataTypes)tagCompatibility || InternalDataTypes.DString == (InternalDataTypes)tagCompatibility);
                                        }
                                        else
                                        {
                                            bValid = (memberCompatibility == tagCompatibility);
                                        }
                                    }
                                }

                                eReason = TagInvalidReason.DataTypeIncompatible;
                                // A null wrapper can only reach this point with bValid false,
                                // because the IServiceProvider test above needs a wrapper.
                                if (false == bValid || null == oWrapper) break;

                                // The reason switches to Arrays before the structural checks on
                                // the referenced tag. If its base object is not an IHmiTag, the
                                // case ends here with bValid still true.
                                eReason = TagInvalidReason.Arrays;
                                IHmiTag hLimitTag = (oWrapper.BaseHmiObject as IHmiTag);
                                if (null == hLimitTag) break;

                                // A multiplexed tag cannot serve as a limit. The statement after
                                // the next check accepts the tag only when ArrayCount is 1 and its
                                // parent is not a tag. For example, ArrayCount 10 gives false, and
                                // ArrayCount 1 under a non-tag parent gives true.
                                bValid = (false == hLimitTag.UseMultiplexing);
                                if (false == bValid) break;

                                // check whether array of array is about to be built
                                bValid = (1 != hLimitTag.ArrayCount || TypeResolver.IsTag(hLimitTag.Parent.HmiType)) == false;
                            }
                            else
                            {
                                // Constant branch. If the handle is a constant value but no
                                // wrapper was resolved, nothing more is checked and the limit
                                // passes.
                                if (TypeResolver.IsConstValue(hValueToValidate.HmiType) && (null != oWrapper))
                                {
                                    IHmiConstValue hConstValue = oWrapper.BaseHmiObject as IHmiConstValue;
                                    // If the base object is not an IHmiConstValue, the case ends
                                    // with bValid still true from the type check.
                                    if (null == hConstValue) break;

                                    string hConstValueInternalValue = hConstValue.InternalValue;

                                    // A constant with a null or zero-length internal value passes
                                    // without data type or ordering checks.
                                    if (null == hConstValueInternalValue || 0 == hConstValueInternalValue.Length)
                                    {
                                        // empty strings can be stored internally
                                        break;
                                    }

                                    // Without a data type service, neither the value nor the
                                    // ordering can be checked, so the constant is accepted as is.
                                    if (null == DataTypeInfoService) break;
                                    // The constant's internal string must be a valid value for
                                    // this tag's data type; otherwise the reason is
                                    // InvalidLimitValue.
                                    bValid = DataTypeInfoService.ValidateValue(hConstValueInternalValue);
                                    eReason = TagInvalidReason.InvalidLimitValue;
                                    if (false == bValid) break;

                                    // Each limit is compared with its partner: LimitLow with
                                    // LimitHigh, and LimitLowHigh with LimitHighLow.
                                    // bToCheckFollowingPosition true means the new value is the
                                    // upper one of the pair and must not be below the partner.
                                    HmiObjectHandle hOtherLimit = HmiObjectHandle.Empty;
                                    bool bToCheckFollowingPosition = false;

                                    // Only the four limit indexes can reach this inner switch.
                                    // Each branch also sets the reason reported if the ordering
                                    // check fails.
                                    switch (eIndex)
                                    {
                                        case TagPersistObject.PropertyIndex.LimitLow:
                                            bToCheckFollowingPosition = false;
                                            hOtherLimit = this.hmiTag.LimitHigh;
                                            eReason = TagInvalidReason.LimitLower;
                                            break;

                                        case TagPersistObject.PropertyIndex.LimitHigh:
                                            bToCheckFollowingPosition = true;
                                            hOtherLimit = this.hmiTag.LimitLow;
                                            eReason = TagInvalidReason.LimitHigher;
                                            break;

                                        case TagPersistObject.PropertyIndex.LimitLowHigh:
                                            bToCheckFollowingPosition = false;
                                            hOtherLimit = this.hmiTag.LimitHighLow;
                                            eReason = TagInvalidReason.LimitLower;
                                            break;

                                        case TagPersistObject.PropertyIndex.LimitHighLow:
                                            bToCheckFollowingPosition = true;
                                            hOtherLimit = this.hmiTag.LimitLowHigh;
                                            eReason = TagInvalidReason.LimitHigher;
                                            break;
                                    }

                                    // The ordering is only checked against a partner that is
                                    // itself a constant value. An empty or tag-valued partner
                                    // leaves the new limit valid.
                                    if ((false == hOtherLimit.IsEmpty) && (true == TypeResolver.IsConstValue(hOtherLimit.HmiType)))
                                    {
                                        IHmiConstValue hOtherLimitProperty = hOtherLimit.GetHmiBaseObject(this.hmiTag.Context) as IHmiConstValue;
                                        if (null == hOtherLimitProperty) break;

                                        string hOtherInternalValue = hOtherLimitProperty.InternalValue;

                                        // empty strings can be stored internally
                                        if (null == hOtherInternalValue || 0 == hOtherInternalValue.Length || false == DataTypeInfoService.ValidateValue(hOtherInternalValue))
                                        {
                                            // A partner with a null, empty or invalid internal
                                            // value is ignored, and the new limit stays valid.
                                            break;
                                        }

                                        // The lower value is always passed to CompareTo first, so
                                        // equal limits pass, because a result of 0 satisfies the
                                        // test.
                                        if (false == bToCheckFollowingPosition)
                                        {
                                            // must be lower
                                            bValid = (0 >= DataTypeInfoService.CompareTo(hConstValueInternalValue, hOtherInternalValue));
                                        }
                                        else
                                        {
                                            // must be higher
                                            bValid = (0 >= DataTypeInfoService.CompareTo(hOtherInternalValue, hConstValueInternalValue));
                                        }
                                    }
                                }
                            }

                            // Ends the limit case; bValid keeps whatever the last completed check
                            // set.
                            break;

                        // A start value must be null or a string. Null, an empty string, or a
                        // missing data type service pass without further checks.
                        case TagPersistObject.PropertyIndex.StartValue:
                            bValid = (null == valueToValidate || valueToValidate is string);
                            eReason = TagInvalidReason.IncompatibleParameters;

                            // The string cast cannot fail here, because the first test already
                            // required null or a string.
                            if( false == bValid || String.IsNullOrEmpty((string)valueToValidate) || null == DataTypeInfoService) break;

                            InternalDataTypes dt;
                            dt = (InternalDataTypes)DataTypeInfoService.InternalDataType;
                            // Tags with one of these three byte or char array types reject every
                            // non-empty start value, with the InvalidLimitValue reason.
                            if (dt == InternalDataTypes.DArrayOfByte || dt == InternalDataTypes.DArrayOfChar || dt == InternalDataTypes.DArrayOfByteNoPlcEncoding)
                            {
                                bValid = false;
                                eReason = TagInvalidReason.InvalidLimitValue;
                                break;
                            }

                            // Any other data type decides through ValidateValue on the raw value.
                            bValid = DataTypeInfoService.ValidateValue(valueToValidate);
                            eReason = TagInvalidReason.InvalidLimitValue;
                            break;

                        // Scaling endpoints must be boxed doubles; a boxed int, for example, fails
                        // with IncompatibleParameters. The range check only runs when
                        // LinearScaling is on.
                        case TagPersistObject.PropertyIndex.ScalingASHigh:
                        case TagPersistObject.PropertyIndex.ScalingASLow:
                        case TagPersistObject.PropertyIndex.ScalingOSHigh:
                        case TagPersistObject.PropertyIndex.ScalingOSLow:
                            bValid = valueToValidate is Double;
                            eReason = TagInvalidReason.IncompatibleParameters;
                            if (false == bValid || false == this.hmiTag.LinearScaling) break;
                            {
                                double value = (double)valueToValidate;

                                // The value must fit in a float. For example, 1e39 exceeds
                                // Single.MaxValue and fails with the float range as message
                                // parameters. The parameters are also set on success, where they
                                // are never used.
                                bValid = (Single.MinValue <= value && value <= Single.MaxValue);
                                eReason = TagInvalidReason.ScalingParamterRange;

                                invalidReasonParameters = new object[] { (double)Single.MinValue, (double)Single.MaxValue };
                            }
                            break;

                        // A value that is not an Int32 leaves the case with bValid true, so only
                        // integer counts are range-checked.
                        case TagPersistObject.PropertyIndex.ArrayCount:
                            if (false == (valueToValidate is Int32)) break;
                            {
                                int value = (int)valueToValidate;
                                int valueMin = 1;
                                // The upper bound comes from GetMaxValue with 5000 as second
                                // argument, and AdjustDeviceAndDriverDependentMaxArrayCount may
                                // change it through the ref parameter. For example, a count of 0
                                // fails with parameters {1, valueMax}.
                                int valueMax = GetMaxValue("ArrayCount", 5000);    // get from config
                                AdjustDeviceAndDriverDependentMaxArrayCount(ref valueMax);
                                
                                // check value range
                                if (value < valueMin || value > valueMax)
                                {
                                    bValid = false;
                                    eReason = TagInvalidReason.ScalingParamterRange;
                                    invalidReasonParameters = new object[] { valueMin, valueMax };
                                }

                                if (false == bValid) break;

                                // If IsArrayValid is false, Bit children reject every count, while
                                // other tags accept only a count of 1. Both cases report the
                                // Arrays reason.
                                if (false == IsArrayValid())
                                {
                                    if (TagChildTypes.Bit == this.TagChildType)
                                    {
                                        bValid = false;
                                    }
                                    else
                                    {
                                        bValid = 1 == value;
                                    }

                                    eReason = TagInvalidReason.Arrays;
                                }

                                if (false == bValid) break;

                                // A tag that has a Symbol on a connection with the drive driver
                                // named in the literal may not become an array. Because of the
                                // null-conditional, a connection that does not resolve does not
                                // match.
                                var hTagConnection = this.hmiTag.Connection;
                                if (((hTagConnection.GetHmiBaseObject(this.hmiTag.Context) as IHmiConnection)?.Driver == "SINAMICS Drive") &&
                                    (this.hmiTag.Symbol != HmiObjectHandle.Empty && 1 < value))
                                {
                                    // arrays with a symbol in a SINAMICS driver are not supported
                                    bValid = false;
                                    eReason = TagInvalidReason.Arrays;
                                }
                               
                            }
                            break;

                        // A data type handle must be a data type, enum or structure. The checks
                        // after that need a wrapper that offers IServiceProvider; without one, the
                        // type check alone decides.
                        case TagPersistObject.PropertyIndex.DataType:
                            bValid = TypeResolver.IsDataType(hValueToValidate.HmiType) ||
                                     TypeResolver.IsEnum(hValueToValidate.HmiType) ||
                                     TypeResolver.IsStructure(hValueToValidate.HmiType);
                            
                            eReason = TagInvalidReason.IncompatibleParameters;
                            
                            if (false == bValid || null == oWrapper || false == oWrapper is IServiceProvider) break;

                            string driver;
                            string partnerName;
                            // The tag's current connection gives the driver name compared with
                            // typeInfo.AsId below, and the partner name used for the PLC CPU check
                            // on arrays.
                            GetConnectionInfo(this.hmiTag.Connection, out driver, out partnerName);

                            IDataTypeInfoService typeInfo = ((IServiceProvider)oWrapper).GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
                            // If the candidate type offers no IDataTypeInfoService, it passes on
                            // the type check alone.
                            if (null == typeInfo) break;

                            switch (typeInfo.TypeClass)
                            {
                                // A basic type must belong to the same driver as the tag's
                                // connection.
                                case DataTypeClass.BasicType:
                                    bValid = (typeInfo.AsId == driver);
                                    eReason = TagInvalidReason.IncompatibleDataType;
                                    break;

                                case DataTypeClass.StructureType:
                                    bool isNestingDepthValid = true;
                                    bool isRecursiveStructure = false;

                                    IHmiStructure structure = hValueToValidate.GetHmiBaseObject(this.hmiTag.Context) as IHmiStructure;
                                    if (structure != null)
                                    {
                                        // The structure checks its own nesting depth. A failure
                                        // here selects the NestingDepthExceeded reason below.
                                        isNestingDepthValid = structure.ValidateCurrentNestingDepth(structure);

                                        // absolute access to structures is not possible on this driver
                                        if (this.hmiTag.AccessMode == AddressAccessMode.Absolute && driver.Equals("WELRATOR S7 Plus"))
                                        {
                                            bValid = false;
                                            eReason = TagInvalidReason.IncompatibleStructureType;
                                            break;
                                        }
                                    }

                                    // The recursion check needs the tag's structure entry and its
                                    // parent tag. For an array element, the grandparent tag's data
                                    // type is compared with the array's type; otherwise the
                                    // parent's data type is compared with the entry's type. false
                                    // is passed as third argument in both cases.
                                    var entry = this.hmiTag.StructureEntry.GetHmiBaseObject(this.hmiTag.Context) as IHmiStructureEntry;
                                    if (entry != null)
                                    {
                                        IHmiTag tempTag = this.hmiTag.Parent.GetHmiObject(this.hmiTag.Context) as IHmiTag;
                                        if (tempTag != null)
                                        {
                                            if (tempTag.IsArray && this.hmiTag.IsArrayElement)
                                            {
                                                IHmiTag hmiParentTag = tempTag.Parent.GetHmiBaseObject(this.hmiTag.Context) as IHmiTag;
                                                if (hmiParentTag != null)
                                                {
                                                    isRecursiveStructure = entry.IsRecursiveDataType(hmiParentTag.DataType, tempTag.DataType, false);
                                                }
                                            }
                                            else
                                            {
                                                isRecursiveStructure = entry.IsRecursiveDataType(tempTag.DataType, entry.DataType, false);
                                            }
                                        }
                                    }

                                    // structures need to be used internally and the driver of the structure tag must be the same as the connection (either S7 & PLCSim or non-S7)
                                    bValid = ((typeInfo.AsId == driver) && (typeInfo.ByteCount > 0)) & isNestingDepthValid && (isRecursiveStructure == false);
                                    // If the nesting depth is fine, any other failure, such as a
                                    // recursive structure, a wrong driver or a zero ByteCount, is
                                    // reported as IncompatibleStructureType.
                                    eReason = isNestingDepthValid ? TagInvalidReason.IncompatibleStructureType : TagInvalidReason.NestingDepthExceeded;
                                    break;

                                case DataTypeClass.ArrayType:

                                    // An array type must match the connection driver first. With
                                    // an AddressService, the driver and partner also decide
                                    // whether the type is valid on the PLC CPU.
                                    bValid = (typeInfo.AsId == driver);
                                    eReason = TagInvalidReason.IncompatibleArrayType;
                                    
                                    // data type must be char or byte
                                    if (bValid && AddressService != null)
                                    {
                                        bValid = AddressService.IsDataTypeValidOnPlcCpu(driver, partnerName, typeInfo.AsTypeId);
                                        eReason = TagInvalidReason.InvalidDataType;
                                    }

                                    if (false == bValid) break;

                                    // The last step passes this.DataTypeObject to
                                    // IsDataTypeAvailableForPlc. Its failure keeps whichever
                                    // reason the steps above set.
                                    bValid = this.hmiTag.IsDataTypeAvailableForPlc(this.DataTypeObject);
                                    break;

                                // Function block types are accepted without driver checks.
                                case DataTypeClass.FunctionBlockType:
                                    bValid = true;
                                    break;

                                case DataTypeClass.VariantType:
                                    // A variant type needs a connection. The connection is
                                    // resolved through ManagerHost and its driver must equal the
                                    // literal in the check. A failure keeps the
                                    // IncompatibleParameters reason.
                                    if (this.hmiTag.Connection.IsEmpty)
                                    {
                                        bValid = false;
                                        break;
                                    }
                                    var hmiConnection = (IHmiConnection)this.hmiTag.Connection.GetHmiBaseObject(this.hmiTag.ManagerHost);
                                    if (hmiConnection != null)
                                    {
                                        // When the connection is SIMOTION, Variant type tag is also allowed.
                                        bValid = (hmiConnection.Driver == "SIMOTION");
                                    }
                                    else
                                    {
                                        bValid = false;
                                    }
                                    break;

                                // Any other type class is rejected with IncompatibleParameters.
                                default:
                                    bValid = false;
                                    break;
                            }
                            break;

                        // The array a multiplexed tag reads from must be a tag. When multiplexing
                        // is on and the wrapper is a tag, it must hold more than one element; for
                        // example, ArrayCount 1 fails.
                        case TagPersistObject.PropertyIndex.MultiplexArray:
                            bValid = (hValueToValidate.IsEmpty || TypeResolver.IsTag(hValueToValidate.HmiType));
                            eReason = TagInvalidReason.IncompatibleParameters;

                            if (false == bValid || false == this.hmiTag.UseMultiplexing || null == oWrapper) break;
                            if (null == oWrapper.BaseHmiObject as IHmiTag) break;

                            bValid = (1 < (oWrapper.BaseHmiObject as IHmiTag).ArrayCount);
                            break;

                        // The index tag must be a tag handle. With multiplexing on, it must not
                        // multiplex itself, must be a scalar, must have an integer, float, bool,
                        // date or string type, and must not sit on the drive driver. Without a
                        // service provider, only the type check applies.
                        case TagPersistObject.PropertyIndex.MultiplexIndex:
                            bValid = (hValueToValidate.IsEmpty || TypeResolver.IsTag(hValueToValidate.HmiType));
                            eReason = TagInvalidReason.IncompatibleParameters;
                            
                            if (false == bValid || false == this.hmiTag.UseMultiplexing || null == (oWrapper as IServiceProvider)) break;

                            IHmiTag hTag = (oWrapper.BaseHmiObject as IHmiTag);
                            bValid = (false == hTag.UseMultiplexing);
                            eReason = TagInvalidReason.CircularReferenceInMultiplexing;

                            // The next statement accepts only an ArrayCount of 1 whose parent is
                            // either not a tag or the tag is a structure element. For example,
                            // ArrayCount 1 under a tag parent passes only as a structure element.
                            if (bValid)
                            {
                                // check whether array of array is about to be built
                                bValid = (1 != ((IHmiArray)hTag).ArrayCount || (TypeResolver.IsTag(((IHmiObject)hTag).Parent.HmiType) && hTag.IsStructureElement == false)) == false;
                                eReason = TagInvalidReason.Arrays;
                            }

                            // If the index tag offers no data type service, the internal type
                            // check is skipped and the tag passes this step.
                            if (true == bValid && null != (oWrapper as IServiceProvider))
                            {
                                var serviceInfo = (oWrapper as IServiceProvider).GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
                                if (serviceInfo != null)
                                {
                                    switch ((InternalDataTypes)serviceInfo.InternalDataType)
                                    {
                                        case InternalDataTypes.DBool:
                                        case InternalDataTypes.DSbyte:
                                        case InternalDataTypes.DByte:
                                        case InternalDataTypes.DInt16:
                                        case InternalDataTypes.DUInt16:
                                        case InternalDataTypes.DInt32:
                                        case InternalDataTypes.DDateAndTime:
                                        case InternalDataTypes.DUInt32:
                                        case InternalDataTypes.DInt64:
                                        case InternalDataTypes.DUInt64:
                                        case InternalDataTypes.DSingle:
                                        case InternalDataTypes.DDouble:
                                        case InternalDataTypes.DString:
                                            bValid = true;
                                            break;
                                        default:
                                            bValid = false;
                                            eReason = TagInvalidReason.InvalidIndexDataType;
                                            break;
                                    }
                                }
                            }

                            if (false == bValid) break;

                            string tagHostName;
                            // Only the driver of the index tag's own connection is needed; the
                            // partner name is discarded.
                            GetConnectionInfo(((IHmiTagBase)hTag).Connection, out tagHostName, out _);

                            if (tagHostName == "SINAMICS Drive")
                            {
                                // Sinamics doesn't support Multiplexing
                                bValid = false;
                                eReason = TagInvalidReason.CircularReferenceInMultiplexing;
                            }
                            break;

                        // When UpperValueOption is Tag, the value must be a tag handle. When it is
                        // not Tag, a value that is not a tag passes at once.
                        case TagPersistObject.PropertyIndex.UpperValueTag:
                            bValid = ((this.hmiTag.UpperValueOption != ValueOptions.Tag) || TypeResolver.IsTag(hValueToValidate.HmiType));
                            eReason = TagInvalidReason.IncompatibleParameters;
                            
                            if (false == bValid || false == TypeResolver.IsTag(hValueToValidate.HmiType)) break;

                            // A tag reference starts invalid with the LimitHigher reason. It
                            // becomes valid only when a data log is assigned, the option is Tag,
                            // and both internal type codes are equal. With no data log, a tag
                            // reference therefore fails.
                            bValid = false;
                            eReason = TagInvalidReason.LimitHigher;
                            if ((null != DataTypeInfoService) && (oWrapper as IServiceProvider != null))
                            {
                                // conversion is allowed if the internal data type of the referenced object can be converted to the type used by the tag proxy
                                IDataTypeInfoService tagInfoService = ((IServiceProvider)oWrapper).GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;

                                if (null != tagInfoService)
                                {
                                    if (false == this.hmiTag.DataLog.IsEmpty && this.hmiTag.UpperValueOption == ValueOptions.Tag)
                                    {
                                        bValid = DataTypeInfoService.InternalDataType == tagInfoService.InternalDataType;
                                    }
                                }
                            }

                            if (false == bValid || null == oWrapper) break;

                            // The same structural rules as for tag limits follow: no multiplexed
                            // tag, and only a scalar whose parent is not a tag.
                            eReason = TagInvalidReason.Arrays;
                            IHmiTag hUpperValueTag = (oWrapper.BaseHmiObject as IHmiTag);
                            if (null == hUpperValueTag) break;

                            bValid = (false == hUpperValueTag.UseMultiplexing);
                            if (false == bValid) break;

                            // check whether array of array is about to be built
                            bValid = (1 != hUpperValueTag.ArrayCount || TypeResolver.IsTag(hUpperValueTag.Parent.HmiType)) == false;
                            break;

                        // When UpperValueOption is Value, the constant must be a string. Null,
                        // another option, or a missing data type service end the checks with the
                        // type test's verdict.
                        case TagPersistObject.PropertyIndex.UpperValueConst:
                            bValid = ((this.hmiTag.UpperValueOption != ValueOptions.Value) || (valueToValidate is string));
                            eReason = TagInvalidReason.InvalidLimitValue;
                            
                            if (false == bValid || null == valueToValidate || this.hmiTag.UpperValueOption != ValueOptions.Value || null == DataTypeInfoService) break;

                            // The constant must be valid for the data type. It is only compared
                            // with the lower constant when LowerValueOption is Value and that
                            // lower value is valid; equal values pass.
                            bValid = DataTypeInfoService.ValidateValue(valueToValidate);
                            eReason = TagInvalidReason.LimitHigher;

                            // constant's value must not be less than the lower limit
                            if (false == bValid || this.hmiTag.LowerValueOption != ValueOptions.Value || false == DataTypeInfoService.ValidateValue(this.hmiTag.LowerValueConst)) break;
                            bValid = (0 >= DataTypeInfoService.CompareTo(this.hmiTag.LowerValueConst, valueToValidate));
                            break;


                        // Mirror of UpperValueTag for the lower side. A tag reference fails with
                        // the LimitLower reason unless a data log is assigned, LowerValueOption is
                        // Tag, and the internal types match.
                        case TagPersistObject.PropertyIndex.LowerValueTag:
                            bValid = ((this.hmiTag.LowerValueOption != ValueOptions.Tag) || TypeResolver.IsTag(hValueToValidate.HmiType));
                            eReason = TagInvalidReason.IncompatibleParameters;
                            
                            if (false == bValid || false == TypeResolver.IsTag(hValueToValidate.HmiType)) break;

                            bValid = false;
                            eReason = TagInvalidReason.LimitLower;
                            if ((null != DataTypeInfoService) && (oWrapper as IServiceProvider != null))
                            {
                                // conversion is allowed if the internal data type of the referenced object can be converted to the type used by the tag proxy
                                IDataTypeInfoService tagInfoService = ((IServiceProvider)oWrapper).GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;

                                if (null != tagInfoService)
                                {
                                    if (false == this.hmiTag.DataLog.IsEmpty && this.hmiTag.LowerValueOption == ValueOptions.Tag)
                                    {
                                        bValid = DataTypeInfoService.InternalDataType == tagInfoService.InternalDataType;
                                    }
                                }
                            }

                            if (false == bValid || null == oWrapper) break;

                            // The same array and multiplexing rules as for the upper value tag
                            // apply.
                            eReason = TagInvalidReason.Arrays;
                            IHmiTag hLowerValueTag = (oWrapper.BaseHmiObject as IHmiTag);
                            if (null == hLowerValueTag) break;

                            bValid = (false == hLowerValueTag.UseMultiplexing);
                            if (false == bValid) break;

                            // check whether array of array is about to be built
                            bValid = (1 != hLowerValueTag.ArrayCount || TypeResolver.IsTag(hLowerValueTag.Parent.HmiType)) == false;
                            break;

                        // Mirror of UpperValueConst. The new lower constant is passed first to
                        // CompareTo against a valid upper constant, so equal values pass.
                        case TagPersistObject.PropertyIndex.LowerValueConst:
                            bValid = ((this.hmiTag.LowerValueOption != ValueOptions.Value) || (valueToValidate is string));
                            eReason = TagInvalidReason.InvalidLimitValue;
                            
                            if (false == bValid || null == valueToValidate || this.hmiTag.LowerValueOption != ValueOptions.Value || null == DataTypeInfoService) break;

                            bValid = DataTypeInfoService.ValidateValue(valueToValidate);
                            eReason = TagInvalidReason.LimitLower;

                            // constant's value must not be higher than the upper limit
                            if (false == bValid || this.hmiTag.UpperValueOption != ValueOptions.Value || false == DataTypeInfoService.ValidateValue(this.hmiTag.UpperValueConst)) break;
                            bValid = (0 >= DataTypeInfoService.CompareTo(valueToValidate, this.hmiTag.UpperValueConst));

                            break;

                        // Length values that are not Int32 pass unchecked. The type service comes
                        // from the tag's data type array proxy; an unresolved data type gives null
                        // through the null-conditional and ends the case as valid.
                        case TagPersistObject.PropertyIndex.Length:
                            if (false == (valueToValidate is Int32)) break;

                            IDataTypeInfoService typeService = ((IHmiDataType)this.hmiTag.DataType.GetHmiBaseObject(this.hmiTag.Context))?.GetArrayProxy((IHmiArray)this.hmiTag) as IDataTypeInfoService;
                            if (null == typeService) break;

                            switch ((InternalDataTypes)typeService.InternalDataType)
                            {
                                // For byte and char arrays, the maximum is ByteCount, lowered to
                                // the element maximum times the proxy ArrayCount when that is
                                // smaller. For example, ByteCount 100, element maximum 20 and
                                // ArrayCount 3 give a maximum of 60, so length 61 fails with {1,
                                // 60}. A maximum of 0 reports InvalidLimitValue without
                                // parameters.
                                case InternalDataTypes.DArrayOfByte:
                                case InternalDataTypes.DArrayOfChar:
                                case InternalDataTypes.DArrayOfByteNoPlcEncoding:
                                    {
                                        int length = (int)valueToValidate;
                                        int maxLength = typeService.ByteCount;
                                        int maxElementLength = GetTagProxyMaxLength();

                                        // the length is restricted by the maximum length of each array element
                                        if (maxElementLength * typeService.ArrayCount < maxLength)
                                        {
                                            maxLength = maxElementLength * typeService.ArrayCount;
                                        }

                                        if (length < 1 || length > maxLength)
                                        {
                                            bValid = false;
                                            if (maxLength == 0)
                                            {
                                                eReason = TagInvalidReason.InvalidLimitValue;
                                            }
                                            else
                                            {
                                                eReason = TagInvalidReason.ScalingParamterRange;
                                                invalidReasonParameters = new object[] { 1, maxLength };
                                            }
                                        }

                                        // the length must be a multiple of the number of array elements
                                        if (((this.hmiTag.ArrayCount > 1) &&
                                             (((length) % this.hmiTag.ArrayCount) > 0)))
                                        {
                                            bValid = false;
                                            eReason = TagInvalidReason.InvalidArrayLength;
                                        }
                                    }
                                    break;

                                // A Bool array that is a structure element needs its bit count
                                // rounded up to whole bytes; for example, 10 bits give (10 + 7) /
                                // 8 = 2. Other Bool tags use ByteCount. The length must match
                                // exactly, so both message parameters are the same number.
                                case InternalDataTypes.DBool:
                                    {
                                        int length = (int)valueToValidate;
                                        int nMemoryLength;
                                        if (this.hmiTag.ArrayCount > 1 && this.hmiTag.IsStructureElement)
                                        {
                                            nMemoryLength = (((IDataTypeBitInfoService)typeService).BitCount + 7) / 8;
                                        }
                                        else
                                        {
                                            nMemoryLength = typeService.ByteCount;
                                        }

                                        if (nMemoryLength != length)
                                        {
                                            bValid = false;
                                            eReason = TagInvalidReason.ScalingParamterRange;
                                            invalidReasonParameters = new object[] { nMemoryLength, nMemoryLength };
                                        }
                                    }
                                    break;

                                // Every other data type needs the length to equal ByteCount
                                // exactly.
                                default:
                                    {
                                        int length = (int)valueToValidate;
                                        int nMemoryLength = typeService.ByteCount;

                                        if (nMemoryLength != length)
                                        {
                                            bValid = false;
                                            eReason = TagInvalidReason.ScalingParamterRange;
                                            invalidReasonParameters = new object[] { nMemoryLength, nMemoryLength };
                                        }
                                    }
                                    break;
                            }
                            break;

                        // An address must be empty or an AS address handle. A non-empty address is
                        // then checked through the address object's own IsValid for its element
                        // list and multiplex list, or through the parent structure's Address.
                        case TagPersistObject.PropertyIndex.Address:
                            bValid = (hValueToValidate.IsEmpty || TypeResolver.IsASAddress(hValueToValidate.HmiType));
                            eReason = TagInvalidReason.IncompatibleParameters;
                            
                            if (false == bValid) break;

                            // An empty address is accepted for a tag with a child type when
                            // AddressService says this driver resets addresses on PLC change.
                            // Otherwise the connection decides.
                            if (hValueToValidate.IsEmpty)
                            {
                                string driverName;
                                string addressPartnerName;
                                GetConnectionInfo(this.hmiTag.Connection, out driverName, out addressPartnerName);

                                if ((TagChildTypes.None != this.TagChildType) &&
                                    (AddressService != null)&&
                                    (AddressService.ResetAddressOnPlcChange(driverName)))
                                {
                                    bValid = true;
                                    break;
                                }

                                // an empty address is only valid as long as no connection is set
                                bValid = hmiTag.Connection.IsEmpty;
                                break;
                            }

                            // Only wrappers that offer IPropertyAccess are checked further; any
                            // other wrapper leaves the address valid.
                            if (!(oWrapper is IPropertyAccess))
                            {
                                break;
                            }

                            // Setting the reason to Unspecified keeps the final block from
                            // replacing the invalidReason that the delegated IsValid call may have
                            // filled.
                            eReason = TagInvalidReason.Unspecified;
                            bValid = bReasonRequested ?
                                ((IPropertyValid)oWrapper).IsValid("AddressElementList", out invalidReason) :
                                ((IPropertyValid)oWrapper).IsValid("AddressElementList");

                            if ( false == bValid )
                            {
                                break;
                            }

                            // A structure tag must not overflow its address. In the export
                            // scenario, the failure gets the UnknownParserInternalError reason
                            // text directly, even without bReasonRequested; then the multiplex
                            // list is validated.
                            if (hmiTag.IsStructure)
                            {
                                bValid = !IsStructureAddressOverflow(oWrapper as IHmiAddress);
                                if (!bValid && 0 !=(scenario & ValidationScenario.Export))
                                {
                                    invalidReason = new MultiLanguageStringData(string.Format("Invalid_{0}", AddressInvalidReason.UnknownParserInternalError.ToString()), TypeResolver.ASAddress);
                                }
                                if (!bValid) break;

                                bValid = bReasonRequested ?
                                    ((IPropertyValid)oWrapper).IsValid("MultiplexList", out invalidReason) :
                                    ((IPropertyValid)oWrapper).IsValid("MultiplexList");
                                break;
                            }

                            // For a structure element whose parent is a structure, the parent's
                            // Address property is validated instead of this address. Every other
                            // structure element passes here.
                            if (hmiTag.IsStructureElement)
                            {
                                IHmiTag hParent = hmiTag.Parent.GetHmiBaseObject(this.hmiTag.Context) as IHmiTag;
                                if (null == hParent) break;
                                
                                if( hmiTag.Handle != hmiTag.Parent && hParent.IsStructure)
                                {
                                    // structure element can be array: validate S7TemplateString instead of struct's address
                                    IPropertyAccess iTagProxyAccess = hParent as IPropertyAccess;
                                    if( null == iTagProxyAccess) break;

                                    bValid = bReasonRequested ?
                                        ((IPropertyValid)iTagProxyAccess).IsValid("Address", out invalidReason) :
                                        ((IPropertyValid)iTagProxyAccess).IsValid("Address");
                                }
                                break;
                            }

                            // An ordinary tag is decided by the address object's multiplex list
                            // check.
                            bValid = bReasonRequested ?
                                ((IPropertyValid)oWrapper).IsValid("MultiplexList", out invalidReason) :
                                ((IPropertyValid)oWrapper).IsValid("MultiplexList");
                            break;

                        case TagPersistObject.PropertyIndex.Symbol:
                            {
                                // When the wrapper is a symbol, it decides whether it fits this
                                // tag. Otherwise only an empty handle passes, or a symbol type
                                // while the SymbolicAccessGeneration flag is set in scenario.
                                if ((null != oWrapper) && (oWrapper.BaseHmiObject is IHmiSymbol))
                                {
                                    bValid = (oWrapper.BaseHmiObject as IHmiSymbol).IsSymbolValid(this.hmiTag as IHmiObject);
                                    eReason = TagInvalidReason.SymbolNotFound;
                                }
                                else
                                {
                                    bValid = (hValueToValidate.IsEmpty || (typeof(IHmiSymbol).IsAssignableFrom(hValueToValidate.HmiType) && (scenario & ValidationScenario.SymbolicAccessGeneration) != 0));
                                    eReason = TagInvalidReason.IncompatibleParameters;
                                }

                                if (false == bValid) break;

                                // DoIsSymbolValid decides last and supplies its own reason code
                                // and parameters, replacing those set above. It also runs for an
                                // empty handle.
                                bValid = DoIsSymbolValid("Symbol", valueToValidate, out eReason, out string[] dummyInvalidReasonParameters);
                                invalidReasonParameters = dummyInvalidReasonParameters;
                                break;
                            }

                        // A connection must be empty or a connection handle. An inactive
                        // connection fails with ConnectionNotActive. The driver in
                        // FreePortConnectionName and the literal driver fail with
                        // ConnectionNotAllowed, taking the connection Info as a parameter.
                        case TagPersistObject.PropertyIndex.Connection:
                            bValid = (hValueToValidate.IsEmpty || TypeResolver.IsConnection(hValueToValidate.HmiType));
                            eReason = TagInvalidReason.IncompatibleParameters;
                            
                            if (false == bValid || null == oWrapper) break;

                            IHmiConnection hConnection = oWrapper.BaseHmiObject as IHmiConnection;
                            if (null == hConnection) break;

                            if( false == (bValid = hConnection.Active))
                            {
                                eReason = TagInvalidReason.ConnectionNotActive;
                            }

                            if (hConnection.Driver == FreePortConnectionName || hConnection.Driver == "Schneider MODBUS TCPIP Server")
                            {
                                bValid = false;
                                eReason = TagInvalidReason.ConnectionNotAllowed;
                                invalidReasonParameters = new object[] { ((HmiObject)hConnection).Info };
                            }

                            // Symbolic access adds driver checks for the S7 Plus driver named in
                            // the literals. These steps only ever set bValid to false, so an
                            // earlier failure stands.
                            if (this.hmiTag.AccessMode == AddressAccessMode.Symbolic)
                            {
                                // For a structure element whose entry and structure both resolve,
                                // the case ends here either way. It fails only when the tag is
                                // itself a structure in a symbolically accessed structure on
                                // another driver.
                                if (this.hmiTag.IsStructureElement)
                                {
                                    // addressing structure element
                                    IHmiStructureEntry hEntry = this.hmiTag.StructureEntry.GetHmiBaseObject(this.hmiTag.Context) as IHmiStructureEntry;
                                    if (null != hEntry)
                                    {
                                        IHmiStructure hStructure = hEntry.Parent.GetHmiBaseObject(this.hmiTag.Context) as IHmiStructure;
                                        if (null != hStructure)
                                        {
                                            if (this.hmiTag.IsStructure && hStructure.IsSymbolicAccess && hConnection.Driver != "WELRATOR S7 Plus")
                                            {
                                                bValid = false;
                                                eReason = TagInvalidReason.SymbolicAccessNotAvailable;
                                                break;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (this.hmiTag.IsArrayElement) // OP also has symbol and Address is empty, array address has no symbol, so need to check this firstly
                                {
                                    break;
                                }

                                // If the tag has no resolvable address, the symbolic checks stop
                                // and the verdict so far stands.
                                IHmiAddress hAddress = this.hmiTag.Address.GetHmiBaseObject(this.hmiTag.Context) as IHmiAddress;
                                if (null == hAddress) break;

                                // An address that carries symbolic information for the S7 Plus
                                // driver cannot be used through a connection with a different
                                // driver.
                                if (hAddress.HasS7PlusSymbolicAddress() && hConnection.Driver != "WELRATOR S7 Plus")
                                {
                                    bValid = false;
                                    eReason = TagInvalidReason.SymbolicAccessNotAvailable;
                                }

                                var hmiConn = this.hmiTag.Connection.GetHmiBaseObject(this.hmiTag.Context) as IHmiConnection;

                                // An S7 Plus address with no CRC, RID or LIDs has no symbolic
                                // information; a null LID list does not match. A current
                                // connection that does not resolve does not match either.
                                if (hAddress.Crc == 0 && 
                                    hAddress.Rid == 0 && 
                                    hAddress.Lids?.Count == 0 && 
                                    hmiConn?.Driver == "WELRATOR S7 Plus")
                                {
                                    bValid = false;
                                    eReason = TagInvalidReason.SymbolicAccessNotAvailable;
                                }
                            }
                            break;

                        case TagPersistObject.PropertyIndex.Comment:
                            // A comment must be null or a string of at most 500 characters; for
                            // example, 501 characters fail with IncompatibleParameters.
                            bValid = (valueToValidate is string || null == valueToValidate);
                            
                            if( bValid && (valueToValidate is string) &&
                                (((string)valueToValidate).Length > 500))
                            {
                                bValid = false;
                            }

                            eReason = TagInvalidReason.IncompatibleParameters;
                            break;

                        case TagPersistObject.PropertyIndex.AcquisitionCycle:
                            // An acquisition cycle must be empty or a cycle handle. A resolved
                            // cycle is decided by its own CycleTime validity. Because the reason
                            // here is IncompatibleParameters, the final block replaces any reason
                            // that call returned.
                            bValid = (hValueToValidate.IsEmpty || TypeResolver.IsCycle(hValueToValidate.HmiType));
                            eReason = TagInvalidReason.IncompatibleParameters;
                            
                            if (false == bValid) break;

                            if (null != oWrapper)
                            {
                                if (false == (oWrapper is IPropertyAccess)) break;

                                bValid = bReasonRequested ? 
                                    ((IPropertyValid)oWrapper).IsValid("CycleTime", out invalidReason) : 
                                    ((IPropertyValid)oWrapper).IsValid("CycleTime");
                            }
                            else
                            {
                                // An empty cycle is rejected while the trigger mode is
                                // CyclicInOperation, because that mode needs a cycle.
                                if (this.hmiTag.AcquisitionTriggerMode == AcquisitionModes.CyclicInOperation)
                                {
                                    bValid = false;
                                }
                            }
                            break;

                        case TagPersistObject.PropertyIndex.LoggingCycle:
                            // Starts invalid, so a handle that is not a cycle, or that does not
                            // resolve through ManagerHost, fails with IncompatibleParameters.
                            bValid = false;
                            eReason = TagInvalidReason.IncompatibleParameters;

                            if (this.hmiTag.DataLog.IsEmpty || this.hmiTag.AcquisitionMode != AcquisitionModes.CyclicLogging)
                            {
                                // data log cycle is only used for cyclic logging with a data log assigned.
                                bValid = true;
                                break;
                            }
                            
                            // Some validation popups can only show a tag name (e.g employed recipe grid dataset validation when tags are removed in 'Data Handling')
                            if (hValueToValidate.IsEmpty)
                            {
                                // An unassigned log cycle reports the tag's own name as parameter.
                                eReason = TagInvalidReason.LogCycleNotAssigned;
                                invalidReasonParameters = new object[] { this.hmiTag.Name };
                                break;
                            }

                                                     
                            if (false == TypeResolver.IsCycle(hValueToValidate.HmiType)) break;

                            IHmiCycle hCycle = hValueToValidate.GetHmiBaseObject(this.hmiTag.ManagerHost) as IHmiCycle;
                            if (null == hCycle) break;
                            

                            // assignable log cycle is getting filtered by assigned data log's ApplicableType
                            IList allowedTypes = ApplicableTypesSimplifier.GetApplicableTypesAttributes(this.hmiTag.Proxy.GetType(), propertyName);
                            if (null != allowedTypes)
                            {
                                ArrayList filter = new ArrayList(allowedTypes.Count);
                                // Filters that are not blank are gathered in reverse order. The
                                // cycle passes when it matches an IdFilter on its own Id together
                                // with the OR of those string filters; otherwise the reason names
                                // the cycle and the tag.
                                for (int i = allowedTypes.Count - 1; i >= 0; --i)
                                {
                                    string _filter = ((ApplicableTypes)allowedTypes[i]).Filter;
                                    if (!string.IsNullOrWhiteSpace(_filter))
                                    {
                                        filter.Add(new StringFilter(_filter));
                                    }
                                }
                                
                                bool isValid = new MemberSelector(new IdFilter(hCycle.Id), new OrFilter(filter), null).MatchesFilter(hCycle as IHmiObject);

                                if (isValid == false)
                                {
                                    eReason = TagInvalidReason.UnassignableLogCycleDueToDataLogType;
                                    invalidReasonParameters = new object[] { hCycle.Name, this.hmiTag.Name };
                                    break;
                                }
                                
                                bValid = isValid;
                                break;
                            }
                            else
                            {
                                bValid = true;
                                break;
                            }

                        case TagPersistObject.PropertyIndex.DataLog:
                            // A data log may only be assigned while the tag is not an array.
                            bValid = (hValueToValidate.IsEmpty || (TypeResolver.IsDataLog(hValueToValidate.HmiType) && hmiTag.ArrayCount == 1));
                            eReason = TagInvalidReason.IncompatibleParameters;
                            break;

                        case TagPersistObject.PropertyIndex.DisplayName:
                            // A display name must be an empty handle or a text object, and its
                            // text must not exceed HmiTag.MaxLenOfDisplayName. An empty handle
                            // yields an empty text and passes.
                            int displayNameMaxLen = 0;
                            bValid = false;

                            if (valueToValidate is HmiObjectHandle && (hValueToValidate.IsEmpty || hValueToValidate.HmiType == TypeResolver.TextObject))
                            {
                                bValid = true;
                            }

                            // This case sets no reason code, so a failure builds no invalidReason
                            // in the final block.
                            if (false == bValid) break;
                            displayNameMaxLen = HmiTag.MaxLenOfDisplayName;
                            string displayName = string.Empty;
                            hValueToValidate = (HmiObjectHandle)valueToValidate;
                            if (hValueToValidate.GetHmiObject(this.hmiTag.Context) is IHmiText)
                            {
                                displayName = ((IHmiText)hValueToValidate.GetHmiObject(this.hmiTag.Context)).Text;
                            }
                            bValid = displayName.Length <= displayNameMaxLen;

                            break;

                        case TagPersistObject.PropertyIndex.LimitHighLowMessageHandle:
                        case TagPersistObject.PropertyIndex.LimitHighMessageHandle:
                        case TagPersistObject.PropertyIndex.LimitLowHighMessageHandle:
                        case TagPersistObject.PropertyIndex.LimitLowMessageHandle:
                            // An analog message handle may be unassigned at any time. Assigning
                            // one needs an analog message type and IsAnalogMessageAllowed.
                            bValid = (hValueToValidate.IsEmpty || (TypeResolver.IsAnalogMessage(hValueToValidate.HmiType) && IsAnalogMessageAllowed()));
                            eReason = TagInvalidReason.IncompatibleParameters;
                            break;

                        case TagPersistObject.PropertyIndex.StructureEntry:
                            bValid = (hValueToValidate.IsEmpty || TypeResolver.IsStructureEntry(hValueToValidate.HmiType));
                            eReason = TagInvalidReason.IncompatibleParameters;
                            break;

                        case TagPersistObject.PropertyIndex.LimitHighLowMessage:
                        case TagPersistObject.PropertyIndex.LimitHighMessage:
                        case TagPersistObject.PropertyIndex.LimitLowHighMessage:
                        case TagPersistObject.PropertyIndex.LimitLowMessage:
                            // Each message flag must be a Boolean.
                            bValid = (valueToValidate is Boolean);
                            eReason = TagInvalidReason.IncompatibleParameters;
                            // Turning the flag off passes without further
                            // checks.
                            if (false == bValid || false == (bool)valueToValidate) break;

                            // switching flags to analog message on, handle bound?
                            HmiObjectHandle hHandle = ((HmiObjectHandle)this.hmiTag[propertyName + "Handle"]);

                            if (HmiObjectHandle.Empty != hHandle)
                            {
                                // With a bound handle, IsAnalogMessageAllowed decides the verdict.
                                bValid = IsAnalogMessageAllowed();

                                // check whether object referenced even exists
                                IHmiObjectState state = hHandle.GetHmiObject(this.hmiTag.Context) as IHmiObjectState;
                                // If the bound message was deleted or destroyed, validation writes
                                // false into the flag on the tag and leaves the verdict from
                                // IsAnalogMessageAllowed as it is.
                                if ((null != state) && (state.Deleted || state.Destroyed))
                                {
                                    this.hmiTag[propertyName] = false;
                                    break;
                                }
                            }
                            break;

                        case TagPersistObject.PropertyIndex.LinearScaling:                           
                            // Only the value type is checked here; the scaling values are checked
                            // in their own case.
                            bValid = (valueToValidate is Boolean);       
                            eReason = TagInvalidReason.IncompatibleParameters;
                            break;

                        case TagPersistObject.PropertyIndex.UseMultiplexing:
                            // Turning multiplexing off only needs a Boolean. Turning it on is
                            // rejected with the Arrays reason while the tag has child tags.
                            bValid = (valueToValidate is Boolean);
                            eReason = TagInvalidReason.IncompatibleParameters;
                            if( false == bValid || (false == ((bool)valueToValidate))) break;

                            // currently, it is not allowed to configure multiplexing in combination with structures
                            bValid = (false == HasChildrenInternal(TypeResolver.Tag));
                            eReason = TagInvalidReason.Arrays;
                            break;

                        case TagPersistObject.PropertyIndex.ToleranceOption:
                            // The tolerance option passes whatever its value.
                            bValid = true;
                            eReason = TagInvalidReason.Unspecified;
                            break;

                        case TagPersistObject.PropertyIndex.MultiplexTags:
                            bValid = (hValueToValidate.IsEmpty || TypeResolver.IsTag(hValueToValidate.HmiType));
                            eReason = TagInvalidReason.IncompatibleParameters;
                            break;

                        case TagPersistObject.PropertyIndex.AcquisitionMode:
                            // Only the three listed modes are accepted as acquisition mode; any
                            // other enum value fails with IncompatibleParameters.
                            bValid = (valueToValidate is AcquisitionModes);
                            eReason = TagInvalidReason.IncompatibleParameters;

                            if (false == bValid) break;

                            switch ((AcquisitionModes)valueToValidate)
                            {
                                case AcquisitionModes.NotAcquired:
                                case AcquisitionModes.CyclicLogging:
                                case AcquisitionModes.CyclicInOperation:
                                    bValid = true;
                                    break;

                                default:
                                    bValid = false;
                                    break;
                            }
                            break;

                        case TagPersistObject.PropertyIndex.AcquisitionTriggerMode:
                            bValid = (valueToValidate is AcquisitionModes);
                            eReason = TagInvalidReason.IncompatibleParameters;
                            
                            if (false == bValid) break;

                            switch ((AcquisitionModes)valueToValidate)
                            {
                                // Cyclic-in-operation triggering is refused for arrays whose data
                                // type is an external string. It reads DataTypeInfoService
                                // directly when the array count is above 1.
                                case AcquisitionModes.CyclicInOperation:
                                    // string arrays are not supported in this mode
                                    if (this.hmiTag.ArrayCount > 1 && DataTypeInfoService.IsExternalStringType())
                                    {
                                        bValid = false;
                                        break;
                                    }

                                    bValid = true;
                                    break;

                                // Both value-change trigger modes are accepted without further
                                // checks.
                                case AcquisitionModes.AbsoluteValueChange:
                                case AcquisitionModes.RelativeValueChange:
                                    bValid = true;
                                    break;

                                default:
                                    bValid = false;
                                    break;
                            }
                            break;

                        case TagPersistObject.PropertyIndex.LowerValueOption:
                        case TagPersistObject.PropertyIndex.UpperValueOption:
                            // Both value options only need the ValueOptions enum type.
                            bValid = (valueToValidate is ValueOptions);
                            eReason = TagInvalidReason.IncompatibleParameters;
                            break;

                        case TagPersistObject.PropertyIndex.JobNumber:
                            // A job number must be an Int32 between -1 and 100; for example, 101
                            // or -2 fail with IncompatibleParameters.
                            bValid = (valueToValidate is Int32);
                            eReason = TagInvalidReason.IncompatibleParameters;

                            if (bValid)
                            {
                                int jobNumber = (int)valueToValidate;

                                // job number ranges from -1 (no job number) to 100
                                bValid = (-1 <= jobNumber) && (100 >= jobNumber);
                            }
                            break;

                        default:
                            // Properties without a rule are accepted.
                            bValid = true;
                            eReason = TagInvalidReason.Unspecified;
                            break;
                    }
                }
            }

            // A message is built only for a failure with a reason requested and a reason code set.
            // Delegated cases that reset the code to Unspecified keep their own invalidReason.
            if (false == bValid && true == bReasonRequested && TagInvalidReason.Unspecified != eReason)
            {
                string resourceID = string.Empty;
                if (TagInvalidReason.Unspecified == eReason)
                {
                    resourceID = string.Format("Invalid_{0}_{1}" /* property name, e.g. Limit_Type_InvalidReason */,
                        propertyName, eReason.ToString());
                }
                else
                {
                    // The resource id is "Invalid_" followed by the reason code name; for example,
                    // ConnectionNotActive gives "Invalid_ConnectionNotActive".
                    resourceID = string.Format("Invalid_{0}",
                        eReason.ToString());
                }

                // The text is keyed to the tag's HmiType. Format parameters such as {1, 60} from
                // the Length case are attached only when a case set them.
                invalidReason = null == invalidReasonParameters ?
                    new MultiLanguageStringData(resourceID, this.hmiTag.HmiType) :
                    new MultiLanguageStringData(resourceID, this.hmiTag.HmiType, invalidReasonParameters);
            }
            // Returns the verdict of the generic handle check or of the last property check that
            // ran.
            return bValid;
        }
    }
}
