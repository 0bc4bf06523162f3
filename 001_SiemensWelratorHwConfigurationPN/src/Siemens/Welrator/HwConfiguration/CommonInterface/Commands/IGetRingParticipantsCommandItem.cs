namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp;

    /// <summary>Reads the participants of one ring; they are there after execution.</summary>
    public interface IGetRingParticipantsCommandItem : IBaseCommandItem
    {
        IEnumerable<IMrpRingParticipant> RingParticipants { get; }
    }
}
