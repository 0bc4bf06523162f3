/*
 * Forwards every call unchanged. For each instruction whose operator is one of the twelve
 * block-move or initialize operators listed, it adds sizeof(long), which is 8, to a running total
 * that GetPenaltyBytes returns. For example, three BLKMOVECopyBlock instructions and one
 * INITSendPointer give 32, and operands never change the total.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
  public class PenaltyBytesCollector : Forwarder
  {
    /// <summary>
    /// The total only grows and nothing resets it, so one instance sums the whole stream it saw.
    /// </summary>
    private long m_PenaltyBytes = 0;

    public long GetPenaltyBytes()
    {
      return m_PenaltyBytes;
    }

    public override void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
    {
      base.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);
      switch (plusOperator)
      {
        case PlusOperator.BLKMOVECopyBlock:
        case PlusOperator.BLKMOVECopyObject:
        case PlusOperator.BLKMOVECopyBlockLong:
        case PlusOperator.BLKMOVECopyObjectLong:
        case PlusOperator.Initialize255BytesL:
        case PlusOperator.INITSendStringPointer:
        case PlusOperator.INITReceiveStringPointer:
        case PlusOperator.INITSendWStringPointer:
        case PlusOperator.INITReceiveWStringPointer:
        case PlusOperator.INITSendPointer:
        case PlusOperator.INITReceivePointer:
        case PlusOperator.InitializeBytesL:
          m_PenaltyBytes += sizeof (long);
          break;
      }
    }

    public PenaltyBytesCollector(IMC7plusExchange2 output) : base(output)
    {
    }
  }
}
