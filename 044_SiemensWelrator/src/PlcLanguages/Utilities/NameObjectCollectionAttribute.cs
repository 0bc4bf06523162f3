/*
 * Typed key for a NameObjectCollection entry that pairs the entry's name with the value type T and
 * converts implicitly to that name.
 */
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public readonly struct NameObjectCollectionAttribute<T>
    {
        public NameObjectCollectionAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public Type Type => typeof(T);

        /// <summary>
        /// A default instance converts to null, because its Name is unset.
        /// </summary>
        public static implicit operator string(NameObjectCollectionAttribute<T> attribute)
        {
            return attribute.ToString();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
