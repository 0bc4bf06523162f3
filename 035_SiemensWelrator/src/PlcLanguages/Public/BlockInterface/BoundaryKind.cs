using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Specifies how a boundary of a dimension is declared.
   /// </summary>
   [PublicUse]
   public enum BoundaryKind
   {
      /// <summary>
      /// The boundary is undefined.
      /// </summary>
      Undef = 0,

      /// <summary>
      /// The boundary is a numeric literal.
      /// </summary>
      Numeric = 1,

      /// <summary>
      /// The boundary is a local constant.
      /// </summary>
      LocalConstant = 2,

      /// <summary>
      /// The boundary is a global constant.
      /// </summary>
      GlobalConstant = 3,

      /// <summary>
      /// The boundary is a named value.
      /// </summary>
      NamedValue = 4,
   }
}
