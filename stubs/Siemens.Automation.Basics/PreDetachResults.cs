// Stands in for the host framework's Siemens.Automation.Basics.PreDetachResults.
namespace Siemens.Automation.Basics
{
    public enum PreDetachResults
    {
        OK, Cancel
    }
}
