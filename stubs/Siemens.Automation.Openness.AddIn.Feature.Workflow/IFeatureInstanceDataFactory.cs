// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow interface IFeatureInstanceDataFactory.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public interface IFeatureInstanceDataFactory
    {
        IFeatureInstanceData CreateInstance(IDocument document, byte[] packageHash);
    }
}
