/*
 * Resolves named members of a correction data block's compile interface by number and groups the
 * children of array members into nested dictionaries, caching every result. GetValueMember and
 * GetEntriesMember each build a child name from a number and look it up once. GetMemberDictionary
 * groups an array member's children by their last two array indices on first use. Structures
 * created here receive this object as their lookup, so they share these caches.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class CorrectionDbValueOverview : ICorrectionDbValueOverview, ICorrectionDbValueOverviewLookup
	{
		private readonly ICompileInterface m_CompileInterface;

		private readonly Dictionary<uint, ICompileInterfaceMember> m_DbValues = new Dictionary<uint, ICompileInterfaceMember>();

		private readonly Dictionary<uint, ICompileInterfaceMember> m_DbEntries = new Dictionary<uint, ICompileInterfaceMember>();

		/// <summary>
		/// Per array member, outer index to inner index to member array, filled lazily by
		/// GetAccessGroupDictionary.
		/// </summary>
		private readonly Dictionary<ICompileInterfaceMember, Dictionary<int, Dictionary<int, ICompileInterfaceMember[]>>> m_GroupedArrays = new Dictionary<ICompileInterfaceMember, Dictionary<int, Dictionary<int, ICompileInterfaceMember[]>>>();

		public CorrectionDbValueOverview(IFDataBlock correctionDataBlock)
		{
			if (correctionDataBlock == null)
			{
				throw new ArgumentNullException(nameof(correctionDataBlock));
			}
			m_CompileInterface = correctionDataBlock.CompileInterface;
			BlockByteLength = correctionDataBlock.BlockInterface.ByteLength;
		}

		/// <summary>
		/// On a cache miss, builds the name with nameCreator and stores the compile interface's
		/// result, so each name is resolved once per number.
		/// </summary>
		private ICompileInterfaceMember GetEntry(IDictionary<uint, ICompileInterfaceMember> dictionary, uint number, Func<uint, string> nameCreator)
		{
			if (!dictionary.TryGetValue(number, out var value))
			{
				string childName = nameCreator(number);
				value = m_CompileInterface.GetChildByName(childName);
				dictionary.Add(number, value);
			}
			return value;
		}

		private Dictionary<int, Dictionary<int, ICompileInterfaceMember[]>> GetAccessGroupDictionary(ICompileInterfaceMember arrayMember)
		{
			if (!m_GroupedArrays.TryGetValue(arrayMember, out var value))
			{
				value = CreateAccessGroupDictionary(arrayMember);
				m_GroupedArrays.Add(arrayMember, value);
			}
			return value;
		}

		/// <summary>
		/// Needs each outer index, and each inner index within it, to arrive in one contiguous run;
		/// a run that reappears later makes Dictionary.Add throw. For children a,b,c,d with last
		/// indices [0,0],[0,0],[0,1],[1,0] the result is {0:{0:[a,b],1:[c]},1:{0:[d]}}.
		/// </summary>
		private Dictionary<int, Dictionary<int, ICompileInterfaceMember[]>> CreateAccessGroupDictionary(ICompileInterfaceMember arrayMember)
		{
			Dictionary<int, Dictionary<int, ICompileInterfaceMember[]>> dictionary = new Dictionary<int, Dictionary<int, ICompileInterfaceMember[]>>();
			// Deferred store of the previous inner group; a no-op at first, so an array with no
			// children yields an empty dictionary.
			Action action = delegate
			{
			};
			int outerIndex = -1;
			int innerIndex = -1;
			List<ICompileInterfaceMember> groupMembers = null;
			Dictionary<int, ICompileInterfaceMember[]> innerDictionary = null;
			foreach (ICompileInterfaceMember child in arrayMember.Children)
			{
				int[][] arrayIndices = child.ArrayIndices;
				// The last index set must hold at least two entries: outer, then inner.
				int[] lastIndices = arrayIndices[arrayIndices.Length - 1];
				int childOuterIndex = lastIndices[0];
				int childInnerIndex = lastIndices[1];
				if (childOuterIndex != outerIndex)
				{
					innerIndex = -1;
					outerIndex = childOuterIndex;
					groupMembers = null;
					// A new outer index always starts a new inner group, even if the inner value
					// equals the previous one, because innerIndex is reset.
					innerDictionary = new Dictionary<int, ICompileInterfaceMember[]>();
					dictionary.Add(outerIndex, innerDictionary);
				}
				if (childInnerIndex != innerIndex)
				{
					// Stores the group that just ended before a new one starts.
					action();
					innerIndex = childInnerIndex;
					groupMembers = new List<ICompileInterfaceMember>();
					// Locals pin this group's list, dictionary and key for the closure while the
					// loop variables move on.
					List<ICompileInterfaceMember> currentList = groupMembers;
					Dictionary<int, ICompileInterfaceMember[]> currentDictionary = innerDictionary;
					int currentInner = innerIndex;
					action = delegate
					{
						currentDictionary.Add(currentInner, currentList.ToArray());
					};
				}
				groupMembers.Add(child);
			}
			// Stores the final group, which no later index change would flush.
			action();
			return dictionary;
		}

		public ICompileInterfaceMember GetValueMember(uint number)
		{
			return GetEntry(m_DbValues, number, CodedProtectionIdAccess.GetDbValuesName);
		}

		public ICompileInterfaceMember GetEntriesMember(uint number)
		{
			return GetEntry(m_DbEntries, number, CodedProtectionIdAccess.GetDbEntriesName);
		}

		public int BlockByteLength { get; }

		public Dictionary<int, ICompileInterfaceMember[]> GetMemberDictionary(ICompileInterfaceMember arrayMember, int index)
		{
			// Throws KeyNotFoundException when no child has this outer index.
			return GetAccessGroupDictionary(arrayMember)[index];
		}

		public ICorrectionDbValueStructure CreateCorrectionDbValueStructure(ICompileInterfaceMember[] globalContextDIntMembers, int callIndex, IFDataBlock correctionDataBlock)
		{
			return new CorrectionDbValueStructure(globalContextDIntMembers, callIndex, this);
		}
	}
}
