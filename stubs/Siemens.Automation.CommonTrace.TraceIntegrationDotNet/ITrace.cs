// Stand-in for the host framework: a tracer the trace manager creates for a settings file.
namespace Siemens.Automation.CommonTrace.TraceIntegrationDotNet
{
    public interface ITrace
    {
        /// <summary>Traces an information of the named method.</summary>
        void Info(string method, string message);

        /// <summary>Traces an error of the named method.</summary>
        void Error(string method, string message);
    }
}
