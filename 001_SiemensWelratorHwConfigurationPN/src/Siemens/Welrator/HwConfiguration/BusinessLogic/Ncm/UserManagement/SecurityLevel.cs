namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UserManagement
{
    /// <summary>The security levels whose keys the user management service encrypts with.</summary>
    public enum SecurityLevel
    {
        /// <summary>The access protection of the project.</summary>
        AccessProtection,

        /// <summary>The job that creates a backup.</summary>
        JobTriggerBackUpCreate
    }
}
