/*
 * Declares an empty attribute class; without its own AttributeUsage, System.Attribute's defaults
 * apply.
 */
namespace Siemens.Welrator.Telemetry
{
    public class MetricTimerAttribute : System.Attribute
    {
    }
}
