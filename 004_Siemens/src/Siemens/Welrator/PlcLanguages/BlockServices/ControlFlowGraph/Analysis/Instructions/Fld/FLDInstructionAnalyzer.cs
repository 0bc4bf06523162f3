/*
 * Answers, per flowchart gate type, which registers a gate reads, which it writes and how it
 * treats the NFL, using three lookup tables held per instance and keyed by the part's
 * GateFacade.GateType. GetRegUse and GetRegDef throw a ControlFlowGraphException for a type with
 * no entry, while GetNFLBehavior falls back to IGNORE. ChangeRegisterForUseAndDef overwrites or
 * adds entries in the two register tables, so it must run before the queries it should affect.
 * Static helpers judge accumulator reads and writes from a caller-supplied RegisterBehavior
 * dictionary, and protected helpers follow wires to neighbouring parts to decide from a gate's
 * inputs whether the NFL is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld {
  /// <summary>
  /// Gibt für alle FLD-Gates an, welche Register sie lesen oder schreiben.
  /// Die verwendeten und geschriebenen Register dieser Gates sind in Dictionaries hinterlegt.
  /// </summary>
  internal class FLDInstructionAnalyzer : IFLDInstructionAnalyzer {

    #region FLD-Gates and used Registers
    /// <summary>
    /// Die Liste der FLD-Gates (Key) und ihre verwendeten Register (Value).
    /// </summary>
    private readonly Dictionary<GateTypeInternal, Mc7RegisterSet> m_FLDGateRegUse = new Dictionary<GateTypeInternal, Mc7RegisterSet> {
      { GateTypeInternal.Undef, Mc7RegisterSet.NONE },
      { GateTypeInternal.INCLUSIVE_OR, Mc7RegisterSet.RLO },
      { GateTypeInternal.Abs, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Acos, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Add, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.BIE },
      { GateTypeInternal.And, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.Asin, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Atan, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.BrFlag, Mc7RegisterSet.AR1 },
      { GateTypeInternal.Calc, Mc7RegisterSet.NONE },
      { GateTypeInternal.CallBox, Mc7RegisterSet.RLO },
      { GateTypeInternal.Cd, Mc7RegisterSet.RLO },
      { GateTypeInternal.CdCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.Ceil, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Coil, Mc7RegisterSet.RLO },
      { GateTypeInternal.CoilTOF, Mc7RegisterSet.RLO },
      { GateTypeInternal.CoilTON, Mc7RegisterSet.RLO },
      { GateTypeInternal.CoilTONR, Mc7RegisterSet.RLO },
      { GateTypeInternal.CoilTP, Mc7RegisterSet.RLO },
      { GateTypeInternal.Concat, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.Contact, Mc7RegisterSet.RLO },
      { GateTypeInternal.Convert, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.MultiRungRoot, Mc7RegisterSet.NONE },
      { GateTypeInternal.S_Conv, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.Cos, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CTD, Mc7RegisterSet.RLO },
      { GateTypeInternal.CTU, Mc7RegisterSet.RLO },
      { GateTypeInternal.CTUD, Mc7RegisterSet.RLO },
      { GateTypeInternal.Cu, Mc7RegisterSet.RLO },
      { GateTypeInternal.CuCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.Cud, Mc7RegisterSet.RLO },
      { GateTypeInternal.Dec, Mc7RegisterSet.NONE },
      { GateTypeInternal.Deco, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Delete, Mc7RegisterSet.RLO },
      { GateTypeInternal.Demux, Mc7RegisterSet.NONE },
      { GateTypeInternal.Div, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.BIE },
      { GateTypeInternal.Enco, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Eq, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.EqFlag, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS },
      { GateTypeInternal.Exp, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Expt, Mc7RegisterSet.NONE },
      { GateTypeInternal.FcCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.FieldRead, Mc7RegisterSet.NONE },
      { GateTypeInternal.FieldWrite, Mc7RegisterSet.NONE },
      { GateTypeInternal.FillBlockI, Mc7RegisterSet.NONE },
      { GateTypeInternal.FillBlockU, Mc7RegisterSet.NONE },
      { GateTypeInternal.Find, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.RLO },
      { GateTypeInternal.Floor, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Frac, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Ge, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.GeFlag, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS },
      { GateTypeInternal.GetError, Mc7RegisterSet.NONE },
      { GateTypeInternal.GetErrorID, Mc7RegisterSet.NONE },
      { GateTypeInternal.Gt, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.GtFlag, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS },
      { GateTypeInternal.IlCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.Inc, Mc7RegisterSet.NONE },
      { GateTypeInternal.InRange, Mc7RegisterSet.NONE },
      { GateTypeInternal.Insert, Mc7RegisterSet.RLO },
      { GateTypeInternal.Inv, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.JmpList, Mc7RegisterSet.RLO },
      { GateTypeInternal.Joker, Mc7RegisterSet.NONE },
      { GateTypeInternal.Jump, Mc7RegisterSet.RLO },
      { GateTypeInternal.JumpNot, Mc7RegisterSet.RLO },
      { GateTypeInternal.Le, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.LeFlag, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS },
      { GateTypeInternal.Left, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.RLO },
      { GateTypeInternal.Len, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.RLO },
      { GateTypeInternal.Limit, Mc7RegisterSet.RLO },
      { GateTypeInternal.Ln, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.LREFGate, Mc7RegisterSet.RLO },
      { GateTypeInternal.Lt, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.LtFlag, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS },
      { GateTypeInternal.Max, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.MAX_LEN, Mc7RegisterSet.NONE },
      { GateTypeInternal.Mcra, Mc7RegisterSet.NONE },
      { GateTypeInternal.McrClose, Mc7RegisterSet.NONE },
      { GateTypeInternal.Mcrd, Mc7RegisterSet.NONE },
      { GateTypeInternal.McrOpen, Mc7RegisterSet.NONE },
      { GateTypeInternal.Mid, Mc7RegisterSet.RLO },
      { GateTypeInternal.Min, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.Mod, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Move, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.MoveBlockI, Mc7RegisterSet.NONE },
      { GateTypeInternal.MoveBlockU, Mc7RegisterSet.NONE },
      { GateTypeInternal.Mul, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.BIE },
      { GateTypeInternal.Mux, Mc7RegisterSet.RLO },
      { GateTypeInternal.NBox, Mc7RegisterSet.RLO },
      { GateTypeInternal.NCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.NContact, Mc7RegisterSet.RLO },
      { GateTypeInternal.Ne, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.NeFlag, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS },
      { GateTypeInternal.Neg, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Nop, Mc7RegisterSet.NONE },
      { GateTypeInternal.Normalize, Mc7RegisterSet.NONE },
      { GateTypeInternal.NAND, Mc7RegisterSet.RLO },
      { GateTypeInternal.NOT_OK, Mc7RegisterSet.NONE },
      { GateTypeInternal.EXLUSIVE_OR, Mc7RegisterSet.RLO },
      { GateTypeInternal.OK, Mc7RegisterSet.NONE },
      { GateTypeInternal.OpenDB, Mc7RegisterSet.NONE },
      { GateTypeInternal.OpenDI, Mc7RegisterSet.NONE },
      { GateTypeInternal.Or, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.OsFlag, Mc7RegisterSet.BIE },
      { GateTypeInternal.OutRange, Mc7RegisterSet.NONE },
      { GateTypeInternal.OvFlag, Mc7RegisterSet.OVERFLOW },
      { GateTypeInternal.PBox, Mc7RegisterSet.RLO },
      { GateTypeInternal.PCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.PContact, Mc7RegisterSet.RLO },
      { GateTypeInternal.PolymorphicCallBoxGate, Mc7RegisterSet.RLO },
      { GateTypeInternal.PolymorphicNoENOCallBoxGate, Mc7RegisterSet.NONE },
      { GateTypeInternal.PtCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.RBitfield, Mc7RegisterSet.NONE },
      { GateTypeInternal.RCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.Replace, Mc7RegisterSet.RLO },
      { GateTypeInternal.ResetIECTimerCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.Return, Mc7RegisterSet.RLO },
      { GateTypeInternal.ReturnFalse, Mc7RegisterSet.RLO },
      { GateTypeInternal.ReturnTrue, Mc7RegisterSet.RLO },
      { GateTypeInternal.ReturnValue, Mc7RegisterSet.RLO },
      { GateTypeInternal.Right, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.RLO },
      { GateTypeInternal.Rl, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Rla, Mc7RegisterSet.NONE },
      { GateTypeInternal.Round, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Rr, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Rra, Mc7RegisterSet.NONE },
      { GateTypeInternal.Rs, Mc7RegisterSet.RLO },
      { GateTypeInternal.S_Comp, Mc7RegisterSet.NONE },
      { GateTypeInternal.S_Move, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Save, Mc7RegisterSet.RLO },
      { GateTypeInternal.SBitfield, Mc7RegisterSet.NONE },
      { GateTypeInternal.Scale, Mc7RegisterSet.RLO },
      { GateTypeInternal.ScCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.SCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.Sd, Mc7RegisterSet.RLO },
      { GateTypeInternal.SdCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.Se, Mc7RegisterSet.RLO },
      { GateTypeInternal.SeCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.Sel, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.Sf, Mc7RegisterSet.RLO },
      { GateTypeInternal.SfCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.Shl, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Shr, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Sin, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Sp, Mc7RegisterSet.RLO },
      { GateTypeInternal.SpCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.Sqr, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Sqrt, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Sr, Mc7RegisterSet.RLO },
      { GateTypeInternal.Ss, Mc7RegisterSet.RLO },
      { GateTypeInternal.SsCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.StringConvert, Mc7RegisterSet.RLO },
      { GateTypeInternal.Sub, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.BIE },
      { GateTypeInternal.SvCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.Swap, Mc7RegisterSet.NONE },
      { GateTypeInternal.SwitchGate, Mc7RegisterSet.NONE },
      { GateTypeInternal.T_Add, Mc7RegisterSet.NONE },
      { GateTypeInternal.T_Combine, Mc7RegisterSet.NONE },
      { GateTypeInternal.T_Comp, Mc7RegisterSet.NONE },
      { GateTypeInternal.T_CONV, Mc7RegisterSet.RLO },
      { GateTypeInternal.T_Diff, Mc7RegisterSet.NONE },
      { GateTypeInternal.T_Sub, Mc7RegisterSet.NONE },
      { GateTypeInternal.Tab, Mc7RegisterSet.NONE },
      { GateTypeInternal.TabOpenbranch, Mc7RegisterSet.NONE },
      { GateTypeInternal.TabOperand, Mc7RegisterSet.NONE },
      { GateTypeInternal.Tan, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.TOF, Mc7RegisterSet.RLO },
      { GateTypeInternal.TON, Mc7RegisterSet.RLO },
      { GateTypeInternal.TONR, Mc7RegisterSet.RLO },
      { GateTypeInternal.TP, Mc7RegisterSet.RLO },
      { GateTypeInternal.TrCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.Trunc, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.UoFlag, Mc7RegisterSet.NONE },
      { GateTypeInternal.Wire, Mc7RegisterSet.NONE },
      { GateTypeInternal.AND, Mc7RegisterSet.RLO },
      { GateTypeInternal.Xor, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 }
    };
    #endregion

    #region FLD-Gates and its MC7 3. Single Instructions


    /// <summary>
    /// Die Liste der FLD-Gates (Key) und ihre geschriebenen Register (Value).
    /// </summary>
    private readonly Dictionary<GateTypeInternal, Mc7RegisterSet> m_FLDGateRegDef = new Dictionary<GateTypeInternal, Mc7RegisterSet> {
      { GateTypeInternal.Undef, Mc7RegisterSet.NONE },
      { GateTypeInternal.INCLUSIVE_OR, Mc7RegisterSet.RLO },
      { GateTypeInternal.Abs, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Acos, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.Add, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS |
        Mc7RegisterSet.OVERFLOW | Mc7RegisterSet.BIE },
      { GateTypeInternal.And, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.Asin, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.Atan, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.BrFlag, Mc7RegisterSet.NONE },
      { GateTypeInternal.Calc, Mc7RegisterSet.NONE },
      { GateTypeInternal.CallBox, Mc7RegisterSet.RLO },
      { GateTypeInternal.Cd, Mc7RegisterSet.NONE },
      { GateTypeInternal.CdCoil, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Ceil, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Coil, Mc7RegisterSet.NONE },
      { GateTypeInternal.CoilTOF, Mc7RegisterSet.NONE },
      { GateTypeInternal.CoilTON, Mc7RegisterSet.NONE },
      { GateTypeInternal.CoilTONR, Mc7RegisterSet.NONE },
      { GateTypeInternal.CoilTP, Mc7RegisterSet.NONE },
      { GateTypeInternal.Concat, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.Contact, Mc7RegisterSet.RLO },
      { GateTypeInternal.Convert, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.MultiRungRoot, Mc7RegisterSet.NONE },
      { GateTypeInternal.S_Conv, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.Cos, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.CTD, Mc7RegisterSet.NONE },
      { GateTypeInternal.CTU, Mc7RegisterSet.NONE },
      { GateTypeInternal.CTUD, Mc7RegisterSet.NONE },
      { GateTypeInternal.Cu, Mc7RegisterSet.NONE },
      { GateTypeInternal.CuCoil, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Cud, Mc7RegisterSet.NONE },
      { GateTypeInternal.Dec, Mc7RegisterSet.NONE },
      { GateTypeInternal.Deco, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Delete, Mc7RegisterSet.NONE },
      { GateTypeInternal.Demux, Mc7RegisterSet.NONE },
      { GateTypeInternal.Div, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS |
        Mc7RegisterSet.OVERFLOW | Mc7RegisterSet.BIE },
      { GateTypeInternal.Enco, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Eq, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.RLO },
      { GateTypeInternal.EqFlag, Mc7RegisterSet.NONE },
      { GateTypeInternal.Exp, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.Expt, Mc7RegisterSet.NONE },
      { GateTypeInternal.FcCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.FieldRead, Mc7RegisterSet.NONE },
      { GateTypeInternal.FieldWrite, Mc7RegisterSet.NONE },
      { GateTypeInternal.FillBlockI, Mc7RegisterSet.NONE },
      { GateTypeInternal.FillBlockU, Mc7RegisterSet.NONE },
      { GateTypeInternal.Find, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.RLO },
      { GateTypeInternal.Floor, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Frac, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.Ge, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.RLO },
      { GateTypeInternal.GeFlag, Mc7RegisterSet.NONE },
      { GateTypeInternal.GetError, Mc7RegisterSet.NONE },
      { GateTypeInternal.GetErrorID, Mc7RegisterSet.NONE },
      { GateTypeInternal.Gt, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.RLO },
      { GateTypeInternal.GtFlag, Mc7RegisterSet.NONE },
      { GateTypeInternal.IlCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.Inc, Mc7RegisterSet.NONE },
      { GateTypeInternal.InRange, Mc7RegisterSet.NONE },
      { GateTypeInternal.Insert, Mc7RegisterSet.NONE },
      { GateTypeInternal.Inv, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.JmpList, Mc7RegisterSet.NONE },
      { GateTypeInternal.Joker, Mc7RegisterSet.NONE },
      { GateTypeInternal.Jump, Mc7RegisterSet.RLO },
      { GateTypeInternal.JumpNot, Mc7RegisterSet.RLO },
      { GateTypeInternal.Le, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.RLO },
      { GateTypeInternal.LeFlag, Mc7RegisterSet.NONE },
      { GateTypeInternal.Left, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.RLO },
      { GateTypeInternal.Len, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.RLO },
      { GateTypeInternal.Limit, Mc7RegisterSet.RLO },
      { GateTypeInternal.Ln, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.LREFGate, Mc7RegisterSet.NONE },
      { GateTypeInternal.Lt, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.RLO },
      { GateTypeInternal.LtFlag, Mc7RegisterSet.NONE },
      { GateTypeInternal.Max, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.MAX_LEN, Mc7RegisterSet.NONE },
      { GateTypeInternal.Mcra, Mc7RegisterSet.NONE },
      { GateTypeInternal.McrClose, Mc7RegisterSet.NONE },
      { GateTypeInternal.Mcrd, Mc7RegisterSet.NONE },
      { GateTypeInternal.McrOpen, Mc7RegisterSet.NONE },
      { GateTypeInternal.Mid, Mc7RegisterSet.NONE },
      { GateTypeInternal.Min, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.Mod, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Move, Mc7RegisterSet.NONE },
      { GateTypeInternal.MoveBlockI, Mc7RegisterSet.NONE },
      { GateTypeInternal.MoveBlockU, Mc7RegisterSet.NONE },
      { GateTypeInternal.Mul, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS |
        Mc7RegisterSet.OVERFLOW | Mc7RegisterSet.BIE },
      { GateTypeInternal.Mux, Mc7RegisterSet.NONE },
      { GateTypeInternal.NBox, Mc7RegisterSet.RLO },
      { GateTypeInternal.NCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.NContact, Mc7RegisterSet.RLO },
      { GateTypeInternal.Ne, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.RLO },
      { GateTypeInternal.NeFlag, Mc7RegisterSet.NONE },
      { GateTypeInternal.Neg, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Nop, Mc7RegisterSet.NONE },
      { GateTypeInternal.Normalize, Mc7RegisterSet.NONE },
      { GateTypeInternal.NAND, Mc7RegisterSet.RLO },
      { GateTypeInternal.NOT_OK, Mc7RegisterSet.NONE },
      { GateTypeInternal.EXLUSIVE_OR, Mc7RegisterSet.RLO },
      { GateTypeInternal.OK, Mc7RegisterSet.NONE },
      { GateTypeInternal.OpenDB, Mc7RegisterSet.DB_NUM },
      { GateTypeInternal.OpenDI, Mc7RegisterSet.DI_NUM },
      { GateTypeInternal.Or, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.OsFlag, Mc7RegisterSet.NONE },
      { GateTypeInternal.OutRange, Mc7RegisterSet.NONE },
      { GateTypeInternal.OvFlag, Mc7RegisterSet.NONE },
      { GateTypeInternal.PBox, Mc7RegisterSet.RLO },
      { GateTypeInternal.PCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.PContact, Mc7RegisterSet.RLO },
      { GateTypeInternal.PolymorphicCallBoxGate, Mc7RegisterSet.RLO },
      { GateTypeInternal.PolymorphicNoENOCallBoxGate, Mc7RegisterSet.NONE },
      { GateTypeInternal.PtCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.RBitfield, Mc7RegisterSet.NONE },
      { GateTypeInternal.RCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.Replace, Mc7RegisterSet.NONE },
      { GateTypeInternal.ResetIECTimerCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.Return, Mc7RegisterSet.NONE },
      { GateTypeInternal.ReturnFalse, Mc7RegisterSet.NONE },
      { GateTypeInternal.ReturnTrue, Mc7RegisterSet.NONE },
      { GateTypeInternal.ReturnValue, Mc7RegisterSet.NONE },
      { GateTypeInternal.Right, Mc7RegisterSet.NONE },
      { GateTypeInternal.Rl, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Rla, Mc7RegisterSet.NONE },
      { GateTypeInternal.Round, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Rr, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Rra, Mc7RegisterSet.NONE },
      { GateTypeInternal.Rs, Mc7RegisterSet.NONE },
      { GateTypeInternal.S_Comp, Mc7RegisterSet.NONE },
      { GateTypeInternal.S_Move, Mc7RegisterSet.NONE },
      { GateTypeInternal.Save, Mc7RegisterSet.NONE },
      { GateTypeInternal.SBitfield, Mc7RegisterSet.NONE },
      { GateTypeInternal.Scale, Mc7RegisterSet.NONE },
      { GateTypeInternal.ScCoil, Mc7RegisterSet.RLO },
      { GateTypeInternal.SCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.Sd, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.SdCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.Se, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.SeCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.Sel, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Sf, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.SfCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.Shl, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Shr, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Sin, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.Sp, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.SpCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.Sqr, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.Sqrt, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.Sr, Mc7RegisterSet.NONE },
      { GateTypeInternal.Ss, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.SsCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.StringConvert, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Sub, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS |
        Mc7RegisterSet.OVERFLOW | Mc7RegisterSet.BIE },
      { GateTypeInternal.SvCoil, Mc7RegisterSet.NONE },
      { GateTypeInternal.Swap, Mc7RegisterSet.NONE },
      { GateTypeInternal.SwitchGate, Mc7RegisterSet.NONE },
      { GateTypeInternal.T_Add, Mc7RegisterSet.NONE },
      { GateTypeInternal.T_Combine, Mc7RegisterSet.NONE },
      { GateTypeInternal.T_Comp, Mc7RegisterSet.NONE },
      { GateTypeInternal.T_CONV, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.T_Diff, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.T_Sub, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Tab, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.TabOpenbranch, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.TabOperand, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Tan, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.TOF, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.TON, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.TONR, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.TP, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.TrCoil, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.Trunc, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.UoFlag, Mc7RegisterSet.NONE },
      { GateTypeInternal.Wire, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.AND, Mc7RegisterSet.RLO },
      { GateTypeInternal.Xor, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 }
    };
    #endregion

    #region Dictionaries

    /// <summary>
    /// NFL-Behavior der FLD-Gates.
    /// Gates, die hier nicht eingetragen sind, ignorieren das NFL.
    /// </summary>
    private readonly Dictionary<GateTypeInternal, NFLBehavior> m_NFLBehaviorDict = new Dictionary<GateTypeInternal, NFLBehavior>() {
      {GateTypeInternal.Abs, NFLBehavior.RESET},
      {GateTypeInternal.Acos, NFLBehavior.RESET},
      {GateTypeInternal.Add, NFLBehavior.RESET},
      {GateTypeInternal.And, NFLBehavior.RESET},
      {GateTypeInternal.Asin, NFLBehavior.RESET},
      {GateTypeInternal.Atan, NFLBehavior.RESET},
      {GateTypeInternal.CallBox, NFLBehavior.RESET},
      {GateTypeInternal.Cd, NFLBehavior.RESET},
      {GateTypeInternal.Ceil, NFLBehavior.RESET},
      {GateTypeInternal.Concat, NFLBehavior.RESET},
      {GateTypeInternal.Convert, NFLBehavior.RESET},
      {GateTypeInternal.S_Conv, NFLBehavior.RESET},
      {GateTypeInternal.Cos, NFLBehavior.RESET},
      {GateTypeInternal.CTD, NFLBehavior.RESET},
      {GateTypeInternal.CTU, NFLBehavior.RESET},
      {GateTypeInternal.CTUD, NFLBehavior.RESET},
      {GateTypeInternal.Cu, NFLBehavior.RESET},
      {GateTypeInternal.Cud, NFLBehavior.RESET},
      {GateTypeInternal.Dec, NFLBehavior.RESET},
      {GateTypeInternal.Deco, NFLBehavior.RESET},
      {GateTypeInternal.Delete, NFLBehavior.RESET},
      {GateTypeInternal.Demux, NFLBehavior.RESET},
      {GateTypeInternal.Div, NFLBehavior.RESET},
      {GateTypeInternal.Enco, NFLBehavior.RESET},
      {GateTypeInternal.Exp, NFLBehavior.RESET},
      {GateTypeInternal.Expt, NFLBehavior.RESET},
      {GateTypeInternal.FieldRead, NFLBehavior.RESET},
      {GateTypeInternal.FieldWrite, NFLBehavior.RESET},
      {GateTypeInternal.FillBlockI, NFLBehavior.RESET},
      {GateTypeInternal.FillBlockU, NFLBehavior.RESET},
      {GateTypeInternal.Find, NFLBehavior.RESET},
      {GateTypeInternal.Floor, NFLBehavior.RESET},
      {GateTypeInternal.Frac, NFLBehavior.RESET},
      {GateTypeInternal.Inc, NFLBehavior.RESET},
      {GateTypeInternal.InRange, NFLBehavior.RESET},
      {GateTypeInternal.Insert, NFLBehavior.RESET},
      {GateTypeInternal.Inv, NFLBehavior.RESET},
      {GateTypeInternal.Left, NFLBehavior.RESET},
      {GateTypeInternal.Len, NFLBehavior.RESET},
      {GateTypeInternal.Limit, NFLBehavior.RESET},
      {GateTypeInternal.Ln, NFLBehavior.RESET},
      {GateTypeInternal.LREFGate, NFLBehavior.RESET},
      {GateTypeInternal.Max, NFLBehavior.RESET},
      {GateTypeInternal.MAX_LEN, NFLBehavior.RESET},
      {GateTypeInternal.Mid, NFLBehavior.RESET},
      {GateTypeInternal.Min, NFLBehavior.RESET},
      {GateTypeInternal.Mod, NFLBehavior.RESET},
      {GateTypeInternal.Move, NFLBehavior.RESET},
      {GateTypeInternal.MoveBlockI, NFLBehavior.RESET},
      {GateTypeInternal.MoveBlockU, NFLBehavior.RESET},
      {GateTypeInternal.Mul, NFLBehavior.RESET},
      {GateTypeInternal.Mux, NFLBehavior.RESET},
      {GateTypeInternal.Neg, NFLBehavior.RESET},
      {GateTypeInternal.Normalize, NFLBehavior.RESET},
      {GateTypeInternal.Or, NFLBehavior.RESET},
      {GateTypeInternal.OutRange, NFLBehavior.RESET},
      {GateTypeInternal.PolymorphicCallBoxGate, NFLBehavior.RESET},
      {GateTypeInternal.PolymorphicNoENOCallBoxGate, NFLBehavior.RESET},
      {GateTypeInternal.RBitfield, NFLBehavior.RESET},
      {GateTypeInternal.Replace, NFLBehavior.RESET},
      {GateTypeInternal.Right, NFLBehavior.RESET},
      {GateTypeInternal.Rl, NFLBehavior.RESET},
      {GateTypeInternal.Rla, NFLBehavior.RESET},
      {GateTypeInternal.Round, NFLBehavior.RESET},
      {GateTypeInternal.Rr, NFLBehavior.RESET},
      {GateTypeInternal.Rra, NFLBehavior.RESET},
      {GateTypeInternal.S_Comp, NFLBehavior.RESET},
      {GateTypeInternal.S_Move, NFLBehavior.RESET},
      {GateTypeInternal.SBitfield, NFLBehavior.RESET},
      {GateTypeInternal.Scale, NFLBehavior.RESET},
      {GateTypeInternal.Sd, NFLBehavior.RESET},
      {GateTypeInternal.Se, NFLBehavior.RESET},
      {GateTypeInternal.Sel, NFLBehavior.RESET},
      {GateTypeInternal.Sf, NFLBehavior.RESET},
      {GateTypeInternal.Shl, NFLBehavior.RESET},
      {GateTypeInternal.Shr, NFLBehavior.RESET},
      {GateTypeInternal.Sin, NFLBehavior.RESET},
      {GateTypeInternal.Sp, NFLBehavior.RESET},
      {GateTypeInternal.Sqr, NFLBehavior.RESET},
      {GateTypeInternal.Sqrt, NFLBehavior.RESET},
      {GateTypeInternal.Ss, NFLBehavior.RESET},
      {GateTypeInternal.StringConvert, NFLBehavior.RESET},
      {GateTypeInternal.Sub, NFLBehavior.RESET},
      {GateTypeInternal.Swap, NFLBehavior.RESET},
      {GateTypeInternal.T_Add, NFLBehavior.RESET},
      {GateTypeInternal.T_Combine, NFLBehavior.RESET},
      {GateTypeInternal.T_Comp, NFLBehavior.RESET},
      {GateTypeInternal.T_CONV, NFLBehavior.RESET},
      {GateTypeInternal.T_Diff, NFLBehavior.RESET},
      {GateTypeInternal.T_Sub, NFLBehavior.RESET},
      {GateTypeInternal.Tan, NFLBehavior.RESET},
      {GateTypeInternal.TOF, NFLBehavior.RESET},
      {GateTypeInternal.TON, NFLBehavior.RESET},
      {GateTypeInternal.TONR, NFLBehavior.RESET},
      {GateTypeInternal.TP, NFLBehavior.RESET},
      {GateTypeInternal.Trunc, NFLBehavior.RESET},
      {GateTypeInternal.Xor, NFLBehavior.RESET},
      {GateTypeInternal.INCLUSIVE_OR, NFLBehavior.SET},
      {GateTypeInternal.EXLUSIVE_OR, NFLBehavior.SET},
      {GateTypeInternal.AND, NFLBehavior.SET},
      {GateTypeInternal.NAND, NFLBehavior.SET},
      {GateTypeInternal.PBox, NFLBehavior.SET},
      {GateTypeInternal.NBox, NFLBehavior.SET},
      {GateTypeInternal.PContact, NFLBehavior.SET},
      {GateTypeInternal.NContact, NFLBehavior.SET},
      {GateTypeInternal.Contact, NFLBehavior.SET},
      {GateTypeInternal.Coil, NFLBehavior.RESET},
      {GateTypeInternal.SCoil, NFLBehavior.RESET},
      {GateTypeInternal.RCoil, NFLBehavior.RESET},
      {GateTypeInternal.ResetIECTimerCoil, NFLBehavior.RESET},
      {GateTypeInternal.CdCoil, NFLBehavior.RESET},
      {GateTypeInternal.CuCoil, NFLBehavior.RESET},
      {GateTypeInternal.CoilTOF, NFLBehavior.RESET},
      {GateTypeInternal.CoilTON, NFLBehavior.RESET},
      {GateTypeInternal.CoilTONR, NFLBehavior.RESET},
      {GateTypeInternal.CoilTP, NFLBehavior.RESET},
      {GateTypeInternal.PtCoil, NFLBehavior.RESET},
      {GateTypeInternal.ScCoil, NFLBehavior.RESET},
      {GateTypeInternal.SdCoil, NFLBehavior.RESET},
      {GateTypeInternal.SeCoil, NFLBehavior.RESET},
      {GateTypeInternal.SfCoil, NFLBehavior.RESET},
      {GateTypeInternal.SpCoil, NFLBehavior.RESET},
      {GateTypeInternal.SsCoil, NFLBehavior.RESET},
      {GateTypeInternal.Jump, NFLBehavior.RESET},
      {GateTypeInternal.JumpNot, NFLBehavior.RESET},
      {GateTypeInternal.Return, NFLBehavior.RESET},
      {GateTypeInternal.EqFlag, NFLBehavior.SET},
      {GateTypeInternal.NeFlag, NFLBehavior.SET},
      {GateTypeInternal.LtFlag, NFLBehavior.SET},
      {GateTypeInternal.LeFlag, NFLBehavior.SET},
      {GateTypeInternal.GtFlag, NFLBehavior.SET},
      {GateTypeInternal.GeFlag, NFLBehavior.SET},
      {GateTypeInternal.OvFlag, NFLBehavior.SET},
      {GateTypeInternal.OsFlag, NFLBehavior.SET},
      {GateTypeInternal.UoFlag, NFLBehavior.SET},
      {GateTypeInternal.BrFlag, NFLBehavior.SET},
      {GateTypeInternal.FcCoil, NFLBehavior.RESET}
    };
    #endregion

    #region IFLDInstructionAnalyzer Members

    /// <summary>
    /// Gibt alle Register zurück, die von einem FLD-Gate gelesen werden.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <returns>Die Register</returns>
    public virtual Mc7RegisterSet GetRegUse(IFLDPart fldPart) {
      // The result is a bit combination of Mc7RegisterSet values taken unchanged from the read
      // table. For example, an Add gate yields ACCU1, ACCU2 and BIE together, a Move gate yields
      // only ACCU1, and an OpenDB gate yields NONE.
      Mc7RegisterSet regUse;
      // The key comes from GetActGateTypeOfPart, which returns the same GateFacade.GateType that
      // the error message below prints, so the message names the key that was missing.
      GateTypeInternal fldGateType = GetActGateTypeOfPart(fldPart);
      // A missing key is an error here, not a default. Callers that may meet unlisted gate types
      // can ask IsInUseSet first. Entries added later through ChangeRegisterForUseAndDef with READ
      // or READ_WRITE count as present.
      if(!m_FLDGateRegUse.TryGetValue(fldGateType, out regUse)) {
        throw new ControlFlowGraphException(string.Format("FLDGateRegUse doesn't contain a definition for GateType {0}", fldPart.GateFacade.GateType));
      }
      // NONE is a valid answer and means the gate reads none of the tracked registers, which is
      // different from the exception thrown for an unknown type.
      return regUse;
    }

    /// <summary>
    /// Gibt alle Register zurück, die von einem FLD-Gate geschrieben werden.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <returns>Die Register</returns>
    public virtual Mc7RegisterSet GetRegDef(IFLDPart fldPart) {
      // Mirrors GetRegUse but uses the written table. For Add the answer is ACCU1, ACCU2, NFL,
      // STATUS, OVERFLOW and BIE. For a comparison such as Eq it is NFL, STATUS and RLO. For
      // OpenDB it is DB_NUM, while its read set is NONE.
      Mc7RegisterSet mc7RegSet;
      // Uses the same lookup key as GetRegUse, so a gate's read set and write set are always taken
      // for the same gate type.
      GateTypeInternal fldGateType = GetActGateTypeOfPart(fldPart);
      // Throws for types absent from the written table, and IsInDefSet tests the same condition
      // beforehand. ChangeRegisterForUseAndDef with WRITE adds only to this table and READ only to
      // the other, so after such calls a type can be present in one table and absent from the
      // other.
      if(!m_FLDGateRegDef.TryGetValue(fldGateType, out mc7RegSet)) {
        throw new ControlFlowGraphException(string.Format("FLDGateRegSet doesn't contain a definition for GateType {0}", fldPart.GateFacade.GateType));
      }
      // NONE, as for Coil or Move, means the gate writes none of the tracked registers.
      return mc7RegSet;
    }

    /// <summary>
    /// Gibt zu einem FLD-Gate das Verhalten bezüglich des NFL zurück.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <returns>die Art der Behandlung des NFL</returns>
    public virtual NFLBehavior GetNFLBehavior(IFLDPart fldPart) {
      // Unlike the register queries, this lookup never throws for an unknown type. It also reads
      // GateFacade.GateType directly instead of going through GetActGateTypeOfPart.
      NFLBehavior retVal;
      // The NFL table holds only RESET and SET values, and any type absent from it is treated as
      // ignoring the NFL. Eq, Ne and the other plain comparators, Calc, Undef, TrCoil and the Mcr
      // gates have no entry, so they come back as IGNORE.
      if(!m_NFLBehaviorDict.TryGetValue(fldPart.GateFacade.GateType, out retVal)) {
        // The explicit IGNORE is what gives unlisted gates a defined answer. Without it they would
        // get whatever default TryGetValue leaves in retVal.
        retVal = NFLBehavior.IGNORE;
      }
      // Examples: Add returns RESET, Contact returns SET and Eq returns IGNORE.
      return retVal;
    }

    /// <summary>
    /// Gibt bei einem FLD-Gate zurück, ob es vom NFL abhängt.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <returns>true oder false</returns>
    public virtual bool IsNFLSensitive(IFLDPart fldPart) {
      // The answer depends only on the gate type. Neither the part's wiring nor the NFL table is
      // consulted.
      bool nflSensitive;
      // Only these five gate types depend on the NFL. Other types listed as SET in the NFL
      // dictionary, such as the flag gates EqFlag to OsFlag, still report false here. Setting the flag and
      // depending on it are answered separately.
      switch(fldPart.GateFacade.GateType) {
        // All five of these types return SET from GetNFLBehavior, but the reverse does not hold.
        // PContact, NContact, PBox and NBox are also SET in the NFL table, yet they fall to the
        // default branch and report false.
        case GateTypeInternal.INCLUSIVE_OR:
        case GateTypeInternal.EXLUSIVE_OR:
        case GateTypeInternal.AND:
        case GateTypeInternal.NAND:
        case GateTypeInternal.Contact:
          nflSensitive = true;
          break;
        // Every other type, including Undef and types missing from all tables, is reported as not
        // sensitive, and no error is raised.
        default:
          nflSensitive = false;
          break;
      }
      return nflSensitive;
    }


    /// <summary>
    /// Prüft, ob das Fld-Gate im Register-Use-Set enthalten ist.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <returns>bool</returns>
    public virtual bool IsInUseSet(IFLDPart fldPart){
      // Only tests whether the read table has a key for the gate type, which lets callers avoid
      // the exception that GetRegUse raises for unknown types. A gate whose entry is NONE still
      // counts as contained.
      return m_FLDGateRegUse.ContainsKey(fldPart.GateFacade.GateType);
    }

    /// <summary>
    /// Prüft, ob das Fld-Gate im Register-Definition-Set enthalten ist.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <returns>bool</returns>
    public virtual bool IsInDefSet(IFLDPart fldPart) {
      // Performs the same test against the written table and matches the condition under which
      // GetRegDef throws. The result can differ from IsInUseSet after ChangeRegisterForUseAndDef
      // has added a type with only READ or only WRITE.
      return m_FLDGateRegDef.ContainsKey(fldPart.GateFacade.GateType);
    }

    /// <summary>
    /// Prüft, ob das Fld-Gate laut Behavior-Dictionary den Akku liest.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <param name="behaviorDict">Das Dictionary, aus dem das Ergebnis geholt wird</param>
    /// <returns>bool</returns>
    public static bool AccuUse(IFLDPart fldPart, IDictionary<GateTypeInternal, RegisterBehavior> behaviorDict) {
      // Because this method is static, it works only on the dictionary passed in. It never sees
      // this instance's register tables or any changes made through ChangeRegisterForUseAndDef.
      RegisterBehavior regBehavior;
      // A gate type absent from behaviorDict is reported as not reading the accumulator.
      if(behaviorDict.TryGetValue(fldPart.GateFacade.GateType, out regBehavior)) {
        switch(regBehavior) {
          // READ_IF_NULL_OPERAND is the one recorded behavior that yields false here.
          case RegisterBehavior.READ_IF_NULL_OPERAND:
            return false;
          // Every other recorded behavior yields true, whether it is READ, WRITE or READ_WRITE. So
          // a gate mapped to WRITE gets true from both AccuUse and AccuDef.
          default:
            return true;
        }
      }
      // Reached only when the gate type has no entry in behaviorDict.
      return false;
    }

    /// <summary>
    /// Prüft, ob das Fld-Gate laut Behavior-Dictionary den Akku schreibt.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <param name="behaviorDict">Das Dictionary, aus dem das Ergebnis geholt wird</param>
    /// <returns>bool</returns>
    public static bool AccuDef(IFLDPart fldPart, IDictionary<GateTypeInternal, RegisterBehavior> behaviorDict) {
      // Also static and reads only the caller's dictionary. It accepts only two behaviors as
      // writing, so a gate mapped to READ gets true from AccuUse but false from AccuDef.
      RegisterBehavior regBehavior;
      // retVal starts as false, so an absent gate type and a non-writing behavior both fall
      // through to false without extra branches.
      bool retVal = false;
      if(behaviorDict.TryGetValue(fldPart.GateFacade.GateType, out regBehavior)) {
        switch(regBehavior) {
          // READ_WRITE and WRITE both count as writing. READ and READ_IF_NULL_OPERAND go to the
          // default branch and leave retVal false.
          case RegisterBehavior.READ_WRITE:
          case RegisterBehavior.WRITE:
            retVal = true;
            break;
          default:
            break;
        }
      }
      return retVal;
    }

    /// <summary>
    /// Ändert für einen FLD-Gate-Typ die Register und die spezifische Nutzung.
    /// </summary>
    /// <param name="fldGateType">FLD-Gate</param>
    /// <param name="registers">betroffene Register</param>
    /// <param name="behaviorType">Geschriebenes oder gelesenes Register</param>
    public void ChangeRegisterForUseAndDef(GateTypeInternal fldGateType, Mc7RegisterSet registers, RegisterBehavior behaviorType) {
      // Modifies the instance tables that GetRegUse, GetRegDef, IsInUseSet and IsInDefSet read.
      // The change applies only to this analyzer and only to queries made after the call. The
      // given set replaces the old entry entirely and is not merged with it.
      switch(behaviorType) {
        case RegisterBehavior.READ:
          // Assigning through the indexer replaces an existing entry or adds a new key. This can
          // register a gate type the read table did not list before, after which GetRegUse no
          // longer throws for it.
          m_FLDGateRegUse[fldGateType] = registers;
          break;
        // WRITE touches only the written table, and the read entry for the type keeps its previous
        // value.
        case RegisterBehavior.WRITE:
          m_FLDGateRegDef[fldGateType] = registers;
          break;
        // Both tables receive the same set, so afterwards the gate reads and writes exactly the
        // same registers. For example, passing ACCU1 with READ_WRITE for Move makes both GetRegUse
        // and GetRegDef return ACCU1, where the write set was NONE before.
        case RegisterBehavior.READ_WRITE:
          m_FLDGateRegUse[fldGateType] = registers;
          m_FLDGateRegDef[fldGateType] = registers;
          break;
        // READ_IF_NULL_OPERAND is accepted without error but changes neither table, so the call
        // has no effect for it.
        case RegisterBehavior.READ_IF_NULL_OPERAND:
          break;
        // Any value outside the four handled members, such as an arbitrary integer cast to
        // RegisterBehavior, raises InvalidEnumArgumentException. The exception names the
        // parameter, the raw integer value and the enum type.
        default:
          throw new InvalidEnumArgumentException("behaviorType", (int)behaviorType, typeof(RegisterBehavior));
      }
    }


    #endregion


    #region private Methoden
    /// <summary>
    /// Liefert den Gate-Typ eines FLD-Gates.
    /// </summary>
    /// <param name="fldPart">FLD-Gate</param>
    private GateTypeInternal GetActGateTypeOfPart(IFLDPart fldPart) {
      // Only GetRegUse and GetRegDef use this method; every other method reads GateFacade.GateType
      // directly. Changing the key mapping here would therefore affect only the two register
      // queries.
      return fldPart.GateFacade.GateType; 
    }

    #endregion

    #region protected Methoden

    /// <summary>
    /// Liefert den Vorgänger eines FLD-Operanden.
    /// </summary>
    /// <param name="conInput">Die Operand-Verbindung als Eingang</param>
    /// <returns>den Vorgänger oder null</returns>
    protected IFLDPart GetPreviousPartOfConnection(IFLDPartConnection conInput) {
      // Returns null both when there is nothing to search and when the wire has no driving pin.
      // Callers cannot tell these two cases apart.
      IFLDPart retval = null;
      // A null connection or an unwired pin ends the search at once with null.
      if(conInput != null && conInput.Wire != null) {
        // The wire's connection list includes conInput itself, but that connection has an input
        // pin, so the direction test below skips it.
        foreach(IFLDPartConnection conn in conInput.Wire.AccessHelper.GetPartConnections()) {
          // The part whose pin points out of it is the one driving the wire, which makes it the
          // predecessor.
          if(conn.Pin.Dir == PinDirection.out_) {
            // The first output pin in enumeration order wins. If a wire had more than one, the
            // break means the later ones are never seen.
            retval = conn.Part;
            break;
          }
        }
      }
      return retval;
    }

    /// <summary>
    /// Verifiziert, ob ein FLD-Operand einem ContactGate gleicht.
    /// </summary>
    /// <param name="actPart">Der FLD-Operand</param>
    /// <returns>true oder false</returns>
    protected bool IsPartSimiliarAsContact(IFLDPart actPart) {
      // A pure type test used to classify neighbouring parts as contact-like. It reads no wiring
      // and no lookup table.
      bool retval = false;
      // A null part is reported as not contact-like. Callers can therefore pass the null result of
      // GetPreviousPartOfConnection or GetNextPartOfConnection straight in.
      if(actPart != null) {
        // These gate types are treated as behaving like a contact. The list is kept apart from the
        // NFL tables. For example, the comparators Eq to Le are listed here although they have no NFL
        // entry and so report IGNORE.
        switch(actPart.GateFacade.GateType) {
          // NAND is the only logic combiner in this list. AND, INCLUSIVE_OR and EXLUSIVE_OR fall
          // to the default and return false, even though IsNFLSensitive reports them as sensitive.
          case GateTypeInternal.NAND:
          case GateTypeInternal.Eq:
          case GateTypeInternal.Ne:
          case GateTypeInternal.Gt:
          case GateTypeInternal.Lt:
          case GateTypeInternal.Ge:
          case GateTypeInternal.Le:
          case GateTypeInternal.PContact:
          case GateTypeInternal.NContact:
          case GateTypeInternal.Contact:
          case GateTypeInternal.EqFlag:
          case GateTypeInternal.NeFlag:
          case GateTypeInternal.GtFlag:
          case GateTypeInternal.LtFlag:
          case GateTypeInternal.GeFlag:
          case GateTypeInternal.LeFlag:
          // Among the flag gates, UoFlag, BrFlag and OvFlag are included but OsFlag is not, so an
          // OsFlag part returns false.
          case GateTypeInternal.UoFlag:
          case GateTypeInternal.BrFlag:
          case GateTypeInternal.OvFlag:
            retval = true;
            break;
          // All other types, including every coil, timer, counter and arithmetic box, are not
          // contact-like.
          default:
            retval = false;
            break;
        }
      }
      return retval;
    }

    /// <summary>
    /// Liefert den Nachfolger eines FLD-Operanden.
    /// </summary>
    /// <param name="conOutput">Die Operand-Verbindung als Ausgang</param>
    /// <returns>den Nachfolger oder null</returns>
    protected IFLDPart GetNextPartOfConnection(IFLDPartConnection conOutput) {
      // The counterpart to GetPreviousPartOfConnection: starting from an output connection, it
      // follows the wire forward to a consuming part.
      IFLDPart retval = null;
      // A null connection or an unwired output gives null without any search.
      if(conOutput != null && conOutput.Wire != null) {
        // conOutput's own entry on the wire has an output pin, so the direction test below skips
        // it.
        foreach(IFLDPartConnection conn in conOutput.Wire.AccessHelper.GetPartConnections()) {
          // A pin pointing into its part marks a consumer of the wire.
          if(conn.Pin.Dir == PinDirection.in_) {
            // When the wire fans out to several inputs, only the first consumer in enumeration
            // order is returned, and the rest are ignored.
            retval = conn.Part;
            break;
          }
        }
      }
      return retval;
    }

    /// <summary>
    /// Geht alle Eingangsverbindungen eines FLD-Operanden durch
    /// und liefert SET, wenn ein Eingang unbeschaltet ist oder von einem Gate anderen Typs kommt.
    /// </summary>
    /// <param name="fldPart">Der FLD-Operand</param>
    /// <returns>SET oder IGNORE</returns>
    protected NFLBehavior CheckAllInputConnectionsOfPart(IFLDPart fldPart) {
      // Starts from IGNORE, which is kept only when no input decides otherwise. A part with no
      // input connections at all therefore yields IGNORE.
      NFLBehavior retVal = NFLBehavior.IGNORE;
      // This lists all connections of the part, outputs included. The direction test below is what
      // restricts the check to inputs.
      foreach(var connInput in fldPart.AccessHelper.GetConnections()){
        if(connInput.Pin.IsInDir) {
          // Each input is traced back across its wire to the part driving it, or to null if there
          // is none.
          IFLDPart prePart = GetPreviousPartOfConnection(connInput);
          // An input driven by a gate of a different type sets the result to SET and ends the
          // loop, because no later input can change it back. For example, an AND part fed by a
          // Contact returns SET at that input.
          if((prePart != null) && (prePart.GateFacade.GateType != fldPart.GateFacade.GateType)) {
            retVal = NFLBehavior.SET;
            break;
          } else if(prePart == null) {
            retVal = NFLBehavior.SET;
          }
        }
      }
      // IGNORE is returned only if every input is driven by a part of the same gate type. For
      // example, an AND fed only by two other AND parts yields IGNORE. This method returns only
      // SET or IGNORE, never RESET.
      return retVal;
    }

    #endregion
  }
}
