// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IPublicationProvider, as the PLC languages name it.
using System.Collections.Generic;
namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IPublicationProvider
    {
        IEnumerable<string> FeatureTokens { get; }
        PublicationLevel PublicationLevel { get; }
    }
}
