namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  using Siemens.Automation.DomainServices;
  using Siemens.Welrator.Lang;

  /// <summary>
  /// Cell result ids used to tell the grid which background or icon to draw.
  /// </summary>
  class TCConstants
  {
    /// <summary>
    /// Defines handles that are used to describe the type of a value of a cell that has to be displayed.
    /// </summary>
    internal static class DGResultId
    {
      /// <summary>
      /// The value is undefined.
      /// </summary>
      public const long Undefined = -1;

      /// <summary>
      /// No image has to be drawn.
      /// </summary>
      public const long None = 0;

      /// <summary>
      /// The background of the specified row will be the alternating background for even and odd rows.
      /// </summary>
      public const long StandardRow = 10;

      /// <summary>
      /// The background of the specified row is the selected row background (blue).
      /// </summary>
      public const long SelectedRowBg = 20;

      /// <summary>
      /// Retained operand icon
      /// </summary>
      public const long RetainIcon = 30;

      /// <summary>
      /// Used operand (S7 memory) icon
      /// </summary>
      public const long UsedIcon = 50;
    }

    public TCConstants()
    {
    }
  }
}
