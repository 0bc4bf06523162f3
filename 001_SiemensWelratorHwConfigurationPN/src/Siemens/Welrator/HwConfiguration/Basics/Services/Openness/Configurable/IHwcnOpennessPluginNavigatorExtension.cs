using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
    /// <summary>
    /// A navigator of the openness interface that leads from an object to browsable plug-ins of the
    /// target type.
    /// </summary>
    public interface IHwcnOpennessPluginNavigatorExtension
    {
        string Name { get; }

        string TargetType { get; }

        OpnsNavigatorType NavigatorType { get; }

        IEnumerable<IHwcnOpennessBrowsablePlugin> GetChildBrowsable(ICoreObject coreObject);
    }
}
