/*
 * Answers register and flag questions about individual STL statements for control-flow analysis:
 * which registers a statement reads, which it writes, and how it affects the NFL state. Three sets
 * of per-operator lookup tables drive these answers. The main use and def tables cover most
 * operators. Two smaller tables take precedence for operators whose register footprint differs
 * when no operand is given. A fourth table maps each operator to an NFLBehavior. The tables are
 * per instance and can be changed through ChangeRegBehaviour and ChangeNflBehaviour, so later
 * queries on the same analyzer see those changes. The static AccuUse and AccuDef helpers work from
 * a dictionary the caller supplies rather than from these tables.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Extensions;
	using Siemens.Welrator.PlcLanguages.PLInterface;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;


	[SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "bypass analysis")]
	internal class STLInstructionAnalyzerPlus : ISTLInstructionAnalyzer
	{
		/// <summary>
		/// Registers read by each operator, used as the default answer of GetRegUse and as the
		/// membership set of IsInUseSet. The field is readonly but the dictionary is not:
		/// ChangeRegBehaviour with READ or READ_WRITE overwrites or adds entries here. Operators
		/// with an entry of Mc7RegisterSet.Empty, such as JU or CALL, are still members, so
		/// IsInUseSet is true for them even though they read nothing.
		/// </summary>
		private readonly Dictionary<AwlOperator, Mc7RegisterSet> m_AWLRegUse = new Dictionary<AwlOperator, Mc7RegisterSet>
		{
			{ AwlOperator.A, Mc7RegisterSet.RLO },
			{ AwlOperator.A_BRACKET, Mc7RegisterSet.RLO },
			{ AwlOperator.ABS, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.ACOS, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.AD, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.ADD, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.ADD_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.ADD_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.ADD_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.ADD_AR1, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.AR1 },
			{ AwlOperator.ADD_AR2, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.AR2 },
			{ AwlOperator.AN, Mc7RegisterSet.RLO },
			{ AwlOperator.AN_BRACKET, Mc7RegisterSet.RLO },
			{ AwlOperator.ASIN, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.ASSIGN, Mc7RegisterSet.RLO },
			{ AwlOperator.ATAN, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.AW, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.BE, Mc7RegisterSet.Empty },
			{ AwlOperator.BEU, Mc7RegisterSet.Empty },
			{ AwlOperator.BEC, Mc7RegisterSet.RLO },
			{ AwlOperator.BLD, Mc7RegisterSet.Empty },
			{ AwlOperator.BRACKET_CLOSE, Mc7RegisterSet.RLO },
			{ AwlOperator.BTD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.BTI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.TAK, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.CAD, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.CALL, Mc7RegisterSet.Empty },
			{ AwlOperator.CAR, Mc7RegisterSet.AR1 | Mc7RegisterSet.AR2 },
			{ AwlOperator.CAW, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.CC, Mc7RegisterSet.RLO },
			{ AwlOperator.CD, Mc7RegisterSet.RLO },
			{ AwlOperator.CDB, Mc7RegisterSet.DB | Mc7RegisterSet.DI },
			{ AwlOperator.CLR, Mc7RegisterSet.Empty },
			{ AwlOperator.COS, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.CU, Mc7RegisterSet.RLO },
			{ AwlOperator.DEC, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.DIV_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.DIV_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.DIV_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.DTB, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.DTR, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.EQ_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.EQ_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.EQ_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.EXP, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.SE, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.RLO },
			{ AwlOperator.FP, Mc7RegisterSet.RLO },
			{ AwlOperator.FR, Mc7RegisterSet.RLO },
			{ AwlOperator.GE_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.GE_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.GE_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.GT_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.GT_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.GT_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.INC, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.INVD, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.INVI, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.ITB, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.ITD, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.JBI, Mc7RegisterSet.BR },
			{ AwlOperator.JC, Mc7RegisterSet.RLO },
			{ AwlOperator.JCB, Mc7RegisterSet.RLO },
			{ AwlOperator.JCN, Mc7RegisterSet.RLO },
			{ AwlOperator.JL, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.JM, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 },
			{ AwlOperator.JMZ, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 },
			{ AwlOperator.JN, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 },
			{ AwlOperator.JNB, Mc7RegisterSet.RLO },
			{ AwlOperator.JNBI, Mc7RegisterSet.BR },
			{ AwlOperator.JO, Mc7RegisterSet.OV },
			{ AwlOperator.JOS, Mc7RegisterSet.OS },
			{ AwlOperator.JP, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 },
			{ AwlOperator.JPZ, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 },
			{ AwlOperator.JU, Mc7RegisterSet.Empty },
			{ AwlOperator.JUO, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 },
			{ AwlOperator.JZ, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 },
			{ AwlOperator.L, Mc7RegisterSet.Empty },
			{ AwlOperator.L_DBLG, Mc7RegisterSet.DB },
			{ AwlOperator.L_DBNO, Mc7RegisterSet.DB },
			{ AwlOperator.L_DILG, Mc7RegisterSet.DI },
			{ AwlOperator.L_DINO, Mc7RegisterSet.DI },
			{ AwlOperator.L_STW, Mc7RegisterSet.BR | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.LAR1, Mc7RegisterSet.Empty },
			{ AwlOperator.LAR1_ACCU1, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.LAR1_AR2, Mc7RegisterSet.AR2 },
			{ AwlOperator.LAR2, Mc7RegisterSet.Empty },
			{ AwlOperator.LAR2_ACCU1, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.LC, Mc7RegisterSet.Empty },
			{ AwlOperator.LE_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.LE_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.LE_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.LN, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.LOOP, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.LT_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.LT_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.LT_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.MOD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.MUL_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.MUL_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.MUL_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.NE_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.NE_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.NE_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.NOT, Mc7RegisterSet.RLO },
			{ AwlOperator.NEGD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.NEGI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.NEGR, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.NOP_0, Mc7RegisterSet.Empty },
			{ AwlOperator.NOP_1, Mc7RegisterSet.Empty },
			{ AwlOperator.O, Mc7RegisterSet.RLO },
			{ AwlOperator.O_BRACKET, Mc7RegisterSet.RLO },
			{ AwlOperator.OD, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.SF, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.RLO },
			{ AwlOperator.ON, Mc7RegisterSet.RLO },
			{ AwlOperator.ON_BRACKET, Mc7RegisterSet.RLO },
			{ AwlOperator.SD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.RLO },
			{ AwlOperator.OPN_DB, Mc7RegisterSet.Empty },
			{ AwlOperator.OPN_DI, Mc7RegisterSet.Empty },
			{ AwlOperator.OW, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.POP, Mc7RegisterSet.ACCU2 },
			{ AwlOperator.SP, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.RLO },
			{ AwlOperator.PUSH, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.R, Mc7RegisterSet.RLO },
			{ AwlOperator.SS, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.RLO },
			{ AwlOperator.FN, Mc7RegisterSet.RLO },
			{ AwlOperator.RLD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.RLDA, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.RND, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.RND_PLUS, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.RND_MINUS, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.RRD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.RRDA, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.S, Mc7RegisterSet.RLO },
			{ AwlOperator.SAVE, Mc7RegisterSet.RLO },
			{ AwlOperator.SET, Mc7RegisterSet.Empty },
			{ AwlOperator.SIN, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.SLD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SLW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SQR, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.SQRT, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.SRD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SRW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SSD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SSI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SUB_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.SUB_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.SUB_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS },
			{ AwlOperator.T, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.T_STW, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.TAN, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.TAR1, Mc7RegisterSet.AR1 },
			{ AwlOperator.TAR1_ACCU1, Mc7RegisterSet.AR1 },
			{ AwlOperator.TAR1_AR2, Mc7RegisterSet.AR1 },
			{ AwlOperator.TAR2, Mc7RegisterSet.AR2 },
			{ AwlOperator.TAR2_ACCU1, Mc7RegisterSet.AR2 },
			{ AwlOperator.TRUNC, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS },
			{ AwlOperator.UC, Mc7RegisterSet.Empty },
			{ AwlOperator.X, Mc7RegisterSet.RLO },
			{ AwlOperator.X_BRACKET, Mc7RegisterSet.RLO },
			{ AwlOperator.XOD, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.XN, Mc7RegisterSet.RLO },
			{ AwlOperator.XN_BRACKET, Mc7RegisterSet.RLO },
			{ AwlOperator.XOW, Mc7RegisterSet.ACCU1 },
		};

		/// <summary>
		/// Registers written by each operator, paired with m_AWLRegUse and keyed by the same
		/// operators. GetRegDef falls back to it and IsInDefSet tests membership in it. Comparison
		/// operators such as EQ_I write CC0, CC1, OV and RLO here while reading only ACCU1 and
		/// ACCU2 in the use table. The dictionary is mutated by ChangeRegBehaviour with WRITE or
		/// READ_WRITE.
		/// </summary>
		private readonly Dictionary<AwlOperator, Mc7RegisterSet> m_AWLRegDef = new Dictionary<AwlOperator, Mc7RegisterSet>
		{
			{ AwlOperator.A, Mc7RegisterSet.RLO },
			{ AwlOperator.A_BRACKET, Mc7RegisterSet.Empty },
			{ AwlOperator.ABS, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.ACOS, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.AD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.ADD, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.ADD_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.ADD_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.ADD_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.ADD_AR1, Mc7RegisterSet.AR1 },
			{ AwlOperator.ADD_AR2, Mc7RegisterSet.AR2 },
			{ AwlOperator.AN, Mc7RegisterSet.RLO },
			{ AwlOperator.AN_BRACKET, Mc7RegisterSet.Empty },
			{ AwlOperator.ASIN, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.ASSIGN, Mc7RegisterSet.Empty },
			{ AwlOperator.ATAN, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.AW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.BE, Mc7RegisterSet.Empty },
			{ AwlOperator.BEU, Mc7RegisterSet.Empty },
			{ AwlOperator.BEC, Mc7RegisterSet.Empty },
			{ AwlOperator.BLD, Mc7RegisterSet.Empty },
			{ AwlOperator.BRACKET_CLOSE, Mc7RegisterSet.RLO },
			{ AwlOperator.BTD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.BTI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.TAK, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.CAD, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.CALL, Mc7RegisterSet.Empty },
			{ AwlOperator.CAR, Mc7RegisterSet.AR1 | Mc7RegisterSet.AR2 },
			{ AwlOperator.CAW, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.CC, Mc7RegisterSet.Empty },
			{ AwlOperator.CD, Mc7RegisterSet.Empty },
			{ AwlOperator.CDB, Mc7RegisterSet.DB | Mc7RegisterSet.DI },
			{ AwlOperator.CLR, Mc7RegisterSet.RLO },
			{ AwlOperator.COS, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.CU, Mc7RegisterSet.Empty },
			{ AwlOperator.DEC, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.DIV_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.DIV_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.DIV_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.DTB, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.DTR, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.EQ_D, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.EQ_I, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.EQ_R, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.EXP, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.SE, Mc7RegisterSet.Empty },
			{ AwlOperator.FP, Mc7RegisterSet.RLO },
			{ AwlOperator.FR, Mc7RegisterSet.Empty },
			{ AwlOperator.GE_D, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.GE_I, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.GE_R, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.GT_D, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.GT_I, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.GT_R, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.INC, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.INVD, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.INVI, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.ITB, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.ITD, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.JBI, Mc7RegisterSet.Empty },
			{ AwlOperator.JC, Mc7RegisterSet.RLO },
			{ AwlOperator.JCB, Mc7RegisterSet.BR | Mc7RegisterSet.RLO },
			{ AwlOperator.JCN, Mc7RegisterSet.RLO },
			{ AwlOperator.JL, Mc7RegisterSet.Empty },
			{ AwlOperator.JM, Mc7RegisterSet.Empty },
			{ AwlOperator.JMZ, Mc7RegisterSet.Empty },
			{ AwlOperator.JN, Mc7RegisterSet.Empty },
			{ AwlOperator.JNB, Mc7RegisterSet.BR | Mc7RegisterSet.RLO },
			{ AwlOperator.JNBI, Mc7RegisterSet.Empty },
			{ AwlOperator.JO, Mc7RegisterSet.Empty },
			{ AwlOperator.JOS, Mc7RegisterSet.OS },
			{ AwlOperator.JP, Mc7RegisterSet.Empty },
			{ AwlOperator.JPZ, Mc7RegisterSet.Empty },
			{ AwlOperator.JU, Mc7RegisterSet.Empty },
			{ AwlOperator.JUO, Mc7RegisterSet.Empty },
			{ AwlOperator.JZ, Mc7RegisterSet.Empty },
			{ AwlOperator.L, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.L_DBLG, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.L_DBNO, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.L_DILG, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.L_DINO, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.L_STW, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.LAR1, Mc7RegisterSet.AR1 },
			{ AwlOperator.LAR1_ACCU1, Mc7RegisterSet.AR1 },
			{ AwlOperator.LAR1_AR2, Mc7RegisterSet.AR1 },
			{ AwlOperator.LAR2, Mc7RegisterSet.AR2 },
			{ AwlOperator.LAR2_ACCU1, Mc7RegisterSet.AR2 },
			{ AwlOperator.LC, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.LE_D, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.LE_I, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.LE_R, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.LN, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.LOOP, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.LT_D, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.LT_I, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.LT_R, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.MOD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.MUL_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.MUL_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.MUL_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.NE_D, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.NE_I, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.NE_R, Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.RLO },
			{ AwlOperator.NOT, Mc7RegisterSet.RLO },
			{ AwlOperator.NEGD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.NEGI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.NEGR, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.NOP_0, Mc7RegisterSet.Empty },
			{ AwlOperator.NOP_1, Mc7RegisterSet.Empty },
			{ AwlOperator.O, Mc7RegisterSet.RLO },
			{ AwlOperator.O_BRACKET, Mc7RegisterSet.Empty },
			{ AwlOperator.OD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SF, Mc7RegisterSet.Empty },
			{ AwlOperator.ON, Mc7RegisterSet.RLO },
			{ AwlOperator.ON_BRACKET, Mc7RegisterSet.Empty },
			{ AwlOperator.SD, Mc7RegisterSet.Empty },
			{ AwlOperator.OPN_DB, Mc7RegisterSet.DB },
			{ AwlOperator.OPN_DI, Mc7RegisterSet.DI },
			{ AwlOperator.OW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.POP, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.SP, Mc7RegisterSet.Empty },
			{ AwlOperator.PUSH, Mc7RegisterSet.ACCU2 },
			{ AwlOperator.R, Mc7RegisterSet.Empty },
			{ AwlOperator.SS, Mc7RegisterSet.Empty },
			{ AwlOperator.FN, Mc7RegisterSet.RLO },
			{ AwlOperator.RLD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.RLDA, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.RND, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.RND_PLUS, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.RND_MINUS, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.RRD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.RRDA, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.S, Mc7RegisterSet.Empty },
			{ AwlOperator.SAVE, Mc7RegisterSet.BR },
			{ AwlOperator.SET, Mc7RegisterSet.RLO },
			{ AwlOperator.SIN, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.SLD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SLW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SQR, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.SQRT, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.SRD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SRW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SSD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SSI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SUB_D, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.SUB_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.SUB_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.T, Mc7RegisterSet.Empty },
			{ AwlOperator.T_STW, Mc7RegisterSet.BR | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS | Mc7RegisterSet.RLO },
			{ AwlOperator.TAN, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.TAR1, Mc7RegisterSet.Empty },
			{ AwlOperator.TAR1_ACCU1, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.TAR1_AR2, Mc7RegisterSet.AR2 },
			{ AwlOperator.TAR2, Mc7RegisterSet.Empty },
			{ AwlOperator.TAR2_ACCU1, Mc7RegisterSet.ACCU1 },
			{ AwlOperator.TRUNC, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OV | Mc7RegisterSet.OS },
			{ AwlOperator.UC, Mc7RegisterSet.Empty },
			{ AwlOperator.X, Mc7RegisterSet.RLO },
			{ AwlOperator.X_BRACKET, Mc7RegisterSet.Empty },
			{ AwlOperator.XOD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.XN, Mc7RegisterSet.RLO },
			{ AwlOperator.XN_BRACKET, Mc7RegisterSet.Empty },
			{ AwlOperator.XOW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
		};

		/// <summary>
		/// Read sets for operators whose reads depend on whether the statement has an operand.
		/// GetRegUse takes the value from here when the statement has no first operand, and from
		/// m_AWLRegUse otherwise. Example: AW without an operand reads ACCU1 | ACCU2, while AW with
		/// an operand reads only ACCU1. ChangeRegBehaviour never touches this table, so for these
		/// operators a changed read set only shows up on statements that have an operand.
		/// </summary>
		private readonly Dictionary<AwlOperator, Mc7RegisterSet> m_AWLRegUseForAccuCase = new Dictionary<AwlOperator, Mc7RegisterSet>
			{
			{ AwlOperator.AD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.ADD_AR1, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.AR1 },
			{ AwlOperator.ADD_AR2, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.AR2 },
			{ AwlOperator.AW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.OD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.OW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.RLD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.RRD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SLD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SLW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SRD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SRW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SSD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SSI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.XOD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
			{ AwlOperator.XOW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
		};

		/// <summary>
		/// Write sets used by GetRegDef for the listed operators when the statement has no first
		/// operand. With an operand, GetRegDef switches to m_AWLRegDef. For every entry here the
		/// two tables hold the same set, so the switch changes nothing for them. Operators absent
		/// from this table, such as SLW, always go through the IsAndBeforeOrStatement check and
		/// then m_AWLRegDef. ChangeRegBehaviour does not update this table either.
		/// </summary>
		private readonly Dictionary<AwlOperator, Mc7RegisterSet> m_AWLRegDefForAccuCase = new Dictionary<AwlOperator, Mc7RegisterSet>
			{
			{ AwlOperator.AD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.ADD_AR1, Mc7RegisterSet.AR1 },
			{ AwlOperator.ADD_AR2, Mc7RegisterSet.AR2 },
			{ AwlOperator.AW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.OD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.OW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.RLD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.RRD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SLD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SRD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SRW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SSD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.SSI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.XOD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
			{ AwlOperator.XOW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.CC0 | Mc7RegisterSet.CC1 | Mc7RegisterSet.OV },
		};

		/// <summary>
		/// Kinds of register access, used by ChangeRegBehaviour to pick which table to change and
		/// by AccuUse and AccuDef to read a caller-supplied dictionary.
		/// </summary>
		public enum RegisterBehavior
		{
			/// <summary>
			/// AccuUse reports a read. ChangeRegBehaviour writes only the use table.
			/// </summary>
			READ,
			/// <summary>
			/// AccuDef reports a write. ChangeRegBehaviour writes only the def table.
			/// </summary>
			WRITE,
			/// <summary>
			/// Counts as both a read in AccuUse and a write in AccuDef. ChangeRegBehaviour writes
			/// the same register set into both tables.
			/// </summary>
			READ_WRITE,
			/// <summary>
			/// AccuUse reports a read only when the statement has no first operand. AccuDef never
			/// treats it as a write, and ChangeRegBehaviour ignores it without changing any table.
			/// </summary>
			READ_IF_NULL_OPERAND
		}

		/// <summary>
		/// NFLBehavior for each operator, read by GetNFLBehavior. AwlOperator.O has no entry
		/// because GetNFLBehavior derives its behaviour from the statement itself. Any operator not
		/// listed, and any operator not added later through ChangeNflBehaviour, yields
		/// NFLBehavior.IGNORE.
		/// </summary>
		private readonly Dictionary<AwlOperator, NFLBehavior> m_NFLBehaviorDict = new Dictionary<AwlOperator, NFLBehavior>
		{
			{ AwlOperator.A, NFLBehavior.SET },
			{ AwlOperator.A_BRACKET, NFLBehavior.RESET },
			{ AwlOperator.ABS, NFLBehavior.IGNORE },
			{ AwlOperator.ACOS, NFLBehavior.IGNORE },
			{ AwlOperator.AD, NFLBehavior.IGNORE },
			{ AwlOperator.ADD, NFLBehavior.IGNORE },
			{ AwlOperator.ADD_D, NFLBehavior.IGNORE },
			{ AwlOperator.ADD_I, NFLBehavior.IGNORE },
			{ AwlOperator.ADD_R, NFLBehavior.IGNORE },
			{ AwlOperator.ADD_AR1, NFLBehavior.IGNORE },
			{ AwlOperator.ADD_AR2, NFLBehavior.IGNORE },
			{ AwlOperator.AN, NFLBehavior.SET },
			{ AwlOperator.AN_BRACKET, NFLBehavior.RESET },
			{ AwlOperator.ASIN, NFLBehavior.IGNORE },
			{ AwlOperator.ASSIGN, NFLBehavior.RESET },
			{ AwlOperator.ATAN, NFLBehavior.IGNORE },
			{ AwlOperator.AW, NFLBehavior.IGNORE },
			{ AwlOperator.BE, NFLBehavior.RESET },
			{ AwlOperator.BEU, NFLBehavior.RESET },
			{ AwlOperator.BEC, NFLBehavior.RESET },
			{ AwlOperator.BLD, NFLBehavior.IGNORE },
			{ AwlOperator.BRACKET_CLOSE, NFLBehavior.SET },
			{ AwlOperator.BTD, NFLBehavior.IGNORE },
			{ AwlOperator.BTI, NFLBehavior.IGNORE },
			{ AwlOperator.TAK, NFLBehavior.IGNORE },
			{ AwlOperator.CAD, NFLBehavior.IGNORE },
			{ AwlOperator.CALL, NFLBehavior.RESET },
			{ AwlOperator.CAR, NFLBehavior.IGNORE },
			{ AwlOperator.CAW, NFLBehavior.IGNORE },
			{ AwlOperator.CC, NFLBehavior.RESET },
			{ AwlOperator.CD, NFLBehavior.RESET },
			{ AwlOperator.CDB, NFLBehavior.IGNORE },
			{ AwlOperator.CLR, NFLBehavior.RESET },
			{ AwlOperator.COS, NFLBehavior.IGNORE },
			{ AwlOperator.CU, NFLBehavior.RESET },
			{ AwlOperator.DEC, NFLBehavior.IGNORE },
			{ AwlOperator.DIV_D, NFLBehavior.IGNORE },
			{ AwlOperator.DIV_I, NFLBehavior.IGNORE },
			{ AwlOperator.DIV_R, NFLBehavior.IGNORE },
			{ AwlOperator.DTB, NFLBehavior.IGNORE },
			{ AwlOperator.DTR, NFLBehavior.IGNORE },
			{ AwlOperator.EQ_D, NFLBehavior.SET },
			{ AwlOperator.EQ_I, NFLBehavior.SET },
			{ AwlOperator.EQ_R, NFLBehavior.SET },
			{ AwlOperator.EXP, NFLBehavior.IGNORE },
			{ AwlOperator.SE, NFLBehavior.RESET },
			{ AwlOperator.FP, NFLBehavior.SET },
			{ AwlOperator.FR, NFLBehavior.RESET },
			{ AwlOperator.GE_D, NFLBehavior.SET },
			{ AwlOperator.GE_I, NFLBehavior.SET },
			{ AwlOperator.GE_R, NFLBehavior.SET },
			{ AwlOperator.GT_D, NFLBehavior.SET },
			{ AwlOperator.GT_I, NFLBehavior.SET },
			{ AwlOperator.GT_R, NFLBehavior.SET },
			{ AwlOperator.INC, NFLBehavior.IGNORE },
			{ AwlOperator.INVD, NFLBehavior.IGNORE },
			{ AwlOperator.INVI, NFLBehavior.IGNORE },
			{ AwlOperator.ITB, NFLBehavior.IGNORE },
			{ AwlOperator.ITD, NFLBehavior.IGNORE },
			{ AwlOperator.JBI, NFLBehavior.RESET },
			{ AwlOperator.JC, NFLBehavior.RESET },
			{ AwlOperator.JCB, NFLBehavior.RESET },
			{ AwlOperator.JCN, NFLBehavior.RESET },
			{ AwlOperator.JL, NFLBehavior.IGNORE },
			{ AwlOperator.JM, NFLBehavior.IGNORE },
			{ AwlOperator.JMZ, NFLBehavior.IGNORE },
			{ AwlOperator.JN, NFLBehavior.IGNORE },
			{ AwlOperator.JNB, NFLBehavior.RESET },
			{ AwlOperator.JNBI, NFLBehavior.RESET },
			{ AwlOperator.JO, NFLBehavior.IGNORE },
			{ AwlOperator.JOS, NFLBehavior.IGNORE },
			{ AwlOperator.JP, NFLBehavior.IGNORE },
			{ AwlOperator.JPZ, NFLBehavior.IGNORE },
			{ AwlOperator.JU, NFLBehavior.IGNORE },
			{ AwlOperator.JUO, NFLBehavior.IGNORE },
			{ AwlOperator.JZ, NFLBehavior.IGNORE },
			{ AwlOperator.L, NFLBehavior.IGNORE },
			{ AwlOperator.L_DBLG, NFLBehavior.IGNORE },
			{ AwlOperator.L_DBNO, NFLBehavior.IGNORE },
			{ AwlOperator.L_DILG, NFLBehavior.IGNORE },
			{ AwlOperator.L_DINO, NFLBehavior.IGNORE },
			{ AwlOperator.L_STW, NFLBehavior.IGNORE },
			{ AwlOperator.LAR1, NFLBehavior.IGNORE },
			{ AwlOperator.LAR1_ACCU1, NFLBehavior.IGNORE },
			{ AwlOperator.LAR1_AR2, NFLBehavior.IGNORE },
			{ AwlOperator.LAR2, NFLBehavior.IGNORE },
			{ AwlOperator.LAR2_ACCU1, NFLBehavior.IGNORE },
			{ AwlOperator.LC, NFLBehavior.IGNORE },
			{ AwlOperator.LE_D, NFLBehavior.SET },
			{ AwlOperator.LE_I, NFLBehavior.SET },
			{ AwlOperator.LE_R, NFLBehavior.SET },
			{ AwlOperator.LN, NFLBehavior.IGNORE },
			{ AwlOperator.LOOP, NFLBehavior.IGNORE },
			{ AwlOperator.LT_D, NFLBehavior.SET },
			{ AwlOperator.LT_I, NFLBehavior.SET },
			{ AwlOperator.LT_R, NFLBehavior.SET },
			{ AwlOperator.MOD, NFLBehavior.IGNORE },
			{ AwlOperator.MUL_D, NFLBehavior.IGNORE },
			{ AwlOperator.MUL_I, NFLBehavior.IGNORE },
			{ AwlOperator.MUL_R, NFLBehavior.IGNORE },
			{ AwlOperator.NE_D, NFLBehavior.SET },
			{ AwlOperator.NE_I, NFLBehavior.SET },
			{ AwlOperator.NE_R, NFLBehavior.SET },
			{ AwlOperator.NOT, NFLBehavior.IGNORE },
			{ AwlOperator.NEGD, NFLBehavior.IGNORE },
			{ AwlOperator.NEGI, NFLBehavior.IGNORE },
			{ AwlOperator.NEGR, NFLBehavior.IGNORE },
			{ AwlOperator.NOP_0, NFLBehavior.IGNORE },
			{ AwlOperator.NOP_1, NFLBehavior.IGNORE },
			{ AwlOperator.O_BRACKET, NFLBehavior.RESET },
			{ AwlOperator.OD, NFLBehavior.IGNORE },
			{ AwlOperator.SF, NFLBehavior.RESET },
			{ AwlOperator.ON, NFLBehavior.SET },
			{ AwlOperator.ON_BRACKET, NFLBehavior.RESET },
			{ AwlOperator.SD, NFLBehavior.RESET },
			{ AwlOperator.OPN_DB, NFLBehavior.IGNORE },
			{ AwlOperator.OPN_DI, NFLBehavior.IGNORE },
			{ AwlOperator.OW, NFLBehavior.IGNORE },
			{ AwlOperator.POP, NFLBehavior.IGNORE },
			{ AwlOperator.SP, NFLBehavior.RESET },
			{ AwlOperator.PUSH, NFLBehavior.IGNORE },
			{ AwlOperator.R, NFLBehavior.RESET },
			{ AwlOperator.SS, NFLBehavior.RESET },
			{ AwlOperator.FN, NFLBehavior.SET },
			{ AwlOperator.RLD, NFLBehavior.IGNORE },
			{ AwlOperator.RLDA, NFLBehavior.IGNORE },
			{ AwlOperator.RND, NFLBehavior.IGNORE },
			{ AwlOperator.RND_PLUS, NFLBehavior.IGNORE },
			{ AwlOperator.RND_MINUS, NFLBehavior.IGNORE },
			{ AwlOperator.RRD, NFLBehavior.IGNORE },
			{ AwlOperator.RRDA, NFLBehavior.IGNORE },
			{ AwlOperator.S, NFLBehavior.RESET },
			{ AwlOperator.SAVE, NFLBehavior.IGNORE },
			{ AwlOperator.SET, NFLBehavior.RESET },
			{ AwlOperator.SIN, NFLBehavior.IGNORE },
			{ AwlOperator.SLD, NFLBehavior.IGNORE },
			{ AwlOperator.SLW, NFLBehavior.IGNORE },
			{ AwlOperator.SQR, NFLBehavior.IGNORE },
			{ AwlOperator.SQRT, NFLBehavior.IGNORE },
			{ AwlOperator.SRD, NFLBehavior.IGNORE },
			{ AwlOperator.SRW, NFLBehavior.IGNORE },
			{ AwlOperator.SSD, NFLBehavior.IGNORE },
			{ AwlOperator.SSI, NFLBehavior.IGNORE },
			{ AwlOperator.SUB_D, NFLBehavior.IGNORE },
			{ AwlOperator.SUB_I, NFLBehavior.IGNORE },
			{ AwlOperator.SUB_R, NFLBehavior.IGNORE },
			{ AwlOperator.T, NFLBehavior.IGNORE },
			{ AwlOperator.T_STW, NFLBehavior.IGNORE },
			{ AwlOperator.TAN, NFLBehavior.IGNORE },
			{ AwlOperator.TAR1, NFLBehavior.IGNORE },
			{ AwlOperator.TAR1_ACCU1, NFLBehavior.IGNORE },
			{ AwlOperator.TAR1_AR2, NFLBehavior.IGNORE },
			{ AwlOperator.TAR2, NFLBehavior.IGNORE },
			{ AwlOperator.TAR2_ACCU1, NFLBehavior.IGNORE },
			{ AwlOperator.TRUNC, NFLBehavior.IGNORE },
			{ AwlOperator.UC, NFLBehavior.RESET },
			{ AwlOperator.X, NFLBehavior.SET },
			{ AwlOperator.X_BRACKET, NFLBehavior.RESET },
			{ AwlOperator.XOD, NFLBehavior.IGNORE },
			{ AwlOperator.XN, NFLBehavior.SET },
			{ AwlOperator.XN_BRACKET, NFLBehavior.RESET },
			{ AwlOperator.XOW, NFLBehavior.IGNORE },
		};

		#region Public methods

		/// <summary>
		/// Returns the registers the statement reads. The choice goes in this order: the
		/// operand-dependent table when the operator is listed there and the statement lacks a
		/// first operand, otherwise m_AWLRegUse, then the constant-operand adjustment for ADD_AR1
		/// and ADD_AR2. For an operator in no table, TryGetValue leaves regUse at
		/// default(Mc7RegisterSet). Example: RLD without an operand gives ACCU1 | ACCU2 | CC1 | OV,
		/// and RLD with an operand gives ACCU1 | CC1 | OV.
		/// </summary>
		public virtual Mc7RegisterSet GetRegUse(IAwlStatement awlStatement)
		{
			Mc7RegisterSet regUse;
			// This first lookup already fills regUse with the no-operand value, so when no operand
			// is present no second lookup is needed.
			var useAccuCase = this.m_AWLRegUseForAccuCase.TryGetValue(awlStatement.Operation, out regUse);
			if (useAccuCase)
			{
				if (STLInstructionAnalyzerPlus.HasOperand(awlStatement))
				{
					// With an operand, the main-table value replaces the no-operand value written
					// by the first TryGetValue. If the operator were missing from m_AWLRegUse,
					// regUse would become default(Mc7RegisterSet) here.
					this.m_AWLRegUse.TryGetValue(awlStatement.Operation, out regUse);
				}
			}
			else
			{
				// Operators without an operand-dependent entry always take the main table, whether
				// or not they have an operand.
				this.m_AWLRegUse.TryGetValue(awlStatement.Operation, out regUse);
			}

			// This runs after the table selection, so it applies to both the operand-dependent and
			// the main-table result.
			if (awlStatement.Operation == AwlOperator.ADD_AR1 || awlStatement.Operation == AwlOperator.ADD_AR2)
			{
				// Only a first operand whose Operand is an IConstant triggers this. A non-constant
				// operand or no operand keeps ACCU1 in the set.
				if (STLInstructionAnalyzerPlus.HasConstantOperand(awlStatement))
				{
					// Example: ADD_AR1 with a constant operand starts from ACCU1 | AR1 in
					// m_AWLRegUse and ends as AR1 alone. ADD_AR1 without an operand keeps ACCU1 |
					// AR1 from the operand-dependent table.
					regUse = regUse.Remove(Mc7RegisterSet.ACCU1);
				}
			}

			return regUse;
		}

		/// <summary>
		/// Returns the registers the statement writes. The checks run in this order: the
		/// operand-dependent def table, then the IsAndBeforeOrStatement extension, then
		/// m_AWLRegDef. An operator found in no table yields default(Mc7RegisterSet) from
		/// TryGetValue. Example: A normally writes RLO, but when IsAndBeforeOrStatement reports
		/// true for it, the result is Empty.
		/// </summary>
		public virtual Mc7RegisterSet GetRegDef(IAwlStatement awlStatement)
		{
			Mc7RegisterSet regDef;
			var defAccuCase = this.m_AWLRegDefForAccuCase.TryGetValue(awlStatement.Operation, out regDef);
			// Operators with an operand-dependent entry skip the IsAndBeforeOrStatement check
			// entirely, in both the operand and no-operand cases.
			if (defAccuCase)
			{
				if (STLInstructionAnalyzerPlus.HasOperand(awlStatement))
				{
					// With an operand, the main def table overrides the operand-dependent value
					// already placed in regDef.
					this.m_AWLRegDef.TryGetValue(awlStatement.Operation, out regDef);
				}
			}
			else if (awlStatement.IsAndBeforeOrStatement())
			{
				// A statement that IsAndBeforeOrStatement accepts is treated as writing nothing,
				// regardless of what m_AWLRegDef holds for its operator.
				regDef = Mc7RegisterSet.Empty;
			}
			else
			{
				// All remaining statements take their write set straight from m_AWLRegDef.
				this.m_AWLRegDef.TryGetValue(awlStatement.Operation, out regDef);
			}
			return regDef;
		}

		/// <summary>
		/// Returns how the statement affects the NFL state. Table operators return their stored
		/// value. O is decided from the statement. Everything else returns IGNORE.
		/// </summary>
		public virtual NFLBehavior GetNFLBehavior(IAwlStatement awlStatement)
		{
			NFLBehavior nflBehavior;

			// The explicit O test means that an entry for O added through ChangeNflBehaviour is
			// never consulted; O always goes to the branch below.
			if (awlStatement.Operation != AwlOperator.O && this.m_NFLBehaviorDict.TryGetValue(awlStatement.Operation, out nflBehavior))
			{
				return nflBehavior;
			}
			else if (awlStatement.Operation == AwlOperator.O)
			{
				// Example: an O with no operand access and no statement condition gives RESET. An
				// O that accesses an operand, or one that carries a condition, gives SET.
				if ((awlStatement.OperandAccess == AwlAccess.NONE ) && (awlStatement.StatementCondition == Condition.NONE ))
				{
					return NFLBehavior.RESET;
				}
				return NFLBehavior.SET;
			}
			else
				return NFLBehavior.IGNORE;
		}

		/// <summary>
		/// Lists the twelve logic operators, the plain forms and their bracketed variants, whose
		/// evaluation depends on the NFL state. The list is fixed in code and does not follow
		/// m_NFLBehaviorDict or ChangeNflBehaviour. Some of these operators, such as A_BRACKET,
		/// have RESET as their own NFL behaviour, and some NFL-relevant operators such as FP are
		/// not listed.
		/// </summary>
		public virtual bool IsNFLSensitive(IAwlStatement awlStatement)
		{
			switch (awlStatement.Operation)
			{
				case AwlOperator.A:
				case AwlOperator.AN:
				case AwlOperator.O:
				case AwlOperator.ON:
				case AwlOperator.X:
				case AwlOperator.XN:
				case AwlOperator.A_BRACKET:
				case AwlOperator.AN_BRACKET:
				case AwlOperator.O_BRACKET:
				case AwlOperator.ON_BRACKET:
				case AwlOperator.X_BRACKET:
				case AwlOperator.XN_BRACKET:
					return true;
				default:
					return false;
			}

		}

		/// <summary>
		/// True when the operator has an entry in m_AWLRegUse, including entries added through
		/// ChangeRegBehaviour. The test ignores the operand-dependent table and whether the stored
		/// set is empty.
		/// </summary>
		public bool IsInUseSet(IAwlStatement awlStatement)
		{
			return this.m_AWLRegUse.ContainsKey(awlStatement.Operation);
		}

		/// <summary>
		/// True when the operator has an entry in m_AWLRegDef, with the same rules as IsInUseSet.
		/// </summary>
		public bool IsInDefSet(IAwlStatement awlStatement)
		{
			return this.m_AWLRegDef.ContainsKey(awlStatement.Operation);
		}

		/// <summary>
		/// Replaces or adds the register set for one operator in this instance's main tables. Only
		/// GetRegUse, GetRegDef, IsInUseSet and IsInDefSet on this analyzer see the change. The
		/// operand-dependent tables keep their values, so operand-less statements of those
		/// operators report the old sets.
		/// </summary>
		public void ChangeRegBehaviour(AwlOperator operation, Mc7RegisterSet registers, RegisterBehavior regBehaviorType)
		{
			switch (regBehaviorType)
			{
				case RegisterBehavior.READ:
					// The dictionary indexer overwrites an existing entry or adds a new one, so an
					// unknown operator becomes a member of the use set from here on.
					this.m_AWLRegUse[operation] = registers;
					break;
				case RegisterBehavior.WRITE:
					this.m_AWLRegDef[operation] = registers;
					break;

				case RegisterBehavior.READ_WRITE:
					this.m_AWLRegUse[operation] = registers;
					// The same set is stored as both read and write set. Callers that need
					// different sets must call READ and WRITE separately.
					this.m_AWLRegDef[operation] = registers;
					break;

				case RegisterBehavior.READ_IF_NULL_OPERAND:
					// No table is changed for this kind. It only has meaning in the dictionaries
					// given to AccuUse.
					break;
				default:
					// Reached only for values outside the four declared enum members, for example
					// an integer cast to RegisterBehavior.
					throw new InvalidEnumArgumentException("regBehaviorType", (int)regBehaviorType, typeof(RegisterBehavior));
			}
		}

		/// <summary>
		/// Adds or overwrites the operator's NFL behaviour for this instance. For AwlOperator.O the
		/// stored value has no effect, because GetNFLBehavior handles O before consulting the
		/// table.
		/// </summary>
		public void ChangeNflBehaviour(AwlOperator operation, NFLBehavior newNflBehavior)
		{
			this.m_NFLBehaviorDict[operation] = newNflBehavior;
		}

		/// <summary>
		/// Decides from the caller's behaviorDict, not from this class's tables, whether the
		/// statement reads an accumulator. Example: with LOOP mapped to READ_IF_NULL_OPERAND, a
		/// LOOP without a first operand gives true and a LOOP with an operand gives false. An
		/// operator missing from the dictionary, or mapped to WRITE, gives false.
		/// </summary>
		public static bool AccuUse(IAwlStatement awlStatement, IDictionary<AwlOperator, RegisterBehavior> behaviorDict)
		{
			RegisterBehavior behavior;

			if (behaviorDict.TryGetValue(awlStatement.Operation, out behavior))
			{
				switch (behavior)
				{
					case RegisterBehavior.READ:
					case RegisterBehavior.READ_WRITE:
						return true;
					case RegisterBehavior.READ_IF_NULL_OPERAND:
						// This is the same test as HasOperand, negated: a null array, an empty
						// array or a null first element all count as having no operand.
						if (awlStatement.Operands == null || awlStatement.Operands.Length == 0 || awlStatement.Operands[0] == null)
						{
							return true;
						}
						// An operator that has an operand falls out of the switch and ends at the
						// final false, the same as WRITE.
						break;
				}
			}

			return false;
		}

		/// <summary>
		/// True only for operators mapped to WRITE or READ_WRITE in the caller's dictionary. READ
		/// and READ_IF_NULL_OPERAND never count as writes, whatever the operands are. An operator
		/// missing from the dictionary gives false.
		/// </summary>
		public static bool AccuDef(IAwlStatement awlStatement, IDictionary<AwlOperator, RegisterBehavior> behaviorDict)
		{
			RegisterBehavior behavior;

			if (behaviorDict.TryGetValue(awlStatement.Operation, out behavior) &&
				(behavior == RegisterBehavior.WRITE || behavior == RegisterBehavior.READ_WRITE))
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		#endregion

		#region Private static methods

		/// <summary>
		/// Considers only the first operand: the array must be non-null and non-empty, and its
		/// first element non-null. Any later operands are ignored.
		/// </summary>
		private static bool HasOperand(IAwlStatement operation)
		{
			return operation.Operands != null && operation.Operands.Length != 0 && operation.Operands[0] != null;
		}

		private static bool HasConstantOperand(IAwlStatement operation)
		{
			// The short-circuit on HasOperand guarantees that Operands[0] exists and is non-null
			// before its Operand is type-tested against IConstant.
			return HasOperand(operation) && operation.Operands[0].Operand is IConstant;
		}

		#endregion
	}
}
