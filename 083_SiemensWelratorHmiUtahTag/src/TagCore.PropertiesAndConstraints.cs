/*
 * Keeps a tag's derived flags, child elements and analog messages in step with its data type and
 * address. The validity flags come from the data type info service and the address service, which
 * are fetched lazily, cached in fields and written back onto the tag. CheckArrayCount forces the
 * array count back to 1 once the tag no longer qualifies as an array, then recomputes the
 * dependent flags. ChildModel builds a collection of array-element or structure-element children
 * on first read, reusing persisted children and creating the missing ones. Analog messages are
 * created, deleted or resynchronised against a limit value, and RepairArrayElements removes
 * duplicate array children and fixes their names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Resources;
using System.Linq;

using System.Reflection;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base.General;
using Siemens.Welrator.Hmi.Utah.Common.Base.LanguageMapping;
using Siemens.Welrator.Hmi.Utah.Common.Base.UnitConversion;
using Siemens.Welrator.Hmi.Utah.Common.Base.ValueSpecification;
using Siemens.Welrator.Hmi.Utah.Common.Base.ValueSpecification.Impl;
using Siemens.Welrator.Hmi.Utah.Common.Base.Xml.XAP;
using Siemens.Welrator.Hmi.Utah.Common.CS;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.Utilities;
using Siemens.Welrator.Hmi.Utah.Communication;
using Siemens.Welrator.Hmi.Utah.CycleInterfaces;
using Siemens.Welrator.Hmi.Utah.DeviceInterfaces;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Memory;
using Siemens.Welrator.Hmi.Utah.Project.ProjectServices;
using Siemens.Welrator.Hmi.Utah.Recipe;
using Siemens.Welrator.Hmi.Utah.ScreenModulesInterfaces;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Variable;
using Siemens.Welrator.Hmi.Utah.XYCurves;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
    #region Class TagCore

    public partial class TagCore
    {
        /// <summary>
        /// Returns the message handle after matching it to hasMessage. An existing message is
        /// deleted and its handle emptied when hasMessage is false, and a new message is created
        /// when hasMessage is true and no handle exists. In every other case messageHandle comes
        /// back unchanged. Exceptions other than out-of-memory and stack overflow are only logged.
        /// If creation itself threw, the handle returned is empty; if a later setup step threw, the
        /// new message's handle is still returned.
        /// </summary>
        private HmiObjectHandle CreateAnalogMessage(HmiObjectHandle messageHandle, bool hasMessage, string propertyName, HmiObjectHandle triggerLimit, bool lowerLimit)
        {
            HmiObjectHandle iMessageHandle = messageHandle;

            // Only the two mismatched cases do any work; when hasMessage already agrees with
            // whether a handle exists, nothing is touched.
            if (!hasMessage && (!iMessageHandle.IsEmpty))
            {
                IHmiObject iMessage = iMessageHandle.GetHmiObject(hmiTag.Context);
                // A message that no longer resolves, or is already deleted, is not deleted again.
                if ((iMessage != null) && (!iMessage.Deleted))
                {
                    iMessage.Delete();
                }
                
                // The handle is emptied even when the message could not be resolved, so the caller
                // stops referring to it either way.
                iMessageHandle = HmiObjectHandle.Empty;
            }
            else if (hasMessage && (iMessageHandle.IsEmpty))
            {
                // Stays empty if the manager reports no usable system folder, and the message is
                // then created with an empty parent handle.
                HmiObjectHandle iSystemFolderHandle = HmiObjectHandle.Empty;
                if (hmiTag.ManagerHost != null)
                {
                    IHmiObjectManagerDataAccess iAnalogMessageManager = hmiTag.ManagerHost[TypeResolver.AnalogMessage] as IHmiObjectManagerDataAccess;


                    if (iAnalogMessageManager != null)
                    {
                        IList iFolders = iAnalogMessageManager.GetSystemFolders(hmiTag);
                        // Only the first entry of the folder list is used, and only when it is an
                        // IHmiObject.
                        if ((iFolders != null) && (iFolders.Count > 0) && (iFolders[0] is IHmiObject))
                        {
                            iSystemFolderHandle = ((IHmiObject)iFolders[0]).Handle;
                        }
                        // The creation parameters pass the owning tag's handle as the trigger tag,
                        // together with the lowerLimit flag given by the caller.
                        IDictionary createParameters = new ListDictionary();
                        createParameters["triggerTag"] = hmiTag.Handle;
                        createParameters["lowerLimit"] = lowerLimit;
                        try
                        {                            
                            // The message is created with an empty name string.
                            IHmiObject iMessage = iAnalogMessageManager.CreateHmiObject(iSystemFolderHandle, string.Empty, createParameters);
                            if (iMessage != null)
                            {
                                // The handle is taken as soon as the object exists, so it is
                                // returned even if one of the following setup steps throws.
                                iMessageHandle = iMessage.Handle;


                                IHmiAnalogMessage iAnalogMessage = iMessage.BaseHmiObject as IHmiAnalogMessage;
                                if (iAnalogMessage != null)
                                {
                                    // The helper is keyed to the new message and builds its limit
                                    // from triggerLimit. The first argument is empty here because
                                    // the new message has no limit yet, whereas
                                    // SynchronizeAnalogMessage passes the message's current limit.
                                    INonReusabeHelper nonReusableHelper = new HmiConstValueNonReusableHelper(hmiTag.Context, iMessageHandle);
                                    iAnalogMessage.Limit = nonReusableHelper.CreateUniqueObject(HmiObjectHandle.Empty, triggerLimit);

                                    // The resources are looked up for the tag's own type, so the
                                    // message texts must live in the tag's resources under the key
                                    // propertyName + "_MessageText".
                                    ResourceManager rm = UtahApplication.CachedResourceManager(((IHmiObject)hmiTag).GetType());
                                    PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(iAnalogMessage);
                                    if (properties != null)
                                    {
                                        PropertyDescriptor propDesc = properties["DefaultText"];
                                        if ((propDesc != null) && (propDesc.Converter != null))
                                        {
                                            ITypeDescriptorContext context = new UITypeAdapter(null, iAnalogMessage.Context, iAnalogMessage, propDesc.Name);
                                            // The empty string is converted through the
                                            // DefaultText property's converter, with a
                                            // UITypeAdapter context for the message. DefaultText
                                            // is read back only after this call.
                                            propDesc.Converter.ConvertFrom(context, null, string.Empty);
                                            IHmiText iMessageText = ((IHmiMessage)iAnalogMessage).DefaultText.GetHmiBaseObject(hmiTag.Context) as IHmiText;

                                            if (iMessageText != null)
                                            {
                                                ILanguageManager iLanguageManager = hmiTag.ManagerHost[TypeResolver.TextLanguage] as ILanguageManager;

                                                if (iLanguageManager != null)
                                                {
                                                    using (IHmiObjectCollection languages = iLanguageManager.GetLanguages())
                                                    {
                                                        // For each configured language, the text is fetched
                                                        // with that language's culture and stored under the
                                                        // culture name. For a property named X, the key is
                                                        // "X_MessageText" for every language, and
                                                        // ResourceManager applies its usual culture
                                                        // fallback.
                                                        foreach (ILanguage language in languages)
                                                        {
                                                            string text = rm.GetString(propertyName + "_MessageText", language.CultureInfo);
                                                            ((IBaseText)iMessageText)[language.CultureInfo.Name] = text;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // The acquisition trigger mode is changed only when a message
                                // object was actually created.
                                hmiTag.AcquisitionTriggerMode = AcquisitionModes.AcquisitionMode;
                            }
                        }
                        catch (OutOfMemoryException)
                        {
                            throw;
                        }
                        catch (StackOverflowException)
                        {
                            throw;
                        }
                        catch (Exception ex)
                        {
                            ErrorService.AddMessageToLogFile(this, ex);
                        }
                    }
                }
            }
            return iMessageHandle;
        }

        /// <summary>
        /// Brings an existing message's limit in line with triggerLimit, passing the message's
        /// current limit to the helper. An empty handle, or one that does not resolve to an analog
        /// message, leaves everything as it is.
        /// </summary>
        private void SynchronizeAnalogMessage(HmiObjectHandle messageHandle, HmiObjectHandle triggerLimit)
        {
            if (!messageHandle.IsEmpty)
            {
                IHmiAnalogMessage iMessage = messageHandle.GetHmiBaseObject(hmiTag.Context) as IHmiAnalogMessage;

                if (iMessage != null)
                {
                    INonReusabeHelper nonReusableHelper = new HmiConstValueNonReusableHelper(hmiTag.Context, messageHandle);
                    iMessage.Limit = nonReusableHelper.CreateUniqueObject(iMessage.Limit, triggerLimit);
                }
            }
        }

        /// <summary>
        /// Recomputes the six derived flags on hmiTag. None of the six reads a flag that another
        /// one writes, so their results do not depend on this order.
        /// </summary>
        private void UpdateValidFlags()
        {
            UpdateAreaPointerValid();
            UpdateIsArray();
            UpdateIsArrayElement();
            UpdateIsStructure();
            UpdateIsStructureElement();
            UpdateTrendBufferValid();
        }
        /// <summary>
        /// The flag needs the data type to allow area pointers. When the tag has a connection and
        /// an address service exists, the address must allow it too; otherwise the data type result
        /// alone decides. With no data type info service, the flag is false.
        /// </summary>
        private void UpdateAreaPointerValid()
        {
            bool value = false;
            if (DataTypeInfoService != null)
            {
                value = DataTypeInfoService.AreaPointerValid;
            }
            if (value)
            {
                if (!hmiTag.Connection.IsEmpty && AddressService != null)
                {
                    value = AddressService.IsAddressAreaPointerValid(hmiTag.Context, hmiTag.Address);
                }
            }
            hmiTag.AreaPointerValid = value;
        }
        /// <summary>
        /// A tag counts as an array only when all of these hold: ArrayCount is not 1 (a count of 0
        /// also passes this test), both services exist, the proxy's "ArrayValid" property is true,
        /// the data type allows arrays, and the address allows arrays.
        /// </summary>
        private void UpdateIsArray()
        {
            bool value = false;
            if (1 != hmiTag.ArrayCount)
            {
                if ((DataTypeInfoService != null) && (AddressService != null))
                {
                    string asId = DataTypeInfoService.AsId;
                    string asTypeId = DataTypeInfoService.AsTypeId;
                    // GetProxyProperty is called with true as its second argument, and its result
                    // is cast straight to bool.
                    if ((bool)GetProxyProperty("ArrayValid", true))
                    {
                        // Internal tags skip the data type check, but they still have to pass the
                        // address check below.
                        if (DataTypeConstants.InternalAsId == asId)
                        {
                            value = true;
                        }
                        else
                        {
                            value = AddressService.IsDataTypeArrayValid(asId, asTypeId);
                        }
                        if (value)
                        {

                            value = AddressService.IsAddressArrayValid(hmiTag.Context, hmiTag.Address);
                        }
                    }
                }
            }
            // Any failed condition, including a missing service, leaves the flag false.
            hmiTag.IsArray = value;
        }

        /// <summary>
        /// Taken only from the child type, so it does not depend on either service.
        /// </summary>
        private void UpdateIsArrayElement()
        {
            hmiTag.IsArrayElement = (TagChildTypes.ArrayElement == TagChildType);
        }

        /// <summary>
        /// False when there is no data type info service.
        /// </summary>
        private void UpdateIsStructure()
        {           
            hmiTag.IsStructure = (DataTypeInfoService != null && DataTypeInfoService.IsStructure());
        }

        /// <summary>
        /// Like IsArrayElement, this depends only on the child type.
        /// </summary>
        private void UpdateIsStructureElement()
        {
            hmiTag.IsStructureElement = (TagChildTypes.StructureElement == TagChildType);
        }

        /// <summary>
        /// For internal tags, trend buffer validity comes from IsTrendBufferAllowed on the internal
        /// data type code; for all other tags it comes from the address service. ArrayCount is not
        /// consulted here.
        /// </summary>
        private void UpdateTrendBufferValid()
        {
            bool value = false;
            if ((DataTypeInfoService != null) && (AddressService != null))
            {
                string asId = DataTypeInfoService.AsId;
                string asTypeId = DataTypeInfoService.AsTypeId;

                if (DataTypeConstants.InternalAsId == asId)
                {
                    value = IsTrendBufferAllowed(DataTypeInfoService);
                }
                else
                {
                    value = AddressService.IsDataTypeTrendBufferValid(asId, asTypeId);                
                }
            }
            hmiTag.TrendBufferValid = value;
        }
        
        /// <summary>
        /// A count of 1 is left alone. A larger count that IsArrayValid rejects is reset to 1.
        /// UpdateIsArray then sets IsArray to false, because the count is now 1, and
        /// TrendBufferValid is refreshed too.
        /// </summary>
        private void CheckArrayCount()
        {
            // check array validity
            if (1 != hmiTag.ArrayCount)
            {
                if (!IsArrayValid())
                {
                    hmiTag.ArrayCount = 1;
                    UpdateIsArray();
                    UpdateTrendBufferValid();
                }
            }
        }

        /// <summary>
        /// Converts a child to a full tag only when its base object supports conversion and is an
        /// internal tag whose core type is known. A null child, or one of unknown core type, is
        /// left as it is.
        /// </summary>
        private void ConvertProxyToTag(IHmiObject child)
        {
            IHmiTypeConvertTo iConvert = ((child != null) ? child.BaseHmiObject : null) as IHmiTypeConvertTo;
            if (iConvert != null)
            {
                IHmiTagInternal iTag = child.BaseHmiObject as IHmiTagInternal;
                if (iTag != null && (iTag.CoreType != TagCoreTypes.Unknown))
                {
                    iConvert.ConvertTo(null, TypeResolver.Tag);
                }
            }
        }

        /// <summary>
        /// Looser than UpdateIsArray in two ways. When "ArrayValid" is false, it returns the data
        /// type's AreaPointerValid instead of false. For external types, support for arrays, trend
        /// buffers or area pointers is each enough to reach the address check. Example: an external
        /// type that allows trend buffers but not arrays can keep its count in CheckArrayCount
        /// while UpdateIsArray still sets IsArray to false.
        /// </summary>
        protected virtual bool IsArrayValid()
        {
            bool value = false;
            if ((DataTypeInfoService != null) && (AddressService != null))
            {
                string asId = DataTypeInfoService.AsId;
                string asTypeId = DataTypeInfoService.AsTypeId;
                // On this path the address is not checked at all.
                if (!(bool)GetProxyProperty("ArrayValid", true))
                {
                    value = DataTypeInfoService.AreaPointerValid;
                }
                else
                {
                    if (DataTypeConstants.InternalAsId == asId)
                    {
                        value = true;
                    }
                    else
                    {
                        value = AddressService.IsDataTypeArrayValid(asId, asTypeId)
                            || AddressService.IsDataTypeTrendBufferValid(asId, asTypeId)
                            || DataTypeInfoService.AreaPointerValid;
                    }
                    if (value)
                    {
                        value = AddressService.IsAddressArrayValid(hmiTag.Context, hmiTag.Address);
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Allowed only for internal data type codes 2 through 9 and for 20, 21 and 26. Every other
        /// code, and a null service, gives false.
        /// </summary>
        protected virtual bool IsLimitAllowed(IDataTypeInfoService dataTypeInfoService)
        {
            bool value = false;
            if (dataTypeInfoService != null)
            {
                int internalDataType = dataTypeInfoService.InternalDataType;
                if ((internalDataType >= 2 && internalDataType <= 9) || internalDataType == 20 || internalDataType == 21 || internalDataType == 26)
                {
                    value = true;
                }
                else
                {
                    value = false;
                }
            }
            return value;
        }

        /// <summary>
        /// Uses the same codes as IsLimitAllowed, but internal tags, whose AsId equals
        /// InternalAsId, are refused even for those codes.
        /// </summary>
        protected virtual bool IsScalingAllowed(IDataTypeInfoService dataTypeInfoService)
        {
            bool value = false;
            if (dataTypeInfoService != null)
            {
                int internalDataType = dataTypeInfoService.InternalDataType;
                if ((internalDataType >= 2 && internalDataType <= 9) || internalDataType == 20 || internalDataType == 21 || internalDataType == 26)
                {
                    value = DataTypeConstants.InternalAsId != dataTypeInfoService.AsId;
                }
                else
                {
                    value = false;
                }
            }
            return value;
        }

        /// <summary>
        /// Uses the same codes again, but reads the tag's own DataTypeInfoService property instead
        /// of a parameter, so calling it triggers that property's lazy lookup.
        /// </summary>
        protected virtual bool IsAnalogMessageAllowed()
        {
            bool value = false;
            if (DataTypeInfoService != null)
            {
                int internalDataType = DataTypeInfoService.InternalDataType;
                if ((internalDataType >= 2 && internalDataType <= 9) || internalDataType == 20 || internalDataType == 21 || internalDataType == 26)
                {
                    value = true;
                }
                else
                {
                    value = false;
                }
            }
            return value;
        }

        /// <summary>
        /// The set of codes differs from the three checks above: it allows 2 through 9 and 20
        /// through 22, so 22 passes here while 26 does not.
        /// </summary>
        protected virtual bool IsTrendBufferAllowed(IDataTypeInfoService dataTypeInfoService)
        {
            bool value = false;
            if (dataTypeInfoService != null)
            {
                int internalDataType = dataTypeInfoService.InternalDataType;
                if ((internalDataType >= 2 && internalDataType <= 9) || (internalDataType >= 20 && internalDataType <= 22))
                {
                    value = true;
                }
                else
                {
                    value = false;
                }
            }
            return value;
        }

        #region Properties and Variables

        /// <summary>
        /// On first read this is obtained from the data type object's array proxy for this tag and
        /// cached as an IServiceProvider. Each read casts the cache to IDataTypeInfoService, so a
        /// cached object that lacks that interface reads as null and is not looked up again. The
        /// setter stores only IServiceProvider values; any other value, or null, clears the cache
        /// and forces a new lookup on the next read.
        /// </summary>
        protected IDataTypeInfoService DataTypeInfoService
        {
            get
            {
                if ((dataTypeInfoService == null) && (DataTypeObject is IHmiDataType))
                {
                    dataTypeInfoService = ((IHmiDataType)DataTypeObject).GetArrayProxy(hmiTag) as IServiceProvider;
                }
                return dataTypeInfoService as IDataTypeInfoService;
            }
            set
            {
                dataTypeInfoService = value as IServiceProvider;
            }
        }

        /// <summary>
        /// Fetched once from the tag's context services and cached. While the context is null or
        /// supplies no such service, the field stays null and the lookup is retried on every read.
        /// </summary>
        protected IAddressService AddressService
        {
            get
            {
                if ((addressService == null) && (hmiTag.Context != null))
                {
                    addressService = hmiTag.Context.GetService(typeof(IAddressService)) as IAddressService;
                }
                return addressService;
            }
        }
        /// <summary>
        /// The manager is looked up by type on the manager host and cached. A null result is not
        /// cached, so the lookup is retried on later reads.
        /// </summary>
        protected IHmiObjectManagerDataAccess DataTypeManager
        {
            get
            {
                if ((dataTypeManager == null) && (hmiTag.ManagerHost != null))
                {
                    this.dataTypeManager = hmiTag.ManagerHost[TypeResolver.DataType] as IHmiObjectManagerDataAccess;
                }
                return this.dataTypeManager;
            }
        }
        /// <summary>
        /// Same lazy, retry-on-null lookup as DataTypeManager, for multiplex entries.
        /// </summary>
        protected IHmiObjectManagerDataAccess MultiplexEntryManager
        {
            get
            {
                if ((multiplexEntryManager == null) && (hmiTag.ManagerHost != null))
                {
                    this.multiplexEntryManager = hmiTag.ManagerHost[TypeResolver.MultiplexEntry] as IHmiObjectManagerDataAccess;
                }
                return this.multiplexEntryManager;
            }
        }
        /// <summary>
        /// Same lazy lookup for structure entries. ChildModel needs this manager to be non-null
        /// before it builds structure children.
        /// </summary>
        protected IHmiObjectManagerDataAccess StructureEntryManager
        {
            get
            {
                if ((structureEntryManager == null) && (hmiTag.ManagerHost != null))
                {
                    this.structureEntryManager = hmiTag.ManagerHost[TypeResolver.StructureEntry] as IHmiObjectManagerDataAccess;
                }
                return this.structureEntryManager;
            }
        }

        /// <summary>
        /// The null-conditional chain means a missing tag or manager host yields null instead of
        /// throwing, and only a found manager is cached.
        /// </summary>
        private ISymbolManager SymbolManager
        {
            get
            {
                if (this.symbolManager == null)
                {
                    ISymbolManager iSymbolManager = hmiTag?.ManagerHost?[TypeResolver.Symbol] as ISymbolManager;
                    if (iSymbolManager != null)
                    {
                        this.symbolManager = iSymbolManager;
                    }
                }
                return this.symbolManager;
            }
        }

        /// <summary>
        /// Resolved from the tag's DataType handle on first read and cached. A later change to
        /// hmiTag.DataType has no effect until the field is cleared, which ChildModel does before
        /// it builds.
        /// </summary>
        protected IHmiObject DataTypeObject
        {
            get
            {
                if (dataTypeObject == null)
                {

                    HmiObjectHandle handle = hmiTag.DataType;
                    if (!handle.IsEmpty)
                    {
                        IHmiObject iObject = handle.GetHmiBaseObject(hmiTag.Context);
                        if (iObject != null)
                        {
                            dataTypeObject = iObject;
                        }
                    }
                }
                return dataTypeObject;
            }
        }
        /// <summary>
        /// Resolving the structure entry also resets modifiedProperties, creating it or clearing
        /// it. This happens only on a successful resolve, so the tracked names start fresh whenever
        /// the cached entry has been dropped and is resolved again.
        /// </summary>
        protected IPropertyAccess StructureEntryObject
        {
            get
            {
                if (structureEntryObject == null)
                {
                    HmiObjectHandle iStructEntryHandle = hmiTag.StructureEntry;
                    if ((!iStructEntryHandle.IsEmpty) && (hmiTag.Context != null))
                    {
                        IPropertyAccess iStructEntry = iStructEntryHandle.GetHmiBaseObject(hmiTag.Context) as IPropertyAccess;
                        if (iStructEntry != null)
                        {
                            structureEntryObject = iStructEntry;
                            if (modifiedProperties == null)
                            {
                                modifiedProperties = new StringCollection();
                            }
                            else
                            {
                                modifiedProperties.Clear();
                            }
                        }
                    }
                }
                return structureEntryObject;
            }
        }

        /// <summary>
        /// Built once and then cached. It stays null for a tag that is neither an array with more
        /// than one element nor a structure with entries. Persisted children are walked with one
        /// cursor (nextChildObject plus iNextChildIndex) and matched against each array slot or
        /// structure entry in turn. Slots without a match get newly created children.
        /// </summary>
        protected ICollectionModel ChildModel
        {
            get
            {
                if (childModel == null)
                {
                    // The cached type info and type object are dropped first, so both are resolved
                    // again from the tag's current DataType.
                    dataTypeInfoService = null;
                    dataTypeObject = null;

                    IHmiObject nextChildObject = null;
                    int iNextChildIndex = -1;
                    int iChildsTotal = 0;
                    int iNextSortIndex = -1;
                    Guid iNextChildStructEntryGuid = Guid.Empty;

                    // Existing children are loaded in SortIndex order, and the array merge below
                    // relies on that order to match children to slots.
                    MemberSelector selector = TagChildSelector.Create(hmiTag.Handle, "SortIndex ASC");
                    IList existingChildObjects = DAHelper.LoadObjects(hmiTag.Manager, selector, true);

                    if (existingChildObjects.Count > 0)
                    {
                        iChildsTotal = existingChildObjects.Count;
                        iNextChildIndex = 0;
                        // This primes the cursor with the first child. Its SortIndex and its
                        // structure entry id are both captured, so the same start serves the array
                        // branch and the structure branch.
                        nextChildObject = existingChildObjects[iNextChildIndex++] as IHmiObject;
                        if (nextChildObject != null)
                        {
                            if (iNextChildIndex >= iChildsTotal)
                            {
                                // An index of -1 means no child follows the current one, and the
                                // next match empties the cursor.
                                iNextChildIndex = -1;
                            }
                            IHmiTag iTag = nextChildObject.BaseHmiObject as IHmiTag;
                            if (iTag != null)
                            {
                                iNextSortIndex = iTag.SortIndex;
                                iNextChildStructEntryGuid = iTag.StructureEntry.Id;
                            }
                        }
                    }

                    int iArrayCount = hmiTag.ArrayCount;
                    if (iArrayCount > 1)
                    {
                        childModel = new StaticCollectionModel(hmiTag.Manager, Selector.Create());
                        IDataTypeInfoService iDataTypeInfo = DataTypeObject as IDataTypeInfoService;
                        // The array branch reads DataTypeObject directly as the info service, not
                        // through the DataTypeInfoService property.
                        bool isExternalStringType = iDataTypeInfo.IsExternalStringType();

                        // External string children take the tag's Length; all others get a length
                        // from CalculateLength.
                        int iChildLength = isExternalStringType ? hmiTag.Length : CalculateLength(iDataTypeInfo, true);


                        if (iDataTypeInfo.InternalDataType == (int)InternalDataTypes.String || isExternalStringType)
                        {
                            // For string types the total length is split across the elements by
                            // integer division; for example, 40 over 4 elements gives 10 per
                            // child.
                            iChildLength /= hmiTag.ArrayCount;
                        }

                        for (int i = 0; i < iArrayCount; i++)
                        {
                            bool isDoubleWord = iDataTypeInfo.InternalDataType == (int)InternalDataTypes.Dword || iDataTypeInfo.InternalDataType == (int)InternalDataTypes.Real;
                            int bitByteOffset = 0;
                            // The byte stride is the type's byte count, doubled for Dword and
                            // Real. For external strings it is the child length, doubled in the
                            // same case, plus AdditionalLength. Example: a child length of 10 and
                            // an additional length of 2 give 12 bytes, so element 3 starts at
                            // offset 36.
                            int iByteCount = isDoubleWord ? iDataTypeInfo.ByteCount * 2 : iDataTypeInfo.ByteCount;
                            if (isExternalStringType)
                            {
                                iByteCount = (isDoubleWord ? iChildLength * 2 : iChildLength)
                                    + iDataTypeInfo.AdditionalLength;
                            }

                            // Types with zero bytes that offer bit information are laid out by
                            // bits, so element i sits at BitCount times i bits. With zero bytes
                            // and no bit information, both offsets stay 0.
                            if (iByteCount == 0 && iDataTypeInfo is IDataTypeBitInfoService)
                            {
                                bitByteOffset = ((IDataTypeBitInfoService)iDataTypeInfo).BitCount;
                            }                            

                            int iNewOffset = 0;
                            int iNewBitOffset = 0;

                            if (iByteCount == 0)
                            {
                                iNewBitOffset = bitByteOffset * i;
                            }
                            else
                            {
                                iNewOffset = iByteCount * i;
                            }

                            // A persisted child is reused only when its SortIndex equals the slot,
                            // and its offsets are rewritten to the computed layout. The cursor
                            // advances only on a match. With sort indexes 0, 0, 1, only the first
                            // child is reused and slots 1 onwards get new children; duplicates
                            // like these are what RepairArrayElements removes.
                            if (iNextSortIndex == i)
                            {
                                ChangeChildAddressOffsets(nextChildObject as IHmiTag, iNewOffset, iNewBitOffset);
                                AddChildToModel(nextChildObject);
                                if (-1 != iNextChildIndex)
                                {
                                    nextChildObject = existingChildObjects[iNextChildIndex++] as IHmiObject;
                                    if (nextChildObject != null)
                                    {
                                        if (iNextChildIndex >= iChildsTotal)
                                        {
                                            iNextChildIndex = -1;
                                        }
                                        IHmiTag iTag = nextChildObject.BaseHmiObject as IHmiTag;
                                        if (iTag != null)
                                        {
                                            iNextSortIndex = iTag.SortIndex;
                                        }
                                    }
                                }
                                else
                                {
                                    nextChildObject = null;
                                }
                            }
                            else
                            {
                                // The new child gets the per-element length and its slot index,
                                // and then the same offsets as a reused child would.
                                IHmiObject createdChildObject = CreateArrayChild(iChildLength, i);
                                ChangeChildAddressOffsets(createdChildObject as IHmiTag, iNewOffset, iNewBitOffset);
                                AddChildToModel(createdChildObject);
                            }
                        }
                    }
                    else if (DataTypeInfoService != null && DataTypeInfoService.IsStructure() && (StructureEntryManager != null))
                    {
                        // For structures, the data type's entries are loaded in StructIndex order,
                        // and persisted children are matched by their structure entry id. The
                        // single cursor keeps matching only while the persisted children follow
                        // the same relative order.
                        selector = TagChildSelector.Create(hmiTag.DataType, "StructIndex ASC");
                        IList entryObjects = DAHelper.LoadObjects(StructureEntryManager, selector, true);
                        if (entryObjects.Count > 0)
                        {
                            childModel = new StaticCollectionModel(hmiTag.Manager, Selector.Create());
                            foreach (IHmiStructureEntry structureEntry in entryObjects)
                            {
                                if (iNextChildStructEntryGuid == structureEntry.Id)
                                {
                                    AddChildToModel(nextChildObject);
                                    HmiTag iOwnTag = nextChildObject as HmiTag;
                                    if (iOwnTag != null)
                                    {
                                        // A reused structure child recalculates its address offset
                                        // from this tag instead of taking a computed stride.
                                        iOwnTag.AdjustAddressOffset(hmiTag);
                                    }
                                    if (-1 != iNextChildIndex)
                                    {
                                        nextChildObject = existingChildObjects[iNextChildIndex++] as IHmiObject;
                                        if (nextChildObject != null)
                                        {
                                            if (iNextChildIndex >= iChildsTotal)
                                            {
                                                iNextChildIndex = -1;
                                            }
                                            IHmiTag iTag = nextChildObject.BaseHmiObject as IHmiTag;
                                            if (iTag != null)
                                            {
                                                iNextChildStructEntryGuid = iTag.StructureEntry.Id;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nextChildObject = null;
                                    }
                                }
                                else
                                {
                                    IHmiObject createdChildObject = CreateStructureChild(structureEntry);
                                    AddChildToModel(createdChildObject);
                                    // A newly created structure child is converted from a proxy to
                                    // a tag. Then any ChildProxyCore still attached to it is
                                    // disposed, as the comment below explains.
                                    ConvertProxyToTag(createdChildObject);
                                    HmiTag createdOwnTagObject = ((createdChildObject != null) ? createdChildObject.BaseHmiObject : null) as HmiTag;
                                    if (createdOwnTagObject != null)
                                    {
                                        // Fix when creating children for structure type
                                        // In this scenario HmiTag does not have TagCore initialized
                                        // Instead proxy object was created and wrapped with a HmiTag instance,
                                        // and thus attached to modelCollecftion of the hmiTag Object
                                        // If this tag is added to XML, such tag does not appear not be valid
                                        // and is marked as error element that has to be deleted
                                        ChildProxyCore core = createdOwnTagObject?.TagCore as ChildProxyCore;
                                        if (core != null)
                                        {
                                            core.Dispose();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return childModel;
            }
        }
        #region Constraints

        /// <summary>
        /// Shared by all instances. Scaling inputs are limited to the float range, expressed as
        /// doubles, so a value beyond about 3.4e38 in either direction is out of range.
        /// </summary>
        protected static IUserInputConstraints ScalingConstraints
        {
            get
            {
                if (scalingConstraints == null)
                {
                    scalingConstraints = new ConstantUserInputConstraints(typeof(System.Double), (double)float.MinValue, (double)float.MaxValue);
                }

                return scalingConstraints;
            }
        }

        /// <summary>
        /// Shared by all instances; job numbers are integers constrained with the bounds 1 and 100.
        /// </summary>
        protected static IUserInputConstraints JobNumberConstraints
        {
            get
            {
                if (jobNumberConstraints == null)
                {
                    jobNumberConstraints = new ConstantUserInputConstraints(typeof(int), 1, 100);
                }

                return jobNumberConstraints;
            }
        }

        /// <summary>
        /// Names are constrained with the global dead-character list, minus the backslash, plus the
        /// value 128. IndexOf finds only the first backslash, so only one occurrence is removed
        /// from the list.
        /// </summary>
        protected static IUserInputConstraints ObjectNameConstraints
        {
            get
            {
                if (objectNameConstraints == null)
                {
                    string deadCharacters = new string(NameServiceGlobal.DeadCharacters);
                    int backSlashIndex = deadCharacters.IndexOf('\\');

                    if (-1 != backSlashIndex)
                    {
                        // remove back slash from dead character list
                        deadCharacters = deadCharacters.Remove(backSlashIndex, 1);
                    }

                    objectNameConstraints = new BasicUserInputConstraints(deadCharacters.ToCharArray(), 128);
                }
                return objectNameConstraints;
            }
        }

        #endregion

        #endregion

        #region

        /// <summary>
        /// Pushes a value onto each persisted child that supports IPropertyAccess, but only when
        /// the tag's type can have children and a manager exists. "DataLog" is the one property not
        /// passed on to children that are arrays or array elements. Children held only in
        /// childModel are not reached.
        /// </summary>
        private void UpdateChildProperty(string propertyName, object value)
        {
            if (HasChildrenInternal(hmiTag.HmiType) && (hmiTag.Manager != null))
            {
                MemberSelector selector = TagChildSelector.Create(hmiTag.Handle, "SortIndex ASC");
                foreach (IHmiObject child in DAHelper.LoadObjects(hmiTag.Manager, selector, true))
                {
                    IHmiTag iTag = child as IHmiTag;
                    if ((iTag != null) && (iTag.IsArray || iTag.IsArrayElement) && propertyName.Equals("DataLog"))
                    {
                        continue;
                    }

                    if (child is IPropertyAccess)
                    {
                        ((IPropertyAccess)child)[propertyName] = value;
                    }
                }
            }
        }
        /// <summary>
        /// Limited to children that are arrays or array elements. Persisted children and children
        /// in the cached model are merged into a HashSet, so a child found in both places is
        /// visited once.
        /// </summary>
        private void UpdateArrayChildProperty(string propertyName, object value)
        {
            if (HasChildrenInternal(hmiTag.HmiType) && (hmiTag.Manager != null))
            {
                HashSet<IHmiObject> lookup = new HashSet<IHmiObject>();

                MemberSelector selector = TagChildSelector.Create(hmiTag.Handle, "SortIndex ASC");
                IList items = DAHelper.LoadObjects(hmiTag.Manager, selector, true);
                lookup.UnionWith(items.Cast<IHmiObject>());

                if (childModel != null)
                {
                    lookup.UnionWith(childModel.Cast<IHmiObject>());
                }

                if (lookup.Count > 0)
                {
                    foreach(IHmiObject child in lookup)
                    {
                        IHmiTag iTag = child as IHmiTag;
                        if (iTag != null)
                        {
                            if (iTag.IsArray || iTag.IsArrayElement)
                            {
                                IPropertyAccess arrayChild = child as IPropertyAccess;
                                if ((arrayChild != null) && (arrayChild[propertyName] != value))
                                {
                                    arrayChild[propertyName] = value;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Repairs the persisted array children and returns at once when there are fewer than two.
        /// The first child of each SortIndex is kept, and later children with the same index are
        /// destroyed after their open references pass to the kept one. Kept children whose name
        /// differs from BuildArrayChildName are renamed, and the children are recreated only when
        /// at least one rename happened.
        /// </summary>
        public void RepairArrayElements()
        {
            IDictionary equalNameElements = null;
            IDictionary elementsNeedingRename = null;
            HmiTag contextTag = null;
            int iLastSortIndex = -1;

            // Within one SortIndex, the most recently modified child comes first, so that is the
            // one kept as the witness.
            MemberSelector selector = new MemberSelector(
                new ParentFilter(hmiTag.Handle),
                "SortIndex ASC, LastModified DESC");

            IList childTagList = DAHelper.LoadObjects(hmiTag.Manager, selector, 0, true);
            if (2 > childTagList.Count)
            {
                return; // nothing to do
            }
            foreach (HmiTag childTag in childTagList)
            {
                if (null != childTag)
                {
                    // Example: sort indexes 0, 1, 1, 2 make the second 1 a duplicate, recorded
                    // against the first. Only the first child of each index has its name checked.
                    if (iLastSortIndex != childTag.SortIndex)
                    {
                        iLastSortIndex = childTag.SortIndex;
                        // new sort index
                        contextTag = childTag;

                        string sCorrectName = BuildArrayChildName(hmiTag.Name, iLastSortIndex);
                        if (!sCorrectName.Equals(childTag.Name))
                        {
                            // name does not fit the name build criteria
                            if (null == elementsNeedingRename)
                            {
                                elementsNeedingRename = new Hashtable();
                            }
                            elementsNeedingRename.Add(childTag, sCorrectName);
                        }
                    }
                    else
                    {
                        // found an equal sort index
                        if (null == equalNameElements)
                        {
                            equalNameElements = new Hashtable();
                        }
                        // Each duplicate maps to the child it loses to, and that child later
                        // receives its open references.
                        equalNameElements.Add(childTag, contextTag);
                    }
                }
            }

            if (null != equalNameElements)
            {
                // found array children with equal sort index
                foreach (DictionaryEntry de in equalNameElements)
                {
                    IHmiObject doomedChild = de.Key as IHmiObject;
                    IHmiObject witness = de.Value as IHmiObject;
                    if ((null != doomedChild) && (null != witness))
                    {
                        // regain references from algorithm guard
                        ((IInternalObjectAccess)witness).TakeOverOpenReference(
                            doomedChild,
                            true);

                        // remove wrong array child
                        doomedChild.Undeletable = false;
                        doomedChild.Destroy();
                        // If the doomed child was registered with its parent, all of that parent's
                        // forward references to its handle are removed. The loop is bounded by the
                        // starting count, so it cannot run forever if a Remove call does not
                        // shrink the list.
                        if (((HmiTag)doomedChild).AddToParent)
                        {
                            IHmiObject uncleObject = doomedChild.Parent.GetHmiBaseObject(hmiTag.Context);
                            if ((null != uncleObject) && (null != uncleObject.ForwardReferences))
                            {
                                for (int i = uncleObject.ForwardReferences.Count;
                                    ((IHmiObjectReferencesEx)uncleObject.ForwardReferences).Contains(doomedChild.Handle) && (0 < i);
                                    i--)
                                {
                                    uncleObject.ForwardReferences.Remove(doomedChild.Handle);
                                }
                            }

                        }

                    }
                }
                // Duplicates are removed before any renaming, so the new names cannot clash with
                // children that are about to be destroyed.
                equalNameElements.Clear();
                equalNameElements = null;
            }


            if (null != elementsNeedingRename)
            {
                // rename wrong names
                foreach (DictionaryEntry de in elementsNeedingRename)
                {
                    IHmiObject objectNeedingRename = de.Key as IHmiObject;
                    string correctName = de.Value as string;
                    if ((null != objectNeedingRename) && (null != correctName))
                    {
                        objectNeedingRename.Name = correctName;
                    }
                }
                // The model is rebuilt only when names changed; removing duplicates alone does not
                // trigger a rebuild here.
                elementsNeedingRename.Clear();
                elementsNeedingRename = null;

                // re-create model
                RecreateArrayChildren();
            }

            
        }
    }


    #endregion
}
