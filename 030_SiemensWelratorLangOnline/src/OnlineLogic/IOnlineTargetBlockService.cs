using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Online.OnlineLogic
{
    /// <summary>
    /// Access to the online blocks of an online target.
    /// A service under this interface is intended to be a non-serialized singleton instance per
    /// online target.
    /// </summary>
    internal interface IOnlineTargetBlockService
    {
        /// <summary>
        /// Returns all non extended blocks on the online target with an internally cached behind the scenes.
        /// The blocks are initially read via IOnlineTargetObjectProvider.UpdateDependantOnlineObjects(), which
        /// must have been called before, otherwise the function returns null.
        /// </summary>
        /// <returns>null if the block objects are not yet read. Otherwise it returns a valid collection. In case no
        /// non extended Blocks are on the onlinetarget, an empty collection is returned. In case some internal error
        /// occured, null is returned.</returns>
        IReadOnlyCollection<ISoftwareBlock> GetBlockObjects();

        /// <summary>
        /// Returns all non extended blocks of a specific type on the online target with an internally cached behind the scenes.
        /// The blocks are initially read by GetBlockObjects()
        /// </summary>
        /// <returns>null if the block objects are not yet read. Otherwise it returns a valid collection. In case no
        /// non extended Blocks are on the onlinetarget, an empty collection is returned. In case some internal error
        /// occured, null is returned.</returns>
        IReadOnlyCollection<ISoftwareBlock> GetBlockObjects(BlockClass type);

        /// <summary>
        /// Searches in the collection return by GetBlocks() an online block with exact same type and number
        /// like the corresponding offline block. Block header info is set to verifiedNonVirtual, if the CPU has a front door access level
        /// which does not need additional protection password to be entered by the user.
        /// In case of online only data block, the block header info state is checked and updated.
        /// </summary>
        /// <returns>null in case there is no online block found</returns>
        ISoftwareBlock GetOnlineBlock(ISoftwareBlock offlineBlock);

        /// <summary>
        /// Searches a non extended block using the given type and number.
        /// </summary>
        /// <returns>Retruns null if no matching block could be found.</returns>
        ISoftwareBlock GetBlockObject(BlockClass type, int number);

        /// <summary>
        /// Returs the raw data of a wanted online block.
        /// </summary>
        /// <param name="type">Type of the wanted block.</param>
        /// <param name="number">Number of the wanted block.</param>
        /// <param name="readFlags">Read flags for the block. By these you also specifiy reading the
        /// code part, the interface part and the attributes from the online block at once.</param>
        /// <returns>A collection of two elements. The first indicates an ErrorCode (via IAdapterWrapper.GetErrorCode).
        /// In case of no error the rest of the collection contains the individual raw online block data.
        /// Returns null if something went wrong internally.
        /// </returns>
        object ReadBlock(OamBlockType type, int number, OamBlockReadFlags readFlags);
        
        /// <summary>
        /// Returns whether the document was loaded.
        /// </summary>
        bool LoadDocument(SplDocument document);
        /// <summary>
        /// Returns online objects that the given filter accepts.
        /// </summary>
        IReadOnlyCollection<IBrowsable> GetOnlineOnlys(IBrowsingFilter filter);

        /// <summary>
        /// Suspends events of the PLC.
        /// </summary>
        void SuspendPLCEvents();

        /// <summary>
        /// Resumes events of the PLC.
        /// </summary>
        void ResumePLCEvents();

        /// <summary>
        /// Establishes the connection with the CPU.
        /// </summary>
        /// <param name="protectionLevel">The needed protection level.</param>
        /// <param name="askUserForPassword">Indicates if the user should be asked for a password to get the needed
        /// protectionLevel, or if the needed level should be set programmatically.</param>
        ConnectResult Connect(NeededProtectionLevel protectionLevel, bool askUserForPassword);

        /// <summary>
        /// Closes the connection with the CPU.
        /// </summary>
        void Disconnect();
    }
}
