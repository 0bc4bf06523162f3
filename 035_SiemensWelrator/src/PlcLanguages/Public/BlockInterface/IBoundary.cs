using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface {
  
  /// <summary>
  /// Provides information of a dimensions boundary.
  /// The boundary may be specified either as a constant value or a named value. The IsSymbolicConstant property
  /// below tells how the boundary is declared in the source. The Value property always contains the numeric 
  /// value of the boundary regardless the boundary was declared using as a number or a constant. In cases
  /// the boundary kind is BoundaryKind.undef the value is always null, and IsSymbolicConstantBoundary is false.
  /// </summary>
  [PublicUse]
  public interface IBoundary {

    /// <summary>
    /// Returns true if the boundary is declared as a symbolic constant.
    /// </summary>
    bool IsSymbolicConstantBoundary { get; }
    /// <summary>
    /// Provides more detailed infomation about the declaration and value of the boundary.
    /// </summary>
    BoundaryKind Kind { get; }
    /// <summary>
    /// Provides the text of the symbolic constant in case the constant has been defined by a symbolic constant.
    /// </summary>
    string Display { get; }
    /// <summary>
    /// Provides the numeric value of the boundary. The value is available in all cases
    /// (literal constant or symbolic constant declaration).
    /// </summary>
    string Value { get; }

  }

}
