using System;

namespace Siemens.Welrator.Lang.Utilities
{
    /// <summary>
    /// Argument checks of the loader's transformers and the service caches.
    /// </summary>
    public static class Guard
    {
        /// <summary>
        /// Throws an <see cref="ArgumentNullException"/> for the named argument when it is null.
        /// </summary>
        public static void ThrowIfArgumentIsNull(object argument, string argumentName)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        /// <summary>
        /// Throws an <see cref="ArgumentNullException"/> for the named argument when it is null.
        /// </summary>
        public static void ThrowIfArgumentIsNull<T>(T argument, string argumentName) where T : class
        {
            ThrowIfArgumentIsNull((object)argument, argumentName);
        }

        /// <summary>
        /// Returns the argument as <typeparamref name="T"/>; throws when it is null or of another type.
        /// </summary>
        public static T ThrowIfArgumentIsNotOfType<T>(object argument, string argumentName) where T : class
        {
            ThrowIfArgumentIsNull(argument, argumentName);
            if (!(argument is T typed))
            {
                throw new ArgumentException("The argument is not of the type " + typeof(T).FullName + ".", argumentName);
            }
            return typed;
        }

        /// <summary>
        /// Returns the value; throws an <see cref="InvalidOperationException"/> when it is null.
        /// </summary>
        public static T ThrowIfNull<T>(T value) where T : class
        {
            if (value == null)
            {
                throw new InvalidOperationException("The value of the type " + typeof(T).FullName + " is null.");
            }
            return value;
        }
    }
}
