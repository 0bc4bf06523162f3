/*
 * Event payload pairing a technology-object subtype with how many were counted.
 */
namespace Siemens.Welrator.Tech.Telemetry.DOL
{
    using System.Diagnostics.Tracing;

    [EventData]
    internal sealed class TOInfo
    {
        public string SubType { get; set; }
        public int Count { get; set; }
    }
}
