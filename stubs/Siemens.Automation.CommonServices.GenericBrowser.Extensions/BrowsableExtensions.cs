// Stand-in for the host framework: reads the properties of a browsable the way a grid reads them, through the
// property container the browsable is or serves.
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.CommonServices.GenericBrowser.Extensions
{
    public static class BrowsableExtensions
    {
        /// <summary>The browsable's property container: the browsable itself, or the one it serves; null if neither.</summary>
        public static IPropertyContainer PropertyContainer(this IBrowsable browsable)
        {
            return browsable as IPropertyContainer
                ?? (browsable as IServiceProvider)?.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
        }

        /// <summary>A service of the browsable: the browsable itself where it is of the type asked, else the service it provides.</summary>
        public static T GetService<T>(this IBrowsable browsable) where T : class
        {
            return browsable as T ?? (browsable as IServiceProvider)?.GetService(typeof(T)) as T;
        }

        /// <summary>The adapter of the named property, null if the browsable has no such property.</summary>
        public static IPropertyAdapter PropertyAdapter(this IBrowsable browsable, string propertyName)
        {
            return browsable.PropertyContainer()?[propertyName];
        }

        /// <summary>The value of the browsable's Name property as text; null where it has none.</summary>
        public static string NameValue(this IBrowsable browsable)
        {
            return browsable.PropertyAdapter("Name")?.PropertyValue?.ToString();
        }
    }
}
