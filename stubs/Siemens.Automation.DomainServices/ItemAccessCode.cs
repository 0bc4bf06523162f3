// Stand-in for the host framework: the result of an action on an online item (codes above Success are failures).
namespace Siemens.Automation.DomainServices
{
    public enum ItemAccessCode
    {
        Success = 0,
        Failed = 1
    }
}
