using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  /// <summary>
  /// Common connection for part connections and wire connections (references)
  /// </summary>
  /// <remarks>From HPSW</remarks>
  public interface VELVOTROMigrationWireConnection
  {
    /// <summary>
    /// Wire this connection is attached to.
    /// </summary>
    VELVOTROMigrationWire Wire { get; }
    bool Negated { get; set; }
    /// <summary>
    /// The As properties give the concrete kind of connection; presumably only one of them matches
    /// a given connection.
    /// </summary>
    VELVOTROMigrationPartConnection AsPartConnection { get; }
    VELVOTROMigrationReference AsReference { get; }
  }
}
