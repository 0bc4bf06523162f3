/*
 * A lookup table from AWL token types to tree operators, filled once in the constructor and read
 * through an indexer that returns TreeOp.NoOp for any token without an entry instead of throwing.
 * The mapping is many-to-one: several tokens share one operator, such as the equality comparisons,
 * the Or, And and Xor variants, the jumps and the table operands. Callers therefore cannot work
 * back from an operator to the exact token, and must read negation, parenthesis or data-type
 * details from the token itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
    // Fixes translation from token type to TreeOperator
    internal class AwlTokenTypeToTreeOp : Dictionary<AwlTokenType, TreeOp>
    {
        /// <summary>
        /// Each token may be a key only once, because Dictionary.Add throws ArgumentException on a
        /// duplicate key and the constructor would fail. A new entry must use an unlisted token,
        /// while its operator value may repeat freely.
        /// </summary>
        public AwlTokenTypeToTreeOp()
        {
            this.Add(AwlTokenType.ABS, TreeOp.AbsReal);
            this.Add(AwlTokenType.ACOS, TreeOp.Acos);
            this.Add(AwlTokenType.AD, TreeOp.WandDword);
            this.Add(AwlTokenType.ADDD, TreeOp.AddDint);
            this.Add(AwlTokenType.ADDI, TreeOp.AddInt);
            this.Add(AwlTokenType.ADDR, TreeOp.AddReal);
            this.Add(AwlTokenType.ASGN, TreeOp.Coil);
            this.Add(AwlTokenType.ASGN_U, TreeOp.Connector);
            // ASGNbin maps to Nop, which is a different enum member from NoOp, the value used for
            // U_BLDedge and for unmapped tokens.
            this.Add(AwlTokenType.ASGNbin, TreeOp.Nop);
            this.Add(AwlTokenType.ASIN, TreeOp.Asin);
            this.Add(AwlTokenType.ATAN, TreeOp.Atan);
            this.Add(AwlTokenType.OpenDB, TreeOp.OpenDB);
            this.Add(AwlTokenType.OpenDI, TreeOp.OpenDI);
            this.Add(AwlTokenType.AW, TreeOp.WandWord);
            this.Add(AwlTokenType.CCoil, TreeOp.CoilCall);
            this.Add(AwlTokenType.CEIL, TreeOp.Ceil);
            this.Add(AwlTokenType.CLR, TreeOp.CoilClear);
            this.Add(AwlTokenType.COS, TreeOp.Cos);
            this.Add(AwlTokenType.DED, TreeOp.BcdToDint);
            this.Add(AwlTokenType.DEF, TreeOp.BcdToInt);
            this.Add(AwlTokenType.DIVD, TreeOp.DivDint);
            this.Add(AwlTokenType.DIVI, TreeOp.DivInt);
            this.Add(AwlTokenType.DIVR, TreeOp.DivReal);
            this.Add(AwlTokenType.DUD, TreeOp.DintToBcd);
            this.Add(AwlTokenType.DUF, TreeOp.IntToBcd);
            // All three equality tokens collapse to one Eq. The Ge, Gt, Le, Lt and Ne groups keep
            // a separate Dint, Int and Real operator each, so only equality loses the operand type
            // here.
            this.Add(AwlTokenType.EQD, TreeOp.Eq);
            this.Add(AwlTokenType.EQI, TreeOp.Eq);
            this.Add(AwlTokenType.EQR, TreeOp.Eq);
            this.Add(AwlTokenType.EXP, TreeOp.Exp);
            this.Add(AwlTokenType.FD, TreeOp.IntToDint);
            this.Add(AwlTokenType.FDG, TreeOp.DintToReal);
            this.Add(AwlTokenType.FLR, TreeOp.Floor);
            this.Add(AwlTokenType.FN, TreeOp.TrigNeg);
            this.Add(AwlTokenType.FP, TreeOp.TrigPos);
            this.Add(AwlTokenType.GED, TreeOp.GeDint);
            this.Add(AwlTokenType.GEI, TreeOp.GeInt);
            this.Add(AwlTokenType.GER, TreeOp.GeReal);
            this.Add(AwlTokenType.GTD, TreeOp.GtDint);
            this.Add(AwlTokenType.GTI, TreeOp.GtInt);
            this.Add(AwlTokenType.GTR, TreeOp.GtReal);
            this.Add(AwlTokenType.INVD, TreeOp.InvDint);
            this.Add(AwlTokenType.INVI, TreeOp.InvInt);
            // L_S is the only timer token here that maps straight to a coil operator. The other
            // timers come in pairs: the plain token maps to the box operator (L_SA to Sa) and its
            // "coil" token maps to the coil operator (L_SAcoil to CoilSa).
            this.Add(AwlTokenType.L_S, TreeOp.CoilSc);
            this.Add(AwlTokenType.L_SA, TreeOp.Sa);
            this.Add(AwlTokenType.L_SAcoil, TreeOp.CoilSa);
            this.Add(AwlTokenType.L_SE, TreeOp.Se);
            this.Add(AwlTokenType.L_SEcoil, TreeOp.CoilSe);
            this.Add(AwlTokenType.L_SI, TreeOp.Si);
            this.Add(AwlTokenType.L_SIcoil, TreeOp.CoilSi);
            this.Add(AwlTokenType.L_SS, TreeOp.Ss);
            this.Add(AwlTokenType.L_SScoil, TreeOp.CoilSs);
            this.Add(AwlTokenType.L_SV, TreeOp.Sv);
            this.Add(AwlTokenType.L_SVcoil, TreeOp.CoilSv);
            this.Add(AwlTokenType.LED, TreeOp.LeDint);
            this.Add(AwlTokenType.LEI, TreeOp.LeInt);
            this.Add(AwlTokenType.LER, TreeOp.LeReal);
            this.Add(AwlTokenType.LN, TreeOp.Ln);
            this.Add(AwlTokenType.LTD, TreeOp.LtDint);
            this.Add(AwlTokenType.LTI, TreeOp.LtInt);
            this.Add(AwlTokenType.LTR, TreeOp.LtReal);
            this.Add(AwlTokenType.MCRA, TreeOp.CoilMcractivate);
            this.Add(AwlTokenType.MCRD, TreeOp.CoilMcrdeactivate);
            this.Add(AwlTokenType.MCRE, TreeOp.CoilMcroff);
            this.Add(AwlTokenType.MCRS, TreeOp.CoilMcron);
            this.Add(AwlTokenType.MOD, TreeOp.ModDint);
            this.Add(AwlTokenType.MULD, TreeOp.MultDint);
            this.Add(AwlTokenType.MULI, TreeOp.MultInt);
            this.Add(AwlTokenType.MULR, TreeOp.MultReal);
            this.Add(AwlTokenType.NED, TreeOp.NeDint);
            this.Add(AwlTokenType.NEGD, TreeOp.NegDint);
            this.Add(AwlTokenType.NEGI, TreeOp.NegInt);
            this.Add(AwlTokenType.NEGR, TreeOp.NegReal);
            this.Add(AwlTokenType.NEI, TreeOp.NeInt);
            this.Add(AwlTokenType.NER, TreeOp.NeReal);
            this.Add(AwlTokenType.NOP_0, TreeOp.Nop);
            // O, ON, ONPAR, OPAR and Osolo all give Or, so negation and bracketing are not carried
            // by the operator.
            this.Add(AwlTokenType.O, TreeOp.Or);
            this.Add(AwlTokenType.OD, TreeOp.WorDword);
            this.Add(AwlTokenType.ON, TreeOp.Or);
            this.Add(AwlTokenType.ONPAR, TreeOp.Or);
            this.Add(AwlTokenType.OPAR, TreeOp.Or);
            this.Add(AwlTokenType.OW, TreeOp.WorWord);
            this.Add(AwlTokenType.Osolo, TreeOp.Or);
            // R maps to Rs and S to Sr, while their coil forms Rcoil and Scoil map to CoilR and
            // CoilS.
            this.Add(AwlTokenType.R, TreeOp.Rs);
            this.Add(AwlTokenType.Rcoil, TreeOp.CoilR);
            this.Add(AwlTokenType.RLD, TreeOp.RolDword);
            this.Add(AwlTokenType.RND, TreeOp.Round);
            this.Add(AwlTokenType.RRD, TreeOp.RorDword);
            this.Add(AwlTokenType.S, TreeOp.Sr);
            this.Add(AwlTokenType.Scoil, TreeOp.CoilS);
            this.Add(AwlTokenType.SAVE, TreeOp.CoilSave);
            this.Add(AwlTokenType.SAVE_BEB, TreeOp.CoilRet);
            this.Add(AwlTokenType.SET, TreeOp.CoilSet);
            this.Add(AwlTokenType.SIN, TreeOp.Sin);
            this.Add(AwlTokenType.SLD, TreeOp.ShlDword);
            this.Add(AwlTokenType.SLW, TreeOp.ShlWord);
            // The unconditional and conditional jump tokens share CoilJmp. SPBN and SPBNB, further
            // down, share CoilJmpn.
            this.Add(AwlTokenType.SPA, TreeOp.CoilJmp);
            this.Add(AwlTokenType.SPB, TreeOp.CoilJmp);
            this.Add(AwlTokenType.SPBN, TreeOp.CoilJmpn);
            this.Add(AwlTokenType.SQR, TreeOp.Sqr);
            this.Add(AwlTokenType.SQRT, TreeOp.Sqrt);
            this.Add(AwlTokenType.SRD, TreeOp.ShrDword);
            this.Add(AwlTokenType.SRW, TreeOp.ShrWord);
            this.Add(AwlTokenType.SVD, TreeOp.ShrsDword);
            this.Add(AwlTokenType.SVW, TreeOp.ShrsWord);
            this.Add(AwlTokenType.SUBD, TreeOp.SubDint);
            this.Add(AwlTokenType.SUBI, TreeOp.SubInt);
            this.Add(AwlTokenType.SUBR, TreeOp.SubReal);
            this.Add(AwlTokenType.TAN, TreeOp.Tan);
            this.Add(AwlTokenType.TRC, TreeOp.Trunc);
            // The bracketed And forms give And, while the plain U and UN below give Contact, so a
            // bracket start is told apart from a single contact.
            this.Add(AwlTokenType.UPAR, TreeOp.And);
            this.Add(AwlTokenType.UNPAR, TreeOp.And);
            this.Add(AwlTokenType.U, TreeOp.Contact);
            this.Add(AwlTokenType.UCoil, TreeOp.CoilCall);
            this.Add(AwlTokenType.UN, TreeOp.Contact);
            this.Add(AwlTokenType.X, TreeOp.Xor);
            this.Add(AwlTokenType.XN, TreeOp.Xor);
            this.Add(AwlTokenType.XOD, TreeOp.WxorDword);
            this.Add(AwlTokenType.XOW, TreeOp.WxorWord);
            this.Add(AwlTokenType.XNPAR, TreeOp.Xor);
            this.Add(AwlTokenType.XPAR, TreeOp.Xor);
            // The ZR/ZV counter tokens follow the same pattern as the timers: the plain token
            // gives the box operator (Cd, Cu) and the coil token gives the coil operator.
            this.Add(AwlTokenType.ZR, TreeOp.Cd);
            this.Add(AwlTokenType.ZRcoil, TreeOp.CoilCd);
            this.Add(AwlTokenType.ZV, TreeOp.Cu);
            this.Add(AwlTokenType.ZVcoil, TreeOp.CoilCu);
            // All six table-operand variants collapse to TabOperand.
            this.Add(AwlTokenType.TABopndU, TreeOp.TabOperand);
            this.Add(AwlTokenType.TABopndUN, TreeOp.TabOperand);
            this.Add(AwlTokenType.TABopndO, TreeOp.TabOperand);
            this.Add(AwlTokenType.TABopndON, TreeOp.TabOperand);
            this.Add(AwlTokenType.TABopndX, TreeOp.TabOperand);
            this.Add(AwlTokenType.TABopndXN, TreeOp.TabOperand);
            // U_BLDedge maps to NoOp, the same value the indexer returns for a missing key, so a
            // caller cannot tell this token from an unmapped one by the result.
            this.Add(AwlTokenType.U_BLDedge, TreeOp.NoOp);
            this.Add(AwlTokenType.SPBNB, TreeOp.CoilJmpn);
        }

        /// <summary>
        /// Gets the TreeOperator-Token based on the awlToken (converts Index-Operator based on the Index)
        /// </summary>
        /// <param name="opIndex">Index</param>
        public new TreeOp this[AwlTokenType opIndex]
        {
            // This indexer hides the base indexer only when the object is used through this
            // class's type. Through a Dictionary or IDictionary reference, the base indexer runs
            // and throws KeyNotFoundException for a missing key. Only a getter is declared here.
            get
            {
                // This initial value is overwritten by TryGetValue in every case, so the branch
                // below decides the fallback.
                TreeOp result = TreeOp.NoOp;
                if (!this.TryGetValue(opIndex, out result))
                {
                    // On a miss, TryGetValue sets its out argument to default(TreeOp), the enum's
                    // zero value, which need not be NoOp. This line forces the fallback, so an
                    // unlisted token gives NoOp.
                    result = TreeOp.NoOp;
                }
                return result;
            }
        }
    }
}
