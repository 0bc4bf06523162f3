using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator
{
  /// <summary>
  /// Static emitters for statement-list code, one per part pin. Each casts the fragment to
  /// AwlFragment or IFLDAwlFragment, so a fragment of another type throws InvalidCastException.
  /// Input pins usually load their wire and output pins store to theirs. Parts with an EN pin open
  /// a block in EnPin, which the Out method must close whenever the EN wire exists.
  /// </summary>
  internal class AwlGenerator
  {
    internal AwlGenerator()
    {
    }

    /// <summary>
    /// Each pin method throws ArgumentNullException before touching the fragment, so a null
    /// argument emits nothing.
    /// </summary>
    public static void LogicIn(
      IFLDPartConnection con,
      IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    public static void LogicOut(
      IFLDPartConnection con,
      IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void NegationIn(
      IFLDPartConnection con,
      IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void NegationOut(
      IFLDPartConnection con,
      IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      // negate is emitted before the store, so the inverted value reaches the wire.
      awlFragment.Generate(AwlOperator.negate);
      awlFragment.StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void FlipFlopIn1(
      IFLDPartConnection con,
      IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      // After the input's logic is loaded, the part's own command is applied to the "operand" slot
      // of the connection.
      awlFragment.Generates((AwlOperator) con.Command(fragment.Type), con, (object) "operand");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void FlipFlopIn2(
      IFLDPartConnection con,
      IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      // The second flip-flop input uses NegatedCommand where the first uses Command, so the two
      // inputs act on the same operand with opposite commands.
      awlFragment.Generates((AwlOperator) con.NegatedCommand(fragment.Type), con, (object) "operand");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void FlipFlopQ(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      // Output pins of flip-flops, timers, counters, compare and trigger share one pattern. A
      // negated pin emits not on the operand and a plain pin emits lload, then the value is stored
      // to the connected wire.
      awlFragment.Generates(con.Negated ? AwlOperator.not : AwlOperator.lload, con, (object) "operand");
      awlFragment.StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void TimerS(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void TimerTv(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      awlFragment.Generates((AwlOperator) con.Command(fragment.Type), con, (object) "timer");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void TimerR(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      // Reset is emitted with AwlOperator.load on the "timer" slot, the same way CounterR does for
      // "counter".
      awlFragment.Generates(AwlOperator.load, con, (object) "timer");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void TimerRt(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      // The remaining-time output uses lc, and the BCD variant below uses lcbcd. Neither loads an
      // input first, because outputs only read the timer.
      awlFragment.Generates(AwlOperator.lc, con, (object) "timer");
      awlFragment.StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void TimerRtbcd(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.Generates(AwlOperator.lcbcd, con, (object) "timer");
      awlFragment.StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void TimerQ(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.Generates(con.Negated ? AwlOperator.not : AwlOperator.lload, con, (object) "timer");
      awlFragment.StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CounterCu(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      // Count up and count down use fixed operators, cudi and cudcn, instead of Command.
      awlFragment.Generates(AwlOperator.cudi, con, (object) "counter");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CounterCd(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      awlFragment.Generates(AwlOperator.cudcn, con, (object) "counter");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CounterS(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CounterPv(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      // The preset value pin loads its input, then applies ld to the "counter" slot.
      awlFragment.Generates(AwlOperator.ld, con, (object) "counter");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CounterR(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      awlFragment.Generates(AwlOperator.load, con, (object) "counter");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CounterCv(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.Generates(AwlOperator.lc, con, (object) "counter");
      awlFragment.StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CounterCvbcd(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.Generates(AwlOperator.lcbcd, con, (object) "counter");
      awlFragment.StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CounterQ(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.Generates(con.Negated ? AwlOperator.not : AwlOperator.lload, con, (object) "counter");
      awlFragment.StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void MoveEn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void MoveIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void MoveOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.StoreNegated(con);
      // The else, blockend and endif trio is emitted only when an EN wire exists. A part without
      // EN never opened a block through EnPin, so closing one would leave them unbalanced.
      if (con.Part.AccessHelper.TryGetWire(PinNames.EN, out IFLDWire enWire) && enWire != null)
      {
        awlFragment.Generate(AwlOperator.@else);
        awlFragment.Generate(AwlOperator.blockend);
        awlFragment.Generate(AwlOperator.endif);
      }
      // The FUP label is always emitted, with or without EN.
      awlFragment.FupLabel(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void MoveEno(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnoPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void UnaryEn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void UnaryIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void UnaryOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      IFLDAwlFragment iafldAwlFragment = (IFLDAwlFragment) fragment;
      // A zero Command falls back to GetAwlCommand from the gate type and SrcType, as in
      // BinaryOut. The operand argument is null here, unlike the timer and counter pins.
      iafldAwlFragment.Generates(con.Command(fragment.Type) != 0 ? (AwlOperator) con.Command(fragment.Type) : iafldAwlFragment.GetAwlCommand(con.Part.GateFacade.GateType, con.Part.SrcType), con, null);
      iafldAwlFragment.StoreNegated(con);
      // With EN wired, the block closes with a Local-range NOT, then blockend and endif, matching
      // the Add/Sub style in BinaryOut.
      if (con.Part.AccessHelper.TryGetWire(PinNames.EN, out IFLDWire enWire) && enWire != null)
      {
        ((IStatement) iafldAwlFragment.Generate(AwlOperator.not)).Range = OperandRange.Local;
        iafldAwlFragment.Generate(AwlOperator.blockend);
        iafldAwlFragment.Generate(AwlOperator.endif);
      }
      // FupLabel comes after the block is closed, so the output and any jumps to this label meet
      // past the EN block.
      iafldAwlFragment.FupLabel(con);
    }

    /// <summary>Create a code fragment for the unary gate Eno pin</summary>
    /// <param name="con">Eno output pin</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void UnaryEno(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnoPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void ConvertEn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void ConvertIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void ConvertOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      // The TryGetWire result is ignored. Only enWire being non-null decides whether block-closing
      // code is emitted.
      con.Part.AccessHelper.TryGetWire(PinNames.EN, out IFLDWire enWire);
      IFLDAwlFragment iafldAwlFragment = (IFLDAwlFragment) fragment;
      if (con.Part.GateFacade.GateType == GateTypeInternal.Convert)
      {
        // GetConversion can return several steps for one source/destination pair. Each step is
        // processed in order, and every step stores to this pin, so with EN wired each step also
        // emits its own block closing.
        foreach (string str in iafldAwlFragment.GetConversion(con.Part.SrcType, con.Part.DestType))
        {
          // "RND" maps explicitly to AwlOperator.rnd. "BTD", "DTB" and any other string go through
          // Enum.Parse, which throws ArgumentException if the string names no AwlOperator member.
          if (str == "RND")
          {
            iafldAwlFragment.Generate(AwlOperator.rnd);
            iafldAwlFragment.StoreNegated(con);
            // RND, BTD and DTB close the EN block with a Local-range NOT, while the generic branch
            // uses @else. Both are followed by blockend and endif.
            if (enWire != null)
            {
              ((IStatement) iafldAwlFragment.Generate(AwlOperator.not)).Range = OperandRange.Local;
              iafldAwlFragment.Generate(AwlOperator.blockend);
              iafldAwlFragment.Generate(AwlOperator.endif);
            }
          }
          else if (str == "BTD" || str == "DTB")
          {
            iafldAwlFragment.Generate((AwlOperator) System.Enum.Parse(typeof (AwlOperator), str));
            iafldAwlFragment.StoreNegated(con);
            if (enWire != null)
            {
              ((IStatement) iafldAwlFragment.Generate(AwlOperator.not)).Range = OperandRange.Local;
              iafldAwlFragment.Generate(AwlOperator.blockend);
              iafldAwlFragment.Generate(AwlOperator.endif);
            }
          }
          else if (str == "DTI")
          {
            iafldAwlFragment.StoreNegated(con);
            if (enWire != null)
            {
              // This FupLabel is emitted inside the loop for DTI with EN, before the range checks.
              // The method still emits another FupLabel at the end, so DTI with EN produces two.
              iafldAwlFragment.FupLabel(con);
              iafldAwlFragment.Generates(AwlOperator.lc, con, (object) OperandSource.MinInt);
              ((IStatement) iafldAwlFragment.Generate(AwlOperator.comparel_gte)).Range = OperandRange.Block;
              iafldAwlFragment.Generate(AwlOperator.else_);
              iafldAwlFragment.Generates(AwlOperator.jmp, con, (object) OperandSource.FupLabel);
              iafldAwlFragment.Generates(AwlOperator.lc, con, (object) OperandSource.MaxInt);
              ((IStatement) iafldAwlFragment.Generate(AwlOperator.compare_lt)).Range = OperandRange.Global;
              iafldAwlFragment.Generate(AwlOperator.else_);
              iafldAwlFragment.Generates(AwlOperator.jmp, con, (object) OperandSource.FupLabel);
            }
          }
          else
          {
            iafldAwlFragment.Generate((AwlOperator) System.Enum.Parse(typeof (AwlOperator), str));
            iafldAwlFragment.StoreNegated(con);
            if (enWire != null)
            {
              iafldAwlFragment.Generate(AwlOperator.@else);
              iafldAwlFragment.Generate(AwlOperator.blockend);
              iafldAwlFragment.Generate(AwlOperator.endif);
            }
          }
        }
      }
      else
      {
        // A non-Convert gate emits only its Command and no store for this pin.
        iafldAwlFragment.Generate((AwlOperator) con.Command(fragment.Type));
        if (enWire != null)
        {
          iafldAwlFragment.Generate(AwlOperator.@else);
          iafldAwlFragment.Generate(AwlOperator.blockend);
          iafldAwlFragment.Generate(AwlOperator.endif);
        }
      }
      iafldAwlFragment.FupLabel(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void ConvertEno(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnoPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void BinaryEn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void BinaryIn1(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void BinaryIn2(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void BinaryOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      IFLDAwlFragment iafldAwlFragment = (IFLDAwlFragment) fragment;
      con.Part.AccessHelper.TryGetWire(PinNames.EN, out IFLDWire enWire);
      // A nonzero Command(fragment.Type) overrides the operator derived from the gate type and
      // SrcType. Zero means "no explicit command", so GetAwlCommand picks one.
      iafldAwlFragment.Generate(con.Command(fragment.Type) != 0 ? (AwlOperator) con.Command(fragment.Type) : iafldAwlFragment.GetAwlCommand(con.Part.GateFacade.GateType, con.Part.SrcType));
      switch (con.Part.GateFacade.GateType)
      {
        case GateTypeInternal.Mul:
        case GateTypeInternal.Div:
          // Real multiplication and division get an extra NaN path. The result of the command
          // emitted above is tested: one label receives a jump through setindjl and another
          // through be. The code at label loads the NaN constant, and all paths meet at target2,
          // which holds the store.
          if (con.Part.SrcType == TypeClass.Real)
          {
            IConstant nan = iafldAwlFragment.GetNaN(con);
            // Three distinct labels are created per part from con. target1 receives the be jump,
            // label the setindjl jump, and target2 marks the shared store. Reusing one label for
            // two of these roles would merge those paths.
            ILabel target1 = iafldAwlFragment.CreateLabel(con);
            ILabel label = iafldAwlFragment.CreateLabel(con);
            ILabel target2 = iafldAwlFragment.CreateLabel(con);
            iafldAwlFragment.Generate(AwlOperator.setindjl, label);
            iafldAwlFragment.Generate(AwlOperator.be, target1);
            iafldAwlFragment.Generate(AwlOperator.else_);
            // With EN wired, target1 is put on an @else, so the conditional block from EnPin is
            // handled before jumping to target2. Without EN, target1 goes straight onto the jump.
            if (enWire != null)
            {
              ((IStatement) iafldAwlFragment.Generate(AwlOperator.@else)).Label = iafldAwlFragment.CreateAwlReference(0, target1);
              iafldAwlFragment.Generate(AwlOperator.jmpa, target2);
            }
            else
              ((IStatement) iafldAwlFragment.Generate(AwlOperator.jmpa, target2)).Label = iafldAwlFragment.CreateAwlReference(0, target1);
            ((IStatement) iafldAwlFragment.Generate(AwlOperator.lc, nan)).Label = iafldAwlFragment.CreateAwlReference(0, label);
            // This endif pairs with the @else placed at target1. Only the EN case opens that
            // branch, so only it closes it here.
            if (enWire != null)
              iafldAwlFragment.Generate(AwlOperator.endif);
            ((IStatement) iafldAwlFragment.StoreNegated(con)).Label = iafldAwlFragment.CreateAwlReference(0, target2);
            // break skips the integer path below. The blockend and endif after the switch still
            // run for the EN case.
            break;
          }
          // Non-Real multiplication and division: be jumps to the store, and the store carries the
          // label. With EN wired, an @else follows before the shared blockend and endif.
          ILabel target = iafldAwlFragment.CreateLabel(con);
          iafldAwlFragment.Generate(AwlOperator.be, target);
          iafldAwlFragment.Generate(AwlOperator.else_);
          ((IStatement) iafldAwlFragment.StoreNegated(con)).Label = iafldAwlFragment.CreateAwlReference(0, target);
          if (enWire != null)
            iafldAwlFragment.Generate(AwlOperator.@else);
          break;
        default:
          iafldAwlFragment.StoreNegated(con);
          if (enWire != null)
          {
            // With EN wired, And, Or, Xor, Add and Sub emit a NOT with OperandRange.Local. Every
            // other gate emits @else. Either way, the shared blockend and endif after the switch
            // close the block.
            switch (con.Part.GateFacade.GateType)
            {
              case GateTypeInternal.And:
              case GateTypeInternal.Or:
              case GateTypeInternal.Xor:
              case GateTypeInternal.Add:
              case GateTypeInternal.Sub:
                ((IStatement) iafldAwlFragment.Generate(AwlOperator.not)).Range = OperandRange.Local;
                break;
              default:
                iafldAwlFragment.Generate(AwlOperator.@else);
                break;
            }
            break;
          }
          break;
      }
      // Every EN path in this method ends with blockend then endif. This order must match the
      // block that EnPin opened for this part.
      if (enWire != null)
      {
        iafldAwlFragment.Generate(AwlOperator.blockend);
        iafldAwlFragment.Generate(AwlOperator.endif);
      }
      iafldAwlFragment.FupLabel(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void BinaryEno(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnoPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CompareIn1(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CompareIn2(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      IFLDAwlFragment iafldAwlFragment = (IFLDAwlFragment) fragment;
      iafldAwlFragment.LoadNegated(con);
      ((IBaseStatement) iafldAwlFragment.Generate(iafldAwlFragment.GetAwlCommand(con.Part.GateFacade.GateType, con.Part.SrcType))).StatementCondition = iafldAwlFragment.GetRelation(con.Part.GateFacade.GateType);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void ComparePre(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).Generates(con.Negated ? AwlOperator.not : AwlOperator.lload, con, (object) OperandSource.Wire);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CompareOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void TriggerIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      awlFragment.Generates((AwlOperator) con.Command(fragment.Type), con, (object) "bit");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void TriggerPre(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).Generates(con.Negated ? AwlOperator.not : AwlOperator.lload, con, (object) OperandSource.Wire);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void TriggerOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void ContactIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      // Contacts use CommandOrNegated, so the connection itself decides between the normal and the
      // negated command.
      awlFragment.Generates((AwlOperator) con.CommandOrNegated(fragment.Type), con, (object) "operand");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void ContactOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CoilIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      awlFragment.Generates((AwlOperator) con.Command(fragment.Type), con, (object) "operand");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CoilOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CounterCoilIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      awlFragment.Generates((AwlOperator) con.Command(fragment.Type), con, (object) "operand");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CounterCoilOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void SuperCoilIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      // The "value" slot is loaded before the command on "operand", so the command sees that
      // constant in the accumulator.
      awlFragment.Generates(AwlOperator.lc, con, (object) "value");
      awlFragment.Generates((AwlOperator) con.Command(fragment.Type), con, (object) "operand");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void SuperCoilOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).StoreNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void SaveIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void SaveOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).Generates((AwlOperator) con.Command(fragment.Type), null, null);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void JumpIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      // The pin is loaded only when negated. An unnegated jump or return uses the logic result
      // already present in the fragment.
      if (con.Negated)
        awlFragment.LoadNegated(con);
      awlFragment.Generates((AwlOperator) con.Command(fragment.Type), con, (object) "label");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void ReturnIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      if (con.Negated)
        awlFragment.LoadNegated(con);
      // Return emits its command without operands, and the command is chosen by CommandOrNegated
      // instead of Command.
      awlFragment.Generates((AwlOperator) con.CommandOrNegated(fragment.Type), null, null);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void McrOpenIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      awlFragment.Generates((AwlOperator) con.Command(fragment.Type), null, null);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void McrIgnore(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).Generate((AwlOperator) con.Command(fragment.Type));
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CallBoxEn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CallBoxGate(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      // The cast is kept only for its effect: a fragment of another type throws
      // InvalidCastException.
      AwlFragment awlFragment = (AwlFragment) fragment;
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void CallBoxEno(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnoPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void FcCoilIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      awlFragment.LoadNegated(con);
      awlFragment.Generates((AwlOperator) con.Command(fragment.Type), con, (object) "operand");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void FcCoilBlock(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).Generates((AwlOperator) con.Command(fragment.Type), con, (object) "operand");
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void LimitEn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void LimitMin(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void LimitIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      IFLDAwlFragment iafldAwlFragment = (IFLDAwlFragment) fragment;
      iafldAwlFragment.LoadNegated(con);
      ((IBaseStatement) iafldAwlFragment.Generates(iafldAwlFragment.GetAwlCommand(GateTypeInternal.Lt, con.Part.SrcType), null, null)).StatementCondition = iafldAwlFragment.GetRelation(GateTypeInternal.Lt);
      // target1 and nan are declared outside the branch but assigned only on the Real path.
      // Anything added after the if/else must not read them.
      ILabel target1;
      IConstant nan;
      // For a Real pin, three labels are made and wired as in BinaryOut. The comparison result
      // goes through setindjl to one label and through be to another. The statement at target1
      // jumps to target2, which loads "max". The statement at the middle label loads the NaN
      // constant. Any other pin type needs only the single label below.
      if (con.Pin.Type == TypeClass.Real)
      {
        target1 = iafldAwlFragment.CreateLabel(con);
        ILabel label = iafldAwlFragment.CreateLabel(con);
        ILabel target2 = iafldAwlFragment.CreateLabel(con);
        nan = iafldAwlFragment.GetNaN(con);
        iafldAwlFragment.Generate(AwlOperator.setindjl, label);
        iafldAwlFragment.Generate(AwlOperator.be, target1);
        iafldAwlFragment.Generate(AwlOperator.else_);
        ((IStatement) iafldAwlFragment.Generates(AwlOperator.jmpa, con, (object) target2)).Label = iafldAwlFragment.CreateAwlReference(0, target1);
        ((IStatement) iafldAwlFragment.Generate(AwlOperator.lc, nan)).Label = iafldAwlFragment.CreateAwlReference(0, label);
        ((IStatement) iafldAwlFragment.Generates(AwlOperator.lc, con, (object) "max")).Label = iafldAwlFragment.CreateAwlReference(0, target2);
      }
      else
      {
        // Non-Real path: be jumps to the label, else_ follows, and the label sits on the "max"
        // load. Both paths therefore end with a "max" load that LimitOut's Gt comparison then
        // works on.
        ILabel label = iafldAwlFragment.CreateLabel(con);
        iafldAwlFragment.Generate(AwlOperator.be, label);
        iafldAwlFragment.Generate(AwlOperator.else_);
        ((IStatement) iafldAwlFragment.Generates(AwlOperator.lc, con, (object) "max")).Label = iafldAwlFragment.CreateAwlReference(0, label);
      }
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void LimitOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      IFLDAwlFragment iafldAwlFragment = (IFLDAwlFragment) fragment;
      con.Part.AccessHelper.TryGetWire(PinNames.EN, out IFLDWire enWire);
      ((IBaseStatement) iafldAwlFragment.Generates(iafldAwlFragment.GetAwlCommand(GateTypeInternal.Gt, con.Part.SrcType), null, null)).StatementCondition = iafldAwlFragment.GetRelation(GateTypeInternal.Gt);
      // For a Real pin, the NaN constant is loaded at the middle label. Labels are placed through
      // CreateAwlReference(0, ...), so each label has to be attached to exactly one emitted
      // statement or a jump would have no target.
      if (con.Pin.Type == TypeClass.Real)
      {
        ILabel target1 = iafldAwlFragment.CreateLabel(con);
        ILabel label = iafldAwlFragment.CreateLabel(con);
        ILabel target2 = iafldAwlFragment.CreateLabel(con);
        IConstant nan = iafldAwlFragment.GetNaN(con);
        iafldAwlFragment.Generate(AwlOperator.setindjl, label);
        iafldAwlFragment.Generate(AwlOperator.be, target1);
        iafldAwlFragment.Generate(AwlOperator.else_);
        // With EN wired, target1 is placed on an extra @else before the jump to target2, and an
        // endif follows the NaN load. This keeps the conditional block that EnPin opened balanced
        // on every jump path.
        if (enWire != null)
        {
          ((IStatement) iafldAwlFragment.Generate(AwlOperator.@else)).Label = iafldAwlFragment.CreateAwlReference(0, target1);
          iafldAwlFragment.Generate(AwlOperator.jmpa, target2);
        }
        else
          ((IStatement) iafldAwlFragment.Generate(AwlOperator.jmpa, target2)).Label = iafldAwlFragment.CreateAwlReference(0, target1);
        ((IStatement) iafldAwlFragment.Generate(AwlOperator.lc, nan)).Label = iafldAwlFragment.CreateAwlReference(0, label);
        if (enWire != null)
          iafldAwlFragment.Generate(AwlOperator.endif);
        ((IStatement) iafldAwlFragment.StoreNegated(con)).Label = iafldAwlFragment.CreateAwlReference(0, target2);
        // With EN wired, control jumps to the FUP label emitted at the end of this method,
        // skipping the min/max check that follows.
        if (enWire != null)
          iafldAwlFragment.Generates(AwlOperator.jmp, con, (object) OperandSource.FupLabel);
      }
      else
      {
        ILabel label = iafldAwlFragment.CreateLabel(con);
        iafldAwlFragment.Generate(AwlOperator.be, label);
        iafldAwlFragment.Generate(AwlOperator.else_);
        ((IStatement) iafldAwlFragment.StoreNegated(con)).Label = iafldAwlFragment.CreateAwlReference(0, label);
      }
      // With EN wired, the block closes by loading "min" and "max" and comparing them with the Lt
      // relation. The blockend and endif pair must come last, after that comparison.
      if (enWire != null)
      {
        iafldAwlFragment.Generates(AwlOperator.lc, con, (object) "min");
        iafldAwlFragment.Generates(AwlOperator.lc, con, (object) "max");
        ((IBaseStatement) iafldAwlFragment.Generates(iafldAwlFragment.GetAwlCommand(GateTypeInternal.Lt, con.Part.SrcType), null, null)).StatementCondition = iafldAwlFragment.GetRelation(GateTypeInternal.Lt);
        iafldAwlFragment.Generate(AwlOperator.blockend);
        iafldAwlFragment.Generate(AwlOperator.endif);
      }
      // FupLabel is emitted last because earlier jumps (OperandSource.FupLabel) target it. Moving
      // it would change where those jumps land.
      iafldAwlFragment.FupLabel(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void LimitEno(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnoPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void SelectEn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void SelectIn0(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      // Both Bool inputs read the G pin's connection. Its Negated flag is inverted here: a negated
      // G loads lload and a plain G loads not. So In0 is taken when G is false and In1 when G is
      // true.
      IFLDPartConnectionInternalUId connectionInternalUid = PinID.Get(PinNames.G);
      if (con.Pin.Type == TypeClass.Bool)
      {
        // The TryGetConnection result is not checked. gateConnection is dereferenced right after,
        // so the part must have a G connection whenever this input is Bool.
        con.Part.AccessHelper.TryGetConnection(connectionInternalUid, out IFLDPartConnection gateConnection);
        awlFragment.Generates(gateConnection.Negated ? AwlOperator.lload : AwlOperator.not, con, (object) connectionInternalUid);
        awlFragment.LoadNegated(con);
        // In0 is ANDed with the G term. In1 emits no and of its own, so its combination with In0
        // follows from the statements placed after it.
        awlFragment.Generate(AwlOperator.and);
      }
      else
        awlFragment.LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void SelectIn1(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      IFLDPartConnectionInternalUId connectionInternalUid = PinID.Get(PinNames.G);
      if (con.Pin.Type == TypeClass.Bool)
      {
        con.Part.AccessHelper.TryGetConnection(connectionInternalUid, out IFLDPartConnection gateConnection);
        awlFragment.Generates(gateConnection.Negated ? AwlOperator.not : AwlOperator.lload, con, (object) connectionInternalUid);
        awlFragment.LoadNegated(con);
      }
      else
        awlFragment.LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void SelectOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      AwlFragment awlFragment = (AwlFragment) fragment;
      IFLDPartConnectionInternalUId connectionInternalUid = PinID.Get(PinNames.G);
      // A Bool output is just a store, because the inputs already combined the G selection. Other
      // types reload G, jump past with be, and put the label on the store.
      if (con.Pin.Type == TypeClass.Bool)
      {
        awlFragment.StoreNegated(con);
      }
      else
      {
        ILabel target = awlFragment.CreateLabel(con);
        con.Part.AccessHelper.TryGetConnection(connectionInternalUid, out IFLDPartConnection gateConnection);
        awlFragment.Generates(gateConnection.Negated ? AwlOperator.lload : AwlOperator.not, con, (object) connectionInternalUid);
        awlFragment.Generate(AwlOperator.be, target);
        awlFragment.Generate(AwlOperator.else_);
        ((IStatement) awlFragment.StoreNegated(con)).Label = awlFragment.CreateAwlReference(0, target);
      }
      // As in MoveOut, the EN trio appears only when EN is wired, and FupLabel is always emitted
      // last.
      if (con.Part.AccessHelper.TryGetWire(PinNames.EN, out IFLDWire enWire) && enWire != null)
      {
        awlFragment.Generate(AwlOperator.@else);
        awlFragment.Generate(AwlOperator.blockend);
        awlFragment.Generate(AwlOperator.endif);
      }
      awlFragment.FupLabel(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void SelectEno(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnoPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void MuxEn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).EnPin(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void FlagPre(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      ((AwlFragment) fragment).LoadNegated(con);
    }

    /// <summary>
    /// Create a code fragment for the specific part kind and language combination
    /// </summary>
    /// <param name="con">Pin connection</param>
    /// <param name="fragment">Fragment to be filled out</param>
    public static void FlagOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
      if (con == null)
        throw new ArgumentNullException(nameof (con));
      if (fragment == null)
        throw new ArgumentNullException(nameof (fragment));
      IFLDAwlFragment iafldAwlFragment = (IFLDAwlFragment) fragment;
      IFLDPartConnectionInternalUId connectionInternalUid = PinID.Get(PinNames.S1);
      // The S1 connection must exist: its Negated flag picks not or lload, and that statement
      // takes the relation of this part's gate type before this pin is stored.
      con.Part.AccessHelper.TryGetConnection(connectionInternalUid, out IFLDPartConnection setConnection);
      ((IBaseStatement) iafldAwlFragment.Generate(setConnection.Negated ? AwlOperator.not : AwlOperator.lload)).StatementCondition = iafldAwlFragment.GetRelation(con.Part.GateFacade.GateType);
      iafldAwlFragment.StoreNegated(con);
    }
  }
}
