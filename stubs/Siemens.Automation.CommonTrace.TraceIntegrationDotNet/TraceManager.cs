// Stand-in for the host framework: the trace manager, which creates the tracers of a settings file; here
// they write to the .NET trace listeners, each entry with its settings file, level and method.
namespace Siemens.Automation.CommonTrace.TraceIntegrationDotNet
{
    public sealed class TraceManager
    {
        public static TraceManager Instance { get; } = new TraceManager();

        private TraceManager()
        {
        }

        public ITrace CreateTracer(string settingsFileName)
        {
            return new Tracer(settingsFileName);
        }

        private sealed class Tracer : ITrace
        {
            private readonly string m_SettingsFileName;

            internal Tracer(string settingsFileName)
            {
                m_SettingsFileName = settingsFileName;
            }

            public void Info(string method, string message)
            {
                System.Diagnostics.Trace.TraceInformation("{0}: {1}: {2}", m_SettingsFileName, method, message);
            }

            public void Error(string method, string message)
            {
                System.Diagnostics.Trace.TraceError("{0}: {1}: {2}", m_SettingsFileName, method, message);
            }
        }
    }
}
