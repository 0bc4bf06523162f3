using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing.Design;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;

using Common = Siemens.Welrator.Hmi.Utah.Common;
using CommonBase = Siemens.Welrator.Hmi.Utah.Common.Base;
using CommonUtils = Siemens.Welrator.Hmi.Utah.Common.Utils;
using CommonUtilsHelpers = Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using CommonSerialization = Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

using CommunicationInterfaces = Siemens.Welrator.Hmi.Utah.Communication;

using Device = Siemens.Welrator.Hmi.Utah.Device;

using Project = Siemens.Welrator.Hmi.Utah.Project;

using ScreenModules = Siemens.Welrator.Hmi.Utah.ScreenModules;

using System.Reflection.Emit;
using System.Text.Encodings;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Communication;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    #region class TagCore

    /// <summary>
    /// Basisklasse für alle Server-seitigen Tagobjekte
    /// </summary>
    #region ClassDocu
    /// <summary>
    /// Basisklasse für alle Server-seitigen Tagobjekte
    /// </summary>
    #endregion
    public partial class TagCore
    {
        private CommonBase.IHmiObject UpdateChild(CommonBase.IHmiObject copyHmiObject, string name, int index, IDictionary initData,
                                                 int byteOffset, int bitOffset)
        {
            //if the child with the given name / index exists no new child should be created, the existing one should be overwritten
            //so a new child is loaded and the updated
            //if the child with the given name / index (already exists but is deleted, the object should be undeleted)

            {
                Common.Base.HmiObject lHmiObject = copyHmiObject as Common.Base.HmiObject;

                // A template object that is already deleted must not seed a child, so null is
                // returned and nothing is loaded or changed.
                if ((null != lHmiObject) && lHmiObject.Deleted)
                {
                    return null;
                }
            }

            CommonBase.IHmiObject returnObj = null;

            //select existing object using the name and the parent as filter
            var selector = new CommonBase.MemberSelector((((CommonBase.IMemberSelectorFilter)(new CommonBase.ParentFilter(this.hmiTag.Handle)))), "SortIndex ASC, LastModified DESC");

            // A non-negative index selects the child by SortIndex together with tag flag 4. Any
            // negative index selects the child by name instead.
            if (-1 < index)
            {
                selector.AddFilter(new SortIndexFilter(index));
                selector.AddFilter(new TagFlagFilter(4, 4));
            }
            else
                selector.AddFilter((((CommonBase.IMemberSelectorFilter)(new NameFilter(name)))));

            // At most one object is loaded. The sort on SortIndex ascending and LastModified
            // descending decides which match wins when there are several.
            IList list = CommonBase.DAHelper.LoadObjects((CommonBase.IHmiObjectManagerDataAccess)hmiTag.Manager, ((CommonBase.IHmiObjectMemberSelector)selector), 1, true);

            if (0 < list.Count)
            {
                returnObj = list[0] as HmiTag;

                // A match that is not an HmiTag yields null, and none of the updates below are
                // applied.
                if (returnObj == null)
                {
                    return returnObj;
                }

                if (copyHmiObject != null)
                {
                    initData = CreateMergedInitData(copyHmiObject, initData);
                }


                // A destroyed tag was loaded from the database but removed in the running session,
                // so it cannot be reused. A new object is created in its place, and it takes over
                // the old object's open references.
                if (((HmiTag)returnObj).Destroyed == true)
                {
                    //we must not use the old object (created(copied from DB) but removed in PG - it must be a new object)
                    CommonBase.IHmiObject oldObj = returnObj;

                    CommonBase.IHmiObject newObj = hmiTag.Manager.CreateHmiObject(hmiTag.Handle, name, initData, CommonBase.CopyOptions.OverwriteTarget);

                    if (newObj != null)
                    {
                        //old object is not to be used any longer, it should be deleted but not disposed
                        ((CommonBase.IInternalObjectAccess)newObj).TakeOverOpenReference(oldObj, true);
                        returnObj = newObj as HmiTag;
                    }
                }
                else
                {
                    //if the found object is deleted it can be reused: it must be undeleted
                    if (((HmiTag)returnObj).Deleted)
                    {
                        //the new wanted object was found: it was deleted, but has the same name and parent
                        //it should be un-deleted first and all it's properties should be set to default or the given (initdata) values
                        ((HmiTag)returnObj).Undeletable = false;
                        ((HmiTag)returnObj).UnDelete();
                        // When selecting by sort index, the match may carry a different name, so
                        // it is renamed to the requested one.
                        if (((HmiTag)returnObj).Name != name)
                        {
                            ((HmiTag)returnObj).Name = name;
                        }
                    }

                    if (initData != null)
                    {
                        //set all initData property values using the given property names
                        var pa = returnObj as CommonBase.IPropertyAccess;
                        if (pa != null)
                        {
                            foreach (DictionaryEntry initElem in initData)
                            {
                                string propName = initElem.Key as string;
                                if (propName != null && !string.IsNullOrEmpty(propName))
                                {
                                    string testPropName;
                                    // initData keys may start with a lower-case letter. The first
                                    // character is upper-cased to match the property accessor
                                    // names; for example, "startValue" becomes "StartValue".
                                    testPropName = Char.ToUpper(propName[0]) + propName.Substring(1);
                                    if (testPropName != null)
                                    {
                                        pa[testPropName] = initElem.Value;
                                    }
                                }
                            }
                        }

                    }
                }

                // AdjustLength must run before the child addresses are adjusted. A data type
                // change can raise the length, and array children that are not created yet could
                // not be merged against the old length.
                if (returnObj != null)
                {
                    /* Wenn die Datentyp-Eigenschaft eines Arrays geändert wird, ist es wahhrscheinlich dass sich auch
                     * die Länge vergrößert. Deshalb sollte die neue Länge berechnet werden, bevor die Arraychilds angepasst werden.
                     * Ansonsten können nicht alle Child's gemergt werden, da die neuen Child's erst angelegt werden
                     */
                    ((HmiTag)returnObj).AdjustLength();

                    // Child offsets are only rewritten when both offsets are given as zero or
                    // more. Passing -1 for either one leaves the addresses untouched.
                    if (byteOffset >= 0 && bitOffset >= 0)
                    {
                        ChangeChildAddressOffsets((HmiTag)returnObj, byteOffset, bitOffset);
                    }

                    if (((HmiTag)returnObj).HasChildrenInternal(CommonBase.TypeResolver.Tag))
                    {
                        /* If the Data Type of the Tag is changed, it likely that the Array count may also change,
                         * therefore it should be calculated before the Array Childs are adjusted.
                         * Otherwise all child's may not be merged, As the new childs are not yet Created.
                         * */
                        ((HmiTag)returnObj).AdjustChildAddress();
                    }
                    ((HmiTag)returnObj).HandleProjectConverted();

                    // This runs only when an existing child was updated. If no match is found,
                    // nothing is created and null is returned.
                    DoAddressChangedInternal();
                }
            }

            return returnObj;
        }

        /// <summary>
        /// Array-Element anlegen
        /// </summary>
        /// <param name="length"></param>
        /// <param name="sortIndex"></param>
        /// <returns></returns>
        protected CommonBase.IHmiObject CreateArrayChild(int length, int sortIndex)
        {
            IDictionary initData = new System.Collections.Specialized.ListDictionary();

            //ArrayCount is always 1
            initData["ArrayCount"] = 1;

            initData["Comment"] = null;
            initData["ChildCount"] = 0;
            initData["DataLog"] = CommonBase.HmiObjectHandle.Empty;
            initData["Length"] = length;
            initData["SortIndex"] = sortIndex;
            initData["Symbol"] = CommonBase.HmiObjectHandle.Empty;
            initData["ConnectableSymbol"] = CommonBase.HmiObjectHandle.Empty;
            initData["StartValue"] = hmiTag.StartValue;
            initData["AccessMode"] = hmiTag.AccessMode;

            return CreateChild(initData, TagChildTypes.Array);
        }

        /// <summary>
        /// Strukturelement anlegen
        /// </summary>
        /// <param name="structEntry"></param>
        /// <returns></returns>
        protected CommonBase.IHmiObject CreateStructureChild(IHmiStructureEntry structEntry)
        {
            var initData = new System.Collections.Specialized.ListDictionary();

            // the arraycount of the structure entry will be passed here:
            initData["ArrayCount"] = structEntry.ArrayCount;

            initData.Add("Connection", hmiTag.Connection);
            initData["DataType"] = structEntry.DataType;
            initData["LimitHigh"] = structEntry.LimitHigh;
            initData["LimitHighLow"] = structEntry.LimitHighLow;
            initData["LimitLowHigh"] = structEntry.LimitLowHigh;

            initData["LimitLow"] = structEntry.LimitLow;
            initData["LinearScaling"] = structEntry.LinearScaling;
            initData["Length"] = structEntry.Length;
            initData["ScalingASHigh"] = structEntry.ScalingASHigh;
            initData["ScalingASLow"] = structEntry.ScalingASLow;
            initData["ScalingOSHigh"] = structEntry.ScalingOSHigh;
            initData["ScalingOSLow"] = structEntry.ScalingOSLow;
            initData["StartValue"] = structEntry.StartValue;
            initData["SortIndex"] = structEntry.StructIndex;
            initData["StructureEntry"] = structEntry.Handle;
            initData["Symbol"] = CommonBase.HmiObjectHandle.Empty;
            initData["ConnectableSymbol"] = CommonBase.HmiObjectHandle.Empty;
            initData["AcquisitionCycle"] = hmiTag.AcquisitionCycle;
            initData["AccessMode"] = hmiTag.AccessMode;


            return CreateChild(initData, TagChildTypes.Structure);
        }

        /// <summary>
        /// Das Child wird über den Tag-Manager erzeugt und in den temporären Child-Cache aufgenommen.
        /// </summary>
        /// <param name="initData">Wert der Properties des neu zu erzeugenden Hmi Object.</param>
        /// <param name="tagChildType">Art des Child (Array oder Struktur).</param>
        /// <returns>Neues Childobjekt</returns>
        protected CommonBase.IHmiObject CreateChild(IDictionary initData, TagChildTypes tagChildType)
        {
            var retObj = ((IHmiTagManagerInternal)this.hmiTag.Manager).CreateChild((this.hmiTag), initData, tagChildType);

            if (retObj != null)
            {
                // The temporary child cache is keyed by the child's id and records its parent's
                // id.
                Guid parentId = ((CommonBase.ICachedObject)(retObj.Parent.GetHmiBaseObject(retObj.Context))).Id;
                ((TagManager)hmiTag.Manager).AddToOrSetInTemporaryChildCache(((CommonBase.ICachedObject)retObj).Id, parentId);
            }
            return retObj;
        }

        /// <summary>
        /// dieses Kind in das Child-Model aufnehmen
        /// </summary>
        /// <param name="hmiChild"></param>
        protected void AddChildToModel(CommonBase.IHmiObject hmiChild)
        {
            if (hmiChild != null)
            {
                if (childModel == null)
                {
                    // The model is created on first use, so it exists only once a child has been
                    // added.
                    childModel = new CommonBase.Collections.StaticCollectionModel(hmiTag.Manager, CommonBase.Selector.Create());

                }
                ((IList)childModel).Add(hmiChild);
            }
        }

        /// <summary>
        /// merge Init data with some predefined parameters
        /// </summary>
        /// <param name="template">childobjct</param>
        /// <param name="initData">defined in DA</param>
        /// <returns></returns>
        public static IDictionary CreateMergedInitData(CommonBase.IHmiObject template, IDictionary initData)
        {
            IDictionary tempInitData = null;

            if (template is CommonBase.IPropertyAccess)
            {
                tempInitData = (((CommonBase.IPropertyAccess)template)["Properties"]) as IDictionary;
            }
            if (tempInitData != null)
            {
                // The earlier null check makes this inner check always true.
                if (initData == null)
                {
                    initData = new System.Collections.Specialized.ListDictionary();
                }

                if (initData != null)
                {
                    if (initData.Contains("ArrayCount") == false)
                    {
                        initData["ArrayCount"] = 1;
                    }
                    if (initData.Contains("Comment") == false)
                    {
                        initData["Comment"] = null;
                    }
                    if (initData.Contains("ChildCount") == false)
                    {
                        initData["ChildCount"] = 0;
                    }
                    if (initData.Contains("DataLog") == false)
                    {
                        initData["DataLog"] = CommonBase.HmiObjectHandle.Empty;
                    }
                    if (initData.Contains("Symbol") == false)
                    {
                        initData["Symbol"] = CommonBase.HmiObjectHandle.Empty;
                    }
                    if (initData.Contains("ConnectableSymbol") == false)
                    {
                        initData["ConnectableSymbol"] = CommonBase.HmiObjectHandle.Empty;
                    }

                    // The four limit message handles are always cleared, even when initData
                    // supplies them. A merged copy therefore never shares limit messages with its
                    // template.
                    initData["LimitHighLowMessageHandle"] = CommonBase.HmiObjectHandle.Empty;
                    initData["LimitHighMessageHandle"] = CommonBase.HmiObjectHandle.Empty;
                    initData["LimitLowHighMessageHandle"] = CommonBase.HmiObjectHandle.Empty;
                    initData["LimitLowMessageHandle"] = CommonBase.HmiObjectHandle.Empty;

                    // The caller's values overwrite the template's "Properties" dictionary in
                    // place. The returned dictionary is that template dictionary, not initData.
                    foreach (object key in initData.Keys)
                    {
                        tempInitData[key] = initData[key];
                    }
                }
            }
            else
            {
                // Without template properties, the caller's dictionary is used as it is. It may be
                // null, and null is then returned.
                tempInitData = initData;
            }

            //Certain properties should not be initialized with default values
            if (tempInitData != null)
            {
                // Properties listed in doNotInitProperties are removed last, so they stay out of
                // the result even when the caller supplied them.
                foreach (string entry in doNotInitProperties)
                {
                    if (tempInitData.Contains(entry))
                    {
                        tempInitData.Remove(entry);
                    }
                }
            }

            return tempInitData;
        }


        private void GetConnectionInfo(CommonBase.HmiObjectHandle connectionHandle, out string plcId, out string cpuId)
        {
            // These defaults stay in place when the handle is not a connection or the connection
            // cannot be loaded. A missing ConnParams keeps cpuId as "Default" but still takes the
            // driver id.
            plcId = DataTypeConstants.InternalAsId;
            cpuId = "Default";

            if (CommonBase.TypeResolver.IsConnection(connectionHandle.HmiType))
            {
                var connection = connectionHandle.GetHmiBaseObject(hmiTag.Context) as IHmiConnection;
                if (null != connection)
                {
                    plcId = connection.Driver;

                    if (null != connection.ConnParams)
                    {
                        cpuId = connection.ConnParams.PlcCPU;
                    }
                }
            }
        }

        /// <summary>
        /// Get the data type for the wanted PLC from the database
        /// </summary>
        /// <param name="oldDataTypeHandle"></param>
        /// <param name="asId"></param>
        /// <returns></returns>
        private CommonBase.HmiObjectHandle GetDataTypeOnDifferentPlc(CommonBase.HmiObjectHandle oldDataTypeHandle, string asId)
        {
            CommonBase.HmiObjectHandle newDataTypeHandle = CommonBase.HmiObjectHandle.Empty;

            if (null != DataTypeManager)
            {
                newDataTypeHandle = ((IHmiDataTypeManager)DataTypeManager).GetDataTypeOnDifferentPlc(oldDataTypeHandle, asId);
            }
            return newDataTypeHandle;
        }

        /// <summary>
        /// Converts the modified properties string list in a pipe symbol (wild card) separated List in a string
        /// </summary>
        private void ModifiedProperties2HashTable()
        {
            StringBuilder wildCardList = new StringBuilder();

            if (modifiedProperties != null)
            {
                foreach (string prop in modifiedProperties)
                {
                    if (wildCardList.Length > 0)
                    {
                        wildCardList.Append('|');
                    }
                    wildCardList.Append(prop);
                }
            }

            hmiTag.ModifiedProperties = wildCardList.ToString();
        }

        //Protocol maximum Array count
        private int GetTagProxyMaxLength()
        {
            //MaxZeichenLänge des QTag's
            int maxLength = (int)(GetProxyProperty("MaxLength", true));
            string plcId;
            string cpuId;
            GetConnectionInfo(hmiTag.Connection, out plcId, out cpuId);
            // For S7 Plus and S7 Classic, unless arrays are treated as strings, the proxy's
            // WString maximum also caps the length. The smaller of the two values wins, and a
            // non-int value is ignored.
            if (true == plcId.Equals("SIMATIC S7 Plus") || true == plcId.Equals("SIMATIC S7 Classic"))
            {
                // A missing DataTypeInfoService counts as "array as string", so this extra cap is
                // skipped.
                if (!(DataTypeInfoService == null ? true : DataTypeInfoService.ArrayAsString))
                {
                    object qTagMaxLengthObj = GetProxyProperty("WStringMaxLength_ForS7PlusPutGetConnection", false);
                    if (qTagMaxLengthObj is int)
                    {
                        int qTagMaxLength = (int)qTagMaxLengthObj;
                        maxLength = Math.Min(maxLength, qTagMaxLength);
                    }
                }
            }

            return maxLength;
        }

        private object GetProxyProperty(string propertyName, bool returnBase)
        {
            CommonBase.PropertyResults tempResult = CommonBase.PropertyResults.Unknown;

            var pa_proxy = hmiTag.Proxy as CommonBase.IPropertyAccess;
            if (pa_proxy != null)
            {
                object propertyValue = pa_proxy.GetProperty(propertyName, out tempResult);
                if (CommonBase.PropertyResults.OK == tempResult)
                {
                    return propertyValue;
                }
            }

            // When the proxy lacks the property or has no property access, the tag's own value is
            // used if returnBase is true. Otherwise the result is null.
            return returnBase ? ((CommonBase.IPropertyAccess)hmiTag)[propertyName] : null;
        }

        private object GetDeviceProxyProperty(string propertyName, bool returnBase)
        {
            if (null == hmiTag.Device)
            {
                return null;
            }

            CommonBase.PropertyResults tempResult = CommonBase.PropertyResults.Unknown;

            var pa_device = hmiTag.Device.Proxy as CommonBase.IPropertyAccess;
            if (pa_device != null)
            {
                object propertyValue = pa_device.GetProperty(propertyName, out tempResult);
                if (CommonBase.PropertyResults.OK == tempResult)
                {
                    return propertyValue;
                }
            }

            // This is the same fallback as GetProxyProperty, but it applies to the device. It
            // returns null when the tag has no device.
            return returnBase ? ((CommonBase.IPropertyAccess)hmiTag.Device)[propertyName] : null;
        }


        private int GetMaxValue(string propertyName, int defaultValue)
        {
            CommonBase.PropertyResults tempResult = CommonBase.PropertyResults.Unknown;

            var proxy = hmiTag.Proxy as Siemens.Welrator.Hmi.Utah.Device.IHmiDeviceProxy;
            if (proxy != null)
            {
                object propertyValue;
                propertyValue = proxy.GetMaxValue(propertyName, out tempResult);
                // The default is used unless the proxy reports OK and the value is an int.
                if ((CommonBase.PropertyResults.OK == tempResult) && propertyValue is int)
                {
                    return ((int)propertyValue);
                }

            }
            return defaultValue;
        }

        /// <summary>
        /// Behandelt ein neues Symbol nach einem AddressChanged Event
        /// </summary>
        private void HandleSymbolOnChangedAddress()
        {
            var symbol = hmiTag.Symbol.GetHmiBaseObject(hmiTag.Context) as IHmiSymbol;
            if (symbol != null)
            {
                // Symbols that are currently updating tags are not revalidated, so they are kept.
                if (symbol.TagUpdateState == false)
                {
                    if (symbol.IsSymbolValid(hmiTag.Handle, ValidationReason.AddressChanged) == false)
                    {
                        hmiTag.Symbol = CommonBase.HmiObjectHandle.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Behandelt ein neues Symbol voherigen bzw. neuen Verbindung
        /// </summary>
        private void HandleSymbolOnChangedConnection(ValidationReason reason, string newPlcId)
        {
            //on previous titan symbols are used tag types, symbol(for previous titan) must not set to empty 
            if (CommonBase.TypeResolver.IsSymbol(hmiTag.Symbol.HmiType) && (newPlcId != "SINAMICS Drive"))
            {
                //on previous titan only symbols of the new PLC may be used.
                hmiTag.Symbol = CommonBase.HmiObjectHandle.Empty;
                return;
            }
            var symbol = hmiTag.Symbol.GetHmiBaseObject(hmiTag.Context) as IHmiSymbol;
            if (symbol != null)
            {
                if (ValidationReason.SymbolOnDifferentConnection == reason)
                {
                    if (symbol.TagUpdateState == false)
                    {
                        // Check if the symbol is available in the new PLC
                        if (symbol.IsSymbolValid(hmiTag.Handle, reason) == false)
                        {
                            hmiTag.Symbol = CommonBase.HmiObjectHandle.Empty;
                            return;
                        }
                    }
                }
                // A symbol that is kept is reapplied so that data-type dependent properties follow
                // it on the new connection.
                hmiTag.BaseOnObjectChanged(CommonBase.AffectedCategories.DataType, "Symbol", symbol.Handle);
            }
        }

        /// <summary>
        /// Gets whether a given connection address is an S7 Plus address using symbolic access and has been imported from runtime/device project.
        /// </summary>
        /// <returns>True if and only if the connection address is an S7 Plus address using symbolic access and has been natively imported from a device project.</returns>
        private bool HasImportedS7PlusSymbolicAddress()
        {
            var context = this.hmiTag.Context;
            var rootTag = GetRootTag(this.hmiTag);
            // When the root tag has no address, the result is false, even if a child has an
            // address of its own.
            if ((rootTag == null) || (rootTag.Address.Equals(CommonBase.HmiObjectHandle.Empty)))
            {
                return false;
            }

            var address = rootTag.Address.GetHmiBaseObject(context) as IHmiAddress;
            return (null != address) ? address.HasS7PlusSymbolicAddress() : false;
        }

        /// <summary>
        /// Gets the rootTag of the given tag.
        /// </summary>
        /// <param name="childTag"> A child tag </param>
        /// <returns>The tag itself if it has no parent tag, otherwise the topmost parent tag.</returns>
        private static IHmiTag GetRootTag(IHmiTag childTag)
        {
            // This recurses up through tag parents until the parent is not a tag, or cannot be
            // loaded as a tag.
            if (CommonBase.TypeResolver.IsTag(((CommonBase.HmiObjectHandle)childTag.Parent).HmiType))
            {
                var parentTag = ((CommonBase.HmiObjectHandle)childTag.Parent).GetHmiBaseObject(childTag.Context) as IHmiTag;
                if (null != parentTag)
                {
                    return GetRootTag(parentTag);
                }
            }

            return childTag;
        }

        /// <summary>
        /// Gets whether a specified symbol is allowed to be reset to empty handle when the driver (the PLC actually) is changed.
        /// </summary>
        /// <param name="oldPlcId"> The old driver id </param>
        /// <param name="newPlcId"> The new driver id </param>
        /// <returns> True wenn the symbol is allowed to be reset to empty after the change of the driver. </returns>
        private bool ResetSymbolOnPlcChange(string oldPlcId, string newPlcId)
        {
            // Do not reset symbol when changing the connection between different NC's
            if ((oldPlcId == "Sinumerik_NC") || (oldPlcId == "Simatic_NC") ||
                (oldPlcId == "Sinumerik_SL_NC"))
            {
                if ((newPlcId == "Sinumerik_NC") || (newPlcId == "Simatic_NC") ||
                    (newPlcId == "Sinumerik_SL_NC"))
                {
                    return false;
                }
            }

            // Do not reset symbol when changing the connection between Sinamics Drive-Connections
            if (oldPlcId == "SINAMICS Drive" && newPlcId == "SINAMICS Drive")
            {
                return false;
            }

            return true;
        }

        protected int GetFreeAddressLength(IDataTypeInfoService dataTypeInfoService,
                                            out CommunicationInterfaces.INumericRange numRange)
        {
            // -1 means the length is unknown, because there is no service, connection, address or
            // element list. Otherwise the result is never below 0.
            int freeAddressLength = -1;
            numRange = null;

            if (dataTypeInfoService != null)
            {
                if (!hmiTag.Connection.IsEmpty)
                {
                    if (!hmiTag.Address.IsEmpty)
                    {
                        //get PLC id as string
                        string plcId;
                        string cpuId;
                        GetConnectionInfo(hmiTag.Connection, out plcId, out cpuId);
                        //get Address
                        CommunicationInterfaces.IHmiAddress address = ((CommonBase.HmiObjectHandle)hmiTag.Address).GetHmiBaseObject(hmiTag.Context) as CommunicationInterfaces.IHmiAddress;
                        //get all Address-Elements
                        IList elementList = (address != null) ? ((CommunicationInterfaces.IHmiAddressBase)address).AddressElementList : null;
                        if (null != elementList)
                        {
                            //get maximum length in the thones of the Address
                            freeAddressLength = AddressService.GetMaxAddressLength(elementList, plcId, out numRange);
                            if (freeAddressLength > -1)
                            {
                                //subtract the length of the internal header
                                freeAddressLength -= dataTypeInfoService.AdditionalLength;
                                if (0 > freeAddressLength)
                                {
                                    freeAddressLength = 0;
                                }
                            }
                        }
                    }
                }
            }

            return freeAddressLength;
        }

        private void AdjustDeviceAndDriverDependentMaxArrayCount(ref int maxArrayCount)
        {
            // The count is only adjusted for smart devices. Other devices keep the caller's count.
            if (IsSmartDevice)
            {
                //smart device
                int internalMaxArrayCount = maxArrayCount;
                string plcId, cpuId;
                GetConnectionInfo(hmiTag.Connection, out plcId, out cpuId);
                if (plcId == "Modicon MODBUS" || plcId == "Allen Bradley DF1")
                {
                    //smart controllers allow only 100 registers at once :-/
                    internalMaxArrayCount = 100;
                }

                // This can only lower the count. A caller's count of 50 on Modbus stays 50, while
                // 250 becomes 100.
                maxArrayCount = maxArrayCount > internalMaxArrayCount ? internalMaxArrayCount : maxArrayCount;

                // Here a missing DataTypeInfoService means not "array as string", unlike the check
                // in GetTagProxyMaxLength.
                if (DataTypeInfoService == null ? false : DataTypeInfoService.ArrayAsString)
                {
                    //array as string
                    int tagProxyMaxLength = GetTagProxyMaxLength();
                    maxArrayCount = Math.Min(maxArrayCount, tagProxyMaxLength);
                }
            }
        }

        /// <summary>
        /// PI_S7Classic/absolute PI_S7Plus/HMI 'logic' tags
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        private bool IsS7ClassicOrAbsoluteS7Plus(IHmiTag tag)
        {
            if (tag == null)
                return false;

            if (tag.Handle.IsEmpty)
                return false;

            string plcId;
            string cpuId;
            GetConnectionInfo(tag.Connection, out plcId, out cpuId);

            bool isS7Classic = (plcId == "SIMATIC S7 Classic");

            bool isAbsoluteS7Plus =
                plcId == "SIMATIC S7 Plus" &&
                tag.AccessMode == AddressAccessMode.Absolute;

            bool isS7ClassicOrAbsoluteS7Plus = (isS7Classic || isAbsoluteS7Plus);

            return isS7ClassicOrAbsoluteS7Plus;
        }


        /// <summary>
        /// Validates a symbol on a SINAMICS drive connection:
        /// - only drive parameters are allowed
        /// - the drive parameter must be available on the connection
        /// Readonly properties are not validated.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="valueToValidate"></param>
        /// <param name="tagInvalidReason"></param>
        /// <param name="reasonParams"></param>
        /// <returns></returns>
        private bool DoIsSymbolValid(string propertyName, object valueToValidate, out TagInvalidReason tagInvalidReason,
                                    out string[] reasonParams)
        {
            tagInvalidReason = TagInvalidReason.None;
            reasonParams = new string[] { };

            // Read-only properties, tags without a loadable connection, and values that are not
            // handles all pass as valid.
            if (DoIsReadonly(propertyName) ||
                !(hmiTag.Connection.GetHmiBaseObject(hmiTag.Context) is IHmiConnection connection) ||
                !(valueToValidate is CommonBase.HmiObjectHandle handle)) return true;

            // validate connection of sinamics drive
            if (connection.Driver == "SINAMICS Drive")
            {
                // only parameter is allowed
                if (!(handle.GetHmiBaseObject(hmiTag.Context) is IHmiSymbol driveSymbol))
                {
                    tagInvalidReason = TagInvalidReason.SinamicsOnlyParameterAllowed;
                    reasonParams = new []{ hmiTag.Name };

                    return false;
                }

                // the drive parameter must be available on the connection
                if (!(SymbolManager?.IsDriveParameterAvailable(hmiTag.Connection, driveSymbol.DriveParamIdStr) ?? false))
                {
                    tagInvalidReason = TagInvalidReason.SinamicsParameterNotAvailableInDebug;
                    reasonParams = new[] { connection.Name, connection.ConnParams?.PlcCPU, driveSymbol.DisplayValue };

                    return false;
                }
            }

            return true;
        }

        #region virtual properties, methods

        public virtual bool IsChildTag(CommonBase.HmiObjectHandle newParent)
        {
            // Any tag-typed, non-empty parent handle makes this a child tag.
            return (!newParent.IsEmpty) && CommonBase.TypeResolver.IsTag(newParent.HmiType);
        }

        /// <summary>
        /// returns all Child-guids
        /// </summary>
        public virtual Guid[] ChildGuids
        {
            get
            {
                // Both ChildCount and the model must be set. Otherwise an empty array is returned.
                if ((0 < hmiTag.ChildCount) && (ChildModel != null))
                {
                    //anzahl der children
                    int count = ((ICollection)childModel).Count;

                    //namen zuordnen
                    if (0 < count)
                    {
                        Guid[] names = new Guid[count];
                        for (int i = 0; i < count; i++)
                        {
                            CommonBase.IHmiObject hmiObject = ((IList)childModel)[i] as CommonBase.IHmiObject;
                            // Entries that are not HMI objects leave Guid.Empty in their slot, so
                            // the array length always matches the model count.
                            if (hmiObject != null)
                            {
                                names[i] = ((CommonBase.ICachedObject)hmiObject).Id;
                                // If the children are of proxy type convert them into HMI tags type
                                ConvertProxyToTag(hmiObject);
                            }
                        }
                        return names;
                    }
                }
                return new Guid[] { };
            }
        }

        /// <summary>
        /// Return the CoreType of the TagCore.
        /// </summary>
        public virtual TagCoreTypes CoreType
        {
            get
            {
                return TagCoreTypes.Default;
            }
        }

        /// <summary>
        /// gets address string
        /// </summary>
        /// <returns></returns>
        public virtual string GetAddressString()
        {
            CommunicationInterfaces.IHmiAddress hmiAddress = ((CommonBase.HmiObjectHandle)hmiTag.Address).GetHmiObject(hmiTag.Context) as CommunicationInterfaces.IHmiAddress;
            if (hmiAddress != null)
            {
                return ((IHmiAddressBase)hmiAddress).Address;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the Entries of a MultiplexTag as an easily displayable string
        /// </summary>
        /// <returns>all entries as string value in the form {<IndexValue1:contentName>, ....}</returns>
        public string MultiplexEntries
        {
            get
            {
                StringBuilder result = new StringBuilder();
                CommonBase.IHmiObjectReferences cref = hmiTag.ForwardReferences;
                if (cref != null)
                {
                    //namen zuordnen
                    CommonBase.MemberSelector ms = CommonBase.Selector.Create(null, "ListIndex ASC");
                    
                    IList multiplexList = ((CommonBase.IHmiObjectReferencesEx)cref).GetReferencingObjects(Common.Base.TypeResolver.MultiplexEntry.FullName, ms, true);


                    if (null != multiplexList && 0 < multiplexList.Count)
                    {
                        int count = multiplexList.Count;

                        CommonUtilsHelpers.IGuidList guidList = new CommonUtilsHelpers.GuidList(count);
                        int[] indexes = new int[count];

                        for (int i = 0; i < count; i++)
                        {
                            IHmiMultiplexEntry entry = multiplexList[i] as IHmiMultiplexEntry;

                            if (null != entry)
                            {
                                // guidList and indexes stay in step position by position. A
                                // non-entry adds Guid.Empty and index -1, so it is skipped when
                                // the text is written.
                                guidList.Add(entry.HmiTag.Id);
                                indexes[i] = entry.ListIndex;
                            }
                            else
                            {
                                guidList.Add(Guid.Empty);
                                indexes[i] = -1;
                            }
                        }

                        IList loadedChildren = ((CommonBase.IHmiObjectManagerDataAccess)hmiTag.Manager).GetObjects(null, guidList, 0, count, true, false);

                        if (null != loadedChildren && 0 < loadedChildren.Count)
                        {
                            result.Append('{');
                            for (int i = 0; i < count; i++)
                            {
                                // The loop stops when fewer objects load than were requested, so
                                // trailing entries are dropped.
                                if (i >= loadedChildren.Count)
                                    break;

                                CommonBase.IHmiObject contentTag = loadedChildren[i] as CommonBase.IHmiObject;
                                int index2 = indexes[i];

                                if (-1 != index2)
                                {
                                    // A separator is added only after the first item. Right after
                                    // '{' the length is 1, so the first item gets no ", ".
                                    // An entry whose content did not load is shown as "???".
                                    result.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}: {2}", result.Length == 1 ? string.Empty : ", ", index2, null == contentTag ? "???" : contentTag.Name);
                                }
                            }
                            result.Append('}');
                        }
                    }
                }
                // The result is an empty string when there are no references, no entries or
                // nothing loaded.
                return result.ToString();
            }

        }
        #endregion

        #region protected members

        #region Property TagChildType

        /// <summary>
        /// Ermittelt den Typ des Objekts in Bezug auf die Beziehungen zu einem anderen Tagobjekt
        /// </summary>
        protected virtual TagChildTypes TagChildType
        {
            get
            {
                if (IsChildTag(hmiTag.Parent))
                {
                    // A tag child without a structure entry is an array element. One with a
                    // structure entry is an array element only when its parent's ArrayCount is
                    // above 1, which makes the parent an array of structures.
                    if (hmiTag.StructureEntry.IsEmpty)
                    {
                        return TagChildTypes.Array;
                    }
                    else
                    {
                        //if parent is an array of structures then it is an array too => length should
                        //be multiplied with its array count, which could be found using ArrayAccess
                        //using parent itself does not make sense here as parent is a hmiTag, and
                        //hmiTag.ArrayCount is always 1 - see IHmiArray.ChildLength!

                        CommonBase.IHmiObject hmiParent = this.ParentHmiObject;
                        var tag = hmiParent != null ? hmiParent.BaseHmiObject as IHmiTag : null;

                        return (tag != null && tag.ArrayCount > 1) ? TagChildTypes.Array : TagChildTypes.Structure;

                    }
                }
                else
                {
                    return TagChildTypes.Normal;
                }
            }
        }

        #endregion

        /// <summary>
        /// Passt die Adressoffsets anhand des Referenz-Tags an
        /// </summary>
        /// <param name="refTag"></param>
        /// <returns>true, wenn die Offsets geändert wurden</returns>
        public virtual bool AdjustAddressOffset(IHmiTag refTag)
        {
            bool changed = false;

            // Returns false without changes when there is no reference tag or it offers no data
            // type info service.
            if (refTag != null)
            {
                var refDataTypeInfoService = ((IServiceProvider)refTag).GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
                if (refDataTypeInfoService != null)
                {
                    int byteOffset = 0;
                    int bitOffset = 0;
                    CalculateOffsets(refTag, refDataTypeInfoService, ref byteOffset, ref bitOffset);
                    changed = ChangeAddressOffsets(refTag, byteOffset, bitOffset);
                }
            }

            return changed;
        }

        /// <summary>
        /// Berechnet Byte- und Bitoffset des Tags bezogen auf den Referenz-Tag
        /// </summary>
        /// <param name="refTag"></param>
        /// <param name="dataTypeInfoService"></param>
        /// <param name="byteOffset"></param>
        /// <param name="bitOffset"></param>
        protected virtual void CalculateOffsets(IHmiTag refTag, IDataTypeInfoService dataTypeInfoService, ref int byteOffset, ref int bitOffset)
        {
            // Symbolic tags have no byte or bit position, so the offsets stay as the caller passed
            // them in. AdjustAddressOffset passes 0 and 0.
            if (hmiTag.AccessMode == AddressAccessMode.Symbolic)
            {
                return;
            }

            // A structure member takes its offsets straight from its structure entry and is never
            // scaled by an index.
            if (TagChildTypes.Structure == TagChildType)
            {
                var structEntry = StructureEntryObject as IHmiStructureEntry;
                if (structEntry != null)
                {
                    byteOffset = structEntry.StructOffset;
                    bitOffset = structEntry.StructBitOffset;
                    return;
                }
            }
            else
            {
                int byteCount = 0;
                int bitCount = 0;
                CalculateBitByteCount(refTag, dataTypeInfoService, ref byteCount, ref bitCount);
                // Only one of the two offsets is ever set: a type with a whole byte count steps by
                // bytes, and a type below one byte steps by bits. For example, a byte count of 2
                // gives byteOffset 2 and bitOffset 0, while a byte count of 0 with a bit count of
                // 1 gives bitOffset 1.
                if (byteCount == 0)
                {
                    bitOffset = bitCount;
                }
                else
                {
                    byteOffset = byteCount;
                }

                // An array element's offset is its element size times its SortIndex. For example,
                // a 4-byte element at SortIndex 3 sits at byte offset 12, and a 1-bit element at
                // SortIndex 5 sits at bit offset 5.
                if (TagChildTypes.Array == TagChildType)
                {
                    int index = hmiTag.SortIndex;
                    byteOffset = byteOffset * index;
                    bitOffset = bitOffset * index;
                }
            }
        }
        #endregion // protected members

    }
    #endregion // class TagCore
}
