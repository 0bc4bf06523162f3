/*
 * Accumulates an error count and an ordered list of message delegates for a cross-reference check.
 * The delegates run only when GetLoggedMessage concatenates their output. Results of several
 * checks merge through the + operator, and Success holds while the count is zero.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base
{
    internal class XRefCheckResult : IXRefCheckResult
    {
        /// <summary>
        /// Created lazily by StepMessagesProvider and stays null until something is logged.
        /// GetLoggedMessage and the merge both treat null as empty.
        /// </summary>
        private IList<Func<string>> m_StepMessagesProvider;

        private const string m_NewLineFeed = "\r\n";
        private const string m_CheckSeperatorLine = "============================================================================================================";

        public int ErrorCount { get; private set; }

        private IList<Func<string>> StepMessagesProvider
        {
            get
            {
                // The only assignment creates a List, which the merge relies on to take its
                // AddRange path.
                return (m_StepMessagesProvider == null) ? m_StepMessagesProvider = new List<Func<string>>() : m_StepMessagesProvider;
            }
        }

        public bool Success
        {
            get
            {
                return ErrorCount == 0;
            }
        }

        /// <summary>
        /// A null provider is ignored. By default, a provider returning "\r\n" follows each added
        /// one.
        /// </summary>
        private void AddStepMessageProvider(Func<string> messageProvider, bool addNewLineFeedAtTheEnd = true)
        {
            if (messageProvider != null)
            {
                StepMessagesProvider.Add(messageProvider);

                if (addNewLineFeedAtTheEnd)
                {
                    StepMessagesProvider.Add(() =>
                    {
                        return m_NewLineFeed;
                    });
                }
            }
        }

        /// <summary>
        /// Appends the same delegate instances held by a to result, keeping their order.
        /// </summary>
        private static void AddStepMessageProvider(XRefCheckResult result, XRefCheckResult a)
        {
            if (a != null)
            {
                if (a.m_StepMessagesProvider?.Count > 0)
                {
                    if (result.StepMessagesProvider is List<Func<string>> retValMessagesProviderAsList)
                    {
                        retValMessagesProviderAsList.AddRange(a.m_StepMessagesProvider);
                    }
                    else
                    {
                        foreach (var messageProvider in a.m_StepMessagesProvider)
                        {
                            result.StepMessagesProvider.Add(messageProvider);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs every delegate in order and joins the output. It returns an empty string, never
        /// null, when nothing was logged.
        /// </summary>
        public string GetLoggedMessage()
        {
            string retVal = null;

            if (m_StepMessagesProvider?.Count > 0)
            {
                StringBuilder retValMessage = new StringBuilder();
                foreach (Func<string> messageProvider in m_StepMessagesProvider)
                {
                    retValMessage.Append(messageProvider());
                }

                retVal = retValMessage.ToString();
            }

            return retVal ?? string.Empty;
        }

        public void IncrementErrorCount(int count = 1)
        {
            ErrorCount += count;
        }

        /// <summary>
        /// With the separator on, one step yields the separator line, a newline, the message and a
        /// newline.
        /// </summary>
        public void LogMessageForStep(Func<string> messageProvider, bool logMessageForCheckSeperator = true)
        {
            if (logMessageForCheckSeperator)
            {
                this.AddStepMessageProvider(() =>
                {
                    return m_CheckSeperatorLine;
                });
            }

            this.AddStepMessageProvider(messageProvider);
        }

        /// <summary>
        /// A null operand contributes nothing, and the result is always a new instance. For
        /// example, a with 2 errors plus b with 3 gives 5, with a's messages before b's.
        /// </summary>
        public static XRefCheckResult operator +(XRefCheckResult a, XRefCheckResult b)
        {
            XRefCheckResult retVal = new XRefCheckResult();
            if (a != null)
            {
                retVal.ErrorCount += a.ErrorCount;
                AddStepMessageProvider(retVal, a);
            }

            if (b != null)
            {
                retVal.ErrorCount += b.ErrorCount;
                AddStepMessageProvider(retVal, b);
            }

            return retVal;
        }
    }
}
