// Stands in for the host framework's Siemens.Automation.Basics.Extensions class BasicsExtensions, as the PLC languages name it:
// a service asked of any object that provides services; null from one that provides none; an object taken as a type.
using System;

namespace Siemens.Automation.Basics.Extensions
{
    public static class BasicsExtensions
    {
        public static T GetService<T>(this object serviceSource) where T : class
            => (serviceSource as IServiceProvider)?.GetService(typeof(T)) as T;

        /// <summary>The object as the given type; null where it is none.</summary>
        public static T As<T>(this object source) where T : class
            => source as T;

        /// <summary>The object itself where it is a T, else the service of that type it provides.</summary>
        public static T GetInterface<T>(this object serviceSource) where T : class
            => ExtendedServices.GetInterface<T>(serviceSource);

        /// <summary>Runs the action on each item, in order (called as BasicsExtensions.ForEach; not an extension, so it does not
        /// compete with EnumerableExtensions.ForEach of the same namespace).</summary>
        public static void ForEach<T>(System.Collections.Generic.IEnumerable<T> items, Action<T> action)
            => EnumerableExtensions.ForEach(items, action);
    }
}
