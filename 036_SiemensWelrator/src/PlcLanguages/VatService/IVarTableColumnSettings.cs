namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// Settings for one table column: its name, width, position and visibility.
  /// </summary>
  public interface IVarTableColumnSettings
  {
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Gets or sets the width.
    /// </summary>
    int Width { get; set; }

    /// <summary>
    /// Gets or sets the index.
    /// </summary>
    int ColumnNumber { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether column is visible
    /// </summary>
    bool Visible { get; set; }
  }
}
