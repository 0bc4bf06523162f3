namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using System;
    using Siemens.Automation.Basics.DataBinding;

    /// <summary>Gets one communication protocol property adapter; it is there after execution.</summary>
    public interface IRsiCommProtocolPropertyAdapterCommandItem : IBaseCommandItem, IDisposable
    {
        IPropertyAdapter PropertyAdapterResult { get; }
    }
}
