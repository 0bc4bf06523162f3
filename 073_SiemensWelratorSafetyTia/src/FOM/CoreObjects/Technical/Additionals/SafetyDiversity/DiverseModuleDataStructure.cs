namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Encapsulates the Diverse Module Data.
    /// </summary>
    internal class DiverseModuleDataStructure : IDiverseModuleDataStructure
    {
        /// <summary>
        /// Contains the mapping between the profisafe data types and their length in byte
        /// </summary>
        private readonly IDictionary<ProfisafeDataType, uint> m_ValueByteLengths = new Dictionary<ProfisafeDataType, uint>
        {
            { ProfisafeDataType.Bool, 1 },
            { ProfisafeDataType.Int, 2 },
            { ProfisafeDataType.DInt, 4 },
            { ProfisafeDataType.Real, 4 },
            { ProfisafeDataType.USInt_USInt, 2 },
            { ProfisafeDataType.USInt_USInt_Real, 5 }
        };

        /// <summary>
        /// Qualifier bits per channel: one bit for each numeric channel, but eight for a Bool
        /// entry, because Bool entries are counted per byte and each byte holds eight channels.
        /// </summary>
        private readonly IDictionary<ProfisafeDataType, uint> m_QualifierBitLengths = new Dictionary<ProfisafeDataType, uint>
        {
            { ProfisafeDataType.Bool, 8 },
            { ProfisafeDataType.Int, 1 },
            { ProfisafeDataType.DInt, 1 },
            { ProfisafeDataType.Real, 1 },
            { ProfisafeDataType.USInt_USInt, 1 },
            { ProfisafeDataType.USInt_USInt_Real, 1 }
        };

        /// <summary>
        /// Gets or sets the version of the diverse module data
        /// </summary>
        public uint FIoStructureDescVersion { get; set; }

        /// <summary>
        /// Gets or sets the length of the Crc in Bytes
        /// </summary>
        public uint CRCLength { get; set; }

        /// <summary>
        /// Gets the total trailer length of the dataBlock
        /// </summary>
        public uint TrailerLength { get { return CRCLength + 1; } }

        /// <summary>
        /// The list is rebuilt on every read, so changes to the counts or flags show up immediately
        /// and callers get a fresh list each time.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Cannot be refactored.")]
        public IEnumerable<IChannelStructureElement> ChannelStructure
        {
            get
            {
                // Set up the datablock from all channel elements
                var elements = new List<IChannelStructureElement>();

                // Add the Input channels
                var isInput = true;
                // Composite and USInt_USInt blocks are given in bytes and divided by the value
                // size to get a channel count, for example 10 composite bytes / 5 = 2 channels;
                // integer division drops any remaining bytes.
                elements.Add(new ChannelStructureElement(isInput, CompositeInputBytes / m_ValueByteLengths[ProfisafeDataType.USInt_USInt_Real], ProfisafeDataType.USInt_USInt_Real, m_ValueByteLengths[ProfisafeDataType.USInt_USInt_Real], this.HasQualifiers && this.FPassivation, m_QualifierBitLengths[ProfisafeDataType.USInt_USInt_Real]));
                elements.Add(new ChannelStructureElement(isInput, U8U8InputBytes / m_ValueByteLengths[ProfisafeDataType.USInt_USInt], ProfisafeDataType.USInt_USInt, m_ValueByteLengths[ProfisafeDataType.USInt_USInt], this.HasQualifiers && this.FPassivation, m_QualifierBitLengths[ProfisafeDataType.USInt_USInt]));
                elements.Add(new ChannelStructureElement(isInput, RealInputChannels, ProfisafeDataType.Real, m_ValueByteLengths[ProfisafeDataType.Real], this.HasQualifiers && this.FPassivation, m_QualifierBitLengths[ProfisafeDataType.Real]));
                // Bool blocks are counted in bytes rather than channels, using BoolInputBytes and
                // not BoolInputChannels, with one byte per entry.
                elements.Add(new ChannelStructureElement(isInput, BoolInputBytes, ProfisafeDataType.Bool, m_ValueByteLengths[ProfisafeDataType.Bool], this.HasQualifiers, m_QualifierBitLengths[ProfisafeDataType.Bool]));
                elements.Add(new ChannelStructureElement(isInput, IntInputChannels, ProfisafeDataType.Int, m_ValueByteLengths[ProfisafeDataType.Int], this.HasQualifiers, m_QualifierBitLengths[ProfisafeDataType.Int]));
                // The order of these entries sets the order of the channel blocks in the data
                // block, so reordering them moves every following address.
                elements.Add(new ChannelStructureElement(isInput, DIntInputChannels, ProfisafeDataType.DInt, m_ValueByteLengths[ProfisafeDataType.DInt], this.HasQualifiers, m_QualifierBitLengths[ProfisafeDataType.DInt]));

                // Add the output Channels
                isInput = false;
                // The outputs repeat the input order exactly, so input and output blocks share one
                // layout scheme.
                elements.Add(new ChannelStructureElement(isInput, CompositeOutputBytes / m_ValueByteLengths[ProfisafeDataType.USInt_USInt_Real], ProfisafeDataType.USInt_USInt_Real, m_ValueByteLengths[ProfisafeDataType.USInt_USInt_Real], this.HasQualifiers && this.FPassivation, m_QualifierBitLengths[ProfisafeDataType.USInt_USInt_Real]));
                elements.Add(new ChannelStructureElement(isInput, U8U8OutputBytes / m_ValueByteLengths[ProfisafeDataType.USInt_USInt], ProfisafeDataType.USInt_USInt, m_ValueByteLengths[ProfisafeDataType.USInt_USInt], this.HasQualifiers && this.FPassivation, m_QualifierBitLengths[ProfisafeDataType.USInt_USInt]));
                elements.Add(new ChannelStructureElement(isInput, RealOutputChannels, ProfisafeDataType.Real, m_ValueByteLengths[ProfisafeDataType.Real], this.HasQualifiers && this.FPassivation, m_QualifierBitLengths[ProfisafeDataType.Real]));
                elements.Add(new ChannelStructureElement(isInput, BoolOutputBytes, ProfisafeDataType.Bool, m_ValueByteLengths[ProfisafeDataType.Bool], this.HasQualifiers, m_QualifierBitLengths[ProfisafeDataType.Bool]));
                elements.Add(new ChannelStructureElement(isInput, IntOutputChannels, ProfisafeDataType.Int, m_ValueByteLengths[ProfisafeDataType.Int], this.HasQualifiers, m_QualifierBitLengths[ProfisafeDataType.Int]));
                elements.Add(new ChannelStructureElement(isInput, DIntOutputChannels, ProfisafeDataType.DInt, m_ValueByteLengths[ProfisafeDataType.DInt], this.HasQualifiers, m_QualifierBitLengths[ProfisafeDataType.DInt]));

                // Blocks with a zero count are still included, so the list always has twelve
                // entries: six input and six output.
                return elements;
            }
        }

        /// <summary>
        /// Gets the input value size of the data block
        /// </summary>
        public uint InputValueBitLength
        {
            get
            {
                // Counts or channel numbers are multiplied by the byte size, while the USInt_USInt
                // and composite values are already bytes and are added directly. For example, 2
                // Bool bytes and 1 Int channel give (2 * 1 + 1 * 2) * 8 = 32 bits.
                return (((BoolInputBytes * m_ValueByteLengths[ProfisafeDataType.Bool]) +
                        (IntInputChannels * m_ValueByteLengths[ProfisafeDataType.Int]) +
                        (DIntInputChannels * m_ValueByteLengths[ProfisafeDataType.DInt]) +
                        (RealInputChannels * m_ValueByteLengths[ProfisafeDataType.Real]) +
                        U8U8InputBytes +
                        CompositeInputBytes)
                        * 8);
            }
        }

        /// <summary>
        /// Gets or sets if the data block contains qualifiers
        /// </summary>
        public bool HasQualifiers { get; set; }

        /// <summary>
        /// Gets or sets if the data block contains FPassivation
        /// </summary>
        public bool FPassivation { get; set; }

        /// <summary>
        /// Gets or sets the bit that is left after all input bits
        /// </summary>
        public uint InputStartBitStartAdress { get; set; }

        /// <summary>
        /// Gets or sets the bit that is left after all output Bits
        /// </summary>
        public uint OutputStartBitStartAdress { get; set; }

        /// <summary>
        /// Gets or sets the number of bool input channels
        /// </summary>
        public uint BoolInputChannels { get; set; }

        /// <summary>
        /// Gets or sets the number of bool input bytes
        /// </summary>
        public uint BoolInputBytes { get; set; }

        /// <summary>
        /// Gets or sets the number of int input channels
        /// </summary>
        public uint IntInputChannels { get; set; }

        /// <summary>
        /// Gets or sets the number of d int input channels
        /// </summary>
        public uint DIntInputChannels { get; set; }

        /// <summary>
        /// Gets or sets the number of composite input bytes
        /// </summary>
        public uint CompositeInputBytes { get; set; }

        /// <summary>
        /// Gets or sets the number of u8u8 input bytes
        /// </summary>
        public uint U8U8InputBytes { get; set; }

        /// <summary>
        /// Gets or sets the number of real input channels
        /// </summary>
        public uint RealInputChannels { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has input channels.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has input channels otherwise, <c>false</c>.
        /// </value>
        public bool HasInputChannels
        {
            get
            {
                // Bool is tested through its byte count, so BoolInputChannels alone does not make
                // this true.
                return this.BoolInputBytes != 0 ||
                       this.IntInputChannels != 0 ||
                       this.DIntInputChannels != 0 ||
                       this.CompositeInputBytes != 0 ||
                       this.U8U8InputBytes != 0 ||
                       this.RealInputChannels != 0;
            }
        }

        /// <summary>
        /// Gets or sets the number of bool output channels
        /// </summary>
        public uint BoolOutputChannels { get; set; }

        /// <summary>
        /// Gets or sets the number of bool output bytes
        /// </summary>
        public uint BoolOutputBytes { get; set; }

        /// <summary>
        /// Gets or sets the number of int output channels
        /// </summary>
        public uint IntOutputChannels { get; set; }

        /// <summary>
        /// Gets or sets the number of DInt output channels
        /// </summary>
        public uint DIntOutputChannels { get; set; }

        /// <summary>
        /// Gets or sets the number of composite output bytes
        /// </summary>
        public uint CompositeOutputBytes { get; set; }

        /// <summary>
        /// Gets or sets the number of u8u8 output bytes
        /// </summary>
        public uint U8U8OutputBytes { get; set; }

        /// <summary>
        /// Gets or sets the number of real output channels
        /// </summary>
        public uint RealOutputChannels { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has output channels.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has output channels otherwise, <c>false</c>.
        /// </value>
        public bool HasOutputChannels
        {
            get
            {
                // Mirrors HasInputChannels; BoolOutputChannels is not considered.
                return this.BoolOutputBytes != 0 ||
                       this.IntOutputChannels != 0 ||
                       this.DIntOutputChannels != 0 ||
                       this.CompositeOutputBytes != 0 ||
                       this.U8U8OutputBytes != 0 ||
                       this.RealOutputChannels != 0;
            }
        }
    }
}
