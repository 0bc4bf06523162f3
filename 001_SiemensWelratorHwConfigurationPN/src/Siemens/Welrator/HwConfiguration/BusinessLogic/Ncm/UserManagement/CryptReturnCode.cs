/*
 * Crypt results, implicit values: CryptReturnOk 0, UserCanceled 1, NoError 2.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UserManagement
{
    public enum CryptReturnCode
    {
        CryptReturnOk,
        UserCanceled,
        NoError
    }
}
