/*
 * Converts enum values to names and back, with extra spellings kept per enum type in one static
 * dictionary guarded by a lock. TryParse looks up a registered spelling first (exact,
 * case-sensitive match) and then falls back to Enum.TryParse; Parse throws where both fail.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Converts enum values to their names and back; extra spellings registered with
    /// <see cref="AddParseAlternative{T}"/> are accepted when parsing.
    /// </summary>
    public static class EnumConverter
    {
        private static readonly Dictionary<Type, Dictionary<string, object>> s_ParseAlternatives = new Dictionary<Type, Dictionary<string, object>>();

        public static string ToString<T>(T value)
        {
            return value.ToString();
        }

        public static void AddParseAlternative<T>(string text, T value) where T : struct
        {
            lock (s_ParseAlternatives)
            {
                Dictionary<string, object> alternatives;
                if (!s_ParseAlternatives.TryGetValue(typeof(T), out alternatives))
                {
                    alternatives = new Dictionary<string, object>();
                    s_ParseAlternatives.Add(typeof(T), alternatives);
                }
                // The indexer lets a later registration of the same text replace the earlier
                // value.
                alternatives[text] = value;
            }
        }

        public static bool TryParse<T>(string text, out T value) where T : struct
        {
            lock (s_ParseAlternatives)
            {
                Dictionary<string, object> alternatives;
                object alternative;
                // A null text skips the lookup, since a dictionary key can't be null.
                if (text != null && s_ParseAlternatives.TryGetValue(typeof(T), out alternatives) && alternatives.TryGetValue(text, out alternative))
                {
                    value = (T)alternative;
                    return true;
                }
            }
            // Enum.TryParse also accepts numeric text, e.g. "3", even where no member has that
            // value.
            return Enum.TryParse(text, out value);
        }

        public static T Parse<T>(string text) where T : struct
        {
            T value;
            if (!TryParse(text, out value))
            {
                throw new ArgumentException(string.Format("'{0}' is no value of {1}.", text, typeof(T).Name));
            }
            return value;
        }
    }
}
