namespace Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels
{
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>
    /// Identifies an IO channel within its device item: the address (input or output) it lies in, its first bit
    /// relative to that address, its width in bits and the kind of signal it carries.
    /// </summary>
    public class IoChannelId
    {
        public IoChannelId(IoType ioType, SignalType signalType, int relativeBitAddress, int bitLength)
        {
            IoType = ioType;
            SignalType = signalType;
            RelativeBitAddress = relativeBitAddress;
            BitLength = bitLength;
        }

        public IoType IoType { get; }

        public SignalType SignalType { get; }

        public int RelativeBitAddress { get; }

        public int BitLength { get; }
    }
}
