namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

    /// <summary>
    /// Generic implementation of an IDiverseFChannel to build concrete instance without changing the code.
    /// </summary>
    internal class FDiverseFChannelDto : IDiverseFChannel
    {
        /// <summary>
        /// Parameterless so that callers can fill every property through an object initializer;
        /// nothing is set here, so the enumerable and module references stay null until assigned.
        /// </summary>
        public FDiverseFChannelDto() 
        { 
        }

        /// <summary>
        /// Creates a new FDiverseFChannelDto object.
        /// </summary>
        /// <remarks>
        /// If a new property will be added, it's recommended to create only a new property but not a missing initialization in the CreateNew-Method.
        /// </remarks>
        /// <returns>A new initialized FDiverseFChannelDto.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502", Justification = "Only initialization list.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Only initialization list.")]
        public static FDiverseFChannelDto CreateNew()
        {
            // Returns an instance with all numbers zero, all flags false and all references null;
            // callers must assign every property they rely on.
            return new FDiverseFChannelDto();
        }

        /// <summary>
        /// Gets or sets the channel number.
        /// </summary>
        /// <value>
        /// The channel number.
        /// </value>
        public uint ChannelNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [channel is input].
        /// </summary>
        /// <value>
        /// <c>true</c> if [channel is input], <c>false</c> [channel is output].
        /// </value>
        public bool ChannelIsInput { get; set; }
        
        /// <summary>
        /// Gets or sets the type of the profisafe data.
        /// </summary>
        /// <value>
        /// The type of the profisafe data.
        /// </value>
        public ProfisafeDataType ProfisafeDataType { get; set; }

        /// <summary>
        /// Gets or sets the diverse F module.
        /// </summary>
        /// <value>
        /// The diverse F module.
        /// </value>
        public IDiverseFModule DiverseFModule { get; set; }

        /// <summary>
        /// Gets or sets the bit addresses for values within the profisafe array.
        /// </summary>
        /// <value>
        /// The bit addresses for values within the profisafe array.
        /// </value>
        public IEnumerable<uint> ByteIndicesForValuesInProfisafeArray { get; set; }

        /// <summary>
        /// Gets or sets the bit address of qualifiers within the profisafe array.
        /// </summary>
        /// <value>
        /// The bit address of qualifiers within the profisafe array.
        /// </value>
        public uint ByteIndexForQualifiersInProfisafeArray { get; set; }

        /// <summary>
        /// Gets or sets the index of the bit for the qualifiers in the profisafe array.
        /// </summary>
        /// <value>
        /// The index of the bit for the qualifiers in the profisafe array.
        /// </value>
        public uint BitIndexForQualifiersInProfisafeArray { get; set; }

        /// <summary>
        /// Gets or sets the bit address in the process image.
        /// </summary>
        /// <value>
        /// The bit address in the process image.
        /// </value>
        public uint BitAddressInProcessImage { get; set; }

        /// <summary>
        /// Gets or sets the bit length in the process image.
        /// </summary>
        /// <value>
        /// The bit length in the process image.
        /// </value>
        public uint BitLengthInProcessImage { get; set; }

        /// <summary>
        /// Gets or sets the bit address of qualifiers in the process image.
        /// </summary>
        /// <value>
        /// The bit address in the process image.
        /// </value>
        public uint BitAddressOfQualifiersInProcessImage { get; set; }

        /// <summary>
        /// Gets or sets the qualifiers bit length in the process image.
        /// </summary>
        /// <value>
        /// The bit length in the process image.
        /// </value>
        public uint BitLengthOfQualifiersInProcessImage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has qualifiers in process image.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has qualifiers in process image; otherwise, <c>false</c>.
        /// </value>
        public bool HasQualifiersInProcessImage { get; set; }
    }
}
