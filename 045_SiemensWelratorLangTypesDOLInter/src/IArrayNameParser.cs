using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    /// <summary>
    /// Splits array type names into element type and dimensions.
    /// </summary>
    public interface IArrayNameParser
    {
        /// <summary>
        /// Tries to parse the input string as array type (i.e. an ISplArrayType instance). The input string
        /// must satisfy the grammar rule of an array type as defined in the DOL language specification.
        /// </summary>
        /// <param name="input">An array type as string</param>
        /// <param name="elementTypeName">The element type of the result array type</param>
        /// <param name="arrayDimensions">The dimensions of the result array type</param>
        /// <returns></returns>
        bool TryGetElementTypeNameAndDimensions(string input, out string elementTypeName, out SplArrayDimension[] arrayDimensions);

        /// <summary>
        /// Examines the element type name of the supplied array type string
        /// without validating the whole name.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="elementTypeName"></param>
        /// <returns></returns>
        bool TryGetElementTypeName(string input, out string elementTypeName);
    }
}
