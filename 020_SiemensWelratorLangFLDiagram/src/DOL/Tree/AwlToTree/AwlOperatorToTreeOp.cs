using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
    /// <summary>
    /// A class to get the corresponding <see cref="StlLadder.TreeOp"/> for a <see cref="StlLadder.AwlOperator"/>
    /// </summary>
    internal sealed class AwlOperatorToTreeOp : Dictionary<AwlOperator, TreeOp>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AwlOperatorToTreeOp"/> class.
        /// </summary>
        public AwlOperatorToTreeOp()
        {
            //
            // Binary
            //
            Add(AwlOperator.AvkEnd, TreeOp.And);
            // The Start and End forms map to the same tree operation; only IsNegated tells them
            // apart, so a new pair needs an entry in both places.
            Add(AwlOperator.AvkStart, TreeOp.And);

            // Same pairing as the And entries: one operation for both forms, negation taken from
            // IsNegated.
            Add(AwlOperator.OvkEnd, TreeOp.Or);
            Add(AwlOperator.OvkStart, TreeOp.Or);

            // Same pairing as the And entries: one operation for both forms, negation taken from
            // IsNegated.
            Add(AwlOperator.XOvkEnd, TreeOp.Xor);
            Add(AwlOperator.XOvkStart, TreeOp.Xor);

            //
            // Flipflops
            //
            // SetReset
            Add(AwlOperator.Sr, TreeOp.Sr);

            // ResetSet
            Add(AwlOperator.Rs, TreeOp.Rs);

            //
            // Coils
            //
            // Out
            Add(AwlOperator.Coil, TreeOp.Coil);

            // TrigPos
            Add(AwlOperator.TrigPos, TreeOp.TrigPos);

            // TrigNeg
            Add(AwlOperator.TrigNeg, TreeOp.TrigNeg);

            // CoilSv
            Add(AwlOperator.CoilSv, TreeOp.CoilSv);

            // CoilSa
            Add(AwlOperator.CoilSa, TreeOp.CoilSa);

            // CoilSs
            Add(AwlOperator.CoilSs, TreeOp.CoilSs);

            // CoilSe
            Add(AwlOperator.CoilSe, TreeOp.CoilSe);

            // CoilSi
            Add(AwlOperator.CoilSi, TreeOp.CoilSi);

            // CoilCD
            Add(AwlOperator.Cd, TreeOp.Cd);

            // CoilCU
            Add(AwlOperator.Cu, TreeOp.Cu);

            //
            // with data
            //
            // BoxCall
            Add(AwlOperator.TlOpUc, TreeOp.CoilCall);

            // CallFwCall
            Add(AwlOperator.TlOpAc, TreeOp.CoilCall);

            // OpenDBNo
            Add(AwlOperator.OpenDi, TreeOp.OpenDI);

            // OpenDB
            Add(AwlOperator.OpenDb, TreeOp.OpenDB);

            //
            // Jumps
            //
            // JmpTrRlo==1
            Add(AwlOperator.InternalJc, TreeOp.CoilJmp);

            // JmpTrRlo==1
            Add(AwlOperator.Jc, TreeOp.CoilJmp);

            // JmpTrRlo==0
            Add(AwlOperator.Jcn, TreeOp.CoilJmpn);

            // JmpTrRlo==0
            Add(AwlOperator.Jnb, TreeOp.CoilJmpn);

            // JmpAlways
            Add(AwlOperator.Jump, TreeOp.CoilJmp);

            // JmpRelTrRlo==1
            Add(AwlOperator.Jl, TreeOp.CoilJmp);

            // JmpAbsTrRlo==1
            Add(AwlOperator.Jlj, TreeOp.CoilJmp);

            // JmpAbsTrRlo==1
            Add(AwlOperator.InternalJLabelD, TreeOp.CoilJmp);

            // JmpAbsTrRlo==1
            Add(AwlOperator.MacroJlabelD, TreeOp.CoilJmp);

            // EvaluateTransition
            Add(AwlOperator.EvalTrans, TreeOp.CoilJmp);

            // Operations
            //
            // JmpTrRlo==0
            Add(AwlOperator.Jbi, TreeOp.CoilJmpn);

            // JmpTrRlo==0
            Add(AwlOperator.Jnbi, TreeOp.CoilJmpn);

            // JmpTrRlo==1
            Add(AwlOperator.InternalBidi, TreeOp.CoilJmp);

            // Bidi
            Add(AwlOperator.Jbi2, TreeOp.CoilJmp);

            // InternalBene
            Add(AwlOperator.InternalBene, TreeOp.CoilJmp);

            //
            // Shifts
            //
            // Shl_D
            Add(AwlOperator.Shl_D, TreeOp.ShlDword);

            // Shl_W
            Add(AwlOperator.Shl_W, TreeOp.ShlWord);

            // Shr_D
            Add(AwlOperator.Shr_D, TreeOp.ShrDword);

            // Shr_W
            Add(AwlOperator.Shr_W, TreeOp.ShrWord);

            // ShrSign_D
            Add(AwlOperator.ShrSign_D, TreeOp.ShrsDword);

            // ShrSign_W
            Add(AwlOperator.ShrSign_W, TreeOp.ShrsWord);

            // Rol_D
            Add(AwlOperator.Rol_D, TreeOp.RolDword);

            // Ror_D
            Add(AwlOperator.Ror_D, TreeOp.RorDword);

            //
            // Words
            //
            // AndW
            Add(AwlOperator.WAndW, TreeOp.WandWord);

            // OrW
            Add(AwlOperator.WOrW, TreeOp.WorWord);

            // XorW
            Add(AwlOperator.WXOrW, TreeOp.WxorWord);

            // AndD
            Add(AwlOperator.WAndD, TreeOp.WandDword);

            // OrD
            Add(AwlOperator.WOrD, TreeOp.WorDword);

            // XorD
            Add(AwlOperator.WXOrD, TreeOp.WxorDword);

            //
            // Binary
            //
            // ANDwithVKEPnot
            Add(AwlOperator.AnVkEnd, TreeOp.And);
            // Start and End again share one operation; IsNegated marks the Start form, and
            // IsBracket lists both forms as brackets.
            Add(AwlOperator.AnVkStart, TreeOp.And);

            // ORwithVKEPnot
            Add(AwlOperator.OoVkEnd, TreeOp.Or);
            // Paired like the And entries above; both forms are also brackets in IsBracket.
            Add(AwlOperator.OoVkStart, TreeOp.Or);

            // XORwithVKEPnot
            Add(AwlOperator.XxVkEnd, TreeOp.Xor);
            // Paired like the And entries above; both forms are also brackets in IsBracket.
            Add(AwlOperator.XxVkStart, TreeOp.Xor);

            //
            // with data
            //
            // NegI (Int computing)
            Add(AwlOperator.IndW, TreeOp.InvInt);
            // IndW maps to the inversion and NegI to the negation; keep the two distinct, since
            // swapping them changes the result.
            Add(AwlOperator.NegI, TreeOp.NegInt);

            // NegD (Int computing)
            Add(AwlOperator.IndD, TreeOp.InvDint);
            // Same split as for Int: IndD inverts, NegD negates.
            Add(AwlOperator.NegD, TreeOp.NegDint);

            // NegR (Int computing)
            Add(AwlOperator.IndR, TreeOp.NegReal);

            // AbsR (Int computing)
            Add(AwlOperator.IBtrv, TreeOp.AbsReal);

            // SqrtR
            Add(AwlOperator.IRe, TreeOp.Sqrt);

            // SqrR 
            Add(AwlOperator.Ieqwr, TreeOp.Sqr);

            // LN
            Add(AwlOperator.IdentEq, TreeOp.Ln);

            // EXP
            Add(AwlOperator.InternalSameValue, TreeOp.Exp);

            // SIN
            Add(AwlOperator.InternalCurrAs0, TreeOp.Sin);

            // ASIN
            Add(AwlOperator.InternalElemOffsLeftIn, TreeOp.Asin);

            // COS
            Add(AwlOperator.InternalElemOffsRightIn, TreeOp.Cos);

            // ACOS
            Add(AwlOperator.InternalGetArrayAdd, TreeOp.Acos);

            // TAN
            Add(AwlOperator.IcopFastEqwi, TreeOp.Tan);

            // ATAN
            Add(AwlOperator.ItemEq, TreeOp.Atan);

            // BCD_I
            Add(AwlOperator.EnBcdueBi, TreeOp.BcdToInt);

            // I_BCD
            Add(AwlOperator.DeBecu, TreeOp.IntToBcd);

            // BCD_DI
            Add(AwlOperator.EnBcdue, TreeOp.BcdToDint);

            // DI_BCD
            Add(AwlOperator.DeBecu2, TreeOp.DintToBcd);

            // DI_R
            Add(AwlOperator.DbBi, TreeOp.DintToReal);

            // ROUND
            Add(AwlOperator.RdMkRead, TreeOp.Round);

            // FLOOR
            Add(AwlOperator.RdMkWrite, TreeOp.Floor);

            // CEIL
            Add(AwlOperator.RdSrea, TreeOp.Ceil);

            // TRUNC
            Add(AwlOperator.RlDone, TreeOp.Trunc);

            // I_DI
            Add(AwlOperator.DeBu, TreeOp.IntToDint);

            // AddI
            Add(AwlOperator.PlusW, TreeOp.AddInt);

            // SubI
            Add(AwlOperator.MinusW, TreeOp.SubInt);

            // MulI
            Add(AwlOperator.MuW, TreeOp.MultInt);

            // DivI
            Add(AwlOperator.DivW, TreeOp.DivInt);

            // AddD
            Add(AwlOperator.PluD, TreeOp.AddDint);

            // SubD
            Add(AwlOperator.MinD, TreeOp.SubDint);

            // MulD
            Add(AwlOperator.MultD, TreeOp.MultDint);

            // DivD
            Add(AwlOperator.DiD, TreeOp.DivDint);

            // ModD
            Add(AwlOperator.MdD, TreeOp.ModDint);

            // AddR
            Add(AwlOperator.PpR, TreeOp.AddReal);

            // SubR
            Add(AwlOperator.MmR, TreeOp.SubReal);

            // MulR
            Add(AwlOperator.MmuR, TreeOp.MultReal);

            // DivR
            Add(AwlOperator.DdR, TreeOp.DivReal);

            //
            // Coils
            //
            // Return
            Add(AwlOperator.Bel, TreeOp.CoilRet);

            // Save
            Add(AwlOperator.Save, TreeOp.CoilSave);

            // ReturnIfTRUE
            Add(AwlOperator.BeB, TreeOp.CoilRet);

            // Coils
            //
            // MCRstart
            Add(AwlOperator.Mcrot, TreeOp.CoilMcron);

            // MCRstop
            Add(AwlOperator.Mcrot2, TreeOp.CoilMcroff);

            // MCRactivate
            Add(AwlOperator.Mcrot3, TreeOp.CoilMcractivate);

            // MCRdeactivate
            Add(AwlOperator.Mcrot4, TreeOp.CoilMcrdeactivate);

            // Enable
            Add(AwlOperator.TlOpEq, TreeOp.Mov); 

            // ModuleExit - ReturnIfTrue
            Add(AwlOperator.TlOpBeb, TreeOp.CoilRet);

            //
            // Comparison F & B
            //
            // CallF               
            Add(AwlOperator.Uc, TreeOp.CoilCall);

            // DintGreater        
            Add(AwlOperator.DewFbbSingle, TreeOp.GtDint);

            // IntGreater        
            Add(AwlOperator.DewFbb, TreeOp.GtInt);

            // RealGreater       
            Add(AwlOperator.DewFunc, TreeOp.GtReal);

            // DintLess          
            Add(AwlOperator.DewFc, TreeOp.LtDint);

            // IntLess      
            Add(AwlOperator.DewAreaInOut, TreeOp.LtInt);

            // RealLess        
            Add(AwlOperator.DewParam, TreeOp.LtReal);

            // DintEqual      
            Add(AwlOperator.OdFupl, TreeOp.EqDint);

            // IntEqual        
            Add(AwlOperator.InternalGeneralVar, TreeOp.EqInt);

            // RealEqual        
            Add(AwlOperator.InternalsimplePret, TreeOp.EqReal);

            // DintGreaterEqual  
            Add(AwlOperator.DewArgument, TreeOp.GeDint);

            // IntGreaterEqual  
            Add(AwlOperator.DewScan, TreeOp.GeInt);

            // RealGreaterEqual  
            Add(AwlOperator.DewMethQuali, TreeOp.GeReal);

            // DintLessEqual         
            Add(AwlOperator.OdFupa, TreeOp.LeDint);

            // IntLessEqual        
            Add(AwlOperator.InternalCompLemA, TreeOp.LeInt);

            // RealLessEqual        
            Add(AwlOperator.InternalCompLemC, TreeOp.LeReal);

            // DintNotEqual       
            Add(AwlOperator.OdFupe, TreeOp.NeDint);

            // IntNotEqual      
            Add(AwlOperator.InternalSimpleBool, TreeOp.NeInt);

            // RealNotEqual       
            Add(AwlOperator.InternalSimpleBlk, TreeOp.NeReal);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Converts the given node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="op">The op.</param>
        /// <returns>The converted node.</returns>
        public bool ConvertNode(AwlNode node, AwlOperator op)
        {
            // A null node yields false without touching anything.
            if (node != null)
            {
                // The indexer gives NoOp for operators with no entry, so an unmapped operator
                // makes this method return false instead of throwing.
                node.Operation = this[op];
                // Negation comes only from IsNegated, independent of the mapping above.
                node.Negated = IsNegated(op);

                // Only Uc is refined here; its table entry CoilCall is the fallback when the node
                // has no tree reference or operand.
                if (IsBoxCall(op) && node.TreeReference != null &&
                    node.TreeReference.Operand != null)
                {
                    // The called block's type class picks the box-call variant.
                    switch (node.TreeReference.Operand.Type.TypeClass)
                    {
                        case TypeClass.Fc:
                            node.Operation = TreeOp.BoxCallFc;
                            break;
                        case TypeClass.Fb:
                            node.Operation = TreeOp.BoxCallFb;
                            break;
                        case TypeClass.Sfc:
                            node.Operation = TreeOp.BoxCallSfc;
                            break;
                        case TypeClass.Sfb:
                            node.Operation = TreeOp.BoxCallSfb;
                            break;
                        // Any other type class cannot be drawn as a box, so the node is marked
                        // NoOp and the conversion fails.
                        default:
                            node.Operation = TreeOp.NoOp;
                            return false;
                    }
                }
            }

            // True only for a non-null node whose final operation is not NoOp.
            return node != null && node.Operation != TreeOp.NoOp;
        }

        /// <summary>
        /// Determines whether the specified operator is conditional.
        /// </summary>
        /// <param name="op">The operator.</param>
        /// <returns>True if the specified operator is conditional, otherwise false.</returns>
        public bool IsConditional(AwlOperator op)
        {
            // Only TlOpUc, Jc and Jcn count as conditional; Jnb, InternalJc and the other jumps
            // that map to jump coils do not.
            switch (op)
            {
                case AwlOperator.TlOpUc:
                case AwlOperator.Jc:
                case AwlOperator.Jcn:
                    return true;

                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified operator is negated.
        /// </summary>
        /// <param name="op">The operator.</param>
        /// <returns>True if the specified operator is negated, otherwise false.</returns>
        public bool IsNegated(AwlOperator op)
        {
            // Only the Start forms of the six binary pairs are negated; every End form and every
            // other operator is not.
            switch (op)
            {
                case AwlOperator.AvkStart:
                case AwlOperator.OvkStart:
                case AwlOperator.XOvkStart:
                case AwlOperator.AnVkStart:
                case AwlOperator.OoVkStart:
                case AwlOperator.XxVkStart:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified operator is box call.
        /// </summary>
        /// <param name="op">The operator.</param>
        /// <returns>True if the specified operator is box call, otherwise false.</returns>
        public bool IsBoxCall(AwlOperator op)
        {
            // Only Uc is a box call; TlOpUc and TlOpAc are not, so they keep CoilCall in
            // ConvertNode.
            return op == AwlOperator.Uc;
        }

        /// <summary>
        /// Determines whether the specified operator is a bracket.
        /// </summary>
        /// <param name="op">The operator.</param>
        /// <returns>True if the specified operator is a bracket, otherwise false.</returns>
        public bool IsBracket(AwlOperator op)
        {
            // The plain And, Or and Xor pairs are not brackets; the negated pairs, MccStart and
            // the two MCR on/off operators are.
            switch (op)
            {
                case AwlOperator.AnVkEnd:
                case AwlOperator.AnVkStart:
                case AwlOperator.OoVkEnd:
                case AwlOperator.OoVkStart:
                case AwlOperator.XxVkEnd:
                case AwlOperator.XxVkStart:
                // MccStart has no table entry, so ConvertNode turns it into NoOp even though it
                // counts as a bracket.
                case AwlOperator.MccStart:
                case AwlOperator.Mcrot:
                case AwlOperator.Mcrot2:
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the <see cref="StlLadder.TreeOp" /> with the specified op index.
        /// </summary>
        /// <value>
        /// The <see cref="StlLadder.TreeOp" />.
        /// </value>
        /// <param name="opIndex">Index of the op.</param>
        /// <returns>
        /// The Tree Op.
        /// </returns>
        public TreeOp this[AwlOperator opIndex]
        {
            get
            {
                TreeOp result;
                // Hides the dictionary indexer, so a missing key gives NoOp instead of
                // KeyNotFoundException; this applies only when called through this type.
                if (!TryGetValue(opIndex, out result))
                {
                    result = TreeOp.NoOp;
                }
                return result;
            }
        }
        #endregion

    }
}
