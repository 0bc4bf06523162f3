/*
 * Gives one call index a view of the correction block's grouped entry and value members for a
 * chosen block number, fetching them through the shared lookup. After
 * SetCorrectionBlockNumberIndex, each Get method resolves and caches the inner-index dictionary
 * for m_CallIndex on first use. Setting a different number drops both caches so they are fetched
 * again.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class CorrectionDbValueStructure : ICorrectionDbValueStructure
	{
		private readonly int m_CallIndex;

		private readonly ICorrectionDbValueOverviewLookup m_CorrectionDataBlockLookup;

		private Dictionary<int, ICompileInterfaceMember[]> m_DbEntryCompileInterfaceMembers;

		private Dictionary<int, ICompileInterfaceMember[]> m_DbValueCompileInterfaceMembers;

		/// <summary>
		/// Until SetCorrectionBlockNumberIndex runs, lookups use uint.MaxValue as the number.
		/// </summary>
		private uint m_CorrectionBlockNumberIndex = uint.MaxValue;

		public ICompileInterfaceMember[] GlobalContextDIntMembers { get; }

		public int BlockByteLength { get; }

		public CorrectionDbValueStructure(ICompileInterfaceMember[] globalContextDIntMembers, int callIndex, ICorrectionDbValueOverviewLookup correctionDataBlockLookup)
		{
			m_CallIndex = callIndex;
			m_CorrectionDataBlockLookup = correctionDataBlockLookup;
			GlobalContextDIntMembers = globalContextDIntMembers;
			BlockByteLength = correctionDataBlockLookup.BlockByteLength;
		}

		public void SetCorrectionBlockNumberIndex(uint index)
		{
			uint blockNumberIndex = index;
			// Setting the same number again keeps the cached dictionaries; a different number
			// clears both so the next Get call resolves them for the new number.
			if (blockNumberIndex != m_CorrectionBlockNumberIndex)
			{
				m_DbEntryCompileInterfaceMembers = null;
				m_DbValueCompileInterfaceMembers = null;
			}
			m_CorrectionBlockNumberIndex = blockNumberIndex;
		}

		public ICompileInterfaceMember[] GetDbEntryCompileInterfaceMembers(int indexForDataBlockPerJumpLabel)
		{
			if (m_DbEntryCompileInterfaceMembers == null)
			{
				DecomposeDbEntryCompileInterfaceMembers();
			}
			// Keyed by inner index; a missing key throws KeyNotFoundException.
			return m_DbEntryCompileInterfaceMembers[indexForDataBlockPerJumpLabel];
		}

		public ICompileInterfaceMember[] GetDbValueCompileInterfaceMembers(int indexForDataMemberPerJumpLabel)
		{
			if (m_DbValueCompileInterfaceMembers == null)
			{
				DecomposeDbValueCompileInterfaceMembers();
			}
			return m_DbValueCompileInterfaceMembers[indexForDataMemberPerJumpLabel];
		}

		private void DecomposeDbEntryCompileInterfaceMembers()
		{
			ICompileInterfaceMember entriesMember = m_CorrectionDataBlockLookup.GetEntriesMember(m_CorrectionBlockNumberIndex);
			// Takes the outer-index group for m_CallIndex from the lookup's cached grouping of
			// this entries member.
			m_DbEntryCompileInterfaceMembers = m_CorrectionDataBlockLookup.GetMemberDictionary(entriesMember, m_CallIndex);
		}

		private void DecomposeDbValueCompileInterfaceMembers()
		{
			ICompileInterfaceMember valueMember = m_CorrectionDataBlockLookup.GetValueMember(m_CorrectionBlockNumberIndex);
			m_DbValueCompileInterfaceMembers = m_CorrectionDataBlockLookup.GetMemberDictionary(valueMember, m_CallIndex);
		}
	}
}
