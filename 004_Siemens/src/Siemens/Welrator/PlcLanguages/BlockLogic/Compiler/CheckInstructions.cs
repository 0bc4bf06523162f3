/*
 * Passes every call through to the wrapped output and watches the immediate operands of
 * BLKMOVECopyObjectLong instructions. When such an immediate has 538 or 539 in its upper 16 bits,
 * it reports the uid of the enclosing instruction through logError and sets HasErrorDetected.
 * BeginInstruction must come before the operands, because it records the uid and the flag that
 * AddImmediate relies on.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
  public class CheckInstructions : Forwarder
  {
    private readonly Action<int> m_LogError;
    private bool m_IsMoveStruct;
    private int m_CurrentInstrUid;

    /// <summary>
    /// Once this is true it stays true for the life of the object, because nothing resets it.
    /// </summary>
    public bool HasErrorDetected { get; private set; }

    public CheckInstructions(IMC7plusExchange2 output, Action<int> logError):base(output)
    {
      if (output == null)
      {
        throw new ArgumentNullException("output");
      }

      if (logError == null)
      {
        throw new ArgumentNullException("logError");
      }

      m_LogError = logError;
      HasErrorDetected = false;
    }

    public override void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
    {
      base.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);

      m_CurrentInstrUid = uid;
      // This is recomputed for each instruction, so immediates of any other operator are never
      // checked.
      m_IsMoveStruct = plusOperator == PlusOperator.BLKMOVECopyObjectLong;
    }    
    
    public override void AddImmediate(int uid, PlusType type, ulong constant)
    {
      base.AddImmediate(uid, type, constant);
      if (m_IsMoveStruct)
      {
        // Each immediate of the instruction is checked, so one instruction can log more than once.
        CheckMoveStruct((UInt32)constant);
      }
    }

    private void CheckMoveStruct(UInt32 rid)
    {
      // For example, rid (538 << 16) | 7 gives 538 here and is reported, while rid 7 gives 0 and
      // returns without logging.
      UInt32 upperHalfWord = (rid >> 16) & 0xFFFF;
      
      if (upperHalfWord != 538 && upperHalfWord != 539)
      {
        return;
      }

      m_LogError(m_CurrentInstrUid);
      HasErrorDetected = true;
    }


  }
}
