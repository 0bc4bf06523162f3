namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.Basics.DataBinding;

    /// <summary>Gets one system-redundancy property adapter; it is there after execution.</summary>
    public interface IGetSysRedPropertyAdapterCommandItem : IBaseCommandItem
    {
        IPropertyAdapter PropertyAdapterResult { get; }
    }
}
