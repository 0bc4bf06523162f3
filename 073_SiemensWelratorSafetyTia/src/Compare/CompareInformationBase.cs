using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FailsafeCompareService;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.Compare
{
    /// <summary>
    /// Basic implementation for the  <see cref="ICompareInformation" />
    /// CompareInformation is enclosed of 2 objects to get compared by the <see cref="IFailsafeCompareService.Compare(System.Collections.Generic.IList{ICompareInformation}, Interface.FailsafeCompareService.CompareController, bool, Automation.UserProjectManagement.BL.ICancelable)" /> 
    /// </summary>
    internal abstract class CompareInformationBase : ICompareInformation
    {
        public abstract IFObject LeftObject
        {
            get;
        }

        public abstract IFObject RightObject
        {
            get;
        }

        /// <summary>
        /// Status and SafetyDetailstext are settable so the compare service can write its result
        /// back into this instance.
        /// </summary>
        public bool Status
        {
            get; set;
        }

        public MultiLanguageString SafetyDetailstext
        {
            get; set;
        }

        /// <summary>
        /// StandardDetailstext is fixed at construction and never null, because the constructor
        /// rejects null.
        /// </summary>
        public MultiLanguageString StandardDetailstext
        {
            get;
        }

        /// <summary>
        /// Enclose required information for compare service
        /// </summary>
        /// <param name="standardDetailsText">errortext of F-service</param>
        protected CompareInformationBase(MultiLanguageString standardDetailsText)
        {
            // A null text is rejected here so every derived compare information always carries a
            // standard details text.
            if (standardDetailsText == null)
            {
                throw new ArgumentNullException(nameof(standardDetailsText));
            }

            StandardDetailstext = standardDetailsText;
        }
    }
}
