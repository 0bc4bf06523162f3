// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow interface IFeatureProviderData.
using System.Collections.Generic;
using Siemens.Automation.Basics;
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public interface IFeatureProviderData
    {
        MultilingualText ProviderName { get; }

        IEnumerable<Feature> SupportedFeatures { get; }
    }
}
