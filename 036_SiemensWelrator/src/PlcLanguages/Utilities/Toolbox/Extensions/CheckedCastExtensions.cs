using System;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
    /// <summary>
    /// A cast that names both types when it fails.
    /// </summary>
    public static class CheckedCastExtensions
    {
        /// <summary>
        /// The object as a <typeparamref name="T"/>; throws when it is null or of another type.
        /// </summary>
        public static T CheckedCast<T>(this object value) where T : class
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            return value as T ?? throw new InvalidCastException($"{value.GetType().FullName} is no {typeof(T).FullName}.");
        }
    }
}
