/*
 * Measures one traced action: the constructor stamps the start time, and End stamps the finish
 * time and packs id, action, argument and both times into an immutable ActionTraceResult.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Tracing
{
    internal sealed class ActionTrace
    {
        private readonly string m_Action;
        private readonly DateTime m_StartTime;
        private readonly string m_AdditionalArg;
        private readonly int m_Id;

        public ActionTrace(int id, string action, string additionalArg)
        {
            m_StartTime = DateTimeExtensions.EnhancedUtcNow;
            m_Action = action;
            m_AdditionalArg = additionalArg;
            m_Id = id;
        }

        /// <summary>
        /// Each call yields a fresh result that ends at the time of that call, so calling it twice
        /// gives two results with different end times.
        /// </summary>
        public ActionTraceResult End()
        {
            return new ActionTraceResult(m_Id, m_Action, m_AdditionalArg, m_StartTime, DateTimeExtensions.EnhancedUtcNow);
        }
    }
}
