using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Typed access to NameObjectCollection entries by plain name or by typed attribute.
    /// </summary>
    public static class NameObjectCollectionExtensions
    {
        #region SetValue

        /// <summary>
        /// Sets the specified value to the specified <paramref name="nameObjectCollection"/>.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="nameObjectCollection">The <see cref="NameObjectCollection"/>.</param>
        /// <param name="attribute">The attribute acting as name.</param>
        /// <param name="value">The value.</param>
        /// <returns>The same as <paramref name="nameObjectCollection"/>.</returns>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="nameObjectCollection"/> is null.</exception>
        public static NameObjectCollection SetValue<T>(this NameObjectCollection nameObjectCollection, NameObjectCollectionAttribute<T> attribute, T value)
        {
            if (nameObjectCollection == null) { throw new ArgumentNullException(nameof(nameObjectCollection)); }

            // Overwrites any existing value under the name; the collection is returned for
            // chaining.
            nameObjectCollection[attribute.Name] = value;

            return nameObjectCollection;
        }
        #endregion

        #region GetValueOrDefault

        /// <summary>
        /// Gets the value for the specified wow. If the value is not found or there is not such a row then the
        /// default value is returned.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="nameObjectCollection">The <see cref="NameObjectCollection"/>.</param>
        /// <param name="name">The name.</param>
        /// <param name="default">The default value.</param>
        /// <returns>The value for the specified value.</returns>
        public static T GetValueOrDefault<T>(this NameObjectCollection nameObjectCollection, string name, T @default = default(T))
        {
            T result;
            // A missing entry, a null collection and a value of another type all yield the
            // default.
            if (!TryGetValue(nameObjectCollection, name, out result))
            {
                return @default;
            }
            return result;
        }

        /// <summary>
        /// Gets the value for the specified wow. If the value is not found or there is not such a row then the
        /// default value is returned.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="nameObjectCollection">The <see cref="NameObjectCollection"/>.</param>
        /// <param name="attribute">The attribute acting as name.</param>
        /// <param name="default">The default value.</param>
        /// <returns>The value for the specified value.</returns>
        public static T GetValueOrDefault<T>(this NameObjectCollection nameObjectCollection, NameObjectCollectionAttribute<T> attribute, T @default = default(T))
        {
            T result;
            if (!TryGetValue(nameObjectCollection, attribute, out result))
            {
                return @default;
            }
            return result;
        }
        #endregion

        #region GetValue

        /// <summary>
        /// Gets the value for the specified wow.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="nameObjectCollection">The <see cref="NameObjectCollection"/>.</param>
        /// <param name="name">The name.</param>
        /// <returns>The value for the specified wow.</returns>
        public static T GetValue<T>(this NameObjectCollection nameObjectCollection, string name)
        {
            T result;
            // Throws for a missing entry and for a value not of type T alike; the message covers
            // both.
            if (!TryGetValue(nameObjectCollection, name, out result))
            {
                throw new ArgumentException($"There is no entry with the key {name} or it does not derive from {typeof(T).Name}.", nameof(name));
            }
            return result;
        }

        /// <summary>
        /// Gets the value for the specified wow.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="nameObjectCollection">The <see cref="NameObjectCollection"/>.</param>
        /// <param name="attribute">The att.</param>
        /// <returns>The value for the specified wow.</returns>
        public static T GetValue<T>(this NameObjectCollection nameObjectCollection, NameObjectCollectionAttribute<T> attribute)
        {
            // Checked here because a default attribute carries a null name.
            if (attribute.Name == null)
            {
                throw new ArgumentException("Name must not be null", nameof(attribute));
            }
            return GetValue<T>(nameObjectCollection, attribute.Name);
        }
        #endregion

        #region TryGetValue

        /// <summary>
        /// Try gets the value from the <paramref name="nameObjectCollection"/> for the specified <paramref name="name"/>.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="nameObjectCollection">The <see cref="NameObjectCollection"/>.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value to be returned.</param>
        /// <returns>true if the value could be successfuly read; otherwise false.</returns>
        public static bool TryGetValue<T>(this NameObjectCollection nameObjectCollection, string name, out T value)
        {
            // A null collection is treated as having no entries rather than throwing.
            if (nameObjectCollection != null)
            {
                object o = nameObjectCollection[name];
                // A stored null fails this check, so null values are reported as not found even
                // for reference types.
                if (o is T)
                {
                    return TryGetResult.Success((T)o, out value);
                }
            }
            return TryGetResult.Failure(out value);
        }

        /// <summary>
        /// Try gets the value from the <paramref name="nameObjectCollection"/> for the specified <paramref name="attribute"/>.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="nameObjectCollection">The <see cref="NameObjectCollection"/>.</param>
        /// <param name="attribute">The attribute acting as name.</param>
        /// <param name="value">The value to be returned.</param>
        /// <returns>true if the value could be successfuly read; otherwise false.</returns>
        public static bool TryGetValue<T>(this NameObjectCollection nameObjectCollection, NameObjectCollectionAttribute<T> attribute, out T value)
        {
            // A default attribute with no name reads as not found.
            if (attribute.Name != null)
            {
                return TryGetValue(nameObjectCollection, attribute.Name, out value);
            }
            return TryGetResult.Failure(out value);
        }
        #endregion
    }
}
