// Stands in for the host framework's Siemens.Automation.Features.FeatureSet.
using System.Linq;
namespace Siemens.Automation.Features
{
    public class FeatureSet : IFeatureSet
    {
        public static IFeatureSet Current { get; } = new FeatureSet();
        /// <summary>Features are switched on in the environment variable FEATURES (names separated by ';').</summary>
        public bool IsEnabled(string featureName) => (System.Environment.GetEnvironmentVariable("FEATURES") ?? string.Empty).Split(';').Contains(featureName);
    }
}
