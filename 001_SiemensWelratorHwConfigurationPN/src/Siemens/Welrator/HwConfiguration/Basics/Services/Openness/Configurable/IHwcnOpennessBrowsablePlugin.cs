using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
    /// <summary>
    /// An object of the openness interface that a plug-in supplies: the identifiers it is found by,
    /// its public type, and its attributes and navigators, declared in Initialize.
    /// </summary>
    public interface IHwcnOpennessBrowsablePlugin
    {
        IReadOnlyCollection<(string Key, object Value)> Identifiers { get; }

        string PublicApiType { get; }

        string BrowsableTypeName { get; }

        void Initialize(IHwcnOpennessConfigurableBrowsable properties);
    }
}
