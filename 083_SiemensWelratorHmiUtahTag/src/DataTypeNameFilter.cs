/*
 * Selects HMI objects by data type identity for a member selector. DataTypeNameFilter requires
 * both the AsId and the AsTypeId reported by an object's IDataTypeInfoService to match, while
 * AsIdFilter checks only AsId. Each filter also renders its condition as a selector string through
 * GetFilterAsString. Cloning copies the ids but not the assigned MemberSelector.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Filter by as id and as type name
    /// </summary>
    internal class DataTypeNameFilter : IMemberSelectorFilter, ICloneable {
        private IHmiObjectMemberSelector memberSelector = null;
        protected string asId;
        protected string asTypeId;
        internal DataTypeNameFilter(string asId, string asTypeId) { 
            this.asId = asId;
            this.asTypeId = asTypeId;
        }
        public object Clone() {
            // The clone starts with a null MemberSelector; only the two ids carry over.
            return new DataTypeNameFilter(asId, asTypeId);
        }
        public IHmiObjectMemberSelector MemberSelector
        {
            get
            {
                return memberSelector;
            }
            set
            {
                memberSelector = value;
            }
        }
        public bool MatchesFilter(IHmiObject hmiObject)
        {
            bool bMatch = false;

            // Objects whose base object does not implement IDataTypeInfoService never match.
            IDataTypeInfoService dataTypeInfoService = hmiObject.BaseHmiObject as IDataTypeInfoService;
            if (dataTypeInfoService != null)
            {
                // AsId is compared exactly and case-sensitively, but AsTypeId ignores case, so an
                // object with AsTypeId "int" matches a filter built with "INT".
                bMatch = (((dataTypeInfoService.AsId == asId) && (string.Compare(dataTypeInfoService.AsTypeId, asTypeId, true) == 0)));
            }

            return bMatch;
        }
        public string GetFilterAsString()
        {
            // For ids "5" and "Int" this yields AsId='5' AND AsTypeId='Int', with the values
            // inserted as they are.
            return string.Format("AsId='{0}' AND AsTypeId='{1}'", asId, asTypeId);
        }
    }

    /// <summary>
    /// Filter by as id 
    /// </summary>
    internal class AsIdFilter : IMemberSelectorFilter, ICloneable
    {
        private IHmiObjectMemberSelector memberSelector = null;
        protected string asId;
        internal AsIdFilter(string asId)
        {
            this.asId = asId;
        }
        public object Clone()
        {
            return new AsIdFilter(asId);
        }
        public IHmiObjectMemberSelector MemberSelector
        {
            get
            {
                return memberSelector;
            }
            set
            {
                memberSelector = value;
            }
        }
        public bool MatchesFilter(IHmiObject hmiObject)
        {
            bool bMatch = false;

            IDataTypeInfoService dataTypeInfoService = hmiObject.BaseHmiObject as IDataTypeInfoService;
            if (dataTypeInfoService != null)
            {
                // This uses the same exact, case-sensitive comparison as DataTypeNameFilter, but
                // with no type check.
                bMatch = (dataTypeInfoService.AsId == asId);
            }

            return bMatch;
        }
        public string GetFilterAsString()
        {
            return string.Format("AsId='{0}'", asId);
        }
    }
}
