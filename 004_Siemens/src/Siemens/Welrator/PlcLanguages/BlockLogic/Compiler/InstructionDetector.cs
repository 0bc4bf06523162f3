/*
 * InstructionDetector forwards every call and sets IsDetected the first time BeginInstruction sees
 * an operator that is in the given set. After that first hit it swaps its handler for a no-op, so
 * later instructions are only forwarded. SacListEntry is a separate read-only holder for a SAC
 * value and an array element count, both fixed by its constructor.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
  public class SacListEntry
  {
    public uint Sac
    {
      get { return m_Sac; }
    }

    public int ArrayElements
    {
      get { return m_ArrayElements; }
    }

    private uint m_Sac;
    private int m_ArrayElements;

    public SacListEntry(uint sac, int arrayElements)
    {
      m_Sac = sac;
      m_ArrayElements = arrayElements;
    }
  }

  public class InstructionDetector : Forwarder
  {
    private Action<PlusOperator> m_Detector;
    /// <summary>
    /// The set is stored as given, not copied, and an empty set means IsDetected never becomes
    /// true.
    /// </summary>
    private readonly HashSet<PlusOperator> m_instructionHashSet;

    public InstructionDetector(IMC7plusExchange2 output, HashSet<PlusOperator> instructionHashSet) : base(output)
    {
      m_Detector = Detect;
      m_instructionHashSet = instructionHashSet;
    }

    public override void BeginInstruction(int uid,          PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag,   bool negatedFlag)
    {
      base.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);
      
      m_Detector(plusOperator);
    }

    private void DoNothing(PlusOperator plusOperator)
    {
    }

    private void Detect(PlusOperator plusOperator)
    {
      if (!IsRelevant(plusOperator))
      {
        return;
      }

      IsDetected = true;
      // Replacing the delegate ends the search, so IsDetected changes from false to true at most
      // once.
      m_Detector = DoNothing;         
    }

    public bool IsDetected { get; private set; }

    /// <summary>
    /// This scans the set one entry at a time, and the result equals a membership test on the set.
    /// </summary>
    protected bool IsRelevant(PlusOperator plusOperator)
    {
      foreach (var instruction in m_instructionHashSet)
      {
        if (plusOperator == instruction)
        {
          return true;
        }  
      }
      return false;     
    }
  }
}
