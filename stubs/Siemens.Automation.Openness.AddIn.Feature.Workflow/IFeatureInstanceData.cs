// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow interface IFeatureInstanceData.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public interface IFeatureInstanceData
    {
        string AddInIdentifier { get; }

        string AddInDisplayName { get; }
    }
}
