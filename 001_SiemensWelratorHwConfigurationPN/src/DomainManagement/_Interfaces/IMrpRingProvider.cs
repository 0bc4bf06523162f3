namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interfaces
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp;

    /// <summary>Makes the ring of its participants and name.</summary>
    internal interface IMrpRingProvider
    {
        IMrpRing GetMrpRing(IConfigObjectCollection ringParticipants, string ringName);
    }
}
