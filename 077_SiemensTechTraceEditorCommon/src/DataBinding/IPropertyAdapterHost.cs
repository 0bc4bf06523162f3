using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Editor.Common.DataBinding
{
    public interface IPropertyAdapterHost
    {
        /// <summary>
        /// Every member takes the adapter as its first argument, so one host can serve many
        /// adapters.
        /// </summary>
        bool IsReadOnly (IPropertyAdapter propertyAdapter);
        bool IsBrowsable (IPropertyAdapter propertyAdapter);
        bool IsEnabled (IPropertyAdapter propertyAdapter);
        bool SuppressAutomark (IPropertyAdapter propertyAdapter);
        object GetTypeEditor (IPropertyAdapter propertyAdapter);
        object GetAdapterService (IPropertyAdapter propertyAdapter, System.Type serviceType);
        System.Type GetPropertyType (IPropertyAdapter propertyAdapter);
        object GetPropertyValue (IPropertyAdapter propertyAdapter);
        void SetPropertyValue (IPropertyAdapter propertyAdapter, object value);
        /// <summary>
        /// The type context allows the name to depend on the context in which it is shown.
        /// </summary>
        Siemens.Automation.Basics.MultiLanguageString GetPropertyName (IPropertyAdapter propertyAdapter, System.ComponentModel.ITypeDescriptorContext typeContext);

        /// <summary>
        /// Event fired when property 'Host.Properties' or 'Host.HostedAdapters' is modified with
        /// using of '<see cref="IPropertyAdapterHostExtensible"/>'.
        /// </summary>
        event System.EventHandler<HostedPropertyAdapterUpdateEventArgs> HostedPropertyChanged;
    }

    public interface IPropertyAdapterHostExtensible
    {
        /// <summary>
        /// Ensures that the given properties are encapsulated in the host's 'Properties' and 'HostedAdapters' property.
        /// If not, they will be added implicitly.
        /// </summary>
        /// <returns>True - if any changing was produced, otherwise - false.</returns>
        bool EnsureProperty(HostedPropertyDescriptor propertyDescriptor);

        /// <summary>
        /// Ensures that the given properties are encapsulated in the host's 'Properties' and 'HostedAdapters' property.
        /// If not, they will be added implicitly.
        /// </summary>
        /// <returns>True - if any changing was produced, otherwise - false.</returns>
        bool EnsureProperties(IEnumerable<HostedPropertyDescriptor> propertyDescriptors);
    }

}
