/*
 * Long-term trace side of a device strategy: Initialize takes callbacks that create a job logic
 * from a string and delete one, and three factories create the LTT logics.
 */
namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The long-term trace part of a device strategy.</summary>
    public interface ITraceDeviceStrategyLtt
    {
        bool Initialize(Siemens.Automation.ObjectFrame.ICoreObject deviceCoreObject, System.Func<string, ILttDeviceJobLogic> jobCreator, System.Action<ILttDeviceJobLogic> jobDeleter);
        ILttDeviceConfigurationLogic CreateLttConfigurationLogic();
        ILttDeviceJobLogic CreateLttJobLogic();
        ILttDeviceRecordLogic CreateLttRecordLogic();
    }
}
