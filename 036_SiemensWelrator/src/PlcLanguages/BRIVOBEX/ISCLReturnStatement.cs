namespace Siemens.Welrator.PlcLanguages.BRIVOBEX{
  /// <summary>
  /// Interface to indicate if an element of type <see cref="Siemens.Simatic.PlcLanguages.BlockLogic.ISCLStatement"/> is not only a statement but also an 
  /// element from type <see cref="Siemens.Simatic.PlcLanguages.BlockLogic.ISCLReturnStatement"/>.
  /// </summary>
  public interface ISCLReturnStatement
  {
    /// <summary>
    /// Gets the type of the return statement.
    /// </summary>
    /// <value>
    /// The type of the return statement.
    /// </value>
    BRIVOBEXReturnStatementType Type {get;}
  }
}
