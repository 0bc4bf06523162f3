using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainService;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Repository;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainObject
{
    /// <summary>
    /// Decentral Interface Submodule Entity.
    /// Implements INormConformityRole interface.
    /// </summary>
    internal class DecentralInterfaceSubmodule : IDecentralInterfaceSubmodule, INormConformityRole
    {
        /// <summary>
        /// Unlike the controller side, this object takes norm conformity straight from the
        /// repository's NormConform value, not from a flag set.
        /// </summary>
        private ICheckSupportedConformityRepository m_Repo;

        #region Properties

        /// <summary>
        /// Gets a value that indicates the Etherent Switch is norm conform
        /// </summary>
        public bool NormConform => m_Repo.NormConform;

        #endregion Properties

        #region ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="repository">Instance of ICheckSupportedConformityRepository.</param>
        public DecentralInterfaceSubmodule(ICheckSupportedConformityRepository repository)
        {
            // Null is rejected up front, so NormConform can read the repository without a check.
            if (repository == null)
            {
                throw new ArgumentNullException(nameof(repository));
            }
            m_Repo = repository;
        }

        #endregion ctor
    }
}
