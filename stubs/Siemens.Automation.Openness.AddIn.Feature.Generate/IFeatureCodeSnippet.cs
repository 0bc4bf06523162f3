// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Generate interface IFeatureCodeSnippet.
namespace Siemens.Automation.Openness.AddIn.Feature.Generate
{
    public interface IFeatureCodeSnippet
    {
    }
}
