/*
 * Matches objects whose underlying data type info has an internal data type in a given set. It can
 * also require that info's AsId to equal a given id. GetFilterAsString renders the same conditions
 * as query text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    internal class InternalDataTypesFilter : IMemberSelectorFilter
    {
        private IHmiObjectMemberSelector memberSelector = null;

        private string plcId;
        private HashSet<InternalDataTypes> dataTypes;


        internal InternalDataTypesFilter(string plcId, HashSet<InternalDataTypes> dataTypes)
        {
            // A null, empty or whitespace id is stored as null, which turns off the AsId condition
            // in both matching and string output.
            this.plcId = string.IsNullOrWhiteSpace(plcId) ? null : plcId;
            this.dataTypes = dataTypes;
        }

        #region ICloneable Members

        public object Clone()
        {
            // The clone receives the same HashSet reference, so changes to that set affect both
            // filters.
            return new InternalDataTypesFilter(this.plcId, this.dataTypes);
        }
        #endregion

        #region IMemberSelectorFilter Members

        public IHmiObjectMemberSelector MemberSelector
        {
            get
            {
                return this.memberSelector;
            }
            set
            {
                this.memberSelector = value;
            }
        }

        #endregion

        #region IHmiObjectMemberFilter Members

        public bool MatchesFilter(IHmiObject hmiObject)
        {
            bool result = false;

            // A null set never matches. An empty set also never matches, because Contains is
            // always false.
            if (dataTypes != null)
            {
                IDataTypeInfoService dataType = hmiObject.BaseHmiObject as IDataTypeInfoService;

                if (dataType != null)
                {
                    InternalDataTypes me = (InternalDataTypes)dataType.InternalDataType;
                    result = dataTypes.Contains(me);

                    if (result && plcId != null)
                    {
                        // The AsId check runs only after the type check succeeds. It is an
                        // ordinal, case-sensitive string comparison.
                        result = dataType.AsId == plcId;
                    }
                }
            }

            return result;
        }

        public string GetFilterAsString()
        {
            StringBuilder result = new StringBuilder();

            if (dataTypes != null && dataTypes.Count > 0)
            {
                foreach (InternalDataTypes internalDataType in dataTypes)
                {
                    if (result.Length != 0)
                    {
                        result.Append(" OR ");
                    }

                    result.Append("InternalDataType='");
                    // Types are written as their integer enum values. For two types a, b and id p
                    // the result is "(InternalDataType='a' OR InternalDataType='b') AND AsId='p'".
                    result.Append((int)internalDataType);
                    result.Append("'");
                }

                // Parentheses are added only for two or more types, so the OR group binds tighter
                // than the AND that follows.
                if (dataTypes.Count > 1)
                {
                    result.Insert(0, "(");
                    result.Append(")");
                }
            }

            if (plcId != null)
            {
                string s = string.Format(CultureInfo.InvariantCulture, "AsId='{0}'", plcId);

                // With no types, the output is only "AsId='p'", although MatchesFilter would still
                // reject every object.
                if (result.Length != 0)
                {
                    result.Append(" AND ");
                }

                result.Append(s);
            }

            return result.ToString();
        }
        #endregion
    }
}
