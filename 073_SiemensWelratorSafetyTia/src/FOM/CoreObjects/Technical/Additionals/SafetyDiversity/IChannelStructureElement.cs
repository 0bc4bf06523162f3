/*
 * Describes one element of a channel structure. It gives the channel count, direction,
 * ProfisafeDataType, whether qualifiers exist with their bit length, and a channel byte length.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity
{
    internal interface IChannelStructureElement
    {
        uint ChannelCount { get; }
        bool IsInput { get; }
        ProfisafeDataType ProfisafeDataType { get; }
        bool HasQualifiers { get; }
        uint ChannelByteLength { get; }
        uint QualifierBitlength { get; }
    }
}
