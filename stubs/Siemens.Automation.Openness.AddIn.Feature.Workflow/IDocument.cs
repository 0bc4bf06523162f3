// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow interface IDocument: the
// document of an add-in package a feature instance is read from.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public interface IDocument
    {
    }
}
