/*
 * Declares the upload transformator operations that per-type transformers can use: creating blocks
 * and system library blocks from an IAsDataMapper, adapting a block and its interface, setting
 * core text, checking the IFR hash, running hooks, linking instance blocks, and creating constants
 * and tags. Methods that create objects return the new object or objects through an out parameter,
 * with an Error as the return value.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using static Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.Transform;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using UploadActionEnum = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator
{
    internal interface IPlusTransformatorPrivate :
        ITransform, Siemens.Welrator.PlcLanguages.BlockLogic.Online.Transform.ITransform,
        IPlusAbstractTransformatorPrivate
   {
		IPlusLoadContext LoadContext { get; }
        IIFRManagerOnlineInternal IfrManagerOnline { get; }

        /// <summary>
        /// The text is set for the given aid on the IIECPLObject, with values taken from the
        /// mapper.
        /// </summary>
        Error SetCoreText(IAsDataMapper splAsObject, IIECPLObject iecplObject, uint aid);
        /// <summary>
        /// The undertakeVersion flag is passed in by the caller; the created object comes back in
        /// esObject.
        /// </summary>
        Error CreateSystemLibraryBlock(IAsDataMapper splAsObject, bool undertakeVersion, out ICoreObject esObject);

        Error CheckIfrHash(IAsDataMapper splAsObject);
        /// <summary>
        /// Besides the mapper and initialization data, this receives the online core object, the
        /// folder to place the block in and a multi-user Guid; the new block is returned in
        /// esObject.
        /// </summary>
        Error CreateBlock(IAsDataMapper splAsObject, ICoreObject onlineCoreObject, IInitializationData esInitializer, ICoreObject appropriateFolder,
            Guid multiUserGuid, out ICoreObject esObject);
        /// <summary>
        /// The findCurrentUploadedBlock callback looks up a block by BlockClass and an int, so
        /// links can only be made to blocks that this callback is able to return.
        /// </summary>
        void CreateLinkGeneratedByThisForIdbs(ICoreObject esObject, Func<BlockClass, int, ICoreObject> findCurrentUploadedBlock, bool undertakeVersion, VELVOTROLibraryService velvoTroLibraryService);
        Error AdaptBlockInterface(IAsDataMapper splAsObject, ICoreObject esObject);
        /// <summary>
        /// Takes both the offline esObject and its online counterpart along with the mapper.
        /// </summary>
        Error AdaptBlock(IAsDataMapper splAsObject, ICoreObject esObject, ICoreObject onlineObject);
        Error CallHooks(ICoreObject esObject, uint rid);
        /// <summary>
        /// Constants receive the tag tables to upload keyed by string, all online tag tables and
        /// the cache of all offline tags.
        /// </summary>
        Error CreateConstants(IAsDataMapper splAsConstant, IInitializationData esInitializer,
                              Dictionary<string, ICoreObject> tagTablesToUpload, VelvoTroEntityAllTagTables allOnlineTagTables, ITagCache allOfflineTags);

        /// <summary>
        /// Uses a TagLidAmbiguityResolver in addition to the tag table inputs and returns the tags
        /// it created in createdTags.
        /// </summary>
        Error CreateTags(IInitializationData esInitializer, Dictionary<string, ICoreObject> tagTablesToUpload,
                         TagLidAmbiguityResolver tagLidAmbiguityResolver, VelvoTroEntityAllTagTables allOnlineTagTables, ITagCache allOfflineTags,
                         out IReadOnlyList<Automation.DomainServices.IBLTag> createdTags);

        /// <summary>
        /// The block class is derived from an IAsDataMapper alone.
        /// </summary>
        BlockClass GetBlockType(IAsDataMapper asDataMapper);
    }
}
