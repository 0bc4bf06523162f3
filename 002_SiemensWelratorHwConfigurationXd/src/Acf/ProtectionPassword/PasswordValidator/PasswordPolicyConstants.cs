/*
 * Holds the string keys for four password policy errors: length, numeric, special character, and
 * lower/upper case.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator
{
    internal class PasswordPolicyConstants
    {
        public const string LengthError = "ER001_Length_Error";
        public const string SpecialCharError = "ER003_SpecialChar_Error";
        public const string NumericError = "ER002_Numeric_Error";
        public const string CaseError = "ER004_LowerUpperCase_Error";
    }
}
