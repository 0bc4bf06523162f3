/*
 * Declares the program-wide context shared by the classic failsafe compiler: global DB, macros,
 * runtime groups, module data infos, library know-how and block manager. Its members record what a
 * compilation uses, such as modules, tags, blocks, image blocks, communication DBs, shadow blocks
 * and proxies. Those items can then be looked up by logical address, instance DB number or
 * peripheral address. It also hands out free block numbers, creates folders and instance data
 * blocks, checks DB sizes and logs errors.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using System;
using System.Collections.Generic;
namespace Siemens.Welrator.Safety.Compiler.Classic
{
    internal interface IFailsafeInternProgram
    {
        IFailsafeGlobDB GlobDB { get; }

        IFailsafeCompileMakroCollection Makros { get; }

        List<IFailsafeAlgInfo> AlgInfo { get; }

        IList<IFailsafeModuledataInfo> BgInfos { get; }

        List<IFailsafeRuntimegroup> Algs { get; }

        IFailsafeData FailsafeData { get; }

        ILibraryKnowHow KnowHow { get; }

        IMakeArtifactsResetter MakeArtifactsResetter { get; }

        FailsafeBlockType GetS7FBlkType(IOfflineBlockBase block);

        FailsafeBlockSubtype GetSubBlkType(IOfflineBlockBase block);

        IFailsafeLibDescr GetFLibDescrByAuthor(string authorname);

        IFailsafeLibDescr GetDSafetyLibDescr();

        int GetFbid(IOfflineBlockBase block);

        bool RtgComUsed();

        FailsafeCompileState CompileState { get; }

        IClassicBlockManager FailsafeBlockManager { get; }

        IFailsafeCompilationClassic CompilationInfo { get; }

        void WriteFCalls(IDomainServiceProcessState progressbar);

        IFolder GetAndCreateFFolder(FailsafeFolderCategory whichFolder);

        IFInstanceDataBlock CreateIdb(IFailsafeNode node, IFailsafeIdentManager failsafeIdentManager);

        void AddBgInfo(IFailsafeModuledataInfo bgInfo);

        /// <summary>
        /// The bool result says whether the number matched, and the matching module data info comes
        /// back through the out parameter.
        /// </summary>
        bool IsDriverIdb(int dbNr, out IFailsafeModuledataInfo module);

        IFailsafeModuledataInfo GetBgInfo(int laddr);

        IFailsafeModuledataInfo GetBgInfoByIDBNr(int idbNr);

        IFailsafeModuledataInfo FindBgInfoByPeripherieAddr(IFailsafeAddress addr, bool isInput);

        /// <summary>
        /// Fills the list passed in instead of returning a new one, so the caller supplies and owns
        /// the collection.
        /// </summary>
        void GetUsedModules(List<IFailsafeModuledataInfo> usedModules);

        IEnumerable<IUdt> GetUsedUdts();

        IFailsafeRuntimegroup GetAlg4AlgComm(IFailsafeRuntimegroup sourceAlg, int index);

        void AddAlgInfo(IFailsafeAlgInfo algInfo);

        void AddTag(IFailsafeParam param, IFailsafeRuntimegroup alg);

        void AddUsedVarsItem(IMember item, IFailsafeRuntimegroup group);

        IFBlock GetImageBlock(IOfflineBlockBase blk);

        void AddImageBlock(string name, IFBlock image);

        IFBlock GetCodedBlock(IFailsafeNode node);

        void AddUsedBlock(IOfflineBlockBase block);

        /// <summary>
        /// Follows the Try pattern: the bool tells whether the version id and block name matched,
        /// and the block is returned in calledBlock.
        /// </summary>
        bool TryGetCalledLibraryBlock(Guid versionId, string blockName, out IFBlock calledBlock);

        void AddProxyWithSpecialAccesses(IFailsafeProxyBlock proxy);

        void HandleProxiesWithSpecialAccesses();

        int GetFreeBlockNr(BlockClass blockClass);

        /// <summary>
        /// Besides the imported block, the coded FB number is returned through fbNrCoded.
        /// </summary>
        IFBlock ImportImageBlock(IFBlock blk, out int fbNrCoded);

        /// <summary>
        /// Like GetUsedModules, this fills the caller's runtimegroups list rather than returning a
        /// new one.
        /// </summary>
        void GetRuntimegroupsForBlock(IOfflineBlockBase block, List<IFRuntimegroup> runtimegroups);

        IFCpu GetControllerTarget();

        void ResetBlockList();

        string CheckDBSize(int iSizeDB);

        IFailsafeBlockInfo AddFBlockInfo(IOfflineBlockBase block);

        bool IsDBUsedAsCommunicationDB(IFDataBlock block);

        void AddCommunicationDB(IFDataBlock block);

        /// <summary>
        /// When omitted, leafInSAE defaults to the FailsafeLeaf value cast from 9 and
        /// runtimegroupInfo defaults to null.
        /// </summary>
        ICommand CreateEditCommand(ICoreObject editObject, NameObjectCollection additionalArgs, FailsafeLeaf leafInSAE = (FailsafeLeaf) 9, IFObject runtimegroupInfo = null);

        bool IsBlockUsed(IOfflineBlockBase block);

        void AddShadowBlocks(IFBlock block);

        void ReleaseShadowBlocks();

        /// <summary>
        /// addInfo2 and navi are optional and default to null.
        /// </summary>
        void LogErrorMessage(string messTxt, string addInfo1, string addInfo2 = null, ILocationNavigator navi = null);

        List<int> UsedDpDpIds { get; }

        List<int> UsedLaddrs { get; }

        Dictionary<int, int> UsedIdbs { get; }

        void UpdateCompilationInfos();

        void Update(IDomainServiceProcessState iDomainServiceProcessState);
    }
}
