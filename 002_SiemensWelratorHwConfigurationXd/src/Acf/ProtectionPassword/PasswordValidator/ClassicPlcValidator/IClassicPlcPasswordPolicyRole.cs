/*
 * Adds to IPasswordPolicyRole settable minimums for length, special and numeric characters plus a
 * case switch; MaxLength has only a getter, so callers cannot change it here.
 */
using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator
{
    interface IClassicPlcPasswordPolicyRole:IPasswordPolicyRole
    {
         ushort MinimumLength { get; set;}
         ushort MinimumSpecialCharacterLength { get; set; }
         ushort MinimumNumericCharacterLength { get; set; }
         bool IsCapitalSmallCaseEnabled { get; set; }
         ushort MaxLength { get; }
    }
}
