// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow class Feature: a feature an
// add-in provider offers, by its kind and shown name.
using Siemens.Automation.Basics;

namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public class Feature
    {
        public Feature(FeatureType featureType, MultilingualText name)
        {
            FeatureType = featureType;
            Name = name;
        }

        public FeatureType FeatureType { get; }

        public MultilingualText Name { get; }
    }
}
