/*
 * Immutable holder pairing an operand number with its identifier data; only UId can be reassigned
 * after construction.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
  internal class OperandDataEOM : IOperandDataEOM
  {
    public int OperandNumber { get; }

    public int UId { get; set; }

    public IIdentDataEOM OperandData { get; }

    public OperandDataEOM(int operandNumber, int uid, IIdentDataEOM operandData)
    {
      this.OperandNumber = operandNumber;
      this.UId = uid;
      this.OperandData = operandData;
    }
  }
}
