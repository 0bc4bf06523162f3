using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Specifies the error found when checking a dimension.
   /// </summary>
   [PublicUse]
   public enum DimensionError : byte
   {
      /// <summary>
      /// The dimension is valid.
      /// </summary>
      None = 0,

      /// <summary>
      /// The lower bound is outside the allowed range.
      /// </summary>
      LowerBoundOutsideRange = 1,

      /// <summary>
      /// The upper bound is outside the allowed range.
      /// </summary>
      UpperBoundOutsideRange = 2,

      /// <summary>
      /// The upper bound is lower than the lower bound.
      /// </summary>
      UpperBoundLower = 3,

      /// <summary>
      /// The dimension has too many elements.
      /// </summary>
      TooManyElements = 4,

      /// <summary>
      /// A boundary constant is invalid.
      /// </summary>
      InvalidConstant = 5,

      /// <summary>
      /// A boundary constant was not found.
      /// </summary>
      ConstNotFound = 6,

      /// <summary>
      /// A boundary constant has an invalid type.
      /// </summary>
      InvalidConstType = 7,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      LowerHigher = 8,
      TooHigh = 9,
      TooLow = 10,
   }
}
