namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View
{
    /// <summary>
    /// This defines dialog mode based upon conditions
    /// </summary>
    internal enum MasterSecretDialogMode
    {
        /// <summary>
        /// Mode to Reset Pms
        /// </summary>
        ResetPassword=1,

        /// <summary>
        /// Mode for new password
        /// </summary>
        NewPassword=2,

        /// <summary>
        /// Mode for Change password
        /// </summary>
        ChangePassword=3,
        /// <summary>
        /// Mode for ProtectAllPlcConfigData 
        /// </summary>
        ProtectAllPlcConfigDataMode = 4
    }
}
