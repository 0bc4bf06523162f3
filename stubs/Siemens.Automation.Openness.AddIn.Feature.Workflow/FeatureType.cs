// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow enum FeatureType: the kinds of
// feature an add-in provides.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public enum FeatureType
    {
        Workflow,
    }
}
