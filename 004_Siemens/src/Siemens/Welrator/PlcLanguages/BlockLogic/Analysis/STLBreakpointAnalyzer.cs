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
                case (DebugSwitch)2:
                case (DebugSwitch)3:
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
            { (AwlOperator)1, BreakPointClass.Read },
            { (AwlOperator)153, BreakPointClass.Read },
            { (AwlOperator)181, BreakPointClass.ReadWrite },
            { (AwlOperator)189, BreakPointClass.ReadWrite },
            { (AwlOperator)150, BreakPointClass.ReadWrite },
            { (AwlOperator)131, BreakPointClass.ReadWrite },
            { (AwlOperator)214, BreakPointClass.ReadWrite },
            { (AwlOperator)210, BreakPointClass.ReadWrite },
            { (AwlOperator)223, BreakPointClass.ReadWrite },
            { (AwlOperator)143, BreakPointClass.ReadWrite },
            { (AwlOperator)144, BreakPointClass.ReadWrite },
            { (AwlOperator)2, BreakPointClass.Read },
            { (AwlOperator)154, BreakPointClass.Read },
            { (AwlOperator)187, BreakPointClass.ReadWrite },
            { (AwlOperator)9, BreakPointClass.Write },
            { (AwlOperator)191, BreakPointClass.ReadWrite },
            { (AwlOperator)147, BreakPointClass.ReadWrite },
            { (AwlOperator)238, BreakPointClass.Jump },
            { (AwlOperator)259, BreakPointClass.Jump },
            { (AwlOperator)234, BreakPointClass.Jump },
            { (AwlOperator)142, BreakPointClass.Ignore },
            { (AwlOperator)235, BreakPointClass.Write },
            { (AwlOperator)196, BreakPointClass.ReadWrite },
            { (AwlOperator)194, BreakPointClass.ReadWrite },
            { (AwlOperator)227, BreakPointClass.ReadWrite },
            { (AwlOperator)206, BreakPointClass.ReadWrite },
            { (AwlOperator)64, BreakPointClass.Jump },
            { (AwlOperator)250, BreakPointClass.ReadWrite },
            { (AwlOperator)205, BreakPointClass.ReadWrite },
            { (AwlOperator)65, BreakPointClass.Jump },
            { (AwlOperator)59, BreakPointClass.ReadWrite },
            { (AwlOperator)251, BreakPointClass.ReadWrite },
            { (AwlOperator)233, BreakPointClass.Read },
            { (AwlOperator)188, BreakPointClass.ReadWrite },
            { (AwlOperator)60, BreakPointClass.ReadWrite },
            { (AwlOperator)146, BreakPointClass.ReadWrite },
            { (AwlOperator)217, BreakPointClass.ReadWrite },
            { (AwlOperator)213, BreakPointClass.ReadWrite },
            { (AwlOperator)226, BreakPointClass.ReadWrite },
            { (AwlOperator)197, BreakPointClass.ReadWrite },
            { (AwlOperator)198, BreakPointClass.ReadWrite },
            { (AwlOperator)105, BreakPointClass.ReadWrite },
            { (AwlOperator)103, BreakPointClass.ReadWrite },
            { (AwlOperator)104, BreakPointClass.ReadWrite },
            { (AwlOperator)185, BreakPointClass.ReadWrite },
            { (AwlOperator)39, BreakPointClass.ReadWrite },
            { (AwlOperator)12, BreakPointClass.ReadWrite },
            { (AwlOperator)41, BreakPointClass.Write },
            { (AwlOperator)96, BreakPointClass.ReadWrite },
            { (AwlOperator)94, BreakPointClass.ReadWrite },
            { (AwlOperator)95, BreakPointClass.ReadWrite },
            { (AwlOperator)102, BreakPointClass.ReadWrite },
            { (AwlOperator)100, BreakPointClass.ReadWrite },
            { (AwlOperator)101, BreakPointClass.ReadWrite },
            { (AwlOperator)145, BreakPointClass.ReadWrite },
            { (AwlOperator)178, BreakPointClass.ReadWrite },
            { (AwlOperator)176, BreakPointClass.ReadWrite },
            { (AwlOperator)195, BreakPointClass.ReadWrite },
            { (AwlOperator)204, BreakPointClass.ReadWrite },
            { (AwlOperator)122, BreakPointClass.Jump },
            { (AwlOperator)113, BreakPointClass.Jump },
            { (AwlOperator)120, BreakPointClass.Jump },
            { (AwlOperator)119, BreakPointClass.Jump },
            { (AwlOperator)129, BreakPointClass.Jump },
            { (AwlOperator)117, BreakPointClass.Jump },
            { (AwlOperator)126, BreakPointClass.Jump },
            { (AwlOperator)118, BreakPointClass.Jump },
            { (AwlOperator)121, BreakPointClass.Jump },
            { (AwlOperator)123, BreakPointClass.Jump },
            { (AwlOperator)114, BreakPointClass.Jump },
            { (AwlOperator)124, BreakPointClass.Jump },
            { (AwlOperator)116, BreakPointClass.Jump },
            { (AwlOperator)127, BreakPointClass.Jump },
            { (AwlOperator)112, BreakPointClass.Jump },
            { (AwlOperator)125, BreakPointClass.Jump },
            { (AwlOperator)115, BreakPointClass.Jump },
            { (AwlOperator)16, BreakPointClass.Read },
            { (AwlOperator)219, BreakPointClass.Read },
            { (AwlOperator)221, BreakPointClass.Read },
            { (AwlOperator)220, BreakPointClass.Read },
            { (AwlOperator)222, BreakPointClass.Read },
            { (AwlOperator)209, BreakPointClass.Read },
            { (AwlOperator)18, BreakPointClass.ReadWrite },
            { (AwlOperator)246, BreakPointClass.ReadWrite },
            { (AwlOperator)247, BreakPointClass.ReadWrite },
            { (AwlOperator)19, BreakPointClass.ReadWrite },
            { (AwlOperator)248, BreakPointClass.ReadWrite },
            { (AwlOperator)42, BreakPointClass.Read },
            { (AwlOperator)90, BreakPointClass.ReadWrite },
            { (AwlOperator)88, BreakPointClass.ReadWrite },
            { (AwlOperator)89, BreakPointClass.ReadWrite },
            { (AwlOperator)184, BreakPointClass.ReadWrite },
            { (AwlOperator)128, BreakPointClass.Jump },
            { (AwlOperator)99, BreakPointClass.ReadWrite },
            { (AwlOperator)97, BreakPointClass.ReadWrite },
            { (AwlOperator)98, BreakPointClass.ReadWrite },
            { (AwlOperator)218, BreakPointClass.ReadWrite },
            { (AwlOperator)216, BreakPointClass.ReadWrite },
            { (AwlOperator)212, BreakPointClass.ReadWrite },
            { (AwlOperator)225, BreakPointClass.ReadWrite },
            { (AwlOperator)93, BreakPointClass.ReadWrite },
            { (AwlOperator)91, BreakPointClass.ReadWrite },
            { (AwlOperator)92, BreakPointClass.ReadWrite },
            { (AwlOperator)232, BreakPointClass.ReadWrite },
            { (AwlOperator)179, BreakPointClass.ReadWrite },
            { (AwlOperator)177, BreakPointClass.ReadWrite },
            { (AwlOperator)180, BreakPointClass.ReadWrite },
            { (AwlOperator)239, BreakPointClass.Ignore },
            { (AwlOperator)240, BreakPointClass.Ignore },
            { (AwlOperator)3, BreakPointClass.Undef },
            { (AwlOperator)155, BreakPointClass.Read },
            { (AwlOperator)151, BreakPointClass.ReadWrite },
            { (AwlOperator)43, BreakPointClass.ReadWrite },
            { (AwlOperator)4, BreakPointClass.Read },
            { (AwlOperator)165, BreakPointClass.Read },
            { (AwlOperator)45, BreakPointClass.ReadWrite },
            { (AwlOperator)80, BreakPointClass.ReadWrite },
            { (AwlOperator)81, BreakPointClass.ReadWrite },
            { (AwlOperator)148, BreakPointClass.ReadWrite },
            { (AwlOperator)230, BreakPointClass.ReadWrite },
            { (AwlOperator)46, BreakPointClass.ReadWrite },
            { (AwlOperator)229, BreakPointClass.ReadWrite },
            { (AwlOperator)8, BreakPointClass.Write },
            { (AwlOperator)44, BreakPointClass.ReadWrite },
            { (AwlOperator)11, BreakPointClass.ReadWrite },
            { (AwlOperator)140, BreakPointClass.ReadWrite },
            { (AwlOperator)192, BreakPointClass.ReadWrite },
            { (AwlOperator)200, BreakPointClass.ReadWrite },
            { (AwlOperator)201, BreakPointClass.ReadWrite },
            { (AwlOperator)202, BreakPointClass.ReadWrite },
            { (AwlOperator)141, BreakPointClass.ReadWrite },
            { (AwlOperator)193, BreakPointClass.ReadWrite },
            { (AwlOperator)7, BreakPointClass.Write },
            { (AwlOperator)237, BreakPointClass.Write },
            { (AwlOperator)231, BreakPointClass.Read },
            { (AwlOperator)186, BreakPointClass.ReadWrite },
            { (AwlOperator)134, BreakPointClass.ReadWrite },
            { (AwlOperator)135, BreakPointClass.ReadWrite },
            { (AwlOperator)183, BreakPointClass.ReadWrite },
            { (AwlOperator)182, BreakPointClass.ReadWrite },
            { (AwlOperator)136, BreakPointClass.ReadWrite },
            { (AwlOperator)138, BreakPointClass.ReadWrite },
            { (AwlOperator)139, BreakPointClass.ReadWrite },
            { (AwlOperator)137, BreakPointClass.ReadWrite },
            { (AwlOperator)215, BreakPointClass.ReadWrite },
            { (AwlOperator)211, BreakPointClass.ReadWrite },
            { (AwlOperator)224, BreakPointClass.ReadWrite },
            { (AwlOperator)17, BreakPointClass.Write },
            { (AwlOperator)236, BreakPointClass.Write },
            { (AwlOperator)190, BreakPointClass.ReadWrite },
            { (AwlOperator)20, BreakPointClass.ReadWrite },
            { (AwlOperator)207, BreakPointClass.ReadWrite },
            { (AwlOperator)249, BreakPointClass.ReadWrite },
            { (AwlOperator)21, BreakPointClass.ReadWrite },
            { (AwlOperator)208, BreakPointClass.ReadWrite },
            { (AwlOperator)203, BreakPointClass.ReadWrite },
            { (AwlOperator)66, BreakPointClass.Jump },
            { (AwlOperator)5, BreakPointClass.Read },
            { (AwlOperator)168, BreakPointClass.Read },
            { (AwlOperator)152, BreakPointClass.ReadWrite },
            { (AwlOperator)6, BreakPointClass.Read },
            { (AwlOperator)169, BreakPointClass.Read },
            { (AwlOperator)149, BreakPointClass.ReadWrite }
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
            if (stmt.Operation == (AwlOperator)3)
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
