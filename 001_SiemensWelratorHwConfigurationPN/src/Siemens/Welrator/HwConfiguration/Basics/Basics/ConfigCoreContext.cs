using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>What a context of the configuration is: the project itself or an archive of it.</summary>
    public enum LogicalNetContext
    {
        Project,
        Archive
    }

    /// <summary>A context (project store) of the configuration's core objects, and what it is.</summary>
    public sealed class ConfigCoreContext
    {
        public ConfigCoreContext(ICoreContext coreContext, LogicalNetContext operationalMode)
        {
            CoreContext = coreContext;
            OperationalMode = operationalMode;
        }

        public ICoreContext CoreContext { get; }

        public LogicalNetContext OperationalMode { get; }
    }
}
