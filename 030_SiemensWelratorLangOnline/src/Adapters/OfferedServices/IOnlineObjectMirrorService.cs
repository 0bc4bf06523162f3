using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Online.Adapters.OfferedServices
{
    /// <summary>
    /// The online object mirror service, as its users call it.
    /// </summary>
    public interface IOnlineObjectMirrorService
    {
        ICoreObject CreateOnlineObjectGroup( ICoreObject offlinePartner, ICoreObject onlineParent);

        void DeleteOnlineObjectGroup(ICoreObject offlinePartner);
    }
}
