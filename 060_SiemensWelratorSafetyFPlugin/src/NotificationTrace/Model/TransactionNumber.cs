/*
 * Keeps a hierarchical transaction number as a list of per-level counters, with the innermost
 * level last, and passes them to Join with "." as separator for display.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    /// <summary> 
    /// Represents a transaction tree, like this:
    /// Maximized
    ///     EditorController::AfterModifier
    ///     CompileAndSendController::Start
    ///         MainController::OnAction
    /// Correspondingly it could have the numbers 1, 1.1 and 1.1.1
    /// </summary>
    internal class TransactionNumber
    {
        private readonly IList<int> m_Numbers = new List<int>();

        public TransactionNumber()
        {
            // Starts with a single level at 0.
            m_Numbers.Add(0);
        }

        public void IncrementTransaction()
        {
            m_Numbers[m_Numbers.Count-1]++;
        }

        /// <summary>
        /// Example: [1], then IncrementInnerLevel gives [1,0], then IncrementTransaction gives
        /// [1,1], shown as "1.1".
        /// </summary>
        public void IncrementInnerLevel()
        {
            m_Numbers.Add(0);
        }

        public void DecrementInnerLevel()
        {
            // Pairs with an earlier IncrementInnerLevel; the innermost counter and its value are
            // discarded.
            m_Numbers.RemoveAt(m_Numbers.Count-1);
        }

        public override string ToString()
        {
            return m_Numbers.Join(".");
        }
    }
}
