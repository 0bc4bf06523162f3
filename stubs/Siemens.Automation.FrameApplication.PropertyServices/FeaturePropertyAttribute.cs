// Stand-in for the host framework: marks an interface whose properties the property services
// offer as features of an object.
namespace Siemens.Automation.FrameApplication.PropertyServices
{
    [System.AttributeUsage(System.AttributeTargets.Interface | System.AttributeTargets.Class | System.AttributeTargets.Property)]
    public sealed class FeaturePropertyAttribute : System.Attribute
    {
    }
}
