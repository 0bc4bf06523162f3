namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// Links a GUI row back to its logical IVarLine.
  /// </summary>
  public interface IVarLineView
  {
    /// <summary>
    /// Gets the Logical Line object from the Gui Object.
    /// </summary>
    IVarLine Line { get; }
  }
}
