namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using Siemens.Automation.Basics.Collections.Generic;
	using Siemens.Automation.CommonServices.Library.Trace;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Extensions;
	using Siemens.Welrator.Lang.Build.DOLExternal;
	using Siemens.Welrator.Lang.Model.Structures;
	using Siemens.Welrator.Lang.PLInternal.BlockInterface;
	using Siemens.Welrator.Lang.Toolbox.Tia.Toolbox;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using Toolbox;

/// <summary>
	/// Implements sequencing generated DOL blocks, including all recalculation of dependencies.
	/// </summary>
	internal sealed class BlockSequencer {
		/// <summary>
		/// Sequences with a SeqID bigger than s_MaxStandardSeqID are Make Sequences.
		/// 
		/// The Compile-Seqs of blocks with a SeqId <= s_MaxStandardSeqID are calculated here in this class.
		/// </summary>
		private const int s_MaxStandardSeqID = 3;

		public const int OptimizeShortSeqLenth = 3; // longer sequences acting as blocking points are not joined to work ccording to plan

		/// <summary>
		/// If set, interface dependencies are verified and missing system library elements are restored.
		/// It is set when the selection is a rebuild.
		/// </summary>
		private readonly bool m_VerifyInterfaceDependencies;
		private readonly Action<ICoreObject> m_CollectRecreatedBlock;

		/// <summary>
		/// Allocates all blocks to sequences.
		/// Key=Block
		/// </summary>
		private readonly Siemens.Automation.Basics.Collections.Generic.PEDictionary<Compilable, Sequence> m_AllBlocks;

		/// <summary>
		/// Key = The 'interface root object' of a block instance.
		/// That is the corresponding interface root object from the block instance, e.g. TypeRoot object of a block.
		/// Value is the C# wrapping object of the interface root object. General remark: many block will share the
		/// same interface root instance.
		/// </summary>
		private readonly PEDictionary<ICoreObject, Compilable> m_MapRootToBlock;
		private readonly HashSet<Compilable> m_TRefs;

		/// <summary>
		/// Key = the source root of the usage.
		/// Value = source of Block
		/// </summary>
		private readonly PEDictionary<ICoreObject, List<Compilable>> m_IDBs;

		/// <summary>
		/// Because all IDBs using sequences member blocks, member blocks need to be given to sequences before
		/// final handling of sequences.
		/// </summary>
		private readonly List<ICoreObject> m_LibElementsWithIDB;

		/// <summary>
		/// Default sequence containing elements that can be generated first for compiling FOR faster PCode generation:
		/// Code blocks copied from Sys-Lib, which are used by non-codeblocks, don't use any other (except
		/// from Sys-Lib) and are directly accessed by code blocks
		/// </summary>
		private Sequence m_DefaultSeqLibCodeBlock;

		/// <summary>
		///  Defualt sequence containing IDBs with the source being from Sys-Lib.
		/// </summary>
		private Sequence m_DefaultSeqLibIDB;
		/// <summary>
		/// Default sequence containing all sequences that are *not* generated in first phase,
		/// to wich all entity roots are appended, which don't have a dependency
		/// </summary>
		private Sequence m_DefaultSeq;

		private HashSet<Sequence> m_Seqs;
		private List<KeyValuePair<Compilable,List<Compilable>>> m_DeferredBlocks;
		private int m_NextSeq;
		private int m_StartSeqNo;

		// Preallocated list uses to speed the evaluation for simple blocks.
		private readonly List<Sequence> m_EvalDepList = new List<Sequence>(8);
		private readonly List<Compilable> m_EvalInEmptyGroup = new List<Compilable>(8);

		/// <summary>
		/// detect changes in generator
		/// </summary>
		private CompilableGenerator m_LastGenerator;
		private OptimizeSteps m_OptimizeSteps = OptimizeSteps.All;

		internal MakeContext MakeContext { get; }

		private IBlockCompileSupport BlockCompileSupport { get; }

		/// <summary>
		/// All sequences.
		/// </summary>
		internal HashSet<Sequence> AllSequences { get { return m_Seqs; } }

		/// <summary>
		/// Indicates that a deleted TRef occurs in the input and need to be recreated.
		/// </summary>
		public bool HasDeletedTRef {
			get {
				return m_TRefs.Any(b => b.CoreObject.IsDeleted);
			}
		}

		/// <summary>
		/// Test optimization steps
		/// </summary>
		/// <param name="flag">stage to test</param>
		private bool Has(OptimizeSteps flag) => (m_OptimizeSteps & flag) != 0;

		internal void SetOptimizeSteps(OptimizeSteps steps) => m_OptimizeSteps = steps;

		public BlockSequencer(MakeContext makeContext, Action<ICoreObject> collectRecreatedBlock, int blockCount = 64) : this(blockCount) {
			MakeContext = makeContext;
			m_CollectRecreatedBlock = collectRecreatedBlock;
			BlockCompileSupport = makeContext.PLC.Services.Get<IBlockCompileSupport>();
			m_VerifyInterfaceDependencies = MakeContext.Selection.Rebuild;
		}

		private BlockSequencer(int blockCount = 64) {
			if (blockCount < 0) {
				throw new ArgumentOutOfRangeException("blockCount");
			}

			// store sequencer data in the object using appropriate indexing methods 'PEDictionary' instead of Dictionary
			m_MapRootToBlock = new Siemens.Automation.Basics.Collections.Generic.PEDictionary<Siemens.Automation.ObjectFrame.ICoreObject, Siemens.Welrator.Lang.Make.DOL.Compilable>(blockCount);
			m_AllBlocks = new Siemens.Automation.Basics.Collections.Generic.PEDictionary<Siemens.Welrator.Lang.Make.DOL.Compilable, Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks.Sequence>(blockCount);
			m_DefaultSeqLibCodeBlock = new Sequence(0, m_AllBlocks);
			m_DefaultSeqLibIDB = new Sequence(1, m_AllBlocks);
			m_DefaultSeq = new Sequence(2, m_AllBlocks);

			if (2 != m_DefaultSeq.No) {
				throw new InvalidOperationException("MakeUtilities.DefaultSeqID had been changed");
			}

			if (s_MaxStandardSeqID != (m_DefaultSeq.No + 1)) {
				throw new InvalidOperationException("s_MaxStandardSeqID was not adapted");
			}

			m_Seqs = new HashSet<Sequence> {m_DefaultSeqLibCodeBlock, m_DefaultSeqLibIDB, m_DefaultSeq};
			m_TRefs = new HashSet<Compilable>();
			m_DeferredBlocks = new List<KeyValuePair<Compilable,List<Compilable>>>(32);
			m_IDBs = new PEDictionary<ICoreObject, List<Compilable>>(32);
			m_LibElementsWithIDB = new List<ICoreObject>();

			m_NextSeq = m_DefaultSeq.No + 1;
			m_StartSeqNo = m_NextSeq;
			
		}

		/// <summary>
		/// Creates sequences for all known blocks.
		/// </summary>
		/// <returns>Returns the sequences, (excluding DefaultGroup) sorted by their No.</returns>
		public  List<Sequence> CreateSequences() {

			if (this.m_AllBlocks.Count == 0 && this.m_IDBs.Count == 0) {
				// e.g. if everything is up to date in command block builder.
				return new List<Sequence>();
			}

			HandleDeferredBlocks();

			if (m_LastGenerator == CompilableGenerator.All) { 
				if (Has(OptimizeSteps.SingleSequences)) 
					OptimizeSingleSequences();
				if (Has(OptimizeSteps.CommonSequences)) 
					OptimizeCommonSequences();
				if (Has(OptimizeSteps.TerminalSequences)) 
					OptimizeTerminalSequences();
				if (Has(OptimizeSteps.SingleSequencesFinal))
					OptimizeSingleSequencesFinal();
			}

			return GetResult();
		}

		/// <summary>
		/// Evaluates a block, depending entities for instance blocks, and creates sequences and detects dependency between sequences.
		/// </summary>
		/// <remarks>As needed the objects will be allocated in Sequences.</remarks>
		/// <param name="block">The block.</param>
		public void EvaluateDependencies(Compilable block) {
			ICoreObject sourceRoot = block.CoreObject;
			if (sourceRoot != null) {
				EvaluateDependencies(block, sourceRoot);
			}
		}

		public void EvaluateDependencies(Compilable block, ICoreObject blockCoreObject) {
			ICoreObject root = MakeUtil.GetInterfaceRootObject(blockCoreObject, out var isIDB);
			if (isIDB) {
				ICoreObject sourceRoot = blockCoreObject.GetSourceOfIDB();
				if (sourceRoot != null) {
					if (!m_IDBs.TryGetValue(sourceRoot, out var idbs)) {
						idbs = new List<Compilable>();
						m_IDBs.Add(sourceRoot, idbs);
						if (root.IsRootFromSysLib()) {
							m_LibElementsWithIDB.Add(sourceRoot);
						}
					}

					idbs.Add(block);
					RestoreMissingSysLibElementOfIDB(root);
					return;
				}
			} else if (root.IsRootFromSysLib()) {
				EvaluateLibElement(block, blockCoreObject, root);
				return;
			}

			// count a new block
			m_MapRootToBlock[root] = block;

			List<Compilable> usedBlocks = GetUsedBlocks(blockCoreObject, root);
			if (usedBlocks.Count == 0) {
				m_DefaultSeq.Add(block);
				return;
			}

			EvaluateDependencies(block, usedBlocks);
		}

		private List<Compilable> GetUsedBlocks(ICoreObject blockCoreObject, ICoreObject root, bool recreateTypeLibDependencies = true) {
			List<Compilable> usedBlocks = new List<Compilable>(4);
			bool verifyTypeLibReferences = m_VerifyInterfaceDependencies && recreateTypeLibDependencies && root.IsRootFromTypeLib();

			IEnumerable<ICoreObject> externals = root.EnumerateAllExternals();
			IEnumerable<ICoreObject> references = root.EnumerateAllReferences().Select((b) => b == null ? null : MakeUtil.GetInterfaceRootObject(b, out bool isIDB)).Where((b) => b != null);

			foreach (ICoreObject r in externals.Union(references, new CoreObjectComparer())) {


				if (!m_MapRootToBlock.TryGetValue(r, out Compilable c)) {
					ICoreObject block = r.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
					if (block == null) {
						InterfaceContext contex = r.GetRootContext();
						if (contex.Has(InterfaceContext.LibraryType)) {
							m_MapRootToBlock.Add(r, null);
							RestoreMissingSysLibElement(r, blockCoreObject);
							continue;
						}

						block = r.GetDependentBlockFromRoot(blockCoreObject);
						if (block == null) {

							if (!root.IsRootFromTypeLib()) {
								if (blockCoreObject.IsDataBlockData() &&  contex.IsBlockType(InterfaceContext.DataBlock)) {
									return usedBlocks;
								}
								throw new InvalidOperationException(root.GetName() + ": root of user block, but missing type lib root. Problem in DeleteTypeLibInstance!");
							}

							if (!verifyTypeLibReferences) {
								/* If interfaces are not reinitialized, this may be a BRIVOBEX block with system type instance of type lib.
								   EvaluateDependencies is called for interface verification, so nothing to generate here. */
								m_MapRootToBlock.Add(r, null);
								continue;
							}

						}

						if (block != null) {

							if(block.IsTRef || contex.Has(InterfaceContext.LibraryType) != block.IsLibElement()) {

								if (block.IsLibElement()) {
									m_MapRootToBlock[r] = null;
									continue;
								} else {
									/* TRef and StarterKit are TRefs of so called v3 or v4 system library which have been merged.
									   TRef must be generated and not the library element! */
									CreateCompilableAndStoreInBlocksAndDefaultSequence(block);
								}
							}
						}
					}

					/* not already known, create the compilable block and register it */
					c = CreateCompilable(block);

					m_MapRootToBlock.Add(r, c);

				} else if (c == null) {
					continue;
				}

				if (c.GeneratorId != CompilableGenerator.UnresolvedBlocks) {
					usedBlocks.Add(c);
				}
			}

			return usedBlocks;
		}

		/// <summary>
		/// Create compilable as root for TRef and store it in list of blocks and sequence
		/// </summary>
		/// <param name="block">TRef or StarterKit a DLinkContinue have been assigned to and which need to be generated/replaced</param>
		private Compilable CreateCompilableAndStoreInBlocksAndDefaultSequence(ICoreObject block) {
			Compilable restoredBlock = CreateCompilable(block);
			if (!m_AllBlocks.ContainsKey(restoredBlock)) {
				this.m_DefaultSeq.Add(restoredBlock);
				if (block.IsTRef) m_TRefs.Add(restoredBlock);
			}

			return restoredBlock;
		}

		private Compilable CreateCompilable(ICoreObject blockCoreObject) {
			return MakeContext.GetCompilable(blockCoreObject);
		}

		/// <summary>
		/// Adds a new Block and determines the sequence no.
		/// </summary>
		/// <param name="block">The block.</param>
		/// <param name="usedBlocks">All blocks used by block.</param>
		/// <param name="canMerge">Whether simple dependent sequences may be merged.</param>
		/// <returns>the sequence the block was added to. Null, if <paramref name="usedBlocks"/> includes deferred blocks.</returns>
		internal Sequence EvaluateDependencies(Compilable block,  List<Compilable> usedBlocks, bool canMerge = true) {
			
			List<Sequence> dependentSeqs = m_EvalDepList;
			List<Compilable> elementsInNoGroup = m_EvalInEmptyGroup;

			dependentSeqs.Clear();
			elementsInNoGroup.Clear();

			foreach (Compilable b in usedBlocks) {
				 if (!m_AllBlocks.TryGetValue(b, out Sequence seq)) {
					// Not all blocks are known (e.g.:a TRef in a ForceBlock)
					if (block == b) {
						// An FB can reference itself in a enum type initialization. So this block is not needed.
						continue;
					}

					m_DeferredBlocks.Add(Misc.MakePair(block, usedBlocks));
					return null;
                }

				if (seq == m_DefaultSeq  || seq == null) {
					elementsInNoGroup.Add(b);
				} else if (!dependentSeqs.Contains(seq)) {
					dependentSeqs.Add(seq);
				}
			}

			Sequence group = null;
			if (m_AllBlocks.TryGetValue(block, out Sequence blockSeq) && (blockSeq == m_DefaultSeq || blockSeq.No == 2)) {
				blockSeq = null;
			}

			switch (dependentSeqs.Count) {
			case 1:
				group = dependentSeqs[0];
				goto default;
			case 3:
			case 2:
				if (canMerge && blockSeq == null) {
					group = MergeSimpleSequences(block, dependentSeqs, elementsInNoGroup);
					if (group != null) {
						return group;
					}
				}
				goto default;
			case 0:
			default:
				if (blockSeq != null) {
					blockSeq.AddBefore(block, elementsInNoGroup);
					return blockSeq;
				}

				if (group == null) {
					group = new Sequence(m_NextSeq++, m_AllBlocks);
					m_Seqs.Add(group);
					group.DependsOn(dependentSeqs);
				}
				group.AddRange(elementsInNoGroup);
				group.Add(block);
				return group;
			}
		}

		private Sequence MergeSimpleSequences(Compilable block, List<Sequence> depSeq, List<Compilable> inEmptyGroup) {

			var simpleSeqs = depSeq.Where((s) => s.Length <= 4 && !s.HasNext && !s.HasPrev);
			Sequence singel = null;

			foreach (var s in simpleSeqs.ToList()) {
				depSeq.Remove(s);
				if (singel == null) {
					singel = s;
				} else {
					singel.Merge(s, m_Seqs);
				}
			}

			if (singel == null) {
				return null;
			}

			if (depSeq.Count != 0) {
				if (depSeq.Count == 1) {
					Sequence tmp = singel;
					singel = depSeq[0];
					singel.Merge(tmp, m_Seqs);
					singel.AddRange(inEmptyGroup);
					singel.Add(block);
					return singel;
				} else {
					singel.DependsOn(depSeq);
				}
			}

			singel.AddRange(inEmptyGroup);
			singel.Add(block);

			return singel;
		}

		/// <summary>
		/// Handles the unknown blocks that have been deferred.
		/// Algorithm: Until the deferred blocks have been handled.
		/// Add all deferred blocks to the sequencing.
		/// </summary>
		private void HandleDeferredBlocks() {
			// So speed up handling of deferred blocks, e.g. UDT in technology data blocks which have UDTs and TermsAsConstant
			// which are defered.
			if (m_DeferredBlocks.Count == 0) {
				return;
			}
			m_DeferredBlocks.Reverse();
			int lastCount;
			do {
				List<KeyValuePair<Compilable, List<Compilable>>> lastDeferredBlocks = m_DeferredBlocks;
				m_DeferredBlocks = new List<KeyValuePair<Compilable, List<Compilable>>>(4);

				for (int i = lastDeferredBlocks.Count - 1; i >= 0; i--) {
					KeyValuePair<Compilable, List<Compilable>> p = lastDeferredBlocks[i];
					EvaluateDependencies(p.Key, p.Value);
				}
				lastCount = lastDeferredBlocks.Count;
			} while (m_DeferredBlocks.Count < lastCount);
		}

		/// <summary>
		/// Add sequences with only one dependency to the only predecessor.
		/// This means, that they can be compiled immediately after the predecessor, which is possible because there's no alternative to compile in between.
		/// </summary>
		/// <remarks>
		/// Merges the source/destination sequences, so that single dependent blocks are compiled immediately after the dependent block.
		/// The merge alone does not allow optimized linking, because of additionally required jump.
		/// </remarks>
		private void OptimizeSingleSequences() {

			var singel = m_Seqs.Where(s => (s.NextCount <= 1) && s.HasPrev);
			var singelList = singel.ToList();

			foreach (var seq in singelList) {

				var inOrder = seq.Prev.Where((dep) => (dep.Length <= OptimizeShortSeqLenth) && dep.NextCount == 1).OrderBy((dep) => dep.Length);

				foreach (Sequence dep in inOrder) {
					seq.Prepend(dep, m_Seqs);
				}
			}
		}

		private void OptimizeSingleSequencesFinal() {

			var singel = m_Seqs.Where(s => (s.NextCount == 1) && s.Seq.Count <= 9);

			var singelList = singel.ToList();

			foreach (var seq in singelList) {

				if(seq.HasNext) {
					seq.Next[0].Prepend(seq, m_Seqs);
				}
			}
		}

		private void OptimizeCommonSequences() {

			var singel = m_Seqs.Where(s => (s.Length <= OptimizeShortSeqLenth) && s.NextCount <= 2 && s.HasNext);

			var singelList = singel.ToList();

			foreach (var seq in singelList) {
								
				if (seq.NextCount == 1) {
					// Avoid complexity in next optimization.
					seq.Next[0].Prepend(seq, m_Seqs);
                } else if (seq.NextCount == 2) {
					/*
					  Combine 2 sequences, one with 2 successors and the other with at least one predecessor.
					  This combination will rearrange the sequences in a way so that
					  OptimizeToSequencesTo will connect one branch after the other so that no additional jump or ENDJUMP needs to be generated, e.g.:
					  Sequences: Seq1 dependson: Seq2, Seq3
                                 Seq5 dependson: Seq1
                                 Seq7 dependson: Seq3
                                 Seq10 dependson: Seq1

					  Combined to:
										Seq1
									     / \
										/   \
									  Seq2  Seq5
									   |
									   |
									  Seq3
									   |
									  Seq7
									   |
									  Seq10

					  With this rearrangement the compile seqs will look like 1 2 3 7 10 5 instead of 1 5 2 3 7 10
					*/

					Sequence seq1 = seq.Next[0];
					Sequence seq2 = seq.Next[1];
					if ((seq2.PrevCount != 2 && seq1.NextCount > 1) || !seq1.Next.Contains(seq2)) {
						if ((seq1.PrevCount == 2 || seq2.NextCount <= 1) && seq2.Next.Contains(seq1)) {
							// seq1 follows seq2, so exchange them.
							Misc.Swap(ref seq1, ref seq2);
						} else if (seq2.PrevCount > 1 && seq1.IsPredecessorOf(seq2)) {
							Merge3SequencesPartly(seq, seq1, seq2);
							continue;
						} else if (seq1.PrevCount > 1 && seq2.IsPredecessorOf(seq1)) {
							Merge3SequencesPartly(seq, seq2, seq1);
							continue;
						} else  if (seq1.Length < seq2.Length)  {
							// all similar - take shorter first
							// otherwise   all same length that is only one block
							Misc.Swap(ref seq1, ref seq2);
						}
					}
					seq1.Prepend(seq, m_Seqs);
					seq2.Prepend(seq1, m_Seqs);

				}
			}
		}

		// 3 succcessors of a sequence
		//  shortSeq has one pred and relatively short, so it will not increase the size of the attached big sequence significantly
		// 3rd successor will be shared between the first successors, but the first successor has more than 1 pred, so
		// we need to fork the seq branches.
		private void Merge3SequencesPartly(Sequence shortSeq,  Sequence n1, Sequence n2) {
			// eliminate shortSeq -> n2 (the problem is that the pred(s) of n2 are compiled afterwards)
			shortSeq.ReleaseDependency(n2);

			// ensure a new pred-free seq has been created. This will be attached after n1 which means in this scope
			// after shortSeq.
			if (n2.PrevCount == 1) {
				n2.Prepend(n2.Prev[0], m_Seqs);
			}

			// append shortSeq (exactly the sequence with single pred) to one (not both!) of the two pred
			n1.Prepend(shortSeq, m_Seqs);
		}

		private void OptimizeTerminalSequences() {

			bool trace = CTrace.HasLevel(TC.BlockSequencer, CTrace.Level.Verbose);
			var nextLevel = MergeTerminalSequencesWithSamePrev();
			MergeTerminalSequencesWithPartialPrev(nextLevel);
		}


		private ICollection<Sequence> MergeTerminalSequencesWithSamePrev() {
			// All terminal sequences with same pred and pred required once are merged here.
			// But large sequences are not merged so far.

			var terminalSeqs = m_Seqs.Where(s => !s.HasNext && s.HasPrev && s.Length <= OptimizeShortSeqLenth);

			var termList = terminalSeqs.ToList();
			var shortSeqs = new PEDictionary<Sequence, Sequence>(new PrevComparer());

			foreach (var seq in termList) {
				seq.Prev.Sort((x, y) => x.No.CompareTo(y.No));
				Sequence next;

				if (!shortSeqs.TryGetValue(seq, out next)) {
					shortSeqs.Add(seq, seq);
				} else {
					next.Prepend(seq, m_Seqs);
				}
			}


			// recursive application in next level
			var nextLevel = shortSeqs.Values;
			
			// then try to appent Terminal sequences with partial match of prev
			return nextLevel;
		}

		private void MergeTerminalSequencesWithPartialPrev(ICollection<Sequence> terminalSeqs) {

			// new loop with short sequences witch prev sequences
			var prevCounts = terminalSeqs.Where(s => 2 <= s.PrevCount && s.PrevCount < 6).OrderBy(s => s.PrevCount);
			var sortedByPrevCount = prevCounts.ToList();

			// sequences with most predecessors are handled first.
			int i = sortedByPrevCount.Count;
			while (--i >= 0) {

				var entry = sortedByPrevCount[i];

				if (entry.Prev.Count > 4) {
					continue;
				}

				for (int j = i + 1; j < sortedByPrevCount.Count; j++) {
					// compre all with large number pred > actual seq
					var candidate = sortedByPrevCount[j].Prev;

					// One optimization is exclusion of sequence with the same count (pred unable contain both)
					// If candidate is the bigger then entry is a subset of.
					if (candidate.Count == entry.Prev.Count) {
						continue;
					}

					// do not use list.Contains becuase it iterates from beginning
					bool contains = true;
					foreach(var p in entry.Prev) {
						contains = candidate.BinarySearch(p, BlockSequencer.Comparer.Instance) >= 0;
						if (!contains) {
							break;
						}
					}

					if (contains) {
						sortedByPrevCount[j].Prepend(entry, m_Seqs);
						break;
					}
				}
			}
		}

		private List<Sequence> GetResult() {
			List<Sequence> res = new List<Sequence>(m_Seqs.Count);
		
			Append(res, m_DefaultSeqLibCodeBlock);
			Append(res, m_DefaultSeqLibIDB);
			Append(res, m_DefaultSeq);

			int cnt = res.Count;
			SortAndAppendSequences(res);

			// Number all sequences
			int seqNo = m_StartSeqNo;
			foreach (Sequence seq in res.Skip(cnt)) {
				seq.No = ++seqNo;
			}

			ValidateSeqDependencies(res);
			m_NextSeq = seqNo + 1;

			return res;
		}

		private void SortAndAppendSequences(List<Sequence> res) {
			List<Sequence> finalseqs = new List<Sequence>(32);

			foreach (Sequence seq in m_Seqs.OrderBy(s => s.No)) {

				ValidateNextSeqsContainsElements(seq);

				if (!seq.HasPrev) {
					// no suggested sequences need to be compiled...
					Append(res, seq);
				} else if (!seq.HasNext) {
					Append(finalseqs, seq);
				}

			}

			// All pred sequences are added. If the remaining seqs have no pred, they depends from may be alreay added pred.
			int i = 1000;
			do {
				foreach (Sequence seq in m_Seqs.OrderBy(s => s.Prev.Count)) {
					bool noPredMissing = true;
					foreach (var pred in seq.Prev) {
						if (m_Seqs.Contains(pred)) {
							if (seq == pred) {
								throw new InvalidOperationException($"Recursion error!  Seq {seq} references itself");
							}
							noPredMissing = false;
							break;
						}
					}

					if (noPredMissing) {
						Append(res, seq);
					}
				}

				if (--i == 0) {
					throw new InvalidOperationException("abort endless loop");
				}

			} while (m_Seqs.Count > 0);

			res.AddRange(finalseqs);
			
			// now all seqs are moved into res
		}

		private void Append(List<Sequence> res, Sequence seq) {
			if (seq.Length > 0)
				res.Add(seq);
			m_Seqs.Remove(seq);
		}


		// checks for zero length sequences
		// must not depend on any zero length sequence
		internal static void ValidateNextSeqsContainsElements(Sequence seq) {
			if (!seq.HasNext) {
				return;
			}
			foreach (Sequence nextseq in seq.Next) {
				if (nextseq.Length == 0)
					throw new InvalidOperationException(string.Format("seq {0} has no elements. That may indicate an invalid merge. Activate tracing for investigation", nextseq.No));
			}
		}

		// checks correct sorting 
		internal static void ValidateSeqDependencies(List<Sequence> res) {
			foreach (Sequence seq in res) {
				if (seq.HasNext) {
					foreach (Sequence nextseq in seq.Next) {
						if (nextseq.No < seq.No) {
							throw new InvalidOperationException(string.Format("seq {0} references a sequence in front {1}. Activate tracing for investigation", seq.No, nextseq.No));
						}
					}
				}
			}
		}

		private void EvaluateLibElement(Compilable block, ICoreObject libElement, ICoreObject root) {
			m_MapRootToBlock[root] = null;

			switch (libElement.GetBlockType()) {
			case BlockClass.OB:
			case BlockClass.FCD_BRIVOBEX:
			case BlockClass.OB_BRIVOBEX:
				// If upgrade is running then versions must not be used. The entire system library behind TopologyRoot must be used.
				ResetMakeLevel(libElement);
				break;
			case BlockClass.FB_BRIVOBEX:
			case BlockClass.FC_BRIVOBEX:
				return; // in case of BRIVOBEX we do stop here. There is not resetting of makelevel
			default:
				m_DefaultSeqLibCodeBlock.Add(block);
				break;
			}

			if (this.m_VerifyInterfaceDependencies) {
				GetUsedBlocks(libElement, root);
			}

			return;
		}


		private void RestoreMissingSysLibElement(ICoreObject externalRoot, ICoreObject block) {
			if (!this.m_VerifyInterfaceDependencies) return;

			VELVOTROInfo plc = MakeContext.PLC;
			ICoreObject libElementBlock = externalRoot.GetDependentBlockFromRoot(plc.ControllerTarget);
			if (libElementBlock != null) return;

			IInterfaceLibraryData libData = externalRoot.GetAttributeSet< IInterfaceLibraryData>();
			libElementBlock = InterfaceModelHelper.CopyLibElementToProject(libData, block, plc);
			if (libElementBlock == null) {
				return;
			}

			if (libElementBlock.IsCodeBlockData()) {
				m_CollectRecreatedBlock?.Invoke(libElementBlock);
				return;
			}

			ResetMakeLevel(libElementBlock);
		}

		private void RestoreMissingSysLibElementOfIDB(ICoreObject rootOfIDB) {
			if (!m_VerifyInterfaceDependencies) return;

			if (!InterfaceModelHelper.IsRootFromSysLib(rootOfIDB)) {
				return;
			}

			ICoreObject libElement = rootOfIDB.GetFirstLinkedObject(InterfaceVersionRootData.UsedParts);

			m_MapRootToBlock[libElement] = null; //enter definitly into list

			RestoreMissingSysLibElement(libElement, null);
		}

		private static void ResetMakeLevel(ICoreObject libElement) {
			MakeUtilities.ForceMakeLevel(libElement, MakeLevel.Default);
		}

		/// <returns>a list of Compilable that need to be processed from make, or null if the selection is no rebuild. </returns>
		public PEList<Compilable> StoreSequences(List<Sequence> sequences, PEHashSet<ICoreObject> generatedIDBs, out int nextCompileSeq) {

			nextCompileSeq = 4;
			if (generatedIDBs == null) {
				generatedIDBs = new PEHashSet<ICoreObject>();
			}
			MakeSelection scenario = MakeContext.Selection;

			// only a rebuild collects the blocks to be processed.
			PEList<Compilable> result = scenario.Rebuild == false ? null :
			 new PEList<Compilable>(m_AllBlocks.Count);

#if DEBUG
			DumpResult(sequences);
#endif

			// assign SeqIDs in List order
			foreach (Sequence seq in sequences) {
				if (seq.No <= s_MaxStandardSeqID) {
					// Special handling of standard sequences
					foreach (Compilable cb in seq.Seq) {
						SetSeqId(cb, seq.No, result, generatedIDBs);
					}

					// Handle member blocks of library element where its block was not empty:
					// assign result of sequence to IDB which uses sequence member blocks
					foreach (ICoreObject key in m_LibElementsWithIDB) {
						if(m_IDBs.TryGetValue(key, out var list)) {
							m_IDBs.Remove(key); // don't handle it again with special SeqID below.
							SetSeqIdOfIDBs(list, 1, result, generatedIDBs);
						}
					}
				} else {

					Compilable lastBlock = null;
					// the first block of a make sequence gets step 8
					int seqId = (seq.No << 16) + 8;

					foreach (Compilable cb in seq.Seq) {
						SetSeqId(cb, seqId, result, generatedIDBs);
						seqId += 8;
						lastBlock = cb;
					}

					if (seq.HasNext && lastBlock != null) {
						MakeUtil.SetNextCompileSeq(lastBlock.CoreObject, seq.Next);
					}

					nextCompileSeq = seq.No + 1;
				}
			}

			foreach (var kvp in m_IDBs) {
				ICoreObject root = kvp.Key;

				// this.m_IDBs has no information about source root if it is an recreated LibElement with new root and block
				if (root.IsDeleted) {
					root = kvp.Value[0].CoreObject.GetSourceOfIDB();
				}

				int usageSeqID = MakeUtilities.GetMakeSeqID(root);
				if (usageSeqID != -1)
					usageSeqID++;
				SetSeqIdOfIDBs(kvp.Value, usageSeqID, result, generatedIDBs);
			}

			return result;
		}

		private void SetSeqId(Compilable block, int seqId, PEList<Compilable> result, PEHashSet<ICoreObject> generatedIDBs) {
			if (m_TRefs.Contains(block)) {
				// Is generated within PLC point of view for sequencing.
				// Formally sequencing must work with TRef-Instances.
				MakeUtil.SetSeqIDForTRef(block.CoreObject, seqId);
				return;
			}

			if (block.CoreObject.IsDeleted) {
				MakeUtilities.ForceRecreateMakeSequenceOnTarget(MakeContext.PLC.ControllerTarget);
				return;
			}

			MakeUtil.SetSeqID(block.CoreObject, seqId);
			result?.Add(block);

			if (result != null && m_IDBs.TryGetValue(block.CoreObject, out var list)) {
				// remove so that it won't be handled at a later stage e.g. for defered block handling
				m_IDBs.Remove(block.CoreObject);
				SetSeqIdOfIDBs(list, seqId + 1, result, generatedIDBs);
			}
		}

		private static void SetSeqIdOfIDBs(List<Compilable> idbs, int seqId, PEList<Compilable> result, PEHashSet<ICoreObject> generatedIDBs) {
			foreach (Compilable idb in idbs) {
				if (!generatedIDBs.Contains(idb.CoreObject)) {
					result?.Add(idb);
					MakeUtil.SetSeqID(idb.CoreObject, seqId);
				}
			}
		}

		/// <summary>
		/// Comparer to compare sequences by their predecessors.
		/// </summary>
		private sealed class PrevComparer : IEqualityComparer<Sequence> {
			public bool Equals(Sequence x, Sequence y) {
				return x.Prev.SequenceEqual(y.Prev);
			}
			public int GetHashCode(Sequence obj) {
				int result = 0;
				foreach (Sequence s in obj.Prev) {
					result = ( result * 397 ) ^ s.No;
				}
				return result;
			}
		}

		/// <summary>
		/// Comparer to compare sequences by no.
		/// </summary>
		private sealed class Comparer : IComparer<Sequence> {
			public static Comparer Instance {
				get { return new Comparer(); }
			}
			public int Compare(Sequence x, Sequence y) {
				return x.No.CompareTo(y.No);
			}
		}

		[Conditional("DEBUG")]
		[ExcludeFromCodeCoverage]
		private static void DumpResult( ICollection<Sequence> sequences, string comment = null) {

			bool getStatistics = comment == null;
			var seqsWithNext = getStatistics ? sequences.Where(s => s.HasNext || s.HasPrev) : sequences.Where(s => s.HasNext);
			var withNext = seqsWithNext.ToList();

			foreach (Sequence seq in withNext) {
				string nextStr;
				if (seq.Next.Count == 1) {
					nextStr = "(#1) " + seq.Next[0].No + "(#" + seq.Next[0].Length + ")";
				} else if (seq.Next.Count <= 15) {
					nextStr = "(#" + seq.NextCount + ") " + string.Join(", ", seq.Next.OrderBy(s => s.No).Select(s => s.No + "(#" + s.Length + ")").ToList());
				} else {
					nextStr = "(#" + seq.NextCount + ") " + string.Join(", ", seq.Next.OrderBy(s => s.No).Select(s => s.No ).ToList());
				}

				if (getStatistics) {
					nextStr = nextStr + " -- " + string.Join(", ", seq.Prev.OrderBy(s => s.No).Select(s => s.No).ToList());
				}
			}
		}

		/// <summary>
		/// Prepares stage for the next generator by moving the sequence numbers to the next multiple of 200.
		/// <para>This method sets <see cref="m_LastGenerator"/> as well</para>
		/// </summary>
		/// <param name="generator">generator</param>
		/// <exception cref="ArgumentNullException">generator==null</exception>
		/// <exception cref="InvalidOperationException">generator did run before</exception>
		public void PrepareGeneratedBlocksPhase(ICompilableGenerator generator) {

			if (generator == null) {
				throw new ArgumentNullException(nameof(generator));
			}

			if (m_LastGenerator == generator.GeneratorId) {
				throw new InvalidOperationException($"Same generator again: {generator.GeneratorId}");
			}

			this.m_LastGenerator = generator.GeneratorId;

			// leave all PCode blocks
			m_NextSeq = ((m_NextSeq + 200 - 1) / 200) * 200 + 1;
			m_StartSeqNo = m_NextSeq;

			m_DefaultSeq = new Sequence(m_NextSeq - 1, m_AllBlocks);
			m_IDBs.Clear();

			m_Seqs = new HashSet<Sequence> { m_DefaultSeqLibCodeBlock, m_DefaultSeqLibIDB, m_DefaultSeq };
		}

		public void CollectGeneratedBlock(Compilable block) {
			EvaluateDependencies(block);
		}

		public static void AddDependency(ICoreObject block, ICoreObject externalType) {

			int blockGroups = MakeUtilities.GetMakeSequenceCount(block);
			if (blockGroups < 0) {
				// custom code is not regenerated for optimized sequences.
				MakeUtil.SetSeqID(block, -1);
				return;
			}
			bool success = AddDependency(block, externalType, (ushort)Math.Max(blockGroups, 4));
			if (!success) {
				MakeUtil.SetSeqID(block, -1);
				// it is necessary to generate this block because external type is "below" this block.
				MakeUtilities.ForceRecreateMakeSequenceOnTarget(block);
			}
		}

		public static void ResortIntoSequence(ICoreObject block, List<int> proposedSeqIDs) {
			int seqIDBlock = MakeUtilities.GetMakeSeqID(block);
			ushort seqNoBlock = MakeUtilities.GetSeqNo(seqIDBlock);
			if (seqNoBlock == 0 && proposedSeqIDs.Count > 0) {
				int commonSeqId = proposedSeqIDs[0];
				for(int i = 1; i < proposedSeqIDs.Count; ++i) {
					if (proposedSeqIDs[i] != commonSeqId) {
						commonSeqId = 0;
						break;
					}
				}

				if (commonSeqId != 0) {
					SetSeqID(block, commonSeqId);
					return;
				}
			}

			// if interface doesn't have seq no the situation for this block is unclear - don't update til all deps are known
			MakeUtil.SetSeqID(block, -1);
			MakeUtilities.ForceRecreateMakeSequenceOnTarget(block);
		}

		private static bool AddDependency(ICoreObject block, ICoreObject externalType, ushort nextFreeSeq) {

			int idSeq = MakeUtilities.GetMakeSeqID(externalType);

			if (idSeq == -1) {
				return false;
			}

			// if source block (block which will be generated) has no seq id
			// - will be done by another task ( and is not recreated by make)
			// - the node is not registered with any predecessors.
			int idBlock = MakeUtilities.GetMakeSeqID(block);

			ushort seqBlock = MakeUtilities.GetSeqNo(idBlock);
			ushort seqExt = MakeUtilities.GetSeqNo(idSeq);

			if (seqExt > seqBlock) {
				return TryAppendDependency(block, seqBlock, idSeq);
			} else if (seqExt < seqBlock) {
				// available after codeblocks
				return seqExt == 0  && MoveToGroup(idBlock, externalType);
			} else { // both have same sequence
				if (seqBlock == 0) {
					// add new sequence - code block need to have a seqid to make this working

					return CreateNewSequenceFromDefault(block, externalType, nextFreeSeq);
				} else {
					// move behin (available)
					return (idSeq < idBlock);
				}
			}
		}

		private static bool TryAppendDependency(ICoreObject block, ushort seqNo, int usedSeqID) {
			if (seqNo == 0) {
				SetSeqID(block, usedSeqID + 1);
				return true;
			}

			return false;
		}

		private static bool MoveToGroup(int usedSeqID, ICoreObject externalType) {
			int candidate = usedSeqID - 1;
			if (candidate < 0) {
				return false;
			}
			SetSeqID(externalType, candidate);
			return true;
		}

		private static bool CreateNewSequenceFromDefault(ICoreObject block, ICoreObject externalType, ushort nextFreeSeq) {
			int blockSeqID = MakeUtilities.MakeSeqID(nextFreeSeq, 8);
			SetSeqID(externalType, blockSeqID);
			SetSeqID(block, blockSeqID + 8);
			MakeUtilities.SetMakeSequenceCount(block, nextFreeSeq + 1);
			return true;
		}

		private static void SetSeqID(ICoreObject block, int seqID) {
			MakeUtil.SetSeqID(block, seqID);
			++seqID;
			foreach (IDataBlock idb in block.EnumerateIDBs()) {
				MakeUtil.SetSeqID(idb.CoreObject, seqID);
			}
		}

		[Conditional("DEBUG")]
		[ExcludeFromCodeCoverage]
		private static void TraceDebug(string format, params object[] args) {
		}

		[Conditional("DEBUG")]
		[ExcludeFromCodeCoverage]
		private static void TraceVerb(string format, params object[] args) {
		}
	}
}
