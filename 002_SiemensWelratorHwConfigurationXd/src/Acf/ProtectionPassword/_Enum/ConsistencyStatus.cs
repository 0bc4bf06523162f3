/*
 * Statuses start at 1, so a default value of 0 matches no member.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword._Enum
{
    enum ConsistencyStatus
    {
        Succeeded = 1,
        Error = 2,
        Unknown = 3
    }
}
