/*
 * LongJumpCollector forwards every call unchanged to the wrapped output and, alongside, measures
 * the distance between jumps and their labels in SAC values read from the provider when each
 * operand arrives. Labels seen earlier are kept in m_Labels, so a backward jump is judged at once.
 * A forward jump leaves a pending action in m_LabelActions that runs when its label appears. A
 * jump whose distance reaches the longJmp threshold, and any JMPLong instruction, reports the SAC
 * of the jump through LongJumpFilter, which passes each SAC on only once.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.LongJumpCollector
{
  // we have to filter doublouse error output, because they would cause compile error messages.
  internal class LongJumpCollector : IMC7plusExchange2
  {
    private readonly IMC7plusExchange2 m_Output;
    /// <summary>
    /// This is the threshold in SAC units, and a distance equal to it already counts as long.
    /// </summary>
    private readonly uint m_LongJmp;
    private readonly IMC7plusSACProvider m_SacProvider;
    private readonly OnLongJumpAction m_OnLongJumpAction;
    /// <summary>
    /// Maps a label number to the SAC that was current when its LABEL immediate arrived.
    /// </summary>
    private readonly IDictionary<uint, uint > m_Labels = new Dictionary<uint, uint>();
    /// <summary>
    /// Maps a label number to the chained checks of forward jumps that still wait for that label.
    /// </summary>
    private readonly IDictionary<uint, OnLabelAction> m_LabelActions = new Dictionary<uint, OnLabelAction>();

    public LongJumpCollector(IMC7plusExchange2 output, uint longJmp, IMC7plusSACProvider sacProvider, OnLongJumpAction onLongJumpAction) 
    {
      if (output == null)
      {
        throw new ArgumentNullException("output");
      }

      if (sacProvider == null)
      {
        throw new ArgumentNullException("sacProvider");
      }

      if (onLongJumpAction == null)
      {
        throw new ArgumentNullException("onLongJumpAction");
      }

      m_Output = output;
      m_LongJmp = longJmp;
      m_SacProvider = sacProvider;
      // Wrapping the callback in a new filter makes duplicate suppression apply per collector
      // instance.
      m_OnLongJumpAction = LongJumpFilter.CreateFilter(onLongJumpAction); ;
    }

    #region VKPJmpCheck

    public void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag,
                                 bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
    {
      m_Output.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag,
                                negatedFlag);

      // JMPLong is reported at once with the SAC current at its start, and its operands are not
      // examined.
      if ((int)PlusOperator.JMPLong == (int)plusOperator)
      {
        OnLongJump(GetCurrentSac());
      }

      // The action is chosen per instruction, so the previous instruction's operand handling never
      // carries over. Until the first BeginInstruction this field is null, so an AddImmediate
      // before it would throw.
      m_OperandAction = GetOperandAction(plusOperator);
      // The counter covers every operand call, AddType included, and the label positions in
      // GetOperandAction refer to this running index.
      m_OperandNr = 0;
    }

    public void AddType(PlusType type)
    {
      m_Output.AddType(type);
      ++m_OperandNr;
    }

    public void AddImmediate(int uid, PlusType type, ulong constant)
    {
      m_Output.AddImmediate(uid, type, constant);
      // The action gets the index before it is advanced, so the first operand of an instruction is
      // index 0.
      m_OperandAction(constant, m_OperandNr);
      ++m_OperandNr;
    }

    public void AddDirectArea(int uid, Area area, uint offset)
    {
      m_Output.AddDirectArea(uid, area, offset);
      ++m_OperandNr;
    }

    public void AddDirectDB(int uid, Area area, int dbNr, uint offset)
    {
      m_Output.AddDirectDB(uid, area, dbNr, offset);
      ++m_OperandNr;
    }

    public void AddDirectNative(int uid, Scope scope, Location location, uint nr)
    {
      m_Output.AddDirectNative(uid, scope, location, nr);
      ++m_OperandNr;
    }

    public void AddImmediateLong(int uid, PlusType type, byte[] bytes)
    {
      m_Output.AddImmediateLong(uid, type, bytes);
      ++m_OperandNr;
    }

    public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr)
    {
      m_Output.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
      ++m_OperandNr;
    }

    public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, uint offset)
    {
      m_Output.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);
      ++m_OperandNr;
    }

        #endregion

        #region Checks

        private delegate void OperandAction(ulong constant, uint opndNr);
        
        /// <summary>
        /// Maps each jump-like operator to the operand index that holds its label number. For
        /// example, for JMPC the calls AddType then AddImmediate give the immediate index 1, which
        /// matches, so it is handled as a jump target. Operators not listed get a no-op, so their
        /// immediates are ignored.
        /// </summary>
        private OperandAction GetOperandAction(PlusOperator plusOperator)
        {
          switch (plusOperator)
          {
            case PlusOperator.LABEL:
              return CaptureLabelAction;
            case PlusOperator.JMP:
            case PlusOperator.JMPExternalConstantPointerArea:
              return GetCaptureJmpAction(0);
            case PlusOperator.JMPC:
            case PlusOperator.JCN:
            case PlusOperator.JCNExtended:
              return GetCaptureJmpAction(1);
            case PlusOperator.JU:
              return GetCaptureJmpAction(3);
            case PlusOperator.JL:
              return GetCaptureJmpAction(4);
            case PlusOperator.JumpDL:
              return GetCaptureJmpAction(2);
            case PlusOperator.LobalDisplayConstantPointer:
              return GetCaptureJmpAction(3);
            case PlusOperator.JMPUnconditional:
              // JMPUnconditional uses CaptureJlAction, which accepts several label operands
              // instead of one fixed position.
              return CaptureJlAction;
          }
          return DoNothingOperandAction;
        }

        private delegate void OnLabelAction(uint labelSac);

        /// <summary>
        /// Every immediate at index 3 or later counts as a separate jump target, so immediates at
        /// 3, 4 and 5 are three jumps from the same SAC. Immediates at indices 0 to 2 are ignored.
        /// </summary>
        private void CaptureJlAction(ulong constant, uint opndNr)
        {
          const uint operandIndex = 3;
          if(opndNr < operandIndex)
          {
            return;
          }

          // The range check runs before the narrowing cast, so a label number above uint.MaxValue
          // throws instead of becoming a different label.
          if (IsLabelNrToBig(constant))
          {
            throw new ArgumentOutOfRangeException( "constant", "Label number exceeds the range of uint");
          }

          HandleJmp((uint) constant);
        }

        /// <summary>
        /// Builds an action that handles only the immediate at exactly labelOperandPos, and
        /// immediates at other indices of the same instruction pass untouched.
        /// </summary>
        private OperandAction GetCaptureJmpAction(int labelOperandPos)
        {
          return (constant, opndNr) =>
                   {
                     if (opndNr != labelOperandPos)
                     {
                       return;
                     }

                     if (IsLabelNrToBig(constant))
                     {
                       throw new ArgumentOutOfRangeException("constant", "Label number exceeds the range of uint");
                     }

                     HandleJmp((uint) constant);
                   };
        }

        /// <summary>
        /// The jump SAC is read when the label operand arrives. If the label is already known, the
        /// jump is backward and is judged immediately; otherwise the check waits for HandleLabel. A
        /// forward jump whose label never arrives is never reported.
        /// </summary>
        private void HandleJmp(uint labelNr)
        {
          var jmpSac = GetCurrentSac();
          uint knownLabelSac;
          if (m_Labels.TryGetValue(labelNr, out knownLabelSac))
          {
            if (IsLongJump(jmpSac, knownLabelSac))
            {
              OnLongJump(jmpSac);
            }
            return;
          }

          OnLabelAction labelAction;
          // Any earlier pending action for this label is captured and called first by the new one,
          // so all forward jumps to the same label are checked when it appears. When no entry
          // exists, labelAction stays null and is skipped.
          m_LabelActions.TryGetValue(labelNr, out labelAction);
          m_LabelActions[labelNr] = labelSac =>
                                 {
                                   if (labelAction != null)
                                   {
                                     labelAction(labelSac);
                                   }

                                   if (IsLongJump(jmpSac, labelSac))
                                   {
                                     OnLongJump(jmpSac);
                                   }
                                 };
        }

        /// <summary>
        /// Every immediate of a LABEL instruction is taken as a label number, whatever its operand
        /// index.
        /// </summary>
        private void CaptureLabelAction(ulong constant, uint opndNr)
        {
          if (IsLabelNrToBig(constant))
          {
            throw new ArgumentOutOfRangeException("constant", "Label number exceeds the range of uint");
          }

          HandleLabel((uint) constant);
        }

        private static bool IsLabelNrToBig(ulong constant)
        {
          return constant > uint.MaxValue;
        }

        private void HandleLabel(uint labelNr)
        {
          var currentSac = GetCurrentSac();
          // If a label number is defined twice, later jumps use the SAC of the later definition.
          m_Labels[labelNr] = currentSac;

          OnLabelAction labelAction;
          if (m_LabelActions.TryGetValue(labelNr, out labelAction))
          {   
            // The entry is removed before it runs, so the pending checks run once, and later jumps
            // to this label find it in m_Labels instead.
            m_LabelActions.Remove(labelNr);
            labelAction(currentSac);
          }
        }

        private bool IsLongJump(uint sacJMP, uint sacLABEL)
        {
          // The absolute difference is computed without unsigned underflow. For example, a jump at
          // 100 and a label at 40 give 60, which is long for a threshold of 50, while a label at
          // 60 gives 40, which is short.
          var jmpSize = sacJMP > sacLABEL ? sacJMP - sacLABEL : sacLABEL - sacJMP;

          return jmpSize >= m_LongJmp;
        }

        private void OnLongJump(uint sacJmp)
        {
          m_OnLongJumpAction(sacJmp);
        }

        private uint GetCurrentSac()
        {
          return m_SacProvider.GetCurrentSAC();
        }

        private void DoNothingOperandAction(ulong imm, uint opndNr)
        {
        } 

        #endregion

        #region LongJumpFilter

        OperandAction m_OperandAction;
        private uint m_OperandNr;  

        /// <summary>
        /// Wraps an OnLongJumpAction so each jump SAC reaches the real callback at most once, even
        /// when a JMPLong report and several deferred label checks name the same SAC.
        /// </summary>
        private class LongJumpFilter
        {
          #region filter long jmps

          private readonly OnLongJumpAction m_Output;
          private HashSet<uint> m_LoggedJumps = new HashSet<uint>();

          private LongJumpFilter( OnLongJumpAction output )
          {
            m_Output = output;
          }

          private void OnLongJumpAction(uint sacOfLongJmp)
          {
            if (m_LoggedJumps.Contains(sacOfLongJmp))
            {
              return;
            }

            m_LoggedJumps.Add(sacOfLongJmp);
            m_Output(sacOfLongJmp);
          }

          public static OnLongJumpAction CreateFilter(OnLongJumpAction output)
          {
            if (output == null)
            {
              throw new ArgumentNullException("output");
            }
            var filter = new LongJumpFilter( output );
            // The returned delegate is bound to the new instance, so its set of logged SACs lives
            // as long as the delegate is held.
            return filter.OnLongJumpAction;
          }

          #endregion
        }

        #endregion
  }
}
