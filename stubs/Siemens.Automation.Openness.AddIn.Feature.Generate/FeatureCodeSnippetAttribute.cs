// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Generate attribute FeatureCodeSnippet: marks
// a feature code snippet for the add-in framework to discover, naming its type.
namespace Siemens.Automation.Openness.AddIn.Feature.Generate
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class FeatureCodeSnippetAttribute : System.Attribute
    {
        public FeatureCodeSnippetAttribute(System.Type snippetType)
        {
            SnippetType = snippetType;
        }

        public System.Type SnippetType { get; }
    }
}
