using System;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The property adapters an edit of configuration objects gathers, by property name; released after use.</summary>
    public interface IConfigPropertyContainer : IPropertyContainer, IDisposable
    {
        void AddPropertyAdapter(string propertyName, IPropertyAdapter value);

        bool TryAddPropertyAdapter(string propertyName, IPropertyAdapter value);
    }
}
