/*
 * Results of checking a user's password: no error, or which rule failed.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    internal enum UserConfigurationReturnCode
    {
        NoErrors,
        PasswordTooShort,
        PasswordTooLong,
        PasswordHasInvalidChars
    }
}
