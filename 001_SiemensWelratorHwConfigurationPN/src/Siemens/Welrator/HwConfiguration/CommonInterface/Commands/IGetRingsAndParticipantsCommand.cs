namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp;

    /// <summary>Reads the media-redundancy rings of a subnet and the participants of a ring.</summary>
    public interface IGetRingsAndParticipantsCommand : IBaseCommand
    {
        IGetRingsCommandItem AddGetRingsCommandItem(ICoreObject subnet);

        IGetRingParticipantsCommandItem AddGetRingParticipantsCommandItem(ICoreObject subnet, IMrpRing currentRing);
    }
}
