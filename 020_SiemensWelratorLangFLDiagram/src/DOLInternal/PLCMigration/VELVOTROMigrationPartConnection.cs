using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  /// <summary>
  /// Connection pin of a part, which can also be attached to a wire.
  /// </summary>
  public interface VELVOTROMigrationPartConnection : VELVOTROMigrationWireConnection, IExternalPinInstance
  {
    /// <summary>
    /// Key that identifies this connection in the net's xml.
    /// </summary>
    string XMLKey { get; }

    /// <summary>
    /// The Section to which the PartConnection belongs, one of Input, Output, InOut or Static
    /// </summary>
    BlockInterface.DOLExternal.Section Section { get; }

    /// <summary>
    /// Part which this connection belongs to.
    /// </summary>
    VELVOTROMigrationPart Part { get; }
  }
}
