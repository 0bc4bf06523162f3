namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    using System;

    /// <summary>
    /// Util to handle the xsd redundancies between the driver7 and module7 visitor.
    /// </summary>
    internal static class DslEnumUtil
    {
        /// <summary>
        /// Parses <paramref name="value"/> to the <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The type of the enumeration.</typeparam>
        /// <param name="value">The value to parse.</param>
        /// <exception cref="System.ArgumentException">If <typeparamref name="T"/> is not an enumeration.</exception>
        /// <returns>The parsed enumeration value.</returns>
        public static T Parse<T>(string value)
            where T : struct, IConvertible
        {
            // The struct and IConvertible constraints still admit non-enum types such as int, so
            // the enum check has to happen at run time.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }

            // Enum.Parse is case-sensitive here and throws on null, empty or unknown names; a
            // numeric string is accepted even if it names no defined member.
            return (T)Enum.Parse(typeof(T), value);
        }
    }
}
