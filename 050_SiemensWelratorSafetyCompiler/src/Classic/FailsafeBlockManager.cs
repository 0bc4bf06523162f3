using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Model.StlEditorModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Windows.Forms;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Telemetry;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Provides blocks for the classic failsafe compile.
    /// </summary>
    internal class FailsafeBlockManager : AbstractDlc, IClassicBlockManager, IFailsafeBlockManager
    {
        #region Private fields
        private readonly Dictionary<IUnspecificCpu, IFolder> m_SystemFolder;
        private readonly Dictionary<IUnspecificCpu, IFolder> m_SystemSafetyFolder;
        private readonly Dictionary<IUnspecificCpu, IFolder> m_SystemSafetyCompilerFolder;
        private readonly Dictionary<IUnspecificCpu, IFolder> m_SystemSafetyIODriverFolder;

        private Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService m_BlockService;
        private IDefaultBlocknameService m_DefaultBlocknameService;

        private IClassicCompileFactory CompileFactory { get; set; }
        private IBlockGenerationService BlockGenerationService => Resolve<IBlockGenerationService>();
        #endregion

        private FailsafeBlockManager()
        {
            m_SystemFolder = new Dictionary<IUnspecificCpu, IFolder>();
            m_SystemSafetyCompilerFolder = new Dictionary<IUnspecificCpu, IFolder>();
            m_SystemSafetyFolder = new Dictionary<IUnspecificCpu, IFolder>();
            m_SystemSafetyIODriverFolder = new Dictionary<IUnspecificCpu, IFolder>();
        }

        #region public interface

        /// <summary>
        /// Returns the classic folder.
        /// </summary>
        /// <param name="cpu">A classic safety cpu.</param>
        /// <returns>A classic folder.</returns>
        public IFolder GetFolderForProgramBlocks(IUnspecificCpu cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            return cpu.ProgamBlockFolder;
        }

        /// <summary>
        /// Returns the classic folder.
        /// </summary>
        /// <param name="cpu">A classic safety cpu.</param>
        /// <returns>A classic folder.</returns>
        public ICoreObject GetFolderForProgramBlocks(ICoreObject cpu)
        {
            return GetFolderForProgramBlocks(FailsafeObjectFactory.Create<IUnspecificCpu>(cpu)).ExtractEncapsulatedCoreObject();
        }

            /// <summary>
            /// Removes a cpu.
            /// </summary>
            /// <param name="cpu">The cpu to remove.</param>
        public void FCpuRemoved(IFCpu cpu)
        {
            if (cpu == null)
            {
                return;
            }

            // The four per-CPU folder caches are dropped together so none of them keeps entries
            // for a removed CPU.
            m_SystemSafetyCompilerFolder?.Remove(cpu);
            m_SystemSafetyIODriverFolder?.Remove(cpu);
            m_SystemSafetyFolder?.Remove(cpu);
            m_SystemFolder?.Remove(cpu);
        }

        /// <summary>
        /// Gets a copy of a block.
        /// </summary>
        /// <param name="source">The block that should be copied.</param>
        /// <returns>The copy of the block.</returns>
        public IFCodeBlock GetCopyOfBlock(IFCodeBlock source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return BlockGenerationService.CreateCopy(source);
        }

        /// <summary>
        /// Returns the folder for the FailSafe resources.
        /// </summary>
        /// <param name="cpu">The classic safety cpu.</param>
        /// <returns>Folder for safety resources blocks.</returns>
        public IFolder GetFolderForSafetyResources(IUnspecificCpu cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            return cpu.ProgamBlockFolder.SafetyResourcesFolder;
        }

        /// <summary>
        /// Gets the classic folder of a cpu
        /// </summary>
        /// <param name="cpu">The classic safety capable cpu.</param>
        /// <returns>Classic folder of a cpu.</returns>
        public IFolder GetFolderForCompilerBlocks(IUnspecificCpu cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            return cpu.ProgamBlockFolder.SafetyCompilerBlocksFolder;
        }

        /// <summary>
        /// Imports a block into a project.
        /// </summary>
        /// <param name="folder">The folder for the block.</param>
        /// <param name="partName">The blockname.</param>
        /// <param name="nr">The blocknumber.</param>
        /// <param name="expectedVersionGuid">Expected version guid.</param>
        /// <returns>The imported block.</returns>
        private IOfflineBlockBase ImportBlock(IFolder folder, string partName, int nr, string expectedVersionGuid)
        {
            // The wait cursor is restored only on normal return; an exception leaves it set.
            Cursor oldCursor = Cursor.Current;

            Cursor.Current = Cursors.WaitCursor;

            IOfflineBlockBase block = CopyPartToProject(partName, folder.Cpu, expectedVersionGuid);

            block = GetRenamedBlockObject(folder, partName, nr, false, block);

            Cursor.Current = oldCursor;

            return block;
        }

        private IFBlock ImportImageBlock(IFolder folder, string partName, int nr, string versionGuid)
        {
            IFCpu cpu = (IFCpu)folder.Cpu;
            Cursor oldCursor = Cursor.Current;

            Cursor.Current = Cursors.WaitCursor;

            // versionGuid must be a valid GUID string, or the Guid constructor throws.
            Guid versionGuidOfPart = new Guid(versionGuid);
            IOfflineBlockBase importedBlock = CompileFactory.FailsafeLibraryService.ClassicService.FindAndCopyLibraryPart(versionGuidOfPart, partName, cpu,
                "Siemens.Simatic.FPlus.FEngine");

            IFBlock block = (IFBlock)GetRenamedBlockObject(folder, partName, nr, false, importedBlock);

            Cursor.Current = oldCursor;

            return block;
        }

        /// <summary>
        /// Copies a block from a known library part to a project.
        /// </summary>
        /// <param name="partName">The name of the block.</param>
        /// <param name="controllerTarget">The cpu we want to copy to.</param>
        /// <param name="versionGuidString">If != null, the specific version are otherwise the most recent version.</param>
        /// <returns>The copied block.</returns>
        private IOfflineBlockBase CopyPartToProject(string partName, ICpuBase controllerTarget, string versionGuidString)
        {
            // Copy part to project
            var ido = WorkingContext.DlcManager.Load(Dlcs.Failsafe) as IFailsafeData;
            var failsafeKnowHowFactory = WorkingContext.DlcManager.Load(Dlcs.FailsafeKnowHowFactory) as IFailsafeKnowHowFactory;
            if (failsafeKnowHowFactory != null)
            {
                var kh = failsafeKnowHowFactory.LibraryKnowHow;
                if (kh != null)
                {
                    if (ido != null)
                    {
                        // This call's output is thrown away; it is kept only for its effect on the
                        // failsafe data.
                        ido.GetVersionOfFailsafeSystemBlocks((IFCpu)controllerTarget, out _);
                    }

                    // When no version is given, the library's version for this CPU is used; if
                    // that is also null, the method returns null.
                    if (versionGuidString == null)
                    {
                        versionGuidString = kh.GetVersionGuid((IFCpu)controllerTarget, partName);
                    }

                    if (versionGuidString != null)
                    {
                        Guid versionGuid = new Guid(versionGuidString);
                        return CompileFactory.FailsafeLibraryService.ClassicService.FindAndCopyLibraryPart(versionGuid, partName, (IFCpu)controllerTarget,
                            "Siemens.Simatic.FPlus.FEngine");
                    }


                }
            }


            return null;
        }

        /// <summary>
        /// Gets a block from a project or imports it 
        /// if no matching block is available.
        /// </summary>
        /// <param name="parent">The cpu that possibly contains the block.</param>
        /// <param name="folder">The folder for the block.</param>
        /// <param name="blockName">The blockname.</param>
        /// <param name="type">The blocktype, e.g. Block.FC.</param>
        /// <param name="nr">The block number.</param>
        /// <returns>The block from the project or a new library instance.</returns>
        public IOfflineBlockBase GetOrImportBlock(IFCpu parent, IFolder folder, string blockName, BlockClass type, int nr)
        {
            return GetOrImportBlock(parent, folder, blockName, type, nr, null);
        }

        /// <summary>
        /// Gets a block from a project or imports it 
        /// if no matching block is available.
        /// </summary>
        /// <param name="cpu">The cpu that possibly contains the block.</param>
        /// <param name="folder">The folder for the block.</param>
        /// <param name="blockName">The blockname.</param>
        /// <param name="type">The blocktype, e.g. Block.FC.</param>
        /// <param name="nr">The block number.</param>
        /// <param name="versionGuid">Expected version guid.</param>
        /// <returns>The block from the project or a new library instance.</returns>
        public IOfflineBlockBase GetOrImportBlock(IFCpu cpu, IFolder folder, string blockName, BlockClass type, int nr, string versionGuid)
        {
            var block = FindBlockByName(cpu, type, blockName);

            // An existing library block is replaced only when a version is requested and its
            // version GUID differs from versionGuid; both are uppercased, so the comparison
            // ignores case.
            if (block != null && !String.IsNullOrEmpty(versionGuid) && block is IFCodeBlock && ((IFCodeBlock)block).HasLibInstruction)
            {
                if (((IBlock)block.ExtractEncapsulatedBlock<IBlock>()).PlcLibraryInfo.VersionGuid.ToString().ToUpper(CultureInfo.InvariantCulture) != versionGuid.ToUpper(CultureInfo.InvariantCulture))
                {
                    block.Delete();
                    block = null;
                }
            }


            if (block == null)
            {
                block = ImportBlock(folder, blockName, nr, versionGuid);
            }

            return block;
        }

        private string ChangeBlockNameForFCtrlBlocksIfNeeded(string blockName)
        {
            if (blockName.Equals("F_CTRL1", StringComparison.Ordinal))
            {
                return "F_CTRL_1";
            }
            else if (blockName.Equals("F_CTRL2", StringComparison.Ordinal))
            {
                return "F_CTRL_2";
            }
            else
            {
                return blockName;
            }
        }

        private IOfflineBlockBase FindBlockByName(IFCpu parent, BlockClass type, string blockName)
        {
            // Lookups for F_CTRL1 and F_CTRL2 search under the names F_CTRL_1 and F_CTRL_2.
            var blockNameNew = ChangeBlockNameForFCtrlBlocksIfNeeded(blockName);
            var block = CompileFactory.BlockFinder.FindBlockByName(parent, type, blockNameNew);
            return block;
        }

        /// <summary>
        /// Gets a block from a project or imports it
        /// if no matching block is available.
        /// </summary>
        /// <param name="cpu">The cpu that possibly contains the block.</param>
        /// <param name="blockName">The blockname.</param>
        /// <param name="type">The blocktype, e.g. Block.FC.</param>
        /// <param name="versionGuid">Expected version guid.</param>
        /// <returns>The block from the project or a new library instance.</returns>
        private IOfflineBlockBase GetImageBlock(IFCpu cpu, string blockName, BlockClass type, string versionGuid)
        {
            var block = CompileFactory.BlockFinder.FindBlockByName(cpu, type, blockName);

            // Unlike GetOrImportBlock, both GUIDs are uppercased here, so the comparison ignores
            // case.
            if (block != null && !String.IsNullOrEmpty(versionGuid) && block is IFCodeBlock && ((IFCodeBlock)block).HasLibInstruction)
            {
                if (((IBlock)block.ExtractEncapsulatedBlock<IBlock>()).PlcLibraryInfo.VersionGuid.ToString().ToUpper(CultureInfo.InvariantCulture) !=
                    versionGuid.ToUpper(CultureInfo.InvariantCulture))
                {
                    block.Delete();
                    block = null;
                }
            }

            return block;
        }

        /// <summary>
        /// Gets an image block of the safety library and imports it if not available.
        /// </summary>
        /// <param name="folder">Folder where the image block should be located.</param>
        /// <param name="blockName">The name of the block.</param>
        /// <param name="type">The BlockType of the block.</param>
        /// <param name="nr">The requested block number.</param>
        /// <param name="versionGuid">The VersionGuid that the image block must have.</param>
        /// <returns>The found or imported image block.</returns>
        public IOfflineBlockBase GetOrImportImageBlock(IFCpu parent, IFolder folder, string blockName, BlockClass type, int nr, string versionGuid)
        {
            IOfflineBlockBase retVal = null;

            if (m_BlockService == null)
            {
                throw new InvalidOperationException("BlockService not available.");
            }

            retVal = GetImageBlock(parent, blockName, type, versionGuid);

            if (retVal == null)
            {
                retVal = ImportImageBlock(folder, blockName, nr, versionGuid);
            }

            return retVal;
        }

        /// <summary>
        /// Creates an shared DB.
        /// </summary>
        /// <returns>Created block.</returns>
        public IFDataBlock CreateSharedDB(DbCreationInformation creationInfo)
        {
            return CreateDb(creationInfo, true);
        }

        /// <summary>
        /// Creates an Iternal DB.
        /// </summary>
        /// <returns>Created block.</returns>
        public IFDataBlock CreateIDB(IFolder folder, IFFunctionBlock fb, int number, string name, string headerName, string familyName, string author)
        {
            return CreateDb(new DbCreationInformation(folder, name, number, fb, headerName, familyName, author), true);
        }

        /// <summary>
        /// Create IDB
        /// </summary>
        public IFDataBlock CreateIDB(DbCreationInformation creationInfo)
        {
            return CreateDb(creationInfo, true);
        }

        /// <summary>
        /// Creates a DB of the given type.
        /// </summary>
        /// <param name="creationInformation">The creation info for the new db.</param>
        /// <param name="knowHow">enables know how</param>
        /// <returns>The Db or null if the DB could not be created.</returns>
        private IFDataBlock CreateDb(DbCreationInformation creationInformation, bool knowHow)
        {
            IFDataBlock block = null;

            // The developer setting turns off know-how protection for every block this method
            // creates.
            if (!Verwurschteln())
            {
                knowHow = false;
            }

            // Without a block service, no DB is created and null is returned.
            if (m_BlockService != null)
            {
                Cursor oldCursor = Cursor.Current;

                Cursor.Current = Cursors.WaitCursor;
                if (creationInformation.CodeBlock != null)
                {
                    block = BlockGenerationService.CreateIdb(creationInformation);
                }
                else
                {
                    block = BlockGenerationService.CreateSharedDb(creationInformation);
                }

                if (block != null)
                {
                    if (knowHow)
                    {
                        var knowHowProtection = Resolve<IFailsafeKnowHowProtection>();

                        // Instance DBs never get know-how protection of their own, even when it is
                        // requested.
                        if (!(block is IFInstanceDataBlock))
                        {
                            knowHowProtection.SetKnowHowProtection(block);
                        }
                    }
                }

                Cursor.Current = oldCursor;
            }

            return block;
        }


        public IOfflineBlockBase CreateCodeBlock(BlockCreationInformation creationInfo, bool knowHow)
        { 
            IOfflineBlockBase retval = null;

            if (!Verwurschteln())
            {
                knowHow = false;
            }

            if (m_BlockService != null)
            {
                if (!CompileFactory.CreateClassicBlockHelper().IsFLanguage(creationInfo.ProgrammingLanguage))
                {
                    retval = BlockGenerationService.CreateStandardBlock(creationInfo);
                }
                else
                {
                    var block = BlockGenerationService.CreateCodeBlock(creationInfo);
                    retval = block;
                }

                if (retval != null)
                {
                    // Blocks written in the SafetyCompiler language are hidden from the user.
                    if (creationInfo.ProgrammingLanguage == ProgrammingLanguage.SafetyCompiler)
                    {
                        retval.HiddenFromUser = true;
                    }


                    if (knowHow)
                    {
                        var knowHowProtection = Resolve<IFailsafeKnowHowProtection>();
                        if (knowHowProtection != null)
                        {
                            knowHowProtection.SetKnowHowProtection((IFBlock)retval);
                        }
                    }
                }
            }

            return retval;
        }


        /// <summary>
        /// Creates a new code block (FC/FB) with given parameters.
        /// </summary>
        /// <param name="folder">Folder to create the block in</param>
        /// <param name="number">Block number (localized)</param>
        /// <param name="lang">Language of the block</param>
        /// <param name="name">Name of the block (localized)</param>
        /// <param name="family">Family of the block (localized), currently not used in base system</param>
        /// <param name="author">Author of the block (localized), currently not used in base system</param>
        /// <param name="headerName">Header logical block name (localized or non-localized depends on <see cref="ISafetyAttributeService.SafetyLogicalBlockHeaderNameLocalized"/>),</param>
        /// <returns>Created block.</returns>
        public IOfflineBlockBase CreateCodeBlock(IFolder folder, BlockClass blkType, int number, ProgrammingLanguage lang, string name, string headerName, string family, string author, bool knowHow)
        {
            if (folder == null)
            {
                throw new ArgumentNullException(nameof(folder));
            }

            var creationInfo = new BlockCreationInformation(
                    folder, blkType, number, lang, name, headerName, family, author);

            return CreateCodeBlock(creationInfo, knowHow);
        }

        /// <summary>
        /// Creates the FGlobDB.
        /// </summary>
        /// <param name="parentFolder">Folder were the FGlobDB are created in.</param>
        /// <returns>The created DB.</returns>
        public IFDataBlock CreateFGlobDB(IFolder parentFolder)
        {
            FProgram prog = Resolve<IClassicCompileFactory>().CreateFailsafeProgram(parentFolder) as FProgram;
            prog.ReadFailsafeInfo(false);
            return prog.CreateGlobDB();
        }

        //Write the main call in the given block, with the given safetyMain-block.
        public bool WriteSafetyMainCall2OB(IOfflineBlockBase callerBlk, IFCodeBlock safetyMainBlk, IFInstanceDataBlock safetyMainIdbBlk)
        {
            if (callerBlk == null)
            {
                throw new System.ArgumentNullException(nameof(callerBlk));
            }

            if (!CheckLanguageCallerBlock(callerBlk))
            {
                // block does not support the language.
                return false;
            }


            // A call is inserted only when none exists, so repeated calls with the same blocks do
            // not duplicate it; the method returns true either way.
            if (ContainsMainSafetyCall(callerBlk, safetyMainBlk, safetyMainIdbBlk, out int index) == null)
            {
                using (var idm = callerBlk.RegisterIdentManager(false))
                {
                    var cuf = Resolve<IClassicCompileFactory>().CreateCompileUnitfactory(idm);
                    using (idm.IdentManager.Register(IdentManagerRegisterMode.Register))
                    {
                        // The new compile unit goes in at index 0, so the safety main call becomes
                        // the first network of the caller.
                        cuf.InsertCompileUnit(callerBlk, 0, null);
                        // The statements are added in this order: an empty statement, the call,
                        // then RET.
                        cuf.AddStatement(null, default(AwlOperator), null, 0, null, 0, 0);
                        InsertCallInstr(null, safetyMainBlk, safetyMainIdbBlk, cuf); // Call operator
                        cuf.AddStatement(null, AwlOperator.Ret, null, 0, null, 0, 0);
                        cuf.GetCompileUnit();
                        cuf.WriteCompileUnit(true, false);
                        // The unit is built in AWL and then converted to the caller block's
                        // language.
                        cuf.ChangeLanguage(callerBlk.Language);
                        cuf.Dispose();
                    }
                }
            }

            return true;
        }
            

        /// <summary>
        /// Returns the UID of the removed reference, or 0 when identRef is null, so the caller can
        /// reuse that UID for the replacement operand.
        /// </summary>
        private int DeleteXrefLocation(IFailsafeIdentManager identManager, IReference identRef, int statementId, int netId)
        {
            int identUid = 0;
            if (identRef != null)
            {
                identUid = identRef.UId;
                var refId = identRef.Operand.RefId;
                // A RefId of 0 means the operand has no cross-reference entry, so there is nothing
                // to delete and only the UID is returned.
                if (refId != 0)
                {
                    CrossRefLocation location = new CrossRefLocation();
                    location.AccessKind = CrossRefAccessKind.Read;
                    location.UId = identRef.UId;
                    location.LineNo = statementId;
                    location.NetId = netId;
                    identManager.IdentManager.DeleteLocation(location, (int)refId);
                }
            }

            return identUid;
        }

        /// <summary>
        /// The search starts at 20804, the first value after 20803, and moves up until it finds a
        /// UID no cross-reference location of any ident uses.
        /// </summary>
        private int GetFreeUid(IFailsafeIdentManager identManager)
        {
            int testUid = 20803;
            IEnumerable<IIdent> allIdents = identManager.IdentManager.GetIdentsByType(typeof(IIdent), true, IdentManagerConstants.DefaultIdentSearchMode);

            Dictionary<int, IIdent> usedLocations = new Dictionary<int, IIdent>();
            foreach (IIdent currentIdent in allIdents)
            {
                foreach (CrossRefLocation currentLoc in currentIdent.Locations)
                {
                    // Several idents can share a location UID, so only the first is kept; only the
                    // key matters here.
                    if (!usedLocations.ContainsKey(currentLoc.UId))
                    {
                        usedLocations.Add(currentLoc.UId, currentIdent);
                    }
                }
            }

            // The pre-increment means 20803 itself is never returned.
            while (usedLocations.ContainsKey(++testUid))
            { /*find free id*/
            }

            return testUid;
        }

        public bool ChangeSafetyMainCallInOB(IOfflineBlockBase callerBlk, IFCodeBlock safetyMainBlkOld, IFInstanceDataBlock safetyMainIdbOld, IFCodeBlock safetyMainBlkNew)
        {
            return ChangeSafetyMainCallInOB(callerBlk, safetyMainBlkOld, safetyMainIdbOld, safetyMainBlkNew, null);
        }

        public bool ChangeSafetyMainCallInOB(IOfflineBlockBase callerBlk, IFCodeBlock safetyMainBlkOld, IFInstanceDataBlock safetyMainIdbOld, IFCodeBlock safetyMainBlkNew, IFInstanceDataBlock safetyMainIdbNew)
        {
            bool retValue = false;

            if (callerBlk == null)
            {
                throw new System.ArgumentNullException(nameof(callerBlk));
            }

            if (!CheckLanguageCallerBlock(callerBlk))
            {
                // block does not support the language.
                return false;
            }

            IFCompileUnit callerContailnsSafetyCall = ContainsMainSafetyCall(callerBlk, safetyMainBlkOld, safetyMainIdbOld, out int instructionIndex);
            if (callerContailnsSafetyCall != null)
            {
                using (IFailsafeIdentManager idm = callerBlk.RegisterIdentManager(false))
                {
                    // get the awl statements text
                    IAwlStatementCompiler awlSc = GetCompilerAndInit(callerContailnsSafetyCall);
                    if (awlSc != null)
                    {
                        IAwlStatement statementInstr = awlSc.GetStatement(instructionIndex) as IAwlStatement;
                        if (statementInstr != null)
                        {
                            int instrUid = 0;
                            // delete the old identifier
                            if (statementInstr.Operands != null)
                            {
                                if (statementInstr.Operands.Length > 0)
                                {
                                    IReference operand = statementInstr.Operands[0];
                                    if (operand != null)
                                    {
                                        instrUid = DeleteXrefLocation(idm, operand, statementInstr.UId, callerContailnsSafetyCall.RefId);
                                    }
                                }

                                if (statementInstr.Operands.Length > 1)
                                {
                                    IReference operand = statementInstr.Operands[1];
                                    if (operand != null)
                                    {
                                        DeleteXrefLocation(idm, operand, statementInstr.UId, callerContailnsSafetyCall.RefId);
                                    }
                                }
                            }

                            // The old block operand's UID is reused when there was one; a fresh
                            // UID is taken only when that operand was missing.
                            if (instrUid == 0)
                            {
                                instrUid = GetFreeUid(idm); //each statement needs a unique UID
                            }

                            // create new ident and reference
                            IIdent newBlockOperand = null;
                            IIdent newIDBOperand = null;
                            CrossRefLocation blockLocation = new CrossRefLocation();
                            CrossRefLocation idbLocation = new CrossRefLocation();
                            int newIDBUid = 0;
                            if (safetyMainBlkNew != null)
                            {
                                blockLocation.AccessKind = CrossRefAccessKind.Read;
                                blockLocation.UId = instrUid;
                                blockLocation.NetId = callerContailnsSafetyCall.RefId;
                                blockLocation.OperationId = (int)statementInstr.Operation;
                                newBlockOperand = idm.IdentManager.IdentFactory.CreateTypeOperand(blockLocation, safetyMainBlkNew.ExtractEncapsulatedCoreObject());
                            }

                            if (safetyMainIdbNew != null)
                            {
                                idbLocation = new CrossRefLocation();
                                // The new IDB reference always gets its own fresh UID, separate
                                // from the block operand's UID.
                                newIDBUid = GetFreeUid(idm); //each statement needs a unique UID
                                idbLocation.AccessKind = CrossRefAccessKind.Write;
                                idbLocation.UId = newIDBUid;
                                idbLocation.NetId = callerContailnsSafetyCall.RefId;
                                idbLocation.OperationId = (int)statementInstr.Operation;
                                newIDBOperand = idm.IdentManager.IdentFactory.CreateTypeOperand(idbLocation, safetyMainIdbNew.ExtractEncapsulatedCoreObject());
                            }

                            if (statementInstr.Operands != null && statementInstr.Operands.Length > 0)
                            {
                                IReference newStatement = null;
                                if (newBlockOperand != null)
                                {
                                    newStatement = statementInstr.CreateReference(instrUid, newBlockOperand);
                                    idm.IdentManager.UpdateLocation(blockLocation, newBlockOperand.RefId);
                                }

                                IReference newIDB = null;
                                if (newIDBOperand != null)
                                {
                                    newIDB = statementInstr.CreateReference(newIDBUid, newIDBOperand);
                                    // This updates idbLocation with the IDB
                                    // operand's RefId.
                                    idm.IdentManager.UpdateLocation(idbLocation, newIDBOperand.RefId);
                                }

                                // When no new block is given, operand 0 becomes null and the call
                                // is turned into a know-how protected Und statement further down.
                                statementInstr.Operands[0] = newStatement;
                                if (statementInstr.Operands.Length > 1)
                                {
                                    statementInstr.Operands[1] = newIDB;
                                }
                            }

                            // update call info
                            if (statementInstr.CallInfo != null)
                            {
                                int blockInterfaceInfoUid = 0;
                                if (statementInstr.CallInfo.BlockInterfaceInfo != null)
                                {
                                    var locations = statementInstr.CallInfo.BlockInterfaceInfo.Locations.ToList();
                                    foreach (var loc in locations)
                                    {
                                        // Only interface-info locations of this network are
                                        // removed; the last matching UID is reused for the new
                                        // interface info.
                                        if (loc.NetId == callerContailnsSafetyCall.RefId)
                                        {
                                            blockInterfaceInfoUid = loc.UId;
                                            idm.IdentManager.DeleteLocation(loc, statementInstr.CallInfo.BlockInterfaceInfo.RefId);
                                        }
                                    }
                                }

                                statementInstr.CallInfo.Callee = newBlockOperand;
                                statementInstr.CallInfo.IDB = newIDBOperand;

                                if (blockInterfaceInfoUid == 0)
                                {
                                    blockInterfaceInfoUid = GetFreeUid(idm); //each statement needs a unique UID
                                }

                                statementInstr.CallInfo.UId = blockInterfaceInfoUid;

                                CrossRefLocation blkInterfaceLoc = new CrossRefLocation();
                                blkInterfaceLoc.AccessKind = CrossRefAccessKind.Read;
                                blkInterfaceLoc.UId = blockInterfaceInfoUid;
                                blkInterfaceLoc.NetId = callerContailnsSafetyCall.RefId;
                                blkInterfaceLoc.OperationId = (int)statementInstr.Operation;
                                if (safetyMainBlkNew != null)
                                {
                                    // The new interface info is tied to the RefId of the operand
                                    // just written to position 0, so this must run after the
                                    // operands are replaced.
                                    statementInstr.CallInfo.BlockInterfaceInfo = idm.IdentManager.IdentFactory.CreateBlockInterfaceInfo(blkInterfaceLoc, statementInstr.Operands[0].Operand.RefId);
                                }
                                else
                                {
                                    statementInstr.CallInfo.BlockInterfaceInfo = null;
                                    statementInstr.Operation = AwlOperator.Und; // pure knowhow protected call
                                }
                            }

                            // Changes to the statement take effect only when the regenerated XML
                            // is written back to the compile unit.
                            callerContailnsSafetyCall.Xml = awlSc.GetXml();
                            retValue = true;
                        }

                        awlSc.ClearStatements();
                    }
                }
            }
            else
            {
                // Current safety main non found - write new call is error free
                WriteSafetyMainCall2OB(callerBlk, safetyMainBlkNew, safetyMainIdbNew);
            }

            return retValue;
        }

        public bool ChangeSafetyMainIDBInOB(IOfflineBlockBase callerBlk, IFCodeBlock safetyMainBlkOld, IFInstanceDataBlock safetyMainIdbOld, IFInstanceDataBlock safetyMainIdbNew)
        {
            bool retValue = false;

            if (callerBlk == null)
            {
                throw new System.ArgumentNullException(nameof(callerBlk));
            }

            if (!CheckLanguageCallerBlock(callerBlk))
            {
                // block does not support the language.
                return false;
            }

            IFCompileUnit callerContailnsSafetyCall = ContainsMainSafetyCall(callerBlk, safetyMainBlkOld, safetyMainIdbOld, out int instructionIndex);
            if (callerContailnsSafetyCall != null)
            {
                using (IFailsafeIdentManager idm = callerBlk.RegisterIdentManager(false))
                {
                    // get the awl statements text
                    IAwlStatementCompiler awlSc = GetCompilerAndInit(callerContailnsSafetyCall);
                    if (awlSc != null)
                    {
                        if (awlSc.GetStatement(instructionIndex) is IAwlStatement statementInstr)
                        {
                            // delete the old identifier                     
                            if (statementInstr.Operands != null && statementInstr.Operands.Length > 1)
                            {
                                IReference operand = statementInstr.Operands[1];
                                if (operand != null && operand.Operand != null && operand.Operand.IsValid() && !operand.Operand.IsDeleted)
                                {
                                    var idmanUid = operand.UId;
                                    operand.Operand.DeleteLocation(callerContailnsSafetyCall.RefId, idmanUid);
                                }
                            }

                            var uid = GetFreeUid(idm); //each statement needs a unique UID

                            // create new ident and reference
                            IIdent ident = null;
                            if (safetyMainIdbNew != null)
                            {
                                CrossRefLocation location = new CrossRefLocation();
                                location.AccessKind = CrossRefAccessKind.Write;
                                location.UId = uid;
                                location.NetId = callerContailnsSafetyCall.RefId;
                                ident = idm.IdentManager.IdentFactory.CreateTypeOperand(location, safetyMainIdbNew.ExtractEncapsulatedCoreObject());
                            }

                            // set the statements text, the cross reference will be done by the compiler
                            if (statementInstr.Operands != null && statementInstr.Operands.Length > 1)
                            {
                                IReference newStatement = null;
                                if (ident != null)
                                {
                                    newStatement = statementInstr.CreateReference(uid, ident);
                                }

                                statementInstr.Operands[1] = newStatement;
                            }

                            if (statementInstr.CallInfo != null)
                            {
                                statementInstr.CallInfo.IDB = ident;
                            }

                            callerContailnsSafetyCall.Xml = awlSc.GetXml();
                            retValue = true;
                        }

                        awlSc.ClearStatements();
                    }
                }
            }
            else
            {
                // Without an existing call, one is written using the old main block and the new
                // IDB, and the method returns false.
                WriteSafetyMainCall2OB(callerBlk, safetyMainBlkOld, safetyMainIdbNew);
            }

            return retValue;
        }

        /// <summary>
        /// Removes the call from the OB that is created by WriteSafetyMainCall2OB
        /// </summary>
        /// <param name="callerBlk">OB that contains the call which should be deleted.</param>
        /// <param name="safetyMainBlk">The block for which the call should be deleted.</param>
        /// <param name="safetyMainIdbBlk">IDB instance for direct SLK'ed F-Calls (used for contact FC direct call), used to identify callee blocks with multiple instance blocks</param>
        /// <returns>true if the call in the OB has been deleted, otherwise false.</returns>
        public bool RemoveSafetyMainCallFromOB(IOfflineBlockBase callerBlk, IFCodeBlock safetyMainBlk, IFInstanceDataBlock safetyMainIdbBlk)
        {
            if (callerBlk == null)
            {
                throw new System.ArgumentNullException(nameof(callerBlk));
            }

            if (!CheckLanguageCallerBlock(callerBlk))
            {
                // block does not support the language.
                return false;
            }

            IFCompileUnit callerContailnsSafetyCall = ContainsMainSafetyCall(callerBlk, safetyMainBlk, safetyMainIdbBlk, out int instructionIndex);
            if (callerContailnsSafetyCall != null)
            {
                RemoveCallInstruction(callerBlk, instructionIndex, callerContailnsSafetyCall);
                return true;
            }

            return false;
        }

        private IAwlStatementCompiler GetCompilerAndInit(IFCompileUnit unit)
        {
            IAwlStatementCompiler retValue = unit.GetAwlCompiler();

            // SetXml is called only when no statements are loaded, because calling it on a loaded
            // compiler throws.
            if (!retValue.HasStatements)
            {
                // call SetXml() only when the statements are not loaded
                // otherwise we get an exception
                try
                {
                    if (!String.IsNullOrEmpty(unit.Xml))
                    {
                        String awlSource = unit.OuterXml;
                        // called to initiate the compiler
                        retValue.SetXml(awlSource);
                        // needed to fix the destination text (in statement the detination is saved as string)
                        retValue.GetXml();
                    }
                }
                catch (ReadOnlyException)
                { /* we can read it anyway...*/
                }
            }

            return retValue;
        }

        private void RemoveCallInstruction(IOfflineBlockBase callerBlk, int instructionIndex, IFCompileUnit callerContailnsSafetyCall)
        {
            using (callerBlk.RegisterIdentManager(false))
            {
                bool removeCompileUnit = false; //true if all statements are removable

                // get the awl statements text
                IAwlStatementCompiler awlSc = GetCompilerAndInit(callerContailnsSafetyCall);
                if (awlSc != null && awlSc.HasStatements)
                {
                    // delete the statement
                    if (awlSc.GetStatement(instructionIndex) is IAwlStatement statementInstr)
                    {
                        FCodeOptimizer.InvalidateStatement(callerContailnsSafetyCall.RefId, statementInstr);
                    }

                    // The unit may be deleted only if every statement left after the invalidation
                    // is RET or Und.
                    removeCompileUnit = true;
                    for (int i = 0; i < awlSc.StatementCount; i++)
                    {
                        statementInstr = awlSc.GetStatement(i) as IAwlStatement;
                        if (statementInstr != null && statementInstr.Operation != AwlOperator.Ret && statementInstr.Operation != AwlOperator.Und)
                        {
                            removeCompileUnit = false;
                        }
                    }

                    callerContailnsSafetyCall.Xml = awlSc.GetXml();
                    awlSc.ClearStatements();
                }

                if (removeCompileUnit)
                {
                    // Removing of Instruction results in a 'RET' only compile unit - delete this unit
                    bool found = false;
                    int compileUnitIndex = 0;
                    // The unit's position is found by RefId because DeleteCompileUnitAt needs an
                    // index, not the unit itself.
                    foreach (IFCompileUnit compileUnit in callerBlk.GetCompileUnits())
                    {
                        if (compileUnit.RefId == callerContailnsSafetyCall.RefId)
                        {
                            found = true;
                            break;
                        }
                        else
                        {
                            compileUnitIndex += 1;
                        }
                    }

                    if (found)
                    {
                        callerBlk.DeleteCompileUnitAt(compileUnitIndex);
                    }
                }
                else
                {
                    System.Globalization.CultureInfo culture = callerBlk.ExtractEncapsulatedBlock<IBlock>().CoreObject.Context.DefaultLanguage;
                    string comment = callerContailnsSafetyCall.GetComment(culture);
                    if (comment != null)
                    {
                        // A comment that starts with "CALL" is blanked; a user comment that starts
                        // with anything else is kept.
                        if (comment.StartsWith("CALL"))
                        {
                            //Don't delete user comment.
                            callerContailnsSafetyCall.SetComment(culture, " ");
                        }
                    }

                    // ContainsMainSafetyCall left the unit in AWL, so it is converted back to the
                    // block language here.
                    callerContailnsSafetyCall.ConvertTo(callerBlk.Language);
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// On attach of this dlc the corresponding plc language service gets resolved for later use.
        /// </summary>
        protected override void OnPostAttach()
        {
            base.OnPostAttach();

            Register<Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService>("PlcLanguages.BlockLogic.BlockService");
            Register<IFailsafeKnowHowProtection>(Dlcs.FailsafeKnowHowProtectionService);
            Register<IBlockGenerationService>(Dlcs.BlockGenerationService);
            Register<IDefaultBlocknameService>(Dlcs.DefaultBlocknameService);
            Register<IClassicCompileFactory, ClassicCompileFactory>();

            m_DefaultBlocknameService = Resolve<IDefaultBlocknameService>();

            // The block service is resolved on attach and cleared on detach; the create methods
            // check it for null.
            m_BlockService = Resolve<Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService>();
            CompileFactory = Resolve<IClassicCompileFactory>();

        }

        protected override void OnPreDetach()
        {
            m_BlockService = null;
            base.OnPreDetach();
        }

        /// <summary>
        /// Inserts the block call instruction.
        /// </summary>
        /// <param name="blk">The code block to be called</param>
        /// <param name="idb">IDB instance for direct calls, used to identify callee blocks with multiple instance blocks</param>
        /// <param name="cuf">CompileUnitFactory to be used for insertion</param>
        private void InsertCallInstr(FailsafeRuntimegroup alg, IFCodeBlock blk, IFInstanceDataBlock idb, IFailsafeCompileUnitFactory cuf)
        {
            int blkNumber = blk.BlockNumber;
            int idbNumber = 0;

            IAwlStatement statement = cuf.AddStatement();
            if (idb != null)
            {
                // if not shared DB
                idbNumber = idb.BlockNumber;
            }

            int uid;
            int idbUid = 0;
            // The ident type follows the callee: FB blocks use IFBBlock, everything else uses
            // IFCBlock.
            System.Type identType = typeof(IFCBlock);
            if (blk.BlockType == BlockClass.FunctionBlock)
            {
                identType = typeof(IFBBlock);
            }

            // The block operand is operand 1 with a UID from CreateIdent; the IDB becomes operand
            // 2 only when an IDB is given.
            IIdent identBlk = cuf.CreateIdent(AwlOperator.Call, 1, identType, blkNumber, null, blk, out uid);
            IReference txt = statement.CreateReference(uid, identBlk);
            IReference idbTxt = null;
            if (idb != null)
            {
                IIdent identIDB = cuf.CreateIdent(AwlOperator.Call, 2, typeof(IDBBlock), idbNumber, null, idb, out idbUid);
                idbTxt = statement.CreateReference(idbUid, identIDB);
            }

            cuf.AddOperands(statement, alg, AwlOperator.Call, txt, uid, idbTxt, idbUid);
        }

        /// <summary>
        /// This is a cheap name-based filter over the unit's idents, run before the costlier AWL
        /// conversion and scan in ContainsMainSafetyCall.
        /// </summary>
        private bool ContainsSafetyMainIdents(IFCompileUnit unit, IOfflineBlockBase callingBlock, IFCodeBlock mainSafety, IFInstanceDataBlock mainSafetyIdb)
        {
            bool containsSafetyMain = false;
            String mainSafetyName = null;
            String mainSafetyIkdbName = null;
            bool foundSMainCall = false;
            bool foundIkbdCall = false;

            using (var ident = callingBlock.RegisterIdentManager(false))
            {
                if (mainSafety != null)
                {
                    mainSafetyName = mainSafety.Name;
                    ident.IdentManager.FindIdentByName(mainSafetyName, OperandScope.Block, IdentManagerConstants.DefaultIdentSearchMode);
                }

                if (mainSafetyIdb != null)
                {
                    // if not shared DB
                    mainSafetyIkdbName = mainSafetyIdb.Name;
                    ident.IdentManager.FindIdentByName(mainSafetyIkdbName, OperandScope.DB, IdentManagerConstants.DefaultIdentSearchMode);
                }

                IEnumerable<IIdent> idents = ident.IdentManager.GetIdentsOfNetwork(unit.RefId);
                foreach (IIdent currentIdent in idents)
                {
                    IDBBlock idb = currentIdent as IDBBlock;
                    IFBBlock fb = currentIdent as IFBBlock;
                    IFCBlock fc = currentIdent as IFCBlock;
                    if (idb != null)
                    {
                        //idb Block
                        String blockName = F_Param.GetIdentName(idb);
                        if (blockName == mainSafetyIkdbName)
                        {
                            foundIkbdCall = true;
                        }
                    }
                    // not intersted in db autocalls
                    else if (fb != null)
                    {
                        //fb Block
                        String blockName = F_Param.GetIdentName(fb);
                        if (blockName == mainSafetyName)
                        {
                            foundSMainCall = true;
                        }
                    }
                    else if (fc != null)
                    {
                        //fcBlock
                        if (F_Param.GetIdentName(fc) == mainSafetyName)
                        {
                            foundSMainCall = true;
                        }
                    }
                }

                // is there a idbcall in the unit?
                if (foundSMainCall)
                {
                    // is blockcall direct linked with a IDB
                    if (foundIkbdCall || (mainSafetyIkdbName == null))
                    {
                        containsSafetyMain = true;
                    }
                }
            }

            return containsSafetyMain;
        }

        /// <summary>
        /// Returns the CompileUnit, which calls the F-Main/IDB call.
        /// </summary>
        /// <param name="blk">Caller block of the Main.</param>
        /// <param name="mainSafety">The main block.</param>
        /// <param name="mainSafetyIdb">IDB instance for direct SLK'ed F-Calls (used for contact FC direct call), used to identify callee blocks with multiple instance blocks</param>
        /// <param name="instructionIndex">The position of the call in the CompileUnit.</param>
        /// <returns>If a call is found in the block, the compile unit is returned, else null.</returns>
        private IFCompileUnit ContainsMainSafetyCall(IOfflineBlockBase blk, IFCodeBlock mainSafety, IFInstanceDataBlock mainSafetyIdb, out int instructionIndex)
        {
            // The index stays -1 whenever null is returned, so callers must use it only with a
            // non-null unit.
            instructionIndex = -1;
            if (blk == null || mainSafety == null)
            {
                return null;
            }

            using (var ident = blk.RegisterIdentManager(false))
            {
                using (ident.IdentManager.Register(IdentManagerRegisterMode.DoNothing))
                {
                    // Each matching unit is temporarily converted to AWL so its statements can be
                    // scanned; the unit is converted back to the block language only when no call
                    // is found in it, so a returned unit is still in AWL.
                    foreach (var unit in blk.GetCompileUnits())
                    {
                        if (ContainsSafetyMainIdents(unit, blk, mainSafety, mainSafetyIdb))
                        {
                            #region convert the unit to awl

                            // The conversion must come before GetCompilerAndInit, because the
                            // statement compiler reads the unit's XML as AWL statements.
                            unit.ConvertTo(ProgrammingLanguage.Awl); // If the current language of the unit is not AWL, convert it temporarly

                            #endregion

                            #region get the overall XML-Representation of tne CompileUnit

                            var awlSc = GetCompilerAndInit(unit);
                            if (awlSc.HasStatements)
                            {
                                try
                                {
                                    // search call to fc
                                    for (int i = 0; i < awlSc.StatementCount; i++)
                                    {
                                        if (awlSc.GetStatement(i) is IAwlStatement statement)
                                        {
                                            if (statement.Operation == AwlOperator.Call)
                                            {
                                                ICallInfo callInfo = statement.CallInfo;
                                                if (callInfo != null)
                                                {
                                                    // get parameter                                     
                                                    IIdent ident1 = statement.Operands[0].Operand;
                                                    if (ident1 != null)
                                                    {
                                                        IFBBlock fb = ident1 as IFBBlock;
                                                        IFCBlock fc = ident1 as IFCBlock;
                                                        // An FB call counts only if the block numbers match
                                                        // and, when an IDB is given, the call's instance DB
                                                        // also matches.
                                                        if (mainSafety is { BlockType: BlockClass.FunctionBlock } && fb != null)
                                                        {
                                                            if (fb.Number != mainSafety.BlockNumber)
                                                            {
                                                                continue;
                                                            }

                                                            // check the idb
                                                            bool correctIdb = true;
                                                            if (mainSafetyIdb != null)
                                                            {
                                                                correctIdb = false;
                                                                IIdent idb = null;
                                                                // The instance DB is read from the second operand
                                                                // first, and from the call info only when that
                                                                // operand is null.
                                                                if (statement.Operands[1] != null)
                                                                {
                                                                    idb = statement.Operands[1].Operand;
                                                                }
                                                                else
                                                                {
                                                                    idb = callInfo.IDB;
                                                                }

                                                                if (idb != null)
                                                                {
                                                                    // if idb is given
                                                                    IDBBlock idbCall = idb as IDBBlock;
                                                                    if (idbCall != null)
                                                                    {
                                                                        // An IDB whose block type is Unspecified matches any
                                                                        // instance DB number.
                                                                        if (idbCall.Number == mainSafetyIdb.BlockNumber || mainSafetyIdb.BlockType == BlockClass.Unspecified)
                                                                        {
                                                                            // direct
                                                                            correctIdb = true;
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            if (!correctIdb)
                                                            {
                                                                continue;
                                                            }

                                                            instructionIndex = i;
                                                            return unit;
                                                        }
                                                        else if (mainSafety is { BlockType: BlockClass.Function } && fc != null && fc.Number == mainSafety.BlockNumber)
                                                        {
                                                            instructionIndex = i;
                                                            return unit;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    // Statements are cleared on every path, including the early
                                    // returns, so the cached statement list never outlives this
                                    // search.
                                    awlSc.ClearStatements();
                                }
                            }

                            // restore lang
                            unit.ConvertTo(blk.Language);

                            #endregion
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Verwurschteln
        /// </summary>
        /// <returns>Verwurschteln setting.</returns>
        private bool Verwurschteln()
        {
            // Returns true unless the developer setting KhDisableInProject is active.
            return !IsDeveloperSettingActive(DevelopmentSettings.KhDisableInProject, WorkingContext);
        }

        private bool IsDeveloperSettingActive(DevelopmentSettings developmentSettings, IWorkingContext wc)
        {
            return ((IFailsafeDevSetting)wc.DlcManager.Load(Dlcs.DevSettingDispatch)).IsDeveloperSettingActive(developmentSettings);
        }

        /// <summary>
        /// Moves block to destination folder.selcond case: destination folder is not the folder in which the block is located
        /// </summary>
        /// <param name="destFolder">destination folder</param>
        private IOfflineBlockBase MoveToFolder(IOfflineBlockBase block2Move, IFolder destFolder)
        {
            // The same block is returned on every path; nothing is moved.
            IOfflineBlockBase retValue = block2Move;
            if (block2Move != null)
            {
                IFolder folder = block2Move.Folder;
                if (folder == null || folder != destFolder)
                {
                    retValue = block2Move;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Gets the block and sets the blocknumber new. 
        /// If block is incorrect in the folder it is moved to the right.
        /// 
        /// Saves the time stamps of the block before renaming and 
        /// restores them afterwards. According to QASEF, ChangeScope:
        /// CSID0000000005291: Also the timestamps of the blocks have to be taken
        /// into account, so they generate an unique checksum and no build can
        /// be started while the CompileChanges are active.And all new blocks get
        /// the same TimeStamp each compile.
        /// </summary>
        /// <param name="name">The given block name.</param>
        /// <param name="nr">The wanted block number.</param>
        /// <param name="correctFolder">if false then the block is moved to the correct folder.</param>
        /// <param name="blkInProject">The block to be renamed.</param>
        /// <param name="folder">Target folder for block location calculation.</param>
        public IOfflineBlockBase GetRenamedBlockObject(IFolder folder, string name, int nr, bool correctFolder, IOfflineBlockBase blkInProject)
        {
            IOfflineBlockBase retBlock = null;

            if (blkInProject != null)
            {
                retBlock = blkInProject;

                if (correctFolder == false)
                {
                    retBlock = MoveToFolder(retBlock, folder);
                }

                // save CompileState 
                ChangeState compileState = retBlock.CompileState;

                // save time stamps to later reset them to previous values
                DateTime timeStampCode = blkInProject.TimeStamps.CodeModificationTime;
                DateTime timeStampInterface = blkInProject.TimeStamps.InterfaceModificationTime;
                DateTime timeStampLoadRelevant = blkInProject.TimeStamps.LoadRelevantModified;
                DateTime timeStampModified = blkInProject.TimeStamps.Modified;

                // Renumbering writes to blkInProject, which is the same object as retBlock here.
                blkInProject.BlockNumber = nr;

                var loadableBinary = retBlock.ExtractEncapsulatedBlock<IBlock>().LoadableBinary as ILoadableBinary;
                if (loadableBinary != null)
                {
                    // The checksum is recalculated after the number changes and before the time
                    // stamps are restored.
                    loadableBinary.RecalculateChecksum(true); //refresh "AuthorName" in awl section

                }

                // reset time stamps to previous values
                blkInProject.TimeStamps.CodeModificationTime = timeStampCode;
                blkInProject.TimeStamps.InterfaceModificationTime = timeStampInterface;
                blkInProject.TimeStamps.LoadRelevantModified = timeStampLoadRelevant;
                blkInProject.TimeStamps.Modified = timeStampModified;

                // restore CompileState (only not saved by Copy & Paste)
                retBlock.CompileState = compileState;
            }


            return retBlock;
        }

        public IFCodeBlock CreateDefaultSafetyMain(IUnspecificCpu parent, int safetyMainNr, BlockClass safetyMainType)
        {
            IFCodeBlock retValue = null;

            // An existing code block at this number is reused, and no check is made that its name
            // is the default one.
            var blocks = CompileFactory.BlockFinder.FindBlockByAdress(parent, safetyMainType, safetyMainNr).OfType<IFCodeBlock>();
            if (!blocks.Any())
            {
                var safetyMainName = m_DefaultBlocknameService.GetDefaultMainSafetyName((IFCpu)parent, safetyMainType).ToString();

                // Create the failsafe main block
                IFolder blockLocation;
                var flang = CompileFactory.CreateClassicBlockHelper();
                // The main block goes into the program-block folder when F_FUP is not an
                // F-language or is a proxy; otherwise it goes into the safety resources folder.
                if (!flang.IsFLanguage(ProgrammingLanguage.F_FUP) || flang.IsFProxy(ProgrammingLanguage.F_FUP))
                {
                    blockLocation = GetFolderForProgramBlocks(parent);
                }
                else
                {
                    blockLocation = GetFolderForSafetyResources(parent);
                }

                var bcInfo = new BlockCreationInformation(blockLocation,
                        safetyMainType,
                        safetyMainNr,
                        ProgrammingLanguage.F_FUP,
                        safetyMainName,
                        null,
                        null,
                        null);
                // The default main is always created without know-how protection.
                retValue = (IFCodeBlock)CreateCodeBlock(bcInfo, false);
            }
            else
            {
                retValue = blocks.First();
            }

            return retValue;
        }

        public IFInstanceDataBlock CreateDefaultSafetyMainIDB(IUnspecificCpu cpu, int safetyMainIdb, IFCodeBlock safetyMainBlk)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            IFInstanceDataBlock retValue = null;

            // Any DB at this number is reused and cast to an instance DB; a DB of another kind
            // makes the cast throw.
            var failsafeDB = CompileFactory.BlockFinder.FindBlockByAdress(cpu, BlockClass.DataBlock, safetyMainIdb).FirstOrDefault();

            if (failsafeDB == null)
            {
                var safetyMainIdbName = m_DefaultBlocknameService.GetDefaultMainSafetyIdbName((IFCpu)cpu).ToString();
                retValue = (IFInstanceDataBlock)CreateIDB(new DbCreationInformation(cpu.ProgamBlockFolder, safetyMainIdbName, safetyMainIdb, (IFFunctionBlock)safetyMainBlk, null, null, null));
            }
            else
            {
                retValue = (IFInstanceDataBlock)failsafeDB;
            }

            if (retValue != null)
            {
                // The ident manager stays registered while the IDB is compiled.
                using (IFailsafeIdentManager idm = retValue.RegisterIdentManager(false))
                {
                    CompileFactory.CreateClassicBlockHelper().CompileBlock(retValue, null); // no program run to reset artifacts for: the helper takes none
                }
            }

            return retValue;
        }

        /// <summary>
        /// Creates a Organization block.
        /// </summary>
        /// <param name="callerNr">The new OB number.</param>
        public IOfflineBlockBase CreateDefaultFailsafeOB(IFCpu parent, int callerNr)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            var callerBlk = CompileFactory.BlockFinder.FindBlockByAdress(parent, BlockClass.OB, callerNr).FirstOrDefault();

            // An existing OB is returned as it is; the name is used only when a new OB is created.
            string name = "OB" + callerNr;
            if (callerBlk == null)
            {
                if (callerNr == 1)
                {
                    name = "Main";
                }
                else if (callerNr >= 30 && callerNr <= 38) // cyclic interrupt OBs
                {
                    name = m_DefaultBlocknameService.GetDefaultCyclicInterruptName(parent.ExtractEncapsulatedCoreObject(), callerNr, BlockClass.OB).ToString();
                    // At blockcompiler service there is a validation regarding the length of block name which forces a maximum
                    // length of 128 chars - even if the language of the user doesn't use localized block names.
                    if (name.Length > 128)
                    {
                        name = $"CYC_INT{callerNr}";
                    }
                }

                var bcInfo = new BlockCreationInformation(parent.ProgamBlockFolder,
                                                          BlockClass.OB,
                                                          callerNr,
                                                          ProgrammingLanguage.Fup,
                                                          name,
                                                          null,
                                                          null,
                                                          null);

                callerBlk = BlockGenerationService.CreateStandardBlock(bcInfo);                                                
            }
            return callerBlk;
        }

        /// <summary>
        /// Checks if language is support by block language
        /// </summary>
        /// <param name="block">block that this called.</param>
        /// <returns>Returns true if block lanuage is supported.</returns>
        private bool CheckLanguageCallerBlock(IOfflineBlockBase block)
        {
            // Only AWL, FUP and KOP callers can be edited; for any other language a warning is
            // logged and the edit is skipped.
            if (block.Language != ProgrammingLanguage.Awl && block.Language != ProgrammingLanguage.Fup && block.Language != ProgrammingLanguage.Kop)
            {
                // warning case language not support
                var feedbackContext = GetFeedbackContext(block);
                if (feedbackContext != null)
                {
                    Object[] arguments = new Object[] { block.Name };
                    MessageCellParameters messageCellPars = new MessageCellParameters(null, arguments);
                    feedbackContext.Log("FeedbackFCompiler", "S7FCO_WARN_WRONG_LANG_CALLING_BLOCK", DisplayStrategy.Message, messageCellPars);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the feedback context from the block, if not available the default context from the feedback service.
        /// </summary>
        /// <param name="block"> Block who possible contains the feedback context.</param>
        /// <returns> Returns the feedback context if available.</returns>
        private IFeedbackContext GetFeedbackContext(IOfflineBlockBase block)
        {
            IFeedbackContext retVal = null;

            if (block != null)
            {
                retVal = block.ExtractEncapsulatedBlock<IBlock>().FeedbackContext;
            }

            // When the block has no feedback context, the service's default context is used; the
            // result can still be null.
            if (retVal == null)
            {
                var feedbackService = WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService") as IFeedbackService;
                if (feedbackService != null)
                {
                    retVal = feedbackService.DefaultContext;
                }
            }

            return retVal;
        }
            #endregion
        }
    }
