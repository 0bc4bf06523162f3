// Stands in for the host framework's Siemens.Automation.Features.FeatureSet: the features switched on
// in this installation (none here).
using System.Collections.Generic;

namespace Siemens.Automation.Features
{
    public class FeatureSet : IFeatureSet
    {
        readonly HashSet<string> m_Enabled = new HashSet<string>();

        public static IFeatureSet Current { get; } = new FeatureSet();

        public bool IsEnabled(string featureName) => m_Enabled.Contains(featureName);
    }
}
