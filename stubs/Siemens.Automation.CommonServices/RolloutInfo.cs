// Stands in for the host framework's Siemens.Automation.CommonServices.RolloutInfo.
namespace Siemens.Automation.CommonServices
{
    public class RolloutInfo
    {
        public string ErrorDescription { get; set; }
        public Siemens.Automation.Basics.DataBinding.ErrorState ErrorState { get; set; }
    }
}
