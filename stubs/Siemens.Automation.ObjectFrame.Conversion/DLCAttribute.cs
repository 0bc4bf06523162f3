// Stand-in for the host framework: marks a class that the DLC manager loads as a DLC (e.g. a
namespace Siemens.Automation.ObjectFrame.Conversion
{
    // converter).
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class DLCAttribute : System.Attribute
    {
    }
}
