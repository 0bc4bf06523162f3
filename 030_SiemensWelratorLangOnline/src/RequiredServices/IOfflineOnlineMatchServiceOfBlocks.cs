using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Records and removes links between offline and online software blocks: the match service the required service
    /// provider loads and the block match services are given.
    /// </summary>
    internal interface IOfflineOnlineMatchService : IOfflineOnlineMatchService<ISoftwareBlock, ISoftwareBlock>
    {
    }
}
