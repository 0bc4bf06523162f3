// Stands in for the host framework's Siemens.Automation.Basics class CreateInstanceException, as the S7-1500 trace names it:
// a DLC or service (named by its id) that could not be created.
namespace Siemens.Automation.Basics
{
    public class CreateInstanceException : System.Exception
    {
        public CreateInstanceException(string serviceId)
            : base("Could not create an instance of '" + serviceId + "'.")
        {
            ServiceId = serviceId;
        }

        public string ServiceId { get; }
    }
}
