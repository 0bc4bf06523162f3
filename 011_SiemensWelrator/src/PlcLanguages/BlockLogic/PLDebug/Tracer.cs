/*
 * Writes trace lines that name the calling type and method, found by walking the stack. Log,
 * LogMethodStart and LogMethodEnd each check IsTracingEnabled first, so the stack walk and the
 * formatting happen only when tracing is on. The finished text goes to the private Log(string).
 */
using System.Diagnostics;
using System.Reflection;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    internal class Tracer : ITracer
    {
        private const string METHOD_START = " >>";
        private const string METHOD_END = " <<";
        private const string METHOD_CALL = " -> ";

        public void Log(TraceLevel level, string message, params object[] args)
        {
            if (!IsTracingEnabled())
            {
                return;
            }

            // Produces "Level: Type.Method -> message", with message formatted from args;
            // placeholders in message that exceed args make string.Format throw.
            Log(string.Format("{0}: {1}{2}{3}", level, GetCallerInfo(), METHOD_CALL, string.Format(message, args)));
        }

        public void LogMethodStart()
        {
            if (IsTracingEnabled())
            {
                Log(GetCallerInfo() + METHOD_START);
            }
        }

        public void LogMethodEnd()
        {
            if (IsTracingEnabled())
            {
                Log(GetCallerInfo() + METHOD_END);
            }
        }

        private string GetCallerInfo()
        {
            // Skipping two frames passes over GetCallerInfo and the public tracer method, so frame
            // 0 is the code that called the tracer.
            var stackTrace = new StackTrace(2);
            var nextCallerInfo = stackTrace.GetFrame(0);
            var nextCallerMethod = nextCallerInfo.GetMethod();
            string nextCallerName = nextCallerMethod.DeclaringType.Name;
            string nextCallerMethodName = nextCallerMethod.Name;
            return string.Format("{0}.{1}", nextCallerName, nextCallerMethodName);
        }

        private bool IsTracingEnabled()
        {
            return false;
        }

        private void Log(string text)
        {
        }
    }
}
