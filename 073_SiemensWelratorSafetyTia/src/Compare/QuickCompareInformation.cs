using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FailsafeCompareService;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.Compare
{
    /// <summary>
    /// Based on compare query which leads to function <see cref="IFailsafeCompareService.Compare(System.Collections.Generic.IList{ICompareInformation}, Interface.FailsafeCompareService.CompareController, bool, Automation.UserProjectManagement.BL.ICancelable)" />
    /// </summary>
    internal class QuickCompareInformation : CompareInformationBase
    {
        private readonly IFCpu m_Fcpu;
        private readonly IUnspecificOnlineCpu m_OnlineCpu;

        public override IFObject LeftObject
        {
            get
            {
                // Unlike the block and folder variants, both sides here are passed in ready-made
                // and returned directly, with no factory involved.
                return m_Fcpu;
            }
        }

        public override IFObject RightObject
        {
            get
            {
                return m_OnlineCpu;
            }
        }

        /// <summary>
        /// Enclosed information for quick compare, comparison offline / online level protection.
        /// </summary>
        /// <param name="fcpu">left object to compare (failsafe cpu)</param>
        /// <param name="onlineCpu">right object to compare (online cpu)</param>
        /// <param name="standardDetailstext">errortext for the compareservice</param>
        public QuickCompareInformation(IFCpu fcpu, IUnspecificOnlineCpu onlineCpu, MultiLanguageString standardDetailstext)
            : base(standardDetailstext)
        {
            // Both CPUs are required; the getters return the stored references unchecked, so null
            // must be excluded here.
            if (fcpu == null)
            {
                throw new ArgumentNullException(nameof(fcpu));
            }

            if (onlineCpu == null)
            {
                throw new ArgumentNullException(nameof(onlineCpu));
            }

            m_Fcpu = fcpu;
            m_OnlineCpu = onlineCpu;
        }
    }
}
