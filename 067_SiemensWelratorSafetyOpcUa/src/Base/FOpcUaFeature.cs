using System.Linq;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Encapsulate the presence checks for the Opc safety featureset
    /// </summary>
    public class FOpcUaFeature
    {
        /// <summary>
        /// Identifier of the client feature
        /// </summary>
        public const string Id = "Welrator-Safety-Over-OpcUa";

        /// <summary>
        /// Gets information on whether the OPC Optional package is available
        /// </summary>
        public static bool IsEnabled
        {
            get 
            {
                IFeatureSet current = FeatureSet.Current;
                // All features in RequiredFeatures must be enabled. Today that is only Id; an
                // empty array would count as enabled.
                return RequiredFeatures.All(f => current.IsEnabled(f));
            }
        }

        public static readonly string[] RequiredFeatures = new[] { Id };
    }
}
