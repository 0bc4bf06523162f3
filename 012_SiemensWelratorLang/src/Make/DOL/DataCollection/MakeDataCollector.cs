/*
 * Gathers the blocks of one PLC target that a make has to process and feeds them to a set of
 * helper collectors: the sequencer, delta-compile, symbol-info, generated-blocks, duplicate-number
 * and block-type counters. Setup chooses between loading every user block object of the target and
 * a lighter value query that reads only ID, type, number, make level, sequence and responsible
 * client. Each block then goes through a CollectBlock overload that filters on investigation,
 * support and touch state. PostProcessing releases the block collection, resumes the notifications
 * that Setup suspended, restarts collection on request and finishes the helpers; generated blocks
 * are collected later, one generator at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks;
using Siemens.Welrator.PlcLanguages.Language.Make;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Language;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.Build.Internal.Make;
using Siemens.Welrator.Lang.Make.DOL.DataCollection.Internals;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.SwTarget.Internal;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Model.OOP.Internal;
using Siemens.Welrator.Lang.Build.TIA.Internal;
using DetailsPEList = Siemens.Welrator.PlcLanguages.Language.Make.BlockDescriptions;
using DomainObjectFrame = Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainObject.ObjectFrameLegacy.OOP;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using IECLI = Siemens.Welrator.PlcLanguages.ELI;
using ResHosting = Siemens.Welrator.PlcLanguages.ResourceHosting;
// The scope of processing is the make's scope (MakeScope).
using ScopeOfProcessing = Siemens.Welrator.Lang.Build.DOLExternal.MakeScope;

namespace Siemens.Welrator.Lang.Make.DOL.DataCollection
{
	#region MakeDataCollector
	/// <summary>
	/// USE ONLY from MakeController!!!
	/// </summary>
	internal sealed class MakeDataCollector
	{
		/// <summary>
		/// Setup copies this into the DuplicateNumbersResolver, so it must be set before Collect
		/// for it to take effect.
		/// </summary>
		internal bool TestShowReinitializationDialog;

		private readonly MakeContext /*-*/m_MakeContext;
		/// <summary>
		/// Only decides whether block interface parts are preloaded before all block objects are
		/// loaded.
		/// </summary>
		private readonly bool /*-------*/m_IsFirstPhase;
		private readonly VELVOTROInfo /*---*/m_PLC;
		private readonly ICoreContext /**/m_CoreContext;
		private readonly Func<ICoreObject, bool> m_IsInsideUnitCheck;

		/// <summary>
		/// Built by PrepareQuery, and only on the query path; EnumerateAllBlockData runs it.
		/// </summary>
		private IQueryExpression m_Query;
		/// <summary>
		/// Filled only on the iterate-all path. It is disposed and set to null after full
		/// enumeration, in PostProcessing and in GetBlocksToCompile.
		/// </summary>
		private ICoreObjectCollection m_AllBlocks;
		/// <summary>
		/// Also steers CollectRecreatedBlock: when true, recreated blocks are collected again as
		/// full objects.
		/// </summary>
		private bool m_IterateAllBlocks;
		/// <summary>
		/// Setup resets this to ok; any other value makes AbortCollecting true.
		/// </summary>
		private MakeState m_CollectingState;
		/// <summary>
		/// RestartCollectingAtOnce stops the running loop at the next block;
		/// RestartCollectingAfterAll lets the loop finish and restarts in PostProcessing.
		/// </summary>
		private RestartCollectingState m_RestartCollecting;
		/// <summary>
		/// Counts restarts over the recursive Collect calls. Setup never resets it, so the limit of
		/// three applies to the whole life of this collector.
		/// </summary>
		private byte m_RestartedCollect;
		private BlockSequencerWorkflow m_Sequencer;
		/// <summary>
		/// Exists only for File scope or larger, and is set back to null after a successful
		/// PostProcessing.
		/// </summary>
		private DuplicateNumbersResolver m_DuplicateNumbersResolver;
		/// <summary>
		/// Created in Setup, so it is null until the first collection; the public members that use
		/// it check for that.
		/// </summary>
		private BlockEnvironmentRestorer m_BlockEnvironmentRestorer;
		private BlockTypeCounter m_BlockTypeCounter;
		private DeltaCompileCollector m_DeltaCompileCollector;
		private SymbolInfoBlockCollector m_SymbolInfoBlockCollector;
		private GeneratedBlocksCollector m_GeneratedBlocksCollector;
		private ICoreObject m_FirstUdt;
		private VelvoTroLibTargetAccess m_PlcLibrary;
		/// <summary>
		/// Stays null until the duplicate resolver's post-processing finishes without abort.
		/// </summary>
		private List<ICoreObject> m_UnresolvedDuplicates;
		/// <summary>
		/// Created lazily by CheckIsSupported for unsupported blocks, and reset to null by every
		/// Setup.
		/// </summary>
		private List<ICoreObject> m_BlocksToSkip;
		private IBlockCompileSupport m_BlockCompileSupport;
		/// <summary>
		/// Assigned only through the out parameter in ResortBodiesForDeltaCompile.
		/// </summary>
		private List<Compilable> m_BlocksUsingPDiagFBinInterface;

		/// <summary>
		/// DoCompileCollect checks this before every block, so an abort or an immediate restart
		/// stops the loop after the block that set it.
		/// </summary>
		private bool StopCollecting => AbortCollecting || this.m_RestartCollecting == RestartCollectingState.RestartCollectingAtOnce;
		private bool AbortCollecting => this.m_CollectingState != MakeState.ok;

		/// <summary>
		/// Both properties fetch their value from the PLC on first use and cache it.
		/// </summary>
		internal VelvoTroLibTargetAccess PlcLibrary => m_PlcLibrary ?? (m_PlcLibrary = PLC.PlcLibrary);
		internal IBlockCompileSupport BlockCompileSupport => m_BlockCompileSupport ?? (m_BlockCompileSupport = PLC.Services.Get<IBlockCompileSupport>());

		public VELVOTROInfo PLC => this.m_PLC;
		public ICoreObject Target => PLC.ControllerTarget;
		public MakeContext MakeContext => this.m_MakeContext;
		public DeltaCompileCollector DeltaCompileCollector => this.m_DeltaCompileCollector;
		public BlockTypeCounter BlockTypeCounter => this.m_BlockTypeCounter;

		/// <summary>
		/// Null when no resolver ran or when its post-processing aborted.
		/// </summary>
		public List<ICoreObject> GetUnresolvedDuplicates() {
			return m_UnresolvedDuplicates;
		}

		/// <summary>
		/// Enclose any block creation or deletion by GeneratedBlocksCollector
		/// </summary>
		public IDisposable MonitorBlocksCreation()
		{
			// Before Setup there is no restorer, and a do-nothing disposable is returned, so
			// callers can always wrap creation in a using block.
			return this.m_BlockEnvironmentRestorer?.MonitorBlocksCreation() ?? OnDispose.DoNothing();
		}

		/// <summary>
		/// blocks created by library precompile, html-dialogs, while importing synacts
		/// have to be made too
		/// </summary>
		public ICollection<ICoreObject> GetAdditionalCreatedBlocks()
		{
			if (m_BlockEnvironmentRestorer == null) return new ICoreObject[0]; // it's first phase only

			bool isMakeOrMakeAll = (MakeContext.CompilePhase == IecplCompilePhase.Make) || (MakeContext.CompilePhase == IecplCompilePhase.MakeAll);
			// Runs the library version check with the make/make-all flag before the restorer's
			// list is read; its return value is not used here.
			LibraryBlocksUpdater.HasLibVersionChangedSinceLastCompile(PLC, isMakeOrMakeAll);
			return this.m_BlockEnvironmentRestorer.GetAdditionalCreatedBlocks();
		}

		public ICoreObject FirstUDT => this.m_FirstUdt;
		public bool CollectUserBlockPhase { get; private set; } = true;
		public List<Compilable> BlocksUsingPDiagFBinInterface => this.m_BlocksUsingPDiagFBinInterface;

		/// <summary>
		/// Throws ArgumentNullException for a null context; the PLC and the core context both come
		/// from it.
		/// </summary>
		public MakeDataCollector(MakeContext makeContext, bool isFirstPhase)
		{
			if (makeContext == null)
			{
				throw new ArgumentNullException("makeContext");
			}
			this.m_MakeContext = makeContext;
			this.m_IsFirstPhase = isFirstPhase;
			this.m_PLC = makeContext.PLC;
			this.m_CoreContext = this.Target.Context;

			var unitMgr = m_PLC.UnitManager;
			// With at least one unit, the predicate reports blocks whose containing unit is not
			// the default unit; without units it returns false for every block.
			m_IsInsideUnitCheck = unitMgr != null && unitMgr.GetUnits().Count > 0
				? b => !((IUnit)unitMgr.GetContainingUnit(b)).IsDefaultUnit //detect blocks in a unit (e.g. default unit excluded)
				: new Func<ICoreObject, bool>(b => false);				//do not detect blocks in any unit
		}

		/// <summary>
		/// PostProcessing may call Collect again on a restart, so the returned state can come from
		/// a later, recursive pass.
		/// </summary>
		public MakeState Collect()
		{
			DoCompileCollect();
			return this.PostProcessing();
		}

		/// <summary>
		/// Runs the collection but not PostProcessing, then merges the delta collector's lists in a
		/// fixed order: bodies to make, out-of-date Seq0 blocks, touched blocks, out-of-date Seq0
		/// instance DBs, and the blocks of the first SeqMap entry. Contains checks remove
		/// duplicates only for the lists added one item at a time; the AddRange lists are appended
		/// as they are.
		/// </summary>
		public List<ICoreObject> GetBlocksToCompile()
		{
			List<ICoreObject> result = new List<ICoreObject>();
			this.DoCompileCollect();
			// The delta collector is null when all blocks are iterated during a rebuild, and the
			// result is then empty.
			if (this.DeltaCompileCollector != null)
			{
				if (DeltaCompileCollector.BodiesToMake?.Count > 0)
				{
					foreach (ICoreObject item in DeltaCompileCollector.BodiesToMake)
					{
						if (IsMakeRelevant(item) && !result.Contains(item))
						{
							result.Add(item);
						}
					}
				}
				if (DeltaCompileCollector.OutOfDateBlocksSeq0?.Count > 0)
				{
					result.AddRange(DeltaCompileCollector.OutOfDateBlocksSeq0);
				}
				if (DeltaCompileCollector.TouchSeq?.Count > 0)
				{
					foreach (ICoreObject item2 in DeltaCompileCollector.TouchSeq)
					{
						// Touched blocks that are not data types are always taken; touched data
						// types only when IsMakeRelevant says so.
						if (item2.GetBlockType() != BlockClass.DataType || IsMakeRelevant(item2))
						{
							if (!result.Contains(item2))
							{
								result.Add(item2);
							}
						}
					}
				}
				if (DeltaCompileCollector.OutOfDateIDBsSeq0?.Count > 0)
				{
					result.AddRange(DeltaCompileCollector.OutOfDateIDBsSeq0);
				}
				if (DeltaCompileCollector.SeqMap?.Count > 0)
				{
					List<ICoreObject> sequenceBlocks = new List<ICoreObject>();
					// Only the first key/value pair of SeqMap is used: the key is the sequence,
					// and the value is passed as the first position.
					sequenceBlocks.AddRange(GetSequence(DeltaCompileCollector.SeqMap.Keys[0], DeltaCompileCollector.SeqMap.Values[0]));
					foreach (ICoreObject item3 in sequenceBlocks)
					{
						if (IsMakeRelevant(item3) && !result.Contains(item3))
						{
							result.Add(item3);
						}
					}
				}
			}
			// PostProcessing is not run on this path, so the block collection is released here and
			// the notifications suspended in Setup are resumed.
			this.m_AllBlocks?.Dispose();
			this.m_AllBlocks = null; //free memory
			this.BlockCompileSupport.ResumeNotificationsFor(MakeContext.PLC, true);
			return result;
		}

		/// <summary>
		/// The running loop stops before the next block, and PostProcessing returns this state
		/// without finishing the helpers.
		/// </summary>
		public void SetAbortCollectingData()
		{
			this.m_CollectingState = MakeState.abortedForUsedVersions;
		}

		/// <summary>
		/// The loop stops at the next block, and PostProcessing then clears the flag and collects
		/// again.
		/// </summary>
		public void RestartCollecting()
		{
			this.m_RestartCollecting = RestartCollectingState.RestartCollectingAtOnce;
		}

		/// <summary>
		/// Library elements that are not data blocks are dropped when they are system data types or
		/// FB templates, or when their library version is invalid and they are not a system element
		/// of the internal library. The block is then collected fully on the iterate-all path,
		/// through BlockData for library or user types and instance DBs, and in any other case the
		/// request becomes a restart after the current pass.
		/// </summary>
		public void CollectRecreatedBlock(ICoreObject block)
		{
			bool isLibOrUserTyp = block.IsLibElement() && !block.IsDataBlockData();
			if (isLibOrUserTyp)
			{
				if (block.IsSystemDatatypeData() || block.IsFunctionBlockTemplateData())
				{
					return;
				}
				var attrSet = block.GetLibraryRootPart()?.GetAttributeSet<IInterfaceLibraryData>();
				if (attrSet != null)
				{
					// Checks the version id and part name from the block's library root part
					// against the PLC library.
					ValidationResult validationResult = PlcLibrary.IsValid(new PlcLibElementVersionId(attrSet.VersionId), attrSet.PartName);
					if (validationResult != ValidationResult.Valid && !IsSystemElementOfInternalLib(block))
					{
						return;
					}
				}
			}

			if (this.m_IterateAllBlocks)
			{
				//collect in second phase again to be able to do make and makeAll in one step
				CollectBlock(block);
			}
			else if (isLibOrUserTyp ||
				// instanceDB already have to be made!
				block.IsInstanceDB())
			{
				// The resolver gets its own recreated-block notice first; the BlockData path then
				// also passes the block to the resolver's CollectBlock.
				m_DuplicateNumbersResolver?.CollectRecreatedBlock(block);
				CollectBlock(new BlockData(block));
			}
			else
			{
				// something other than UDT, UDFB,(DB) is recreated (recreateOnTarget), start collect at once to avoid second phase
				m_RestartCollecting = RestartCollectingState.RestartCollectingAfterAll;

				if (this.MakeContext.Selection.Reason == MakeReason.WhileImport)
				{
					// but block is not member of selection -> add it
					this.MakeContext.Selection.SelectedObjects.Add(block);
				}
			}
		}

		/// <summary>
		/// Only library and interrupt-OB blocks qualify. The IsDerivedFrom link is followed twice
		/// to reach the type, a missing or TRef type gives false, and any other type is checked as
		/// a customer-forbidden instruction.
		/// </summary>
		private bool IsSystemElementOfInternalLib(ICoreObject block)
		{
			if (block.GetBlockType() != BlockClass.Library && block.GetBlockType() != BlockClass.InterruptOB)
			{
				return false;
			}
			ICoreObject blockType = block.GetLinkedObject(CoreObject.IsDerivedFrom);
			blockType = blockType?.GetLinkedObject(CoreObject.IsDerivedFrom);
			if (blockType == null || blockType.IsTRef)
			{
				return false;
			}
			return PLCLibraryUtilities.IsCustomerForbiddenInstruction(blockType);
		}

		/// <summary>
		/// Setup decides which enumeration is used, and both loops stop as soon as StopCollecting
		/// is set.
		/// </summary>
		private void DoCompileCollect()
		{
			bool iterateAllBlocks = Setup();
			if (iterateAllBlocks)
			{
				foreach (ICoreObject block in EnumerateAllBlocks())
				{
					if (this.StopCollecting)
					{
						break;
					}
					CollectBlock(block);
				}
			}
			else
			{
				foreach (BlockData data in EnumerateAllBlockData())
				{
					if (this.StopCollecting)
					{
						break;
					}
					CollectBlock(data);
				}
			}
		}

		/// <summary>
		/// Returns false only when all three hold: the artifacts are new_changed, the level equals
		/// cleanup or preCompile exactly (not as a flag test), and the interface is sameOnTarget.
		/// For example, a level of cleanup|touch is not equal to cleanup, so that block stays
		/// relevant.
		/// </summary>
		private static bool IsMakeRelevant(ICoreObject block)
		{
			IGeneralBlockSourceData attrGeneral = block.GetAttributeSet<IGeneralBlockSourceData>();
			IMakeData attrMake = block.GetAttributeSet<IMakeData>();
			ChangeState compileArtifacts = attrGeneral.CompileArtifacts.ToChangeState();
			MakeLevel makeLevel = attrMake.Level;
			InterfaceState interfaceState = attrMake.InterfaceState;
			if (compileArtifacts == ChangeState.new_changed && (makeLevel == MakeLevel.cleanup || makeLevel == MakeLevel.preCompile) && interfaceState == InterfaceState.sameOnTarget)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the blocks of sequence seq found by SelectSequenceQuery, starting at first.
		/// </summary>
		private IEnumerable<ICoreObject> GetSequence(ushort seq, ushort first = 0)
		{
			var query = new SelectSequenceQuery(MakeContext.PLC);
			return query.Run(MakeContext.PLC, seq, first);
		}

		/// <summary>
		/// Collects a fully loaded block object. Deleted, skipped and unsupported blocks are
		/// dropped, and touched blocks in the selection can be rejected by the restorer. Every
		/// block that gets past these checks reaches the sequencer, but only blocks that the
		/// generated-blocks collector does not claim reach the delta and symbol-info collectors,
		/// and only during the user-block phase.
		/// </summary>
		private void CollectBlock(ICoreObject block)
		{
			if (block.IsDeleted)
			{
				return;
			}
			IMakeData attrMake = block.GetAttributeSet<IMakeData>();
			MakeLevel level = attrMake.Level;
			// SkipBlock may clear InvestigationRequired from the local level, which the touch
			// check and the collectors then see.
			if (level.Has(MakeLevel.InvestigationRequired) && this.SkipBlock(block, ref level))
			{
				return;
			}
			if (!this.CheckIsSupported(attrMake))
			{
				return;
			}
			// The restorer is never null here because Setup creates it before any block is
			// collected.
			if (level.Has(MakeLevel.touch) && MakeContext.Selection.InSelection(block) && !this.m_BlockEnvironmentRestorer.HandleBlock(attrMake, ref level))
			{
				return;
			}
			Compilable compilable = MakeContext.GetCompilable(block);
			m_Sequencer.CollectBlock(compilable, attrMake);
			//generated blocks not collected during the user-block collection phase,
			//but later on generator base
			if (!m_GeneratedBlocksCollector.CollectBlock(compilable) && CollectUserBlockPhase)
			{
				m_DeltaCompileCollector?.CollectBlock(attrMake, level);
				m_SymbolInfoBlockCollector.CollectBlock(block, level);
			}
			// Uses the block class from the resolver when one exists, and otherwise reads it from
			// the block.
			BlockClass bt = m_DuplicateNumbersResolver?.CollectBlock(block) ?? block.GetBlockType();
			m_BlockTypeCounter?.CollectBlock(bt, block);
			CollectFirstUDT(bt, block);
		}

		/// <summary>
		/// Collects one row of the value query. The resolver and the counter see every row that
		/// passes the investigation and touch checks, but only cleanup, preCompile or regenerate
		/// levels go on to the support check and the user collectors.
		/// </summary>
		private void CollectBlock(BlockData data)
		{
			MakeLevel level = data.MakeLevel;
			if (level.Has(MakeLevel.InvestigationRequired) && this.SkipBlock(data.GetBlock(), ref level))
			{
				return;
			}
			if (level.Has(MakeLevel.touch) && MakeContext.Selection.InSelection(data.GetBlock()) && !this.m_BlockEnvironmentRestorer.HandleBlock(data.GetBlock().GetAttributeSet<IMakeData>(), ref level))
			{
				return;
			}
			this.m_DuplicateNumbersResolver?.CollectBlock(data);
			this.m_BlockTypeCounter?.CollectBlock(data);
			if (level.HasAny(MakeLevel.cleanup | MakeLevel.preCompile | MakeLevel.regenerate))
			{
				ICoreObject block = data.GetBlock();
				BlockClass bt = data.BlockClass;
				// For system data types, library blocks and interrupt OBs,
				// MakeUtilities.SetMakeLevel is called with MakeLevel.empty and false, and the row
				// is not collected further.
				if (bt == BlockClass.SystemDataType || bt == BlockClass.Library || bt == BlockClass.InterruptOB)
				{
					MakeUtilities.SetMakeLevel(block, MakeLevel.empty, false);
					return;
				}
				CollectFirstUDT(bt, block);
				IMakeData makeData = block.GetAttributeSet<IMakeData>();
				if (!CheckIsSupported(makeData))
				{
					return;
				}
				// Only rows whose responsible client parses as User reach the delta and
				// symbol-info collectors; generated rows are left to the generated-blocks
				// collector.
				if (CollectUserBlockPhase && data.Generator == CompilableGenerator.User)
				{
					m_DeltaCompileCollector?.CollectBlock(makeData, level);
					m_SymbolInfoBlockCollector.CollectBlock(block, level);
				}
			}
			// Reached by every row that was not returned earlier, including rows without a
			// cleanup, preCompile or regenerate level.
			m_GeneratedBlocksCollector.CollectBlock(data);
		}

		/// <summary>
		/// Resets the state, suspends target notifications and creates fresh helpers, so a
		/// restarted pass starts from new collectors. On the iterate-all path, blocks are counted,
		/// and a sequencer is built along with a delta collector that is created only when there is
		/// no rebuild. The query path builds a delta collector and the query but no sequencer.
		/// </summary>
		private bool Setup()
		{
			MakeSelection selection = MakeContext.Selection;
			bool rebuildNeeded = selection.Rebuild;
			m_CollectingState = MakeState.ok;

			BlockCompileSupport.SuspendNotificationsForTarget(MakeContext.PLC);
			m_BlockEnvironmentRestorer = new BlockEnvironmentRestorer(this);
			if (MakeContext.Selection.Scope >= ScopeOfProcessing.File)
			{
				m_BlockTypeCounter = new BlockTypeCounter();
			}
			m_GeneratedBlocksCollector = new GeneratedBlocksCollector(MakeContext);
			m_SymbolInfoBlockCollector = new SymbolInfoBlockCollector(MakeContext);

			int blockCount = -1;
			// && binds tighter than ||, so this is (rebuild at Project scope or larger) or a
			// negative make sequence count or an existing sequence 65535.
			m_IterateAllBlocks = rebuildNeeded && selection.Scope >= ScopeOfProcessing.Project
				|| Target.GetMakeSequenceCount() < 0 ||				// access to dirty attributes not allowed!!!
				MakeUtil.ExistSeq(selection.PLC, 65535);

			bool isMakeOrMakeAll = (MakeContext.CompilePhase == IecplCompilePhase.Make) || (MakeContext.CompilePhase == IecplCompilePhase.MakeAll);
			LibraryBlocksUpdater.CheckAndUpdate(PLC, rebuildNeeded, isMakeOrMakeAll);
			if (m_IterateAllBlocks)
			{
				blockCount = CreateAllBlocksCollection();
				m_Sequencer = new BlockSequencerWorkflow(this, blockCount);
				if (!rebuildNeeded)
				{
					//delta investigation cannot stop iterating (second phase)
					m_DeltaCompileCollector = new DeltaCompileCollector(this, blockCount, true);
				}
			}
			else
			{
				m_DeltaCompileCollector = new DeltaCompileCollector(this);
				PrepareQuery();
			}
			if (MakeContext.Selection.Scope >= ScopeOfProcessing.File)
			{
				// blockCount stays -1 on the query path, because only CreateAllBlocksCollection
				// sets it.
				m_DuplicateNumbersResolver = new DuplicateNumbersResolver(MakeContext.PLC, blockCount);
				m_DuplicateNumbersResolver.TestShowReinitializationDialog = TestShowReinitializationDialog;
			}
			// Clears the skip list so that a restarted pass does not keep unsupported blocks from
			// the previous one.
			m_BlocksToSkip = null;

			return m_IterateAllBlocks;
		}

		/// <summary>
		/// Releasing the collection and resuming notifications happen before the abort check, so
		/// they run on every outcome. A sequencer that saw a deleted TRef forces a restart.
		/// Otherwise the generated blocks are finished first, and their set goes to the sequencer
		/// and the delta collector. The duplicate resolver can still abort. After success the
		/// user-block phase ends.
		/// </summary>
		private MakeState PostProcessing()
		{
			this.m_AllBlocks?.Dispose();
			this.m_AllBlocks = null; //free memory

			this.m_BlockEnvironmentRestorer?.PostProcessing();
			this.BlockCompileSupport.ResumeNotificationsFor(MakeContext.PLC, true);

			if (this.AbortCollecting)
			{
				return this.m_CollectingState;
			}

			if (this.m_Sequencer != null && this.m_Sequencer.HasDeletedTRef)
			{
				this.m_RestartCollecting = RestartCollectingState.RestartCollectingAfterAll;
			}
			if (this.m_RestartCollecting != RestartCollectingState.None)
			{
				// start collecting once more recreate blocks maybe needed, but it should be avoided because lots of blocks could be marked as makeList
				if (++this.m_RestartedCollect > 3)
				{
					// The counter is incremented before the compare, so restarts one to three go
					// ahead and the fourth request throws.
					throw new MakeException("Already restarted collection 3 times, but try to start again for " + this.m_RestartCollecting);
				}
				this.m_RestartCollecting = RestartCollectingState.None;
				// The make sequence is recreated before the recursive Collect, whose Setup
				// replaces every helper collector; the recursive result is returned as this call's
				// result.
				this.Target.ForceRecreateMakeSequenceOnTarget();
				return this.Collect();
			}
			PEHashSet<ICoreObject> generatedBlocks = this.m_GeneratedBlocksCollector?.PostProcessing();
			this.m_Sequencer?.PostProcessing(generatedBlocks);

			if (m_DuplicateNumbersResolver != null)
			{
				m_CollectingState = m_DuplicateNumbersResolver.PostProcessing(MakeContext.Log.FeedbackContext, this.m_DeltaCompileCollector);
				if (AbortCollecting)
				{
					if (this.m_IterateAllBlocks)
					{
						// Only the iterate-all path forces the make sequence to be recreated when
						// the duplicate resolver aborts.
						MakeUtilities.ForceRecreateMakeSequenceOnTarget(this.Target);
					}
					return m_CollectingState;
				}
				m_UnresolvedDuplicates = m_DuplicateNumbersResolver.UnresolvedDuplicates;
				m_DuplicateNumbersResolver = null;
			}
			this.m_DeltaCompileCollector?.PostProcessing(generatedBlocks);
			// Later CollectBlock calls, such as those for recreated blocks, no longer feed the
			// delta and symbol-info collectors.
			CollectUserBlockPhase = false;
			return MakeState.ok;
		}

		/// <summary>
		/// Loads all linked user type, code block and data block objects of the target together
		/// with their parent clusters, and returns their count, which sizes the sequencer, delta
		/// collector and duplicate resolver.
		/// </summary>
		private int CreateAllBlocksCollection()
		{
			if (m_IsFirstPhase)
			{
				//Preload all block interface parts to avoid single DB access later on
				PreloadBlockInterfaceParts();
			}
			IMetaInfo metaInfo = this.m_CoreContext.Meta;
			var info = new[]
			{
				metaInfo.GetObjectType(UserTypeData.TypeId), //All user block types (like UDT)
				metaInfo.GetObjectType(CodeBlockData.TypeId), //All user code data of blocks including OBs (like FB, FC, OB)
				metaInfo.GetObjectType(DataBlockData.TypeId), //All user DB
			};
			this.m_AllBlocks = this.Target.GetLinkedObjects(BaseTargetData.SWObjectsBelongingToMe, info, GetLinkedObjectsFlags.LoadParentClusters);
			return m_AllBlocks.Count;
		}

		/// <summary>
		/// Loads the target's interface part container to depth 1 and then the library root
		/// container to depth 2 with the same load parameters. It then loads the parts of each
		/// block interface container in the library, which the cluster load alone does not reach.
		/// </summary>
		private void PreloadBlockInterfaceParts()
		{
			LoadParams loadParams = new LoadParams
			{
				ExtendedLoad = true,
				Relations = { TargetBlockInterfaceContainer.InterfaceParts },
				ClusterDepth = 1
			};
			ICoreObject root = InterfaceModelHelper.GetPartContainer(this.Target);
			root.LoadCluster(loadParams);
			//Load parts without BlockInterfaceContainer path: se model PanelSpaceData.partContainer
			LoadAllParts(root);

			root = InterfaceModelHelper.GetLibraryRootContainer(m_CoreContext);
			loadParams.ClusterDepth = 2;
			root.LoadCluster(loadParams);
			//definitionData, InterfaceParts and instanceData does not have mandatory selector, but BlockInterfaceContainer
			//=> need a preload which loads the missing container inside library container
			foreach (var container in root.EnumerateLinkedObjects(LibraryBlockInterfaceRootContainer.BlockInterfaceContainer))
			{
				LoadAllParts(container);
			}
		}

		/// <summary>
		/// ToArray walks the whole collection so the parts get loaded; the array itself is thrown
		/// away, and the using block disposes the collection.
		/// </summary>
		private static void LoadAllParts(ICoreObject container)
		{
			using (var parts = container.GetLinkedObjects(TargetBlockInterfaceContainer.InterfaceParts, GetLinkedObjectsFlags.LoadParentClusters))
			{
				parts.PageSize = 10000; //not important at all, but shared memory challenged PNVs in host contexts
				parts.ToArray();
			}
		}

		/// <summary>
		/// The lines after the loop run only when enumeration reaches the end. If DoCompileCollect
		/// breaks early they are skipped, and PostProcessing or GetBlocksToCompile releases the
		/// collection instead.
		/// </summary>
		private IEnumerable<ICoreObject> EnumerateAllBlocks()
		{
			foreach (var block in m_AllBlocks)
			{
				yield return block;
			}
			m_AllBlocks.Dispose();
			m_AllBlocks = null;
		}

		/// <summary>
		/// The seven selected columns must keep this order, because EnumerateAllBlockData reads
		/// them by index 0 to 6 and casts each one to a fixed type. Rows come sorted by block type
		/// and then number, and the target's type name is inserted at run time.
		/// </summary>
		private void PrepareQuery()
		{
			string queryString = "USING Siemens.Automation.ObjectFrame  " +
				"USING Siemens.Simatic.Lang.Model.Blocks " + "USING Siemens.Simatic.Lang.Model.Idents " + "USING Siemens.Simatic.Lang.Model.Structures " +
				"USING Siemens.Simatic.Lang.Model.OOP " + "SELECT " +
				"block.ID, " + "block.IGeneralBlockSourceData.BlockType, " + "block.IGeneralBlockSourceData.Number, " +
				"block.IMakeData.Level, " + "block.IMakeData.SeqNo, " + "block.IMakeData.SeqIndex, " + "block.IMakeData.ResponsibleClient " +
				$"FROM OBJECTS ({Target.GetObjectType().FullName}) target, " + " target->SWObjectsBelongingToMe<CodeBlockData,DataBlockData,UserTypeData,FunctionBlockTemplateData> block " +
				"ORDER BY block.IGeneralBlockSourceData.BlockType, block.IGeneralBlockSourceData.Number";
			m_Query = m_CoreContext.CreateQuery(queryString);
		}

		/// <summary>
		/// The using block sits inside an iterator, so the reader is disposed both at the end and
		/// when the consumer breaks early. The sequence number and index are combined by MakeSeqID,
		/// and a null responsible client is parsed as an empty string.
		/// </summary>
		private IEnumerable<BlockData> EnumerateAllBlockData()
		{
			using (var reader = m_CoreContext.ExecuteValueQuery(m_Query, new[] { this.Target }))
			{
				while (reader.Read())
				{
					ObjectId objectId = (ObjectId)reader[0];
					BlockClass blockType = (BlockClass)reader[1];
					int number = (int)reader[2];
					MakeLevel makeLevel = (MakeLevel)reader[3];
					int makeSeqId = MakeUtilities.MakeSeqID((ushort)reader[4], (ushort)reader[5]);
					CompilableGenerator generator = CompilableUtils.ParseGenerator((string)reader[6] ?? string.Empty);

					yield return new BlockData(m_CoreContext, objectId, blockType, number, makeLevel, makeSeqId, generator);
				}
			}
		}

		/// <summary>
		/// Returns true to skip a block that has no language object, a library or interrupt-OB
		/// block, a block whose make responsibility is "RSE", or an unsupported block. A supported
		/// block loses InvestigationRequired both on the object and in the caller's level.
		/// </summary>
		private bool SkipBlock(ICoreObject block, ref MakeLevel level)
		{
			IIECPLObject iecplObject = block.GetIECPLObject();
			if (iecplObject == null)
			{
				return true;
			}

			BlockClass bt = iecplObject.Blocktype;
			if (bt == BlockClass.Library || bt == BlockClass.InterruptOB || iecplObject.BuildInfo.MakeResponsibility == "RSE")
			{
				//move code - out library blocks can't be made but it could be regenerated! Remove the InvestigationRequired flag to avoid double regeneration
				MakeUtilities.SetMakeLevel(block, MakeLevel.toRegenerate, false);
				return true;
			}

			if (!CheckIsSupported(iecplObject, true))
			{
				return true;
			}

			//else: block is supported, remove the InvestigationRequired flag
			MakeUtilities.SetMakeLevel(block, MakeLevel.InvestigationRequired, false);

			// Clears the flag in the caller's copy as well, so the touch check that follows in
			// CollectBlock works on the updated level.
			level &= ~MakeLevel.InvestigationRequired;
			return false;
		}

		/// <summary>
		/// Library elements count as supported without any check.
		/// </summary>
		private bool CheckIsSupported(IMakeData makeData, bool forceCheck = false)
		{
			ICoreObject block = makeData.CoreObject;
			if (block.IsLibElement())
			{
				return true;
			}
			IIECPLObject iecplObject = block.GetIECPLObject();
			return CheckIsSupported(iecplObject, forceCheck);
		}

		/// <summary>
		/// The report is forced for investigation checks and for rebuilds. An unsupported block is
		/// logged only when it is in the selection, with the current item set around the log call.
		/// It is then flagged InvestigationRequired, added to the skip list and, when a sequencer
		/// exists and its interface can be determined, still handed to the sequencer.
		/// </summary>
		private bool CheckIsSupported(IIECPLObject iecplObject, bool forceCheck = false)
		{
			if (iecplObject == null)
			{
				return false;
			}

			bool forceReport = forceCheck || MakeContext.Selection.Rebuild;
			if (iecplObject.IsSupported(out IMessageCell blockNotSupportedMessage, forceReport))
			{
				return true;
			}

			ICoreObject block = iecplObject.CoreObject;
			if (MakeContext.Selection.InSelection(block))
			{
				MakeContext.SetCurrentItem(iecplObject);
				if (blockNotSupportedMessage != null)
				{
					MakeContext.Log.Log(blockNotSupportedMessage);
				}
				else
				{
					MessageCellParameters messageCellParam = new MessageCellParameters(
						MakeContext.Log.GotoPNV(iecplObject), Array.Empty<Object>());
					MakeContext.Log.Log("BL_OBJECT_NOT_SUPPORTED_IN_PLC", messageCellParam);
				}
				MakeContext.SetCurrentItem(null);
			}

			MakeUtilities.SetMakeLevel(block, MakeLevel.InvestigationRequired, true);
			(m_BlocksToSkip ?? (m_BlocksToSkip = new List<ICoreObject>(4))).Add(block);
			if (m_Sequencer != null && CanInterfaceOfBlockBeDetermined(block))
			{
				//to create the correct boundary block
				Compilable comp = MakeContext.GetCompilable(block);
				var attrMake = block.GetAttributeSet<IMakeData>();
				m_Sequencer.CollectBlock(comp, attrMake);
			}
			return false;
		}

		/// <summary>
		/// An interface counts as determinable when the block has a user root part or a library
		/// root part.
		/// </summary>
		private bool CanInterfaceOfBlockBeDetermined(ICoreObject coreObject)
		{
			return coreObject.GetUserRootPart() != null ||
				coreObject.GetLibraryRootPart() != null;
		}

		/// <summary>
		/// Keeps the first data-type block collected and never replaces it; on the query path only
		/// rows with a cleanup, preCompile or regenerate level are considered.
		/// </summary>
		private void CollectFirstUDT(BlockClass bt, ICoreObject block)
		{
			if (this.m_FirstUdt == null && bt == BlockClass.DataType)
			{
				this.m_FirstUdt = block;
			}
		}

		/// <summary>
		/// This is used for make-certain-blocks-only and replaces other phase 2 operations not considered in
		/// SetMakeListSequence (like SymbolInfoCollector).
		/// </summary>
		public ICollection<Compilable> GetNormalBlocksToRebuildAll()
		{
			// Needs the sequencer, which exists only on the iterate-all path; blocks in the skip
			// list are removed from the list that AllBlocksToMake returns.
			PEList<Compilable> normalBlocks = m_Sequencer.AllBlocksToMake;

			if (m_BlocksToSkip != null)
			{
				//remove the blocks which need investigation but don't have to be made now
				foreach (ICoreObject o in this.m_BlocksToSkip)
				{
					normalBlocks.Remove(MakeContext.GetCompilable(o));
				}
			}

			return normalBlocks;
		}

		public void ResortBodiesForRebuildAll()
		{
			// Needs the sequencer, so it is only valid after an iterate-all collection.
			m_SymbolInfoBlockCollector.ResortBodies(m_Sequencer.AllBlocksToMake);
		}

		/// <summary>
		/// The delta collector is missing after an iterate-all rebuild, so this call throws there.
		/// Symbol-info resorting runs first, and the generated-blocks collector may then reorder
		/// the list and report the blocks it lists in m_BlocksUsingPDiagFBinInterface.
		/// </summary>
		public ICollection<Compilable> ResortBodiesForDeltaCompile()
		{
			if (m_DeltaCompileCollector == null)
			{
				throw new InvalidOperationException("cannot resort ProDiag blocks: wrong workflow");
			}

			PEList<Compilable> compList = m_DeltaCompileCollector.CompilableToMakeBody;
			m_SymbolInfoBlockCollector.ResortBodies(compList);
			compList = m_GeneratedBlocksCollector?.ResortProDiagBlocks(compList, out m_BlocksUsingPDiagFBinInterface) ?? compList;
			return compList;
		}

		/// <summary>
		/// Collect generated blocks.
		/// Used for all normal makes (with and without rebuild).
		/// </summary>
		public IEnumerable<Compilable> CollectGeneratedBlocks()
		{
			// This runs only when enumeration starts, because the method is an iterator.
			List<ICollection<Compilable>> blocks = CollectChangedGeneratedBlocks();
			foreach (ICollection<Compilable> blocksGenerator in blocks)
			{
				foreach (Compilable compilable in blocksGenerator)
				{
					yield return compilable;
				}
			}
		}

		/// <summary>
		/// The order matters: the delta collector is prepared, then each generator is collected,
		/// then sequencing is marked done, and only after that is the delta collector
		/// post-processed with no generated-block set.
		/// </summary>
		public List<ICollection<Compilable>> CollectChangedGeneratedBlocks()
		{
			this.m_DeltaCompileCollector?.PrepareGeneratedBlocksPhase(m_Sequencer != null);
			List<ICollection<Compilable>> blocks = MakeContext.ForAllGenerators(CollectGeneratedBlocks);
			this.m_Sequencer?.SequencingDone();
			this.m_DeltaCompileCollector?.PostProcessing(null);

			return blocks;
		}

		/// <summary>
		/// For each generated block that has a core object, the delta collector, sequencer and type
		/// counter are fed. The result is the sequencer's ordered list, with the interface moved
		/// for ProDiag, or else the collector's own list for this generator.
		/// </summary>
		private ICollection<Compilable> CollectGeneratedBlocks(ICompilableGenerator generator)
		{
			this.m_Sequencer?.PrepareGeneratedBlocksPhase(generator);

			bool hasGeneratedBlocks = false;
			foreach (Compilable compilable in this.m_GeneratedBlocksCollector.CollectGeneratedBlocks(generator))
			{
				ICoreObject block = compilable.CoreObject;
				if (block != null)
				{
					this.m_DeltaCompileCollector?.CollectBlock(block);
					this.m_Sequencer?.CollectGeneratedBlock(compilable);
					this.m_BlockTypeCounter?.CollectBlock(block.GetBlockType(), block);
					hasGeneratedBlocks = true;
				}
			}
			if (!hasGeneratedBlocks)
			{
				return null; //more memory friendly then to return an empty collection
			}

			PEList<Compilable> blocksToBuild = this.m_Sequencer?.PostProcessing();
			blocksToBuild = FixProDiagInterfaceSequence(generator.GeneratorId, blocksToBuild);
			return blocksToBuild ?? m_GeneratedBlocksCollector.GetCompilables(generator.GeneratorId);
		}

		/// <summary>
		/// Scans from the end and moves only the last interface-language block to the end of the
		/// list; for example, [A, I, B] becomes [A, B, I]. Other generators and a null list pass
		/// through unchanged.
		/// </summary>
		private static PEList<Compilable> FixProDiagInterfaceSequence(CompilableGenerator generator, PEList<Compilable> blocksToBuild)
		{
			if (generator == CompilableGenerator.ProDiag && blocksToBuild != null)
			{
				//ProDiag and only ProDiag: exclude interface to create its PiD while sequencing the body
				for (int i = blocksToBuild.Count; --i >= 0;)
				{
					Compilable comp = blocksToBuild[i];
					if (comp.CoreObject.GetBlockLanguage() == BlockLanguages.Interface)
					{
						blocksToBuild.RemoveAt(i);
						blocksToBuild.Add(comp);
						break;
					}
				}
			}
			return blocksToBuild;
		}

		private enum RestartCollectingState : byte
		{
			/// <summary>
			/// Restart requests ranked by urgency; see m_RestartCollecting.
			/// </summary>
			None,
			RestartCollectingAfterAll,
			RestartCollectingAtOnce
		}
	}
	#endregion
}
