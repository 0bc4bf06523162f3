namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

    /// <summary>
    /// Implementation cf <see cref="IDiverseFModule"/>.
    /// </summary>
    internal class FDiverseFModuleDto : IDiverseFModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FDiverseFModuleDto"/> class.
        /// </summary>
        public FDiverseFModuleDto()
        {
        }

        /// <summary>
        /// Creates an instance of an <see cref="IDiverseFModule"/>.
        /// </summary>
        /// <returns>A new instance cf <see cref="IDiverseFModule"/>.</returns>
        public static FDiverseFModuleDto CreateNew()
        {
            // All properties keep their defaults: flags false, addresses and CRCs zero, and the
            // channel enumerable and non-diverse module null.
            return new FDiverseFModuleDto();
        }

        /// <summary>
        /// Creates a new defect instance of <see cref="IDiverseFModule"/>.
        /// </summary>
        /// <returns>A new defect instance cf <see cref="IDiverseFModule"/>.</returns>
        public static IDiverseFModule CreateNewDefect()
        {
            // Only IsDefect is set, so a defect module carries no channels (null) and zero
            // addresses; consumers should check IsDefect before reading the layout.
            return new FDiverseFModuleDto { IsDefect = true };
        }

        /// <summary>
        /// Gets or sets the channel passivation setting.
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public int ChannelPassivationSetting { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has qualifiers.
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public bool HasQualifiers { get; set; }

        /// <summary>
        /// Gets or sets the module CRC.
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public uint ModuleCrc { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [f CRC seed supported].
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public bool FCrcSeedSupported { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has input channels.
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public bool HasInputChannels { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use xp123].
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public bool UseXp123 { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the base of the profisafe ID follows GSDML guideline.
        /// </summary>
        /// <value>
        ///   <c>true</c> to comply with GSDML; otherwise, <c>false</c>.
        /// </value>
        public bool UseBaseId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has output channels.
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public bool HasOutputChannels { get; set; }

        /// <summary>
        /// Gets or sets the diverse F channels.
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public IEnumerable<IDiverseFChannel> DiverseFChannels { get; set; }

        /// <summary>
        /// Gets or sets the non diverse F module.
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public IFModule NonDiverseFModule { get; set; }

        /// <summary>
        /// Gets or sets the crc7.
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public uint Crc7 { get; set; }

        /// <summary>
        /// Gets or sets the input start address.
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public uint InputStartAddress { get; set; }

        /// <summary>
        /// Gets or sets the input end address.
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public uint InputEndAddress { get; set; }

        /// <summary>
        /// Gets or sets the output start address.
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public uint OutputStartAddress { get; set; }

        /// <summary>
        /// Gets or sets the output end address.
        /// </summary>
        /// <value>
        /// cf <see cref="IDiverseFModule"/>.
        /// </value>
        public uint OutputEndAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is defect.
        /// </summary>
        /// <value>
        /// true if this instance is defect.
        /// </value>
        public bool IsDefect { get; set; }
    }
}
