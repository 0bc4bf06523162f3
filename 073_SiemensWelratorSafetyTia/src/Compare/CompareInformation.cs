/*
 * Holds one pair of objects being compared, left and right, plus a fixed standard details text. It
 * also carries a settable status flag and a settable safety details text. The pair and the
 * standard text cannot change after construction.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FailsafeCompareService;
using System;

namespace Siemens.Welrator.Safety.Tia.Compare
{
    public class CompareInformation<TCompare> : ICompareInformation<TCompare>
    {
        public bool Status { get; set; }

        public MultiLanguageString SafetyDetailstext { get; set; }
        public MultiLanguageString StandardDetailstext { get; }

        public TCompare LeftObject { get; }
        public TCompare RightObject { get; }
        /// <summary>
        /// All three arguments are rejected when null. For a value-type TCompare the first two
        /// checks can never fire.
        /// </summary>
        public CompareInformation(TCompare leftObject, TCompare rightObject, MultiLanguageString standardDetailsText)
        {
            if (leftObject == null)
            {
                throw new ArgumentNullException(nameof(leftObject));
            }

            if (rightObject == null)
            {
                throw new ArgumentNullException(nameof(rightObject));
            }

            if (standardDetailsText == null)
            {
                throw new ArgumentNullException(nameof(standardDetailsText));
            }

            this.StandardDetailstext = standardDetailsText;
            this.LeftObject = leftObject;
            this.RightObject = rightObject;

        }

    }
}
