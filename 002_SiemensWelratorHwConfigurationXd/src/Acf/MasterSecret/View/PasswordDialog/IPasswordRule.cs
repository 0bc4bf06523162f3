namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    /// <summary>
    /// Interface to validate the password dialog
    /// </summary>
    internal interface IPasswordRule
    {
        /// <summary>
        /// Resource id of the message shown when Validate returns false.
        /// </summary>
        string ErrorMessageId { get;  }
        /// <summary>
        /// Validates the password dialog combination
        /// </summary>
        bool Validate();
    }
}
