/*
 * Selects tags whose UpdateHierarchy value equals the flag given at construction. Objects that are
 * not IHmiTagInternal never match. Clone copies only the flag and leaves the member selector
 * unset.
 */
using System;
using System.Globalization;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    internal class UpdateHierarchyFilter : IMemberSelectorFilter
    {
        private IHmiObjectMemberSelector memberSelector = null;
        protected bool flag;

        public UpdateHierarchyFilter(bool flag)
        {
            this.flag = flag;
        }

        #region ICloneable Members

        public object Clone()
        {
            return new UpdateHierarchyFilter(this.flag);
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

            IHmiTagInternal tag = hmiObject.BaseHmiObject as IHmiTagInternal;

            if (tag != null)
            {
                // Compares the flag in both directions. A filter built with false matches exactly
                // the tags whose UpdateHierarchy is false.
                result = (tag.UpdateHierarchy == flag);
            }

            return result;
        }

        public string GetFilterAsString()
        {
            // The flag is written as 1 or 0 with invariant culture, giving "UpdateHierarchy='1'"
            // for true.
            string result = string.Format(CultureInfo.InvariantCulture, "UpdateHierarchy='{0}'", flag ? 1 : 0);
            return result;
        }

        #endregion
    }
}
