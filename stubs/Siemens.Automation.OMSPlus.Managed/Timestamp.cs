// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed struct Timestamp, as the PLC languages name it:
// a time stamp value of an OMS+ object, as the controller counts it (Int64Value).
namespace Siemens.Automation.OMSPlus.Managed
{
    public struct Timestamp
    {
        public Timestamp(long int64Value)
        {
            Int64Value = int64Value;
        }

        public long Int64Value { get; }
    }
}
