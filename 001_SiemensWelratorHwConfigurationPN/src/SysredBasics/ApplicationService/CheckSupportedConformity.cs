using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainService;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Repository;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.ApplicationService
{
    /// <summary>
    /// Usecase : This application service allows to validate whether the selected compo-controller (or its module variant) supports
    /// the selected Input Output Controller redundancy in either normconform or notnormconform capability.
    /// </summary>
    public class CheckSupportedConformity : ICheckSupportedConformity
    {
        /// <summary>
        /// Both roles are created lazily, so the repository is first read through a role only when
        /// IsConfigurationValid needs it.
        /// </summary>
        private Lazy<INormConformityRole> m_NormConformabilityRole;
        private Lazy<ISupportedRedundancyRole> m_SupportedRedundancyRole;

        #region ctor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="repo">ICheckSupportedConformityRepository providing data.</param>
        public CheckSupportedConformity(ICheckSupportedConformityRepository repo)
        {
            if (repo == null)
            {
                throw new ArgumentNullException(nameof(repo));
            }

            // Both lambdas capture the same repository, so the redundancy role and the
            // norm-conformity role read from one data source.
            m_SupportedRedundancyRole = new Lazy<ISupportedRedundancyRole>(() => new SupportedRedundancyRole( repo ));
            m_NormConformabilityRole = new Lazy<INormConformityRole>(() => new NormConformityRole(repo));
        }
        #endregion ctor

        /// <summary>
        /// Validates the module can be plugged with respect its provided redundancy and redundancy
        /// mode(normconform/notnormconform) capability.
        /// </summary>
        /// <returns>true if valid else false.</returns>
        public bool IsConfigurationValid()
        {
            bool isValid = true;

            // SwitchedS1 support skips the conformity check, so the result is then always true.
            if (!m_SupportedRedundancyRole.Value.SwitchedS1)
            {
                // If the device is norm conform, the controller must support NormConform; if it is
                // not, the controller must support NotNormConform. Either mismatch makes the
                // configuration invalid.
                if ((m_NormConformabilityRole.Value.NormConform && !m_SupportedRedundancyRole.Value.NormConform) ||
                    (!m_NormConformabilityRole.Value.NormConform && !m_SupportedRedundancyRole.Value.NotNormConform))
                {
                    isValid = false;
                }
            }

            return isValid;
        }
    }
}
