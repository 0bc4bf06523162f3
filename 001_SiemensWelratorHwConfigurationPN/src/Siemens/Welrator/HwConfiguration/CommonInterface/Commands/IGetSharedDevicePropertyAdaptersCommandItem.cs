namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using System.Collections.Generic;
    using Siemens.Automation.Basics.DataBinding;

    /// <summary>Gets the shared device property adapters of one local transfer area; they are there after execution.</summary>
    public interface IGetSharedDevicePropertyAdaptersCommandItem : IBaseCommandItem
    {
        IEnumerable<IPropertyAdapter> SharedDevicePropertyAdapters { get; }
    }
}
