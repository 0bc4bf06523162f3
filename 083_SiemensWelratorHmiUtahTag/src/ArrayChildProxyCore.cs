/*
 * Keeps one element of an array tag consistent with its parent array tag. The element's name comes
 * from the parent's name and the element's SortIndex. When the parent's DataType or Length
 * changes, the element's cached type info is reset and its Length is recomputed. A parent rename
 * is passed on to the element. Of the properties that the base leaves writable, only Comment stays
 * writable. For limit properties, selection is narrowed to tags of the element's own internal data
 * type.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.ObjectModels;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    using static ExceptionHelper;
    using static TagPersistObject.PropertyIndex;
    using static TypeResolver;
    using static XslInternalUtil;

    public class ArrayChildProxyCore : ChildProxyCore
    {
        #region Constructors

        public ArrayChildProxyCore(HmiTag hmiTag)
                                                : base(hmiTag)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The tagName argument is ignored. The name is always rebuilt from the parent's current
        /// name and this element's SortIndex, so it follows renames and reordering of the parent.
        /// </summary>
        public override string GetName(string tagName)
        {
            string name = BuildArrayChildName(this.parentHmiTag.Name, this.hmiTag.SortIndex);
            return name;
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Property names that IsChildProperty treats as belonging to the array element. The lookup
        /// is an exact, case-sensitive string match through IList.Contains.
        /// </summary>
        private static IList childProperties = new string[] 
            {   "Address",
                "Symbol",
                "ConnectableSymbol",
                "ArrayCount",
                "Comment",
                "Length", 
                "SortIndex",
                "ChildCount",
                "StartValue",
                "LimitLow",
                "LimitLowHigh",
                "LimitHighLow",
                "LimitHigh",
                "LimitLowMessage",
                "LimitLowHighMessage",
                "LimitHighLowMessage",
                "LimitHighMessage",
                "LimitLowMessageHandle",
                "LimitLowHighMessageHandle",
                "LimitHighLowMessageHandle",
                "LimitHighMessageHandle",
                "LoggingCycle",
                "AcquisitionMode",
                "ToleranceOption",
                "UpperValueOption",
                "UpperValueTag",
                "UpperValueConst",
                "LowerValueOption",
                "LowerValueTag",
                "LowerValueConst",
                "DataLog",
                "JobNumber",
                "AccessMode"};

        #endregion

        #region Protected methods

        protected override TagChildTypes TagChildType
        {
            get
            {
                return TagChildTypes.ArrayChild;
            }
        }

        protected override IList ChildProperties
        {
            get
            {
                return childProperties;
            }
        }

        protected override bool IsChildProperty(string propertyName)
        {
            return ChildProperties.Contains(propertyName);
        }

        protected override void HandleObjectChanged(object sender, ObjectChangedEventArgs args)
        {
            // The base handling runs first. Only changes raised by the parent tag, with a non-null
            // property name, are handled here.
            base.HandleObjectChanged(sender, args);

            if ((args != null) && (args.PropertyName != null))
            {
                string propName = args.PropertyName;

                if (sender == this.parentHmiTag)
                {
                    if (propName == "DataType")
                    {
                        // Both cached fields are cleared before DataTypeObject and CalculateLength
                        // are used, so neither relies on what was cached before the change.
                        this.dataTypeInfoService = null;
                        dataTypeObject = null;
                        bool enforceLength = false;

                        IDataTypeInfoService dataTypeInfoService = DataTypeObject as IDataTypeInfoService;

                        // If the old value is not a handle, enforceLength stays false and the
                        // length is recalculated without it.
                        if (args.OldValue is HmiObjectHandle)
                        {
                            HmiObjectHandle oldHandle = (HmiObjectHandle)args.OldValue;
                            // The previous type is resolved from its handle in this tag's context,
                            // so that the old and new types can be compared.
                            IDataTypeInfoService oldDataTypeInfoService = oldHandle.GetHmiBaseObject(hmiTag.Context) as IDataTypeInfoService;

                            if (oldDataTypeInfoService != null && dataTypeInfoService != null)
                            {
                                // The length is enforced only when both the old and the new types
                                // are string types, so a string-to-string change keeps the length.
                                // If the new info cannot be resolved, the length is not enforced.
                                enforceLength = ((InternalDataTypes)dataTypeInfoService.InternalDataType == InternalDataTypes.Wstring || (InternalDataTypes)dataTypeInfoService.InternalDataType == InternalDataTypes.String || (InternalDataTypes)dataTypeInfoService.InternalDataType == InternalDataTypes.Lstring) && ((InternalDataTypes)oldDataTypeInfoService.InternalDataType == InternalDataTypes.Wstring || (InternalDataTypes)oldDataTypeInfoService.InternalDataType == InternalDataTypes.String || (InternalDataTypes)oldDataTypeInfoService.InternalDataType == InternalDataTypes.Lstring);
                            }
                        }

                        int length = CalculateLength(dataTypeInfoService, enforceLength);
                        this.hmiTag.Length = length;
                    }
                    else if (propName == "Length")
                    {
                        dataTypeInfoService = null;
                        dataTypeObject = null;

                        // Each element gets an equal integer share of the parent length, with any
                        // remainder dropped. For example, parent Length 40 with ArrayCount 10
                        // gives 4, and 41 also gives 4.
                        this.hmiTag.Length = this.parentHmiTag.Length / this.parentHmiTag.ArrayCount;

                        // Called only after the new length is set, so the element's address offset
                        // is adjusted against the updated size.
                        AdjustAddressOffset(this.parentHmiTag);
                    }
                }
            }
        }

        protected override void HandleObjectRenamed(object sender, ObjectRenamedEventArgs args)
        {
            // Renames from any sender other than the parent are ignored, because the element's own
            // name is derived from the parent's name.
            if ((sender is IHmiObject) &&
                (sender == this.parentHmiTag))
            {
                // If the parent is renamed we have to change the name of the proxy as well

                this.hmiTag.BaseOnObjectRenamed(args.OldName);
            }
        }

        public override bool DoIsReadonly(string propertyName)
        {
            bool result = base.DoIsReadonly(propertyName);

            // A read-only result from the base is kept as it is. A writable result is narrowed so
            // that only Comment remains editable on an array element.
            if (!result)
            {
                if ("Comment".Equals(propertyName))
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }

            return result;
        }

        public override IHmiObjectMemberSelector DoAdditionalFilterEx(string propertyName, Type applicableType)
        {
            IHmiObjectMemberSelector additionalSelector = null;

            TagPersistObject.PropertyIndex index = TagPersistObject.PropertyNameToIndex(propertyName);
            // A negative index means the property name is unknown, and the method then returns
            // null.
            if (0 <= index)
            {
                switch (index)
                {
                    case TagPersistObject.PropertyIndex.LimitLow:
                    case TagPersistObject.PropertyIndex.LimitLowHigh:
                    case TagPersistObject.PropertyIndex.LimitHighLow:
                    case TagPersistObject.PropertyIndex.LimitHigh:
                        // For the four limit properties the base filter is never used. If the
                        // applicable type is not a tag, or type info or the manager is missing,
                        // the result is null.
                        if (IsTag(applicableType) && DataTypeInfoService != null && hmiTag.Manager != null)
                        {
                            // Restricts the candidate limit tags to the element's own internal
                            // data type.
                            additionalSelector = ((IHmiTagManager)hmiTag.Manager).BuildDataTypeSelector((InternalDataTypes)DataTypeInfoService.InternalDataType, null);
                        }
                        break;
                    default:
                        additionalSelector = base.DoAdditionalFilterEx(propertyName, applicableType);
                        break;
                }
            }

            return additionalSelector;
        }

        #endregion
    }
}
