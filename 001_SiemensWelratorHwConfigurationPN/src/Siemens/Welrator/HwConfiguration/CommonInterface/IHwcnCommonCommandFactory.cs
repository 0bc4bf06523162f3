namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// Creates the common commands of the hardware configuration by the interface of the command asked for.
    /// </summary>
    public interface IHwcnCommonCommandFactory
    {
        /// <summary>A new command of the interface, or null where the factory knows none.</summary>
        T CreateCommand<T>() where T : class, IBaseCommand;
    }
}
