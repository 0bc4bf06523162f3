using System;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Interface.Extensions
{
    /// <summary>
    /// Some extension methods for convenient ObjectFrame object usage.
    /// </summary>
    public static class ObjectFrameExtensions
    {
        /// <summary>
        /// Tries to resolve the given argument name using NameObjectCollection arguments.
        /// If the entry does not exist, default(T) is returned and the return value indicates failure.
        /// If the entr ies are found, the value is returned/assigned to the out variable, and true is returned.
        /// </summary>
        /// <typeparam name="T">Desired type.</typeparam>
        /// <param name="arguments">ObjectFrame arguments, being processed.</param>
        /// <param name="argument">Argument, that shall be ressoved.</param>
        /// <param name="value">Default or resolved value.</param>
        /// <returns>True, if argument has been found and value could be retrieved. False in all other cases.</returns>
        public static bool TryGetValue<T>(this NameObjectCollection arguments, string argument, out T value)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            value = default(T);
            // The key must match exactly with ordinal string equality, found by a linear scan over
            // AllKeys.
            if (arguments.AllKeys.Any(t => t == argument))
            {
                // A stored value of another type throws InvalidCastException instead of returning
                // false. A null value with a value-type T also throws.
                value = (T)arguments[argument];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines, whether the given argument name exists among the given arguments.
        /// </summary>
        /// <param name="arguments">ObjectFrame arguments, being processed.</param>
        /// <param name="argument">Argument, that shall be ressoved.</param>
        /// <returns>True, if argument exists.</returns>
        public static bool Contains(this NameObjectCollection arguments, string argument)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            return arguments.AllKeys.Any(t => t == argument);
        }
    }
}
