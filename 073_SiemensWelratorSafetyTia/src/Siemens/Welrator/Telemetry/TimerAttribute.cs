/*
 * Declares an empty attribute class that carries no data and sets no usage.
 */
namespace Siemens.Welrator.Telemetry
{
    public class TimerAttribute : System.Attribute
    {
    }
}
