/*
 * Describes a module data structure as a sequence of channel structure elements plus summary
 * values such as descriptor version, trailer length, qualifiers, passivation and start addresses.
 * Input and output counts follow per type: channels for Bool, Int, DInt and Real, and bytes for
 * Bool, Composite and U8U8.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity
{
    internal interface IDiverseModuleDataStructure
    {
        IEnumerable<IChannelStructureElement> ChannelStructure { get; }
        uint FIoStructureDescVersion { get; }
        uint TrailerLength { get; }
        uint InputValueBitLength { get; }       
        bool HasQualifiers { get; }
        bool FPassivation { get; }
        uint InputStartBitStartAdress { get; }
        uint OutputStartBitStartAdress { get; }

        /// <summary>
        /// HasInputChannels and HasOutputChannels are flags separate from the counts, so their
        /// relation to the counts is left to implementations.
        /// </summary>
        bool HasInputChannels { get; }
        uint BoolInputChannels { get; }
        uint BoolInputBytes { get; }
        uint IntInputChannels { get; }
        uint DIntInputChannels { get; }
        uint CompositeInputBytes { get; }
        uint U8U8InputBytes { get; }
        uint RealInputChannels { get; }

        uint BoolOutputChannels { get; }
        uint BoolOutputBytes { get; }
        uint IntOutputChannels { get; }
        uint DIntOutputChannels { get; }
        uint CompositeOutputBytes { get; }
        uint U8U8OutputBytes { get; }
        uint RealOutputChannels { get; }
        bool HasOutputChannels { get; }
    }
}
