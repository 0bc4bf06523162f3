using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.ValueFormatting
{
    /// <summary>
    /// Represent a formatter for values of different kind.
    /// An instance can be created by the ValueFormatterFactory.
    /// </summary>
    [PublicUse]
    public interface IValueFormatter
    {
        /// <summary>
        /// Format the given value with the type and format to a string.
        /// </summary>
        /// <param name="value">The reader for the value.</param>
        /// <param name="splTypeInfo">The type of the value itself.</param>
        /// <param name="format">The format option for the value.</param>
        /// <param name="formatflags">Additional format flags for presentation</param>
        /// <returns>The formatted string.</returns>
        string Format(IValueReader value, ISplTypeInfo splTypeInfo, Format format, FormatFlags formatflags = 0);

        /// <summary>
        /// Format the given value with the type and format to a string.
        /// </summary>
        /// <param name="value">The reader for the value.</param>
        /// <param name="type">The type of the value itself.</param>
        /// <param name="format">The format option for the value.</param>
        /// <param name="fomatflags">Flags that influence formatting</param>
        string Format(IValueReader value, TypeClass type, Format format, FormatFlags fomatflags = 0);

        /// <summary>
        /// Format the given value with the type and format to a string.
        /// </summary>
        /// <param name="value">The reader for the value.</param>
        /// <param name="type">The type of the value itself.</param>
        /// <param name="format">The format option for the value.</param>
        /// <param name="fomatflags">Flags that influence formatting</param>
        string Format(IValueReader value, ISplType type, Format format, FormatFlags fomatflags = 0);

        /// <summary>
        /// Returns a list for the possible formats.
        /// </summary>
        /// <param name="type">The type to query for.</param>
        /// <returns>The list of possible formats for the given type.</returns>
        IEnumerable<Format> GetPossibleFormats(TypeClass type);

        /// <summary>
        /// Returns the default format for a given type.
        /// </summary>
        /// <param name="type">The type to query for the default format.</param>
        /// <returns>The default for the given type.</returns>
        Format GetDefaultFormat(TypeClass type);
    }
}
