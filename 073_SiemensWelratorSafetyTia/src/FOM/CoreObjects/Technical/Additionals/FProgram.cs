/*
 * Wraps one failsafe program's data object and exposes its F-blocks, control blocks, compilation
 * info, password, signatures and the records of what the last compile used, mostly by forwarding
 * to that data object and its factories. The set of all F-blocks comes from a registered block
 * query that is built on the first GetAllFBlocks call and disposed when the F-CPU raises
 * ObjectDisposed. Each call filters that query to live, valid cores that the failsafe object
 * factory can wrap. Members that read or write compilation data call CheckHasCompilationInfo first
 * and throw InvalidOperationException when there is none, so callers test HasCompilationInfo or
 * call CreateCompilationInfo beforehand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.ReleaseCompanion;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FProgram : IFProgram, IHasServiceProvider
    {
        /// <summary>
        /// Every member forwards to this data object; the constructor rejects null and runs
        /// CheckRequired on it, so members do not null-check it again.
        /// </summary>
        private readonly IFProgramData m_Data;
        /// <summary>
        /// Cached query for all F-blocks of the CPU. It is null until the first GetAllFBlocks call
        /// and is set back to null when the F-CPU is disposed.
        /// </summary>
        private ICoreObjectCollection m_AllFBlocks;
        /// <summary>
        /// Built on the first TryFindDataMember call and then reused. The lambda reads m_Data at
        /// that point, not during construction.
        /// </summary>
        private readonly Lazy<IDataMembersFinder> m_DataMembersFinder;
        /// <summary>
        /// Validation happens before the lazy finder is set up, so a data object that fails
        /// CheckRequired never gets a finder.
        /// </summary>
        public FProgram(IFProgramData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            m_Data = data;
            m_Data.CheckRequired();
            m_DataMembersFinder = new Lazy<IDataMembersFinder>(() => m_Data.TechnicalCoreObjectsBlFactory.CreateDataMembersFinder(m_Data.CpuCore));
        }

        public IFCpu FCpu => m_Data.Fcpu;
        /// <summary>
        /// Asks the factory for a new control-blocks object on every access and passes this program
        /// to it, so callers should not expect the same instance twice.
        /// </summary>
        public IFProgramControlBlocks ControlBlocks => m_Data.TechnicalCoreObjectsBlFactory.CreateFProgramControlBlocks(m_Data.FCpuModel, this);
        public IFProgramFrameLogicBlocks FrameLogicBlocks => m_Data.TechnicalCoreObjectsBlFactory.CreateFProgramFrameLogicBlocks(m_Data.FCpuModel);
        /// <summary>
        /// The linked runtime-group info cores are copied into a list at once. The wrapping Select
        /// is deferred, so each enumeration of the result creates fresh IFRuntimegroup wrappers.
        /// </summary>
        public IEnumerable<IFRuntimegroup> Runtimegroups => FailsafeInfoCore.GetLinkedObjects(FailsafeInfo.FailsafeInfoToRuntimegroupInfos)
            .ToListAndDispose()
            .Select((Func<ICoreObject, IFRuntimegroup>)(t => m_Data.FailsafeObjectFactory.Create<IFRuntimegroup>(t)));


        /// <summary>
        /// Yields one extension per block returned by GetAllFBlocks, in the same order, and copies
        /// them into an array so the result is a snapshot.
        /// </summary>
        public IEnumerable<IFBlockExtension> GetAllFExtensionBlocks()
        {
            return GetAllFBlocks().Select(t => t.FBlockExtension).ToArray();
        }

        public IBlockNumbersFinder GetBlockNumbersFinder(IBlockService blockService)
        {
            // Creates a new finder on each call, bound to this program's F-CPU and the block
            // service the caller passes in.
            return new BlockNumbersFinder(FCpu, blockService);
        }

        public bool TryFindDataMember(string fullPath, out IFDataMember fDataMember)
        {
            // The first call triggers creation of the lazy finder. Later calls reuse it.
            return m_DataMembersFinder.Value.TryFindDataMember(fullPath, out fDataMember);
        }

        /// <summary>
        /// Returns a new list on each call. The underlying query stays cached between calls, but
        /// the filtering and wrapping run again every time, so the result reflects the current
        /// deletion and validity state.
        /// </summary>
        public IEnumerable<IFBlock> GetAllFBlocks()
        {
            if (m_AllFBlocks == null)
            {
                // The handler is attached only when the query is created, which pairs each
                // subscription with one collection. FcpuObjectDisposed detaches it again, and the
                // next call here subscribes anew.
                m_Data.Fcpu.ObjectDisposed += FcpuObjectDisposed;
                m_AllFBlocks = GetAllFBlockQueryCollection();
            }

            var fBlocks = new List<IFBlock>();
            foreach (ICoreObject fBlockCore in m_AllFBlocks)
            {
                IFBlock fBlock;
                // Cores that are deleted, being deleted or invalid are skipped, as are cores the
                // factory cannot wrap. No exception is raised for a skipped core.
                if (!fBlockCore.IsDeleted && !fBlockCore.IsDeleting && fBlockCore.IsValid && m_Data.FailsafeObjectFactory.TryCreate(fBlockCore, out fBlock))
                {
                    fBlocks.Add(fBlock);
                }
            }

            return fBlocks;
        }

        /// <summary>
        /// Snapshot array of the blocks that report UsedInFProgram. It rebuilds the full block list
        /// on each access.
        /// </summary>
        public IEnumerable<IFBlock> UsedFBlocks => GetAllFBlocks().Where(block => block.UsedInFProgram).ToArray();

        private ICoreObject FailsafeInfoCore => m_Data.FCpuModel.FailsafeInfoCore;

        private bool HasFailsafeCompilationInfo => m_Data.CompilationInfoModel.HasFailsafeCompilationInfo;

        public bool UsedFBlocksAreUpToDate
        {
            get
            {
                // Without failsafe compilation info this is false. With compilation info and no
                // used blocks it is true, because All over an empty sequence returns true.
                return HasFailsafeCompilationInfo && UsedFBlocks.All(block => block.CompileState == ChangeState.UpToDate);
            }
        }

        /// <summary>
        /// The failsafe info core of the CPU model serves as this program's service provider.
        /// </summary>
        public IServiceProvider ServiceProvider => FailsafeInfoCore;

        public bool HasPassword => m_Data.PasswordReader.HasPassword;

        public IPassword Password
        {
            get
            {
                // The getter throws when no password exists. The setter writes whatever value it
                // gets, without that check.
                if (false == HasPassword)
                {
                    throw new InvalidOperationException("This failsafe program has no Password. Please ask HasPassword before!");
                }
                return m_Data.PasswordReader.Read();
            }
            set
            {
                m_Data.PasswordWriter.Write(value);
            }
        }

        /// <summary>
        /// Stored as int and exposed as uint through a plain cast. In an unchecked context a stored
        /// -1 reads as 4294967295, and a value above int.MaxValue is written back as a negative
        /// int.
        /// </summary>
        public uint OverallSystemSignature
        {
            get
            {
                CheckHasCompilationInfo();
                return (uint)m_Data.CompilationInfoModel.FailsafeCompilationInfo.OverallSystemSignature;
            }
            set
            {
                CheckHasCompilationInfo();
                m_Data.CompilationInfoModel.FailsafeCompilationInfo.OverallSystemSignature = (int)value;
            }
        }

        public IEnumerable<IFBlock> GetCompilerGeneratedBlocks()
        {
            // Walks every block under the program block folder, including nested folders. The
            // query is deferred, so the folder is walked again each time the result is enumerated.
            return FCpu.ProgamBlockFolder.BlocksDeep.OfType<IFBlock>().Where(IsCompilerGeneratedDeletableBlock);
        }

        /// <summary>
        /// Returns at most three entries, in the fixed order SafetySystem, Step7, Safety, and skips
        /// any that the compilation info lacks. Item1 is the name, Item2 the ID, Item3 the type and
        /// Item4 the description, which is the layout SetFailsafeVersions reads.
        /// </summary>
        public IEnumerable<Tuple<string, int, short, string>> GetFailsafeVersionElements()
        {
            CheckHasCompilationInfo();
            var failsafeVersions = new List<Tuple<string, int, short, string>>();
            FailsafeVersionElement failsafeVersionElement;
            // CompilationInfo builds a new wrapper on each access, so one wrapper is kept here and
            // used for all three lookups.
            IFailsafeCompilation failsafeCompilation = CompilationInfo;
            if (failsafeCompilation.TryGetFailsafeVersion(new[] { "SafetySystem" }, out failsafeVersionElement))
            {
                failsafeVersions.Add(new Tuple<string, int, short, string>(failsafeVersionElement.Name, failsafeVersionElement.ID, failsafeVersionElement.Type, failsafeVersionElement.Description));
            }
            if (failsafeCompilation.TryGetFailsafeVersion(new[] { "Step7" }, out failsafeVersionElement))
            {
                failsafeVersions.Add(new Tuple<string, int, short, string>(failsafeVersionElement.Name, failsafeVersionElement.ID, failsafeVersionElement.Type, failsafeVersionElement.Description));
            }
            if (failsafeCompilation.TryGetFailsafeVersion(new[] { "Safety" }, out failsafeVersionElement))
            {
                failsafeVersions.Add(new Tuple<string, int, short, string>(failsafeVersionElement.Name, failsafeVersionElement.ID, failsafeVersionElement.Type, failsafeVersionElement.Description));
            }
            return failsafeVersions;
        }

        /// <summary>
        /// Passes each tuple to UpdateFailsafeVersion in sequence order. An empty sequence changes
        /// nothing. Unlike the getter, this method does not call CheckHasCompilationInfo.
        /// </summary>
        public void SetFailsafeVersions(IEnumerable<Tuple<string, int, short, string>> failsafeVersions)
        {
            if (failsafeVersions == null)
            {
                throw new ArgumentNullException("failsafeVersions");
            }
            foreach (var failsafeVersion in failsafeVersions)
            {
                CompilationInfo.UpdateFailsafeVersion(failsafeVersion.Item1, failsafeVersion.Item2, failsafeVersion.Item3, failsafeVersion.Item4);
            }
        }

        /// <summary>
        /// Key under which the migration flag is kept in the failsafe info expando set.
        /// </summary>
        private const string ComesFromMigrationExpandoName = "ComesFromMigration";

        /// <summary>
        /// Kept as an expando attribute of the failsafe info; a program whose failsafe info does not
        /// hold it does not come from a migration.
        /// </summary>
        public bool ComesFromMigration
        {
            get
            {
                // The getter never throws for a missing flag. With no failsafe info core, or with
                // an attribute that is missing or not a bool, the result is false.
                return m_Data.FCpuModel.HasFailsafeInfoCore
                       && FailsafeInfoCore.GetGenericAttributeSet<IFailsafeInfoExpando>().GetAttribute(ComesFromMigrationExpandoName) is bool comesFromMigration
                       && comesFromMigration;
            }
            set
            {
                FailsafeInfoCore.GetGenericAttributeSet<IFailsafeInfoExpando>().SetAttribute(ComesFromMigrationExpandoName, value);
            }
        }

        /// <summary>
        /// Detaches first so the handler runs at most once per subscription. It then disposes the
        /// cached query and clears it, which makes the next GetAllFBlocks call rebuild the query
        /// and subscribe again.
        /// </summary>
        private void FcpuObjectDisposed(object sender, EventArgs e)
        {
            m_Data.Fcpu.ObjectDisposed -= FcpuObjectDisposed;
            if (m_AllFBlocks != null)
            {
                m_AllFBlocks.Dispose();
                m_AllFBlocks = null;
            }
        }

        private ICoreObjectCollection GetAllFBlockQueryCollection()
        {
            // Query over all F-blocks of the CPU core, created with the Registered collection
            // flag. Its owner disposes it in FcpuObjectDisposed.
            return m_Data.BlockQueries.GetQueryForAllFBlocks(m_Data.CpuCore, CollectionFlag.Registered);
        }

        public bool Compiled
        {
            get
            {
                // Checking HasCompilationInfo first keeps the OverallSignature getter from
                // throwing. For example, compilation info with signature 0 gives false, and so
                // does a nonzero signature with one used block not UpToDate.
                return HasCompilationInfo && OverallSignature != 0 && UsedFBlocksAreUpToDate;
            }
        }

        public DateTime CompileTime
        {
            get
            {
                CheckHasCompilationInfo();
                // The getter and the setter both pass the value through
                // CompileDateTime.ConvertToUtc before returning or storing it.
                return CompileDateTime.ConvertToUtc(m_Data.CompilationInfoModel.FailsafeCompilationInfo.TimeLastGen);
            }
            set
            {
                CheckHasCompilationInfo();
                m_Data.CompilationInfoModel.FailsafeCompilationInfo.TimeLastGen = CompileDateTime.ConvertToUtc(value);
            }
        }

        public uint OverallSignature
        {
            get
            {
                CheckHasCompilationInfo();
                // Same int-to-uint reinterpretation as OverallSystemSignature. A stored value of 0
                // is what HasValidOverallSignature and Compiled treat as not signed.
                return (uint)m_Data.CompilationInfoModel.FailsafeCompilationInfo.OverallSignature;
            }
            set
            {
                CheckHasCompilationInfo();
                m_Data.CompilationInfoModel.FailsafeCompilationInfo.OverallSignature = (int)value;
            }
        }

        public uint CalculateFccValue(IFailsafeSignatureService failsafeSignatureService)
        {
            if (failsafeSignatureService == null)
            {
                throw new ArgumentNullException("failsafeSignatureService");
            }
            // The service computes the value from the F-CPU. Nothing is stored on this program.
            return failsafeSignatureService.CalculateFccValue(FCpu);
        }

        public bool HasValidOverallSignature
        {
            get
            {
                // The short-circuit stops OverallSignature's compilation check from throwing when
                // no info exists.
                return HasCompilationInfo && OverallSignature != 0;
            }
        }

        public bool HasCompilationInfo
        {
            get
            {
                // Gives false instead of throwing when the compilation info model is missing.
                // CheckHasCompilationInfo relies on this for every guarded member.
                IFailsafeCompilationInfoModel compilationInfoModel = m_Data?.CompilationInfoModel;
                return compilationInfoModel != null && compilationInfoModel.HasFailsafeCompilationInfo;
            }
        }

        /// <summary>
        /// Creates a new wrapper on each access. It needs existing failsafe compilation info, which
        /// CheckHasCompilationInfo or HasCompilationInfo confirm.
        /// </summary>
        public IFailsafeCompilation CompilationInfo => m_Data.FailsafeObjectFactory.Create<IFailsafeCompilation>(m_Data.CompilationInfoModel.FailsafeCompilationInfo.CoreObject);

        public IEnumerable<ObjectId> UsedObjectsFromLastCompile => m_Data.UsedObjectsFromLastCompile;

        public IEnumerable<ObjectId> UsedObjectsBlockNumberRelatedFromLastCompile => m_Data.UsedObjectsBlockNumberRelatedFromLastCompile;

        public IEnumerable<TypeId> UsedTypesFromLastCompile => m_Data.UsedTypesFromLastCompile;

        public Dictionary<Guid, HashSet<Guid>> UsedLibraryGuidsFromLastCompile => m_Data.UsedLibraryGuidsFromLastCompile;

        public void StoreUsedObjectsInfo(IEnumerable<ObjectId> usedObjectIds, IEnumerable<ObjectId> usedObjectIdsBlockNumberRelated, IEnumerable<TypeId> usedTypeIds, Dictionary<Guid, HashSet<Guid>> usedLibraryGuids, IEnumerable<string> usedNvts)
        {
            // Stores all five sets in one forwarded call, so the records of the last compile are
            // replaced together.
            m_Data.StoreUsedObjectsInfo(usedObjectIds, usedObjectIdsBlockNumberRelated, usedTypeIds, usedLibraryGuids, usedNvts);
        }

        public void StoreUsedObjectsInfo(IUsedObjectsCollector collector)
        {
            if (collector == null)
            {
                throw new ArgumentNullException("collector");
            }
            // Unpacks the collector into the five-argument overload. A null collector throws
            // before anything is stored.
            StoreUsedObjectsInfo(collector.UsedObjectIds, collector.UsedObjectIdsBlockNumberRelated, collector.UsedTypeIds,collector.UsedLibraryGuids, collector.UsedNvtIds);
        }

        public string VersionOfUsedObjectsFromLastCompile => m_Data.VersionOfUsedObjectsFromLastCompile;

        public IEnumerable<string> UsedFunctionVersionsFromLastCompile => m_Data.UsedFunctionVersionsFromLastCompile;

        public IEnumerable<string> UsedNvtsFromLastCompile => m_Data.UsedNvtsFromLastCompile;

        public void StoreUsedFunctionVersions(IEnumerable<string> usedFunctionVersions)
        {
            m_Data.StoreUsedFunctionVersions(usedFunctionVersions);
        }

        public uint FunctionVersionIdentification
        {
            get
            {
                return m_Data.FunctionVersionIdentification;
            }
            set
            {
                m_Data.FunctionVersionIdentification = value;
            }
        }

        /// <summary>
        /// Computed on each access by the release management service from the F-CPU, not cached.
        /// </summary>
        public Version SafetyVersion => m_Data.ReleaseManagementService.GetSafetyProgramVersion(m_Data.Fcpu);

        public IFailsafeCompilation CreateCompilationInfo()
        {
            // Creates a new compilation info object in the failsafe info core's context, under
            // that core, and wraps it. It does not check whether compilation info already exists.
            ICoreObject failsafeInfoModel = FailsafeCompilationInfo.CreateInstance(m_Data.Fcpu.CpuModel.FailsafeInfoCore.Context, m_Data.Fcpu.CpuModel.FailsafeInfoCore);
            return m_Data.FailsafeObjectFactory.Create<IFailsafeCompilation>(failsafeInfoModel);
        }

        /// <summary>
        /// The shared guard for compilation-dependent members. It throws InvalidOperationException
        /// when HasCompilationInfo is false.
        /// </summary>
        private void CheckHasCompilationInfo()
        {
            if (false == HasCompilationInfo)
            {
                throw new InvalidOperationException("The fProgram has not been Compiled.");
            }
        }

        private bool IsCompilerGeneratedDeletableBlock(IFBlock block)
        {
            var codedBlock = block.FBlockExtension as IFCodedBlock;
            // A block qualifies only if its extension passes IsDeletableBlockExtension and is then
            // either not an IFCodedBlock or a coded block that CodedBlockIsDeletable accepts. For
            // example, a user-imported extension that is not coded qualifies, while a coded block
            // that is know-how protected and locked does not.
            return block.HasBlockExtension && IsDeletableBlockExtension(block.FBlockExtension) && (IsNoCodedBlock(codedBlock) || CodedBlockIsDeletable(codedBlock));
        }

        private bool CodedBlockIsDeletable(IFCodedBlock fCodedBlock)
        {
            // Rejects coded blocks that are know-how protected and locked, and also temporarily
            // unlocked plain blocks that are tied to a type library but not in edit mode.
            return !fCodedBlock.IsPlainCodeBlockUserKnowHowProtectedAndLocked && !CodedBlockOfTemporaryUnlockedPlainKhpBlockWhichIsNotInEditMode(fCodedBlock);
        }

        private bool IsNoCodedBlock(IFCodedBlock fCodedBlock)
        {
            return fCodedBlock == null;
        }

        private bool IsDeletableBlockExtension(IFBlockExtension blockExtension)
        {
            // Origin Generation always excludes a block. Otherwise a block qualifies when it came
            // from a user import or belongs to the PlcLibraryModule or ProgramStructure group.
            return blockExtension.Origin != BlockOrigin.Generation &&
                   (blockExtension.Origin == BlockOrigin.UserImport || blockExtension.Group == BlockGroup.PlcLibraryModule ||
                    blockExtension.Group == BlockGroup.ProgramStructure);
        }

        private bool CodedBlockOfTemporaryUnlockedPlainKhpBlockWhichIsNotInEditMode(IFCodedBlock block)
        {
            // True only when every step holds: a plain block exists, it is know-how protected and
            // unlocked, its FBlock is an IFCodeBlock, and that block's type library connection is
            // connected but not in edit mode. Each failed step returns false.
            if (!block.HasPlainBlock)
            {
                return false;
            }
            IFPlainBlock plainBlock = block.PlainBlock;
            if (!plainBlock.IsPlainCodeBlockUserKnowHowProtectedAndUnLocked)
            {
                return false;
            }
            var codeBlock = plainBlock.FBlock as IFCodeBlock;
            if (codeBlock == null)
            {
                return false;
            }
            ITypeLibraryConnection typeLibraryConnection = codeBlock.TypeLibraryConnection;
            return typeLibraryConnection.IsConnected && !typeLibraryConnection.IsInEditMode;
        }
    }
}
