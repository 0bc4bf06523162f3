/*
 * Declares the calls the block logic makes on an online target, most keyed by the target's core
 * object and one by an online software unit. Blocks are reached by an offline block, by class and
 * number, or all at once, and can be read or loaded from a document; SuspendPLCEvents and
 * ResumePLCEvents hold the target's events back around such work.
 */
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The online block service as the block logic loads it (DLC "PlcLanguages.BlockLogic.OnlineBlockService"):
    /// the blocks of an online target by their core objects - connecting, finding, reading and loading them,
    /// and holding back the target's events meanwhile.
    /// </summary>
    public interface IOnlineBlockService
    {
        ConnectResult Connect(ICoreObject onlineTargetCoreObj);

        /// <summary>
        /// Adds the protection level the connection needs and whether the user may be asked for a
        /// password.
        /// </summary>
        ConnectResult Connect(ICoreObject onlineTargetCoreObj, NeededProtectionLevel protectionLevel, bool askUserForPassword);

        void Disconnect(ICoreObject onlineTargetCoreObj);

        ICoreObject GetBlockObject(ICoreObject onlineTargetCoreObj, ICoreObject offlineBlockObject);

        ICoreObject GetBlockObject(ICoreObject onlineTargetCoreObj, BlockClass type, int number);

        IReadOnlyCollection<ICoreObject> GetBlockObjects(ICoreObject onlineTargetCoreObj);

        /// <summary>
        /// Unlike the other overloads, returns an int and hands the found blocks back through the
        /// out list.
        /// </summary>
        int GetBlockObjects(ICoreObject onlineTargetCoreObj, BlockClass type, out IList foundBlocks);

        IReadOnlyCollection<ICoreObject> GetBlockObjects(ISwUnit onlineUnit, BlockClass type);

        ICollection GetOnlineOnlys(ICoreObject onlineTargetCoreObj, IBrowsingFilter filter);

        /// <summary>
        /// Takes the offline target's core object, unlike the calls around it.
        /// </summary>
        bool IsInOnlineState(ICoreObject offlineTargetCoreObj);

        /// <summary>
        /// Returns the block as a plain object, so the caller casts it.
        /// </summary>
        object ReadBlock(ICoreObject onlineTargetCoreObj, OamBlockType type, int number, OamBlockReadFlags readFlags);

        void ResumePLCEvents(ICoreObject onlineTargetCoreObj);

        bool LoadDocument(ICoreObject onlineTarget, SplDocument document);

        void SuspendPLCEvents(ICoreObject onlineTargetCoreObj);
    }
}
