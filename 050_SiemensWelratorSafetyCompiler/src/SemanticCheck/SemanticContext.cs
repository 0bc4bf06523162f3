/*
 * Carries the state that semantic checks share while they walk a cpu, its plain trees, blocks and
 * networks, and supplies the feedback section that errors are reported under. Each setter of
 * CurrentCpu, CurrentPlainTree, CurrentFBlock and CurrentNetwork stores a lazily built feedback
 * entry for its level. Section returns the entry for the level that SemanticContextSectionType
 * selects. A level's entry is built on first read from the current values at that moment, so the
 * levels must be set from the top down before a lower entry is read. The context also caches plain
 * source block contents per block and answers comm-block caller lookups through Analyzer.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
	internal class SemanticContext : ISemanticContext
	{
		private IFCpu m_CuurentFCpu;
		private IPlainTree m_CurrentPlainTree;
		private IFBlock m_CurrentFBlock;
		private IFNet m_CurrentFNet;
		/// <summary>
		/// Replaced on every CurrentNetwork assignment and null until the first one, so reading
		/// CurrentNetworksDisplayNumber before then throws NullReferenceException.
		/// </summary>
		private Lazy<int> m_NetworkDisplayNumber;
		private HashSet<IFBlock> m_MainSafetyBlocks = new HashSet<IFBlock>();
		/// <summary>
		/// Keyed by block and never cleared, even when CurrentPlainTree changes, so a block keeps
		/// the first content found for it.
		/// </summary>
		private readonly IDictionary<IFBlock, IPlainSourceBlockContent> m_SourceBlockContentCache = new Dictionary<IFBlock,IPlainSourceBlockContent>();


		//Map for faster access to already existing entries
		private readonly IDictionary<SemanticContextSectionType, Lazy<IFeedbackEntry>> m_FeedbackEntries;

		public IFeedbackEntry Section
		{
			get { return  GetFeedbackEntryFor(SemanticContextSectionType);}
		}

		private IFeedbackEntry GetFeedbackEntryFor(SemanticContextSectionType contextSectionType)
		{
			// Throws KeyNotFoundException if the setter for that level has not run yet. Once
			// computed, a value stays until the setter replaces the entry.
			return m_FeedbackEntries[contextSectionType].Value;
		}

		public IFCpu CurrentCpu
		{
			get { return m_CuurentFCpu; }
			set
			{
				m_CuurentFCpu = value;
				// The lambda reads CurrentCpu when the entry is first read, not at assignment, and
				// false makes this Lazy non-thread-safe.
				Lazy<IFeedbackEntry> lazyLoadEntry = new Lazy<IFeedbackEntry>(() => FeedbackEntryFactory.CreateCpuSection(FeedbackType.Error, CurrentCpu), false);
				AddorUpdateFeedbackEntriesFor(SemanticContextSectionType.Cpu, lazyLoadEntry);
				// Collects the MainSafetyBlock of each Runtimegroup in the failsafe program that
				// has one, while a null cpu gives an empty set.
				m_MainSafetyBlocks = value == null ? 
					Enumerable.Empty<IFBlock>().ToHashSet() : 
					value.FailsafeProgram.Runtimegroups.Select(t => t.MainBlocks).Where(t=> t.HasMainSafetyBlock).Select(t => t.MainSafetyBlock).ToHashSet();
			}
		}

		public IEnumerable<IFBlock> MainSafetyBlocks { get { return m_MainSafetyBlocks; } }

		public IFRuntimegroup FRuntimegroup
		{
			// Throws NullReferenceException while CurrentPlainTree is null, and the Runtimegroup
			// and Block entries both read it when first evaluated.
			get { return m_CurrentPlainTree.Runtimegroup; }
		}

		public IPlainTree CurrentPlainTree
		{
			get { return m_CurrentPlainTree; }
			set
			{
				m_CurrentPlainTree = value;
				Lazy<IFeedbackEntry> lazyLoadEntry = new Lazy<IFeedbackEntry>(()=> FeedbackEntryFactory.CreateRuntimegroupSection(FeedbackType.Error, FRuntimegroup), false);
				AddorUpdateFeedbackEntriesFor(SemanticContextSectionType.Runtimegroup, lazyLoadEntry);
			}
		}

		public IFBlock CurrentFBlock
		{
			get
			{
				return m_CurrentFBlock;
			}
			set
			{
				m_CurrentFBlock = value;
				// Unlike the other levels, this Lazy uses the default thread-safe mode.
				Lazy<IFeedbackEntry> lazyLoadEntry = new Lazy<IFeedbackEntry>(() => FeedbackEntryFactory.CreateBlockSection(FeedbackType.Error, CurrentFBlock, FRuntimegroup));
				AddorUpdateFeedbackEntriesFor(SemanticContextSectionType.Block, lazyLoadEntry);
			}
		}

		public IFNet CurrentNetwork
		{
			get
			{
				return m_CurrentFNet;
			}
			set
			{
				m_CurrentFNet = value;
				// The display number is read from the net only on first access, so it reflects the
				// net that is current at that time.
				m_NetworkDisplayNumber = new Lazy<int>(() => CurrentNetwork.NetworkDisplayNumber, false);
				// The parent Block entry, CurrentFBlock and CurrentNetwork are all read when this
				// entry is first evaluated, not when the network is assigned.
				Lazy<IFeedbackEntry> lazyLoadEntry = new Lazy<IFeedbackEntry>(()=> FeedbackEntryFactory.CreateNetworkSection(CurrentNetwork, CurrentFBlock, GetParentFeedbackEntryFor(SemanticContextSectionType.Network)), false);
				AddorUpdateFeedbackEntriesFor(SemanticContextSectionType.Network, lazyLoadEntry);
			}
		}

		public int CurrentNetworksDisplayNumber
		{
			get { return m_NetworkDisplayNumber.Value; }
		}

		public IFNode CurrentNode { get; set; }

		public SemanticContextSectionType SemanticContextSectionType { get; set; }
		
		private IFeedbackEntry GetParentFeedbackEntryFor( SemanticContextSectionType semanticContextSectionType)
		{
			// Maps Runtimegroup to Cpu, Block to Runtimegroup and Network to Block, and any other
			// value, such as Cpu, throws.
			var parentSemanticContextSectionType = (semanticContextSectionType == SemanticContextSectionType.Runtimegroup) ? SemanticContextSectionType.Cpu :
				(semanticContextSectionType == SemanticContextSectionType.Block) ? SemanticContextSectionType.Runtimegroup :
				(semanticContextSectionType == SemanticContextSectionType.Network) ? SemanticContextSectionType.Block : 
				throw new InvalidOperationException("Invalid semanticContextSectionType");

			return GetFeedbackEntryFor(parentSemanticContextSectionType);
		}

		private void AddorUpdateFeedbackEntriesFor(SemanticContextSectionType semanticContextSectionType, Lazy<IFeedbackEntry> feedbackEntry)
		{
			if (m_FeedbackEntries.ContainsKey(semanticContextSectionType))
			{
				m_FeedbackEntries[semanticContextSectionType] = feedbackEntry;
				return;
			}
			m_FeedbackEntries.Add(semanticContextSectionType, feedbackEntry);
		}

		public ITreeEnumeration PlainTrees { get; set; }

		public ISemanticAnalyzer Analyzer { get; set; }

		public uint MaxPathNumber { get; set; }

		public List<SemanticNetworkInfo> NetworkInfos { get; }

		public List<string> UsedRcvInputParameters { get; }

		public SemanticContext()
		{

			NetworkInfos = new List<SemanticNetworkInfo>();
			UsedRcvInputParameters = new List<string>();
			m_FeedbackEntries = new Dictionary<SemanticContextSectionType, Lazy<IFeedbackEntry>>();
		}

		public IPlainSourceBlockContent GetKopFupContent()
		{
			return GetKopFupContent(CurrentFBlock);
		}

		/// <summary>
		/// Looks in the cache first, then among all code blocks of the current plain tree, matching
		/// each one's FPlainSourceBlock.FBlock against the block. Only a successful search is
		/// cached.
		/// </summary>
		public IPlainSourceBlockContent GetKopFupContent(IFBlock fBlock)
		{
			if (fBlock == null)
				throw new ArgumentNullException(nameof(fBlock));

			// A current plain tree is required even when the block is already cached, because this
			// check runs before the cache lookup.
			if (CurrentPlainTree == null)
				throw new ArgumentException(nameof(CurrentPlainTree));

			IPlainSourceBlockContent plainSourceBlockContent;
			if (m_SourceBlockContentCache.TryGetValue(fBlock, out plainSourceBlockContent)) return plainSourceBlockContent;

			// SingleOrDefault throws InvalidOperationException if two code blocks match, and no
			// match leads to the exception below.
			plainSourceBlockContent =
				CurrentPlainTree.GetAllCodeBlocks().SingleOrDefault(
					t => fBlock.Equals(t.FPlainSourceBlock.FBlock));
			if(plainSourceBlockContent == null)
				throw new InvalidOperationException("No plain source block content in call tree for fblock "+fBlock.BlockName+".");

			m_SourceBlockContentCache.Add(fBlock, plainSourceBlockContent);

			return plainSourceBlockContent;
		}

		public bool IsExplicitCommBlockCaller(IFBlock calledBlock)
		{
			// Analyzer must be set first, or this throws NullReferenceException.
			return Analyzer.ExplicitCommBlockCaller.ContainsKey(calledBlock);
		}

		public BlockName GetExplicitCommBlockCallerBlockName(IFBlock calledBlock)
		{
			BlockName result;
			// A block that is not present throws instead of returning a default, which is why
			// callers check IsExplicitCommBlockCaller first.
			if (Analyzer.ExplicitCommBlockCaller.TryGetValue(calledBlock, out result)) return result;

			throw new InvalidOperationException($"ExplicitCommBlockCallers doesn´t contain block {calledBlock.Name}. Call 'IsExplicitCommBlockCaller' prior to call this method");
		}
	}
}
