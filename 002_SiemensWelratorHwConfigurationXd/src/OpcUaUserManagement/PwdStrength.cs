/*
 * Password strength grades; their numeric values do not follow strength order.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    internal enum PwdStrength
    {
        VeryWeak,
        VeryStrong,
        Strong,
        MediumStrong,
        Medium,
        Weak
    }
}
