#define STL_BREAKPOINTS_ENABLED
using System;

using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Analysis
{
    public sealed class STLBreakpointAnalyzer
    {
        private DebugSwitch DebugSwitch { get; set; }

        public bool Run(IPlusCodeBlock codeBlock, IEnumerable<ICompileUnit> stlCompileUnits)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            if (stlCompileUnits == null)
            {
                throw new ArgumentNullException("stlCompileUnits");
            }

// PLUS-11895 Wenn in der globalen Debug-Einstellung Breakpoints komplett deaktiviert werden sollen, dann soll der Analyzer nicht mehr laufen.
// Dadurch werden Breakpoints im Compiler nicht gesetzt und man hat keinen Overhead durch die Analyse.
#if STL_BREAKPOINTS_ENABLED
            if (!stlCompileUnits.Any() || !PLDebug.PlusBreakpointSupportOption.AreBreakpointsEnabled(codeBlock.PLC)) return true;

            DebugSwitch = codeBlock.DebugSwitch;

            foreach (IAwlStatementCompiler compiler in stlCompileUnits.Select(unit => unit.GetAwlCompiler()))
                this.Run(compiler.StatementArray.OfType<IAwlStatement>());
#endif
            return true;
        }

        private void Run(IEnumerable<IAwlStatement> statements)
        {
            switch (DebugSwitch)
            {
                case DebugSwitch.FastCodeExecution:
                case DebugSwitch.GraphPrivate:
                    this.MarkAllStatementsUnbreakable(statements);
                    break;
                default:
                    this.MarkBreakableStatements(statements);
                    break;
            }
        }

        private void MarkAllStatementsUnbreakable(IEnumerable<IAwlStatement> statements)
        {
            foreach (IAwlStatement s in statements)
                s.BreakpointEnabled = false;
        }

        private void MarkBreakableStatements(IEnumerable<IAwlStatement> statements)
        {
            using (var enumerator = statements.GetEnumerator())
            {
                IAwlStatement s1 = FindNextPotentialBreakpoint(enumerator);

                if (s1 == null)
                    return;

                s1.BreakpointEnabled = true;

                for (;;)
                {
                    IAwlStatement s2 = FindNextPotentialBreakpoint(enumerator);
                    if (s2 == null)
                        return;

                    if (s2.Label != null || BreakpointTable[GetBreakpointClass(s1)][GetBreakpointClass(s2)])
                        s2.BreakpointEnabled = true;

                    s1 = s2;
                }
            }
        }

        private static IAwlStatement FindNextPotentialBreakpoint(IEnumerator<IAwlStatement> statements)
        {
            while (statements.MoveNext())
            {
                var stmt = statements.Current;
                if (GetBreakpointClass(stmt) != BreakPointClass.Ignore)
                {
                    return stmt;
                }
            }

            return null;
        }

        /// <summary>
        /// Dictionary containing AwlOperators with their corresponding breakpoint class.
        ///
        /// Notes:
        /// - Not all AwlOperators appear here, this is OK at the current state.
        /// - Reason is, that only those AwlOperators are reported by the analyzer, which are possible breakpoints.
        /// - See BreakPointClass for more details.
        /// - So if we introduce new operators (JLC, etc) - we need to check wether new entries in this dictionary have to be done.
        /// </summary>
        private static PEDictionary<AwlOperator, BreakPointClass> BreakPointClasses { get; } = new PEDictionary<AwlOperator, BreakPointClass>
        {
            { AwlOperator.A, BreakPointClass.Read },
            { AwlOperator.A_BRACK, BreakPointClass.Read },
            { AwlOperator.ABS_R, BreakPointClass.ReadWrite },
            { AwlOperator.ACOS, BreakPointClass.ReadWrite },
            { AwlOperator.AD, BreakPointClass.ReadWrite },
            { AwlOperator.ADD, BreakPointClass.ReadWrite },
            { AwlOperator.ADD_D, BreakPointClass.ReadWrite },
            { AwlOperator.ADD_I, BreakPointClass.ReadWrite },
            { AwlOperator.ADD_R, BreakPointClass.ReadWrite },
            { AwlOperator.ADDAR1, BreakPointClass.ReadWrite },
            { AwlOperator.ADDAR2, BreakPointClass.ReadWrite },
            { AwlOperator.AN, BreakPointClass.Read },
            { AwlOperator.AN_BRACK, BreakPointClass.Read },
            { AwlOperator.ASIN, BreakPointClass.ReadWrite },
            { AwlOperator.Assign, BreakPointClass.Write },
            { AwlOperator.ATAN, BreakPointClass.ReadWrite },
            { AwlOperator.AW, BreakPointClass.ReadWrite },
            { AwlOperator.BE, BreakPointClass.Jump },
            { AwlOperator.BEA, BreakPointClass.Jump },
            { AwlOperator.BEC, BreakPointClass.Jump },
            { AwlOperator.BLD, BreakPointClass.Ignore },
            { AwlOperator.BRACKET, BreakPointClass.Write },
            { AwlOperator.BTD, BreakPointClass.ReadWrite },
            { AwlOperator.BTI, BreakPointClass.ReadWrite },
            { AwlOperator.CAC, BreakPointClass.ReadWrite },
            { AwlOperator.CAD, BreakPointClass.ReadWrite },
            { AwlOperator.CALL, BreakPointClass.Jump },
            { AwlOperator.CAR, BreakPointClass.ReadWrite },
            { AwlOperator.CAW, BreakPointClass.ReadWrite },
            { AwlOperator.CC, BreakPointClass.Jump },
            { AwlOperator.CD, BreakPointClass.ReadWrite },
            { AwlOperator.CDB, BreakPointClass.ReadWrite },
            { AwlOperator.CLR, BreakPointClass.Read },
            { AwlOperator.COS, BreakPointClass.ReadWrite },
            { AwlOperator.CU, BreakPointClass.ReadWrite },
            { AwlOperator.DEC, BreakPointClass.ReadWrite },
            { AwlOperator.DIV_D, BreakPointClass.ReadWrite },
            { AwlOperator.DIV_I, BreakPointClass.ReadWrite },
            { AwlOperator.DIV_R, BreakPointClass.ReadWrite },
            { AwlOperator.DTB, BreakPointClass.ReadWrite },
            { AwlOperator.DTR, BreakPointClass.ReadWrite },
            { AwlOperator.EQ_D, BreakPointClass.ReadWrite },
            { AwlOperator.EQ_I, BreakPointClass.ReadWrite },
            { AwlOperator.EQ_R, BreakPointClass.ReadWrite },
            { AwlOperator.EXP, BreakPointClass.ReadWrite },
            { AwlOperator.Extend, BreakPointClass.ReadWrite },
            { AwlOperator.Fall, BreakPointClass.ReadWrite },
            { AwlOperator.Free, BreakPointClass.Write },
            { AwlOperator.GE_D, BreakPointClass.ReadWrite },
            { AwlOperator.GE_I, BreakPointClass.ReadWrite },
            { AwlOperator.GE_R, BreakPointClass.ReadWrite },
            { AwlOperator.GT_D, BreakPointClass.ReadWrite },
            { AwlOperator.GT_I, BreakPointClass.ReadWrite },
            { AwlOperator.GT_R, BreakPointClass.ReadWrite },
            { AwlOperator.INC, BreakPointClass.ReadWrite },
            { AwlOperator.INV_D, BreakPointClass.ReadWrite },
            { AwlOperator.INV_I, BreakPointClass.ReadWrite },
            { AwlOperator.ITB, BreakPointClass.ReadWrite },
            { AwlOperator.ITD, BreakPointClass.ReadWrite },
            { AwlOperator.JBI, BreakPointClass.Jump },
            { AwlOperator.JC, BreakPointClass.Jump },
            { AwlOperator.JCB, BreakPointClass.Jump },
            { AwlOperator.JCN, BreakPointClass.Jump },
            { AwlOperator.JL, BreakPointClass.Jump },
            { AwlOperator.JM, BreakPointClass.Jump },
            { AwlOperator.JMZ, BreakPointClass.Jump },
            { AwlOperator.JN, BreakPointClass.Jump },
            { AwlOperator.JNB, BreakPointClass.Jump },
            { AwlOperator.JNBI, BreakPointClass.Jump },
            { AwlOperator.JO, BreakPointClass.Jump },
            { AwlOperator.JOS, BreakPointClass.Jump },
            { AwlOperator.JP, BreakPointClass.Jump },
            { AwlOperator.JPZ, BreakPointClass.Jump },
            { AwlOperator.JU, BreakPointClass.Jump },
            { AwlOperator.JUN, BreakPointClass.Jump },
            { AwlOperator.JZ, BreakPointClass.Jump },
            { AwlOperator.L, BreakPointClass.Read },
            { AwlOperator.L_DBLG, BreakPointClass.Read },
            { AwlOperator.L_DBNO, BreakPointClass.Read },
            { AwlOperator.L_DILG, BreakPointClass.Read },
            { AwlOperator.L_DINO, BreakPointClass.Read },
            { AwlOperator.L_STW, BreakPointClass.Read },
            { AwlOperator.LAR1, BreakPointClass.ReadWrite },
            { AwlOperator.LAR1_ACCU1, BreakPointClass.ReadWrite },
            { AwlOperator.LAR1_AR2, BreakPointClass.ReadWrite },
            { AwlOperator.LAR2, BreakPointClass.ReadWrite },
            { AwlOperator.LAR2_ACCU1, BreakPointClass.ReadWrite },
            { AwlOperator.LC, BreakPointClass.Read },
            { AwlOperator.LE_D, BreakPointClass.ReadWrite },
            { AwlOperator.LE_I, BreakPointClass.ReadWrite },
            { AwlOperator.LE_R, BreakPointClass.ReadWrite },
            { AwlOperator.LN, BreakPointClass.ReadWrite },
            { AwlOperator.LOOP, BreakPointClass.Jump },
            { AwlOperator.LT_D, BreakPointClass.ReadWrite },
            { AwlOperator.LT_I, BreakPointClass.ReadWrite },
            { AwlOperator.LT_R, BreakPointClass.ReadWrite },
            { AwlOperator.MOD_D, BreakPointClass.ReadWrite },
            { AwlOperator.MUL_D, BreakPointClass.ReadWrite },
            { AwlOperator.MUL_I, BreakPointClass.ReadWrite },
            { AwlOperator.MUL_R, BreakPointClass.ReadWrite },
            { AwlOperator.NE_D, BreakPointClass.ReadWrite },
            { AwlOperator.NE_I, BreakPointClass.ReadWrite },
            { AwlOperator.NE_R, BreakPointClass.ReadWrite },
            { AwlOperator.NEG, BreakPointClass.ReadWrite },
            { AwlOperator.NEG_D, BreakPointClass.ReadWrite },
            { AwlOperator.NEG_I, BreakPointClass.ReadWrite },
            { AwlOperator.NEG_R, BreakPointClass.ReadWrite },
            { AwlOperator.NOP_0, BreakPointClass.Ignore },
            { AwlOperator.NOP_1, BreakPointClass.Ignore },
            { AwlOperator.O, BreakPointClass.Undef },
            { AwlOperator.O_BRACK, BreakPointClass.Read },
            { AwlOperator.OD, BreakPointClass.ReadWrite },
            { AwlOperator.OffDelay, BreakPointClass.ReadWrite },
            { AwlOperator.ON, BreakPointClass.Read },
            { AwlOperator.ON_BRACK, BreakPointClass.Read },
            { AwlOperator.OnDelay, BreakPointClass.ReadWrite },
            { AwlOperator.OPEN_DB, BreakPointClass.ReadWrite },
            { AwlOperator.OPEN_DI, BreakPointClass.ReadWrite },
            { AwlOperator.OW, BreakPointClass.ReadWrite },
            { AwlOperator.POP, BreakPointClass.ReadWrite },
            { AwlOperator.Pulse, BreakPointClass.ReadWrite },
            { AwlOperator.PUSH, BreakPointClass.ReadWrite },
            { AwlOperator.R, BreakPointClass.Write },
            { AwlOperator.Retentive, BreakPointClass.ReadWrite },
            { AwlOperator.Rise, BreakPointClass.ReadWrite },
            { AwlOperator.RLD, BreakPointClass.ReadWrite },
            { AwlOperator.RLDA, BreakPointClass.ReadWrite },
            { AwlOperator.RND, BreakPointClass.ReadWrite },
            { AwlOperator.RND_M, BreakPointClass.ReadWrite },
            { AwlOperator.RND_P, BreakPointClass.ReadWrite },
            { AwlOperator.RRD, BreakPointClass.ReadWrite },
            { AwlOperator.RRDA, BreakPointClass.ReadWrite },
            { AwlOperator.S, BreakPointClass.Write },
            { AwlOperator.SAVE, BreakPointClass.Write },
            { AwlOperator.SET, BreakPointClass.Read },
            { AwlOperator.SIN, BreakPointClass.ReadWrite },
            { AwlOperator.SLD, BreakPointClass.ReadWrite },
            { AwlOperator.SLW, BreakPointClass.ReadWrite },
            { AwlOperator.SQR, BreakPointClass.ReadWrite },
            { AwlOperator.SQRT, BreakPointClass.ReadWrite },
            { AwlOperator.SRD, BreakPointClass.ReadWrite },
            { AwlOperator.SRSD, BreakPointClass.ReadWrite },
            { AwlOperator.SRSW, BreakPointClass.ReadWrite },
            { AwlOperator.SRW, BreakPointClass.ReadWrite },
            { AwlOperator.SUB_D, BreakPointClass.ReadWrite },
            { AwlOperator.SUB_I, BreakPointClass.ReadWrite },
            { AwlOperator.SUB_R, BreakPointClass.ReadWrite },
            { AwlOperator.T, BreakPointClass.Write },
            { AwlOperator.T_STW, BreakPointClass.Write },
            { AwlOperator.TAN, BreakPointClass.ReadWrite },
            { AwlOperator.TAR1, BreakPointClass.ReadWrite },
            { AwlOperator.TAR1_ACCU1, BreakPointClass.ReadWrite },
            { AwlOperator.TAR1_AR2, BreakPointClass.ReadWrite },
            { AwlOperator.TAR2, BreakPointClass.ReadWrite },
            { AwlOperator.TAR2_ACCU1, BreakPointClass.ReadWrite },
            { AwlOperator.TRUNC, BreakPointClass.ReadWrite },
            { AwlOperator.UC, BreakPointClass.Jump },
            { AwlOperator.X, BreakPointClass.Read },
            { AwlOperator.X_BRACK, BreakPointClass.Read },
            { AwlOperator.XD, BreakPointClass.ReadWrite },
            { AwlOperator.XN, BreakPointClass.Read },
            { AwlOperator.XN_BRACK, BreakPointClass.Read },
            { AwlOperator.XW, BreakPointClass.ReadWrite }
        };

        /// <summary>
        ///                  Read
        /// Read          |   -     |
        /// Write         ||||||||||| <- Breakpoint is required (Jump always enables a breakpoint)
        /// -----------------------------------------
        ///                  Write
        /// Read          |||||||||||   <- Breakpoint is required
        /// Write         |   -     |
        /// --------------------------------------------
        ///                  ReadWrite
        /// Read          |||||||||||
        /// Write         | - - - - |
        /// </summary>
        private static PEDictionary<BreakPointClass, PEDictionary<BreakPointClass, bool>> BreakpointTable { get; } = new PEDictionary<BreakPointClass, PEDictionary<BreakPointClass, bool>>
        {
            { BreakPointClass.Read, new PEDictionary<BreakPointClass, bool>()
                {
                    { BreakPointClass.Read, false },
                    { BreakPointClass.Write, false },
                    { BreakPointClass.ReadWrite, false },
                    { BreakPointClass.Jump, true }
                }
            },

            { BreakPointClass.Write, new PEDictionary<BreakPointClass, bool>()
                {
                    { BreakPointClass.Read, true },
                    { BreakPointClass.Write, false },
                    { BreakPointClass.ReadWrite, true },
                    { BreakPointClass.Jump, true }
                }
            },

            { BreakPointClass.ReadWrite, new PEDictionary<BreakPointClass, bool>()
                {
                    { BreakPointClass.Read, true },
                    { BreakPointClass.Write, false },
                    { BreakPointClass.ReadWrite, true },
                    { BreakPointClass.Jump, true }
                }
            },

            { BreakPointClass.Jump, new PEDictionary<BreakPointClass, bool>()
                {
                    { BreakPointClass.Read, true },
                    { BreakPointClass.Write, true },
                    { BreakPointClass.ReadWrite, true },
                    { BreakPointClass.Jump, true }
                }
            }
        };

        private static BreakPointClass GetBreakpointClass(IAwlStatement stmt)
        {
            if (stmt.Operation == AwlOperator.O)
            {
                if (stmt.StatementCondition == 0 && stmt.OperandAccess == 0 && stmt.Width == 0 && stmt.Range == 0)
                {
                    return BreakPointClass.Write;
                }

                return BreakPointClass.Read;
            }

            BreakPointClass bpClass;
            if (BreakPointClasses.TryGetValue(stmt.Operation, out bpClass))
            {
                return bpClass;
            }

            return BreakPointClass.Ignore;
        }

        private enum BreakPointClass
        {
            Undef,
            Read,
            Write,
            ReadWrite,
            Jump,
            Ignore
        }
    }
}
