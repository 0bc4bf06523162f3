// Stands in for the host framework's Siemens.Automation.DomainServices result of ILoadConditionService.DoAction: the
// parts were written against two versions of it, the hardware configuration reading it as an item access code, the PLC
// languages as the status of the load condition's action; the result is read either way.
namespace Siemens.Automation.DomainServices
{
    public struct LoadActionResult
    {
        public LoadActionResult(DoActionStatus status)
        {
            Status = status;
        }

        /// <summary>The status the load condition's action ended with.</summary>
        public DoActionStatus Status { get; }

        public static implicit operator DoActionStatus(LoadActionResult result) => result.Status;

        /// <summary>A finished action is a success; a failed or unsupported one a failure.</summary>
        public static implicit operator ItemAccessCode(LoadActionResult result) =>
            result.Status == DoActionStatus.Finished ? ItemAccessCode.Success : ItemAccessCode.Failed;
    }
}
