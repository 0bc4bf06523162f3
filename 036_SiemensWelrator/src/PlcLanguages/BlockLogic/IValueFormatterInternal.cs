using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ValueFormatting;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for ValueFormatter supporting value type checking and formatting.
    /// </summary>
    public interface IValueFormatterInternal : IValueFormatter
    {
        /// <summary>
        /// Returns an enumerable listing all supported formats that fit to the given value type.
        /// </summary>
        /// <param name="type">Value type to be checked</param>
        /// <returns>Enumerable of Format</returns>
        IEnumerable<Format> GetPossibleFormatsForType(TypeClass type);

        /// <summary>
        /// Returns an enumerable listing all supported formats for the given ISplTypeInfo.
        /// </summary>
        /// <param name="type">ISplTypeInfo</param>
        /// <returns>all supported formats.</returns>
        IEnumerable<Format> GetPossibleFormats(ISplTypeInfo type);

        /// <summary>
        /// Returns the default format for a specific elementary datatype.
        /// </summary>
        /// <param name="type">ISplTypeInfo.</param>
        /// <returns>The format.</returns>
        Format GetDefaultFormat(ISplTypeInfo type);
    }
}
