// Stands in for the host framework's Siemens.Automation.UI.Controls.RolloutInfo: the result of a
// validation (its error state and description).
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

using Siemens.Automation.CommonServices;

namespace Siemens.Automation.UI.Controls
{
    public class RolloutInfo : IErrorInfo
    {
        public RolloutInfo()
        {
        }

        public RolloutInfo(string errorDescription, ErrorState errorState)
        {
            ErrorDescription = errorDescription;
            ErrorState = errorState;
        }

        public string ErrorDescription { get; set; }
        public ErrorState ErrorState { get; set; }
    }
}
