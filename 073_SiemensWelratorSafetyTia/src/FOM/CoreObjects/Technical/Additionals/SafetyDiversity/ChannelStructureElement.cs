namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity
{
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Data container of a Chanell Block
    /// </summary>
    internal class ChannelStructureElement : IChannelStructureElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelStructureElement"/> class.
        /// </summary>
        /// <param name="isInput">if the channel is input/output</param>
        /// <param name="channelCount">count of the channel</param>
        /// <param name="profisafeDataType">The profisafe data type of the channel</param>
        /// <param name="channelByteLength">The length of the channel in byte</param>
        /// <param name="hasQualifiers">if the channel has qualifiers</param>
        /// <param name="qualifierBitLength">The length of the qualifiers in bits</param>
        internal ChannelStructureElement(bool isInput, uint channelCount, ProfisafeDataType profisafeDataType, uint channelByteLength, bool hasQualifiers, uint qualifierBitLength)
        {
            // All values are taken as given and never change afterwards; the caller derives the
            // channel count and lengths from the data structure tables.
            IsInput = isInput;
            ChannelCount = channelCount;
            ProfisafeDataType = profisafeDataType;
            ChannelByteLength = channelByteLength;
            HasQualifiers = hasQualifiers;
            // The qualifier length is in bits, whereas the channel length is in bytes.
            QualifierBitlength = qualifierBitLength;
        }

        /// <summary>
        /// Gets the Input Output State of the channel element
        /// </summary>
        public bool IsInput { get; }

        /// <summary>
        /// Gets the number of channels
        /// </summary>
        public uint ChannelCount { get; }

        /// <summary>
        /// Gets the Profisafe data type of the channel
        /// </summary>
        public ProfisafeDataType ProfisafeDataType { get; }

        /// <summary>
        /// Gets if the channel element has qualifiers
        /// </summary>
        public bool HasQualifiers { get; }

        /// <summary>
        /// Gets the byte length of the channel
        /// </summary>
        public uint ChannelByteLength { get; }

        /// <summary>
        /// Gets the bit length of the qualifiers
        /// </summary>
        public uint QualifierBitlength { get; }
    }
}
