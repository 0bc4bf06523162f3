using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  /// <summary>
  /// Factory for network parts, wires, labels and references; a null uId means the builder chooses
  /// the id.
  /// </summary>
  public interface VELVOTROMigrationNetBuilder
  {
    /// <summary>
    /// Returns an instance of VELVOTROMigrationPart for the given GateType.MOVE,
    /// with the number of outputs given.
    /// </summary>
    VELVOTROMigrationPart CreatePartForMove(int? uId, GateType gateType, int numberOfOutputs);

    /// <summary>
    /// Returns an instance of VELVOTROMigrationPart for the given GateType.RETN
    /// </summary>
    VELVOTROMigrationPart CreatePartForReturn(int? uId, GateType gateType);

    /// <summary>
    /// Returns an instance of VELVOTROMigrationPart for the given GateType.NOT
    /// </summary>
    VELVOTROMigrationPart CreatePartForNot(int? uId, GateType gateType);

    /// <summary>
    /// Returns an instance of VELVOTROMigrationPart for the given gateType with the
    /// known operand type
    /// <paramref name="compareOperandType"/>.
    /// </summary>
    VELVOTROMigrationPart CreatePartForCompareContact(int? uId, GateType gateType, ISplSwType compareOperandType);

    /// <summary>
    /// Returns PLCMigrationCallPartInstance with the given GateType.BoxCall, BlockInterface, Instance, CodeBlock
    /// </summary>
    VELVOTROMigrationCallPart CreatePartForCallPart(int? uId, GateType gateType, IBlockInterfaceInfo blockInterface, VELVOTROMigrationReference instance, VELVOTROMigrationReference callee);

    /// <summary>
    /// Instruction
    /// Returns an instance of VELVOTROMigrationInstructionPart for given GateType, Ident
    /// </summary>
    VELVOTROMigrationInstructionPart CreatePartForInstructionPart(int? uId, IInstruction instruction);

    /// <summary>
    /// Creates a wire for PLC migration.
    /// </summary>
    VELVOTROMigrationWire CreateWire(int? uId);

    /// <summary>
    /// Creates a label for PLC migration.
    /// </summary>
    VELVOTROMigrationLabel CreateLabel(int? uId);

    /// <summary>
    /// Creates a reference for PLC migration
    /// </summary>
    VELVOTROMigrationReference CreateReference(int? uId);
  }
}
