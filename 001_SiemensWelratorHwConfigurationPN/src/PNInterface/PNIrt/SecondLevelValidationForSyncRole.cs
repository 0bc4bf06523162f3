namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt
{
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;

    /// <summary>
    /// The check of a sync role chosen for an interface of a sync domain, before it is written: the role can only
    /// be set while the sync domain (and the IO controller, where one is given) still stand in the project.
    /// </summary>
    internal class SecondLevelValidationForSyncRole
    {
        private readonly IAcfSyncDomain m_AcfSyncDomain;

        public SecondLevelValidationForSyncRole(IAcfSyncDomain acfSyncDomain)
        {
            m_AcfSyncDomain = acfSyncDomain;
        }

        /// <summary>True where the role may be set; else false, with the error in the error info.</summary>
        public bool SecondLevelValidationSyncRole(IErrorInfo errorInfo, IConfigBase ioController)
        {
            if (IsDeleted((m_AcfSyncDomain as AcfDomain)?.ConfigObject) || (ioController != null && IsDeleted(ioController)))
            {
                if (errorInfo != null)
                {
                    errorInfo.ErrorState = ErrorState.Error;
                }
                return false;
            }
            return true;
        }

        private static bool IsDeleted(IConfigBase configObject)
        {
            return configObject == null || configObject.CoreObject.IsDeleted || configObject.CoreObject.IsDeleting;
        }
    }
}
