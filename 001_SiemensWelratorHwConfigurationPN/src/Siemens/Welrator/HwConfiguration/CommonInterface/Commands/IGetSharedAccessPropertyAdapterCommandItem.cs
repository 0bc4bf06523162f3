namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.Basics.DataBinding;

    /// <summary>Gets the shared access property adapter of one device item; it is there after execution.</summary>
    public interface IGetSharedAccessPropertyAdapterCommandItem : IBaseCommandItem
    {
        IPropertyAdapter SharedAccessPropertyAdapter { get; }
    }
}
