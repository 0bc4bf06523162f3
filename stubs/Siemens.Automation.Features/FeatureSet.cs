// Stands in for the host framework's Siemens.Automation.Features.FeatureSet.
namespace Siemens.Automation.Features
{
    public class FeatureSet
    {
    }
}
