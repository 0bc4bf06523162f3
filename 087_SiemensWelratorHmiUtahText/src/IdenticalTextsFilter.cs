/*
 * Selects HMI text objects whose fingerprint equals that of one reference text, in two forms.
 * MatchesFilter tests a single object in memory, and GetFilterAsString renders the same test as a
 * query condition over four hash columns. Clones share the reference text fixed at construction,
 * but Clone leaves MemberSelector unset, since that property is only stored and handed back.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    public class IdenticalTextsFilter : IMemberSelectorFilter, ICloneable
    {
        #region Private Declarations

        IHmiObjectMemberSelector memberSelector;
        /// <summary>
        /// The text whose Dactylogram every candidate is compared against. It is read on each call,
        /// so a later change to its fingerprint changes what matches.
        /// </summary>
        IBaseText referredBaseText;

        #endregion

        #region Construction and Destruction

        public IdenticalTextsFilter(IBaseText referredBaseText)
        {
            this.referredBaseText = referredBaseText;
        }

        #endregion

        #region IMemberSelectorFilter Members

        #region ICloneable Members

        public object Clone()
        {
            return new IdenticalTextsFilter(this.referredBaseText);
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
            // Objects whose BaseHmiObject is not an IBaseText yield null here and end up as false.
            IBaseText baseText = hmiObject.BaseHmiObject as IBaseText;
            bool retVal = false;

            // A null fingerprint on the candidate does not match. A null fingerprint on the referred
            // text just fails to match.
            if (baseText != null && baseText.Dactylogram != null && baseText.Dactylogram.Equals(this.referredBaseText.Dactylogram))
            {
                retVal = true;
            }
            return retVal;
        }

        public string GetFilterAsString()
        {
            // Stays null when the reference has no fingerprint, and every column is then compared
            // against 0.
            uint[] hashcode = null;

            if (referredBaseText.Dactylogram != null)
            {
                hashcode = referredBaseText.Dactylogram.ToUIntArray();
            }

            // Each of the first four uint words is cast to int, so in the default unchecked
            // context 4294967295 prints as -1. Positions beyond the array's length print as 0, and
            // the IS NOT NULL clauses keep rows without hash values out.
            return string.Format("Hashcode0 IS NOT NULL AND Hashcode1 IS NOT NULL AND " +
                "Hashcode2 IS NOT NULL AND Hashcode3 IS NOT NULL AND " +
                "Hashcode0={0} AND Hashcode1={1} AND Hashcode2={2} AND Hashcode3={3}",
                hashcode != null && hashcode.Length > 0 ? (int)hashcode[0] : 0,
                hashcode != null && hashcode.Length > 1 ? (int)hashcode[1] : 0,
                hashcode != null && hashcode.Length > 2 ? (int)hashcode[2] : 0,
                hashcode != null && hashcode.Length > 3 ? (int)hashcode[3] : 0
                );
        }

        #endregion
    }
}
