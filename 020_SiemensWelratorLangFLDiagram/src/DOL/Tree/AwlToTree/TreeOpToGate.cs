/*
 * Maps each tree operation to an internal gate type through a dictionary that is filled once in
 * the constructor. Typed variants of one operation (Int, Dint, Real, Word, Dword) collapse onto a
 * single gate, so the gate alone does not preserve the operand type. The two-argument indexer adds
 * a statement condition. A recognised status condition yields its flag gate whatever the operation
 * is. Otherwise the lookup falls back to the dictionary and returns Undef for an unknown operation
 * instead of throwing.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using System.Collections.Generic;

    internal class TreeOpToGate : Dictionary<TreeOp, GateTypeInternal>
    {
        // Construction of the object and initialization of the mapping map.
        public TreeOpToGate()
        {
            // Dictionary.Add throws on a duplicate key, so each TreeOp may be listed only once, or
            // construction fails. NoOp, Connector, Root and Uroot all map to Undef, so an Undef
            // result cannot tell them apart from an unlisted operation.
            Add(TreeOp.NoOp, GateTypeInternal.Undef);
            Add(TreeOp.Or, GateTypeInternal.O);
            Add(TreeOp.And, GateTypeInternal.A);
            Add(TreeOp.Tab, GateTypeInternal.Tab);
            Add(TreeOp.Sr, GateTypeInternal.Sr);
            Add(TreeOp.Rs, GateTypeInternal.Rs);
            // The timer names are shifted rather than matched: Si gives Sp, Sv gives Se, Se gives
            // Sd and Sa gives Sf. TreeOp.Se therefore does not produce GateTypeInternal.Se.
            Add(TreeOp.Si, GateTypeInternal.Sp);
            Add(TreeOp.Sv, GateTypeInternal.Se);
            Add(TreeOp.Se, GateTypeInternal.Sd);
            Add(TreeOp.Ss, GateTypeInternal.Ss);
            Add(TreeOp.Sa, GateTypeInternal.Sf);
            Add(TreeOp.Cud, GateTypeInternal.Cud);
            Add(TreeOp.Cu, GateTypeInternal.Cu);
            Add(TreeOp.Cd, GateTypeInternal.Cd);
            Add(TreeOp.Mov, GateTypeInternal.Move);
            // Int, Dint and Real arithmetic share one gate each (Add, Sub, Mul, Div), which drops
            // the operand width.
            Add(TreeOp.AddInt, GateTypeInternal.Add);
            Add(TreeOp.AddDint, GateTypeInternal.Add);
            Add(TreeOp.AddReal, GateTypeInternal.Add);
            Add(TreeOp.SubInt, GateTypeInternal.Sub);
            Add(TreeOp.SubDint, GateTypeInternal.Sub);
            Add(TreeOp.SubReal, GateTypeInternal.Sub);
            Add(TreeOp.MultInt, GateTypeInternal.Mul);
            Add(TreeOp.MultDint, GateTypeInternal.Mul);
            Add(TreeOp.MultReal, GateTypeInternal.Mul);
            Add(TreeOp.DivInt, GateTypeInternal.Div);
            Add(TreeOp.DivDint, GateTypeInternal.Div);
            Add(TreeOp.DivReal, GateTypeInternal.Div);
            Add(TreeOp.ModDint, GateTypeInternal.Mod);
            Add(TreeOp.ShlWord, GateTypeInternal.Shl);
            Add(TreeOp.ShlDword, GateTypeInternal.Shl);
            Add(TreeOp.ShrWord, GateTypeInternal.Shr);
            Add(TreeOp.ShrDword, GateTypeInternal.Shr);
            // The Shrs variants map to the same Shr gate as the plain shift-right variants.
            Add(TreeOp.ShrsWord, GateTypeInternal.Shr);
            Add(TreeOp.ShrsDword, GateTypeInternal.Shr);
            Add(TreeOp.RolDword, GateTypeInternal.Rl);
            Add(TreeOp.RorDword, GateTypeInternal.Rr);
            // Word and Dword logic maps to And, Or and Xor. These are separate gates from the
            // bit-logic A, O and X used for TreeOp.And, Or and Xor.
            Add(TreeOp.WandWord, GateTypeInternal.And);
            Add(TreeOp.WandDword, GateTypeInternal.And);
            Add(TreeOp.WorWord, GateTypeInternal.Or);
            Add(TreeOp.WorDword, GateTypeInternal.Or);
            Add(TreeOp.WxorWord, GateTypeInternal.Xor);
            Add(TreeOp.WxorDword, GateTypeInternal.Xor);
            Add(TreeOp.Sin, GateTypeInternal.Sin);
            Add(TreeOp.Cos, GateTypeInternal.Cos);
            Add(TreeOp.Tan, GateTypeInternal.Tan);
            Add(TreeOp.Asin, GateTypeInternal.Asin);
            Add(TreeOp.Acos, GateTypeInternal.Acos);
            Add(TreeOp.Atan, GateTypeInternal.Atan);
            Add(TreeOp.AbsReal, GateTypeInternal.Abs);
            Add(TreeOp.Xor, GateTypeInternal.X);
            Add(TreeOp.Sqr, GateTypeInternal.Sqr);
            Add(TreeOp.Sqrt, GateTypeInternal.Sqrt);
            Add(TreeOp.Ln, GateTypeInternal.Ln);
            Add(TreeOp.Exp, GateTypeInternal.Exp);
            Add(TreeOp.InvInt, GateTypeInternal.Inv);
            Add(TreeOp.InvDint, GateTypeInternal.Inv);
            Add(TreeOp.NegInt, GateTypeInternal.Neg);
            Add(TreeOp.NegDint, GateTypeInternal.Neg);
            Add(TreeOp.NegReal, GateTypeInternal.Neg);
            // All six conversions, BCD and numeric alike, share the single Convert gate.
            Add(TreeOp.BcdToInt, GateTypeInternal.Convert);
            Add(TreeOp.BcdToDint, GateTypeInternal.Convert);
            Add(TreeOp.IntToBcd, GateTypeInternal.Convert);
            Add(TreeOp.DintToBcd, GateTypeInternal.Convert);
            Add(TreeOp.DintToReal, GateTypeInternal.Convert);
            Add(TreeOp.IntToDint, GateTypeInternal.Convert);
            Add(TreeOp.Round, GateTypeInternal.Round);
            Add(TreeOp.Trunc, GateTypeInternal.Trunc);
            Add(TreeOp.Ceil, GateTypeInternal.Ceil);
            Add(TreeOp.Floor, GateTypeInternal.Floor);
            // The FB, FC, SFB and SFC box calls all become CallBox; the callee kind is not kept.
            Add(TreeOp.BoxCallFb, GateTypeInternal.CallBox);
            Add(TreeOp.BoxCallFc, GateTypeInternal.CallBox);
            Add(TreeOp.BoxCallSfb, GateTypeInternal.CallBox);
            Add(TreeOp.BoxCallSfc, GateTypeInternal.CallBox);
            // The typed comparisons here and the untyped ones further down share the same six
            // gates, so for example GtInt, GtReal, GtDint and Gt all give Gt.
            Add(TreeOp.GtInt, GateTypeInternal.Gt);
            Add(TreeOp.LtInt, GateTypeInternal.Lt);
            Add(TreeOp.NeInt, GateTypeInternal.Ne);
            Add(TreeOp.EqInt, GateTypeInternal.Eq);
            Add(TreeOp.GeInt, GateTypeInternal.Ge);
            Add(TreeOp.LeInt, GateTypeInternal.Le);
            Add(TreeOp.GtReal, GateTypeInternal.Gt);
            Add(TreeOp.LtReal, GateTypeInternal.Lt);
            Add(TreeOp.NeReal, GateTypeInternal.Ne);
            Add(TreeOp.EqReal, GateTypeInternal.Eq);
            Add(TreeOp.GeReal, GateTypeInternal.Ge);
            Add(TreeOp.LeReal, GateTypeInternal.Le);
            Add(TreeOp.GtDint, GateTypeInternal.Gt);
            Add(TreeOp.LtDint, GateTypeInternal.Lt);
            Add(TreeOp.NeDint, GateTypeInternal.Ne);
            Add(TreeOp.EqDint, GateTypeInternal.Eq);
            Add(TreeOp.GeDint, GateTypeInternal.Ge);
            Add(TreeOp.LeDint, GateTypeInternal.Le);
            Add(TreeOp.TrigPos, GateTypeInternal.PBox);
            Add(TreeOp.TrigNeg, GateTypeInternal.NBox);
            Add(TreeOp.RloPos, GateTypeInternal.PContact);
            Add(TreeOp.RloNeg, GateTypeInternal.NContact);
            Add(TreeOp.CoilSc, GateTypeInternal.ScCoil);
            // The timer coils follow the same shifted naming as the timer boxes: CoilSi gives
            // SpCoil, CoilSv gives SeCoil, CoilSe gives SdCoil and CoilSa gives SfCoil.
            Add(TreeOp.CoilSi, GateTypeInternal.SpCoil);
            Add(TreeOp.CoilSv, GateTypeInternal.SeCoil);
            Add(TreeOp.CoilSe, GateTypeInternal.SdCoil);
            Add(TreeOp.CoilSs, GateTypeInternal.SsCoil);
            Add(TreeOp.CoilSa, GateTypeInternal.SfCoil);
            Add(TreeOp.Contact, GateTypeInternal.Contact);
            Add(TreeOp.Eq, GateTypeInternal.Eq);
            Add(TreeOp.Ge, GateTypeInternal.Ge);
            Add(TreeOp.Le, GateTypeInternal.Le);
            Add(TreeOp.Gt, GateTypeInternal.Gt);
            Add(TreeOp.Lt, GateTypeInternal.Lt);
            Add(TreeOp.Ne, GateTypeInternal.Ne);
            // These status operations give the same flag gates that the indexer returns for the
            // matching Condition values.
            Add(TreeOp.Ovl, GateTypeInternal.OvFlag);
            Add(TreeOp.Ovs, GateTypeInternal.OsFlag);
            Add(TreeOp.Uo, GateTypeInternal.UoFlag);
            Add(TreeOp.Bie, GateTypeInternal.BrFlag);
            Add(TreeOp.Nop, GateTypeInternal.Nop);
            Add(TreeOp.Connector, GateTypeInternal.Undef);
            Add(TreeOp.Coil, GateTypeInternal.Coil);
            Add(TreeOp.CoilS, GateTypeInternal.SCoil);
            Add(TreeOp.CoilR, GateTypeInternal.RCoil);
            Add(TreeOp.CoilCu, GateTypeInternal.CuCoil);
            Add(TreeOp.CoilCd, GateTypeInternal.CdCoil);
            Add(TreeOp.CoilJmp, GateTypeInternal.Jump);
            Add(TreeOp.CoilJmpn, GateTypeInternal.JumpNot);
            Add(TreeOp.CoilCall, GateTypeInternal.FcCoil);
            Add(TreeOp.CoilRet, GateTypeInternal.Return);
            Add(TreeOp.CoilMcron, GateTypeInternal.McrOpen);
            Add(TreeOp.CoilMcroff, GateTypeInternal.McrClose);
            Add(TreeOp.CoilMcractivate, GateTypeInternal.Mcra);
            Add(TreeOp.CoilMcrdeactivate, GateTypeInternal.Mcrd);
            // CoilSet shares SCoil with CoilS, and CoilClear shares RCoil with CoilR.
            Add(TreeOp.CoilSet, GateTypeInternal.SCoil);
            Add(TreeOp.CoilClear, GateTypeInternal.RCoil);
            Add(TreeOp.CoilSave, GateTypeInternal.Save);
            Add(TreeOp.OpenDB, GateTypeInternal.OpenDB);
            Add(TreeOp.OpenDI, GateTypeInternal.OpenDI);
            Add(TreeOp.Root, GateTypeInternal.Undef);
            Add(TreeOp.Uroot, GateTypeInternal.Undef);
            Add(TreeOp.TabOperand, GateTypeInternal.TabOperand);
        }

        /// <summary>
        /// The statement condition takes precedence over the operation. For example, AddInt with
        /// Condition.Gt yields GtFlag, not Add, while AddInt with Condition.None yields Add.
        /// </summary>
        public GateTypeInternal this[TreeOp opIndex, Condition statementCond]
        {
            get
            {
                var gate = GateTypeInternal.Undef;

                // With no condition, this is a plain dictionary lookup that does not throw on an
                // unknown key.
                if (statementCond == Condition.None)
                {
                    // On a miss, TryGetValue leaves default(GateTypeInternal) in gate, which need
                    // not be Undef, so Undef is set explicitly.
                    if (!TryGetValue(opIndex, out gate))
                    {
                        gate = GateTypeInternal.Undef;
                    }
                }
                else
                {
                    // Each of these ten conditions maps straight to a flag gate, and opIndex is
                    // ignored.
                    switch (statementCond)
                    {
                        case Condition.Eq:
                            gate = GateTypeInternal.EqFlag;
                            break;
                        case Condition.Ne:
                            gate = GateTypeInternal.NeFlag;
                            break;
                        case Condition.Gt:
                            gate = GateTypeInternal.GtFlag;
                            break;
                        case Condition.Lt:
                            gate = GateTypeInternal.LtFlag;
                            break;
                        case Condition.Ge:
                            gate = GateTypeInternal.GeFlag;
                            break;
                        case Condition.Le:
                            gate = GateTypeInternal.LeFlag;
                            break;
                        case Condition.Uo:
                            gate = GateTypeInternal.UoFlag;
                            break;
                        case Condition.Bie:
                            gate = GateTypeInternal.BrFlag;
                            break;
                        case Condition.Ovl:
                            gate = GateTypeInternal.OvFlag;
                            break;
                        case Condition.Ovs:
                            gate = GateTypeInternal.OsFlag;
                            break;
                        // A condition outside the ten handled above is treated like None, so the
                        // result depends on the operation alone.
                        default:
                            gate = GateTypeInternal.Undef;
                            if (!TryGetValue(opIndex, out gate))
                            {
                                gate = GateTypeInternal.Undef;
                            }
                            break;
                    }
                }

                return gate;
            }
        }
    }
}
