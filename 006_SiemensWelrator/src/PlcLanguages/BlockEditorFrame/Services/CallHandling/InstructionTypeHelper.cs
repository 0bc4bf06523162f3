/*
 * Answers whether an instruction name is one of the fixed counter names (CTU, CTD, CTUD) or timer
 * names (TP, TON, TOF, TONR). TemplateParameterHelper treats these as instructions that take a
 * template parameter. Instances come only from Create, and every member is reachable only through
 * IInstructionTypeHelper.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    internal class InstructionTypeHelper : IInstructionTypeHelper
    {
        private IList<string> m_CounterInstructionNames;
        private IList<string> m_TimerInstructionNames;

        /// <summary>
        /// Built on first access and then cached, so each later access returns the same list
        /// instance.
        /// </summary>
        private IList<string> CounterInstructionNames =>
            m_CounterInstructionNames ?? (m_CounterInstructionNames = GetCounterInstructionNames());

        private IList<string> TimerInstructionNames =>
            m_TimerInstructionNames ?? (m_TimerInstructionNames = GetTimerInstructionNames());

        private InstructionTypeHelper()
        {
        }

        internal static IInstructionTypeHelper Create() => new InstructionTypeHelper();

        /// <summary>
        /// The lookup is exact and case-sensitive: "TON" yields true, while "ton" and "TON_TIME"
        /// yield false.
        /// </summary>
        bool IInstructionTypeHelper.IsInstructionWithTemplateParameter(string nameOfInstruction)
        {
            if (CounterInstructionNames.Contains(nameOfInstruction))
            {
                return true;
            }

            if (TimerInstructionNames.Contains(nameOfInstruction))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the cached list itself, so changes a caller makes to it affect later lookups
        /// through this helper.
        /// </summary>
        IList<string> IInstructionTypeHelper.GetCounterInstructionNames()
            => CounterInstructionNames;

        IList<string> IInstructionTypeHelper.GetTimerInstructionNames()
            => TimerInstructionNames;

        private static IList<string> GetCounterInstructionNames() => new List<string>
        {
            "CTU",
            "CTD",
            "CTUD"
        };

        private static IList<string> GetTimerInstructionNames() => new List<string>
        {
            "TP",
            "TON",
            "TOF",
            "TONR"
        };
    }
}
