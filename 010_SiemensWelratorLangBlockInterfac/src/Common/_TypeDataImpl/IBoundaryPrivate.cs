using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Model.TypeData;

namespace Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl
{
    /// <summary>
    /// Result of Boundary Check; None means the boundary is usable.
    /// </summary>
    internal enum BoundaryError : byte
    {
        None,
        ConstNotFound,
        InvalidConst,
        InvalidConstType,
        ValueOutsideRange,
        InvalidValue
    }

    /// <summary>
    /// A boundary is either a number or the value of a constant, and the constant flags below tell
    /// which.
    /// </summary>
    internal interface IBoundaryPrivate : IBoundary
    {
        // boundary calculated from constant
        bool UsesConstants { get; }
        bool UsesGlobalConstants { get; }

        /// <summary>
        /// Only meaningful when IsNumeric is true or the constant has been resolved.
        /// </summary>
        int IntValue { get; }

        bool IsNumeric { get; }

        /// <summary>
        /// Returns an error descriptor indicating whether the boundary is valid.
        /// </summary>
        /// <param name="minValue">Minimum valid value.</param>
        /// <param name="maxValue">Maximum valid value.</param>
        /// <returns>an enum indicating if the boundary is valid</returns>
        BoundaryError Check(int minValue, int maxValue);
    }
}
