using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides generic methods to gets attributesets from coreobjects
    /// </summary>
    public static class GenericAttributeAccessor
    {
        /// <summary>
        /// Get an attributeset from a coreobject
        /// </summary>
        /// <typeparam name="T">Typ of requested attributeset</typeparam>
        /// <param name="coreObject">The coreobject</param>
        /// <returns>Returns an IAttributeSet of the type T or null if attributeset dosn't not exists on the coreobject</returns>
        public static T AttributeSet<T>(this ICoreObject coreObject)
        {
            if (coreObject == null) throw new ArgumentNullException(nameof(coreObject));
            // The double cast lets any type T compile. It throws InvalidCastException when the
            // returned set is not a T, and null comes back only for reference types.
            return (T)(object)coreObject.GetAttributeSet(typeof(T));
        }
    }
}
