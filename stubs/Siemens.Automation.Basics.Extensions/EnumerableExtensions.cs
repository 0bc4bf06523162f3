// Stands in for the host framework's extensions of sequences.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.Basics.Extensions
{
    public static class EnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>The same, for a sequence of objects of no declared type (e.g. a command's objects).</summary>
        public static bool IsNullOrEmpty(this System.Collections.IEnumerable items)
        {
            return items == null || !items.Cast<object>().Any();
        }

        /// <summary>The items as an array of objects (e.g. the parameters of a message).</summary>
        public static object[] ToObjectArray<T>(this IEnumerable<T> items)
        {
            return items.Cast<object>().ToArray();
        }

        /// <summary>Runs the action on each item, in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        /// <summary>Runs each of the actions on each item, the actions in order for an item, the items in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> items, params Action<T>[] actions)
        {
            foreach (T item in items)
            {
                foreach (Action<T> action in actions)
                {
                    action(item);
                }
            }
        }

        /// <summary>The same, for a sequence of no declared type (e.g. a hashtable's entries), each item taken as T.</summary>
        public static void ForEach<T>(this System.Collections.IEnumerable items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }
    }
}
