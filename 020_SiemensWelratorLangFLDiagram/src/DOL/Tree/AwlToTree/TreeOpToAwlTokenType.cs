/*
 * Builds a fixed one-way lookup from tree operation codes to AWL token types, filled once in the
 * constructor and read through a lookup that never throws for a missing key. The class derives
 * from Dictionary, so every entry is added with the base Add, and construction fails if any TreeOp
 * key is added twice. Several operations share one token type, so the table cannot be inverted
 * without losing entries. Callers that read through a reference of this class's type get the
 * lenient indexer below, while a reference typed as the base Dictionary uses the base indexer,
 * which throws KeyNotFoundException for unmapped keys.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
    /// <summary>
    /// Contains mapping table for text lad funcions to AWL token types
    /// </summary>
    internal class TreeOpToAwlTokenType : Dictionary<TreeOp, AwlTokenType>
    {
        /// <summary>
        /// Fills map
        /// </summary>
        public TreeOpToAwlTokenType()
        {
            // Arithmetic functions
            Add(TreeOp.AbsReal, AwlTokenType.ABS);
            // Dictionary.Add throws ArgumentException on a repeated key, so each TreeOp may appear
            // only once across all these groups; a second Add of the same key stops the
            // constructor.
            Add(TreeOp.Acos, AwlTokenType.ACOS);
            Add(TreeOp.AddDint, AwlTokenType.ADDD);
            Add(TreeOp.AddInt, AwlTokenType.ADDI);
            Add(TreeOp.AddReal, AwlTokenType.ADDR);
            Add(TreeOp.Asin, AwlTokenType.ASIN);
            Add(TreeOp.Atan, AwlTokenType.ATAN);
            Add(TreeOp.Ceil, AwlTokenType.CEIL);
            Add(TreeOp.Cos, AwlTokenType.COS);
            Add(TreeOp.Exp, AwlTokenType.EXP);
            Add(TreeOp.Floor, AwlTokenType.FLR);
            Add(TreeOp.Ln, AwlTokenType.LN);
            Add(TreeOp.Round, AwlTokenType.RND);
            Add(TreeOp.Sin, AwlTokenType.SIN);
            Add(TreeOp.Sqr, AwlTokenType.SQR);
            Add(TreeOp.Sqrt, AwlTokenType.SQRT);
            Add(TreeOp.SubDint, AwlTokenType.SUBD);
            Add(TreeOp.SubInt, AwlTokenType.SUBI);
            Add(TreeOp.SubReal, AwlTokenType.SUBR);
            Add(TreeOp.Tan, AwlTokenType.TAN);
            Add(TreeOp.Trunc, AwlTokenType.TRC);
            // Comparision functions (int)
            Add(TreeOp.Eq, AwlTokenType.EQD);
            // Integer comparisons are keyed per operand width, so for example GeDint gives GED
            // while GeInt gives GEI, and the two must stay separate keys.
            Add(TreeOp.GeDint, AwlTokenType.GED);
            Add(TreeOp.GeInt, AwlTokenType.GEI);
            Add(TreeOp.GtDint, AwlTokenType.GTD);
            Add(TreeOp.GtInt, AwlTokenType.GTI);
            Add(TreeOp.LeDint, AwlTokenType.LED);
            Add(TreeOp.LeInt, AwlTokenType.LEI);
            Add(TreeOp.LtDint, AwlTokenType.LTD);
            Add(TreeOp.LtInt, AwlTokenType.LTI);
            Add(TreeOp.NeDint, AwlTokenType.NED);
            Add(TreeOp.NeInt, AwlTokenType.NEI);
            // Comparision functions (real)
            Add(TreeOp.GeReal, AwlTokenType.GER);
            Add(TreeOp.GtReal, AwlTokenType.GTR);
            Add(TreeOp.LeReal, AwlTokenType.LER);
            Add(TreeOp.LtReal, AwlTokenType.LTR);
            // Conversion functions
            Add(TreeOp.DintToReal, AwlTokenType.FDG);
            Add(TreeOp.IntToDint, AwlTokenType.FD);
            // Edge detection
            Add(TreeOp.RloNeg, AwlTokenType.FN);
            Add(TreeOp.RloPos, AwlTokenType.FP);
            // Scaling conversion
            Add(TreeOp.DintToBcd, AwlTokenType.DUD);
            Add(TreeOp.BcdToDint, AwlTokenType.DED);
            Add(TreeOp.BcdToInt, AwlTokenType.DEF);
            Add(TreeOp.IntToBcd, AwlTokenType.DUF);
            // DB calls
            Add(TreeOp.OpenDI, AwlTokenType.OpenDI);
            Add(TreeOp.OpenDB, AwlTokenType.OpenDB);
            // Invert functions
            Add(TreeOp.InvDint, AwlTokenType.INVD);
            Add(TreeOp.InvInt, AwlTokenType.INVI);
            // Logic
            Add(TreeOp.Nop, AwlTokenType.ASGNbin);
            Add(TreeOp.WandDword, AwlTokenType.AD);
            Add(TreeOp.WandWord, AwlTokenType.AW);
            Add(TreeOp.And, AwlTokenType.U);
            if (!ContainsKey(TreeOp.And)) Add(TreeOp.And, AwlTokenType.UN);
            Add(TreeOp.WorDword, AwlTokenType.OD);
            Add(TreeOp.WorWord, AwlTokenType.OW);
            Add(TreeOp.Or, AwlTokenType.O);
            Add(TreeOp.Xor, AwlTokenType.X);
            Add(TreeOp.WxorDword, AwlTokenType.XOD);
            Add(TreeOp.WxorWord, AwlTokenType.XOW);
            // Math
            Add(TreeOp.MultReal, AwlTokenType.MULR);
            Add(TreeOp.MultInt, AwlTokenType.MULI);
            Add(TreeOp.MultDint, AwlTokenType.MULD);
            Add(TreeOp.DivReal, AwlTokenType.DIVR);
            Add(TreeOp.DivInt, AwlTokenType.DIVI);
            Add(TreeOp.DivDint, AwlTokenType.DIVD);
            Add(TreeOp.Cu, AwlTokenType.ZV);
            Add(TreeOp.Cd, AwlTokenType.ZR);
            Add(TreeOp.ModDint, AwlTokenType.MOD);
            // RLO checks
            Add(TreeOp.NeReal, AwlTokenType.NER);
            // Set/reset functions
            Add(TreeOp.Rs, AwlTokenType.R);
            Add(TreeOp.CoilR, AwlTokenType.Rcoil);
            Add(TreeOp.Sr, AwlTokenType.S);
            Add(TreeOp.CoilS, AwlTokenType.Scoil);
            Add(TreeOp.CoilSet, AwlTokenType.SET);
            Add(TreeOp.CoilClear, AwlTokenType.CLR);
            Add(TreeOp.NegDint, AwlTokenType.NEGD);
            Add(TreeOp.NegInt, AwlTokenType.NEGI);
            Add(TreeOp.NegReal, AwlTokenType.NEGR);
            // Timer functions
            Add(TreeOp.Sa, AwlTokenType.L_SA);
            Add(TreeOp.Se, AwlTokenType.L_SE);
            Add(TreeOp.Si, AwlTokenType.L_SI);
            Add(TreeOp.Ss, AwlTokenType.L_SS);
            Add(TreeOp.Sv, AwlTokenType.L_SV);
            // Bit moves
            Add(TreeOp.ShlWord, AwlTokenType.SLW);
            Add(TreeOp.ShlDword, AwlTokenType.SLD);
            Add(TreeOp.ShrWord, AwlTokenType.SRW);
            Add(TreeOp.ShrDword, AwlTokenType.SRD);
            Add(TreeOp.ShrsWord, AwlTokenType.SVW);
            Add(TreeOp.ShrsDword, AwlTokenType.SVD);
            Add(TreeOp.RolDword, AwlTokenType.RLD);
            Add(TreeOp.RorDword, AwlTokenType.RRD);
            // Coil functions
            Add(TreeOp.Coil, AwlTokenType.ASGN);
            Add(TreeOp.CoilSc, AwlTokenType.L_S);
            Add(TreeOp.CoilMcractivate, AwlTokenType.MCRA);
            Add(TreeOp.CoilMcrdeactivate, AwlTokenType.MCRD);
            Add(TreeOp.CoilMcroff, AwlTokenType.MCRE);
            Add(TreeOp.CoilMcron, AwlTokenType.MCRS);
            Add(TreeOp.CoilSave, AwlTokenType.SAVE);
            Add(TreeOp.CoilRet, AwlTokenType.SAVE_BEB);
            Add(TreeOp.CoilSa, AwlTokenType.L_SAcoil);
            Add(TreeOp.CoilSe, AwlTokenType.L_SEcoil);
            Add(TreeOp.CoilSi, AwlTokenType.L_SIcoil);
            Add(TreeOp.CoilSs, AwlTokenType.L_SScoil);
            Add(TreeOp.CoilSv, AwlTokenType.L_SVcoil);
            Add(TreeOp.CoilJmp, AwlTokenType.SPA);
            Add(TreeOp.CoilJmpn, AwlTokenType.SPBN);
            Add(TreeOp.CoilCall, AwlTokenType.UCoil);
            Add(TreeOp.CoilCd, AwlTokenType.ZRcoil);
            Add(TreeOp.CoilCu, AwlTokenType.ZVcoil);
            if (!ContainsKey(TreeOp.CoilCall)) Add(TreeOp.CoilCall, AwlTokenType.CCoil);
            // Conection
            Add(TreeOp.Connector, AwlTokenType.ASGN);
        }

        /// <summary>
        /// Searches AWL token type by given TreeOp
        /// </summary>
        public AwlTokenType this[TreeOp opIndex]
        {
            // This getter hides the base Dictionary indexer for lookups made through this type. It
            // returns the mapped token when TryGetValue finds the key and ABS otherwise, so
            // unmapped operations never raise an exception here.
            get
            {
                // TryGetValue always assigns its out argument, so this starting value is replaced
                // on both the found and the not-found path.
                AwlTokenType atype = AwlTokenType.ABS;
                if (this.TryGetValue(opIndex, out atype))
                    return atype;

                // An unmapped TreeOp falls back to ABS, the same value that TreeOp.AbsReal maps
                // to. A caller therefore cannot tell a missing entry from AbsReal by the result
                // alone and would need ContainsKey to do that.
                return AwlTokenType.ABS;
            }
        }
    }
}
