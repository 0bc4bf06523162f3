/*
 * Lists the blocks of an online device through a block directory and wraps each one in an online
 * block object, while rejecting every failsafe-control, runtime-group, signature and single-block
 * operation of its base class with GetNotSupportedException. A listing runs from
 * GetAllBlocksWithDefaultFilterAndWithCpuCreatedBlocksDuringLoad through GetBlockDirectory, which
 * asks the subclass for the device's directory and throws S7OamConnectionException(20766) if there
 * is none, then queries the directory for five block types including read-protected blocks. The
 * result passes through GetIFOnlineBlockEnumeration, which keeps a second copy of the same five
 * types, admits system DBs only with number 99, asks the subclass for an access proxy per block
 * and picks the wrapper class from that proxy.
 */
using Siemens.Automation.AdvancedReleaseManagement.FacadeInterface;
using Siemens.Automation.DomainObject.Services.CompareInterface;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Multiuser.Basics;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.BlockHandling.ClientApi.FExtensions;
using Siemens.Welrator.Lang.BlockHandling.ClientApi.OnlineModel;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.IncrementalModel.ClientApi.OnlineModel;
using Siemens.Welrator.Lang.Compiler.ClientApi.Html.Utilities;
using Siemens.Welrator.Lang.IdentInfo;
using Siemens.Welrator.Lang.PLAPI.AccessLayer;
using Siemens.Welrator.Lang.Toolbox.SPL.Compiler.ClientApi.Merge;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.OnlineModel;
using Siemens.Welrator.Lang.Types.OnlineModel.Providers;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.OAM;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FFolderExtensions;
using Siemens.Welrator.Safety.Interface.FOM.FRGExtension;
using Siemens.Welrator.Safety.Interface.FOM.FSystemExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow.GroupManagement;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping.ModuleArea;
using Siemens.Welrator.Safety.Interface.Tia.OnlineManager;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands.FOperand;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam
{
    /// <summary>
    /// ComVisible(false) hides this type from COM clients.
    /// </summary>
    [ComVisible(false)]
    abstract class OamConnectionBase : FConnectionAccessProxy, IOamConnection
    {
        /// <summary>
        /// Set once in the constructor to the same five types that GetBlockFilterCollection queries
        /// for; a block must pass both the directory filter and this list, so adding a type to only
        /// one of them still leaves those blocks out.
        /// </summary>
        protected readonly IEnumerable<OamBlockType> m_RelevantOamBlockTypes;

        /// <summary>
        /// Both abstract hooks are supplied per access route: one yields the device's block
        /// directory (null makes listing throw), the other the proxy through which a block's header
        /// is read.
        /// </summary>
        protected abstract IOamBlockDirectory GetSpecificBlockDirectory(ICoreObject onlineDevice);
        protected abstract IFOnlineAccessProxy GetBlockAccessProxy(IOamBlock oamBlock);

        protected IOnlineOperandFactory OnlineOperandFactory { get; }

        /// <summary>
        /// The relevant block types are the ones the directory query is limited to (see GetBlockFilterCollection).
        /// </summary>
        protected OamConnectionBase(IConnection connection, Func<IProgrammableDevice> onlineDevice, Func<IUnspecificCpu> offlineCpu, IProxysFactory proxysFactory, IBlockFactory blockFactory, Func<ICoreObject, IFailsafeReleaseManagementService> releaseManagementService, Func<ICoreObject, IConnectionService> connectionService, IOnlineOperandFactory onlineOperandFactory)
            : base(connection, onlineDevice, offlineCpu, proxysFactory, blockFactory, releaseManagementService, connectionService)
        {
            OnlineOperandFactory = onlineOperandFactory;
            m_RelevantOamBlockTypes = new[] { OamBlockType.SystemDb, OamBlockType.Db, OamBlockType.Fb, OamBlockType.Fc, OamBlockType.Ob };
        }

        /// <summary>
        /// The whole listing happens here in one call; any error from the directory or from proxy
        /// creation propagates to the caller, since nothing is caught.
        /// </summary>
        IEnumerable<IFOnlineBlock> IOamConnection.GetAllBlocksWithDefaultFilterAndWithCpuCreatedBlocksDuringLoad(ICoreObject onlineDevice)
        {
            var oamBlockDirectory = GetBlockDirectory(onlineDevice);
            if (oamBlockDirectory is null)
            {
                throw new S7OamConnectionException(20766);
            }
            // Filter the ob, fb, fc, db and sdb which is the S7 enum type
            var blockFilterCollection = GetBlockFilterCollection(oamBlockDirectory);
            // IncludeReadProtectedBlocks makes the query return blocks whose content is
            // read-protected, so they appear in the result too.
            var blockCollection = oamBlockDirectory.Filter(blockFilterCollection, OamFilterFlags.IncludeReadProtectedBlocks);
            return GetIFOnlineBlockEnumeration(blockCollection);
        }

        /// <summary>
        /// Builds a new filter collection on each call, one filter per type, from the directory
        /// that will later evaluate it, so the collection is tied to that directory instance.
        /// </summary>
        protected IBlockFilterCollection GetBlockFilterCollection(IOamBlockDirectory oamBlockDirectory)
        {
            IBlockFilterCollection blockFilterCollection = oamBlockDirectory.CreateBlockFilterCollection();
            blockFilterCollection.Add(blockFilterCollection.CreateFilter(OamBlockType.SystemDb));
            blockFilterCollection.Add(blockFilterCollection.CreateFilter(OamBlockType.Db));
            blockFilterCollection.Add(blockFilterCollection.CreateFilter(OamBlockType.Fb));
            blockFilterCollection.Add(blockFilterCollection.CreateFilter(OamBlockType.Fc));
            blockFilterCollection.Add(blockFilterCollection.CreateFilter(OamBlockType.Ob));
            return blockFilterCollection;
        }

        /// <summary>
        /// Returns a new list on each call; a null collection or null type list yields an empty
        /// list instead of an error.
        /// </summary>
        protected IEnumerable<IFOnlineBlock> GetIFOnlineBlockEnumeration(IEnumerable<OamBlockType> blockTypes, IOamBlockCollection collection, AttributesFilter attributesFilter)
        {
            var returnList = new List<IFOnlineBlock>();

            if (collection is null || blockTypes is null)
            {
                return returnList;
            }

            foreach (IOamBlock oamBlock in collection)
            {
                // System DBs are kept only with number 99; other types only need to be in
                // blockTypes. For example, with the default types a Db numbered 5 is kept, a
                // SystemDb numbered 99 is kept and a SystemDb numbered 100 is skipped.
                if (blockTypes.Contains(oamBlock.Type)
                    && (oamBlock.Type != OamBlockType.SystemDb || oamBlock.Number == 99))
                {
                    var accessProxy = GetBlockAccessProxy(oamBlock);

                    // The F-specific wrappers are considered only when every bit of FSupported is
                    // set in attributesFilter; otherwise every accepted block becomes a plain
                    // FOnlineBlock.
                    if ((attributesFilter & AttributesFilter.FSupported) == AttributesFilter.FSupported)
                    {
                        // The checks run in this order and the first match wins with continue; the
                        // prefixes "FCT1", "F_GLOB" and "F_FENGDB" cannot all match one string, so
                        // at most one special wrapper applies.
                        if (IsFCtrl1Idb(accessProxy))
                        {
                            returnList.Add(new FOnlineCtrl1Idb(accessProxy));
                            continue;
                        }
                        if (IsFSystemInfoDb(accessProxy))
                        {
                            returnList.Add(new FOnlineGlobDb(accessProxy));
                            continue;
                        }
                        if (IsFEngineDb(accessProxy))
                        {
                            returnList.Add(new FOnlineEngineDb(accessProxy));
                            continue;
                        }
                    }

                    // Create a general online blocks.
                    returnList.Add(new FOnlineBlock(accessProxy));
                }
            }

            return returnList;
        }
        /// <summary>
        /// A DB counts as the engine DB when the family is "Safety11" and the name starts with
        /// "F_FENGDB", or when any other family itself starts with "F_FENGDB"; for instance family
        /// "Safety11" with name "F_FENGDB_1" matches, while family "Safety11" with name "DB1" does
        /// not.
        /// </summary>
        protected bool IsFEngineDb(IFOnlineAccessProxy accessProxy)
        {
            return accessProxy.BlockType == BlockClass.Db &&
                   ((accessProxy.Family.Equals("Safety11") && accessProxy.Name.StartsWith("F_FENGDB")) ||
                   (!accessProxy.Family.Equals("Safety11") && accessProxy.Family.StartsWith("F_FENGDB")));
        }

        /// <summary>
        /// The same two-way rule as for the engine DB, with prefix "F_GLOB": a DB named "F_GLOBDB"
        /// in family "Safety11" becomes an FOnlineGlobDb.
        /// </summary>
        protected bool IsFSystemInfoDb(IFOnlineAccessProxy accessProxy)
        {
            return accessProxy.BlockType == BlockClass.Db &&
                   ((accessProxy.Family.Equals("Safety11") && accessProxy.Name.StartsWith("F_GLOB")) ||
                   (!accessProxy.Family.Equals("Safety11") && accessProxy.Family.StartsWith("F_GLOB")));
        }

        /// <summary>
        /// From here on each override throws the exception built by GetNotSupportedException, so
        /// callers reaching this connection through the base class type must expect that exception
        /// for these operations.
        /// </summary>
        public override void CreateFailsafeControl()
        {
            throw GetNotSupportedException();
        }

        public override void CreateFailsafeRuntimeGroup(IEnumerable<IFRuntimegroup> runtimegroups)
        {
            throw GetNotSupportedException();
        }

        public override IEnumerable<IFailsafeRuntimeGroup> GetFailsafeRuntimeGroups()
        {
            throw GetNotSupportedException();
        }

        public override void DownloadFailsafeRuntimegroupToDevice(uint rtgRid)
        {
            throw GetNotSupportedException();
        }

        public override void DownloadFailsafeControlToDevice()
        {
            throw GetNotSupportedException();
        }

        public override void DeleteFailsafeControlFromOnlineTree()
        {
            throw GetNotSupportedException();
        }

        public override void DeleteFailsafeControlFromOnlineDevice()
        {
            throw GetNotSupportedException();
        }

        public override void DeleteFailsafeRuntimeGroupsFromOnlineDevice()
        {
            throw GetNotSupportedException();
        }

        public override void DeleteFailsafeRuntimeGroupsFromOnlineTree()
        {
            throw GetNotSupportedException();
        }

        public override bool ExistsFailsafeControlOnOnlineDevice()
        {
            throw GetNotSupportedException();
        }

        public override bool ExistsFailsafeControlInOnlineTree()
        {
            throw GetNotSupportedException();
        }

        public override void SetSafetyEsOnlineVersion(IFCpu fCpu)
        {
            throw GetNotSupportedException();
        }

        public override Version GetSafetyEsOnlineVersion()
        {
            throw GetNotSupportedException();
        }

        public override void ResetSafetyEsOnlineVersion()
        {
            throw GetNotSupportedException();
        }

        public override IFailsafeControl GetFailsafeControl()
        {
            throw GetNotSupportedException();
        }
        
        /// <summary>
        /// The Try methods throw as well instead of returning false, so a false result never
        /// signals lack of support here.
        /// </summary>
        public override bool TryUploadFailsafeControlFromPlcToOnlineTree(out IFailsafeControl failsafeControl, AttributesFilter attributesFilter)
        {
            throw GetNotSupportedException();
        }

        public override bool TryUploadFailsafeRuntimegroupsFromPlcToOnlineTree(out IList<IFailsafeRuntimeGroup> runtimeGroups, AttributesFilter attributesFilter)
        {
            throw GetNotSupportedException();
        }

        public override uint GetOverallSignature()
        {
            throw GetNotSupportedException();
        }

        public override bool TryGetFailsafeProgramInfo(out IFailsafeProgramInfo fProgramInfo)
        {
            throw GetNotSupportedException();
        }

        public override bool TryGetWebServerUsers(out IList<Tuple<string, byte[]>> webServerUsers)
        {
            throw GetNotSupportedException();
        }

        public override IEnumerable<ISafetyModeSupportBlock> FindAllSafetyModeBlockIdbs(IList<int> blockNumbers, AttributesFilter attributesFilter)
        {
            throw GetNotSupportedException();
        }

        /// <summary>
        /// Single blocks cannot be fetched by rid on this connection; blocks are obtained only
        /// through the full listing.
        /// </summary>
        public override IFOnlineBlock GetBlock(uint rid, OnlineSource source, AttributesFilter attributesFilter)
        {
            throw GetNotSupportedException();
        }

        /// <summary>
        /// Wraps the subclass hook so a missing directory becomes S7OamConnectionException(20766)
        /// rather than a null the caller must test.
        /// </summary>
        private IOamBlockDirectory GetBlockDirectory(ICoreObject onlineDevice)
        {
            var oamBlockDirectory = GetSpecificBlockDirectory(onlineDevice);
            if (oamBlockDirectory is null)
            {
                throw new S7OamConnectionException(20766);
            }

            return oamBlockDirectory;
        }

        /// <summary>
        /// Requests the FBlocks attribute filter with the five relevant types, so whether the
        /// FCtrl1Idb, F_GLOB and F_FENGDB wrappers are produced depends on FBlocks carrying the
        /// FSupported bits.
        /// </summary>
        private IEnumerable<IFOnlineBlock> GetIFOnlineBlockEnumeration(IOamBlockCollection collection)
        {
            return GetIFOnlineBlockEnumeration(m_RelevantOamBlockTypes, collection, AttributesFilter.FBlocks);
        }

        /// <summary>
        /// Is the block the FCtrl1Idb
        /// </summary>
        private bool IsFCtrl1Idb(IFOnlineAccessProxy accessProxy)
        {
            // Same rule as the other DB checks with prefix "FCT1": family "Safety11" with name
            // "FCT1..." or another family starting with "FCT1" makes the block an FOnlineCtrl1Idb.
            return accessProxy.BlockType == BlockClass.Db &&
                   ((accessProxy.Family.Equals("Safety11") && accessProxy.Name.StartsWith("FCT1")) ||
                   (!accessProxy.Family.Equals("Safety11") && accessProxy.Family.StartsWith("FCT1")));
        }
    }
}
