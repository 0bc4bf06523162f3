/*
 * Collects, for one safety runtime group, every block reachable from its main safety block and
 * main safety instance DB, plus the non-failsafe tags those blocks read. All the work happens in
 * the constructor: GetRuntimegroupBlocks finds the program blocks folder of the group's F-CPU,
 * then AddSubblocks walks each block's networks recursively. Along the way it follows instance
 * accesses, instance DBs, FB calls and FC calls, and hands plain storage idents to AddTag. AddTag
 * records read standard tags and, for failsafe addresses, pulls in the F-parameter DB of the
 * module mapped to that address. UsedDrivers and StandardTags then only read the two filled
 * dictionaries.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Compiler.Classic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.PrintData
{
    internal class FailsafePrintDataRuntimegroup : IFailsafePrintDataRuntimegroup
    {
        /// <summary>
        /// The runtime group being printed; Name falls back to an empty string when it is null.
        /// </summary>
        private readonly IFRuntimegroup m_RtgInfoOF;
        private readonly IFailsafeBlockTable m_BlockTable;
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// Keyed by block name. An existing entry is never replaced, and that is what stops the
        /// recursive walk from scanning a block twice or looping on mutual calls.
        /// </summary>
        private readonly Dictionary<String, Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase> m_RuntimegroupBlocks;
        /// <summary>
        /// Keyed by the symbolic name from F_Param.GetIdentName; when the same name is read in
        /// several places, the first ident found is kept.
        /// </summary>
        private readonly Dictionary<string, IFailsafePrintDataStandardTag> m_StandardTags;

        /// <summary>
        /// Set during construction by GetRuntimegroupBlocks and used as the search folder for every
        /// block lookup in the walk.
        /// </summary>
        private IFolder m_BlocksFolder;

        private Classic.IClassicCompileFactory CompileFactory
        {
            get;
        }

        /// <summary>
        /// Both dictionaries must exist before GetRuntimegroupBlocks runs, because the traversal
        /// writes into them; the whole called block tree is scanned here, so construction cost
        /// grows with it.
        /// </summary>
        internal FailsafePrintDataRuntimegroup(IWorkingContext workingContext, IFRuntimegroup rtgInfo, IFailsafeBlockTable blockTable, Classic.IClassicCompileFactory compileFactory)
        {
            this.CompileFactory = compileFactory;
            m_WorkingContext = workingContext;
            m_RtgInfoOF = rtgInfo;
            m_BlockTable = blockTable;
            m_RuntimegroupBlocks = new Dictionary<String, Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase>();
            m_StandardTags = new Dictionary<string, IFailsafePrintDataStandardTag>();
            // fill runtimegroup blocks with all blocks
            GetRuntimegroupBlocks();
        }

        public string Name
        {
            get
            {
                if (m_RtgInfoOF == null)
                {
                    return string.Empty;
                }
               return m_RtgInfoOF.Name;
            }
        }

        private Dictionary<String, Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase> Blocks
        {
            get
            {
                return m_RuntimegroupBlocks;
            }
        }

        public List<IFailsafePrintDataDriver> UsedDrivers
        {
            get
            {
                // The know-how is loaded again on every read, and a fresh list is built each time,
                // in dictionary enumeration order.
                var failsafeKnowHow = ((IFailsafeKnowHowFactory)m_WorkingContext.DlcManager.Load(FailsafeKnowHowFactory)).FailsafeKnowHow;

                List<IFailsafePrintDataDriver> failsafePrintDataDrivers = new List<IFailsafePrintDataDriver>();
                // Only blocks reached by the construction walk are examined, so a driver the
                // runtime group never reaches is not listed.
                foreach (IOfflineBlockBase offlineBlock in Blocks.Values)
                {
                    if (failsafeKnowHow.GetS7FBlkType(offlineBlock) == FailsafeBlockType.Driver)
                    {
                        FailsafePrintDataDriver failsafePrintDataDriver = new FailsafePrintDataDriver(offlineBlock);
                        failsafePrintDataDrivers.Add(failsafePrintDataDriver);
                    }
                }
                return failsafePrintDataDrivers;
            }
        }

        public List<IFailsafePrintDataStandardTag> StandardTags
        {
            get
            {
                // A new list is returned on each read, so adding to or removing from it leaves
                // m_StandardTags unchanged.
                List<IFailsafePrintDataStandardTag> failsafePrintDataStandardTags = new List<IFailsafePrintDataStandardTag>();
                // The cast to the concrete type holds because AddTag is the only writer and stores
                // only FailsafePrintDataStandardTag instances.
                foreach (FailsafePrintDataStandardTag failsafePrintDataStandardTag in m_StandardTags.Values)
                {
                    failsafePrintDataStandardTags.Add(failsafePrintDataStandardTag);
                }
                return failsafePrintDataStandardTags;
            }
        }

        // Adds the given block to the RuntimegroupBlocks of this instance.
        private Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase AddBlockToList(Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase block)
        {
            // Check if the given block exists already in m_RuntimegroupBlocks. If so, return null.
            // Otherwise add it to m_RuntimegroupBlocks.
            string blockName = block.Name;
            IOfflineBlockBase existingBlock;
            // Returning null for a name already present tells AddSubblocks to skip that block,
            // which ends the recursion.
            if (!m_RuntimegroupBlocks.TryGetValue(blockName, out existingBlock))
            {
                m_RuntimegroupBlocks[blockName] = block;
                return block;
            }
            return null;
        }

        /// <summary>
        /// Counts as read if at least one cross-reference location has read access; an ident
        /// without cross-reference locations is treated as unread, so it is not listed as a
        /// standard tag.
        /// </summary>
        private bool IsReadAccess(IIdentWrapper ident)
        {
            if (ident.XRefLocations != null)
            {
                return ident.XRefLocations.Any( t => t.AccessKind == CrossRefAccessKind.Read );
            }
            return false;
        }

        private void AddTag(IIdentWrapper simpleIdent, IBlockService blockService, IFolder folder)
        {

            // This name is the dictionary key, so two idents that give the same name count as one
            // tag.
            string symName = F_Param.GetIdentName(simpleIdent);

            // Standard tags are recorded only when read; written-only standard tags are ignored.
            if (!simpleIdent.IsFailSafe)
            {
                // add all regular tags with read access
                if (IsReadAccess(simpleIdent))
                {
                    IFailsafePrintDataStandardTag standardTag;
                    if (!m_StandardTags.TryGetValue(symName, out standardTag))
                    {
                        FailsafePrintDataStandardTag failsafePrintDataStandardTag = new FailsafePrintDataStandardTag(simpleIdent);
                        m_StandardTags[symName] = failsafePrintDataStandardTag;
                    }
                }
            }

            else
            {
                // add DB blocks with F-Parameters
                var failsafeKnowhow = m_WorkingContext.DlcManager.Load(FailsafeKnowHowFactory) as IFailsafeKnowHowFactory;
                // If the loaded know-how is not an IFailsafeKnowHowFactory, the failsafe ident is
                // ignored without error.
                if (failsafeKnowhow != null)
                {
                    // Maps the ident's peripheral address to module data through the CPU's address
                    // mapping; the null-conditional call makes a missing mapping give null, which
                    // skips the ident.
                    IFailsafeModuledataInfo moduledataInfo = failsafeKnowhow.GetAddressModuleKnowHow(folder.Cpu.ExtractEncapsulatedCoreObject())?.FindBgInfoByPeripherieAddr(folder.Cpu.ExtractEncapsulatedCoreObject(), simpleIdent.IecplIdent);
                    if (moduledataInfo != null)
                    {
                        // moduledataInfo.IDBNr is the db number of F-Parameter-DB
                        IFailsafeBlockListElement failsafeBlockListElement = m_BlockTable.GetBlock(BlockClass.DB, moduledataInfo.IDBNr);
                        // A module whose F-parameter DB is not in the block table adds nothing.
                        if (failsafeBlockListElement != null)
                        {
                            // Going through AddSubblocks, rather than AddBlockToList alone, still
                            // adds the DB only once, because of the name check.
                            AddSubblocks((IOfflineBlockBase)failsafeBlockListElement.FomBlock, blockService, folder); // this block will have no subblocks
                        }
                    }
                }
            }
        }

         // Recursively retrieves all blocks that are used in the given block and adds them to the Blocks list of this instance.
         private void AddSubblocks(IOfflineBlockBase block, IBlockService blockService, IFolder folder)
         {
             IBlockFinder blockFinder = CompileFactory.BlockFinder;
             // Only a block added just now is scanned, so each block's networks are read at most
             // once per instance.
             if (AddBlockToList(block) != null)
             {
                 // The ident manager is disposed once all compile units of this block are read;
                 // nested calls register their own.
                 using (IFailsafeIdentManager identManager = block.RegisterIdentManager(false))
                 {
                     foreach (IFCompileUnit compileUnit in block.GetCompileUnits())
                     {
                         // Get IIdentWrapper for each ident used in the given network (the ident which is called/used:
                         // always the first ident of the network? (not always, example: COMMAND_CALL block which has a netwrok with two different idents and Ident NOT)
                         // |--[/---|----|/\---|-/-----))
                         // |--[not |era |  /\ |-/-----))
                         // |--[TAG1|era |  /\ |-/-----))
                         foreach (IIdentWrapper wrapper in identManager.GetIdentsOfNetwork(compileUnit.RefId))
                         {
                             // The three casts are done up front, but the branch order below
                             // decides the outcome: interface access first, then FB-kind idents,
                             // FB calls, FC calls and storage. An FB-kind ident that is also
                             // storage is therefore resolved as a DB and never recorded as a tag.
                             IFBBlock fbCall = wrapper.IecplIdent as IFBBlock;
                             IFCBlock fcCall = wrapper.IecplIdent as IFCBlock;
                             ISimaticStorage storage = wrapper.IecplIdent as ISimaticStorage;

                             // An interface access without the eInterfaceAccess kind matches no
                             // branch, so it is neither followed nor recorded as a tag.
                             if (wrapper is IInterfaceAccessWrapper interfaceAccess)
                             {
                                 // if condition is met the ident is an access to an instance variable of an fb: srp stuff
                                 if (interfaceAccess.IsAnyKindContaining(IdentKind.eInterfaceAccess))
                                 {
                                     // The ident name is looked up as an FB; a name that resolves
                                     // to no FB is skipped.
                                     IOfflineBlockBase innerFb = blockFinder.FindBlockByName(folder, BlockClass.FB, F_Param.GetIdentName(interfaceAccess));
                                     if (innerFb != null)
                                         AddSubblocks(innerFb, blockService, folder);
                                 }
                             }
                             else if (wrapper.IsAnyKindContaining(IdentKind.eFB))
                             {
                                 // FB-kind idents are resolved by name in the DB class, which
                                 // reaches the instance DB, not the FB itself.
                                 IOfflineBlockBase fbBlock = blockFinder.FindBlockByName(folder, BlockClass.DB, F_Param.GetIdentName(wrapper));
                                 if (fbBlock != null)
                                     AddSubblocks(fbBlock, blockService, folder);
                             }
                             else if (fbCall != null)
                             {
                                 // if condition is met the ident is a call from fb to fb: FB of RT1 calls FB of RT2.
                                 IOfflineBlockBase calledFb = blockFinder.FindBlockByName(folder, BlockClass.FB, F_Param.GetIdentName(fbCall));
                                 // A name with no matching FB in the folder is skipped rather than
                                 // reported.
                                 if (calledFb != null)
                                     AddSubblocks(calledFb, blockService, folder);
                             }
                             else if (fcCall != null)
                             {
                                 // if condition is met the ident is a call from fb to fc
                                 IOfflineBlockBase calledFc = blockFinder.FindBlockByName(folder, BlockClass.FC, F_Param.GetIdentName(fcCall));
                                 // A name with no matching FC in the folder is skipped rather than
                                 // reported.
                                 if (calledFc != null)
                                     AddSubblocks(calledFc, blockService, folder);
                             }
                             else if (storage != null)
                             {
                                 // Reached only for storage idents that are not calls or instance
                                 // accesses.
                                 AddTag(wrapper, blockService, folder);
                             }
                         }
                     }
                 }
             }
         }
        
        // Fills the Blocks and StandardTags lists of this instance with all used blocks/standardTags of the given RuntimeGroup.
        private void GetRuntimegroupBlocks()
        {
            IFailsafeBlockManager blockManager = (IFailsafeBlockManager)m_WorkingContext.DlcManager.Load(Siemens.Welrator.Safety.Interface.Dlcs.FailsafeBlockManager);
            // The search folder comes from the runtime group's F-CPU, so blocks outside that CPU's
            // program folder are never found.
            m_BlocksFolder = blockManager.GetFolderForProgramBlocks(m_RtgInfoOF.FCpu);

            var blockService = m_WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.BlockService") as IBlockService;
            
            // The main safety block is walked only when the runtime group reports it as valid.
            if (m_RtgInfoOF.HasValidMainSafety)
                this.AddSubblocks(m_RtgInfoOF.MainBlocks.MainSafetyBlock, blockService, m_BlocksFolder);

            // The main safety instance DB is walked separately; blocks already reached from the
            // main safety block are skipped by the name check.
            if (m_RtgInfoOF.MainBlocks.HasMainSafetyIDB)
                this.AddSubblocks(m_RtgInfoOF.MainBlocks.MainSafetyIDB, blockService, m_BlocksFolder);
        }

        // Represents a used standardTag which is used in this instance.
        private class FailsafePrintDataStandardTag : IFailsafePrintDataStandardTag
        {
            /// <summary>
            /// The wrapper is kept so Ident can return its IEC ident on demand.
            /// </summary>
            private readonly IIdentWrapper m_Ident;

            internal FailsafePrintDataStandardTag(IIdentWrapper ident)
            {
                m_Ident = ident;
            }
        
            public IIdent Ident
            {
                get
                {
                    return m_Ident.IecplIdent;
                }
            }
        }

        // Represents a used Driver block which is used in this instance.
        private class FailsafePrintDataDriver : IFailsafePrintDataDriver
        {
            private readonly IOfflineBlockBase m_DriverBlock;

            internal FailsafePrintDataDriver(IOfflineBlockBase driver)
            {
                    m_DriverBlock = driver;
            }

            /// <summary>
            /// True only when the static CH_G_PASS exists and its value is exactly the string
            /// "true"; a missing member, a null value or any other text gives false.
            /// </summary>
            public bool ChannelPassivation
            {
                get
                {
                    if (m_DriverBlock != null)
                {
                    if (GetItemValue("CH_G_PASS") == "true")
                        return true;
                    }
                    return false;
                }
            }

            public string LogAddress
            {
                get
                {
                    if (m_DriverBlock != null)
                    {
                        // A null value fails the pattern, so a missing LADDR member gives "---"
                        // just like a missing block.
                        if (GetItemValue("LADDR") is string laddr)
                        {
                            return laddr;
                        }
                    }
                    return "---";
                }
            }

            /// <summary>
            /// Unlike LogAddress, this gives null, not "---", when the block or its TIMEOUT member
            /// is missing.
            /// </summary>
            public string MonitoringTime
            {
                get
                {
                    if (m_DriverBlock != null)
                    {
                        return GetItemValue("TIMEOUT");
                    }
                    return null;
                }
            }

            
            private IFDataMember GetItem(string name)
            {
                // Only static members of the driver block interface are searched; a missing name
                // gives null.
                return m_DriverBlock.BlockInterface.Statics.GetChildByNameOrDefault(name);
            }

            private string GetItemValue(string name)
            {
                return GetItem(name)?.Value;
            }            
        }
    }

}
