using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  /// <summary>
  /// Represents an ident which can be taken via connection on to a wire.
  /// </summary>
  /// <remarks>From HPSW</remarks>
  public interface VELVOTROMigrationReference : VELVOTROMigrationWireConnection
  {
    /// <summary>
    /// Ident of the operand that is placed on the wire.
    /// </summary>
    IIdent Ident { get; set; }
    IOperand Operand { get; }
    int UId { get; }
    /// <summary>
    /// Decides whether this reference is taken over as code, drawn, or both.
    /// </summary>
    VELVOTROMigrationLayer Layer { get; }

    /// <summary>
    /// Return the cross reference location for this reference.
    /// </summary>
    CrossRefLocation GetExpectedXRefLocation();
  }
}
