/*
 * Answers questions about failsafe programming, such as which data types, tree operations,
 * languages and block types are allowed, by looking them up in a know-how dataset that loads on
 * first use and by passing rule decisions to FailsafeKnowHowLogic. The GetS7FBlkType overloads
 * accept offline blocks, business-logic blocks or core objects, unwrap them, and end in a private
 * helper that decides by programming language and header fields. Instance data blocks are
 * classified through the function block they reference, found either in a program or in a block
 * table. GetBlockItfTypeSupplier builds on this classification to produce an interface type
 * supplier whose section and array configuration depends on the CPU. The class also serves itself
 * as a service provider and disposes any cached online module observers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs.Library;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.KnowHow.DataSets;
using Siemens.Welrator.Safety.Tia.KnowHow.FailsafeKnowHowMappings;
using Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class FailsafeKnowHow : IFailsafeKnowHow, IServiceProvider, IDisposable
    {
        #region protected members
        /// <summary>
        /// Gets the configuration based knowhow dataset.
        /// </summary>
        protected IKnowHowDataSet MKnowHowDataSet => this.m_KnowHowDataSet.Value;

        /// <summary>
        /// Gets a <see cref="IFailsafeOnlineService"/> instance for a specific controller.
        /// </summary>
        /// <param name="controllerTarget">The controller containing the safety programm.</param>
        /// <returns>The <see cref="IFailsafeOnlineService"/> instance for the given controller.</returns>
        protected IFailsafeOnlineService GetFailsafeOnlineService(ICoreObject controllerTarget) =>
            this.m_FOnlineDlc.GetOrCreateFailsafeOnlineService(controllerTarget);
        #endregion protected members

        #region fields
        /// <summary>
        /// Online Domain layer interface.
        /// </summary>
        protected readonly IFOnlineDlc m_FOnlineDlc;

        /// <summary>
        /// Factory for failsafe objects.
        /// </summary>
        protected readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// Decides whether a core object belongs to this platform's domain; GetBlockItfTypeSupplier
        /// returns null for anything it does not report as OK.
        /// </summary>
        private readonly IClassifier m_Classifier;
        /// <summary>
        /// Defers loading the shared dataset until the first query, so building this object does
        /// not load it; with the default Lazy mode, GetInstance runs at most once even under
        /// concurrent access.
        /// </summary>
        private readonly Lazy<IKnowHowDataSet> m_KnowHowDataSet;
        /// <summary>
        /// Observers keyed by controller core object; entries are removed when an observer reports
        /// its target deleted, and the whole map is cleared and set to null in Dispose.
        /// </summary>
        private Dictionary<ICoreObject, IOnlineModuleObserver> m_OnlineModuleObserverCache;
        /// <summary>
        /// Holds the classification rules (language checks, DB type detection, FB-to-IDB mapping,
        /// subtypes) that the lookup methods here delegate to.
        /// </summary>
        private readonly FailsafeKnowHowLogic m_FailsafeKnowHowLogic;
        #endregion fields

        #region constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="FailsafeKnowHow"/> class.
        /// </summary>
        /// <param name="fOnlineDlc">Online DLC layer interface.</param>
        /// <param name="classifier">Target plattform classifier.</param>
        /// <param name="failsafeObjectFactory">A <see cref="IFailsafeObjectFactory"/> instance.</param>
        internal FailsafeKnowHow(IFOnlineDlc fOnlineDlc, IClassifier classifier, IFailsafeObjectFactory failsafeObjectFactory)
        {
            // All three dependencies are required; the lookups below dereference them without
            // further null checks.
            if (fOnlineDlc == null)
                throw new ArgumentNullException(nameof(fOnlineDlc));

            if (classifier == null)
                throw new ArgumentNullException(nameof(classifier));

            if (failsafeObjectFactory == null)
                throw new ArgumentNullException(nameof(failsafeObjectFactory));

            this.m_FOnlineDlc = fOnlineDlc;
            this.m_Classifier = classifier;
            this.m_FailsafeObjectFactory = failsafeObjectFactory;

            this.m_FOnlineDlc = fOnlineDlc;
            this.m_Classifier = classifier;
            this.m_FailsafeObjectFactory = failsafeObjectFactory;
            // Passing the GetInstance method group means the dataset comes from KnowHowDataSet's
            // own accessor rather than being built here.
            this.m_KnowHowDataSet = new Lazy<IKnowHowDataSet>(KnowHowDataSet.GetInstance);
            this.m_OnlineModuleObserverCache = new Dictionary<ICoreObject, IOnlineModuleObserver>();
            this.m_FailsafeKnowHowLogic = new FailsafeKnowHowLogic();
        }
        #endregion constructors

        #region IFailsafeKnowHow members
        /// <inheritdoc/>
        public bool CanUseDataType(TypeClass dataType)
        {
            // Only the key's presence matters; the mapped integer is thrown away, so any type
            // listed in the map counts as usable whatever its value.
            return this.MKnowHowDataSet.MapValidSymDataTypesOpd.TryGetValue(dataType, out int _);
        }

        /// <inheritdoc/>
        public bool CanUseTreeOp(GateType commandId)
        {
            // The tree-op map is keyed by the enum member's name, so the GateType is turned into
            // its string form before the lookup.
            string id = commandId.ToString();
            bool result = false;

            if (this.MKnowHowDataSet.MapTreeOPDescr.TryGetValue(id, out FailsafeKnowhowTreeop failsafeKnowhowTreeOp))
            {
                // A value of zero marks a valid operation; an unknown op, or one with any non-zero
                // flag such as 1, yields false.
                if (failsafeKnowhowTreeOp.IsValidTreeOp == 0)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <inheritdoc/>
        public IInterfaceTypeSupplier GetBlockItfTypeSupplier(IOfflineBlockBase fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }

            // Unwraps the offline block to its core object so that both overloads share one
            // implementation.
            return this.GetBlockItfTypeSupplier(fBlock.ExtractEncapsulatedCoreObject());
        }

        /// <inheritdoc/>
        public IInterfaceTypeSupplier GetBlockItfTypeSupplier(ICoreObject fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }

            // Blocks outside the classifier's domain get no supplier; callers must handle a null
            // result here and at each early return below.
            if (this.m_Classifier.IsInDomain(fBlock) != ClassifierResult.OK)
            {
                return null;
            }

            // An IDB_F_PADT instance DB is swapped for its function block, so the checks and the
            // supplier that follow use the FB's block and type.
            var blockAndType = this.GetFailsafeBlockType(fBlock);
            fBlock = blockAndType.Item1;
            FailsafeBlockType type = blockAndType.Item2;
            // Only block types listed as relevant for the interface check get a supplier; the list
            // mapped to the type holds the languages treated as legacy.
            if (!this.MKnowHowDataSet.BlockItfCheckRelevantS7FTypes.TryGetValue(type, out IList<ProgrammingLanguage> validLanguages))
            {
                return null;
            }

            // If the block cannot be wrapped as a common block, no language can be checked, so
            // null is returned.
            if (this.m_FailsafeObjectFactory.TryCreate(fBlock, out ICommonBlockBase commonBlockBase))
            {
                // A block whose language appears in the relevant list is treated as legacy and
                // gets no supplier.
                if (validLanguages.Contains(commonBlockBase.Language))
                {
                    // legacy block is not Fking
                    return null;
                }
            }
            else
            {
                return null;
            }

            var plcTarget = fBlock.GetTarget();
            // The CPU kind picks the configuration: Plus CPUs get a filtered section map and the
            // dataset's array types, other CPUs keep the default sections and an empty array list.
            var isPlusCpu = IecplUtilities.IsPlusPLC(plcTarget);

            // Get the configuration of the type system
            IDictionary<Section, IList<TypeClass>> sectionConfiguration = this.MKnowHowDataSet.BlockItfSectionConfiguration;

            // for array support is there a special config for +
            IList<TypeClass> arrayTypeConfiguration = new List<TypeClass>();

            if (isPlusCpu)
            {
                // Plus
                sectionConfiguration = this.GetAllowedInterfaceSectionTypes();
                // Only on this path can arrays be supplied, because every other path passes the
                // empty list created above.
                arrayTypeConfiguration = this.MKnowHowDataSet.BlockItfArrayDataTypes;
            }

            // read the ITF extensions
            ITypeInformation itfExtensions = null;
            // If the target cannot be wrapped as a CPU, itfExtensions stays null and is handed to
            // the array supplier as null.
            if (this.m_FailsafeObjectFactory.TryCreate(fBlock.GetTarget(), out ICpuBase cpuBase))
            {
                itfExtensions = cpuBase.TypeInformation;
            }

            // setting ArrayTypeConfiguration works only if we like to enable arrays for specific block types
            FailsafeArraySupplier arraySupplier = new FailsafeArraySupplier(itfExtensions, type, arrayTypeConfiguration);
            return new FailsafeTypeSupplier(type, this.m_FailsafeObjectFactory, sectionConfiguration, arraySupplier);
        }

        /// <summary>
        /// Builds a new dictionary rather than editing the dataset's own, so the shared
        /// configuration stays unchanged for non-Plus callers.
        /// </summary>
        private IDictionary<Section, IList<TypeClass>> GetAllowedInterfaceSectionTypes()
        {
            IDictionary<Section, IList<TypeClass>> result = new Dictionary<Section, IList<TypeClass>>();

            IDictionary<Section, IList<TypeClass>> configuration = this.MKnowHowDataSet.BlockItfSectionConfiguration;
            foreach (KeyValuePair<Section, IList<TypeClass>> pair in configuration)
            {
                //Remove the FBLOCK_ANY type pointer as we want to forbid this type
                var allowedType = new List<TypeClass>(pair.Value.Where(type => type != TypeClass.FBLOCK_ANY));
                result.Add(pair.Key, allowedType);
            }

            return result;
        }

        /// <summary>
        /// Returns the block together with its type, because for an IDB_F_PADT instance DB both the
        /// block and the type may change.
        /// </summary>
        private (ICoreObject, FailsafeBlockType) GetFailsafeBlockType(ICoreObject fBlock)
        {
            FailsafeBlockType type = this.GetS7FBlkType(fBlock);
            if (type == FailsafeBlockType.IDB_F_PADT)
            {
                // If the IDB cannot be wrapped or has no function block, the original instance DB
                // and its IDB_F_PADT type are returned unchanged.
                if (this.m_FailsafeObjectFactory.TryCreate(fBlock, out IFInstanceDataBlock iDB)
                    && iDB.TryGetFunctionBlock(out IFFunctionBlock fb))
                {
                    fBlock = fb.ExtractEncapsulatedCoreObject();
                    type = this.GetS7FBlkType(fBlock);
                }
            }

            return (fBlock, type);
        }


        /// <inheritdoc/>
        public string MapLibNameToHwcnName(string libName)
        {
            // doesn't check if it's safety represent driver, library Fdrv or LibFdrv
            this.MKnowHowDataSet.MapLibToHwcnAttribute.TryGetValue(libName, out string deviceType);

            // The success flag of TryGetValue is ignored, so an unmapped library name returns
            // whatever default TryGetValue leaves in deviceType.
            return deviceType;
        }

        /// <inheritdoc/>
        public IFailsafeSystemComponentsInfo GetSystemComponentsInfo(IUnspecificCpu cpu)
        {
            if (cpu == null) throw new ArgumentNullException(nameof(cpu));

            // Classic CPUs are rejected; any other CPU receives the same dataset-wide info,
            // because the cpu argument is used only for this check.
            if (cpu.TypeInformation.IsClassic)
            {
                throw new InvalidOperationException("This method is not valid for classic cpus.");
            }

            return this.MKnowHowDataSet.SystemComponentsInfo;
        }

        /// <inheritdoc/>
        public Dictionary<string, float> GetWorkMemoryReducingFactors()
        {
            return this.MKnowHowDataSet.WorkMemoryReducingFactors;
        }

        /// <inheritdoc/>
        public bool IsFailsafeProgLanguage(ProgrammingLanguage lang)
        {
            // Matches the language's enum name against the map's values, not its keys, so the map
            // must store language names as its values.
            return this.MKnowHowDataSet.MapFProgLanguages.ContainsValue(lang.ToString());
        }

        /// <inheritdoc cref="IFailsafeKnowHow.GetS7FSubBlockType"/>
        public FailsafeBlockSubtype GetS7FSubBlockType(IOfflineBlockBase block, IFailsafeProgram prog)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // Classifies with the program but no runtime groups, then derives the subtype from the
            // block's Name rather than its header name.
            FailsafeBlockType blockType = this.GetS7FBlkType(block, prog, null);
            return this.GetS7FSubBlockType(blockType, block.Name);
        }

        /// <inheritdoc/>
        public IFailsafeAddress CreateFailsafeAddress(OperandRange range, int byteAddress, int bitAddress, ICoreObject blockCore = null)
        {
            // Bit-level address; the optional blockCore defaults to null when the address does not
            // belong to a block.
            return new FailsafeAddress(range, byteAddress, bitAddress, blockCore);
        }

        /// <inheritdoc/>
        /// <remarks><see cref="IAddressModuleKnowHow.CreateFailsafeAddress"/>
        /// </remarks>
        public IFailsafeAddress CreateFailsafeAddress(OperandRange range, FCompDriverAddrType driverAddrType, ICoreObject blockCore)
        {
            // Driver-type variant, kept alongside the byte/bit form because both are offered
            // through the address know-how interface.
            return new FailsafeAddress(range, driverAddrType, blockCore);
        }

        /// <inheritdoc/>
        public bool HasEnEno(GateType treeId)
        {
            string id = treeId.ToString();
            bool hasEnEno = false;
            // Operations missing from the map report no EN/ENO.
            if (this.MKnowHowDataSet.MapTreeOPDescr.TryGetValue(id, out FailsafeKnowhowTreeop failsafeKnowhowTreeOp))
            {
                hasEnEno = failsafeKnowhowTreeOp.HasEnEno;
            }

            return hasEnEno;
        }

        /// <inheritdoc/>
        public FailsafeCompareRelevance GetCompareRelevance(IBlock block)
        {
            if (block == null)
            {
                throw new System.ArgumentNullException(nameof(block));
            }

            // No block table is passed, so an instance DB cannot reach its FB here and is
            // classified from its own header: STL yields the header-based type, any other language
            // yields InvalidFailsafeBlock.
            var blkType = this.GetS7FBlkType(block, (IFailsafeBlockTable)null, null);
            if (this.m_FailsafeKnowHowLogic.IsCompareRelevance(blkType))
            {
                return FailsafeCompareRelevance.BlockType;
            }

            return FailsafeCompareRelevance.Other;
        }

        /// <inheritdoc/>
        public Siemens.Automation.Basics.MultiLanguageString GetFBlkFunction(IBlock block, IFailsafeBlockTable table, IEnumerable<IFRuntimegroup> runtimeGroups)
        {
            if (block == null)
            {
                throw new System.ArgumentNullException(nameof(block));
            }

            // Stays null unless the block is an instance DB whose function block is found in the
            // table; the logic receives null in every other case.
            IBlock dbFunctionBlock = null;

            var blkType = this.GetS7FBlkType(block, table, runtimeGroups);
            var blkFamily = block.Header.Family;
            // GetDatablocktype also outputs the number of the referenced function block, which is
            // used for the table lookup below only when the DB is an instance (compound) block.
            if (block.Blocktype == BlockClass.DATA_BLOCK &&
                block is IDataBlock dbBlock &&
                this.m_FailsafeKnowHowLogic.GetDatablocktype(dbBlock, out int dbNumber) == DatablockType.DCompoundBlock &&
                table != null)
            {
                IFailsafeBlockListElement fdb = table.GetBlock(BlockClass.FUNCTION_BLOCK, dbNumber);
                if (fdb != null)
                {
                    dbFunctionBlock = fdb.Block;
                }
            }

            // The final text is chosen by the logic from the computed type, language, block class,
            // header family and any resolved FB.
            return this.m_FailsafeKnowHowLogic.GetFBlkFunction(blkType, block.Language, block.Blocktype, blkFamily, dbFunctionBlock);
        }

        /// <inheritdoc/>
        public FailsafeBlockType GetS7FBlkType(IOfflineBlockBase blk, IFailsafeProgram program, IEnumerable<IFRuntimegroup> runtimeGroups)
        {
            if (blk == null)
            {
                throw new System.ArgumentNullException(nameof(blk));
            }

            // Unwraps to the business-logic block and uses the program-based overload.
            return this.GetS7FBlkType(blk.ExtractEncapsulatedBlock<IBlock>(), program, runtimeGroups);
        }

        /// <inheritdoc/>
        public FailsafeBlockType GetS7FBlkType(IBlock block, IFailsafeBlockTable table, IEnumerable<IFRuntimegroup> runtimeGroups)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // Blocks without a core object, or ones the factory cannot wrap, are reported as
            // NoFailsafe and not as invalid.
            if (block.CoreObject == null || (!this.m_FailsafeObjectFactory.TryCreate(block.CoreObject, out ICommonBlockBase xBlk)))
            {
                return FailsafeBlockType.NoFailsafe;
            }

            ProgrammingLanguage blkLang = xBlk.Language;

            // Data-block languages are checked first, so DBs go to the table-based DB
            // classification before the F-language check can reject them.
            if (this.m_FailsafeKnowHowLogic.IsDbProgrammingLanguage(blkLang))
            {
                return this.GetS7FBlkTypeForDB(block, blkLang, table, runtimeGroups);
            }

            // Any non-DB language that is not an F language is an invalid failsafe block here.
            if (this.m_FailsafeKnowHowLogic.IsFLanguage(blkLang) == false)
            {
                return FailsafeBlockType.InvalidFailsafeBlock;
            }

            // Both STL and STL_F are classified from the header's name, family and author; the
            // header version is not passed, so the helper uses its default.
            if (blkLang == ProgrammingLanguage.STL || blkLang == ProgrammingLanguage.STL_F)
            {
                IBlockHeader h = block.Header;
                return this.GetS7FBlkType(blkLang, h.HeaderName, h.Family, h.Author);
            }

            // SPF
            if (blkLang == ProgrammingLanguage.SPF_F)
            {
                return FailsafeBlockType.FB_F_PADT;
            }

            // Proxy
            if (this.m_FailsafeKnowHowLogic.IsProxyLanguage(blkLang))
            {
                return FailsafeBlockType.FB_PROXY;
            }

            // An F language that is neither STL, STL_F, SPF_F nor a proxy language ends as
            // NoFailsafe in this overload.
            return FailsafeBlockType.NoFailsafe;
        }

        /// <inheritdoc/>
        public FailsafeBlockType GetS7FBlkType(IOfflineBlockBase block)
        {
            if (block == null)
            {
                throw new System.ArgumentNullException(nameof(block));
            }

            // Reads the header fields, including the version, straight from the offline block and
            // classifies with no DB-to-FB resolution.
            var blkLang = block.Language;
            var header = block.HeaderName;
            var family = block.HeaderFamily;
            var author = block.HeaderAuthor;
            var version = block.HeaderVersion;

            return this.GetS7FBlkType(blkLang, header, family, author, version);
        }

        /// <inheritdoc/>
        public FailsafeBlockType GetS7FBlkType(IBlock block, IFailsafeProgram program, IEnumerable<IFRuntimegroup> runtimeGroups)
        {
            if (block == null)
            {
                throw new System.ArgumentNullException(nameof(block));
            }

            // Empty strings are the default header values for the languages whose header is not
            // read below.
            var result = FailsafeBlockType.NoFailsafe;
            var headerName = string.Empty;
            var family = string.Empty;
            var author = string.Empty;

            // A missing core object or a failed wrap leaves the result as NoFailsafe.
            if (block.CoreObject != null && this.m_FailsafeObjectFactory.TryCreate(block.CoreObject, out ICommonBlockBase xBlk))
            {
                ProgrammingLanguage blkLang = xBlk.Language;

                // Classic GP has no header
                if (blkLang == ProgrammingLanguage.STL_F ||
                    blkLang == ProgrammingLanguage.SPF_F ||
                    blkLang == ProgrammingLanguage.LAD_F ||
                    blkLang == ProgrammingLanguage.FBD_F ||
                    blkLang == ProgrammingLanguage.GRAPH_F /* PLUS GP */ ||
                    blkLang == ProgrammingLanguage.GRAPH)
                {
                    // Of the listed languages, only STL_F, GRAPH_F and GRAPH have their header
                    // read; SPF_F, FBD_F and LAD_F are passed empty header strings.
                    if (blkLang != ProgrammingLanguage.SPF_F && blkLang != ProgrammingLanguage.FBD_F && blkLang != ProgrammingLanguage.LAD_F)
                    {
                        IBlockHeader h = block.Header;
                        headerName = h.HeaderName;
                        family = h.Family;
                        author = h.Author;
                    }

                    // Unlike the table-based overload, this one checks the fixed language list
                    // before the DB-language check.
                    result = this.GetS7FBlkType(blkLang, headerName, family, author);
                }
                else if (this.m_FailsafeKnowHowLogic.IsDbProgrammingLanguage(blkLang))
                {
                    // The DB path resolves instance DBs through the program instead of a block
                    // table.
                    result = this.GetS7FBlkTypeForDB(block, blkLang, program, runtimeGroups);
                }
                else
                {
                    // Any language outside the list and not a DB language is invalid.
                    result = FailsafeBlockType.InvalidFailsafeBlock;
                }
            }

            return result;
        }

        /// <inheritdoc />
        public FailsafeBlockType GetS7FBlkType(ICoreObject coreBlock)
        {
            // The business-logic block comes from the utilities wrapper; anything that is not an
            // IBlock, including a null result, counts as NoFailsafe.
            var bLBlock = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(coreBlock) as IBlock;

            if (bLBlock == null)
            {
                return FailsafeBlockType.NoFailsafe;
            }

            var header = bLBlock.Header;
            // Passes the header version as well, which the STL data-block classification takes
            // into account.
            return this.GetS7FBlkType(bLBlock.Language, header.HeaderName, header.Family, header.Author, header.Version);
        }

        /// <summary>
        /// Gets the type of the s7 f BLK type.
        /// </summary>
        /// <param name="headerName">Name of the header.</param>
        /// <param name="family">The family.</param>
        /// <param name="author">The author.</param>
        /// <returns>The index of block.</returns>
        protected virtual FailsafeBlockType GetS7FBlkTypeSTL(string headerName, string family, string author)
        {
            // headerName must not be null, as its Length is read directly; family and author are
            // not used by this implementation.
            FailsafeBlockType result;

            // All FOx are FCOs
            if ((headerName.Length >= 3) && (headerName.Substring(0, 3) == "FCO"))
            {
                // For example, "FCO_ABC" maps to FB_F_FFB, while "FC" (shorter than three
                // characters) or "FBX" maps to FC_F; the comparison is case-sensitive.
                result = FailsafeBlockType.FB_F_FFB;
            }
            else
            {
                result = FailsafeBlockType.FC_F;
            }

            return result;
        }
        #endregion IFailsafeKnowHow members

        #region private methods
        /// <summary>
        /// Gets the s7 f sub block type.
        /// </summary>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="csHeaderName">The header name.</param>
        /// <returns>The sub type of a block.</returns>
        private FailsafeBlockSubtype GetS7FSubBlockType(FailsafeBlockType blockType, string csHeaderName)
        {
            // Delegates to the logic, which decides the subtype from the main type and the name.
            return this.m_FailsafeKnowHowLogic.GetS7FSubBlockType(blockType, csHeaderName);
        }

        /// <summary>
        /// Gets the type of the s7 f BLK type for db.
        /// </summary>
        /// <param name="blk">The BLK.</param>
        /// <param name="lang">The language.</param>
        /// <param name="program">The program.</param>
        /// <param name="runtimeGroups">The runtime groups.</param>
        /// <returns>The failsafe block type.</returns>
        private FailsafeBlockType GetS7FBlkTypeForDB(IBlock blk, ProgrammingLanguage lang, IFailsafeProgram program, IEnumerable<IFRuntimegroup> runtimeGroups)
        {
            // Header fields are read up front because each branch below may need the DB's own
            // header-based type.
            IBlockHeader h = blk.Header;
            FailsafeBlockType result;
            string headerName = h.HeaderName;
            string family = h.Family;
            string author = h.Author;

            // Only instance (compound) DBs get FB resolution; the out number identifies the
            // function block the DB belongs to.
            if (blk is IDataBlock db && this.m_FailsafeKnowHowLogic.GetDatablocktype(db, out int iInstBlkNum) == DatablockType.DCompoundBlock)
            {
                FailsafeBlockType fSubType = FailsafeBlockType.NoFailsafe;
                IOfflineBlockBase mBlk = null;
                // IDB
                // Get referenced FB/FUN
                if (program != null)
                {
                    // With no program the FB cannot be found and the code drops to the fallback
                    // branch.
                    mBlk = program.GetBlock(BlockClass.FUNCTION_BLOCK, iInstBlkNum);
                }

                if (mBlk != null)
                {
                    // Classifies the referenced FB recursively through the program overload; a FB
                    // that cannot be classified stays NoFailsafe.
                    fSubType = this.GetS7FBlkType(mBlk.ExtractEncapsulatedBlock<IBlock>(), program, runtimeGroups);
                }

                if (fSubType != FailsafeBlockType.NoFailsafe)
                {
                    // Needed because subtype is not available in all cases
                    result = this.m_FailsafeKnowHowLogic.GetFailsafeBlockTypeToIdbMapping(fSubType);

                    // PCT-1527: check if the idb is generated for a block and does not match the FB/FC->IDB mapping
                    FailsafeBlockType blkType = this.GetS7FBlkType(lang, headerName, family, author);
                    if (this.m_FailsafeKnowHowLogic.IsTypeCorrectionNeeded(result, blkType))
                    {
                        result = blkType;
                    }
                }
                else
                {
                    // Referenced block not found, Calculate type from idb
                    if (lang == ProgrammingLanguage.STL)
                    {
                        result = this.GetS7FBlkType(lang, headerName, family, author);
                    }
                    else
                    {
                        result = FailsafeBlockType.InvalidFailsafeBlock;
                    }
                }
            }
            else
            {
                // Currently UDTs are not stored with STL names
                if (lang == ProgrammingLanguage.STL)
                {
                    result = this.GetS7FBlkType(lang, headerName, family, author);
                }
                else
                {
                    result = FailsafeBlockType.InvalidFailsafeBlock;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the type of the s7 f BLK type for db.
        /// </summary>
        /// <param name="blk">The BLK.</param>
        /// <param name="lang">The language.</param>
        /// <param name="table">The table.</param>
        /// <param name="runtimeGroups">The runtime groups.</param>
        /// <returns>The failsafe block type.</returns>
        private FailsafeBlockType GetS7FBlkTypeForDB(IBlock blk, ProgrammingLanguage lang, IFailsafeBlockTable table, IEnumerable<IFRuntimegroup> runtimeGroups)
        {
            IBlockHeader h = blk.Header;
            FailsafeBlockType result;
            // Same decision flow as the program overload, with the FB looked up in the block table
            // instead of the program.
            IDataBlock db = blk as IDataBlock;
            string headerName = h.HeaderName;
            string family = h.Family;
            string author = h.Author;

            if (db != null && this.m_FailsafeKnowHowLogic.GetDatablocktype(db, out int iInstBlkNum) == DatablockType.DCompoundBlock)
            {
                FailsafeBlockType fSubType = FailsafeBlockType.NoFailsafe;
                IFailsafeBlockListElement mBlk = null;

                // IDB
                // Get referenced FB/FUN
                if (table != null)
                {
                    // A null table, or a FB number missing from it, leads to the header-based
                    // fallback below.
                    mBlk = table.GetBlock(BlockClass.FUNCTION_BLOCK, iInstBlkNum);
                }

                if (mBlk != null)
                {
                    // Recurses through the table-based overload, which checks DB languages first,
                    // unlike the program overload.
                    fSubType = this.GetS7FBlkType(mBlk.Block, table, runtimeGroups);
                }

                if (fSubType != FailsafeBlockType.NoFailsafe)
                {
                    // Needed because subtype is not available in all cases
                    result = this.m_FailsafeKnowHowLogic.GetFailsafeBlockTypeToIdbMapping(fSubType);

                    // PCT-1527: check if the idb is generated for a block and does not match the FB/FC->IDB mapping
                    FailsafeBlockType blkType = this.GetS7FBlkType(lang, headerName, family, author);
                    // The DB's own header type replaces the mapped one only when the logic says a
                    // correction is needed.
                    if (this.m_FailsafeKnowHowLogic.IsTypeCorrectionNeeded(result, blkType))
                    {
                        result = blkType;
                    }
                }
                else
                {
                    // Referenced block not found, Calculate type from idb
                    if (lang == ProgrammingLanguage.STL)
                    {
                        result = this.GetS7FBlkType(lang, headerName, family, author);
                    }
                    else
                    {
                        result = FailsafeBlockType.InvalidFailsafeBlock;
                    }
                }
            }
            else
            {
                // Currently UDTs are not stored with STL names
                if (lang == ProgrammingLanguage.STL)
                {
                    result = this.GetS7FBlkType(lang, headerName, family, author);
                }
                else
                {
                    result = FailsafeBlockType.InvalidFailsafeBlock;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the type of the s7 f BLK type.
        /// </summary>
        /// <param name="blkLang">The BLK lang.</param>
        /// <param name="headerName">Name of the header.</param>
        /// <param name="family">The family.</param>
        /// <param name="author">The author.</param>
        /// <param name="headerVersion">The header version.</param>
        /// <returns>The failsafe block type.</returns>
        private FailsafeBlockType GetS7FBlkType(ProgrammingLanguage blkLang, string headerName, string family, string author, string headerVersion = "")
        {
            // The checks run in a fixed order; for example, SPF_F becomes FB_F_PADT only because
            // it first passes the F-language test.
            FailsafeBlockType result;

            // Anything that is not an F language is invalid, before any header is examined.
            if (!this.m_FailsafeKnowHowLogic.IsFLanguage(blkLang))
            {
                result = FailsafeBlockType.InvalidFailsafeBlock;
            }
            else if (blkLang == ProgrammingLanguage.SPF_F)
            {
                result = FailsafeBlockType.FB_F_PADT;
            }
            else if (this.m_FailsafeKnowHowLogic.IsProxyLanguage(blkLang))
            {
                result = FailsafeBlockType.FB_PROXY;
            }
            else if (blkLang == ProgrammingLanguage.STL)
            {
                // STL blocks are data blocks whose type depends on header name, family and
                // version; author is not used, and callers that omit the version pass an empty
                // string.
                result = this.GetS7FBlkTypeDb(headerName, family, headerVersion);
            }
            else if (blkLang == ProgrammingLanguage.STL_F) // VFKs
            {
                // STL_F goes to the overridable header-name rule.
                result = this.GetS7FBlkTypeSTL(headerName, family, author);
            }
            else
            {
                // An F language that matches none of the branches above is invalid.
                result = FailsafeBlockType.InvalidFailsafeBlock;
            }

            return result;
        }

        /// <summary>
        /// Gets the type of the s7 f BLK type for db.
        /// </summary>
        /// <param name="headerName">Name of the header.</param>
        /// <param name="family">The family.</param>
        /// <param name="headerVersion">The header version.</param>
        /// <returns>The failsafe block type.</returns>
        private FailsafeBlockType GetS7FBlkTypeDb(string headerName, string family, string headerVersion)
        {
            // Delegates to the logic, which decides from header name, family and version.
            return this.m_FailsafeKnowHowLogic.GetS7FBlkTypeDb(headerName, family, headerVersion);
        }

        /// <inheritdoc/>
        public object GetService(Type serviceType)
        {
            // Both know-how interfaces are served by this same instance; any other service type
            // returns null, as IServiceProvider expects.
            if (serviceType == typeof(IFailsafeKnowHow) || serviceType == typeof(IAddressModuleKnowHow))
            {
                return this;
            }

            return null;
        }
        #endregion private methods

        #region IDisposable members
        /// <inheritdoc/>
        public void Dispose()
        {
            // Each cached observer is unsubscribed and disposed before the cache is cleared, so
            // none keeps a handler into this object.
            foreach (KeyValuePair<ICoreObject, IOnlineModuleObserver> o in this.m_OnlineModuleObserverCache)
            {
                this.DisposeOnlineModuleObserver(o.Value);
            }

            this.m_OnlineModuleObserverCache.Clear();
            // The cache is null afterwards, so this object must not be used or disposed again
            // after Dispose.
            this.m_OnlineModuleObserverCache = null;
        }
        #endregion IDisposable members

        #region Private Helper

        private void OnlineModuleObserverDeleted(object sender, EventArgs eventArgs)
        {
            // The sender must be the concrete OnlineModuleObserver type, since its controller
            // target is the cache key; any other sender throws on the cast.
            OnlineModuleObserver observer = (OnlineModuleObserver)sender;
            this.DisposeOnlineModuleObserver(observer);
            // The entry is removed by the controller target, so a later request for that
            // controller starts without the deleted observer.
            this.m_OnlineModuleObserverCache.Remove(observer.OnlineControllerTarget);
        }

        private void DisposeOnlineModuleObserver(IOnlineModuleObserver onlineModuleObserver)
        {
            // The handler is removed before disposing so that the disposed observer no longer
            // holds a reference to this object and cannot call back into it.
            onlineModuleObserver.OnlineTargetDeleted -= this.OnlineModuleObserverDeleted;
            onlineModuleObserver.Dispose();
        }
        #endregion
    }
}
