namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  /// <summary>
  /// The PLC migration layer manages if regions of a net
  /// - are taken over as code (IsLayerCode and
  /// - or they are to be drawn as four-liner (IsLayerDrawing).
  /// </summary>
  public interface VELVOTROMigrationLayer
  {
    /// <summary>
    /// True if the code shall be taken over.
    /// </summary>
    bool IsLayerCode { get; set; }

    /// <summary>
    /// True if elements shall be drawn, e.g. for boxes.
    /// </summary>
    bool IsLayerDrawing { get; set; }
  }
}
