using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainService;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Repository;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainObject
{
    /// <summary>
    /// Controller Interface Submodule Entity.
    /// Implements ISupportedRedundancyRole interface.
    /// </summary>
    internal class ControllerInterfaceSubmodule : IControllerInterfaceSubmodule, ISupportedRedundancyRole
    {
        /// <summary>
        /// Every property below reads the repository's SupportedConfigs on each call, so values
        /// follow the repository's current state and nothing is cached here.
        /// </summary>
        private ICheckSupportedConformityRepository m_Repository;

        #region Properties

        /// <summary>
        /// Gets a value that indicates the Etherent Switch is norm conform
        /// </summary>
        public bool NormConform => m_Repository.SupportedConfigs.HasFlag(SupportedRedundancy.NormConform);

        /// <summary>
        /// Gets a value that indicates the Etherent Switch is not norm conform
        /// </summary>
        public bool NotNormConform => m_Repository.SupportedConfigs.HasFlag(SupportedRedundancy.NotNormConform);

        #region ISupportedRedundancyRole implementation

        /// <summary>
        /// Gets a value that indicates the R1 is supported
        /// </summary>
        public bool R1 => m_Repository.SupportedConfigs.HasFlag(SupportedRedundancy.R1);

        /// <summary>
        /// Gets a value that indicates the R2 is supported
        /// </summary>
        public bool R2 => m_Repository.SupportedConfigs.HasFlag(SupportedRedundancy.R2);

        /// <summary>
        /// Gets a value that indicates the S1 is supported
        /// </summary>
        public bool S1 => m_Repository.SupportedConfigs.HasFlag(SupportedRedundancy.S1);

        /// <summary>
        /// Gets a value that indicates the S2 is supported
        /// </summary>
        public bool S2 => m_Repository.SupportedConfigs.HasFlag(SupportedRedundancy.S2);

        /// <summary>
        /// Gets a value that indicates the S2 at Device is supported
        /// </summary>
        public bool S2IDevice => m_Repository.SupportedConfigs.HasFlag(SupportedRedundancy.S2IDevice);

        /// <summary>
        /// Gets a value that indicates the Switched S1 is supported
        /// </summary>
        public bool SwitchedS1 => m_Repository.SupportedConfigs.HasFlag(SupportedRedundancy.SwitchedS1);

        #endregion ISupportedRedundancyRole implementation

        #endregion Properties

        #region ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="repository">Instance of ICheckSupportedConformityRepository.</param>
        public ControllerInterfaceSubmodule(ICheckSupportedConformityRepository repository)
        {
            // Rejecting null here means the flag properties never have to check the repository
            // themselves.
            if (repository == null)
            {
                throw new ArgumentNullException(nameof(repository));
            }
            // The role flags are tested with HasFlag, which is true only when every bit of the
            // named flag is set in SupportedConfigs.
            m_Repository = repository;
        }

        #endregion ctor
    }
}
