// Stand-in for the host framework: marks an interface whose properties the property services
namespace Siemens.Automation.FrameApplication.PropertyServices
{
    // offer as features of an object.
    [System.AttributeUsage(System.AttributeTargets.Interface | System.AttributeTargets.Class | System.AttributeTargets.Property)]
    public sealed class FeaturePropertyAttribute : System.Attribute
    {
    }
}
