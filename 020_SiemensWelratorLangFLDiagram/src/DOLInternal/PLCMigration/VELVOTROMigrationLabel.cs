using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  /// <summary>
  /// Represents a label, which exists unused in a PLC program.
  /// </summary>
  /// <remarks>From HPSW</remarks>
  public interface VELVOTROMigrationLabel
  {
    /// <summary>
    /// The IdentReference to the label.
    /// </summary>
    IIdent Label { get; set; }

    /// <summary>
    /// The expected UId in the PLCMigrationNet.
    /// </summary>
    int UId { get; }

    /// <summary>
    /// Return the cross reference location for this label.
    /// </summary>
    CrossRefLocation GetExpectedXRefLocation();
  }
}
