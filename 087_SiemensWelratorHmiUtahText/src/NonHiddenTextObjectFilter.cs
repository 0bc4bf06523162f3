/*
 * Keeps text objects whose IsHiddenText flag is false, either by testing one object in memory or
 * through the query condition "IsHiddenText = 0". The filter carries no settings, so Clone returns
 * a fresh instance, and MemberSelector is only stored for callers.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    public class NonHiddenTextObjectFilter : IMemberSelectorFilter, ICloneable
    {
        IHmiObjectMemberSelector memberSelector;
        #region IMemberSelectorFilter Members

        #region ICloneable Members

        public object Clone()
        {
            return new NonHiddenTextObjectFilter();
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
            // Base objects that are not BaseText fail the cast and count as no match.
            BaseText baseText = hmiObject.BaseHmiObject as BaseText;

            if (baseText != null)
            {
                if (!baseText.IsHiddenText)
                {
                    return true;
                }
            }
            return false;
        }

        public string GetFilterAsString()
        {
            return "IsHiddenText = 0";
        }

        #endregion
    }
}
