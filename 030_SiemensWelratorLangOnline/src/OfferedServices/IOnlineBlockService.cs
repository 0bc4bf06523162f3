using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Online.OfferedServices
{
    /// <summary>
    /// The blocks of an online target: finding them by type and number or by their offline
    /// counterpart, reading and loading them, and holding back the target's events meanwhile.
    /// </summary>
    public interface IOnlineBlockService
    {
        ISoftwareBlock GetBlockObject(ISwControllerTarget onlineTarget, BlockClass type, int number);

        ISoftwareBlock GetBlockObject(ISwControllerTarget onlineTarget, ISoftwareBlock offlineBlock);

        IReadOnlyCollection<ISoftwareBlock> GetBlockObjects(ISwControllerTarget onlineTarget);

        IReadOnlyCollection<ISoftwareBlock> GetBlockObjects(ISwControllerTarget onlineTarget, BlockClass type);

        bool LoadDocument(ISwControllerTarget onlineTarget, SplDocument document);

        object ReadBlock(ISwControllerTarget onlineTarget, OamBlockType type, int number, OamBlockReadFlags readFlags);

        IReadOnlyCollection<IBrowsable> GetOnlineOnlys(ISwControllerTarget onlineTarget, IBrowsingFilter filter);

        bool IsInOnlineState(ISwControllerTarget offlineTarget);

        void ResumePLCEvents(ISwControllerTarget onlineTarget);

        void SuspendPLCEvents(ISwControllerTarget onlineTarget);

        /// <summary>Connects to the online target at the protection level, asking the user for a password where allowed.</summary>
        ConnectResult Connect(ISwControllerTarget onlineTarget, Siemens.Automation.DomainServices.NeededProtectionLevel protectionLevel, bool askUserForPassword);

        void Disconnect(ISwControllerTarget onlineTarget);
    }
}
