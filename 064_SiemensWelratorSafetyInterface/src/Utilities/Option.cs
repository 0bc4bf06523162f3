using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Optional value.
    /// </summary>
    /// <typeparam name="TValue">Type of the optional value.</typeparam>
    public readonly partial struct Option<TValue> : IEquatable<Option<TValue>>
    {
        /// <summary>
        /// Create new instance that has a value.
        /// </summary>
        /// <param name="value">The given value.</param>
        /// <returns>New instance that has the value.</returns>
        internal static Option<TValue> Some(TValue value) => new Option<TValue>(value);

        /// <summary>
        /// Instance that does not have a value.
        /// </summary>
        internal static Option<TValue> None => default;

        /// <summary>
        /// Is a value present.
        /// </summary>
        /// <param name="value">The value if present.</param>
        /// <returns>true if a value is present, false otherwise.</returns>
        public bool IsSome(out TValue value)
        {
            // Presence means a non-null value, so a stored null reads as no value.
            value = Value;
            return value is not null;
        }

        /// <summary>
        /// Get string representation of this instance.
        /// </summary>
        /// <returns>String representation..</returns>
        public override string ToString()
        {
            if (!IsSome(out TValue value))
            {
                // With no value, the struct's default text is returned, which is its type name.
                return base.ToString();
            }
            return value.ToString();
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Only a boxed option of the same TValue can be equal; any other object, including
            // null, gives false.
            if (obj is Option<TValue> option)
            {
                return Equals(option);
            }

            return false;
        }

        /// <inheritdoc/>
        public bool Equals(Option<TValue> other)
        {
            bool some = IsSome(out TValue oneValue);
            bool otherSome = other.IsSome(out TValue otherValue);

            if (some && otherSome)
            {
                // Uses TValue's own equality, through IEquatable when it implements it.
                return EqualityComparer<TValue>.Default.Equals(oneValue, otherValue);
            }

            // Two empty options are equal; an empty and a filled one never are.
            return !some && !otherSome;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // All empty options hash to 0, matching Equals, which treats them as equal.
            if (Value is null)
            {
                //{}.GetHashCode() throws NPE
                return 0;
            }

            return Value.GetHashCode();
        }

        /// <inheritdoc/>
        public static bool operator ==(Option<TValue> a, Option<TValue> b) => a.Equals(b);

        /// <inheritdoc/>
        public static bool operator !=(Option<TValue> a, Option<TValue> b) => !(a == b);

        // The other part of this partial struct is not in the tree; Some creates a filled option through this.
        private Option(TValue value)
        {
            Value = value;
        }

        /// <summary>
        /// Value or NULL.
        /// </summary>
        private TValue Value { get; }
    }
}
