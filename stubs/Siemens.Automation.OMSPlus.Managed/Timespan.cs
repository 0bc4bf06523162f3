// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Timespan, as the PLC languages name it:
// a time span value of an OMS+ object, as the controller counts it (Int64Value).
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Timespan
    {
        public Timespan()
        {
        }

        public Timespan(long int64Value)
        {
            Int64Value = int64Value;
        }

        public long Int64Value { get; }
    }
}
