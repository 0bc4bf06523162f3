using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  /// <summary>
  /// As opposed to the PlcMigrationInstructionPart, this part will call a function or function block
  /// without abstracting of ENO or EN.
  /// </summary>
  /// <remarks>Used for BoxCPU Plc "program" representation.</remarks>
  public interface VELVOTROMigrationCallPart : VELVOTROMigrationPart
  {
    /// <summary>
    /// The IdentReference to the code block which shall be called.
    /// </summary>
    VELVOTROMigrationReference CodeBlock { get; }

    /// <summary>
    /// The IdentReference to the instance data for the called code block.
    /// </summary>
    VELVOTROMigrationReference InstanceData { get; }

    /// <summary>
    /// The instruction which has to be called.
    /// </summary>
    IBlockInterfaceInfo BlockIF { get; }

    /// <summary>
    /// Return the cross reference location for this code block call.
    /// </summary>
    CrossRefLocation GetExpectedXRefLocation();
  }
}
