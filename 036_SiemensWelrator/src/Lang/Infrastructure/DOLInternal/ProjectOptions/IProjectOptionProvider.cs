using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.ProjectOptions;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.ProjectOptions;

namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.ProjectOptions
{
    /// <summary>
    /// The project option provider, as its users call it.
    /// </summary>
    public interface IProjectOptionProvider
    {
        IProjectOption<bool> SimulationSupported { get; }
        IProjectOption<bool> VirtualPlcSupported { get; }
    }
}
