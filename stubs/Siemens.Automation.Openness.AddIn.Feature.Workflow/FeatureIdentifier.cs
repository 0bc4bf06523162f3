// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow class FeatureIdentifier.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public class FeatureIdentifier
    {
        public FeatureIdentifier(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; }
    }
}
