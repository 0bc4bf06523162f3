namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.Basics.DataBinding;

    /// <summary>Gets the IO mode property adapter of one interface submodule; it is there after execution.</summary>
    public interface IGetIoModePropertyAdapterCommandItem : IBaseCommandItem
    {
        IPropertyAdapter IoModePropertyAdapter { get; }
    }
}
