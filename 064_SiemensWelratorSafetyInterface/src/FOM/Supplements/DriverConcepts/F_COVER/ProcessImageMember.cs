/*
 * Immutable pairing of a sub-channel number with the member name used for it, built by
 * ProcessImageMemberNames.
 */
namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
    internal class ProcessImageMember : IProcessImageMember
    {
        public ProcessImageMember(uint subChannel, string usedValue)
        {
            SubChannel = subChannel;
            UsedValue = usedValue;
        }

        public uint SubChannel { get; }

        public string UsedValue { get; }
    }
}
