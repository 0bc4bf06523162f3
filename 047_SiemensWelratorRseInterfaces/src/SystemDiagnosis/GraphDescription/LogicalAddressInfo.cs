using Siemens.Welrator.RSE.Interfaces.Logic.Hardware;

namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>What a node of the system diagnosis graph tells of its signals: their kind and its channels by kind.</summary>
    public class LogicalAddressInfo
    {
        public RSESignalType SignalType { get; set; }

        public ushort CountInputChannelsAnalog { get; set; }

        public ushort CountOutputChannelsAnalog { get; set; }

        public ushort CountInputChannelsDigital { get; set; }

        public ushort CountOutputChannelsDigital { get; set; }
    }
}
