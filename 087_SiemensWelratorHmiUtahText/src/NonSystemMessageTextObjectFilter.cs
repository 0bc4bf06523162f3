/*
 * Keeps text objects not flagged as system message texts, in memory through IsSystemMessageText
 * and as the query condition "IsSystemMessageText = 0". It has no settings, so Clone creates a
 * plain new instance, and MemberSelector is only held for callers.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    public class NonSystemMessageTextObjectFilter : IMemberSelectorFilter, ICloneable
    {
        IHmiObjectMemberSelector memberSelector;
        #region IMemberSelectorFilter Members

        #region ICloneable Members

        public object Clone()
        {
            return new NonSystemMessageTextObjectFilter();
        }

        #endregion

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
            // Starts false, so both non-BaseText objects and system message texts end up rejected.
            bool retVal = false;
            BaseText baseText = hmiObject.BaseHmiObject as BaseText;

            if (baseText != null)
            {
                if (!baseText.IsSystemMessageText)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        public string GetFilterAsString()
        {
            return "IsSystemMessageText = 0";
        }

        #endregion
    }
}
