using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
    /// <summary>A feature the scripting interface offers on the objects its check accepts.</summary>
    public interface IHwcnOpennessFeaturePlugin
    {
        /// <summary>The name scripting clients know the feature by.</summary>
        string FeatureName { get; }

        string BrowsableTypeName { get; }

        /// <summary>Whether the feature is offered for the object.</summary>
        Predicate<ICoreObject> CheckMethod { get; }

        /// <summary>Gives the feature its attributes, actions and navigators.</summary>
        void Initialize(IHwcnOpennessConfigurableFeature feature);
    }
}
