// Stand-in for the host framework: a tracer the trace manager creates for a settings file.
namespace Siemens.Automation.CommonTrace.TraceIntegrationDotNet
{
    public interface ITrace
    {
    }
}
