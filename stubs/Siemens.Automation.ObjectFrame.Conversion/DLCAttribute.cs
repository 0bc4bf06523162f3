// Stand-in for the host framework: marks a class that the DLC manager loads as a DLC (e.g. a
// converter).
namespace Siemens.Automation.ObjectFrame.Conversion
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class DLCAttribute : System.Attribute
    {
    }
}
