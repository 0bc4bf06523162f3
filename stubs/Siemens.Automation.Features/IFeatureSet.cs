// Stands in for the host framework's Siemens.Automation.Features.IFeatureSet.
namespace Siemens.Automation.Features
{
    public interface IFeatureSet
    {
        bool IsEnabled(string featureName);
    }
}
