/*
 * Tracks one boolean flag across a run of statements. Each CalculateNFL call keeps the old value,
 * then either clears the flag for an AND-before-OR statement or sets it from the operator's
 * NFLStates entry. CalculateNFL must be called once per statement, in order, with the properties
 * read after each call.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.NFL
{
    internal class NFLManager
    {
        private bool m_CurrentNFL;
        private bool m_PreviousNFL;
        private bool m_NFLChanged;

        public bool CurrentNFL => m_CurrentNFL;
        public bool PreviousNFL => m_PreviousNFL;
        public bool NFLChanged => m_NFLChanged;

        public NFLManager()
        {
            m_CurrentNFL = false;
            m_PreviousNFL = false;
            m_NFLChanged = false;
        }

        public void CalculateNFL(UniqueStatementId uniqueStatement)
        {
            // Done here as well as in SetNFLState, because the AND-before-OR path with the flag
            // already false returns without calling SetNFLState.
            m_PreviousNFL = m_CurrentNFL;
            var currentStatement = uniqueStatement.Statement;

            // An AND-before-OR statement clears the flag if it is set. When the flag is already
            // false, NFLChanged is reset to false.
            if (currentStatement.IsAndBeforeOrStatement())
            {
                if (m_CurrentNFL)
                {
                    SetNFLState(false);
                }
                else
                {
                    m_NFLChanged = false;
                }

                return;
            }

            ProcessNFLBasedOnOperation(((IStatement)currentStatement).Operation);
        }

        private void SetNFLState(bool newValue)
        {
            // Compared before the assignment below. For example, current true and new true gives
            // false, while current false and new true gives true.
            m_NFLChanged = newValue != m_CurrentNFL;
            m_PreviousNFL = m_CurrentNFL;
            m_CurrentNFL = newValue;
        }

        private void ProcessNFLBasedOnOperation(AwlOperator Operator)
        {
            switch (NFLStates.GetNFLState(Operator))
            {
                case NFLState.Write_0:
                    SetNFLState(false);
                    return;
                case NFLState.Write_1:
                    SetNFLState(true);
                    return;
                default:
                    // Rewrites the same value, so NFLChanged becomes false and PreviousNFL equals
                    // CurrentNFL.
                    SetNFLState(m_CurrentNFL);
                    return;
            }
        }
    }
}
